using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace ExceptionService
{
    /// <summary>
    /// Mono looks a configured contract name up as a type name before it loads every type of
    /// every assembly to compare configuration names, and the exe's WPF types do not load under
    /// Mono. Under this name the lookup ends here, at the program's own contract.
    /// </summary>
    [System.ServiceModel.ServiceContract(Namespace = "https://secure.jalmetro.com/smartexception", ConfigurationName = "ExceptionService.ServiceSoap")]
    public interface ServiceSoap : Object_Desktop_Manager.ExceptionService.ServiceSoap
    {
    }
}

namespace Object_Desktop_Manager.Tests
{
    /// <summary>
    /// Unexpected exceptions are logged and reported to the exception service, whose
    /// address the test's config points at the endpoint hosted here.
    /// </summary>
    public class ExceptionManagerTests : IDisposable
    {
        private const string ServiceUrl = "http://localhost:8732/ExceptionService/";

        private readonly TempLog _Log = new TempLog();
        private readonly HttpListener _Listener = new HttpListener();
        private readonly BlockingCollection<string> _Reports = new BlockingCollection<string>();
        private int _ErrorCode;

        public ExceptionManagerTests()
        {
            _Listener.Prefixes.Add(ServiceUrl);
            _Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _Listener.Close();
            _Log.Dispose();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    var context = _Listener.GetContext();
                    using (var reader = new StreamReader(context.Request.InputStream))
                        _Reports.Add(reader.ReadToEnd());

                    var body = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>"
                        + "<LogExceptionResponse xmlns=\"https://secure.jalmetro.com/smartexception\"><LogExceptionResult>"
                        + "<ErrorCode>" + _ErrorCode + "</ErrorCode></LogExceptionResult></LogExceptionResponse></s:Body></s:Envelope>");
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        private string NextReport(int milliseconds)
        {
            _Reports.TryTake(out var report, milliseconds);
            return report;
        }

        [Fact]
        public void ReportsOnceSkipsNetworkErrorsAndBacksOffWhenTold()
        {
            var id = Guid.NewGuid().ToString("N");

            // An unexpected exception is reported once, with its type, message and the caller's text.
            ExceptionManager.SaveException(new InvalidOperationException("broken " + id), "while testing " + id);
            var report = NextReport(20000);
            Assert.True(report != null, _Log.Text);
            Assert.Contains("System.InvalidOperationException", report);
            Assert.Contains("broken " + id, report);
            Assert.Contains("while testing " + id, report);
            Assert.Contains("broken " + id, _Log.Text);

            // The same one again within ten minutes is only logged.
            ExceptionManager.SaveException(new InvalidOperationException("broken " + id), "while testing " + id);
            Assert.Null(NextReport(2000));

            // A network exception is only logged, as a warning.
            ExceptionManager.SaveException(new WebException("no route " + id), "fetching");
            Assert.Null(NextReport(2000));
            Assert.Contains("Transient/network condition (not reported): fetching", _Log.Text);

            // After the service answers code 2, nothing more is reported.
            _ErrorCode = 2;
            ExceptionManager.SaveException(new ArgumentException("first " + id), "before back-off");
            Assert.NotNull(NextReport(20000));
            Thread.Sleep(1000);
            ExceptionManager.SaveException(new ArgumentException("second " + id), "during back-off");
            Assert.Null(NextReport(2000));
        }
    }
}
