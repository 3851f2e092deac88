/*
 * Starts the desktop program and holds its process-wide state: the accent colour, the current
 * skin, the registry entries and the instance flags. On startup it hooks the exception handlers
 * and reads the command-line switches into Options. A helper run only deletes the scheduled task,
 * also turning off the startup options on uninstall, and then exits. A normal run does the
 * single-instance check, decrypts the stored token, loads registry entries, schedules the task and
 * starts the update check. ShutdownApplication saves main-window state before ending the
 * application, and ChangeSkin refreshes the skin dictionaries merged into application resources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Object_Desktop_Manager.InstallServices;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Static Members

        /// <summary>
        /// Read once at type initialization, so a later change of the Windows accent colour is not
        /// reflected in this field or in the brush built from it.
        /// </summary>
        public static Color WindowsAccentColor = SystemParameters.WindowGlassColor;
        public static SolidColorBrush WindowsAccentBrush = new SolidColorBrush(WindowsAccentColor);
        /// <summary>
        /// Starts from the stored option; ChangeSkin replaces it.
        /// </summary>
        public static Skin Skin = Options.Skin;
        /// <summary>
        /// Null until OnStartup fills it from GetApplicationRegistry(true); helper runs exit before
        /// that, so it stays null there.
        /// </summary>
        public static List<JalmetroRegistryEntry> RegistryEntries;
        /// <summary>
        /// True when this process ended up without ownership of the single-instance mutex, even
        /// after a /uac wait.
        /// </summary>
        public static bool IsSecondInstance;
        public static bool IsShuttingDown;

        /// <summary>
        /// Broadcast by a second instance; the first one shows its main window on it.
        /// </summary>
        public static readonly int WM_SHOWFIRSTINSTANCE = Win32.RegisterWindowMessage("WM_SHOWFIRSTINSTANCE|ObjectDesktopManager");

        /// <summary>
        /// Held in a static field so the owned mutex stays reachable for the life of the process.
        /// </summary>
        private static Mutex _InstanceMutex;

        #endregion

        #region Startup

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Exceptions from other threads go to ExceptionManager, while UI dispatcher exceptions
            // are saved and marked handled so the application keeps running.
            AppDomain.CurrentDomain.UnhandledException += ExceptionManager.UnhandledThreadExceptionEventHandler;
            DispatcherUnhandledException += (sender, args) =>
            {
                ExceptionManager.SaveException(args.Exception, "Unhandled UI exception");
                args.Handled = true;
            };

            // Every check below depends on the Options flags set here, so switches must be read
            // first.
            ReadSwitches(e.Args);

            // Helper runs: do their task and exit.
            if (Options.IsUACDeleteTask || Options.IsUninstall)
            {
                TaskScheduleManager.DeleteScheduledTask();
                // Uninstall also clears both startup options; a /uacdeletetask run only removes
                // the task.
                if (Options.IsUninstall)
                {
                    Options.WindowsStartup = false;
                    Options.WindowsStartupMinimized = false;
                }
                // Shutdown does not stop this method, so the return is what keeps the rest of
                // startup from running.
                Shutdown();
                return;
            }

            // A second instance is not stopped here; it continues startup with IsSecondInstance
            // set.
            CheckSingleInstance();

            try
            {
                // An empty Token skips decryption; the machine SID is passed to the decryptor, and
                // any failure is logged as a warning and leaves an empty token rather than
                // aborting startup.
                Options.MachineDecryptedToken = string.IsNullOrEmpty(Options.Token) ? string.Empty : EncryptionManager.DecryptString(Options.Token, SIDManager.GetMachineSID());
            }
            catch (Exception ex)
            {
                Logger.Error.Log(Logger.LoggerTypes.Warning, "Stored token could not be decrypted", ex);
                Options.MachineDecryptedToken = string.Empty;
            }

            RegistryEntries = ApplicationRegistryManager.GetApplicationRegistry(true);
            TaskScheduleManager.ScheduleTaskFromSettings(true);

            // The update check opens the main window when it is done.
            var updateCheckWindow = new UpdateCheckWindow();
            // With /s the window is never shown, but the check still runs.
            if (!Options.IsSilentStart)
                updateCheckWindow.Show();
            updateCheckWindow.StartCheckForUpdates();
        }

        private static void ReadSwitches(string[] args)
        {
            // True only when no arguments were passed; even an unknown argument makes it false.
            Options.IsManualLaunch = args.Length == 0;

            for (int i = 0; i < args.Length; i++)
            {
                // Matching ignores case, and unknown arguments are skipped.
                switch (args[i].ToLowerInvariant())
                {
                    case "/s":
                        Options.IsSilentStart = true;
                        break;
                    case "/uac":
                        Options.IsUACRestart = true;
                        break;
                    case "/uacdeletetask":
                        Options.IsUACDeleteTask = true;
                        break;
                    case "/uninstall":
                        Options.IsUninstall = true;
                        break;
                    case "/nologon":
                        Options.DisableInitialLogin = true;
                        break;
                    case "/install":
                        // "/install 42" sets AutoInstallProductId to 42 and advances i past the 42
                        // so it is not read as a switch; "/install /s" leaves the id unset, and /s
                        // is read on the next pass.
                        if (i + 1 < args.Length && int.TryParse(args[i + 1], out int productId))
                        {
                            Options.AutoInstallProductId = productId;
                            i++;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A /uac restart waits briefly for the instance that started it to end. A second instance
        /// not started with /s asks the first one to show itself; its update check then closes it.
        /// </summary>
        private static void CheckSingleInstance()
        {
            // With initiallyOwned true, this process owns the mutex only when the name was new.
            _InstanceMutex = new Mutex(true, "ObjectDesktopManager_SingleInstance", out bool createdNew);
            if (!createdNew && Options.IsUACRestart)
            {
                try
                {
                    // A true result means the earlier instance released the mutex within 10
                    // seconds; a timeout leaves this a second instance. An abandoned mutex is
                    // still acquired by the wait, so it counts as owned.
                    createdNew = _InstanceMutex.WaitOne(TimeSpan.FromSeconds(10));
                }
                catch (AbandonedMutexException)
                {
                    createdNew = true;
                }
            }

            IsSecondInstance = !createdNew;
            // Only a plain second launch broadcasts; /uac and /s second instances stay quiet.
            if (IsSecondInstance && !Options.IsUACRestart && !Options.IsSilentStart)
            {
                int recipients = (int)Win32.BSM.Applications;
                Win32.BroadcastSystemMessage(Win32.BSF.PostMessage | Win32.BSF.ForceIfHung | Win32.BSF.NoTimeout, ref recipients, WM_SHOWFIRSTINSTANCE, 0, 0);
            }
        }

        #endregion

        #region Shutdown & Skin

        public static void ShutdownApplication(string reason = "")
        {
            IsShuttingDown = true;
            Logger.Error.Log(Logger.LoggerTypes.Info, "Shutting down " + reason);

            // Without a main window, no state is saved and only Current.Shutdown runs.
            var window = Program.Common.GetMainWindow();
            if (window != null)
            {
                Program.Common.SaveState(window);
                window.Vm?.TrayIcon?.Dispose();
            }

            Current.Shutdown();
        }

        /// <summary>
        /// Ends the other running processes of this program.
        /// </summary>
        public static void ForceKillOldProcesses()
        {
            var current = Process.GetCurrentProcess();
            // Other processes are matched by name and the current one is excluded by Id; each gets
            // up to 5 seconds to exit, and a failure is logged and the loop goes on.
            foreach (var process in Process.GetProcessesByName(current.ProcessName).Where(x => x.Id != current.Id))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (Exception ex)
                {
                    Logger.Error.Log(Logger.LoggerTypes.Warning, "Unable to end process " + process.Id, ex);
                }
            }
        }

        public void ChangeSkin(Skin skin)
        {
            // Skin is set before the dictionaries are refreshed, and only merged dictionaries of
            // type SkinResourceDictionary are touched.
            Skin = skin;
            foreach (var dictionary in Resources.MergedDictionaries.OfType<SkinResourceDictionary>())
                dictionary.UpdateSource();
        }

        #endregion
    }
}
