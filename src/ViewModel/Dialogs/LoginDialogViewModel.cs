/*
 * Account login dialog. The view forwards its login and cancel buttons to LoginCommand and
 * LoginCancelCommand. These validate the entered credentials, call the main window's user login,
 * and set the main view model's login text and account menu before confirming or cancelling
 * through the base dialog sequence.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using Object_Desktop_Manager.Program;
using Object_Desktop_Manager.Utilities;
using Object_Desktop_Manager.Views.Dialogs;

namespace Object_Desktop_Manager.ViewModel.Dialogs
{
    public class LoginDialogViewModel : CustomDialogViewModel
    {
        #region Fields

        private string _userName = "";

        #endregion Fields

        #region Properties

        public string UserName
        {
            get => _userName;
            set => Set(() => UserName, ref _userName, value);
        }

        #endregion Properties

        #region Constructor

        public LoginDialogViewModel()
        {
            // A delegate built from base.Method binds to CustomDialogViewModel's implementation
            // non-virtually. As a result, Confirm and Cancel complete the awaited result without
            // running the overrides in this class.
            ConfirmAction = base.ExecuteConfirmCommand;
            CancelAction = base.ExecuteCancelCommand;
        }

        #endregion Constructor

        #region Methods

        protected override void ResetProperties()
        {
        }

        protected override async void ExecuteCancelCommand()
        {
            base.ExecuteCancelCommand();
            await DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                mainWindow.Vm.LoginText = "Login";
                mainWindow.Vm.AccountMenuVisibility = Visibility.Collapsed;
            }));
        }

        protected override void ExecuteConfirmCommand()
        {
            base.ExecuteCancelCommand();
        }
        

        public async Task LoginCommand(LoginDialogView view)
        {
            // The password is read from the view's control rather than from a property here. If
            // either field is empty, a warning toast is shown and the main window is left
            // unchanged.
            if (String.IsNullOrEmpty(UserName) || String.IsNullOrEmpty(view.PasswordTextBox.Password))
            {
                Common.ShowToast_Warning("You must enter email address and password");
                return;
            }

            var window = (MainWindow)Application.Current.MainWindow;

            if (await window.Vm.User.Login(UserName, view.PasswordTextBox.Password))
            {
                window.Vm.LoginText = "Logout";
                window.Vm.AccountMenuVisibility = Visibility.Visible;

                // This call is made without await, so the welcome toast and Confirm follow
                // straight away.
                window.Vm.Task_InitializeSubscriptionInfo(true);

                Common.ShowToast_Success("Welcome " + Options.Username + "!");

                await Confirm();
            }
            else
            {
                // When login fails, Confirm is not called, so the dialog stays open for another
                // try.
                window.Vm.LoginText = "Login";
                window.Vm.AccountMenuVisibility = Visibility.Collapsed;                
            }
        }

        public async Task LoginCancelCommand(LoginDialogView view)
        {
            await Cancel();

            // This is set after Cancel returns, whether or not Cancel actually closed the dialog.
            Options.SuppressLogonDate = DateTime.Now;
        }        

        #endregion Methods
    }
}
