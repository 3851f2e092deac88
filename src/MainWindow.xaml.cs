/*
 * Hosts the main window of the program and restores its saved size and position. The view model
 * must be fetched from the application's locator and initialized before InitializeComponent builds
 * the panels. A window-procedure hook lets a second instance bring this window forward. Closing
 * saves the position and the program state, then hides the window unless the program is shutting
 * down. The six option panels are mutually exclusive through TogglePanel, and the section headers
 * and scroll events drive expand and sticky-header state on the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Object_Desktop_Manager.ViewModel;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Vm is null when DataContext is not a MainViewModel, and the members below use it without
        /// a check, so the assignment in the constructor has to stay in place.
        /// </summary>
        public MainViewModel Vm => DataContext as MainViewModel;

        public MainWindow()
        {
            // The panels built by InitializeComponent read the user from this window's view model,
            // so the window and its loaded view model come first.
            Application.Current.MainWindow = this;
            DataContext = ((ViewModelLocator)Application.Current.Resources["Locator"]).Main;
            Vm.Initialize();

            InitializeComponent();

            // Saved dimensions are applied only when both are positive; otherwise the size from
            // the XAML stays.
            if (Program.Common.State.MainWindow_Width > 0 && Program.Common.State.MainWindow_Height > 0)
            {
                Width = Program.Common.State.MainWindow_Width;
                Height = Program.Common.State.MainWindow_Height;
            }
            // A saved location of (0,0) counts as none, so the default startup location is used.
            if (Options.AppLocationX != 0 || Options.AppLocationY != 0)
            {
                // Without Manual, the startup location setting would override the Left and Top
                // values set below.
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = Options.AppLocationX;
                Top = Options.AppLocationY;
            }

            // A hidden (/s) window still needs its handle to hear the second instance's message.
            HwndSource.FromHwnd(new WindowInteropHelper(this).EnsureHandle()).AddHook(WndProc);

            var suppressLogonDate = Options.SuppressLogonDate;
            // Login opens only when there is no token, login is not disabled, the start is not
            // silent, no dialog is open, and any suppression is over seven days old. For example,
            // suppressed three days ago gives no prompt, while eight days ago gives a prompt.
            if (string.IsNullOrEmpty(Vm.User?.Token) && !Options.DisableInitialLogin && !Options.IsSilentStart && !DialogService.IsDialogOpen
                && (suppressLogonDate == null || suppressLogonDate < DateTime.Now.AddDays(-7)))
            {
                Vm.ShowProductLogin();
            }
        }

        /// <summary>
        /// Only the show-first-instance message is marked handled; every other message passes on to
        /// default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == App.WM_SHOWFIRSTINSTANCE)
            {
                Vm.ShowMe();
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Closing hides the window to the tray unless the program is shutting down.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Position is read only in the Normal state, so a minimized or maximized window keeps
            // its last normal location.
            if (WindowState == WindowState.Normal)
            {
                Options.AppLocationX = (int)Left;
                Options.AppLocationY = (int)Top;
            }
            // State is saved before the cancel check, so it is saved on every close, whether the
            // window is hidden or the program is shutting down.
            Program.Common.SaveState(this);

            if (!App.IsShuttingDown)
            {
                // Cancelling keeps the window object alive so ShowMe can display it again.
                e.Cancel = true;
                Hide();
            }
            base.OnClosing(e);
        }

        #region Panels

        public void ToggleAbout() => TogglePanel(AboutPanel);

        public void ToggleAccountInfo() => TogglePanel(AccountInfoPanel);

        public void ToggleFileOptions() => TogglePanel(FileOptionsPanel);

        public void ToggleHideOptions() => TogglePanel(HideOptionsPanel);

        public void ToggleODNTOptions() => TogglePanel(ODNTOptionsPanel);

        public void ToggleUpdateOptions() => TogglePanel(UpdateOptionsPanel);

        /// <summary>
        /// Opens the panel, or closes it when it is open; any other open panel is closed.
        /// </summary>
        private void TogglePanel(UIElement panel)
        {
            // This is read before the loop collapses every panel, since afterwards the target
            // panel would always look closed.
            var open = panel.Visibility != Visibility.Visible;
            foreach (var p in new UIElement[] { AboutPanel, AccountInfoPanel, FileOptionsPanel, HideOptionsPanel, ODNTOptionsPanel, UpdateOptionsPanel })
                p.Visibility = Visibility.Collapsed;

            panel.Visibility = open ? Visibility.Visible : Visibility.Collapsed;
            // Sticky headers are hidden exactly while a panel is open.
            Vm.StickyHeadersHidden = open;
        }

        private void AccountInfo_Click(object sender, RoutedEventArgs e) => ToggleAccountInfo();

        private void Settings_Click(object sender, RoutedEventArgs e) => ToggleODNTOptions();

        private void UpdateOptions_Click(object sender, RoutedEventArgs e) => ToggleUpdateOptions();

        private void FileOptions_Click(object sender, RoutedEventArgs e) => ToggleFileOptions();

        private void HideOptions_Click(object sender, RoutedEventArgs e) => ToggleHideOptions();

        private void About_Click(object sender, RoutedEventArgs e) => ToggleAbout();

        private void Exit_Click(object sender, RoutedEventArgs e) => App.ShutdownApplication("User Exit");

        #endregion

        #region Window Chrome

        // The window has no caption (ShowMe clears it too), so the header moves it.
        private void Header_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) => DragMove();

        private void Minimize_Click(object sender, RoutedEventArgs e) => WindowState = WindowState.Minimized;

        /// <summary>
        /// Goes through OnClosing, so this hides the window rather than closing it unless a
        /// shutdown is under way.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e) => Close();

        #endregion

        #region Sections

        private void PopularHeader_Click(object sender, RoutedEventArgs e)
        {
            // The flag and both arrows change together, so exactly one arrow shows: the collapse
            // arrow when the section is expanded, the expand arrow when it is not.
            Vm.IsPopularExpanded = !Vm.IsPopularExpanded;
            Vm.PopularExpandArrowVisibility = Vm.IsPopularExpanded ? Visibility.Collapsed : Visibility.Visible;
            Vm.PopularCollapseArrowVisibility = Vm.IsPopularExpanded ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BetasHeader_Click(object sender, RoutedEventArgs e)
        {
            Vm.IsBetasExpanded = !Vm.IsBetasExpanded;
            Vm.BetasExpandArrowVisibility = Vm.IsBetasExpanded ? Visibility.Collapsed : Visibility.Visible;
            Vm.BetasCollapseArrowVisibility = Vm.IsBetasExpanded ? Visibility.Visible : Visibility.Collapsed;
        }

        private void LegacyHeader_Click(object sender, RoutedEventArgs e)
        {
            Vm.IsLegacyExpanded = !Vm.IsLegacyExpanded;
            Vm.LegacyExpandArrowVisibility = Vm.IsLegacyExpanded ? Visibility.Collapsed : Visibility.Visible;
            Vm.LegacyCollapseArrowVisibility = Vm.IsLegacyExpanded ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A section's sticky header shows while its own header is scrolled above the list.
        /// </summary>
        private void ProductsScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Betas uses Hidden, which keeps its layout space, while Legacy uses Collapsed.
            Vm.BetasStickyHeaderVisibility = IsScrolledOutOfView(BetasHeader) ? Visibility.Visible : Visibility.Hidden;
            Vm.LegacyStickyHeaderVisibility = IsScrolledOutOfView(LegacyHeader) ? Visibility.Visible : Visibility.Collapsed;
            // The view model recomputes the Legacy sticky header's top on every scroll change.
            Canvas.SetTop(LegacyStickyHeader, Vm.LegacyStickyHeaderPositionHelper());
        }

        private static bool IsScrolledOutOfView(FrameworkElement header)
        {
            var scrollViewer = UIHelper.FindVisualParent<ScrollViewer>(header);
            // A header counts as out of view only when it is visible, sits inside a ScrollViewer,
            // and its top-left corner lies above the viewer's top. For example, a translated Y of
            // -12 gives true, and a collapsed header gives false.
            return header.IsVisible && scrollViewer != null && header.TranslatePoint(new Point(0, 0), scrollViewer).Y < 0;
        }

        #endregion
    }
}
