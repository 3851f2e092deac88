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
    public partial class ProductLoginDialogView : ProductLoginDialogView_UserControl
    {
        /// <summary>
        /// A new RelayCommand is built on every read of this property.
        /// </summary>
        public RelayCommand LoginCommand => new RelayCommand(Execute_LoginCommand, CanExecute_LoginCommand).RegistrationInitializingMessages();
        private async void Execute_LoginCommand() => await Model.LoginCommand(this);

        private bool CanExecute_LoginCommand() => true;


        public RelayCommand LoginCancelCommand => new RelayCommand(Execute_LoginCancelCommand, CanExecute_LoginCancelCommand).RegistrationInitializingMessages();
        private async void Execute_LoginCancelCommand() => await Model.LoginCancelCommand(this); 
        private bool CanExecute_LoginCancelCommand() => true;

        public ProductLoginDialogView()
        {
            InitializeComponent();
            Init();
        }

        public ProductLoginDialogView(ProductLoginDialogViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Both constructors call this, so the focus handler is attached either way.
        /// </summary>
        private void Init()
        {
            this.Loaded += ProductLoginDialogView_Loaded;
        }

        private void ProductLoginDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the caret in the e-mail box so typing starts there when the dialog appears.
            Keyboard.Focus(EmailTextBox);
        }

        protected void CreateAccount_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product key activation URL setting in the default browser.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Settings.Default.URL_PRODUCT_KEY_ACTIVATION_LINK));
            e.Handled = true;
        }

        protected void ProductKeys_Click(object sender, RoutedEventArgs e)
        {
            // Show is non-modal, so the dashboard opens while this dialog stays open.
            UserDashboard window = new UserDashboard(UserDashboardPath.DownloadsAndIssues, true);
            window.Show();
            e.Handled = true;
        }
    }

    /// <summary>
    /// XAML cannot use a generic type as its root element, so this non-generic class fixes
    /// BaseMetroDialog to the view model.
    /// </summary>
    public class ProductLoginDialogView_UserControl : BaseMetroDialog<ProductLoginDialogViewModel>
    {
        public ProductLoginDialogView_UserControl()
        {
        }

        public ProductLoginDialogView_UserControl(ProductLoginDialogViewModel viewModel) : 
            base(viewModel)
        {
        }
    }
}
