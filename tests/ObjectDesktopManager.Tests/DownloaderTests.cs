using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Object_Desktop_Manager.Model
{
    /// <summary>
    /// The program's Product holds WPF members, which do not load under Mono. Downloader is built
    /// into the tests from src (see the project file) against this stand-in, which has the members
    /// it reads.
    /// </summary>
    public class Product
    {
        public InstallServices.ProductInstallInfo InstallInfo = new InstallServices.ProductInstallInfo();
        public int ProductId = 1;
        public string Name = "Test", SafeFileName = "Test", Path_Downloads, Path_TempDownloads;
    }
}

namespace Object_Desktop_Manager.Tests
{
    /// <summary>
    /// The installer download of the install and update jobs: Downloader fetches the file by
    /// ranges into a temp file, from the test server hosted here, and moves it into place.
    /// </summary>
    public class DownloaderTests : IDisposable
    {
        private static readonly string AppTempFolder = Path.Combine(Path.GetTempPath(), "ObjectDesktop");

        private readonly RegistrySnapshot _Snapshot = new RegistrySnapshot(Registry.CurrentUser, @"SOFTWARE\Jalmetro\ObjectDesktop");
        private readonly TempLog _Log = new TempLog();
        private readonly bool _AppTempFolderExisted = Directory.Exists(AppTempFolder);
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "odm-test-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener _Listener = new HttpListener();
        private readonly byte[] _Installer = Enumerable.Range(0, 10000).Select(x => (byte)(x * 7)).ToArray();
        private readonly string _Url;

        public DownloaderTests()
        {
            Options.DownloadLocation = _Folder;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _Listener.Prefixes.Add(_Url);
            _Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _Listener.Close();
            Directory.Delete(_Folder, true);
            if (!_AppTempFolderExisted)
                Directory.Delete(AppTempFolder, true);
            _Log.Dispose();
            _Snapshot.Dispose();
        }

        /// <summary>
        /// Answers each range request; the first one stops after 4000 bytes until the downloader's
        /// 10 s read timeout has passed.
        /// </summary>
        private void Serve()
        {
            try
            {
                for (int request = 1; ; request++)
                {
                    var context = _Listener.GetContext();
                    int from = int.Parse(context.Request.Headers["Range"].Substring("bytes=".Length).Split('-')[0]);
                    context.Response.StatusCode = (int)HttpStatusCode.PartialContent;
                    context.Response.ContentLength64 = _Installer.Length - from;
                    if (request == 1)
                    {
                        context.Response.OutputStream.Write(_Installer, from, 4000);
                        context.Response.OutputStream.Flush();
                        Thread.Sleep(11000);
                        context.Response.Abort();
                        continue;
                    }
                    context.Response.OutputStream.Write(_Installer, from, _Installer.Length - from);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        [Fact]
        public void DownloadTimedOutPartWayIsResumedAfterTheBytesAlreadyWritten()
        {
            var product = new Model.Product { Path_Downloads = Path.Combine(_Folder, "Test.exe"), Path_TempDownloads = Path.Combine(_Folder, "Test.exe.tmp") };
            product.InstallInfo.InstallerSize = _Installer.Length;
            product.InstallInfo.InstallerUrl = _Url + "Test.exe";
            var result = DownloadManager.DownloadResults.Incomplete;
            var finished = new ManualResetEventSlim();
            var downloader = new Downloader();
            downloader.Initialize(product, message => { }, null, x => { result = x; finished.Set(); }, x => { });

            downloader.StartDownloads();

            Assert.True(finished.Wait(40000));
            Assert.Equal(DownloadManager.DownloadResults.Success, result);
            Assert.Equal(_Installer, File.ReadAllBytes(File.Exists(product.Path_Downloads) ? product.Path_Downloads : product.Path_TempDownloads));
        }
    }
}
