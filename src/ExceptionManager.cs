using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// Logs every exception locally. Non-transient ones are also reported to the remote exception
    /// service, subject to per-signature de-dup and a global backoff.
    /// </summary>
    public class ExceptionManager
    {
        public class ExceptionBundle
        {
            public Exception Details { get; set; }
            public string Message { get; set; }
        }

        private const int DEDUP_WINDOW_MINUTES = 10;
        private const int BACKOFF_MINUTES = 30;

        /// <summary>
        /// De-dup: the same signature ({Type,Message,Misc}) can be emitted over and over
        /// within a few minutes. Suppress re-reporting the same signature inside the
        /// window. Local logging is unaffected -- only the remote report is skipped.
        /// Shared by both SaveException overloads.
        /// </summary>
        private static readonly object _ReportLock = new object();
        /// <summary>
        /// Read and written only under _ReportLock. Entries are purged lazily on each check, so the
        /// table holds only signatures reported within the last window.
        /// </summary>
        private static readonly Dictionary<string, DateTime> _RecentSignatures = new Dictionary<string, DateTime>();

        /// <summary>
        /// When the ExceptionService rejects a report we stop all remote reports
        /// until this time, so the service is not flooded.
        /// </summary>
        private static DateTime _SuppressAllUntil = DateTime.MinValue;

        public static void SaveException(Exception exception)
        {
            SaveException(exception, string.Empty);
        }

        public static void SaveException(Exception exception, string extraMessage)
        {
            // Connectivity/network failures are expected in normal operation of an
            // offline-capable tool: record them locally as warnings, never as errors,
            // and never report them to the exception service.
            if (IsExpectedTransient(exception))
            {
                // Transient cases return before ShouldReportRemotely, so they never enter the
                // signature table.
                Logger.Error.Log(Logger.LoggerTypes.Warning, "Transient/network condition (not reported): " + extraMessage, exception);
                return;
            }

            // Local logging happens before the de-dup check, so every occurrence reaches the log
            // file even when the remote report is suppressed.
            Logger.Error.Log(Logger.LoggerTypes.Error, extraMessage, exception);

            // Drop repeated identical signatures before they hit the network, and stop
            // reporting entirely while the service is asking us to back off.
            if (!ShouldReportRemotely(exception, extraMessage))
            {
                return;
            }

            ExceptionBundle eb = new ExceptionBundle() { Details = exception, Message = extraMessage };
            // The report runs on a thread-pool thread so the caller never waits on the network.
            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                CallExceptionService((ExceptionBundle)state);
            }, eb);
        }

        private static bool ShouldReportRemotely(Exception exception, string extraMessage)
        {
            // Signature = who/what: exception type + caller-supplied message + leading
            // exception message.
            string exMessage = exception != null ? exception.Message : string.Empty;
            if (exMessage == null) exMessage = string.Empty;
            // Only the first 200 characters take part. Messages that differ only after that share
            // a signature, and a null extraMessage concatenates like "".
            string exPrefix = (exMessage.Length > 200) ? exMessage.Substring(0, 200) : exMessage;
            string signature = (exception != null ? exception.GetType().FullName : "null")
                + "|" + extraMessage + "|" + exPrefix;

            DateTime now = DateTime.Now;
            lock (_ReportLock)
            {
                // Backoff is checked before de-dup, so signatures raised during backoff are not
                // recorded and are reported once it ends.
                if (now < _SuppressAllUntil)
                {
                    return false; // service told us to stop reporting (flood control)
                }

                // Purge expired window entries
                if (_RecentSignatures.Count > 0)
                {
                    List<string> expired = new List<string>();
                    foreach (var kvp in _RecentSignatures)
                    {
                        // This uses ">=" against the "<" below, so an entry exactly 10 minutes old
                        // counts as expired and the signature is reported again.
                        if ((now - kvp.Value).TotalMinutes >= DEDUP_WINDOW_MINUTES)
                            expired.Add(kvp.Key);
                    }
                    foreach (string key in expired)
                        _RecentSignatures.Remove(key);
                }

                DateTime lastSeen;
                if (_RecentSignatures.TryGetValue(signature, out lastSeen))
                {
                    if ((now - lastSeen).TotalMinutes < DEDUP_WINDOW_MINUTES)
                    {
                        return false; // same exception just reported recently
                    }
                }

                // The time is stored only when a report is allowed. The window therefore runs from
                // the last report, not the last occurrence: an exception repeating every minute is
                // reported about once every 10 minutes.
                _RecentSignatures[signature] = now;
                return true;
            }
        }

        private static bool IsExpectedTransient(Exception exception)
        {
            // Expected, handled environment conditions we should never report as errors:
            // offline/no-route, timeouts, socket failures, unreachable endpoints and
            // communication failures, and InvalidOperationException raised by
            // System.Web.Services. Walk the whole inner-exception chain so wrapped
            // exceptions are still recognized.
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                if (ex is System.Net.WebException ||
                    ex is TimeoutException ||
                    ex is System.Net.Sockets.SocketException ||
                    ex is System.ServiceModel.EndpointNotFoundException ||
                    ex is System.ServiceModel.CommunicationException)
                {
                    return true;
                }

                // Matched by Source as well, so only InvalidOperationExceptions raised inside
                // System.Web.Services count as transient.
                if (ex is System.InvalidOperationException &&
                    string.Equals(ex.Source, "System.Web.Services", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static void CallExceptionService(ExceptionBundle eb)
        {
            try
            {
                ExceptionService.ExceptionData exceptionData = new ExceptionService.ExceptionData();
                exceptionData.AppID = "Object Desktop Manager";
                exceptionData.BuildNumber = Assembly.GetExecutingAssembly().GetName().Version.Build.ToString();
                exceptionData.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                exceptionData.ExceptionMessage = eb.Details.Message + (eb.Details.StackTrace ?? string.Empty);
                exceptionData.ExceptionType = eb.Details.GetType().ToString();

                exceptionData.Misc = eb.Message + Environment.NewLine + "Arguments: " + string.Join(" ", Environment.GetCommandLineArgs());
                exceptionData.ModuleName = eb.Details.Source;
                exceptionData.UserEmail = Options.MachineDecryptedToken;
                exceptionData.OS = Environment.OSVersion.ToString();

                if (eb.Details.InnerException != null)
                {
                    exceptionData.SubExceptionMessage = eb.Details.InnerException.Message;
                    exceptionData.SubExceptionType = eb.Details.InnerException.GetType().ToString();
                }
                else
                {
                    exceptionData.SubExceptionMessage = string.Empty;
                    exceptionData.SubExceptionType = string.Empty;
                }

                using (ExceptionService.ServiceSoapClient exceptionClient = new ExceptionService.ServiceSoapClient())
                {
                    ExceptionService.LogExceptionResponseInfo response = exceptionClient.LogException(exceptionData);

                    // Flood control: when the service rejects the report (code 2 or 3),
                    // continued reports are futile. Go quiet for a while instead of
                    // hammering the service.
                    if (response.ErrorCode != 0 &&
                        (response.ErrorCode == 2 ||
                         response.ErrorCode == 3))
                    {
                        lock (_ReportLock)
                        {
                            // Written under the same lock that ShouldReportRemotely reads it
                            // under, since this runs on a pool thread.
                            _SuppressAllUntil = DateTime.Now.AddMinutes(BACKOFF_MINUTES);
                        }
                        Logger.Error.Log(Logger.LoggerTypes.Warning,
                            string.Format("Exception service returned code {0}; pausing remote reports for {1} minutes.",
                                response.ErrorCode, BACKOFF_MINUTES));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged locally and never passed back to SaveException, so a
                // failing report cannot trigger another report. Catching here also keeps an
                // exception from escaping the pool thread, which would end the process.
                Logger.Error.Log(Logger.LoggerTypes.Error, ex);
            }
        }

        public static void UnhandledThreadExceptionEventHandler(object sender,
            UnhandledExceptionEventArgs e)
        {
            // Unhandled exceptions go through the same transient filter, de-dup and backoff as
            // handled ones.
            SaveException((Exception)e.ExceptionObject);
        }
    }
}
