/*
 * Checks the text that Logger.Error writes, read back through TempLog: the header line that starts
 * a new log file, and the message, stack trace and inner exception of a logged exception.
 */
using System;
using Xunit;

namespace Object_Desktop_Manager.Tests
{
    public class LoggerTests : IDisposable
    {
        private readonly TempLog _Log = new TempLog();

        public void Dispose() => _Log.Dispose();

        [Fact]
        public void NewLogFileBeginsWithTheHeaderLine()
        {
            Logger.Error.Log(Logger.LoggerTypes.Warning, "first entry");

            // Splitting on Environment.NewLine puts the header in lines[0] and this entry in
            // lines[1], so the file must be empty before this call.
            var lines = _Log.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("[Windows " + Environment.OSVersion.Version + "]", lines[0]);
            Assert.Contains("Warning    : first entry", lines[1]);
        }

        [Fact]
        public void ExceptionMessageStackTraceAndInnerExceptionAreWritten()
        {
            // Thrown and caught rather than just constructed, so the exception carries a stack
            // trace naming this test method, which the later Contains check looks for.
            Exception thrown;
            try
            {
                throw new InvalidOperationException("outer failure", new ArgumentException("inner cause"));
            }
            catch (Exception ex)
            {
                thrown = ex;
            }

            Logger.Error.Log("while testing", thrown);

            var text = _Log.Text;
            Assert.Contains("Error      : while testing", text);
            Assert.Contains("Exception:\touter failure", text);
            Assert.Contains("Stack Trace:", text);
            Assert.Contains(nameof(ExceptionMessageStackTraceAndInnerExceptionAreWritten), text);
            Assert.Contains("Inner Exception:\tinner cause", text);
        }
    }
}
