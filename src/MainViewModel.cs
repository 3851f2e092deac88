/*
 * Runs the main window's view model: it holds the primary, secondary and legacy product lists, the
 * header and menu state, and the tray icon. The constructor only creates empty lists, and
 * Initialize must be called afterwards to load the user, restore saved state or start a product
 * fetch, check connectivity and start a 30-second timer. The lists are rebuilt in
 * InitializeProducts_Callback under _ProductsLock. That callback is fed by saved state, by
 * background fetches and by the timer's sort refresh, which reads snapshots under the same lock.
 * IsInitializing switches registered commands on and off, and the tray icon and ShowMe bring the
 * window back or hand off to an instance that is already running.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Object_Desktop_Manager.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Interop;
using Drawing = System.Drawing;
using MvvmGlobals = GalaSoft.MvvmLight.Messaging;
using System.Web.Services.Description;
using Object_Desktop_Manager.ViewModel.Dialogs;
using System.Security.Policy;
using System.Net.Cache;
using System.ServiceModel;
using System.Web;
using static Object_Desktop_Manager.Model.Product;
using System.Windows.Documents;

namespace Object_Desktop_Manager
{
    public class MainViewModel : ViewModelBase
    {
        #region Private Members
        /// <summary>
        /// Created and started in Initialize. No synchronizing object is set, so Elapsed runs on a
        /// thread-pool thread rather than the UI thread.
        /// </summary>
        System.Timers.Timer runningAppsTimer;
        #endregion

        #region Constructor & Initialization
        /// <summary>
        /// Only creates empty collections, so bindings and the Any checks in InitializeContent see
        /// non-null lists before Initialize fills them.
        /// </summary>
        public MainViewModel()
        {
            _PrimaryProducts = new ObservableCollection<Product>();
            _SecondaryProducts = new ObservableCollection<Product>();
            _LegacyProducts = new ObservableCollection<Product>();
        }


        public void Initialize()
        {
            // In the designer, sample data is shown and none of the registry, network, tray or
            // timer work runs.
            if (IsInDesignMode)
            {
                _PrimaryProducts = Product.GetSamplePrimaryProducts();
                _SecondaryProducts = Product.GetSampleSecondaryProducts();
                _LegacyProducts = Product.GetSampleSecondaryProducts();
                SecondaryProductsVisibility = SecondaryProductsVisibilityHelper;
                IsInitializing = false;
                return;
            }

            // The user must be loaded before InitializeContent and Task_UpdateInstallerInfo run,
            // because both return early or show the logged-out header when _User is null.
            _User = User.LoadUserFromRegistry();
            // False when the saved state held no primary products, including the case where a
            // fresh fetch was only started.
            LoadStateResult = LoadState();

            // Without a connection, no user or installer refresh runs; ShowConnectionError shows a
            // message and then shuts the application down.
            if (Program.Common.IsConnectedToInternet())
                InitializeContent();
            else
                ShowConnectionError();

            ShowTrayIcon();

            // Fires every 30 seconds, but the handler refreshes only once 60 seconds have passed
            // since the last refresh.
            runningAppsTimer = new System.Timers.Timer();
            runningAppsTimer.Interval = 30000;
            runningAppsTimer.Elapsed += runningAppsTimer_Elapsed;
            runningAppsTimer.Enabled = true;
        }

        /// <summary>
        /// Starts at construction time, so the first timer-driven refresh comes no sooner than
        /// about 60 seconds after the view model is created.
        /// </summary>
        private DateTime runningAppsLastUpdateCheck = DateTime.Now;
        private void runningAppsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With 30-second ticks, a tick that finds, say, 30 or 59.9 seconds elapsed does
            // nothing, and a tick at 60 or more refreshes. Refreshes therefore happen at most
            // about once a minute, and a manual call to RefreshSortOrder pushes the next one back.
            if ((DateTime.Now - runningAppsLastUpdateCheck).TotalSeconds >= 60)
            {
                RefreshSortOrder();
            }
        }
        /// <summary>
        /// Recomputes each product's Sort from the current process list and, only if any value
        /// changed, rebuilds all three lists on the UI thread through InitializeProducts_Callback,
        /// which re-orders the primary list.
        /// </summary>
        public void RefreshSortOrder()
        {
            try
            {
                // Stamped before the work starts, so a call that throws still counts as a refresh
                // for the 60-second check.
                runningAppsLastUpdateCheck = DateTime.Now;

                var runningProcesses = Program.Common.GetProcessListCached(includeBackgroundProcesses:true);
                // Set when at least one product's Sort changes; if all match, the lists are left
                // untouched and no UI work is queued.
                bool needsUpdated = false;
                // Iterates snapshots, taken under the lock that InitializeProducts_Callback holds
                // while it clears and refills the live collections on another thread.
                List<Product> primaryProducts, secondaryProducts, legacyProducts;
                lock (_ProductsLock)
                {
                    primaryProducts = _PrimaryProducts.ToList();
                    secondaryProducts = _SecondaryProducts.ToList();
                    legacyProducts = _LegacyProducts.ToList();
                }
                // The refreshed lists hold the same Product objects as the snapshots; only their
                // Sort values may differ.
                var refreshedPrimaryProducts = new List<Product>() { };
                foreach (var product in primaryProducts)
                {
                    // GetSortOrder receives the same cached process list for every product, so all
                    // three lists are judged against one snapshot of running processes.
                    var sortOrder = product.GetSortOrder(runningProcesses);
                    if(product.Sort != sortOrder)
                    {
                        product.Sort = sortOrder;
                        needsUpdated = true;
                    }
                    refreshedPrimaryProducts.Add(product);
                }
                var refreshedSecondaryProducts = new List<Product>() { };
                foreach (var product in secondaryProducts)
                {
                    var sortOrder = product.GetSortOrder(runningProcesses);
                    if (product.Sort != sortOrder)
                    {
                        product.Sort = sortOrder;
                        needsUpdated = true;
                    }
                    refreshedSecondaryProducts.Add(product);
                }

                var refreshedLegacyProducts = new List<Product>() { };
                foreach (var product in legacyProducts)
                {
                    var sortOrder = product.GetSortOrder(runningProcesses);
                    if (product.Sort != sortOrder)
                    {
                        product.Sort = sortOrder;
                        needsUpdated = true;
                    }
                    refreshedLegacyProducts.Add(product);
                }

                // The callback clears and refills the collections, so it is skipped when nothing
                // changed, avoiding needless collection events.
                if (needsUpdated)
                {
                    // Invoke is synchronous: the timer thread waits while the UI thread rebuilds
                    // the lists. The flag false leaves IsInitializing as it is.
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.Invoke(() =>
                    {
                        InitializeProducts_Callback(new List<List<Product>>() { refreshedPrimaryProducts, refreshedSecondaryProducts, refreshedLegacyProducts }, false);
                    });
                }
            }catch(Exception e)
            {
                // Any failure is recorded under the tag "RefreshSortOrder" and not rethrown.
                ExceptionManager.SaveException(e, "RefreshSortOrder");
            }
        }

        /// <summary>
        /// async void so the caller in Initialize does not wait; shutdown is marshalled to the UI
        /// dispatcher only after the message has been awaited.
        /// </summary>
        private async void ShowConnectionError()
        {
            await Program.Common.ShowCustomMessage("We were unable to connect to the internet, please check your internet connection.");

            GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.Invoke(() => { App.ShutdownApplication(); });
        }

        #region Initialize Helpers

        /// <summary>
        /// Sets the header text and account menu from the login state, starts background user and
        /// subscription refreshes when logged in, and refreshes installer info unless a download is
        /// pending.
        /// </summary>
        private void InitializeContent()
        {
            // Treated as logged out when either the registry user is missing or Options.Token is
            // empty, even if the other is present.
            if (_User == null || string.IsNullOrEmpty(Options.Token))
            {
                LoginText = "Login";
                AccountMenuVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // update user
                Task_UpdateUserInfo();

                LoginText = "Logout";
                AccountMenuVisibility = System.Windows.Visibility.Visible;

                // update installer info if user has an active subscription
                Task_InitializeSubscriptionInfo(updateInstallerInfoOnComplete: false);
            }

            // only refresh installer info if no products are queued for install
            if (!(PrimaryProducts.Any(x => x.State == Product.States.Downloading || x.State == Product.States.DownQueued) || SecondaryProducts.Any(x => x.State == Product.States.Downloading || x.State == Product.States.DownQueued)))
                Task_UpdateInstallerInfo(refreshLicenses: false);
        }


        /// <summary>
        /// Loads saved state. If there is no saved primary list, it starts an asynchronous fetch;
        /// otherwise it feeds the saved lists straight into InitializeProducts_Callback and clears
        /// IsInitializing.
        /// </summary>
        private bool LoadState()
        {
            // load application state
            Program.Common.LoadState();
            if (Program.Common.State.PrimaryProducts == null)
            {
                // Fire-and-forget: this returns before the fetch completes, and the fetched lists
                // arrive later through InitializeProducts_Callback.
                Task_InitializeProducts();  // state not loaded or does not exist
            }
            else
            {
                // got state; no download or install runs yet, so a saved one is put back
                var savedLists = new List<List<Product>>() {
                    Program.Common.State.PrimaryProducts, Program.Common.State.SecondaryProducts, Program.Common.State.LegacyProducts
                };
                // Relies on the enum order: every state from DownQueued through Queued counts as
                // an unfinished download or install and is reset via InitializeState, with its
                // action button shown again.
                foreach (Product product in savedLists.SelectMany(x => x).Where(x => x.State >= Product.States.DownQueued && x.State <= Product.States.Queued))
                {
                    product.State = product.InitializeState();
                    product.ActionButtonVisiblity = Visibility.Visible;
                }
                // Passed in primary, secondary, legacy order, because the callback reads the lists
                // by index 0, 1 and 2.
                InitializeProducts_Callback(savedLists, true);
            }
            // Reads the state again after the branch, so a null or empty saved primary list gives
            // false.
            if (Program.Common.State.PrimaryProducts == null || Program.Common.State.PrimaryProducts.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Returns at once when not logged in; otherwise GetUserInfo runs on a thread-pool thread
        /// and the caller does not wait.
        /// </summary>
        internal void Task_UpdateUserInfo()
        {
            if (User == null || string.IsNullOrEmpty(Options.Token))
                return;
            Task.Run(() =>
            {
                _User.GetUserInfo();
            });
        }

        /// <summary>
        /// Subscription info is fetched off the UI thread; RefreshProductState_Callback is handed
        /// over so product states can be refreshed once it completes.
        /// </summary>
        internal void Task_InitializeSubscriptionInfo(bool updateInstallerInfoOnComplete)
        {
            if (User == null || string.IsNullOrEmpty(Options.Token))
                return;
            Task.Run(() =>
            {
                _User.GetSubscriptionInfo(updateInstallerInfoOnComplete,RefreshProductState_Callback);
            });
        }
        /// <summary>
        /// Re-applies each primary product's current state through SetState_CallBack so
        /// license-dependent display is recomputed. Secondary and legacy products are not touched.
        /// </summary>
        internal void RefreshProductState_Callback()
        {
            // refresh the state of the products where they apply license information.

            if (PrimaryProducts == null) return;

            foreach (var mainProd in this.PrimaryProducts)
            {
                mainProd.SetState_CallBack(mainProd.State);
            }
        }
        #endregion

        #region Task & Threaded Methods

        /// <summary>
        /// The fetch runs on a thread-pool thread; the await keeps it inside that task, so the
        /// caller returns immediately.
        /// </summary>
        private void Task_InitializeProducts()
        {
            Task.Run(async () =>
            {
                await ProductManager.FetchProducts(InitializeProducts_Callback);
            });
        }
        /// <summary>
        /// Returns without touching IsInitializing when no user is loaded. Otherwise IsInitializing
        /// goes true, which disables registered commands until a callback call with
        /// clearInitializeFlag true clears it.
        /// </summary>
        public void Task_UpdateInstallerInfo(bool refreshLicenses)
        {
            if (_User == null) return;
            IsInitializing = true;


            Task.Run(async () =>
            {
                // With refreshLicenses, UpdateLicenses_Callback is also passed so licenses are
                // reactivated after the installer info arrives.
                if (refreshLicenses)
                    await ProductManager.FetchInstallerInfo(InitializeProducts_Callback, _User, UpdateLicenses_Callback);
                else
                    await ProductManager.FetchInstallerInfo(InitializeProducts_Callback, _User);
            });
        }

        /// <summary>
        /// On a thread-pool thread, reactivates every installed or update-available primary and
        /// secondary product whose activation path ends in "License.sig" (case-insensitive).
        /// </summary>
        public void UpdateLicenses_Callback()
        {
            Task.Run(() =>
            {
                Logger.Error.Log(Logger.LoggerTypes.Info, "Updating Licenses");
                foreach (Product product in PrimaryProducts.Where(x => x.State == Product.States.Installed || x.State == Product.States.UpdateAvailable))
                {
                    // The IsNullOrEmpty check comes first, so EndsWith is never called on a null
                    // path.
                    if (!string.IsNullOrEmpty(product.InstallInfo.ActivationPath) && product.InstallInfo.ActivationPath.EndsWith("License.sig", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ActivationManager.ActivateProduct(product, product, true);
                    }
                }
                foreach (Product product in SecondaryProducts.Where(x => x.State == Product.States.Installed || x.State == Product.States.UpdateAvailable))
                {
                    if (!string.IsNullOrEmpty(product.InstallInfo.ActivationPath) && product.InstallInfo.ActivationPath.EndsWith("License.sig", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ActivationManager.ActivateProduct(product, product, true);
                    }
                }
            });
        }
        static void Start(object info)
        {
            System.Console.WriteLine("{0}", (int)info);
        }

        #endregion

        #region Initialize Callback Methods
        /// <summary>
        /// Guards clearing and refilling of the three collections, and the snapshot copies taken in
        /// RefreshSortOrder.
        /// </summary>
        readonly object _ProductsLock = new object();
        /// <summary>
        /// Replaces the contents of the three collections from productLists, recomputes the
        /// beta-section visibility and, when asked, clears IsInitializing. Because of async void,
        /// callers such as Invoke return at the first await.
        /// </summary>
        public async void InitializeProducts_Callback(List<List<Product>> productLists, bool clearInitializeFlag)
        {
            lock (_ProductsLock)
            {
                // A null productLists leaves the collections unchanged, but visibility is still
                // recomputed and the loading flags below still set.
                if (productLists != null)
                {
                    _PrimaryProducts.Clear();
                    _SecondaryProducts.Clear();
                    _LegacyProducts.Clear();
                    // Primary order: the auto-install product first with Sort forced to
                    // AutoInstall, then the rest ordered by Sort then Name, then product id 1
                    // last. For example, ids {1, 5, 7} with auto-install id 7 give 7, 5, 1.
                    if (productLists.Count >= 1)
                    {
                        // Get autoInstallProduct product and add to primary list first
                        foreach (Product product in productLists[0].Where(x => x.ProductId == Options.AutoInstallProductId))
                        {
                            product.Sort = Product.SortOrder.AutoInstall;
                            this._PrimaryProducts.Add(product);
                            product.InitializeUIElements();
                        }

                        // Add products to primary list sorted by sort level and name attributes.
                        foreach (Product item in productLists[0].Where(x => x.ProductId != 1 && !_PrimaryProducts.Any(y => y.ProductId == x.ProductId)).OrderBy(y => y.Sort).ThenBy(z => z.Name))
                        {
                            this._PrimaryProducts.Add(item);
                            item.InitializeUIElements();
                        }

                        // Add Studio Deluxe
                        var studioDeluxe = productLists[0].Where(x => x.ProductId == 1).FirstOrDefault();
                        if (studioDeluxe != null)
                        {
                            this._PrimaryProducts.Add(studioDeluxe);
                            studioDeluxe.InitializeUIElements();
                        }
                    }
                    // Secondary and legacy lists keep the order they arrive in; missing trailing
                    // lists simply leave their collections empty.
                    if (productLists.Count >= 2)
                    {
                        foreach (Product product in productLists[1])
                        {
                            _SecondaryProducts.Add(product);
                            product.InitializeUIElements();
                        }
                    }
                    if (productLists.Count >= 3)
                    {
                        foreach (Product product in productLists[2])
                        {
                            _LegacyProducts.Add(product);
                            product.InitializeUIElements();
                        }
                    }
                }

                // Recomputed after the refill, since the helper depends on the new secondary
                // count.
                SecondaryProductsVisibility = SecondaryProductsVisibilityHelper;
                if (clearInitializeFlag)
                    IsInitializing = false;
            }


            // Runs outside the lock because C# does not allow await inside a lock block.
            if (productLists != null && productLists.Count >= 1)
            {
                foreach (Product product in productLists[0].Where(x => x.ProductId == Options.AutoInstallProductId))
                {
                    // IsLoadingComplete is set true only at the end of this method, so the first
                    // call never auto-installs; only later callbacks can.
                    if (IsLoadingComplete && product.ProductId == Options.AutoInstallProductId)
                    {
                        if (product != null && (product.State == Product.States.Unknown || product.State == Product.States.TrialAvailable))
                        {
                            Program.Common.ShowToast_Information("Starting installation for " + product.Name);
                            // After the toast, waits 2.5 seconds before starting the download with
                            // install-after-download.
                            await Task.Delay(2500);
                            Logger.Error.Log("Auto Install " + product.Name);
                            product.DownloadAndInstall(installAfterDownload: true);
                        }
                    }
                }
            }

            // Marks loading done and signals Program.Common.WaitHandle on every call, including
            // those with a null list.
            IsLoadingComplete = true;
            Program.Common.WaitHandle.Set();


        }
        #endregion

        public bool LoadStateResult { get; set; }
        public bool IsLoadingComplete { get; set; }

        #endregion

        #region State Properties & Commands

        #region User Info Property Handlers

        /// <summary>
        /// Based on Options.Token only, unlike ShowLoginLogout, which checks User.Token.
        /// </summary>
        private bool IsLoggedIn => !string.IsNullOrEmpty(Options.Token);

        #endregion

        #region Colors


        /// <summary>
        /// Proxies App's static brush field. Set by ref updates that field and raises
        /// PropertyChanged on this view model.
        /// </summary>
        public SolidColorBrush WindowsAccentBrush
        {
            get { return App.WindowsAccentBrush; }
            set
            {
                if (value != App.WindowsAccentBrush)
                {
                    Set(ref App.WindowsAccentBrush, value);
                }
            }
        }
        public Color WindowsAccentColor
        {
            get { return App.WindowsAccentColor; }
            set
            {
                if (value != App.WindowsAccentColor)
                {
                    Set(ref App.WindowsAccentColor, value);
                }
            }
        }

        #endregion

        #region Header PopOut Menu
        /// <summary>
        /// Starts Hidden; InitializeContent switches it to Visible or Collapsed according to the
        /// login state.
        /// </summary>
        private Visibility _AccountMenuVisibility = Visibility.Hidden;
        public Visibility AccountMenuVisibility
        {
            get
            {
                return _AccountMenuVisibility;
            }
            set
            {
                if (value != _AccountMenuVisibility)
                {
                    Set(ref _AccountMenuVisibility, value);
                }
            }
        }

        private string _LoginText = "Login";
        public string LoginText
        {
            get
            {
                return _LoginText;
            }
            set
            {
                if (value != _LoginText)
                {
                    Set(ref _LoginText, value);
                }
            }
        }

        private string _ExitText = "Exit Object Desktop";
        public string ExitText
        {
            get
            {
                return _ExitText;
            }
            set
            {
                if (value != _ExitText)
                {
                    Set(ref _ExitText, value);
                }
            }
        }

        /// <summary>
        /// Each read builds a new command and registers it with Program.Common so that
        /// IsInitializing changes raise its CanExecuteChanged.
        /// </summary>
        public RelayCommand AvatarClickCommand
        {
            get
            {
                var cmd = new RelayCommand(Execute_AvatarClickCommand, CanExecute_AvatarClickCommand);
                Program.Common.RegistrationInitializingMessages(cmd);
                return cmd;
            }
        }
        private void Execute_AvatarClickCommand()
        {
            ShowLoginLogout();
        }
        /// <summary>
        /// Disabled while IsInitializing is true.
        /// </summary>
        private bool CanExecute_AvatarClickCommand() { return !IsInitializing; }

        #endregion

        #region Menu Items Property Handlers

        #region Popular
        private bool _isPopularExpanded = true;
        public bool IsPopularExpanded
        {
            get
            {
                return _isPopularExpanded;
            }
            set
            {
                if (value != _isPopularExpanded)
                {
                    Set(ref _isPopularExpanded, value);
                }
            }
        }

        private Visibility _popularExpandArrowVisibility = Visibility.Collapsed;
        public Visibility PopularExpandArrowVisibility
        {
            get
            {
                return _popularExpandArrowVisibility;
            }
            set
            {
                if (value != _popularExpandArrowVisibility)
                {
                    Set(ref _popularExpandArrowVisibility, value);
                }
            }
        }
        private Visibility _popularCollapseArrowVisibility = Visibility.Visible;
        public Visibility PopularCollapseArrowVisibility
        {
            get
            {
                return _popularCollapseArrowVisibility;
            }
            set
            {
                if (value != _popularCollapseArrowVisibility)
                {
                    Set(ref _popularCollapseArrowVisibility, value);
                }
            }
        }
        #endregion

        #region Betas
        private bool _isBetasExpanded = false;
        public bool IsBetasExpanded
        {
            get
            {
                return _isBetasExpanded;
            }
            set
            {
                if (value != _isBetasExpanded)
                {
                    Set(ref _isBetasExpanded, value);
                }
            }
        }

        private Visibility _betasExpandArrowVisibility = Visibility.Visible;
        public Visibility BetasExpandArrowVisibility
        {
            get
            {
                return _betasExpandArrowVisibility;
            }
            set
            {
                if (value != _betasExpandArrowVisibility)
                {
                    Set(ref _betasExpandArrowVisibility, value);
                }
            }
        }
        private Visibility _betasCollapseArrowVisibility = Visibility.Collapsed;
        public Visibility BetasCollapseArrowVisibility
        {
            get
            {
                return _betasCollapseArrowVisibility;
            }
            set
            {
                if (value != _betasCollapseArrowVisibility)
                {
                    Set(ref _betasCollapseArrowVisibility, value);
                }
            }
        }
        private Visibility _betasStickyHeaderVisibility = Visibility.Hidden;
        /// <summary>
        /// The getter returns Collapsed whenever the secondary list is not Visible, whatever value
        /// was last set.
        /// </summary>
        public Visibility BetasStickyHeaderVisibility
        {
            get
            {
                if (_SecondaryProductsVisibility != Visibility.Visible)
                    return Visibility.Collapsed;

                return _betasStickyHeaderVisibility;
            }
            set
            {
                if (value != _betasStickyHeaderVisibility)
                {
                    Set(ref _betasStickyHeaderVisibility, value);
                }
            }
        }
        #endregion

        #region Legacy
        private bool _isLegacyExpanded = true;
        public bool IsLegacyExpanded
        {
            get
            {
                return _isLegacyExpanded;
            }
            set
            {
                if (value != _isLegacyExpanded)
                {
                    Set(ref _isLegacyExpanded, value);
                }
            }
        }

        private Visibility _legacyExpandArrowVisibility = Visibility.Collapsed;
        public Visibility LegacyExpandArrowVisibility
        {
            get
            {
                return _legacyExpandArrowVisibility;
            }
            set
            {
                if (value != _legacyExpandArrowVisibility)
                {
                    Set(ref _legacyExpandArrowVisibility, value);
                }
            }
        }

        private Visibility _legacyCollapseArrowVisibility = Visibility.Visible;
        public Visibility LegacyCollapseArrowVisibility
        {
            get
            {
                return _legacyCollapseArrowVisibility;
            }
            set
            {
                if (value != _legacyCollapseArrowVisibility)
                {
                    Set(ref _legacyCollapseArrowVisibility, value);
                }
            }
        }

        private Visibility _legacyStickyHeaderVisibility = Visibility.Collapsed;
        public Visibility LegacyStickyHeaderVisibility
        {
            get
            {
                return _legacyStickyHeaderVisibility;
            }
            set
            {
                if (value != _legacyStickyHeaderVisibility)
                {
                    Set(ref _legacyStickyHeaderVisibility, value);
                }
            }
        }
        #endregion


        private bool _stickyHeadersHidden = false;
        public bool StickyHeadersHidden
        {
            get
            {
                return _stickyHeadersHidden;
            }
            set
            {
                if (value != _stickyHeadersHidden)
                {
                    Set(ref _stickyHeadersHidden, value);
                }
            }
        }




        #endregion

        #region Primary Products (Studio, Other products, Autoinstall products)

        ObservableCollection<Product> _PrimaryProducts;
        public ObservableCollection<Product> PrimaryProducts => _PrimaryProducts;

        #endregion

        #region Product Info Property Handlers

        ObservableCollection<Product> _SecondaryProducts;
        public ObservableCollection<Product> SecondaryProducts => _SecondaryProducts;

        ObservableCollection<Product> _LegacyProducts;
        public ObservableCollection<Product> LegacyProducts => _LegacyProducts;

        User _User;
        public User User => _User; // User who logged into the software


        bool _IsInitializing = true;
        /// <summary>
        /// Unlike the other setters, this one has no equality check, so every assignment re-queries
        /// the CanExecute of all registered commands.
        /// </summary>
        public bool IsInitializing
        {
            get
            {
                return _IsInitializing;
            }
            set
            {
                Set(ref _IsInitializing, value);

                // Update command state

                Program.Common.InitializingMessages.ForEach(x => x.RaiseCanExecuteChanged());
            }
        }

        private Visibility _SecondaryProductsVisibility = Visibility.Hidden;
        public Visibility SecondaryProductsVisibility
        {
            get
            {
                return _SecondaryProductsVisibility;
            }
            set
            {
                if (value != _SecondaryProductsVisibility)
                {
                    Set(ref _SecondaryProductsVisibility, value);
                }
            }
        }

        /// <summary>
        /// Visible only when Options.ShowBeta is on and the secondary list has at least one
        /// product; a null or empty list gives Collapsed.
        /// </summary>
        public Visibility SecondaryProductsVisibilityHelper
        {
            get
            {
                if (Options.ShowBeta && SecondaryProducts != null && SecondaryProducts.Count > 0)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns 133 when the secondary list would be visible and 99 otherwise, so the legacy
        /// header's position follows the beta section.
        /// </summary>
        public int LegacyStickyHeaderPositionHelper()
        {
            if (SecondaryProductsVisibilityHelper != Visibility.Visible)
                return 99;
            else
                return 133;
        }



        #endregion

        #endregion

        #region User Methods

        /// <summary>
        /// Chooses the dialog by User.Token: a missing user or empty token opens product login,
        /// otherwise logout confirmation.
        /// </summary>
        public void ShowLoginLogout()
        {
            if (User == null || string.IsNullOrEmpty(User.Token))
                ShowProductLogin();
            else
                ShowLogout();
        }

        async void ShowLogout()
        {
            var result = await DialogService.ShowCustomDialog(new CustomDialogViewModel()
            {
                Title = "Logout",
                Message = "Are you sure?",
                ConfirmButtonText = "OK",
                CancelButtonText = "Cancel"
            });

            // Only an affirmative result logs out. It then refreshes installer info without
            // license refresh, resets the header and shows a toast; cancelling changes nothing.
            if (result == DialogResult.Affirmative)
            {
                User.Logout();
                Task_UpdateInstallerInfo(refreshLicenses: false);
                LoginText = "Login";
                AccountMenuVisibility = Visibility.Collapsed;
                Program.Common.ShowToast_Success("You are now logged out.");
            }
        }

        #endregion

        #region Login Menu
        /// <summary>
        /// Shows the product login dialog with its title, button text and message.
        /// </summary>
        public async void ShowProductLogin()
        {
            var result = await DialogService.ShowProductLoginDialog(new ProductLoginDialogViewModel()
            {
                Title = "Get Started",
                ConfirmButtonText = "Login",
                Message = "Unlock all of your applications?"
            });
        }

        /// <summary>
        /// Shows the account login dialog with its title, button text and message.
        /// </summary>
        public async void ShowAccountLogin()
        {
            var result = await DialogService.ShowLoginDialog(new LoginDialogViewModel()
            {
                Title = "Login",
                ConfirmButtonText = "Login",
                Message = "Login with your Jalmetro Account?"
            });
        }


        #endregion

        #region Tray Icon


        public NotifyIcon TrayIcon;
        /// <summary>
        /// Builds the icon, menu and handlers only on the first call; later calls just make it
        /// visible again, so repeated calls do not stack handlers.
        /// </summary>
        public void ShowTrayIcon()
        {
            if (TrayIcon == null)
            {
                TrayIcon = new NotifyIcon();
                TrayIcon.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
                TrayIcon.ContextMenuStrip.Items.Add("&Open", null, ViewUpdatesClicked);
                TrayIcon.ContextMenuStrip.Items.Add("&Exit Object Desktop", null, ExitClicked);
                TrayIcon.BalloonTipClicked += TrayIcon_BalloonTipClicked;
                // Left clicks do nothing here; right clicks open the context menu in
                // TrayIcon_Click.
                TrayIcon.Click += TrayIcon_Click;
                TrayIcon.DoubleClick += TrayIcon_BalloonTipClicked;

                // Loads the icon from the executing assembly's Assets/odm.ico through a pack URI;
                // the icon is set only when a resource is returned.
                System.Windows.Resources.StreamResourceInfo resource = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/Assets/odm.ico"));
                if (resource != null)
                    TrayIcon.Icon = new Drawing.Icon(resource.Stream);
            }
            
            TrayIcon.Visible = true;
        }
        /// <summary>
        /// Ensures the icon exists and is visible before setting balloon text and tooltip, then
        /// shows the balloon with a 4000 ms timeout.
        /// </summary>
        public void ShowTrayUpdateBallon()
        {          
            ShowTrayIcon();
            TrayIcon.BalloonTipText = "There are updates available for your Jalmetro software, click here to view them now.";
            TrayIcon.BalloonTipTitle = "Object Desktop - Updates Available";
            TrayIcon.Text = "Object Desktop - Updates Available";
            TrayIcon.ShowBalloonTip(4000);
        }
        private void TrayIcon_Click(object sender, EventArgs e)
        {
            // The cast yields null for non-mouse event args, so the comparison is false and
            // nothing happens.
            if ((e as MouseEventArgs)?.Button == MouseButtons.Right)
            {
                TrayIcon.ContextMenuStrip.Show();
            }
        }
        private void TrayIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            ShowMe();
        }
        private void TrayIcon_DoubleClick(object sender, EventArgs e)
        {
            ShowMe();
        }
        /// <summary>
        /// Queues shutdown on the UI dispatcher with BeginInvoke, so the menu handler returns
        /// without waiting for it.
        /// </summary>
        private void ExitClicked(object sender, EventArgs e)
        {
            Logger.Error.Log("User Shutdown");
            GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() => { App.ShutdownApplication(); }));
        }
        private void ViewUpdatesClicked(object sender, EventArgs e)
        {
            ShowMe();
        }
        /// <summary>
        /// Clears silent start and shows, activates and restores the main window, unless this is a
        /// second instance, which asks the first to show itself and then shuts down.
        /// </summary>
        public void ShowMe()
        {
            Options.IsSilentStart = false;
            // During a UAC restart the check is skipped, so the restarted process shows its own
            // window even if another copy runs.
            if (!Options.IsUACRestart && App.IsSecondInstance)
            {
                var proc = Process.GetCurrentProcess();
                Process[] processes = Process.GetProcesses();
                // Finds another process with the same name but a different id; if none exists, the
                // window is shown here.
                var runningProcess = processes.Where(process => process.Id != proc.Id && process.ProcessName.Equals(proc.ProcessName)).FirstOrDefault();
                if (runningProcess != null)
                {
                    int recipients = (int)(Win32.BSM.Applications |
                            Win32.BSM.AllComponents | Win32.BSM.PostMessage);

                    // Posts App.WM_SHOWFIRSTINSTANCE to all applications without waiting.
                    // recipients is passed by ref as the API expects.
                    Win32.BroadcastSystemMessage(Win32.BSF.PostMessage | Win32.BSF.ForceIfHung | Win32.BSF.NoTimeout, ref recipients, App.WM_SHOWFIRSTINSTANCE, 0, 0);

                    Logger.Error.Log(Logger.LoggerTypes.Warning, "Instance already running. Shutting Down 2nd Instance.");
                    // Blocks the calling thread for one second before queuing shutdown.
                    Thread.Sleep(1000);
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() => { App.ShutdownApplication(); }));
                    return;
                }
            }

            // Get the window handle of the WPF window.
            var handle = new WindowInteropHelper(System.Windows.Application.Current.MainWindow).EnsureHandle();
            Win32.DisableCaption(handle);

            System.Windows.Application.Current.MainWindow.ShowInTaskbar = true;
            System.Windows.Application.Current.MainWindow.Show();
            System.Windows.Application.Current.MainWindow.Activate();
            System.Windows.Application.Current.MainWindow.Focus();

            // Restore un-minimizes the window, which Show and Activate alone do not do.
            Win32.ShowWindow(handle, Win32.ShowWindowCommands.Restore);
        }

        #endregion
    }
}
