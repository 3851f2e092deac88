/*
 * Product-key login dialog, parallel to the account login dialog. LoginCommand checks the email
 * and product key, signs in through the main window's user object, refreshes subscription and
 * installer info, and then confirms. LoginCancelCommand cancels and records the suppression time.
 * AccountLoginCommand cancels this dialog and asks the main view model to show the account login
 * instead.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using Object_Desktop_Manager.Program;
using Object_Desktop_Manager.Views.Dialogs;

namespace Object_Desktop_Manager.ViewModel.Dialogs
{
    public class ProductLoginDialogViewModel : CustomDialogViewModel
    {
        #region Fields

        private string _email = "";
        private string _productKey = "";

        #endregion Fields

        #region Properties

        public string Email
        {
            get => _email;
            set => Set(() => Email, ref _email, value);
        }

        public string ProductKey
        {
            get => _productKey;
            set => Set(() => ProductKey, ref _productKey, value);
        }

        #endregion Properties

        #region Constructor

        public ProductLoginDialogViewModel()
        {
            // Both delegates bind to the base implementations non-virtually, so Confirm and Cancel
            // do not invoke the overrides below.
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
            // This line runs only after the dispatched UI update has completed, because the
            // BeginInvoke operation is awaited.
            Options.SuppressLogonDate = DateTime.Now;
        }

        protected override void ExecuteConfirmCommand()
        {
            base.ExecuteCancelCommand();
        }


        public async Task LoginCommand(ProductLoginDialogView view)
        {
            // Both values come from this view model's properties, so nothing is read from the
            // view's controls.
            if (String.IsNullOrEmpty(Email) || String.IsNullOrEmpty(ProductKey))
            {
                Common.ShowToast_Warning("You must enter an Object Desktop product key and your email address");
                return;
            }

            var window = (MainWindow)Application.Current.MainWindow;

            if (await window.Vm.User.ProductLogin(Email, ProductKey))
            {
                window.Vm.LoginText = "Logout";
                window.Vm.AccountMenuVisibility = Visibility.Visible;

                // Both refresh calls are made without await, so the toast and Confirm follow at
                // once.
                window.Vm.Task_InitializeSubscriptionInfo(false);                
                window.Vm.Task_UpdateInstallerInfo(true);

                Common.ShowToast_Success("Welcome " + Options.Username + "!");

                await Confirm();
            }
            else
            {
                // A failed login skips Confirm and leaves the dialog open for another attempt.
                window.Vm.LoginText = "Login";
                window.Vm.AccountMenuVisibility = Visibility.Collapsed;
            }
        }

        public async Task LoginCancelCommand(ProductLoginDialogView view)
        {
            await Cancel();

            Options.SuppressLogonDate = DateTime.Now;
        }

        public async Task AccountLoginCommand(ProductLoginDialogView view)
        {
            // This dialog is cancelled first, so the account login is requested only after Cancel
            // has finished.
            await Cancel();

            await DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                mainWindow.Vm.ShowAccountLogin();
            }));
        }

        #endregion Methods
    }
}
