/*
 * A WPF control that exposes a default menu item, a list of menu elements and a linked Medium as
 * dependency properties. Clicking its menu button opens the button's context menu directly below
 * it, but only when the default menu item has a command that can currently execute. RunCommand
 * hands out a newly registered RelayCommand each time it is read.
 */
using GalaSoft.MvvmLight.Command;
using Object_Desktop_Manager.InstallServices;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Common = Object_Desktop_Manager.Program.Common;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Interaction logic for ActionButton.xaml
    /// </summary>
    public partial class ActionButton
    {
        /// <summary>
        /// Registered without metadata, so the value is null until something sets or binds it;
        /// MenuButton_Click relies on that null to do nothing.
        /// </summary>
        public static DependencyProperty DefaultActionButtonProperty = DependencyProperty.Register("DefaultActionButton", typeof(MenuItem), typeof(ActionButton));
        public MenuItem DefaultActionButton
        {
            get { return (MenuItem)GetValue(DefaultActionButtonProperty); }
            set { SetValue(DefaultActionButtonProperty, value); }
        }

        public static DependencyProperty MenuItemsProperty = DependencyProperty.Register("MenuItems", typeof(List<FrameworkElement>), typeof(ActionButton));
        public List<FrameworkElement> MenuItems
        {
            get { return (List<FrameworkElement>)GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }

        public static DependencyProperty MediaLinkProperty = DependencyProperty.Register("MediaLink", typeof(Medium), typeof(ActionButton));
        public Medium MediaLink
        {
            get { return (Medium)GetValue(MediaLinkProperty); }
            set { SetValue(MediaLinkProperty, value); }
        }

        public ActionButton()
        {
            InitializeComponent();
            Loaded += MyLoadedRoutedEventHandler;
        }

        #region Run Command
        [XmlIgnore]
        public RelayCommand RunCommand
        {
            get
            {
                // Every read of RunCommand builds and registers a new command, so a binding that
                // reads the property twice gets two different instances.
                var relayCommand = new RelayCommand(ExecuteCommand_Run, true);
                Common.RegistrationInitializingMessages(relayCommand);
                return relayCommand;
            }
        }

        private void ExecuteCommand_Run()
        {
        }
        #endregion

        private void MyLoadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {

            // With no default item there is nothing to gate the menu on, so the click is left
            // unhandled.
            if(DefaultActionButton == null)
            {
                return;
            }
            // The menu is tied to the default item's command: a missing command or
            // CanExecute(null) returning false keeps the menu closed.
            if (DefaultActionButton.Command == null || !DefaultActionButton.Command.CanExecute(null)) return;

            var button = sender as Button;
            var menu = button?.ContextMenu;
            if (menu == null) return;
            // Placement is set relative to the clicked button, so Bottom puts the menu directly
            // under it.
            menu.PlacementTarget = button;
            menu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            menu.IsOpen = true;

            // Handled is set only on the path that actually opened the menu.
            e.Handled = true;
        }
    }
}
