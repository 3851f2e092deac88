/*
 * Runs the startup update check. A worker thread asks the update service whether a newer build
 * exists; if one does, it reads the installer size with a HEAD request, may relaunch elevated, and
 * queues the download with the shared downloader. The download callbacks are marshalled through
 * DispatcherHelper onto the UI thread. On success, the installer is copied beside the executable,
 * a runnable copy of the updater starts with this process's id, and the app shuts down. When no
 * update is available or a step fails, CloseForm moves on to the main window instead.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Threading;
using Object_Desktop_Manager.Model;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.MessageBox;
using Process = System.Diagnostics.Process;
using Resources = Object_Desktop_Manager.Properties.Resources;
using UserControl = System.Windows.Controls.UserControl;

namespace Object_Desktop_Manager
{
    public partial class UpdateCheckWindow
    {
        #region props

        /// <summary>
        /// Created just before the download job is queued. UpdateDownloadComplete later reads its
        /// Path_Downloads to find the downloaded installer.
        /// </summary>
        private Product odntProduct;

        private Thread threadCheckForUpdates;
        private string latestVersion = string.Empty;

        #endregion

        #region ctor

        public UpdateCheckWindow()
        {
            // Registers this window as the application's main window, so the non-silent notifier
            // below positions its toasts relative to it.
            System.Windows.Application.Current.MainWindow = this;
            Title = "Object Desktop";
            // Captures the UI dispatcher while on the UI thread. The worker thread depends on this
            // for CheckBeginInvokeOnUI and UIDispatcher.
            DispatcherHelper.Initialize();
            InitializeComponent();

            Program.Common.Notifier = new Notifier(cfg =>
            {
                // During a silent start, toasts go to the bottom-right of the primary screen.
                // Otherwise they sit at the bottom centre of this window.
                if (Options.IsSilentStart)
                {
                    cfg.PositionProvider = new PrimaryScreenPositionProvider(
                        corner: ToastNotifications.Position.Corner.BottomRight,
                        offsetX: 10,
                        offsetY: 10);
                }
                else
                {
                    cfg.PositionProvider = new WindowPositionProvider(
                        parentWindow: System.Windows.Application.Current.MainWindow,
                        corner: ToastNotifications.Position.Corner.BottomCenter,
                        offsetX: 10,
                        offsetY: 10);
                }

                // Each toast expires after the configured number of seconds, and at most five are
                // kept at once.
                cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(notificationLifetime: TimeSpan.FromSeconds(Properties.Settings.Default.NOTIFICATION_LIFETIME),
                    maximumNotificationCount: MaximumNotificationCount.FromCount(5));

                cfg.Dispatcher = System.Windows.Application.Current.Dispatcher;
            });

            InvokeSetMessage(Properties.Resources.UpdateCheckWindow_CheckingUpdatesMessage);
        }

        #endregion

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CloseForm();
        }

        public void StartCheckForUpdates()
        {
            // The service call, HEAD request and file work run on this thread, not the UI thread.
            // Their results reach the window only through the Invoke helpers.
            threadCheckForUpdates = new Thread(CheckForUpdates);
            threadCheckForUpdates.Start();
        }

        #region internal methods

        private void CheckForUpdates()
        {
            try
            {
                var odService = new ODService.Service(){UserAgent = Program.Common.UserAgent()};
                
                var response = odService.CheckForUpdates(Options.ShowBeta);

                // Status code 1 is the update-available case. Any other code closes this form and
                // continues to the main window.
                if (response.StatusCode == 1)
                {
                    Logger.Error.Log(Logger.LoggerTypes.Info, "Object Desktop Manager update available: v" + response.CurrentVersion);
                    // A second instance terminates the older processes before the update proceeds.
                    if (App.IsSecondInstance)
                    {
                        Logger.Error.Log(Logger.LoggerTypes.Warning, "Updater: Killing other instances");
                        App.ForceKillOldProcesses();
                    }

                    long fileSize = 0;
                    HttpWebResponse httpResponse = null;

                    try
                    {
                        var request = (HttpWebRequest)WebRequest.Create(response.Url);
                        request.Credentials = CredentialCache.DefaultCredentials;
                        request.UserAgent = "Object Desktop v" + Program.Common.GetProductInformationalVersion();
                        // HEAD returns only headers, so the size is known without downloading the
                        // body. fileSize stays 0 if the status isn't OK, and ContentLength is -1
                        // when the server sends no length.
                        request.Method = "HEAD";

                        httpResponse = (HttpWebResponse)request.GetResponse();

                        if (httpResponse.StatusCode == HttpStatusCode.OK)
                        {
                            fileSize = httpResponse.ContentLength;
                        }
                    }
                    catch (WebException ex)
                    {
                        ExceptionManager.SaveException(ex, "Exception while downloading Object Desktop update file");
                        InvokeCloseForm();
                        return;
                    }
                    finally
                    {
                        // Releases the connection whether the HEAD request succeeded or threw.
                        httpResponse?.Close();
                    }

                    InvokeSetMessage(Properties.Resources.UpdateCheckWindow_DownloadingMessage);

                    // Puts the last check time 32 minutes in the past for now. The finally block
                    // at the end replaces it with the current time when this method exits.
                    Options.LastUpdateCheck = DateTime.Now.AddMinutes(-32);

                    // If the process lacks admin rights and runs from a path containing "program
                    // files", it relaunches its own executable with the runas verb and then shuts
                    // down. Installs elsewhere continue downloading without elevation.
                    if (Program.Common.IsAdmin == false)
                    {
                        if (Application.StartupPath.ToLower().Contains("program files"))
                        {
                            var processInfo = new ProcessStartInfo()
                            {
                                Verb = "runas",
                                WorkingDirectory = Application.StartupPath,
                                FileName = Path.GetFileName(Application.ExecutablePath)
                            };
                            var success = false;
                            try
                            {
                                Process.Start(processInfo);
                                // Turns off state saving for the shutdown that follows the
                                // relaunch.
                                Options.AllowSaveState = false;

                                success = true;
                            }
                            catch (System.ComponentModel.Win32Exception)
                            {
                                success = false;
                                InvokeCloseForm();
                                return;
                            }
                            catch (Exception ex)
                            {
                                ExceptionManager.SaveException(ex, "Trying to restart OD for UAC priveleges");
                                success = false;
                                Program.Common.ShowToast_Information("A problem has occurred while starting the installation process. Please try again or contact support.");
                                InvokeCloseForm();
                                return;
                            }

                            if (success)
                            {
                                // Shutdown is queued on the UI dispatcher because this code runs
                                // on the worker thread.
                                DispatcherHelper.UIDispatcher.BeginInvoke((Action) delegate { App.ShutdownApplication("Shutting Down for /UAC Restart"); });
                                return;
                            }
                        }
                    }

                    Logger.Error.Log(Logger.LoggerTypes.Info, "Downloading update for Object Desktop Manager");
                    // Both names include the version, so leftovers for the same version are
                    // deleted before downloading. For version 2.1 the final file is "Object
                    // Desktop Update 2.1.exe".
                    var tempFileName = Path.Combine(Options.DownloadLocation, "0_" + response.CurrentVersion + ".exe.tmp");
                    var finalFileName = Path.Combine(Options.DownloadLocation, "Object Desktop Update " + response.CurrentVersion + ".exe");

                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                    if (File.Exists(finalFileName))
                    {
                        File.Delete(finalFileName);
                    }   

                    // The downloader reports failure and completion through these delegates. Both
                    // marshal their work to the UI thread.
                    var problemCallback = new DownloadManager.DownloadProblemCallback(InvokeDownloadProblem);
                    var postActionCallback = new DownloadManager.DownloadPostActionCallback(InvokeDownloadComplete);

                    var installInfo = new Object_Desktop_Manager.InstallServices.ProductInstallInfo();

                    installInfo.InstallerSize = fileSize;
                    installInfo.LatestVersion = response.CurrentVersion;
                    installInfo.CurrentVersion = Program.Common.GetFileVersion().ToString();
                    installInfo.InstallerUrl = response.Url;

                    // This product record is hidden and flagged UpdateAvailable. Its InstallInfo
                    // carries the URL, the size from the HEAD request and both versions.
                    odntProduct = new Product
                    {
                        ProductId = 1,
                        Description = "Object Desktop Update",
                        Name = "ObjectDesktop",
                        State = Product.States.UpdateAvailable,
                        InstallInfo = installInfo,
                        HasRegistration = true,
                        Visibility = Visibility.Hidden
                    };

                    latestVersion = response.CurrentVersion;

                    Program.Common.Downloader.AddJob(odntProduct, null, problemCallback, postActionCallback);
                }
                else
                {
                    InvokeCloseForm();
                }
            }
            catch (WebException ex)
            {
                ExceptionManager.SaveException(ex, "Trying to check for updates to Object Desktop");
                InvokeCloseForm();
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "Trying to check for updates to Object Desktop");
                InvokeCloseForm();
            }
            finally
            {
                // Runs on every exit path, including the early returns above, so the last check
                // time is set to now when the method ends.
                Options.LastUpdateCheck = DateTime.Now;
            }
        }

        /// <summary>
        /// Returns without doing anything while the app is shutting down or once GetMainWindow
        /// returns a window. A second instance shuts down instead. Otherwise it creates MainWindow,
        /// either shown normally or minimized off the taskbar for a silent start.
        /// </summary>
        private void CloseForm()
        {
            if(App.IsShuttingDown || Program.Common.GetMainWindow() != null)
                return;
            else if(App.IsSecondInstance)
            {
                DispatcherHelper.UIDispatcher.BeginInvoke((Action)delegate { App.ShutdownApplication(""); });
                return;
            }

            var window = new MainWindow();
            
            if (Options.IsSilentStart)
            {
                // Clears the silent flag after its first use. The window is created minimized, and
                // Show is not called.
                Options.IsSilentStart = false;
                window.ShowInTaskbar = false;
                window.WindowState = WindowState.Minimized;
            }
            else
            {
                window.ShowInTaskbar = true;
                window.Show();
            }

            // This window closes only after the main window has been created.
            this.Close();
        }

        /// <summary>
        /// Runs on the UI thread after a successful download. It copies the installer to
        /// ObjectDesktopManagerUpdate.exe beside the executable, and only launches the updater if
        /// the updater template file is present.
        /// </summary>
        private void UpdateDownloadComplete()
        {
            InvokeSetMessage(Properties.Resources.UpdateCheckWindow_UpdatingMessage);

            var downloadedUpdate = odntProduct.Path_Downloads;
            var updatePath = System.IO.Path.Combine(Application.StartupPath, "ObjectDesktopManagerUpdate.exe");

            try
            {
                // File.Delete doesn't throw for a missing file, so the copy always starts from an
                // empty target.
                File.Delete(updatePath);
                File.Copy(downloadedUpdate, updatePath);
            }
            catch (Exception ex)
            {
                // If either step fails, both files are removed so that no partial update is left
                // behind.
                File.Delete(downloadedUpdate);
                File.Delete(updatePath);
                ExceptionManager.SaveException(ex, "Trying to delete Object Desktop update from temp folder" );
                CloseForm();
                return;
            }

            //Are updates enabled?
            if (File.Exists(Path.Combine(Application.StartupPath, "ObjectDesktopManager.Updater.ex2")))
            {
                //get the current procId
                var procId = Process.GetCurrentProcess().Id.ToString();
                //get the path and arguments
                var argumentsStart = Environment.CommandLine.IndexOf("\"", 1) + 2;
                // Skips the quoted executable path by finding the closing quote and stepping past
                // it and the following space. For "C:\app\od.exe" /x the closing quote is at index
                // 14, so the arguments start at 16, giving /x. A command line holding only the
                // quoted path yields an empty string.
                var pathAndArguments = argumentsStart < Environment.CommandLine.Length
                    ? Environment.CommandLine.Substring(argumentsStart)
                    : string.Empty;
                //setup the arguments to the updater
                var updaterArguments = "/procid " + procId;
                // Example: process id 4321, arguments /x and a silent start give /procid 4321
                // /consoleparams "/x" /silent.
                if (string.IsNullOrEmpty(pathAndArguments) == false)
                {
                    updaterArguments += " /consoleparams \"" + pathAndArguments + "\"";
                }
                if (Options.IsSilentStart)
                {
                    updaterArguments += " /silent";
                }

                //copy the updater to a new file
                var updaterPath = Path.Combine(Application.StartupPath, "ObjectDesktopManager.Updater.ex2");
                // The updater template is copied to a runnable .exe name together with its config,
                // whose name has to match the executable for .NET to load it. File.Copy here
                // doesn't overwrite an existing file.
                var updaterPathRunning = Path.Combine(Application.StartupPath, "ObjectDesktopManager.Updater.Running.exe");
                File.Copy(updaterPath, updaterPathRunning);

                var updatePathConfig = Path.Combine(Application.StartupPath, "ObjectDesktopManager.Updater.exe.config");
                var updatePathRunningConfig = Path.Combine(Application.StartupPath, "ObjectDesktopManager.Updater.Running.exe.config");
                File.Copy(updatePathConfig, updatePathRunningConfig);

                Process process = null;
                var startInfo = new ProcessStartInfo();
                startInfo.WorkingDirectory = Application.StartupPath;
                startInfo.FileName = "ObjectDesktopManager.Updater.Running.exe";
                startInfo.Arguments = updaterArguments;
                TaskScheduleManager.DeleteScheduledTask();

                try
                {
                    process = Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    ExceptionManager.SaveException(ex, "Trying to update Object Desktop, Path: " + Application.StartupPath + ", Arguments: " + updaterArguments);
                    //If we couldn't start the Updater correctly we'll delete the download so we can try again later
                    File.Delete(updatePath);
                    CloseForm();
                    return;
                }
                finally
                {
                    // Close releases only this process's handle to the updater; the updater keeps
                    // running.
                    process?.Close();
                }

                // The updater has already received this process's id through /procid. The shutdown
                // is queued so this method can finish first.
                DispatcherHelper.UIDispatcher.BeginInvoke((Action)delegate { App.ShutdownApplication(""); });
            }
            else
            {
                // Without the updater template, the copied installer is removed and the app
                // continues to the main window.
                File.Delete(updatePath);
                CloseForm();
            }
        }

        /// <summary>
        /// Shows a blocking error box and logs the message, then continues to the main window.
        /// </summary>
        private void UpdateDownloadProblem(string message)
        {
            System.Windows.Forms.MessageBox.Show("There was a problem downloading an update for Object Desktop: " + message,
                "Problem Downloading Update", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            ExceptionManager.SaveException(new Exception("There was a problem downloading an update for Object Desktop: " + message));
            CloseForm();
        }

        #endregion

        /// <summary>
        /// Each Invoke helper does nothing once shutdown has begun. Otherwise it runs the work on
        /// the UI thread: immediately if already on it, or queued if not.
        /// </summary>
        private void InvokeSetMessage(string message)
        {
            if (App.IsShuttingDown)
                return;

            DispatcherHelper.CheckBeginInvokeOnUI(() => { Message = message; });
        }
        private void InvokeCloseForm()
        {
            if (App.IsShuttingDown)
                return;

            DispatcherHelper.CheckBeginInvokeOnUI(() => { CloseForm(); });
        }
        private void InvokeDownloadProblem(string message)
        {
            if (App.IsShuttingDown)
                return;

            DispatcherHelper.CheckBeginInvokeOnUI(() => { UpdateDownloadProblem(message); });
        }
        /// <summary>
        /// Only Success goes on to installing. Incomplete and any other result close the form after
        /// logging.
        /// </summary>
        private void InvokeDownloadComplete(DownloadManager.DownloadResults LastResult)
        {
            Logger.Error.Log(Logger.LoggerTypes.Warning, string.Format("Object Desktop Manager download complete: {0}", LastResult));

            switch (LastResult)
            {
                case DownloadManager.DownloadResults.Success:
                    DispatcherHelper.CheckBeginInvokeOnUI(() => { UpdateDownloadComplete(); });
                    break;
                case DownloadManager.DownloadResults.Incomplete:
                default:
                    Logger.Error.Log(Logger.LoggerTypes.Warning, "Object Desktop Manager download incomplete");
                    InvokeCloseForm();
                    break;
            }
        }

        /// <summary>
        /// A dependency property, so bindings in the window's XAML update whenever the status text
        /// changes.
        /// </summary>
        public static DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(UpdateCheckWindow));
        public string Message
        {
            get { return (string)GetValue(MessageProperty);}
            set {SetValue(MessageProperty, value);}
        }
    }
}
