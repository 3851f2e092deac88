/*
 * Shows account and subscription details and sets the two purchase button captions from the main
 * window's User. The captions are computed on the UI dispatcher at construction and again after
 * every PropertyChanged from that User. The constructor subscribes to those changes only if the
 * main window, its view model and User all exist at that moment. The purchase clicks open the
 * registration's renew URL when one is known, and otherwise a fixed store URL from settings.
 */
using GalaSoft.MvvmLight.Threading;
using Object_Desktop_Manager.Model;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Object_Desktop_Manager.Views
{
    /// <summary>
    /// Interaction logic for AccountInfo.xaml
    /// </summary>
    public partial class AccountInfo : UserControl
    {
        /// <summary>
        /// Dependency properties, so XAML bindings see caption changes without
        /// INotifyPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ODNTPurchaseContentProperty =
            DependencyProperty.Register("ODNTPurchaseContent", typeof(string), typeof(AccountInfo));

        public string ODNTPurchaseContent
        {
            get { return (string)GetValue(ODNTPurchaseContentProperty); }
            set { SetValue(ODNTPurchaseContentProperty, value); }
        }

        public static readonly DependencyProperty WinCustomizePurchaseContentProperty =
            DependencyProperty.Register("WinCustomizePurchaseContent", typeof(string), typeof(AccountInfo));

        public string WinCustomizePurchaseContent
        {
            get { return (string)GetValue(WinCustomizePurchaseContentProperty); }
            set { SetValue(WinCustomizePurchaseContentProperty, value); }
        }

        public AccountInfo()
        {
            InitializeComponent();

            // If User is missing here, no handler is attached and the captions are computed only
            // once; a User object replaced later is not tracked.
            if (Application.Current.MainWindow != null && ((MainWindow)Application.Current.MainWindow).Vm != null && ((MainWindow)Application.Current.MainWindow).Vm.User != null)
            {
                ((MainWindow)Application.Current.MainWindow).Vm.User.PropertyChanged += User_PropertyChanged;
            }

            InvokeInitializeContent();
        }

        private void InvokeInitializeContent()
        {
            // BeginInvoke queues the work on the UI thread, so it runs after the constructor
            // returns, whichever thread raised the change.
            DispatcherHelper.UIDispatcher.BeginInvoke(new System.Action(()=>
            {
                ODNTPurchaseContent = "Purchase";
                WinCustomizePurchaseContent = "Purchase";

                User user = null;
                if (Application.Current.MainWindow != null && ((MainWindow)Application.Current.MainWindow).Vm != null && ((MainWindow)Application.Current.MainWindow).Vm.User != null)
                {
                    user = ((MainWindow)Application.Current.MainWindow).Vm.User;

                    // No registration gives "Purchase", an expiration in the future gives
                    // "Extend", and anything else gives "Renew". A registration holding
                    // DateTime.MinValue, as set for a missing date, therefore shows "Renew".
                    if (user != null && user.ObjectDesktopRegistration != null)
                    {
                        ODNTPurchaseContent = "Renew";
                        if (user.ObjectDesktopRegistration.ExpirationDate > DateTime.Now)
                        {
                            ODNTPurchaseContent = "Extend";
                        }
                    }

                    if (user != null && user.WinCustomizeRegistration != null)
                    {
                        WinCustomizePurchaseContent = "Renew";
                        if (user.WinCustomizeRegistration.ExpirationDate > DateTime.Now)
                        {
                            WinCustomizePurchaseContent = "Extend";
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Reacts to every property name, including the Token notification that GetSubscriptionInfo
        /// raises after a refresh.
        /// </summary>
        private void User_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvokeInitializeContent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Program.Common.GetMainWindow()?.ToggleAccountInfo();
        }

        private void MyAccount_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Properties.Settings.Default.URL_ACCOUNTINFO);
        }

        private void WinCustomizePurchase_Click(object sender, RoutedEventArgs e)
        {
            User user = null;
            if (Application.Current.MainWindow != null && ((MainWindow)Application.Current.MainWindow).Vm != null && ((MainWindow)Application.Current.MainWindow).Vm.User != null)
            {
                user = ((MainWindow)Application.Current.MainWindow).Vm.User;
            }

            // Falls back to the store URL when there is no user, no registration or an empty
            // PurchaseUrl.
            if (user != null && user.WinCustomizeRegistration != null && !string.IsNullOrEmpty(user.WinCustomizeRegistration.PurchaseUrl))
            {
                Process.Start(user.WinCustomizeRegistration.PurchaseUrl);
            }
            else
            {
                Process.Start(Properties.Settings.Default.URL_WINCUSTOMIZE_STORE);
            }
        }

        private void ODNTPurchase_Click(object sender, RoutedEventArgs e)
        {
            User user = null;
            if (Application.Current.MainWindow != null && ((MainWindow)Application.Current.MainWindow).Vm != null && ((MainWindow)Application.Current.MainWindow).Vm.User != null)
            {
                user = ((MainWindow)Application.Current.MainWindow).Vm.User;
            }

            // Same fallback as the WinCustomize button, using the ODNT add-to-cart URL from
            // settings.
            if (user != null && user.ObjectDesktopRegistration != null && !string.IsNullOrEmpty(user.ObjectDesktopRegistration.PurchaseUrl))
            {
                Process.Start(user.ObjectDesktopRegistration.PurchaseUrl);
            }
            else
            {
                Process.Start(Properties.Settings.Default.URL_ODNT_ADDTOCART);
            }
        }
    }
}
