/*
 * Keeps a per-user Windows scheduled task in line with the update options. When automatic checks
 * are on, ScheduleTaskFromSettings builds a task that reruns this executable with /s on a daily,
 * weekly or monthly trigger and registers it; when they are off, it deletes the task. If
 * registration is denied for lack of rights, it is retried once after an elevated copy of the
 * program runs with /uacdeletetask. DeleteScheduledTask removes the task on demand. Several
 * failure paths go through ReportTaskFailure, which only logs permission denials and UAC
 * cancellations and saves other exceptions.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.IO;
using Microsoft.Win32.TaskScheduler;

namespace Object_Desktop_Manager
{
    public static class TaskScheduleManager
    {
        private const int ERROR_CANCELLED = 1223;  //Error code for UAC cancellation during elevation
        /// <summary>
        /// Adding the current user's SID gives each Windows account its own task name; with no
        /// identity, the name ends in a bare hyphen.
        /// </summary>
        public static string taskName = $"Object Desktop-{System.Security.Principal.WindowsIdentity.GetCurrent()?.User?.ToString() ?? String.Empty}";

        public static void ScheduleTaskFromSettings(bool checkElevation)
        {
            // Skipped when silent start is set, or when asked to check elevation and the process
            // is running elevated under UAC.
            if ((checkElevation && UacManager.IsUacEnabled && UacManager.IsProcessElevated) || (Options.IsSilentStart == true))
                return;  

            DateTime startTime;

            // Connects to the local Task Scheduler as the current user without forcing the 1.0
            // interface; the service is disposed after use.
            using (TaskService ts = new TaskService(null, null, null, (string)null, false))
            {
                try
                {
                    if (Options.AutoCheckForUpdates == true)
                    {
                        if (!string.IsNullOrEmpty(Options.UpdateTime))
                        {
                            try
                            {
                                // A stored time that fails to parse falls back to a random time
                                // today. Unlike the empty case, that time is not written back, so
                                // the next call parses and randomizes again.
                                startTime = DateTime.Parse(Options.UpdateTime);
                            }
                            catch (FormatException)
                            {
                                var rand = new Random();
                                // Hour 0 to 5 and minute 0 to 58 give a start between midnight and
                                // 05:58 today.
                                int hour = rand.Next(0, 6);
                                int minutes = rand.Next(0, 59);
                                startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minutes, 0);
                            }
                        }
                        else
                        {
                            // The same random early-morning time is used, and it is saved to
                            // UpdateTime so later runs keep it.
                            var rand = new Random();
                            int hour = rand.Next(0, 6);
                            int minutes = rand.Next(0, 59);
                            startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minutes, 0);
                            Options.UpdateTime = startTime.ToString();
                        }

                        // Task Scheduler 1.2 or later is needed for the V2 settings applied below.
                        var supported_1_2 = ts.HighestSupportedVersion >= new Version(1, 2);
                        TaskDefinition taskDefinition = ts.NewTask();
                        taskDefinition.RegistrationInfo.Description = "Checks for updates to your Jalmetro software and allows you to download any software you have purchased. If this task is deleted or disabled, no automatic update checks can be made for your Jalmetro software. You may run Object Desktop manually to check for updates.";

                        // UpdateFrequency 0, 1 and 2 select daily, weekly and monthly; any other
                        // value leaves the task without a trigger.
                        if (Options.UpdateFrequency == 0)
                        {
                            DailyTrigger daily = new DailyTrigger { DaysInterval = 1, StartBoundary = startTime };
                            taskDefinition.Triggers.Add(daily);
                        }
                        else if (Options.UpdateFrequency == 1)
                        {
                            DaysOfTheWeek day;
                            // UpdateWeekday runs from 0 for Sunday to 6 for Saturday; out-of-range
                            // values fall back to Sunday.
                            switch (Options.UpdateWeekday)
                            {
                                case 0:
                                    day = DaysOfTheWeek.Sunday;
                                    break;
                                case 1:
                                    day = DaysOfTheWeek.Monday;
                                    break;
                                case 2:
                                    day = DaysOfTheWeek.Tuesday;
                                    break;
                                case 3:
                                    day = DaysOfTheWeek.Wednesday;
                                    break;
                                case 4:
                                    day = DaysOfTheWeek.Thursday;
                                    break;
                                case 5:
                                    day = DaysOfTheWeek.Friday;
                                    break;
                                case 6:
                                    day = DaysOfTheWeek.Saturday;
                                    break;
                                default:
                                    day = DaysOfTheWeek.Sunday;
                                    break;
                            }

                            WeeklyTrigger weekly = new WeeklyTrigger { DaysOfWeek = day, WeeksInterval = 1, StartBoundary = startTime };
                            taskDefinition.Triggers.Add(weekly);
                        }
                        else if (Options.UpdateFrequency == 2)
                        {
                            // UpdateDay is zero-based, so 0 schedules day 1 and 14 schedules day
                            // 15 of every month.
                            MonthlyTrigger monthly = new MonthlyTrigger { DaysOfMonth = new int[] { Options.UpdateDay + 1 }, MonthsOfYear = MonthsOfTheYear.AllMonths, StartBoundary = startTime };
                            taskDefinition.Triggers.Add(monthly);
                        }

                        ExecAction action = new ExecAction();
                        action.Path = System.Windows.Forms.Application.ExecutablePath;
                        // The task reruns this same executable with /s, which marks the launch as
                        // a scheduled one rather than a user start.
                        action.Arguments = "/s";
                        taskDefinition.Actions.Add(action);

                        // Both are cleared so that checks start, and keep running, on battery
                        // power.
                        taskDefinition.Settings.StopIfGoingOnBatteries = false;
                        taskDefinition.Settings.DisallowStartIfOnBatteries = false;

                        if (supported_1_2)
                        {
                            taskDefinition.Settings.Compatibility = TaskCompatibility.V2;
                            // StopExisting ends an instance still running from an earlier trigger;
                            // StartWhenAvailable runs a missed start as soon as the machine can.
                            taskDefinition.Settings.MultipleInstances = TaskInstancesPolicy.StopExisting;
                            taskDefinition.Settings.StartWhenAvailable = true;
                        }

                        try
                        {
                            // CreateOrUpdate replaces an existing task of the same name, and
                            // InteractiveToken runs it only while the user is logged on.
                            ts.RootFolder.RegisterTaskDefinition(taskName, taskDefinition, TaskCreation.CreateOrUpdate, null, null, TaskLogonType.InteractiveToken, null);
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            try
                            {
                                // The runas verb raises a UAC prompt, and declining it throws a
                                // Win32Exception with code 1223. WaitForExit blocks until the
                                // elevated process ends, so the retry below runs after it.
                                ProcessStartInfo startInfo = new ProcessStartInfo();
                                startInfo.Verb = "runas";
                                startInfo.WorkingDirectory = System.Windows.Forms.Application.StartupPath;
                                startInfo.FileName = "ObjectDesktopManager.exe";
                                startInfo.Arguments = $"/uacdeletetask";
                                using (Process process = new Process
                                {
                                    StartInfo = startInfo,
                                    EnableRaisingEvents = true
                                })
                                {
                                    process.Start();
                                    process.WaitForExit();
                                }
                                ts.RootFolder.RegisterTaskDefinition(taskName, taskDefinition, TaskCreation.CreateOrUpdate, null, null, TaskLogonType.InteractiveToken, null);
                            }
                            catch (Exception ee)
                            {
                                // Both the first denial and the retry failure are recorded, then
                                // the user is told that automatic checks are not set up.
                                Logger.Error.Log(Logger.LoggerTypes.Warning, "(1/2) Trying to Add/Update Task: UnauthorizedAccessException", e);
                                ReportTaskFailure(ee, "(2/2) Trying to Delete/Add Task: Exception");
                                System.Windows.Forms.MessageBox.Show("Sorry, unable to setup automatic update checks. Please try again. If it fails again, you may run Object Desktop manually to retrieve updates until the issue is resolved.", "Problem Setting Up Automatic Updates", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Automatic checks are off, so the task is removed; a
                            // FileNotFoundException just means there is no task to delete.
                            ts.RootFolder.DeleteTask(taskName, true);
                        }
                        catch (System.IO.FileNotFoundException) { }
                        catch (UnauthorizedAccessException e)
                        {
                            ReportTaskFailure(e, "Trying to Delete Task For Good: UnauthorizedAccessException");
                        }
                    }

                    return;
                }
                catch (Exception e)
                {
                    // Any other failure while building or registering the task is saved and shown
                    // to the user.
                    ExceptionManager.SaveException(e, "Task Scheduler Error");
                    System.Windows.Forms.MessageBox.Show("Sorry, unable to setup automatic update checks due to an unexpected error. Please try again. If it fails again, you may run Object Desktop manually to retrieve updates until the issue is resolved.", "Problem Setting Up Automatic Updates", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public static void DeleteScheduledTask()
        {

            using (TaskService ts = new TaskService(null, null, null, (string)null, false))
            {
                try
                {
                    // Only an existing task is deleted; a FileNotFoundException is also treated as
                    // nothing to remove.
                    if (ts.GetTask(taskName) != null)
                    {
                        ts.RootFolder.DeleteTask(taskName, true);
                    }
                }
                catch (System.IO.FileNotFoundException) { return; }
                catch (Exception e)
                {
                    ReportTaskFailure(e, "Task Scheduler Error: Manually Deleting Scheduled Task");
                }
            }
        }

        /// <summary>
        /// Permission denials and cancelled UAC prompts occur when the user lacks or refuses
        /// rights, so they are only logged as warnings; every other exception is saved through
        /// ExceptionManager.
        /// </summary>
        private static void ReportTaskFailure(Exception ex, string context)
        {
            if (IsExpectedPermissionFailure(ex))
            {
                Logger.Error.Log(Logger.LoggerTypes.Warning, $"Task Scheduler permission condition (not reported): {context}", ex);
                return;
            }

            ExceptionManager.SaveException(ex, context);
        }

        private static bool IsExpectedPermissionFailure(Exception exception)
        {
            // Walks the InnerException chain so that a wrapped denial still matches; an exception
            // wrapping an UnauthorizedAccessException returns true.
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is UnauthorizedAccessException)
                {
                    return true;
                }

                if (current is Win32Exception win32Exception && win32Exception.NativeErrorCode == ERROR_CANCELLED)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
