/*
 * Queues product installs and runs them one at a time. AddJob stores a job and calls Cycle. Cycle
 * goes through SetNextInstall, which picks the first Queued job as currentJob. StartInstall marks
 * that job Executing, reports Installing through the dispatcher and starts a thread on
 * LaunchInstaller. LaunchInstaller asks the service for install info, may activate the product,
 * runs the downloaded installer silently or manually and waits for it to exit. FinalizeInstall
 * then removes the job and starts the next one. Each job carries callbacks that report state
 * changes and messages back to the caller. Uninstall is a separate static helper that opens the
 * Windows programs page of the Control Panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Object_Desktop_Manager.InstallServices;
using Object_Desktop_Manager.Model;
using Common = Object_Desktop_Manager.Program.Common;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Runs queued installs one at a time: a job is Queued when added, Executing while its
    /// installer runs on a background thread, then Completed and removed. The Jobs list and
    /// currentJob are used from both the caller's thread and the install thread, so a job is
    /// added, picked and removed only under a lock on Jobs.
    /// </summary>
    public class InstallManager
    {
        /// <summary>
        /// A job stays in this list from AddJob until ClearJob removes it. The list instance is
        /// also the lock object.
        /// </summary>
        private List<InstallJob> Jobs = new List<InstallJob>();
        /// <summary>
        /// Replaced with a new thread for each job that starts.
        /// </summary>
        private Thread Thread_Install;
        /// <summary>
        /// The job being installed, or null between jobs. Every step from LaunchInstaller through
        /// FinalizeInstall reads it, so it has to stay the same until ClearJob clears it.
        /// </summary>
        private InstallJob currentJob = null;
        
        /// <summary>
        /// True only when both the user option and the product's install info allow silent install.
        /// It dereferences currentJob, so it is only meaningful while a job is running.
        /// </summary>
        private bool SilentInstallMode
        {
            get
            {
                return (Options.SilentlyInstallNewProducts && currentJob.Product.InstallInfo.SilentInstall);
            }
        }

        /// <summary>
        /// Throws when the product, the problem callback or the post-install callback is null.
        /// Otherwise it appends the job, posts Queued to the UI and cycles, all under the lock.
        /// </summary>
        public void AddJob(Product product, Action<Product.States> setProductStateCallback, Action<string> installProblemCallback, Action<string> postInstallCallback)
        {
            if (product == null || installProblemCallback == null || postInstallCallback == null)
                throw new Exception("Invalid InstallJob properties. Null Object Reference error.");

            lock (Jobs)
            {
                Jobs.Add(new InstallJob(product, setProductStateCallback, installProblemCallback, postInstallCallback));
                // Posted at the same priority as the Installing state that StartInstall posts
                // during this call, so the UI handles Queued first.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(setProductStateCallback, Product.States.Queued);
                // Cycling inside the lock keeps picking and starting a job from interleaving with
                // FinalizeInstall on the install side.
                Cycle();
            }
        }

        /// <summary>
        /// Cycles through the Job queue and checks for work to do.
        /// </summary>
        public void Cycle()
        {
            //A job is currently running, all pending jobs must wait until completion. Exit out.
            if (Executing)
                return;

            //Get the next queued job (FIFO queue), and if there is one, start the job.
            SetNextInstall();
        }

        /// <summary>
        /// Returns true if a job is currently being executed / completed, otherwise returns false;
        /// </summary>
        public bool Executing => Jobs.Any(x => x.State == JobStates.Executing || x.State == JobStates.Completed);

        /// <summary>
        /// Retrieves the next queued job and sets the current state to Executing before starting the install.
        /// </summary>
        private void SetNextInstall()
        {
            //If there's an installation already being executed, exit out and wait.
            if (Executing) return;
            // A second guard: while a job is held in currentJob, no other job is picked, whatever
            // its state says.
            if (currentJob != null) return;
            //Get the next queued job.
            currentJob = Jobs.FirstOrDefault(x => x.State == JobStates.Queued);
            // FirstOrDefault takes Queued jobs in list order, which makes the queue first in,
            // first out. When none is queued, currentJob stays null and nothing starts.
            if (currentJob != null)
                StartInstall();
        }

        /// <summary>
        /// Starts the product install.
        /// </summary>
        private void StartInstall()
        {
            // The state is set before the thread starts, so any Cycle that follows sees Executing
            // and waits.
            currentJob.State = JobStates.Executing;
            Application.Current.Dispatcher.BeginInvoke(currentJob.SetProductStateCallback, Product.States.Installing);
            // The main window is minimized unless the user chose DoNotMinimize.
            if (!Options.DoNotMinimize)
                Application.Current.Dispatcher.BeginInvoke(new Action(() => Application.Current.MainWindow.WindowState = WindowState.Minimized));

            // LaunchInstaller is async void, so this thread ends at the first await that does not
            // finish synchronously. The rest runs on thread-pool threads, which is why currentJob
            // must not change before FinalizeInstall.
            Thread_Install = new Thread(LaunchInstaller);
            Thread_Install.Start();
        }

        private async void LaunchInstaller()
        {
            var isComplete = false;

            try
            {
                // NotNeeded stays in place when no activation is attempted. For a silent install
                // that counts as a plain success toast.
                var activationResult = ActivationManager.ValidationResult.NotNeeded;
                List<Product> serviceProds = new List<Product>();
                var client = new ServiceClient();
                // The request carries the user token, the client kind, the OS version string and,
                // below, the beta flag and the local application registry entries.
                var request = new ProductInstallInfoRequest
                {
                    UserToken = Options.MachineDecryptedToken,
                    Client = ProductInstallInfoRequest.UserClient.ObjectDesktop,
                    WindowsOSVersion = Environment.OSVersion.VersionString
                };
                if (Options.ShowBeta)
                {
                    request.ShowBeta = true;
                }

                var userApps = ApplicationRegistryManager.GetApplicationRegistry(true);
                request.RegistryEntries = userApps.ToArray();
                var response = await client.GetProductInstallInfo_v4Async(request);

                // Only ResponseCode 0 counts as success. Otherwise serviceProds stays empty and
                // the localApp lookups below return null.
                if (response != null && response.ResponseCode == 0)
                {
                    foreach (var install in response.ApplicationInstallInfos)
                    {
                        // Invalid file-name and path characters are escaped into one regex
                        // character class and stripped from the name. For example, "A:B?" becomes
                        // "AB".
                        string illegalChars = new string(Path.GetInvalidFileNameChars()) +
                                              new string(Path.GetInvalidPathChars());
                        Regex r = new Regex(string.Format("[{0}]", Regex.Escape(illegalChars)));
                        install.ProductName = r.Replace(install.ProductName, "");

                        var sProd = new Product
                        {
                            ProductId = install.ProductID,
                            Description = install.ShortDescription,
                            Icon = Product.GenerateIconUrl(install.ProductID),
                            Name = install.ProductName,
                            Website = install.ProductPageUrl,
                            InstallInfo = install,
                            HasRegistration = currentJob.Product.HasRegistration
                        };

                        sProd.InstallInfo = install;
                        sProd.State = sProd.InitializeState();
                        serviceProds.Add(sProd);
                    }
                }

                // Products flagged for silent install are activated before their installer runs.
                // localApp is the service entry with the same id and LatestVersion, and activation
                // is only attempted when the install type is Available.
                if (currentJob.Product.InstallInfo.SilentInstall)
                {
                    var localApp = serviceProds.Find(p => p.ProductId == currentJob.Product.ProductId
                                                          && p.InstallInfo.LatestVersion ==
                                                          currentJob.Product.InstallInfo.LatestVersion);

                    if (currentJob.Product.InstallInfo.Type == ProductInstallInfo.InstallType.Available)
                        activationResult = ActivationManager.ActivateProduct(currentJob.Product, localApp, false);
                }

                // Both conditions must hold for a silent run. A product flagged SilentInstall
                // while the user option is off still goes through StartManualInstall, after being
                // activated above, and skips the activation below.
                if (SilentInstallMode)
                    StartSilentInstall(activationResult);
                else
                    StartManualInstall();

                // Products not flagged for silent install are activated only after their installer
                // has exited.
                if (currentJob.Product.InstallInfo.SilentInstall == false)
                {
                    var localApp = serviceProds.Find(p => p.ProductId == currentJob.Product.ProductId
                                                          && p.InstallInfo.LatestVersion ==
                                                          currentJob.Product.InstallInfo.LatestVersion);

                    if (currentJob.Product.InstallInfo.Type == ProductInstallInfo.InstallType.Available)
                        activationResult = ActivationManager.ActivateProduct(currentJob.Product, localApp, false);
                }

                // Both installer methods catch their own exceptions, so a nonzero exit code or a
                // failed launch still reaches this line and counts as complete.
                isComplete = true;
            }
            catch (WebException ex)
            {
                // A network failure is logged, the state callback is told Canceling directly on
                // this thread, and the problem message is posted to the UI and awaited.
                ExceptionManager.SaveException(ex, "LaunchInstaller()");
                currentJob.SetProductStateCallback.Invoke(Product.States.Canceling);

                await Application.Current.Dispatcher.BeginInvoke(currentJob.InstallProblemCallback, "There is currently a problem connecting to our servers.  Please check your internet connection or try again later.");
                isComplete = false;
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "LaunchInstaller()");
                // Any other failure is handled the same way, with a general installation error
                // message.
                currentJob.SetProductStateCallback.Invoke(Product.States.Canceling);

                await Application.Current.Dispatcher.BeginInvoke(currentJob.InstallProblemCallback, "There was an error during installation.");
                isComplete = false;
            }
            finally
            {
                // The finally block always runs, so the job is removed and the queue moves on
                // whether the install succeeded or threw.
                FinalizeInstall(isComplete);
            }
        }

        /// <summary>
        /// Runs the downloaded file from the download folder, blocks until it exits, then turns the
        /// exit code into a product state and a toast.
        /// </summary>
        private void StartSilentInstall(ActivationManager.ValidationResult activationResult)
        {
            //Create the startup info for the process.
            var startInfo = new ProcessStartInfo
            {
                WorkingDirectory = Options.DownloadLocation,
                FileName = currentJob.Product.DownloadFileName
            };

            if (Options.SilentlyInstallNewProducts)
            {
                // These arguments are added only while SilentlyInstallNewProducts is on.
                startInfo.Arguments = @"/s /noreboot";
            }

            Process process = null;

            try
            {
                //Start the process and wait for it to exit.
                process = Process.Start(startInfo);
                // The waiting thread blocks here, so the next queued job cannot start until the
                // installer process ends.
                process.WaitForExit();

                //Successfully installed
                if (process.ExitCode == 0)
                {
                    currentJob.SetProductStateCallback.Invoke(Product.States.Installed);
                    // The activation result is reported only after exit code 0. For example,
                    // MaxActivationsReached shows a warning naming the serial number while the
                    // state is still set to Installed.
                    switch (activationResult)
                    {
                        case ActivationManager.ValidationResult.GenericError:
                            Common.ShowToast_Warning(currentJob.Product.Name + ": Activation failed.");
                            break;
                        case ActivationManager.ValidationResult.Invalid:
                        case ActivationManager.ValidationResult.InvalidEmailOrNoMatch:
                            Common.ShowToast_Warning("Product Key: " + currentJob.Product.InstallInfo.SerialNumber + " failed verification.");
                            break;
                        case ActivationManager.ValidationResult.InvalidSNFormat:
                            Common.ShowToast_Warning("Product Key: " + currentJob.Product.InstallInfo.SerialNumber + " is invalid.");
                            break;
                        case ActivationManager.ValidationResult.MaxActivationsReached:
                            Common.ShowToast_Warning("Product Key: " + currentJob.Product.InstallInfo.SerialNumber + " has exceeded the max number of PC's that can be activated.");
                            break;
                        case ActivationManager.ValidationResult.NotNeeded:
                        case ActivationManager.ValidationResult.Valid:
                            Common.ShowToast_Success(currentJob.Product.Name + " Installed");
                            break;

                        default:
                            Common.ShowToast_Warning(currentJob.Product.Name + ": Activation failure.");
                            break;
                    }
                }
                else
                {
                    // Exit codes 7 and 8 only show an information toast and leave the state
                    // unchanged. Code 9 sets RebootRequired. Any other code, for example 5, shows
                    // "Name - Problem: Code 5".
                    if (process.ExitCode == 7)
                        Common.ShowToast_Information(currentJob.Product.Name + " requires a 64-bit version of Windows.");
                    else if (process.ExitCode == 8)
                        Common.ShowToast_Information(currentJob.Product.Name + " requires that previous versions be uninstalled first.");
                    else if (process.ExitCode == 9)
                    {
                        currentJob.SetProductStateCallback.Invoke(Product.States.RebootRequired);
                        Common.ShowToast_Information(currentJob.Product.Name + " requires a reboot to complete installation.");
                    }
                    else
                    {
                        Common.ShowToast_Error(currentJob.Product.Name + " - Problem: Code " + process.ExitCode);
                    }
                }

                // This is logged only when the installer ran and exited, not when launching it
                // threw.
                Logger.Error.Log(Logger.LoggerTypes.Info, $"StartSilentInstall: Completed {currentJob.Product.Name} - {process.ExitCode}");
            }
            catch (Exception ex)
            {
                // The product, version, folder and file name are recorded. No state callback is
                // made here, and the caller still treats the job as complete.
                ExceptionManager.SaveException(ex, "Trying to install product: " + currentJob.Product.Name + " (Version: " + currentJob.Product.InstallInfo.LatestVersion + ", Path: " + Options.DownloadLocation + ", Filename: " + currentJob.Product.DownloadFileName + ")");
                Common.ShowToast_Error(currentJob.Product.Name + " - Error occurred");
            }
            finally
            {
                // Releases the process handle. The process is still null if Process.Start threw.
                process?.Close();
            }

        }

        /// <summary>
        /// Launches the same file without arguments. Only exit codes 0 and 9 change the state; any
        /// other code just shows an error toast.
        /// </summary>
        private void StartManualInstall()
        {
            //Create the startup info for the process.
            var startInfo = new ProcessStartInfo
            {
                WorkingDirectory = Options.DownloadLocation,
                FileName = currentJob.Product.DownloadFileName
            };

            Process process = null;
            try
            {
                //Start the process and wait for it to exit.
                process = Process.Start(startInfo);
                process.WaitForExit();

                //Successfully installed
                if (process.ExitCode == 0)
                {
                    currentJob.SetProductStateCallback.Invoke(Product.States.Installed);
                }
                else if (process.ExitCode == 9)
                {
                    currentJob.SetProductStateCallback.Invoke(Product.States.RebootRequired);
                    Common.ShowToast_Information(currentJob.Product.Name + " requires a reboot to complete installation.");
                }
                else
                {
                    Common.ShowToast_Error(currentJob.Product.Name + " - Problem: Code " + process.ExitCode);
                }

                Logger.Error.Log(Logger.LoggerTypes.Info, $"StartManualInstall: Completed {currentJob.Product.Name} - {process.ExitCode}");

            }
            catch (Win32Exception ex)
            {
                // Process.Start throws Win32Exception when the file cannot be found or opened, so
                // this case gets its own message telling the user to restart the application.
                ExceptionManager.SaveException(ex,
                    "Cannot find product for manual installation: " + currentJob.Product.Name + " (Version: " +
                    currentJob.Product.InstallInfo.LatestVersion + ", Path: " + Options.DownloadLocation +
                    ", Filename: " + currentJob.Product.DownloadFileName + ")");
                Common.ShowToast_Error(currentJob.Product.Name +
                                       " - Cannot find the install file. Please close and re-open Object Desktop, then try again.");
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "Trying to manually install product: " + currentJob.Product.Name + " (Version: " + currentJob.Product.InstallInfo.LatestVersion + ", Path: " + Options.DownloadLocation + ", Filename: " + currentJob.Product.DownloadFileName + ")");
                
                Common.ShowToast_Error(currentJob.Product.Name + " - Error occurred");
            }
            finally
            {
                process?.Close();
            }
        }

        /// <summary>
        /// Must run under the lock on Jobs, as FinalizeInstall does. Removing the job and clearing
        /// currentJob is what lets Executing and SetNextInstall pick the next job.
        /// </summary>
        private void ClearJob()
        {
            currentJob.State = JobStates.Completed;
            Jobs.Remove(currentJob);
            currentJob = null;
        }

        private void FinalizeInstall(bool isCompleted)
        {
            // The post-install callback is posted only for a completed run, and before the lock is
            // taken.
            if (isCompleted)
                Application.Current.Dispatcher.BeginInvoke(currentJob.PostInstallCallback, "Completed");

            lock (Jobs)
            {
                // After this call Executing is false and currentJob is null, so SetNextInstall can
                // start the next Queued job on this same thread.
                ClearJob();

                //Kick off next install if there are more in the queue.
                if (Jobs.Count > 0)
                    SetNextInstall();
            }

        }

        /// <summary>
        /// Opens control.exe from the WINDIR folder, using appwiz.cpl on older Windows and the
        /// Programs and Features canonical name otherwise. It does not wait for the window to
        /// close.
        /// </summary>
        public static async Task Uninstall()
        {
            var startInfo = new ProcessStartInfo();
            startInfo.WorkingDirectory = Environment.GetEnvironmentVariable("WINDIR");
            startInfo.FileName = "control.exe";
            var osVersion = Common.WindowsVersion();
            // A default enum value returned by WindowsVersion is treated the same as a version
            // older than Windows XP.
            var isLegacyWindows = osVersion == default(Common.OSVersion) || osVersion == Common.OSVersion.OlderThanWinXP;
            if (isLegacyWindows)
                startInfo.Arguments = "appwiz.cpl";
            else
                startInfo.Arguments = @"/name Microsoft.ProgramsAndFeatures";

            Process appProcess = null;
            try
            {
                appProcess = Process.Start(startInfo);
            }
            catch (Win32Exception ex)
            {
                // The message names whichever page was being opened, so it matches the arguments
                // chosen above.
                if (isLegacyWindows)
                {
                    ExceptionManager.SaveException(ex, $"Cannot open Add/Remove Programs");
                    await Common.ShowMessage("", "Cannot open Add/Remove Programs. Please try again or go to your Control Panel.");
                }
                else
                {
                    ExceptionManager.SaveException(ex, $"Cannot open Programs & Features");
                    await Common.ShowMessage("", "Cannot open Programs & Features. Please try again or go to your Control Panel.");
                }
            }
            catch (Exception ex)
            {
                // Any other exception is only logged, and the user sees no message.
                ExceptionManager.SaveException(ex, $"Trying to open add/remove programs");
            }
            finally
            {
                appProcess?.Close();
            }
        }

        /// <summary>
        /// Holds a product, its three callbacks and its queue state, which starts at Queued.
        /// </summary>
        private class InstallJob
        {
            public Product Product;

            public Action<Product.States> SetProductStateCallback;
            public Action<string> InstallProblemCallback;
            public Action<string> PostInstallCallback;

            public JobStates State;

            public InstallJob(Product product, Action<Product.States> setProductStateCallback, Action<string> installProblemCallback, Action<string> postInstallCallback)
            {
                Product = product;
                SetProductStateCallback = setProductStateCallback;
                InstallProblemCallback = installProblemCallback;
                PostInstallCallback = postInstallCallback;
                State = JobStates.Queued;
            }
        }

        /// <summary>
        /// A job moves from Queued to Executing to Completed. Completed is set only just before
        /// ClearJob removes the job from Jobs.
        /// </summary>
        private enum JobStates
        {
            Queued,
            Executing,
            Completed
        }
    }
}
