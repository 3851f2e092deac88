/*
 * Appends timestamped text entries to a log file. Every Log overload forwards to the
 * three-argument form, which builds the full entry in memory and then appends it in one call under
 * a static lock. Entries from threads in this process therefore never interleave. When the file
 * does not yet exist, the entry is prefixed with a Windows version header. Any failure to write is
 * swallowed so that logging never throws into the caller.
 */
namespace Object_Desktop_Manager
{
    using System;
    using System.Text;
    using System.IO;

    public static class Logger
    {
        /// <summary>
        /// Shared by all writers, this lock serializes appends only within this process; other
        /// processes writing the same file are not coordinated.
        /// </summary>
        private static readonly object _LogfileLock = new object();

        #region Public Enums

        /// <summary>
        /// The name of the chosen value is printed into each entry, padded to ten characters.
        /// </summary>
        public enum LoggerTypes
        {
            Info,
            Warning,
            Error
        }

        #endregion

        #region Public Static Classes

        /// <summary>
        /// Holds the target path and the Log overloads; the overloads without a type default to
        /// Info for plain messages and Error when an exception is passed.
        /// </summary>
        public static class Error
        {
            #region Public Static Fields

            /// <summary>
            /// This public mutable field is read on every write, so assigning a new path sends
            /// later entries to that file.
            /// </summary>
            public static string LogFile = Path.Combine(Program.Common.ApplicationPath, "ObjectDesktop_Log.txt");

            #endregion

            #region Public Log Methods

            public static void Log(string message)
            {
                Log(LoggerTypes.Info, message, null);
            }

            public static void Log(LoggerTypes type, string message)
            {
                Log(type, message, null);
            }

            public static void Log(LoggerTypes type, Exception ex)
            {
                Log(type, string.Empty, ex);
            }

            public static void Log(string message, Exception ex)
            {
                Log(LoggerTypes.Error, message, ex);
            }

            public static void Log(LoggerTypes type, string message, Exception ex)
            {
                // Treat a null message as empty.
                if (message == null)
                {
                    message = string.Empty;
                }

                // Last line of defense: logging must never take the process down. If the
                // log file cannot be written (permissions, disk full, locked file) we
                // silently drop the entry, because the caller is normally already
                // handling/reporting the original exception.
                try
                {
                    StringBuilder topLine = new StringBuilder();

                    // The version header is added only when the file is about to be created by
                    // this append.
                    if (File.Exists(LogFile) == false)
                    {
                        topLine.AppendLine("[Windows " + Environment.OSVersion.Version.ToString() + "]");
                    }

                    // A message equal to Environment.NewLine is written bare, producing a blank
                    // separator line instead of a stamped entry.
                    if (message == Environment.NewLine)
                    {
                        topLine.AppendLine(message);
                    }
                    else
                    {
                        // The padding aligns the separator: for example, "Info" gets six trailing
                        // spaces and "Warning" gets three, so " : " always starts at the same
                        // column.
                        topLine.AppendLine("[" + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffffff") + "] " + type.ToString().PadRight(10) + " : " + message);
                    }
                    if (ex != null)
                    {
                        // Collapsing CRLF to LF before expanding every LF to CRLF makes mixed line
                        // endings uniform without doubling the CR of existing CRLF pairs.
                        topLine.AppendLine("Exception:\t" + ex.Message.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                        if (ex.StackTrace != null)
                        {
                            topLine.AppendLine("Stack Trace:");
                            topLine.AppendLine(ex.StackTrace.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                        }
                        // Only the first inner exception is written; any deeper levels of the
                        // chain are left out.
                        if (ex.InnerException != null)
                        {
                            topLine.AppendLine("");
                            topLine.AppendLine("Inner Exception:\t" + ex.InnerException.Message.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                            if (ex.InnerException.StackTrace != null)
                            {
                                topLine.AppendLine("Inner Exception Stack Trace:");
                                topLine.AppendLine(ex.InnerException.StackTrace.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                            }
                        }
                        topLine.AppendLine("");
                    }
                    lock (_LogfileLock)
                    {
                        // AppendAllText creates the file when it is missing, which matches the
                        // header decision made above.
                        File.AppendAllText(LogFile, topLine.ToString());
                    }
                }
                catch (IOException)
                {
                    // Log file is unavailable; never let logging itself throw into the caller.
                }
                catch (Exception)
                {
                    // Defensive catch-all: a failing logger must not crash the application.
                }
            }

            #endregion
        }

        #endregion
    }
}
