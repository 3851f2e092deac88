/*
 * Queues product downloads and runs at most two at a time. AddJob rejects a product that is
 * already queued or active, then calls Cycle. Cycle lets SetNextDownload move the first queued job
 * from Jobs into ActiveJobs and start a Downloader for it on the UI dispatcher. Each Downloader
 * receives RemoveFromQueueCallback, which drops the product from both lists and starts the next
 * queued job, so a freed slot is refilled through that callback. Pause removes queued entries
 * outright but only asks active downloaders to pause. IsDownloaded separately compares the file on
 * disk with the expected installer size.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Serialization;
using Object_Desktop_Manager.Model;
using System.Security.Principal;

namespace Object_Desktop_Manager
{
    public class DownloadManager
    {
        /// <summary>
        /// A job starts Queued in its constructor and is switched to Downloading as it moves into
        /// ActiveJobs.
        /// </summary>
        private enum DownloadJobStates { Queued, Downloading, Completed }
        /// <summary>
        /// Values are implicit and start at 0, so Success is 0 and Incomplete is 13. Inserting a
        /// member above another shifts the number of every member after it.
        /// </summary>
        public enum DownloadResults //Do not change the order or add new values at the top.
        {
            Success, 
            InvalidMD5, 
            InvalidMD5FileSystem, 
            Error403, 
            Error404, 
            Error500,
            ErrorRetrievingFile, 
            FileNotFound, 
            Timeout, 
            WebException, 
            IOException, 
            IOExceptionMD5Locked, 
            UnknownError, 
            Incomplete
        }

        public delegate void DownloadProgressCallback(int percentage);
        public delegate void DownloadPostActionCallback(DownloadResults result);
        public delegate void DownloadProblemCallback(string message);
        public delegate void DownloadRemoveFromQueueCallback(int productId);

        /// <summary>
        /// Pairs a product with the callbacks given to AddJob; the Downloader later receives these
        /// same callbacks.
        /// </summary>
        private class DownloadJob
        {
            public Product Product;
            public DownloadJobStates State;
            public DownloadProgressCallback ProgressCallback;
            public DownloadProblemCallback ProblemCallback;
            public DownloadPostActionCallback PostDownloadCallback;
            
            public DownloadJob(Product product, DownloadManager.DownloadProgressCallback progressCallback, DownloadManager.DownloadProblemCallback problemCallback, DownloadManager.DownloadPostActionCallback postDownloadCallback)
            {
                Product = product;
                ProgressCallback = progressCallback;
                ProblemCallback = problemCallback;
                PostDownloadCallback = postDownloadCallback;
                State = DownloadJobStates.Queued;
            }
        }

        /// <summary>
        /// Waiting jobs; SetNextDownload takes them in insertion order.
        /// </summary>
        private List<DownloadJob> Jobs = new List<DownloadJob>();
        /// <summary>
        /// Jobs handed to a Downloader; its count caps concurrent downloads at two.
        /// </summary>
        private List<DownloadJob> ActiveJobs = new List<DownloadJob>();
        private string _Version = string.Empty;

        private string Version
        {
            get
            {
                if (string.IsNullOrEmpty(_Version))
                {
                    var v = Assembly.GetExecutingAssembly().GetName().Version;
                    _Version = $"{v.Major}.{v.Minor}";
                }

                return _Version;
            }
        }

        /// <summary>
        /// The progress callback may be null because it is only invoked with ?.; the other three
        /// arguments must be non-null, or a plain Exception is thrown. A duplicate is matched by
        /// ProductId in either list, then logged and ignored, so each product has at most one job.
        /// </summary>
        public void AddJob(Product product, DownloadProgressCallback progressCallback, DownloadProblemCallback problemCallback, DownloadPostActionCallback postDownloadCallback)
        {
            if (product == null || problemCallback == null || postDownloadCallback == null)
                throw new Exception("Invalid Download Job properties. Null Object Reference error.");

            // If current queue already has task OR an Update is downloading cancel the task.
            if (Jobs.Exists(x => x.Product.ProductId == product.ProductId))
            {
                Logger.Error.Log(Logger.LoggerTypes.Error, $"{product.Name} - Download job already exists");
                return;
            }

            if (ActiveJobs.Exists(x => x.Product.ProductId == product.ProductId))
            {
                Logger.Error.Log(Logger.LoggerTypes.Error, $"{product.Name} - Download job already running");
                return;
            }

            Jobs.Add(new DownloadJob(product, progressCallback, problemCallback, postDownloadCallback));
            Cycle();
        }

        public void Cycle()
        {
            // This is an early exit only; SetNextDownload repeats the same limit check because
            // Pause and RemoveFromQueueCallback call it directly.
            if(ActiveJobs.Count >= 2)
                return;

            SetNextDownload();
        }

        private void SetNextDownload()
        {
            if (ActiveJobs.Count >= 2)
                return;

            // FirstOrDefault keeps first-in, first-out order; when no job is queued, nothing
            // starts.
            var nextJob = Jobs.FirstOrDefault(x => x.State == DownloadJobStates.Queued);

            if (nextJob == null)
                return;

            Logger.Error.Log(Logger.LoggerTypes.Info, $"{nextJob.Product.Name} - Download job started");

            nextJob.State = DownloadJobStates.Downloading;

            // The job moves to ActiveJobs before its downloader starts, so an AddJob for the same
            // product during the start sees it as already running.
            ActiveJobs.Add(nextJob);
            Jobs.Remove(nextJob);

            DownloadRemoveFromQueueCallback removeFromQueueCallback = new DownloadRemoveFromQueueCallback(this.RemoveFromQueueCallback);

            // Invoke runs synchronously on the UI thread, so the Downloader is created and started
            // before this method returns.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.Invoke(() =>
                {
                    nextJob.Product._Downloader = new Downloader();
                    nextJob.Product._Downloader.Initialize(nextJob.Product, nextJob.ProblemCallback, nextJob.ProgressCallback, nextJob.PostDownloadCallback, removeFromQueueCallback);
                    nextJob.ProgressCallback?.Invoke(0); // Add a little progress.
                    nextJob.Product._Downloader.StartDownloads();
                });
        }
        
        public void Pause(int productId)
        {
            // Queued entries for the product are reported as Incomplete and dropped. Active ones
            // are only asked to pause and stay in ActiveJobs, so their slot is freed only when
            // RemoveFromQueueCallback runs.
            Jobs.Where(j => j.Product.ProductId == productId).ToList().ForEach(x => x.PostDownloadCallback.Invoke(DownloadResults.Incomplete));
            Jobs.RemoveAll(x => x.Product.ProductId == productId);
            ActiveJobs.Where(j => j.Product.ProductId == productId).ToList().ForEach(x => x.Product._Downloader?.Pause());

            SetNextDownload();
        }

        /// <summary>
        /// Passed to each Downloader; it clears the product from both lists and immediately fills
        /// the freed slot with the next queued job.
        /// </summary>
        protected void RemoveFromQueueCallback(int productId)
        {
            ActiveJobs.RemoveAll(x => x.Product.ProductId == productId);
            Jobs.RemoveAll(x => x.Product.ProductId == productId);
            SetNextDownload();
        }

        public static bool IsDownloaded(Product product)
        {
            try
            {
                // Both folders are created as a side effect so later writes find them;
                // CreateDirectory does nothing when a folder already exists.
                Directory.CreateDirectory(Options.DownloadLocation);
                Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ObjectDesktop"));

                long installSize = 0;

                if (File.Exists(product.Path_Downloads))
                    installSize = new FileInfo(product.Path_Downloads).Length;

                // The length must match exactly. A missing or empty file counts as not downloaded,
                // and so does a partial one, such as 40 MB against a 100 MB installer.
                if (installSize > 0 && installSize == product.InstallInfo.InstallerSize)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure is saved and reported as not downloaded.
                ExceptionManager.SaveException(ex, "IsDownloaded");
                return false;
            }
        }

    }
}
