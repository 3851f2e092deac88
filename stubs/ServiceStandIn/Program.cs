// Stand-in for the vendor's servers as the manager sees them on http://localhost:8731/: the
// account, install, update-check and exception web services, the installer downloads and the
// icon folder, all answered by one HttpListener from products.xml beside this program.
// Usage: ServiceStandIn.exe [port]   (under Mono: mono ServiceStandIn.exe [port])

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ServiceStandIn
{
    public static class Program
    {
        public const int DefaultPort = 8731;

        /// <summary>"http://localhost:{port}/", the start of every address the stand-in hands out.</summary>
        public static string BaseUrl { get; private set; }
        public static string Folder { get; private set; }
        public static string DataFile { get; private set; }

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: ServiceStandIn.exe [port]");
                return 1;
            }

            BaseUrl = "http://localhost:" + port + "/";
            Folder = AppDomain.CurrentDomain.BaseDirectory;
            DataFile = Path.Combine(Folder, "products.xml");

            Catalog catalog = Catalog.Load(DataFile);
            Console.WriteLine("{0} products, manager version {1}, from {2}", catalog.Products.Count, catalog.ManagerVersion, DataFile);
            if (!File.Exists(catalog.InstallerPath))
            {
                Console.WriteLine("Warning: installer file not found: " + catalog.InstallerPath);
            }

            var listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Console.WriteLine("Listening on {0} (Ctrl+C to stop)", BaseUrl);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(state => Handle(context));
            }
        }

        #region Routing

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.ToLowerInvariant();
            bool isRead = request.HttpMethod == "GET" || request.HttpMethod == "HEAD";
            string what = request.HttpMethod + " " + request.Url.PathAndQuery;
            int status = 0;
            try
            {
                if (request.HttpMethod == "POST" && (path.EndsWith(".svc") || path.EndsWith(".asmx")))
                {
                    SoapCall call = SoapCall.Read(request);
                    what += " " + call.Operation;
                    if (call.Wrapper != null)
                    {
                        Dispatch(path + " " + call.Operation, call, request);
                    }
                    status = call.Send(context.Response);
                }
                else if (isRead && path.StartsWith("/files/") && path.EndsWith(".exe"))
                {
                    status = Downloads.ServeInstaller(context);
                }
                else if (isRead && path.StartsWith("/icons/") && path.EndsWith(".png"))
                {
                    status = Downloads.ServeIcon(context);
                }
                else
                {
                    status = SendText(context.Response, 404, "Not found");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} failed: {1}", what, ex);
                try
                {
                    status = SendText(context.Response, 500, ex.Message);
                }
                catch (Exception)
                {
                    // The answer was already under way, or the caller is gone.
                }
            }
            finally
            {
                try
                {
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The caller is gone.
                }
            }
            Console.WriteLine("{0:HH:mm:ss} {1} -> {2}", DateTime.Now, what, status);
        }

        /// <summary>Endpoint path and operation to answer; any other operation gets a fault.</summary>
        private static void Dispatch(string endpointAndOperation, SoapCall call, HttpListenerRequest request)
        {
            switch (endpointAndOperation)
            {
                case "/accountservices/service.svc GetUserToken": Services.GetUserToken(call); break;
                case "/accountservices/service.svc GetODNTUserToken": Services.GetODNTUserToken(call); break;
                case "/accountservices/service.svc GetSDCAccountInfo": Services.GetSDCAccountInfo(call); break;
                case "/installservices/service.svc GetProductInstallInfo_v4": Services.GetProductInstallInfo(call); break;
                case "/installservices/service.svc GetSubscriptionInfo": Services.GetSubscriptionInfo(call); break;
                case "/odservice/service.asmx CheckForUpdates": Services.CheckForUpdates(call, request.UserAgent); break;
                case "/exceptionservice/service.asmx LogException": Services.LogException(call); break;
                default: call.Fault("The stand-in does not answer " + call.Operation + " here."); break;
            }
        }

        public static int SendText(HttpListenerResponse response, int status, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text + "\n");
            response.StatusCode = status;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            return status;
        }

        #endregion
    }
}
