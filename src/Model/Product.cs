/*
 * Represents one installable product as a view model bound to WPF. It holds catalog and install
 * data, derives a State from that data, and from the State rebuilds the visible action menu,
 * default button, status text and sort bucket. Every assignment to State runs SetSortOrder and
 * then SetActionButtonItems, so state changes drive the UI. The Install, Try and Update commands
 * go through ExecuteCommand_Install, which may refetch installer info and then calls
 * DownloadAndInstall; that either relaunches the app elevated or queues a shallow copy with the
 * download manager. Callbacks bound to this instance drive the ProgressPanel, hand off to the
 * installer, and refresh the product through UpdateMe_Callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using MessageBox = System.Windows.Forms.MessageBox;
using Object_Desktop_Manager.InstallServices;
using System.Xml.Serialization;
using Object_Desktop_Manager.ViewModel.Dialogs;

namespace Object_Desktop_Manager.Model
{
    /// <summary>
    /// Extends MvvmLight's ObservableObject, so each property setter goes through Set, which raises
    /// PropertyChanged only when the value actually differs. The WPF elements this class creates
    /// (menu items, progress panel) are built on the UI dispatcher and are excluded from XML
    /// serialization with XmlIgnore.
    /// </summary>
    public class Product : ObservableObject
    {
        #region Properties/Enums

        public enum ProductType
        {
            Ignore,
            Update,
            Installed,
            NewInstall
        }

        /// <summary>
        /// Unknown (-1) is the initial value of _State and the fallback of InitializeState.
        /// CanExecuteDefaultActionCommand refuses it, and the state switch in SetActionButtonItems
        /// has no case for it.
        /// </summary>
        public enum States
        {
            Unknown = -1,
            NotInstalled = 0,
            TrialAvailable = 1,
            UpdateAvailable = 2,
            Installed = 3,
            Purchase = 4,
            Renew = 5,
            DownQueued = 6,
            Downloading = 7,
            Installing = 8,
            Canceling = 9,
            Queued = 10,
            RebootRequired = 11,
            Incompatible = 12
        }

        /// <summary>
        /// Each menu entry's Tag holds an ActionButtonItem carrying one of these values, and
        /// GetItemFromActions looks entries up by it. Link and Separator mark media-link entries
        /// and their divider, which SetActionButtonItems keeps visible in every state.
        /// </summary>
        public enum Actions
        {
            Buy,
            Install,
            Renew,
            Run,
            Try,
            Uninstall,
            Update,
            Forum,
            Info,
            Reboot,
            ChangeLog,
            Link,
            Separator
        }

        /// <summary>
        /// AutoInstall starts at 1, so the rest run from 2 (RunningWithUpdate) to 6 (NotInstalled).
        /// GetSortOrder picks among the last five and never returns AutoInstall.
        /// </summary>
        public enum SortOrder
        {
            AutoInstall = 1,
            RunningWithUpdate,
            Running,
            InstalledWithUpdate,
            Installed,
            NotInstalled
        }

        /// <summary>
        /// Set by LaunchClick around Process.Start; a launch that finds it set returns without
        /// starting anything.
        /// </summary>
        private bool _Executing;

        /// <summary>
        /// Recomputed by SetSortOrder on every State change and overwritten by UpdateMe_Callback.
        /// SetActionButtonItems reads it to decide whether the Run entry says Configure.
        /// </summary>
        public SortOrder Sort { get; set; } = SortOrder.NotInstalled;

        /// <summary>
        /// Public field; the only write in this class clears it to null when a download finishes.
        /// </summary>
        public Downloader _Downloader;

        /// <summary>
        /// Holds the fixed action entries built in InitializeUIElements, followed by a separator
        /// and the media links. Every element's Tag must be an ActionButtonItem, because the
        /// lookups cast it without checking.
        /// </summary>
        private List<FrameworkElement> _MenuItems;
        /// <summary>Gets or sets the menu items.</summary>
        /// <value>The menu items.</value>
        [XmlIgnore]
        public List<FrameworkElement> MenuItems
        {
            get { return _MenuItems; }
            set { Set(ref _MenuItems, value, "MenuItems"); }
        }

        /// <summary>
        /// Always one of the MenuItems entries, chosen per state by SetActionButtonItems;
        /// InitializeUIElements starts it at the Install entry.
        /// </summary>
        private MenuItem _DefaultActionButton;
        [XmlIgnore]
        public MenuItem DefaultActionButton
        {
            get { return _DefaultActionButton; }
            set { Set(ref _DefaultActionButton, value, "DefaultActionButton"); }
        }


        private Visibility _ActionButtonVisiblity;
        /// <summary>Gets or sets visibility of the action button control.</summary>
        /// <value>The action buttons visibility.</value>
        public Visibility ActionButtonVisiblity
        {
            get { return _ActionButtonVisiblity; }
            // Showing the action button also collapses the progress panel, so code that ends a
            // download or install only needs to set this property. Hiding the button leaves the
            // panel alone, which is why DownloadAndInstall makes the panel visible itself.
            set
            {
                if (value == Visibility.Visible)
                {
                    if (ProgressPanel != null)
                    {
                        ProgressPanel.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                Set(ref _ActionButtonVisiblity, value, "ActionButtonVisiblity");
            }
        }

        /// <summary>
        /// Starts collapsed; SetActionButtonItems later switches it only between Visible and
        /// Hidden.
        /// </summary>
        private Visibility _betaTagVisibility = Visibility.Collapsed;
        /// <summary>Gets or sets the beta tag visibility.</summary>
        /// <value>The beta tag visibility.</value>
        public Visibility BetaTagVisibility
        {
            get { return _betaTagVisibility; }
            set { Set(ref _betaTagVisibility, value, "BetaTagVisibility"); }
        }

        /// <summary>
        /// ShowBetaTag overwrites this with Beta, Alpha, RC or Insider whenever it returns true.
        /// </summary>
        private string _BetaTagStatus = "Beta";
        /// <summary>Gets or sets the beta tag text.</summary>
        /// <value>The beta tag text.</value>
        public string BetaTagStatus
        {
            get { return _BetaTagStatus; }
            set { Set(ref _BetaTagStatus, value, "BetaTagStatus"); }
        }

        private string[] _Categories;
        /// <summary>Gets or sets the categories.</summary>
        /// <value>The categories.</value>
        public string[] Categories
        {
            get { return _Categories; }
            set { Set(ref _Categories, value, "Categories"); }
        }

        private string _Description;
        /// <summary>Gets or sets the description.</summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return _Description; }
            set { Set(ref _Description, value, "Description"); }
        }

        private bool _HasRegistration;
        /// <summary>Gets or sets HasRegistration.</summary>
        /// <value>The HasRegistration.</value>
        public bool HasRegistration
        {
            get { return _HasRegistration; }
            set { Set(ref _HasRegistration, value, "HasRegistration"); }
        }

        private ImageSource _IconImage;
        /// <summary>Gets or sets the icon image .</summary>
        /// <value>The icon image .</value>
        public ImageSource IconImage
        {
            // Loads lazily, and only while nothing is held and Icon is set; with an empty Icon it
            // returns null. A cached icon file for ProductId wins. Otherwise a BitmapImage is
            // built from the Icon URI and returned at once, possibly before its download has
            // finished.
            get
            {
                if (_IconImage == null && !string.IsNullOrEmpty(Icon))
                {
                    if (Object_Desktop_Manager.Program.Common.Images.ProductIcon_IsCached(ProductId))
                    {
                        _IconImage = Object_Desktop_Manager.Program.Common.Images.ProductIcon_Get(ProductId);
                    }
                    else
                    {
                        BitmapImage bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        bitmap.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                        bitmap.UriSource = new Uri(Icon, UriKind.RelativeOrAbsolute);
                        bitmap.CacheOption = BitmapCacheOption.Default;
                        // Both handlers replace _IconImage and raise IconImage again, so bindings
                        // pick up the saved copy on success or a fallback image on failure.
                        bitmap.DownloadFailed += IconImage_DownloadFailed;
                        bitmap.DownloadCompleted += IconImage_DownloadCompleted; ;
                        bitmap.EndInit();

                        _IconImage = bitmap;
                    }
                }
                return _IconImage;
            }
        }

        private string _Icon;
        /// <summary>Gets or sets the icon.</summary>
        /// <value>The icon.</value>
        public string Icon
        {
            get { return _Icon; }
            set { Set(ref _Icon, value, "Icon"); }
        }

        /// <summary>
        /// DownloadAndInstall sets this, and DownloadCompete_Callback reads it to decide whether a
        /// finished download goes to the installer. It is cleared at the end of that callback and
        /// by both install callbacks.
        /// </summary>
        private bool _InitiateInstallAfterDownload;

        /// <summary>
        /// Whether the install starts once the download completes.
        /// </summary>
        [XmlIgnore]
        public bool InitiateInstallAfterDownload
        {
            get { return _InitiateInstallAfterDownload; }
            set { Set(ref _InitiateInstallAfterDownload, value, "InitiateInstallAfterDownload"); }
        }

        /// <summary>
        /// Starts as an empty ProductInstallInfo, so install data is never null before the first
        /// server data arrives.
        /// </summary>
        private ProductInstallInfo _InstallInfo = new ProductInstallInfo();
        /// <summary>Gets or sets the install information.</summary>
        /// <value>The install information.</value>
        public ProductInstallInfo InstallInfo
        {
            get
            {
                // A null assigned through the setter is replaced on the next read, so the rest of
                // the class dereferences InstallInfo without checks.
                if (_InstallInfo == null)
                {
                    _InstallInfo = new ProductInstallInfo();
                }
                return _InstallInfo;
            }
            set
            {
                Set(ref _InstallInfo, value, "InstallInfo");
                // Every assignment counts as a fresh fetch. ExecuteCommand_Install refetches only
                // when this stamp is more than 20 hours old.
                LastInstallInfoDataRefresh = DateTime.Now;
            }
        }
        /// <summary>The last installation information data refresh.</summary>
        private DateTime LastInstallInfoDataRefresh = DateTime.MinValue;

        #region "File Paths / Download info"
        [XmlIgnore]
        public string DownloadFileName
        {
            get
            {
                // Built from the sanitized name, the latest version and the lower-cased version
                // type. For a name 'My Tool', version 2.1 and type 'Beta' the result is 'My
                // Tool_2.1_beta.exe'; a null type leaves an empty slot, as in 'My Tool_2.1_.exe'.
                return SafeFileName + "_" + InstallInfo.LatestVersion + "_" +
                    ((InstallInfo.VersionType == null) ? "" : InstallInfo.VersionType.ToLower()) + "." + "exe";
            }
        }

        [XmlIgnore]
        public string Path_TempDownloads
        {
            get
            {
                // The partial file uses the numeric id instead of the name and adds a .tmp suffix.
                // Id 42 with version 2.1 and type Beta downloads to '42_2.1_beta.exe.tmp' under
                // Options.DownloadLocation.
                string name = this.ProductId + "_" + InstallInfo.LatestVersion + "_" + ((InstallInfo.VersionType == null) ? "" : InstallInfo.VersionType.ToLower()) + "." + "exe" + ".tmp";
                return System.IO.Path.Combine(Options.DownloadLocation, name);
            }
        }

        [XmlIgnore]
        public string Path_Downloads
        {
            get
            {
                // The finished file sits in the same folder as the temp file, named by
                // DownloadFileName.
                return System.IO.Path.Combine(Options.DownloadLocation, DownloadFileName);
            }
        }
        #endregion

        private string _Url_Forum;
        /// <summary>Gets or sets the url of the forum listing.</summary>
        /// <value>The URL of the forum listing.</value>
        public string Url_Forum
        {
            get { return _Url_Forum; }
            set { Set(ref _Url_Forum, value, "Url_Forum"); }
        }

        private string _Url_Product;
        /// <summary>Gets or sets the URL product.</summary>
        /// <value>The URL product.</value>
        public string Url_Product
        {
            get { return _Url_Product; }
            set { Set(ref _Url_Product, value, "Url_Product"); }
        }

        private string _Url_Purchase;
        /// <summary>Gets or sets the URL of the purchase.</summary>
        /// <value>The URL of the purchase.</value>
        public string Url_Purchase
        {
            get { return _Url_Purchase; }
            set { Set(ref _Url_Purchase, value, "Url_Purchase"); }
        }

        private Visibility _Visibility;
        /// <summary>Gets or sets the visibility.</summary>
        /// <value>The visibility.</value>
        public Visibility Visibility
        {
            get { return _Visibility; }
            set { Set(ref _Visibility, value, "Visibility"); }
        }

        private bool _IsHidden;
        /// <summary>Gets or sets a value indicating whether this instance is hidden.</summary>
        /// <value>true if this instance is hidden, false if not.</value>
        public bool IsHidden
        {
            get { return _IsHidden; }
            set { Set(ref _IsHidden, value, "IsHidden"); }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the tag's layout space reserved while it is not shown.
        /// </summary>
        private Visibility _HiddenTagVisibilityy = Visibility.Hidden;
        /// <summary>Gets or sets the visibility of the hidden tag.</summary>
        /// <value>The visibility of the hidden tag.</value>
        public Visibility HiddenTagVisibility
        {
            get { return _HiddenTagVisibilityy; }
            set { Set(ref _HiddenTagVisibilityy, value, "HiddenTagVisibility"); }
        }

        #endregion

        public string IsInstalled
        {
            get { return ""; }
        }

        public string AvailableVersion
        {
            get { return ""; }
        }

        private int _ProductId;
        /// <summary>Gets or sets the product identifier.</summary>
        /// <value>The product identifier.</value>
        public int ProductId
        {
            get { return _ProductId; }
            set { Set(ref _ProductId, value, "ProductId"); }
        }

        private ProgressControlData _ProgressPanel;
        /// <summary>Gets or sets the progress panel for this install item.</summary>
        /// <value>The progress panel for this install item.</value>
        [XmlIgnore]
        public ProgressControlData ProgressPanel
        {
            get { return _ProgressPanel; }
            set { Set(ref _ProgressPanel, value, "ProgressPanel"); }
        }

        private string _Name;
        /// <summary>Gets or sets the name.</summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return _Name; }
            set { Set(ref _Name, value, "Name"); }
        }

        [XmlIgnore]
        public string SafeFileName
        {
            get
            {
                // Merges every character that is invalid in a file name or a path into one regex
                // character class. Regex.Escape stops characters such as a backslash or a bracket
                // from breaking the class.
                string invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
                Regex r = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));
                // Matches are dropped rather than replaced, so a Name of 'A/B:C' becomes 'ABC',
                // and a null Name yields an empty string.
                return r.Replace(Name ?? string.Empty, "");
            }
        }

        private States _State = States.Unknown;
        /// <summary>Gets or sets the state.</summary>
        /// <value>The state.</value>
        public States State
        {
            get { return _State; }
            set
            {
                // Set runs first, so State already holds the new value when the sort bucket and
                // menus are derived from it. SetSortOrder has to come before SetActionButtonItems
                // because the Installed case reads Sort to choose the Configure label. Both calls
                // run even when the value did not change.
                Set(ref _State, value, "State");
                SetSortOrder();
                SetActionButtonItems();
            }
        }

        private string _Status;
        /// <summary>Gets or sets the status.</summary>
        /// <value>The status.</value>
        public string Status
        {
            get { return _Status; }
            set { Set(ref _Status, value, "Status"); }
        }

        private Visibility _StatusVisibility = Visibility.Collapsed;
        /// <summary>Gets or sets the visibility of the Status control.</summary>
        /// <value>The visibility.</value>
        public Visibility StatusVisibility
        {
            get { return _StatusVisibility; }
            set { Set(ref _StatusVisibility, value, "StatusVisibility"); }
        }

        /// <summary>
        /// Reads the signed-in user from the main window's view model on the UI thread. It returns
        /// null when the main window is not a MainWindow or its view model is not set yet. Each
        /// read repeats the dispatcher call.
        /// </summary>
        private User User
        {
            get
            {
                User user = null;
                // Invoke blocks until the lambda has run; when called from the UI thread it runs
                // inline.
                DispatcherHelper.UIDispatcher.Invoke(() =>
                {
                    if (Application.Current.MainWindow is MainWindow)
                    {
                        MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                        if (mainWindow != null && mainWindow.Vm != null)
                        {
                            user = mainWindow.Vm.User;
                        }
                    }
                });
                return user;
            }
        }

        private string _Website;
        /// <summary>Gets or sets the website.</summary>
        /// <value>The website.</value>
        public string Website
        {
            get { return _Website; }
            set { Set(ref _Website, value, "Website"); }
        }

        #region "Helper Method"
        /// <summary>
        /// Returns whether a pre-release tag should show and, as a side effect, sets BetaTagStatus
        /// to the tag text.
        /// </summary>
        private bool ShowBetaTag()
        {
            if (InstallInfo == null)
            {
                return false;
            }
            if (App.RegistryEntries == null)
            {
                return false;
            }
            // Looks for an installed registry entry whose Path joined with EXE equals
            // CurrentInstallLocation, comparing both in lower case.
            var entry = App.RegistryEntries.FirstOrDefault(x => x.IsInstalled && x.Path != null && x.EXE != null
                && !string.IsNullOrEmpty(InstallInfo.CurrentInstallLocation) && InstallInfo.CurrentInstallLocation.ToLower().Equals(System.IO.Path.Combine(x.Path, x.EXE).ToLower()));

            // The checks are ordered: a registry entry typed beta, or VersionType 'Beta', wins;
            // then come Alpha, Release Candidate and the insider-type values. VersionType is
            // compared exactly and with case, while the registry type is lower-cased first.
            // VersionType 'Alpha' with a registry entry typed 'Beta' therefore reads 'Beta'.
            if ((entry != null && entry.Type != null && entry.Type.ToLower().Equals("beta")) || InstallInfo.VersionType == "Beta")
            {
                BetaTagStatus = "Beta";
                return true;
            }
            else if (InstallInfo.VersionType == "Alpha")
            {
                BetaTagStatus = "Alpha";
                return true;
            }
            else if (InstallInfo.VersionType == "Release Candidate")
            {
                BetaTagStatus = "RC";
                return true;
            }
            else if (InstallInfo.VersionType == "Object Desktop Insider" ||
                InstallInfo.VersionType == "Jalmetro Labs" ||
                InstallInfo.VersionType == "9" ||
                (InstallInfo.VersionType != null && InstallInfo.VersionType.Contains("Insider")))
            {
                BetaTagStatus = "Insider";
                return true;
            }
            return false;
        }
        #endregion

        #region "Constructor"
        /// <summary>
        /// Leaves every UI member null. InitializeUIElements must run before anything that touches
        /// ProgressPanel, such as the download and install callbacks, because they use it without a
        /// null check.
        /// </summary>
        public Product()
        {
        }

        /// <summary>Creates the progress panel and the action menu items.</summary>
        public void InitializeUIElements()
        {
            // Runs on the UI dispatcher because it creates WPF elements, which belong to the
            // thread that made them.
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                // A re-sort calls this again; the panel of a running download is kept.
                if (_ProgressPanel == null)
                {
                    _ProgressPanel = new ProgressControlData();
                    _ProgressPanel.CancelEvent += ProgressPanel_Cancel;
                }

                // The list is replaced whole on each call, so media links added by an earlier call
                // are dropped and then re-added by InitializeMediaLinkCommands below. Uninstall
                // starts collapsed and Update visible, but SetActionButtonItems resets every
                // visibility right after.
                MenuItems = new List<FrameworkElement>()
                {
                    new MenuItem() { Header = "Buy", Tag = new ActionButtonItem() { Type = Actions.Buy }, Command = BuyCommand },
                    new MenuItem() { Header = "Change log", Tag = new ActionButtonItem() { Type = Actions.ChangeLog }, Command = ChangeLogCommand },
                    new MenuItem() { Header = "Install", Tag = new ActionButtonItem() { Type = Actions.Install }, Command = InstallCommand },
                    new MenuItem() { Header = "Try", Tag = new ActionButtonItem() { Type = Actions.Try }, Command = TryCommand },
                    new MenuItem() { Header = "Open", Tag = new ActionButtonItem() { Type = Actions.Run }, Command = RunCommand },
                    new MenuItem() { Header = "Uninstall", Tag = new ActionButtonItem() { Type = Actions.Uninstall }, Command = UninstallCommand, Visibility = Visibility.Collapsed },
                    new MenuItem() { Header = "Update", Tag = new ActionButtonItem() { Type = Actions.Update }, Command = UpdateCommand, Visibility = Visibility.Visible },
                    new MenuItem() { Header = "Community & Support", Tag = new ActionButtonItem() { Type = Actions.Forum }, Command = ForumCommand },
                    new MenuItem() { Header = "Learn more", Tag = new ActionButtonItem() { Type = Actions.Info }, Command = InfoCommand },
                    new MenuItem() { Header = "Reboot", Tag = new ActionButtonItem() { Type = Actions.Reboot }, Command = RebootCommand },
                    new MenuItem() { Header = "Renew", Tag = new ActionButtonItem() { Type = Actions.Renew }, Command = RenewCommand }
                };

                // Install is only the starting default; SetActionButtonItems replaces it for each
                // state it handles.
                DefaultActionButton = GetItemFromActions(Actions.Install);
                SetActionButtonItems();
            });

            // Called outside the dispatcher block because it marshals to the UI thread itself. It
            // appends after the fixed entries, so their order stays the same.
            InitializeMediaLinkCommands();
            RaisePropertyChanged("DefaultActionButton");
        }

        /// <summary>
        /// Raised by the progress panel's cancel button, which DownloadAndInstall enables and the
        /// Installing state disables.
        /// </summary>
        private void ProgressPanel_Cancel(object sender, EventArgs e)
        {
            Logger.Error.Log(Logger.LoggerTypes.Info, this.Name + "  - User canceling download");
            CancelDownload();
        }

        /// <summary>Cancels the download.</summary>
        public void CancelDownload()
        {
            // With a download manager present, cancelling is a pause of this product's job, and
            // this branch changes no UI. Without one there is no job to report back, so the panel
            // is hidden and State is re-derived here.
            if (Program.Common.Downloader != null)
            {
                Logger.Error.Log(Logger.LoggerTypes.Info, this.Name + " - canceling download");
                // this initiates the cancel mechanism
                Program.Common.Downloader.Pause(ProductId);
            }
            else
            {
                Logger.Error.Log(Logger.LoggerTypes.Warning, this.Name + "  - CancelDownload missing Downloader object");
                ProgressPanel.ContentMessage = "";
                ProgressPanel.Visibility = System.Windows.Visibility.Collapsed;
                ActionButtonVisiblity = System.Windows.Visibility.Visible;
                StatusVisibility = System.Windows.Visibility.Collapsed;
                // InitializeState recomputes from InstallInfo; the state held before the download
                // is not restored.
                State = InitializeState();
            }
        }

        /// <summary>
        /// The last problem text reported by the download manager. It is shown as an error toast
        /// only if the download then ends in a result other than Success or Incomplete.
        /// </summary>
        private string _LastDownloadMessage = string.Empty;
        /// <summary>
        /// Set only when the auto-install product's download succeeds with install requested.
        /// InstallPostComplete_Callback consumes and clears it, and InstallProblem_Callback clears
        /// it.
        /// </summary>
        private bool _AutoRunAfterInstall;
        /// <summary>Data initiation, download install</summary>
        public bool DownloadAndInstall(bool installAfterDownload)
        {
            // Returns true only when a download job was queued. It returns false when a job for
            // this id is already active, when the elevation prompt fails, and also after a
            // successful elevated relaunch, because this process is then shutting down.
            Logger.Error.Log(Logger.LoggerTypes.Info, string.Format("{0} - Download ({1})", this.Name, installAfterDownload));
            _LastDownloadMessage = string.Empty;
            // The completion callback reads this flag to decide whether to hand the downloaded
            // file to the installer.
            InitiateInstallAfterDownload = installAfterDownload;

            // is there already a download and install for this product?
            bool jobExists = DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                // Runs on the UI thread because it reads the view model's product lists. It looks
                // this id up in the primary and secondary lists only, and reports a job when that
                // entry is DownQueued, Downloading or Installing. The entry found may be this same
                // instance.
                MainWindow mainWindow = ((MainWindow)System.Windows.Application.Current.MainWindow);

                if (mainWindow.Vm != null)
                {
                    var product = mainWindow.Vm.PrimaryProducts.FirstOrDefault(x => x.ProductId == this.ProductId);
                    if (product != null)
                    {
                        if (product.State == States.DownQueued ||
                            product.State == States.Downloading ||
                            product.State == States.Installing)
                        {
                            Logger.Error.Log(Logger.LoggerTypes.Warning, this.Name + " - Previous Download And Install job already exists.");
                            return true;
                        }
                    }

                    product = mainWindow.Vm.SecondaryProducts.FirstOrDefault(x => x.ProductId == this.ProductId);
                    if (product != null)
                    {
                        if (product.State == States.DownQueued ||
                            product.State == States.Downloading ||
                            product.State == States.Installing)
                        {
                            Logger.Error.Log(Logger.LoggerTypes.Warning, this.Name + " - Previous Download And Install job already exists.");
                            return true;
                        }
                    }
                }
                return false;
            });
            if (jobExists)
                return false;

            // Kept so that a declined or failed elevation can put the state back in the finally
            // block below.
            States previousState = State;
            // DownQueued marks the product as busy for the duplicate check, and it is the state
            // that gets saved before an elevated restart.
            State = States.DownQueued;

            // Only installing needs admin rights, so a download-only request continues in this
            // process even without them.
            if (!Program.Common.IsAdmin && installAfterDownload)
            {
                // Elevating permissions if installAfterDownload product flag is set
                // Elevating is needed for the installation, and we don't want to download stuff and then elevate
                string path = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                string fileName = System.IO.Path.GetFileName(System.Windows.Forms.Application.ExecutablePath);

                Logger.Error.Log(Logger.LoggerTypes.Info, this.Name + " - Restarting with admin privileges");
                Logger.Error.Log(Logger.LoggerTypes.Info, "Path = " + path);
                Logger.Error.Log(Logger.LoggerTypes.Info, "File = " + fileName);

                // The 'runas' verb with UseShellExecute asks Windows for elevation. The relaunched
                // copy gets '/uac' plus optional flags: with initial login disabled and an
                // auto-install id of 42 the arguments become '/uac /nologon /install 42'. The
                // install id comes from Options, not from this product.
                ProcessStartInfo start = new ProcessStartInfo
                {
                    Verb = "runas",
                    WorkingDirectory = path,
                    FileName = fileName,
                    ErrorDialog = true,
                    UseShellExecute = true,
                    Arguments = "/uac"
                };

                if (Options.DisableInitialLogin)
                {
                    start.Arguments += " /nologon";
                }

                if (Options.AutoInstallProductId > 0)
                {
                    start.Arguments += " /install " + Options.AutoInstallProductId.ToString();
                }


                bool uacAccepted = false;
                try
                {
                    // State is saved before the restart and, once the prompt is accepted, further
                    // saves are disabled, so the shutdown that follows does not overwrite it. The
                    // saved DownQueued state is put back when the elevated copy loads it.
                    Program.Common.SaveState((MainWindow)System.Windows.Application.Current.MainWindow);

                    // Process.Start throws Win32Exception when the elevation prompt is declined,
                    // so the lines after it run only once the elevated copy has started.
                    Process.Start(start);
                    Options.AllowSaveState = false;
                    uacAccepted = true;

                    Logger.Error.Log(Logger.LoggerTypes.Info, this.Name + " - UAC accepted");
                }
                catch (System.ComponentModel.Win32Exception cwx)
                {
                    // The return inside this catch still runs the finally block, which restores
                    // the previous state.
                    Logger.Error.Log(Logger.LoggerTypes.Info, this.Name + " - Cancelled/Failed UAC prompt");
                    Logger.Error.Log(Logger.LoggerTypes.Error, cwx);
                    uacAccepted = false;
                    return false;
                }
                catch (Exception ex)
                {
                    // Any other failure is recorded and reported in a toast; the finally block
                    // then restores state as it does for a declined prompt.
                    ExceptionManager.SaveException(ex, "Trying to restart OD for UAC priveleges");
                    uacAccepted = false;
                    Program.Common.ShowToast_Information("A problem has occurred while starting the installation process. Please try again or contact support.");
                    return false;
                }
                finally
                {
                    // If accepted, this process shuts down on the UI thread so the elevated copy
                    // takes over. Otherwise the state from before the request is put back and
                    // saved again, because SaveState already ran with DownQueued before the
                    // prompt.
                    if (uacAccepted)
                    {
                        DispatcherHelper.UIDispatcher.Invoke(() => 
                        {
                            App.ShutdownApplication("");
                        });                        
                    }
                    else
                    {
                        State = previousState;
                        Program.Common.SaveState((MainWindow)System.Windows.Application.Current.MainWindow);
                    }
                }
                // Nothing is queued in this process once the elevated copy has started.
                if (uacAccepted)
                {
                    return false;
                }
            }

            // The three delegates are bound to this instance, so progress and results update this
            // product's panel even though the job itself receives a copy.
            var problemCallback = new DownloadManager.DownloadProblemCallback(DownloadProblem_Callback);
            var postActionCallback = new DownloadManager.DownloadPostActionCallback(DownloadCompete_Callback);
            var progressCallback = new DownloadManager.DownloadProgressCallback(DownloadProgress_Callback);

            // Downloading is set before the job is added, so a second click finds an active job
            // right away.
            State = States.Downloading;
            // ShallowCopy gives the manager a snapshot of this product's fields. Reference members
            // such as InstallInfo and ProgressPanel are the same objects as here.
            Program.Common.Downloader.AddJob(ShallowCopy(), progressCallback, problemCallback, postActionCallback);
            // A progress value of -1 matches the 'Queued' text that DownloadProgress_Callback uses
            // for negative values. The close button stays enabled so the download can be
            // cancelled.
            ProgressPanel.ContentMessage = "Queued";
            ProgressPanel.ProgressValue = -1;
            ProgressPanel.CloseButtonIsEnabled = true;
            ProgressPanel.Visibility = System.Windows.Visibility.Visible;
            ActionButtonVisiblity = System.Windows.Visibility.Collapsed;
            StatusVisibility = System.Windows.Visibility.Collapsed;

            return true;
        }

        #endregion

        #region "callback methods"
        /// <summary>Generate problem notice with message</summary>
        /// <param name="message">The message.</param>
        protected void DownloadProblem_Callback(string message)
        {
            Logger.Error.Log(Logger.LoggerTypes.Warning, message);
            // The message is only stored here; DownloadCompete_Callback decides whether to show
            // it.
            _LastDownloadMessage = message;
        }

        /// <summary>Downloads the progress by percentage.</summary>
        /// <param name="percentage">The percentage.</param>
        protected void DownloadProgress_Callback(int percentage)
        {
            // Maps the reported percentage to a label: 100 or more reads 'Downloaded', 0 to 99
            // reads 'Downloading...', and any negative value reads 'Queued'. For example, 37 shows
            // 'Downloading...' with the bar at 37.
            ProgressPanel.ProgressValue = percentage;
            if (percentage >= 100)
            {
                ProgressPanel.ContentMessage = "Downloaded";
            }
            else if (percentage >= 0)
            {
                ProgressPanel.ContentMessage = "Downloading...";
            }
            else if (percentage < 0)
            {
                ProgressPanel.ContentMessage = "Queued";
            }
        }

        /// <summary>Downloads the completing callback</summary>
        /// <param name="LastResult">The last action taken to download file.</param>
        protected void DownloadCompete_Callback(DownloadManager.DownloadResults LastResult)
        {
            Logger.Error.Log(Logger.LoggerTypes.Info, "Download Completed Result - " + LastResult.ToString());

            // Success either hands off to the installer or resets the UI. Incomplete is treated as
            // a cancel. Every other result is a failure, which shows the stored problem message if
            // there is one.
            switch (LastResult)
            {
                case DownloadManager.DownloadResults.Success:
                    ProgressPanel.ContentMessage = "Install Queued";
                    ProgressPanel.ProgressValue = 0;
                    Logger.Error.Log(Logger.LoggerTypes.Info, "Download Completed - " + this.Name);
                    // The installer gets its own shallow copy, and its state, problem and
                    // completion callbacks are again bound to this instance. The panel stays
                    // visible with 'Install Queued' until SetState_CallBack changes it.
                    if (InitiateInstallAfterDownload)
                    {
                        Program.Common.Installer.AddJob(ShallowCopy(), SetState_CallBack, InstallProblem_Callback, InstallPostComplete_Callback);
                    }
                    else
                    {
                        // This is a download-only request, so the panel is hidden, the action
                        // button shown and State re-derived from InstallInfo.
                        ProgressPanel.ContentMessage = "";
                        ProgressPanel.Visibility = System.Windows.Visibility.Collapsed;
                        ActionButtonVisiblity = System.Windows.Visibility.Visible;
                        StatusVisibility = System.Windows.Visibility.Collapsed;
                        State = InitializeState();
                    }
                    break;
                // A cancelled download hides the panel and recomputes State rather than restoring
                // the one held before.
                case DownloadManager.DownloadResults.Incomplete:
                    ProgressPanel.ContentMessage = "Canceling";
                    ProgressPanel.Visibility = System.Windows.Visibility.Collapsed;
                    ActionButtonVisiblity = System.Windows.Visibility.Visible;
                    StatusVisibility = System.Windows.Visibility.Collapsed;

                    Logger.Error.Log(Logger.LoggerTypes.Info, "Download Canceled - " + this.Name);
                    State = InitializeState();
                    break;
                default:
                    // The message comes from the latest DownloadProblem_Callback of this request,
                    // since DownloadAndInstall clears it at the start of each request.
                    if (!string.IsNullOrEmpty(_LastDownloadMessage))
                    {
                        Program.Common.ShowToast_Error(_LastDownloadMessage);
                    }
                    ProgressPanel.ContentMessage = "Canceling";
                    ProgressPanel.Visibility = System.Windows.Visibility.Collapsed;
                    ActionButtonVisiblity = System.Windows.Visibility.Visible;
                    StatusVisibility = System.Windows.Visibility.Collapsed;
                    Logger.Error.Log(Logger.LoggerTypes.Info, "Download Failed - " + this.Name);
                    State = InitializeState();
                    break;
            }
            // The auto-install id is cleared once its download ends in any result, so a later
            // restart does not try to install it again; only a successful download that goes on
            // to its install starts the product once that install completes.
            if (Options.AutoInstallProductId == ProductId)
            {
                // Example: with an auto-install id of 42 on product 42, a Success with install
                // requested sets the flag, any other result leaves it false, and the option resets
                // to 0 either way.
                _AutoRunAfterInstall = LastResult == DownloadManager.DownloadResults.Success && InitiateInstallAfterDownload;
                Options.AutoInstallProductId = 0;
            }

            // Both are reset after every result so the next request starts clean. The installer's
            // copy was taken while the flag was still set.
            _Downloader = null;
            InitiateInstallAfterDownload = false;
        }

        /// <summary>
        /// Called by the installer with each new state. State is set first, which rebuilds the
        /// menus and may already show or hide the action button; the switch then applies the panel
        /// and button layout for the install phases. Any other state only changes State.
        /// </summary>
        public void SetState_CallBack(States newState)
        {
            State = newState;
            switch (State)
            {
                case States.Installed:
                    ProgressPanel.ContentMessage = "";
                    ProgressPanel.Visibility = System.Windows.Visibility.Collapsed;
                    ActionButtonVisiblity = System.Windows.Visibility.Visible;
                    StatusVisibility = System.Windows.Visibility.Collapsed;
                    break;
                case States.Queued:
                    ProgressPanel.ContentMessage = "Queued";
                    ActionButtonVisiblity = System.Windows.Visibility.Collapsed;
                    StatusVisibility = System.Windows.Visibility.Collapsed;
                    break;
                // Installing fixes the bar at 50 and disables the close button, so the panel
                // offers no cancel once the installer runs.
                case States.Installing:
                    ProgressPanel.ProgressValue = 50;
                    ProgressPanel.CloseButtonIsEnabled = false;
                    ProgressPanel.ContentMessage = "Installing";
                    ActionButtonVisiblity = System.Windows.Visibility.Collapsed;
                    StatusVisibility = System.Windows.Visibility.Collapsed;
                    break;
                // The status line takes the place of both the panel and the action button;
                // SetActionButtonItems has just set its 'Reboot Required' text.
                case States.RebootRequired:
                    ProgressPanel.Visibility = System.Windows.Visibility.Collapsed;
                    ActionButtonVisiblity = System.Windows.Visibility.Collapsed;
                    StatusVisibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>Messages the install problem.</summary>
        /// <param name="message">The message.</param>
        protected async void InstallProblem_Callback(string message)
        {
            Logger.Error.Log(Logger.LoggerTypes.Warning, message);

            // The state reset below waits for this awaited message, so the panel keeps its last
            // content until then.
            await Program.Common.ShowMessage("Installation Error", message);
            // Both install flags are cleared so that a later download is not auto-installed or
            // auto-launched.
            State = InitializeState();
            InitiateInstallAfterDownload = false;
            _AutoRunAfterInstall = false;

            ProgressPanel.Visibility = System.Windows.Visibility.Collapsed;
            StatusVisibility = System.Windows.Visibility.Collapsed;
            ActionButtonVisiblity = System.Windows.Visibility.Visible;

            // Refreshes this product's data on a worker thread; the result comes back through
            // UpdateMe_Callback.
            await Task.Run(() =>
            {
                ProductManager.UpdateProductData(UpdateMe_Callback, User.LoadUserFromRegistry(), ProductId);
            });
        }

        /// <summary>Install Post Complete callback that splits logic based on auto install required</summary>
        /// <param name="message">The message.</param>
        protected void InstallPostComplete_Callback(string message)
        {
            Logger.Error.Log(Logger.LoggerTypes.Info, "Installation Completed - " + this.Name);

            // 95 shows the install as nearly done while the data refresh runs. UpdateMe_Callback
            // then sets the real state, and an Installed state hides the panel through
            // ActionButtonVisiblity.
            ProgressPanel.ProgressValue = 95;
            InitiateInstallAfterDownload = false;
            // The flag is copied and then cleared before the worker starts, so it can drive at
            // most one launch.
            bool autoRun = _AutoRunAfterInstall;
            _AutoRunAfterInstall = false;
            Task.Run(() =>
            {
                ProductManager.UpdateProductData(UpdateMe_Callback, User.LoadUserFromRegistry(), ProductId, autoRun);
            });
        }

        /// <summary>
        /// Starts the installed program from CurrentInstallLocation, split into a working directory
        /// and a file name.
        /// </summary>
        private async void LaunchClick()
        {
            // Yields briefly so the calling command returns before the launch work starts.
            await Task.Delay(10);

            if (_Executing)
            {
                return;
            }

            ProcessStartInfo psi = new ProcessStartInfo
            {
                WorkingDirectory = System.IO.Path.GetDirectoryName(InstallInfo.CurrentInstallLocation),
                FileName = System.IO.Path.GetFileName(InstallInfo.CurrentInstallLocation)
            };

            Process p = null;

            try
            {
                _Executing = true;

                p = Process.Start(psi);

            }
            catch (System.ComponentModel.Win32Exception cex)
            {
                // A Win32Exception from Process.Start, as for a missing file, is recorded and the
                // user is told to reinstall; other exceptions are only recorded.
                ExceptionManager.SaveException(cex, "Cannot start product: " + this.Name + " (Version: " + InstallInfo.CurrentVersion + ", Path: " + InstallInfo.CurrentInstallLocation + ")");
                MessageBox.Show("Cannot find the installed software. The software may need to be re-installed.");
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "Trying to manually start product: " + this.Name + " (Version: " + InstallInfo.CurrentVersion + ", Path: " + InstallInfo.CurrentInstallLocation + ")");
            }
            finally
            {
                // Close releases this Process object's resources; the launched program keeps
                // running.
                if (p != null)
                {
                    p.Close();
                }
                _Executing = false;

                // Every attempt, successful or not, asks the main view model to refresh the sort
                // order, which GetSortOrder bases on running processes.
                MainWindow mainWindow = ((MainWindow)System.Windows.Application.Current.MainWindow);
                if (mainWindow.Vm != null)
                {
                    mainWindow.Vm.RefreshSortOrder();
                }
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// True for every state except Unknown.
        /// </summary>
        private bool CanExecuteDefaultActionCommand()
        {
            if (State == States.Unknown)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region "Download Icon"

        /// <summary>
        /// Falls back to a previously saved icon file for this id, or to the shared default icon
        /// when no such file exists.
        /// </summary>
        private void IconImage_DownloadFailed(object sender, ExceptionEventArgs e)
        {
            if (File.Exists(Program.Common.Images.ProductIcon_ImagePath(ProductId)))
            {
                _IconImage = Program.Common.Images.ProductIcon_Get(ProductId);
            }
            else
            {
                _IconImage = Program.Common.Images.ProductIcon_Default;
            }
            RaisePropertyChanged("IconImage");
        }

        /// <summary>
        /// Stores the downloaded bitmap through the icon cache so that a later IconImage read can
        /// load it from there.
        /// </summary>
        private void IconImage_DownloadCompleted(object sender, EventArgs e)
        {
            BitmapImage image = (BitmapImage)sender;
            Program.Common.Images.ProductIcon_Save(image, ProductId);

            _IconImage = image;
            RaisePropertyChanged("IconImage");
        }

        #endregion

        #region "Methods"
        /// <summary>Initializes the state.</summary>
        public States InitializeState()
        {
            // Derives a state from InstallInfo and the signed-in user without changing State
            // itself; callers assign the result. Product id 1 follows its own rules and also
            // rewrites Description.
            States state = States.Unknown;
            // Id 1 only ever yields Purchase or Renew. Renew applies when a real expiry date, not
            // MinValue, falls within the next 30 days. An expiry 10 days ahead gives Renew with
            // 'Expires on …'. One 5 days past also gives Renew, and the second block then replaces
            // the text with 'Support ended on …'.
            if (ProductId == 1) // Object Desktop Registration
            {
                state = States.Purchase;
                if (InstallInfo != null && InstallInfo.ExpirationDate != null)
                {
                    if (InstallInfo.ExpirationDate != null && InstallInfo.ExpirationDate != DateTime.MinValue)
                    {
                        if (InstallInfo.ExpirationDate < DateTime.Now.AddDays(30))
                        {
                            state = States.Renew;
                            Description = "Expires on " + InstallInfo.ExpirationDate.Value.ToShortDateString();
                        }
                    }
                }

                if (InstallInfo != null && InstallInfo.ExpirationDate != null)
                {
                    if (InstallInfo.ExpirationDate != null && InstallInfo.ExpirationDate != DateTime.MinValue)
                    {
                        if (InstallInfo.ExpirationDate < DateTime.Now)
                        {
                            Description = "Support ended on " + InstallInfo.ExpirationDate.Value.ToShortDateString();
                        }
                    }
                }

                return state;
            }

            // An unknown install type is resolved from the serial number and expiry. A serial with
            // no expiry, or with an expiry not yet passed, gives UpdateAvailable; every other
            // case, including no serial at all, gives Installed. Dates compare by day, so an
            // expiry of today still counts as valid.
            if (InstallInfo.Type == ProductInstallInfo.InstallType.Unknown)
            {
                if (!string.IsNullOrEmpty(InstallInfo.SerialNumber) && InstallInfo.ExpirationDate == null)
                {
                    return States.UpdateAvailable;
                }
                else if (!string.IsNullOrEmpty(InstallInfo.SerialNumber) && InstallInfo.ExpirationDate != null && InstallInfo.ExpirationDate.Value.Date >= DateTime.Now.Date)
                {
                    return States.UpdateAvailable;
                }
                else if (InstallInfo.ExpirationDate != null && InstallInfo.ExpirationDate.Value.Date < DateTime.Now.Date)
                {
                    return States.Installed;
                }
                else
                {
                    return States.Installed;
                }
            }

            // Installed requires a recorded install location; without one the state stays Unknown.
            if (InstallInfo.Type == ProductInstallInfo.InstallType.Installed)
            {
                if (!string.IsNullOrEmpty(InstallInfo.CurrentInstallLocation))
                {
                    state = States.Installed;
                }
            }
            else if (InstallInfo.Type == ProductInstallInfo.InstallType.Available)
            {
                // An incompatible OS ends the check before the trial and user rules can apply.
                if (InstallInfo.NonCompatibleOS)
                {
                    return States.Incompatible;
                }
                else if (InstallInfo.HasTrialSupport)
                {
                    state = States.TrialAvailable;
                }
                else
                {
                    state = States.Purchase;
                }

                // A signed-in user with a token can override the trial or purchase choice. A
                // serial with no expiry or an unexpired one turns it into NotInstalled, which
                // offers Install; an expired date falls back to TrialAvailable. Without a token,
                // or with no serial and no date, the earlier choice stays.
                if (User != null && !string.IsNullOrEmpty(User.Token))
                {
                    if (!string.IsNullOrEmpty(InstallInfo.SerialNumber) && InstallInfo.ExpirationDate == null)
                    {
                        state = States.NotInstalled;
                    }
                    else if (!string.IsNullOrEmpty(InstallInfo.SerialNumber) && InstallInfo.ExpirationDate != null && InstallInfo.ExpirationDate.Value.Date >= DateTime.Now.Date)
                    {
                        state = States.NotInstalled;
                    }
                    else if (InstallInfo.ExpirationDate != null && InstallInfo.ExpirationDate.Value.Date < DateTime.Now.Date)
                    {
                        state = States.TrialAvailable;
                    }
                }
            }

            // Any other install type arrives here still Unknown.
            return state;
        }

        /// <summary>
        /// Shows one menu entry by action, and does nothing when the menu is missing or has no such
        /// entry.
        /// </summary>
        private void SetMenuItemsToVisible(Actions action)
        {
            if (MenuItems == null || MenuItems.Count == 0)
            {
                return;
            }

            MenuItem matchingItem = GetItemFromActions(action);
            if (matchingItem == null)
            {
                return;
            }

            matchingItem.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Buy entries are offered when no user is known or when the user has no registration
        /// record.
        /// </summary>
        private bool ShowBuyMenuItems
        {
            get 
            {
                return (this.User == null || this.User.ObjectDesktopRegistration == null);
            }
        }
        /// <summary>
        /// Returns the first entry whose Tag carries the action. The Tag cast assumes every element
        /// is tagged with an ActionButtonItem. The final cast assumes the match is a MenuItem,
        /// which holds for every action except Separator.
        /// </summary>
        private MenuItem GetItemFromActions(Actions action)
        {
            if (MenuItems == null || MenuItems.Count == 0)
            {
                return null;
            }

            FrameworkElement foundItem = MenuItems.FirstOrDefault(x => ((ActionButtonItem)x.Tag).Type == action);
            if (foundItem == null)
            {
                return null;
            }
            return (MenuItem)foundItem;
        }

        /// <summary>
        /// Rebuilds menu visibility, status text, tags and the default button from State; State's
        /// setter calls it on every change. It returns early until InitializeUIElements has built
        /// MenuItems.
        /// </summary>
        private void SetActionButtonItems()
        {
            if (MenuItems == null)
            {
                return;
            }

            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                // Starts from everything collapsed so no entry from the previous state shows
                // through. Links and separators are re-shown at once because they apply in every
                // state.
                MenuItems.ForEach(x => x.Visibility = Visibility.Collapsed);
                MenuItems.Where(x => ((ActionButtonItem)x.Tag).Type == Actions.Link || ((ActionButtonItem)x.Tag).Type == Actions.Separator).ToList().ForEach(y => y.Visibility = Visibility.Visible);

                // Update our Status View to set the defaults.
                Status = string.Empty;
                StatusVisibility = Visibility.Collapsed;
                // ShowBetaTag also updates BetaTagStatus, so the tag text changes in the same
                // refresh.
                BetaTagVisibility = (ShowBetaTag()) ? Visibility.Visible : Visibility.Hidden;
                HiddenTagVisibility = (IsHidden) ? Visibility.Visible : Visibility.Hidden;

                // The forum and info entries appear whenever their URL is set, whatever the state.
                if (!string.IsNullOrEmpty(Url_Forum))
                {
                    SetMenuItemsToVisible(Actions.Forum);
                }

                if (!string.IsNullOrEmpty(Url_Product))
                {
                    SetMenuItemsToVisible(Actions.Info);
                }


                // States with no case here (Unknown, DownQueued, Downloading, Installing,
                // Canceling, Queued) keep the previous DefaultActionButton. They show only links,
                // separators and the entries that depend on a URL.
                switch (State)
                {
                    // Reboot and Incompatible replace the action button with a status line, while
                    // Buy stays reachable from the menu.
                    case States.RebootRequired:
                        Status = "Reboot Required";
                        StatusVisibility = Visibility.Visible;
                        ActionButtonVisiblity = Visibility.Collapsed;
                        if (ShowBuyMenuItems) { SetMenuItemsToVisible(Actions.Buy); }
                        break;
                    case States.Incompatible:
                        Status = "Incompatible";
                        StatusVisibility = Visibility.Visible;
                        ActionButtonVisiblity = Visibility.Collapsed;
                        if (ShowBuyMenuItems) { SetMenuItemsToVisible(Actions.Buy); }
                        break;

                    case States.Installed:
                        // In the Installed state the Run item is relabelled "Configure" only while
                        // the product is running and its path looks like a settings or
                        // configuration executable; otherwise it reads "Open".
                        DefaultActionButton = GetItemFromActions(Actions.Run);

                        if (DefaultActionButton != null)
                        {
                            DefaultActionButton.Header = "Open";
                            if (Sort == SortOrder.Running && InstallInfo != null && !string.IsNullOrEmpty(InstallInfo.CurrentInstallLocation))
                            {
                                if (InstallInfo.CurrentInstallLocation.ToLower().Contains("config") ||
                                    InstallInfo.CurrentInstallLocation.ToLower().Contains("fences.exe") ||
                                    InstallInfo.CurrentInstallLocation.ToLower().Contains("keys.exe"))
                                {
                                    DefaultActionButton.Header = "Configure";
                                }
                            }
                            if (InstallInfo != null)
                            {
                                // The tooltip shows the installed version, such as 'v3.1'.
                                DefaultActionButton.ToolTip = "v" + InstallInfo.CurrentVersion;
                            }
                            ActionButtonVisiblity = Visibility.Visible;
                            StatusVisibility = Visibility.Collapsed;
                            if (ShowBuyMenuItems) { SetMenuItemsToVisible(Actions.Buy); }
                            // Uninstall is offered only in this state and in UpdateAvailable.
                            SetMenuItemsToVisible(Actions.Uninstall);
                        }
                        break;

                    // Install becomes the default. The tooltip gets ' Beta' appended when
                    // VersionType is beta in any casing, giving for example 'Install v4.0 Beta'.
                    case States.NotInstalled:

                        DefaultActionButton = GetItemFromActions(Actions.Install);
                        if (DefaultActionButton != null)
                        {
                            if (InstallInfo != null)
                            {
                                DefaultActionButton.ToolTip = "Install v" + InstallInfo.LatestVersion;
                                if (InstallInfo.VersionType != null)
                                {
                                    DefaultActionButton.ToolTip += InstallInfo.VersionType.ToLower().Equals("beta") ? " Beta" : "";
                                }
                            }
                            ActionButtonVisiblity = Visibility.Visible;
                            StatusVisibility = Visibility.Collapsed;
                            if (ShowBuyMenuItems) { SetMenuItemsToVisible(Actions.Buy); }
                        }

                        break;

                    // Buy becomes the default button whether or not ShowBuyMenuItems allows it,
                    // and no other entry is added.
                    case States.Purchase:
                        // Default Action Button
                        DefaultActionButton = GetItemFromActions(Actions.Buy);
                        if (DefaultActionButton != null)
                        {
                            ActionButtonVisiblity = Visibility.Visible;
                            StatusVisibility = Visibility.Collapsed;
                        }
                        break;

                    // Renew becomes the default, and Buy is added to the menu for users without a
                    // registration.
                    case States.Renew:
                        DefaultActionButton = GetItemFromActions(Actions.Renew);
                        if (DefaultActionButton != null)
                        {
                            ActionButtonVisiblity = Visibility.Visible;
                            StatusVisibility = Visibility.Collapsed;
                            if (ShowBuyMenuItems) { SetMenuItemsToVisible(Actions.Buy); }
                        }
                        break;

                    // Try becomes the default, and Install is listed in the menu as an
                    // alternative.
                    case States.TrialAvailable:

                        DefaultActionButton = GetItemFromActions(Actions.Try);
                        if (DefaultActionButton != null)
                        {
                            ActionButtonVisiblity = Visibility.Visible;
                            StatusVisibility = Visibility.Collapsed;

                            if (ShowBuyMenuItems) { SetMenuItemsToVisible(Actions.Buy); }
                            SetMenuItemsToVisible(Actions.Install);
                        }
                        break;

                    // ChangeLog and the action button are shown before the lookup, so they appear
                    // even if no Update entry exists. The tooltip reads, for example, 'Update v3.1
                    // to v4.0 Beta', and Run and Uninstall are added to the menu.
                    case States.UpdateAvailable:

                        SetMenuItemsToVisible(Actions.ChangeLog);
                        ActionButtonVisiblity = Visibility.Visible;
                        StatusVisibility = Visibility.Collapsed;

                        DefaultActionButton = GetItemFromActions(Actions.Update);
                        if (DefaultActionButton != null)
                        {
                            DefaultActionButton.ToolTip = "Update v" + InstallInfo.CurrentVersion + " to v" + InstallInfo.LatestVersion;
                            if (InstallInfo.VersionType != null)
                            {
                                DefaultActionButton.ToolTip += (InstallInfo.VersionType.ToLower().Equals("beta") ? " Beta" : "");
                            }
                            if (ShowBuyMenuItems) { SetMenuItemsToVisible(Actions.Buy); }
                            SetMenuItemsToVisible(Actions.Run);
                            SetMenuItemsToVisible(Actions.Uninstall);
                        }
                        break;
                }

                // Raised even when the same objects are kept, since visibility and header edits
                // inside them do not go through the property setters.
                RaisePropertyChanged("DefaultActionButton");
                RaisePropertyChanged("MenuItems");
            });

        }

        /// <summary>
        /// Appends a separator and one entry per media link to MenuItems, and returns at once when
        /// InstallInfo has no link array.
        /// </summary>
        public void InitializeMediaLinkCommands()
        {
            if (InstallInfo == null || InstallInfo.MediaLinks == null)
            {
                return;
            }

            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                // A separator is added once per call whenever the menu exists and the link array
                // is not empty.
                if (MenuItems != null && InstallInfo.MediaLinks != null && InstallInfo.MediaLinks.Length != 0)
                {
                    Separator mySep = new Separator();
                    mySep.Tag = new ActionButtonItem() { Type = Actions.Separator, MediaLink = null };
                    mySep.Visibility = Visibility.Visible;

                    MenuItems.Add(mySep);
                }

                foreach (Medium mediaLink in InstallInfo.MediaLinks)
                {
                    // Links are matched on SourceUrl with an ordinal, case-sensitive comparison.
                    // Because InitializeUIElements replaces MenuItems first, this check only finds
                    // duplicates within one call or among repeated calls on the same list.
                    if (MenuItems != null && !MenuItems.Any(x =>
                        ((ActionButtonItem)x.Tag).MediaLink != null &&
                        string.Equals(((ActionButtonItem)x.Tag).MediaLink.SourceUrl, mediaLink.SourceUrl)))
                    {
                        MenuItem newMenuEntry = new MenuItem();
                        newMenuEntry.Header = mediaLink.ShortDescription;
                        newMenuEntry.Tag = new ActionButtonItem() { Type = Actions.Link, MediaLink = mediaLink };

                        // The entry's command comes from its own ActionButtonItem, which carries
                        // the media link.
                        newMenuEntry.Command = ((ActionButtonItem)newMenuEntry.Tag).LinkCommand;

                        MenuItems.Add(newMenuEntry);
                    }
                }


                RaisePropertyChanged("MenuItems");
            });


        }

        /// <summary>Updates the data based on a callback</summary>
        /// <param name="updatedProduct">The product holding the updated data.</param>
        /// <param name="autoRun">true to automatically run this update.</param>
        public void UpdateMe_Callback(Product updatedProduct, bool autoRun)
        {
            // Ignores a null update. Otherwise it copies the catalog fields, the install info, the
            // state and the sort bucket from the refreshed product, and leaves URLs, categories
            // and UI members as they are.
            if (updatedProduct == null)
            {
                return;
            }

            Description = updatedProduct.Description;
            HasRegistration = updatedProduct.HasRegistration;
            Icon = updatedProduct.Icon;
            // Assigning through the setter restamps LastInstallInfoDataRefresh, so an install
            // started soon after skips the refetch.
            InstallInfo = updatedProduct.InstallInfo;
            Name = updatedProduct.Name;
            // A pending reboot is kept even if the refreshed data reports another state. When
            // State is assigned, its setter rebuilds the menus from the InstallInfo already copied
            // above and computes a sort order that the next lines replace.
            if (State != States.RebootRequired) { State = updatedProduct.State; }
            Website = updatedProduct.Website;
            Sort = updatedProduct.Sort;

            // autoRun is true only after the auto-install product has finished installing, and the
            // program is then launched once.
            if (autoRun)
            {
                LaunchClick();
            }

        }

        /// <summary>Generates the icon URL.</summary>
        /// <param name="productId">The product identifier.</param>
        /// <returns></returns>
        public static string GenerateIconUrl(int productId)
        {
            // Joins Options.IconUrl, the id and Options.IconExtension with only a dot in between.
            // A base of 'icons/', id 42 and extension 'png' give 'icons/42.png'.
            return string.Format("{0}{1}.{2}", Options.IconUrl, productId, Options.IconExtension);
        }

        #endregion

        #region "misc Methods"

        /// <summary>Makes a shallow copy.</summary>
        /// <returns></returns>
        public Product ShallowCopy()
        {
            // MemberwiseClone copies every field, and reference-type fields such as InstallInfo,
            // ProgressPanel and MenuItems are copied by reference, so the copy and this product
            // share those objects.
            return (Product)this.MemberwiseClone();
        }

        /// <summary>Gets the sort order.</summary>
        /// <param name="currentProcessList">The current process list.</param>
        /// <returns></returns>
        public SortOrder GetSortOrder(Process[] currentProcessList)
        {
            // Starts at NotInstalled and moves to Installed or InstalledWithUpdate by state; a
            // running process lifts it to Running or RunningWithUpdate. UpdateAvailable while
            // running gives RunningWithUpdate, and any other running state gives Running.
            var sortOrder = SortOrder.NotInstalled;
            if (State == States.Installed)
            {
                sortOrder = SortOrder.Installed;
            }
            if (State == States.UpdateAvailable)
            {
                sortOrder = SortOrder.InstalledWithUpdate;
            }

            if (Program.Common.IsAppRunning(currentProcessList, this))
            {
                // For the one product id checked here, the stored install location is rewritten to
                // its configuration executable as a side effect. The new path contains 'config',
                // so the Installed menu then labels Run as Configure and launches that file.
                if (ProductId == 1942 && InstallInfo != null && !string.IsNullOrEmpty(InstallInfo.CurrentInstallLocation))
                {
                    InstallInfo.CurrentInstallLocation = InstallInfo.CurrentInstallLocation.Replace("tiles.exe", "tilesconfig.exe");
                }

                sortOrder = SortOrder.Running;
                if (State == States.UpdateAvailable)
                {
                    sortOrder = SortOrder.RunningWithUpdate;
                }
            }
            return sortOrder;
        }

        private void SetSortOrder()
        {
            // Uses Program.Common's cached process list rather than querying processes on each
            // State change.
            var currentProcessList = Program.Common.GetProcessListCached();
            Sort = GetSortOrder(currentProcessList);
        }

        #endregion

        #region "commands"
        /// <summary>
        /// Menu commands are disabled while the main view model is missing or initializing, and
        /// when the built menu has no visible item. A MenuItem asks this as its command is set,
        /// while the menu is still being built.
        /// </summary>
        private bool CanExecute_MenuActionCommand()
        {
            var isInitializing = false;

            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                MainWindow mainWindow = ((MainWindow)System.Windows.Application.Current.MainWindow);

                // A missing view model counts as initializing, so commands stay disabled during
                // startup.
                if (mainWindow.Vm == null)
                {
                    isInitializing = true;
                    return;
                }

                isInitializing = mainWindow.Vm.IsInitializing;
            });

            if (isInitializing)
            {
                return false;
            }

            // When the menu exists, one visible entry is enough to enable every menu command; a
            // null menu counts as enabled.
            return MenuItems == null || MenuItems.Any(x => x.Visibility == Visibility.Visible);
        }


        [XmlIgnore]
        public RelayCommand BuyCommand
        {
            get
            {
                // Each read builds a new RelayCommand with the shared can-execute rule and passes
                // it to Program.Common.RegistrationInitializingMessages before returning it. The
                // other command properties follow the same pattern.
                var commandReturn = new RelayCommand(ExecuteCommand_Buy, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }

        /// <summary>
        /// Product id 1 uses the signed-in user's registration purchase URL when one is present.
        /// Every other product, and id 1 without that URL, uses Url_Purchase; with neither, an
        /// error toast is shown.
        /// </summary>
        private void ExecuteCommand_Buy()
        {
            // if product id == 1, use Registration URL
            if (ProductId == 1 && (this.User != null) && (this.User.ObjectDesktopRegistration != null) && !string.IsNullOrEmpty(this.User.ObjectDesktopRegistration.PurchaseUrl))
            {
                Process.Start(this.User.ObjectDesktopRegistration.PurchaseUrl);
            }
            else if (!string.IsNullOrEmpty(Url_Purchase))
            {
                Process.Start(Url_Purchase);
            }
            else
            {
                Program.Common.ShowToast_Error("Error opening purchase url");
            }
        }

        [XmlIgnore]
        public RelayCommand ChangeLogCommand
        {
            get
            {
                var commandReturn = new RelayCommand(ExecuteCommand_ChangeLog, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }

        private void ExecuteCommand_ChangeLog()
        {
            if (!string.IsNullOrEmpty(_Url_Product))
            {
                // Trailing slashes are trimmed before '/history/' is appended, so both
                // 'product/x/' and 'product/x' become 'product/x/history/'.
                Process.Start(new ProcessStartInfo(_Url_Product.TrimEnd('/') + "/history/"));
            }
            else
            {
                Program.Common.ShowToast_Error("Error opening change log url");
            }
        }

        [XmlIgnore]
        public RelayCommand ForumCommand
        {
            get
            {
                var commandReturn = new RelayCommand(ExecuteCommand_Forum, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }

        private void ExecuteCommand_Forum()
        {
            if (!string.IsNullOrEmpty(Url_Forum))
            {
                Process.Start(Url_Forum);
            }
            else
            {
                Program.Common.ShowToast_Error("Error opening forum url");
            }
        }

        [XmlIgnore]
        public RelayCommand InfoCommand
        {
            get
            {
                var commandReturn = new RelayCommand(ExecuteCommand_Info, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }
        private void ExecuteCommand_Info()
        {
            if (!string.IsNullOrEmpty(Url_Product))
            {
                Process.Start(Url_Product);
            }
            else
            {
                Program.Common.ShowToast_Error("Error opening product url");
            }
        }

        [XmlIgnore]
        public RelayCommand InstallCommand
        {
            get
            {
                var commandReturn = new RelayCommand(ExecuteCommand_Install, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }

        /// <summary>
        /// Shared by the Install, Try and Update commands. When the install info is more than 20
        /// hours old, it flags the main view model as initializing, refetches, and lets the
        /// callback continue the install. That is always the case before the first assignment,
        /// since the stamp starts at MinValue. Otherwise the install starts at once.
        /// </summary>
        private async void ExecuteCommand_Install()
        {
            if (LastInstallInfoDataRefresh < DateTime.Now.AddHours(-20))
            {
                // While IsInitializing is set, CanExecute_MenuActionCommand disables every menu
                // command, for the whole fetch.
                await DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    MainWindow mainWindow = ((MainWindow)System.Windows.Application.Current.MainWindow);
                    mainWindow.Vm.IsInitializing = true;
                }));
                // The fetch runs on a worker thread, and its result arrives in
                // InitializeInstallInfo_CallBack.
                await Task.Run(async () =>
                {
                    await ProductManager.FetchInstallerInfo(InitializeInstallInfo_CallBack, this.User, null);
                });

            }
            else
            {
                ExecuteCommand_Install_Begin();
            }

        }

        /// <summary>
        /// Hands the fetched lists to the main view model on the UI thread, then continues the
        /// install on the refreshed entry for this id, or on this instance if none is found.
        /// </summary>
        private void InitializeInstallInfo_CallBack(List<List<Product>> productLists, bool clearInitializeFlag)
        {
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                MainWindow mainWindow = ((MainWindow)System.Windows.Application.Current.MainWindow);
                mainWindow.Vm.InitializeProducts_Callback(productLists, clearInitializeFlag);

                // The refreshed lists hold new products; the install runs on the listed one.
                var product = mainWindow.Vm.PrimaryProducts.Concat(mainWindow.Vm.SecondaryProducts).Concat(mainWindow.Vm.LegacyProducts).FirstOrDefault(x => x.ProductId == ProductId);
                (product ?? this).ExecuteCommand_Install_Begin();
            });

        }

        /// <summary>
        /// Warns before a beta install, then queues the download with install requested and reports
        /// a successful queueing in a toast.
        /// </summary>
        private async void ExecuteCommand_Install_Begin()
        {
            Logger.Error.Log(Logger.LoggerTypes.Info, Name + " - Download & Install Click");
            if (InstallInfo == null)
            {
                Program.Common.ShowToast_Error("There was a problem attempting to install.  We are missing some data.  Please restart the application and try again.");
                return;
            }

            // This beta check ignores case, unlike ShowBetaTag, and only an affirmative dialog
            // result continues.
            if (!string.IsNullOrEmpty(InstallInfo.VersionType) && InstallInfo.VersionType.ToLower() == "beta")
            {
                // Show warning

                CustomDialogViewModel modalViewModel = new CustomDialogViewModel()
                {
                    Title = "Install Beta",
                    Message = "You are about to install a beta of " + Name + ", do you wish to continue?",
                    ConfirmButtonText = "OK",
                    CancelButtonText = "Cancel"
                };
                var result = await DialogService.ShowCustomDialog(modalViewModel, true);

                // if not affirmative, no beta
                if (result != DialogResult.Affirmative) { return; }
            }
            // No toast appears when DownloadAndInstall returns false. That covers an already
            // active job, a failed elevation and an elevated relaunch.
            bool addedToQueue = DownloadAndInstall(true);
            if (addedToQueue)
            {
                Program.Common.ShowToast_Information(Name + " added to queue");
            }
        }

        [XmlIgnore]
        public RelayCommand RebootCommand
        {
            get
            {
                var commandReturn = new RelayCommand(ExecuteCommand_Reboot, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }

        private void ExecuteCommand_Reboot()
        {
        }

        [XmlIgnore]
        public RelayCommand RenewCommand
        {
            get
            {
                var commandReturn = new RelayCommand(ExecuteCommand_Renew, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }

        /// <summary>
        /// Unlike Buy, the registration purchase URL is preferred for every product, not only id 1.
        /// </summary>
        private void ExecuteCommand_Renew()
        {
            if ((this.User != null) && (this.User.ObjectDesktopRegistration != null) && !string.IsNullOrEmpty(this.User.ObjectDesktopRegistration.PurchaseUrl))
            {
                Process.Start(this.User.ObjectDesktopRegistration.PurchaseUrl);
            }
            else if (!string.IsNullOrEmpty(Url_Purchase))
            {
                Process.Start(Url_Purchase);
            }
            else
            {
                Program.Common.ShowToast_Error("Error opening renew url");
            }
        }

        [XmlIgnore]
        public RelayCommand RunCommand
        {
            get
            {
                var commandReturn = new RelayCommand(ExecuteCommand_Run, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }

        private void ExecuteCommand_Run()
        {
            LaunchClick();
        }

        [XmlIgnore]
        public RelayCommand TryCommand
        {
            get
            {
                // Try reuses the install path, so trials go through the same refetch, beta prompt,
                // elevation and download flow.
                var commandReturn = new RelayCommand(ExecuteCommand_Install, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }

        [XmlIgnore]
        public RelayCommand UninstallCommand
        {
            get
            {
                var commandReturn = new RelayCommand(ExecuteCommand_Uninstall, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }



        private async void ExecuteCommand_Uninstall()
        {
            await InstallManager.Uninstall();
        }

        [XmlIgnore]
        public RelayCommand UpdateCommand
        {
            get
            {
                // Update also reuses ExecuteCommand_Install, so updates get the same staleness
                // check, beta prompt and elevation.
                var commandReturn = new RelayCommand(ExecuteCommand_Install, CanExecute_MenuActionCommand);
                Program.Common.RegistrationInitializingMessages(commandReturn);
                return commandReturn;
            }
        }


        #endregion

        #region "SampleData"
        /// <summary>
        /// Builds a fresh collection of sample products with only description, icon URL, name,
        /// state and website set, so ProductId stays 0. Setting State in each initializer runs
        /// SetSortOrder and SetActionButtonItems, and the latter returns early because MenuItems is
        /// still null.
        /// </summary>
        public static ObservableCollection<Product> GetSamplePrimaryProducts()
        {
            return new ObservableCollection<Product>()
            {
                new Product
                {
                    Description = "Personalize your desktop wallpaper with animation, pictures, and video",
                    Icon = "https://www.vendor.example/products/odm/images/2268.png",
                    Name = "DeskScapes™",
                    State = States.NotInstalled,
                    Website = "https://www.vendor.example/products/deskscapes/"
                },
                new Product
                {
                    Description = "Automatically organize your desktop shortcuts and icons",
                    Icon = "https://www.vendor.example/products/odm/images/2628.png",
                    Name = "Fences®",
                    State = States.NotInstalled,
                    Website = "https://www.vendor.example/products/fences/"
                },
                new Product
                {
                    Description = "Organize multiple applications into grouped tabs on your Windows desktop",
                    Icon = "https://www.vendor.example/products/odm/images/2644.png",
                    Name = "Groupy™",
                    State = States.NotInstalled,
                    Website = "https://www.vendor.example/products/groupy/"
                },
                new Product
                {
                    Description = "Change all your Windows icons at once with custom icon packages",
                    Icon = "https://www.vendor.example/products/odm/images/2636.png",
                    Name = "IconPackager™",
                    State = States.NotInstalled,
                    Website = "https://www.vendor.example/products/iconpackager/"
                },
                new Product
                {
                    Description = "Add a stationary dock to your Windows Start screen",
                    Icon = "https://www.vendor.example/products/odm/images/2276.png",
                    Name = "Launch™",
                    State = States.Installed,
                    Website = "https://www.vendor.example/products/launch/"
                },
                new Product
                {
                    Description = "Control two PCs with only one keyboard and mouse",
                    Icon = "https://www.vendor.example/products/odm/images/2283.png",
                    Name = "Multiplicity® KM",
                    State = States.Installed,
                    Website = "https://www.vendor.example/products/multiplicity/"
                },
                new Product
                {
                    Description = "Instantly add black or colored drop shadows to Windows 8 and 10",
                    Icon = "https://www.vendor.example/products/odm/images/2620.png",
                    Name = "ShadowFX™",
                    State = States.Installed,
                    Website = "https://www.vendor.example/products/shadowfx/"
                },
                new Product
                {
                    Description = "Quickly free up storage space on PCs, shared-network and in the cloud",
                    Icon = "https://www.vendor.example/products/odm/images/2625.png",
                    Name = "SpaceMonger™",
                    State = States.Installed,
                    Website = "https://www.vendor.example/products/spacemonger/"
                },
                new Product
                {
                    Description = "Return the familiar Start menu to Windows 8/10 and make navigating your PC easier this is a testa sdfa sdf asdfas dfas df asd ",
                    Icon = "https://www.vendor.example/products/odm/images/2623.png",
                    Name = "Start10™",
                    State = States.Installed,
                    Website = "https://www.vendor.example/products/start10/"
                },

                new Product
                {
                    Description = "Create multiple desktops of related programs, files and links",
                    Icon = "https://www.vendor.example/products/odm/images/1942.png",
                    Name = "Tiles™",
                    State = States.Installed,
                    Website = "https://www.vendor.example/products/tiles/"
                },
                new Product
                {
                    Description = "Skin your Windows® desktop interface",
                    Icon = "https://www.vendor.example/products/odm/images/2630.png",
                    Name = "WindowBlinds™",
                    State = States.NotInstalled,
                    Website = "https://www.vendor.example/products/windowblinds/"
                },
                new Product
                {
                    Description = "Supercharge your Windows® experience",
                    Icon = "https://www.vendor.example/products/odm/images/2245.png",
                    Name = "WindowFX™",
                    State = States.TrialAvailable,
                    Website = "https://www.vendor.example/products/windowfx/"
                }
            };
        }
        /// <summary>
        /// Same shape as the primary samples, with a shorter list.
        /// </summary>
        public static ObservableCollection<Product> GetSampleSecondaryProducts()
        {
            return new ObservableCollection<Product>()
            {
                new Product
                {
                    Description = "Your personal Assistant",
                    Icon = "https://www.vendor.example/products/odm/images/1.png",
                    Name = "Escanaba™",
                    State = States.NotInstalled,
                    Website = "https://www.vendor.example/products/escanaba/"
                },
                new Product
                {
                    Description = "Create multiple desktops of related programs, files and links",
                    Icon = "https://www.vendor.example/products/odm/images/1942.png",
                    Name = "Tiles™",
                    State = States.Installed,
                    Website = "https://www.vendor.example/products/tiles/"
                },
                new Product
                {
                    Description = "Skin your Windows® desktop interface",
                    Icon = "https://www.vendor.example/products/odm/images/2630.png",
                    Name = "WindowBlinds™",
                    State = States.NotInstalled,
                    Website = "https://www.vendor.example/products/windowblinds/"
                },
                new Product
                {
                    Description = "Supercharge your Windows® experience",
                    Icon = "https://www.vendor.example/products/odm/images/2245.png",
                    Name = "WindowFX™",
                    State = States.TrialAvailable,
                    Website = "https://www.vendor.example/products/windowfx/"
                }
            };
        }

        #endregion
    }
}
