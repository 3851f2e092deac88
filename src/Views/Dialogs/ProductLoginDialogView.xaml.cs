/*
 * Handles the product-key dialog's links. One opens the key activation URL from the settings, and
 * the other opens a user dashboard window at its downloads and issues page.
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
    public partial class ProductLoginDialogView : ProductLoginDialogView_UserControl
    {
        protected void CreateAccount_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Settings.Default.URL_PRODUCT_KEY_ACTIVATION_LINK));
            e.Handled = true;
        }

        protected void ProductKeys_Click(object sender, RoutedEventArgs e)
        {
            // Show returns at once instead of blocking the way ShowDialog would.
            UserDashboard window = new UserDashboard(UserDashboardPath.DownloadsAndIssues, true);
            window.Show();
            e.Handled = true;
        }
    }
}
