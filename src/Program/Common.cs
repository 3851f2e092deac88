/*
 * Holds process-wide services and helpers: the data folder and XML-saved state, lazily created
 * download and install managers, toast and dialog helpers, environment checks, version strings and
 * a disk cache of product icons. State is filled by LoadState and written by SaveState from the
 * main window, both using one XML file under ApplicationPath, which the icon cache also uses.
 * Toasts and dialogs are marshalled onto the UI dispatcher, and toasts are also written to the
 * error log whether or not a notifier is set. The process list is cached behind a lock for five
 * seconds and shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Object_Desktop_Manager.Model;
using Object_Desktop_Manager.ViewModel.Dialogs;
using ToastNotifications;
using ToastNotifications.Messages;

namespace Object_Desktop_Manager.Program
{
    /// <summary>
    /// Process-wide helpers. Static setup touches no WPF type, so that Logger, Options and
    /// ExceptionManager also run where WPF is missing; the members that need WPF load it only
    /// when they are called.
    /// </summary>
    public static class Common
    {
        #region Paths & State

        /// <summary>
        /// The folder of the log file, the saved state and the icon cache; created on first use.
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                // Each read rebuilds the path and calls CreateDirectory, which does nothing when
                // the folder already exists.
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Jalmetro", "ObjectDesktop");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        private static string StateFile => Path.Combine(ApplicationPath, "ObjectDesktop_State.xml");

        /// <summary>
        /// The saved state; its lists are null until LoadState finds a saved one.
        /// </summary>
        public static CacheState State { get; private set; }

        public static void LoadState()
        {
            // State is never left null: a missing file leaves a fresh CacheState, and an
            // unreadable one is replaced by another fresh one.
            State = new CacheState();
            if (!File.Exists(StateFile))
                return;

            try
            {
                using (var stream = File.OpenRead(StateFile))
                {
                    // The fresh instance is replaced only when the whole file deserializes.
                    State = (CacheState)new XmlSerializer(typeof(CacheState)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                Logger.Error.Log(Logger.LoggerTypes.Warning, "Saved state unreadable, starting without it", ex);
                State = new CacheState();
            }
        }

        public static void SaveState(MainWindow window)
        {
            // With the option off nothing is written and an earlier state file stays in place.
            if (!Options.AllowSaveState)
                return;

            try
            {
                // File.Create truncates an existing file, so each save replaces the previous state
                // completely; failures are only recorded, never thrown.
                using (var stream = File.Create(StateFile))
                {
                    new XmlSerializer(typeof(CacheState)).Serialize(stream, new CacheState(window));
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "SaveState");
            }
        }

        #endregion

        #region Queues

        /// <summary>
        /// Lazy in its default mode builds each manager once, on first access, even when several
        /// threads ask at the same time.
        /// </summary>
        private static readonly Lazy<DownloadManager> _Downloader = new Lazy<DownloadManager>(() => new DownloadManager());
        private static readonly Lazy<InstallManager> _Installer = new Lazy<InstallManager>(() => new InstallManager());

        public static DownloadManager Downloader => _Downloader.Value;

        public static InstallManager Installer => _Installer.Value;

        /// <summary>
        /// Commands whose CanExecute depends on MainViewModel.IsInitializing; re-queried whenever
        /// the flag is set.
        /// </summary>
        public static List<RelayCommand> InitializingMessages { get; } = new List<RelayCommand>();

        /// <summary>
        /// Extension that records the command and returns it unchanged, so registration can be
        /// chained onto its creation.
        /// </summary>
        public static RelayCommand RegistrationInitializingMessages(this RelayCommand command)
        {
            InitializingMessages.Add(command);
            return command;
        }

        /// <summary>
        /// Set once the product lists have been loaded.
        /// </summary>
        public static EventWaitHandle WaitHandle { get; } = new ManualResetEvent(false);

        /// <summary>
        /// Asks the main window's view model to refresh the installer info.
        /// </summary>
        public static void UpdateInstallerInfo()
        {
            // BeginInvoke queues the refresh without waiting; a missing main window or view model
            // makes it a no-op.
            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() => GetMainWindow()?.Vm?.Task_UpdateInstallerInfo(false)));
        }

        #endregion

        #region Notifications & Messages

        public static Notifier Notifier { get; set; }

        public static void ShowToast_Information(string message) => ShowToast(Logger.LoggerTypes.Info, message, (n, m) => n.ShowInformation(m));

        public static void ShowToast_Success(string message) => ShowToast(Logger.LoggerTypes.Info, message, (n, m) => n.ShowSuccess(m));

        public static void ShowToast_Warning(string message) => ShowToast(Logger.LoggerTypes.Warning, message, (n, m) => n.ShowWarning(m));

        public static void ShowToast_Error(string message) => ShowToast(Logger.LoggerTypes.Error, message, (n, m) => n.ShowError(m));

        private static void ShowToast(Logger.LoggerTypes type, string message, Action<Notifier, string> show)
        {
            // Every toast is logged at the given level, even when no notifier exists yet.
            Logger.Error.Log(type, message);

            // Reading the property once means the same notifier is both checked and used.
            var notifier = Notifier;
            // BeginInvoke returns at once; without a current Application nothing is shown.
            if (notifier != null)
                Application.Current?.Dispatcher.BeginInvoke(show, notifier, message);
        }

        /// <summary>
        /// An OK-only message dialog; the task completes when it is closed.
        /// </summary>
        public static Task<DialogResult> ShowMessage(string title, string message)
        {
            // Invoke creates the dialog on the UI thread from any calling thread and returns the
            // dialog's task to the caller unawaited.
            return DispatcherHelper.UIDispatcher.Invoke(() => DialogService.ShowCustomDialog(new CustomDialogViewModel()
            {
                Title = title,
                Message = message,
                ConfirmButtonText = "OK",
                CancelButtonVisibility = Visibility.Collapsed
            }));
        }

        public static Task<DialogResult> ShowCustomMessage(string message)
        {
            return ShowMessage("Object Desktop", message);
        }

        #endregion

        #region Environment

        public static bool IsConnectedToInternet()
        {
            // Reports only whether some network interface is up, not whether a server can be
            // reached.
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public static bool IsAdmin => UacManager.IsProcessElevated;

        public static bool Is64BitOS()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public enum OSVersion
        {
            NotDetected,
            OlderThanWinXP,
            WinXP,
            WinVista,
            Win7,
            Win8,
            Win10
        }

        public static OSVersion WindowsVersion()
        {
            var os = Environment.OSVersion;
            // Any non-NT platform is reported as NotDetected.
            if (os.Platform != PlatformID.Win32NT)
                return OSVersion.NotDetected;

            var v = os.Version;
            // Worked cases: 4.x and 5.0 give OlderThanWinXP, 5.1 and 5.2 give WinXP, 6.0 gives
            // WinVista, 6.1 gives Win7, 6.2 and 6.3 give Win8, and 10.0 or anything else unmatched
            // gives Win10.
            if (v.Major < 5 || (v.Major == 5 && v.Minor == 0))
                return OSVersion.OlderThanWinXP;
            if (v.Major == 5)
                return OSVersion.WinXP;
            if (v.Major == 6 && v.Minor == 0)
                return OSVersion.WinVista;
            if (v.Major == 6 && v.Minor == 1)
                return OSVersion.Win7;
            if (v.Major == 6)
                return OSVersion.Win8;
            return OSVersion.Win10;
        }

        /// <summary>
        /// Both arrays and the read time are guarded by this lock; the filtered array is rebuilt
        /// lazily after each refresh.
        /// </summary>
        private static readonly object _ProcessesLock = new object();
        private static Process[] _Processes;
        private static Process[] _WindowProcesses;
        private static DateTime _ProcessesTime;

        /// <summary>
        /// The running processes, read at most every five seconds; without background processes
        /// only those that have a main window.
        /// </summary>
        public static Process[] GetProcessListCached(bool includeBackgroundProcesses = false)
        {
            lock (_ProcessesLock)
            {
                // Example: a call at 0 s reads the list, one at 3 s returns the same arrays, and
                // one at 6 s reads it again.
                if (_Processes == null || (DateTime.Now - _ProcessesTime).TotalSeconds >= 5)
                {
                    _Processes = Process.GetProcesses();
                    // Dropping the filtered array forces it to be rebuilt from the new snapshot.
                    _WindowProcesses = null;
                    _ProcessesTime = DateTime.Now;
                }

                if (includeBackgroundProcesses)
                    return _Processes;

                return _WindowProcesses ?? (_WindowProcesses = _Processes.Where(p =>
                {
                    // MainWindowHandle can throw for a process that has exited or cannot be
                    // queried; such processes count as windowless.
                    try { return p.MainWindowHandle != IntPtr.Zero; }
                    catch (Exception) { return false; }
                }).ToArray());
            }
        }

        /// <summary>
        /// True when one of the processes runs the product's installed executable.
        /// </summary>
        public static bool IsAppRunning(Process[] processes, Product product)
        {
            var location = product?.InstallInfo?.CurrentInstallLocation;
            if (processes == null || string.IsNullOrEmpty(location))
                return false;

            // Example: location C:\Apps\Tool.exe gives the name Tool, so only processes named Tool
            // have their module path compared.
            var name = Path.GetFileNameWithoutExtension(location);
            return processes.Any(p =>
            {
                try
                {
                    // The cheap name check runs first; MainModule can throw for processes of other
                    // users or another bitness, which then count as not matching.
                    return string.Equals(p.ProcessName, name, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(p.MainModule.FileName, location, StringComparison.OrdinalIgnoreCase);
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        #endregion

        #region Version & Web

        public static string UserAgent()
        {
            return "Object Desktop v" + GetProductInformationalVersion();
        }

        public static void AddRange(HttpWebRequest request, long from, long to)
        {
            request.AddRange(from, to);
        }

        public static string GetProductInformationalVersion()
        {
            // Falls back to the assembly version when no informational version attribute is
            // present.
            return Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                ?? Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GetFileVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        public static DateTime GetFileDate()
        {
            return File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
        }

        public static MainWindow GetMainWindow()
        {
            // Null when there is no Application or its main window is of another type.
            return Application.Current?.MainWindow as MainWindow;
        }

        #endregion

        #region Images

        public static class Images
        {
            public static string ProductIcon_ImagePath(int productId)
            {
                // Example: product 17 maps to Icons\17.png under ApplicationPath.
                return Path.Combine(ApplicationPath, "Icons", productId + ".png");
            }

            public static bool ProductIcon_IsCached(int productId)
            {
                return File.Exists(ProductIcon_ImagePath(productId));
            }

            /// <summary>
            /// Loaded fully into memory, so the cached file stays free to be replaced.
            /// </summary>
            public static ImageSource ProductIcon_Get(int productId)
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole file during EndInit, and Freeze makes the image usable
                // from threads other than the one that created it.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(ProductIcon_ImagePath(productId));
                image.EndInit();
                image.Freeze();
                return image;
            }

            public static void ProductIcon_Save(BitmapSource image, int productId)
            {
                try
                {
                    // Creates the Icons folder on first save; any failure to encode or write is
                    // logged as a warning and swallowed.
                    Directory.CreateDirectory(Path.GetDirectoryName(ProductIcon_ImagePath(productId)));
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(image));
                    using (var stream = File.Create(ProductIcon_ImagePath(productId)))
                    {
                        encoder.Save(stream);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error.Log(Logger.LoggerTypes.Warning, "Unable to cache the icon of product " + productId, ex);
                }
            }

            /// <summary>
            /// Returns a new image on every read.
            /// </summary>
            public static ImageSource ProductIcon_Default => new BitmapImage(new Uri("pack://application:,,,/Assets/product_default.png"));
        }

        #endregion
    }
}
