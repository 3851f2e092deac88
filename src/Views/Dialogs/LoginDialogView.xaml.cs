/*
 * Code-behind for the account login dialog. Its commands pass the view itself to the view model so
 * that the password can be read from the control. It focuses the user name box once loaded, and
 * its link handlers open URLs taken from the settings.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Object_Desktop_Manager.Program;
using Object_Desktop_Manager.Properties;
using Object_Desktop_Manager.ViewModel.Dialogs;

namespace Object_Desktop_Manager.Views.Dialogs
{
    public partial class LoginDialogView : LoginDialogView_UserControl
    {
        /// <summary>
        /// The getter builds a new RelayCommand on every read rather than caching one.
        /// </summary>
        public RelayCommand LoginCommand => new RelayCommand(Execute_LoginCommand, CanExecute_LoginCommand).RegistrationInitializingMessages();
        private async void Execute_LoginCommand() => await Model.LoginCommand(this);

        private bool CanExecute_LoginCommand() => true;


        public RelayCommand LoginCancelCommand => new RelayCommand(Execute_LoginCancelCommand, CanExecute_LoginCancelCommand).RegistrationInitializingMessages();
        private async void Execute_LoginCancelCommand() => await Model.LoginCancelCommand(this); 
        private bool CanExecute_LoginCancelCommand() => true;

        /// <summary>
        /// Both constructors call Init, so the Loaded handler is attached whichever constructor is
        /// used.
        /// </summary>
        public LoginDialogView()
        {
            this.InitializeComponent();
            Init();
        }

        public LoginDialogView(LoginDialogViewModel viewModel) : base(viewModel)
        {
            this.InitializeComponent();
            Init();
        }

        private void Init()
        {
            this.Loaded += LoginDialogView_Loaded;
        }

        private void LoginDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on Loaded because the text box can only take keyboard focus once it is
            // in the visual tree.
            Keyboard.Focus(UsernameTextBox);
        }

        protected void ResetPassword_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Settings.Default.URL_RESET_PASSWORD));
            // Marking the event handled stops it routing further up the element tree after the URL
            // has been started.
            e.Handled = true;
        }

        protected void CreateAccount_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Settings.Default.URL_CREATE_ACCOUNT));
            e.Handled = true;
        }
    }
}
