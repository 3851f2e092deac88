/*
 * Downloads product installers over HTTP with byte-range requests, resuming from a partial temp
 * file and renaming it to its final name once the product is complete. The caller runs Initialize
 * to queue a product and store callbacks, then StartDownloads, which runs StartDownloadsAsync on a
 * background task. StartDownloadsAsync works out where each product resumes and calls Download,
 * either chunk by chunk with MD5 checks or once for the rest of the file, retrying some failures.
 * It then turns the result into a problem message and finally calls the post-download and
 * remove-from-queue callbacks. Download updates the byte and percentage fields, which a 100 ms
 * timer reports, and stops when Pause sets the shared pauseNow flag. The response and stream
 * fields are shared with KillDownloads so another thread can close them.
 */
using Object_Desktop_Manager.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using System.Reflection;
using static Object_Desktop_Manager.DownloadManager;

namespace Object_Desktop_Manager
{
    public class Downloader
    {
        /// <summary>
        /// selectedProducts is the list a run iterates. remainingProductsToDownload keeps the
        /// products not yet finished, so a later run revisits only those.
        /// </summary>
        private List<Product> selectedProducts = new List<Product>();
        private List<Product> remainingProductsToDownload = new List<Product>();
        public Product currentlyDownloadingProduct = null;

        /// <summary>
        /// Number of bytes requested from the response stream per read.
        /// </summary>
        private int MaxBufferSize = 2048;
        /// <summary>
        /// Size of one verified chunk: 104,857,600 bytes. In MD5 mode it is both the span of each
        /// range request and the span each ChunkedMD5 entry must cover.
        /// </summary>
        private int MD5CheckBufferSize = 104857600; //100 MB

        /// <summary>
        /// Counts bytes for the whole run, including bytes already on disk when a product resumes.
        /// It is reduced again when a chunk is rolled back.
        /// </summary>
        public long totalBytesFinished = 0;
        /// <summary>
        /// Current product's progress, rounded to a whole percent between 0 and 100.
        /// </summary>
        public int currentProductProgressPercentage = 0;

        private System.Timers.Timer timer = null;
        /// <summary>
        /// These are held in fields rather than locals so that KillDownloads can close whatever
        /// Download currently has open.
        /// </summary>
        private HttpWebResponse webResponse = null;
        private Stream streamResponse = null;
        private Stream streamLocal = null;

        /// <summary>
        /// Result of the last product attempted. It is passed to the post-download callback when
        /// the run ends.
        /// </summary>
        public DownloadResults LastResult = DownloadResults.Incomplete;

        /// <summary>
        /// Set by Pause from another thread; the read loop in Download checks it after every
        /// buffer.
        /// </summary>
        private bool pauseNow = false;

        /// <summary>
        /// Zero-based index shared by StartDownloadsAsync and Download. It picks the ChunkedMD5
        /// entry to compare against and the file offset to re-read (index times chunk size).
        /// </summary>
        private int CurrentMD5CheckIndex;

        private string _Version = string.Empty;

        private string Version
        {
            get
            {
                if (string.IsNullOrEmpty(_Version))
                {
                    Version assVer = Assembly.GetExecutingAssembly().GetName().Version;
                    _Version = assVer.Major.ToString() + "." + assVer.Minor.ToString();
                }

                return _Version;
            }
        }

        private DownloadProblemCallback passedDownloadProblemCallback;
        private DownloadProgressCallback passedProgressCallback;
        private DownloadPostActionCallback passedPostDownloadCallback;
        private DownloadRemoveFromQueueCallback passedRemoveFromQueueCallback;

        /// <summary>
        /// The timer has no synchronizing object, so this runs on a thread-pool thread every 100 ms
        /// while the timer is enabled.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (passedProgressCallback != null)
            {
                passedProgressCallback.Invoke(currentProductProgressPercentage);
            }
        }

        /// <summary>
        /// Each call appends the product to selectedProducts, so repeated calls build up a queue.
        /// The callbacks are replaced by the latest ones, and remainingProductsToDownload is reset
        /// to a copy of all selected products.
        /// </summary>
        public void Initialize(Product product, DownloadProblemCallback downloadProblemCallback, DownloadProgressCallback progressCallback,
                                DownloadPostActionCallback postDownloadCallback, DownloadRemoveFromQueueCallback removeFromQueueCallback)
        {
            selectedProducts.Add(product);
            passedDownloadProblemCallback = downloadProblemCallback;
            passedProgressCallback = progressCallback;
            passedPostDownloadCallback = postDownloadCallback;
            passedRemoveFromQueueCallback = removeFromQueueCallback;

            remainingProductsToDownload.Clear();
            foreach (var prod in selectedProducts)
            {
                remainingProductsToDownload.Add(prod);
            }
        }

        /// <summary>
        /// Returns at once. The end of the run is reported only through the post-download and
        /// remove-from-queue callbacks.
        /// </summary>
        public void StartDownloads()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                //need to run this async so the timer that shows the percentages can do it's job.
                StartDownloadsAsync();
            });
        }

        /// <summary>
        /// Deletes installers of the currently installed version under three naming patterns. For
        /// example, SafeFileName "Tool" and CurrentVersion "2.1" remove Tool_2.1_beta.exe,
        /// Tool_2.1_production.exe and Tool_2.1.exe from the download folder if they exist.
        /// </summary>
        private void CleanupOldDownloads(Product prod)
        {
            string filename = string.Empty;
            string folder = Options.DownloadLocation;

            //for older versions that use the beta convention in their filename (e.g. Lunacy_1.0.0_beta.exe)
            filename = $"{ prod.SafeFileName}_{prod.InstallInfo.CurrentVersion}_beta.exe";
            filename = Path.Combine(folder, filename);
            if (File.Exists(filename)) File.Delete(filename);

            //for older versions that use the production convention in their filename (e.g. Lunacy_1.0.0_production.exe)
            filename = $"{ prod.SafeFileName}_{prod.InstallInfo.CurrentVersion}_production.exe";
            filename = Path.Combine(folder, filename);
            if (File.Exists(filename)) File.Delete(filename);

            //cleanup current convention
            filename = $"{ prod.SafeFileName}_{prod.InstallInfo.CurrentVersion}.exe";
            filename = Path.Combine(folder, filename);
            if (File.Exists(filename)) File.Delete(filename);
        }

        private void StartDownloadsAsync()
        {
            timer = new System.Timers.Timer(100);
            timer.Elapsed += timer_Elapsed;

            // After an earlier run ended early, remaining is shorter than selected. The run then
            // iterates only the unfinished products.
            if (selectedProducts.Count != remainingProductsToDownload.Count)
            {
                selectedProducts = new List<Product>();
                foreach (var prod in remainingProductsToDownload)
                {
                    selectedProducts.Add(prod);
                }
            }

            totalBytesFinished = 0;
            timer.Enabled = true;

            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(Options.DownloadLocation);
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ObjectDesktop"));

            long startPoint = 0;
            long currBytes = 0;

            foreach (var prod in selectedProducts)
            {
                currentlyDownloadingProduct = prod;

                CleanupOldDownloads(prod);

                startPoint = 0;
                currBytes = 0;

                bool isTempFile = false;

                // A final file of exactly the expected size counts as complete. A final file of
                // the wrong size is deleted and the product starts from byte 0, because the
                // else-if skips the temp-file check. For example, a 3,000,000-byte temp file of a
                // 5,000,000-byte installer resumes at offset 3,000,000.
                if (File.Exists(prod.Path_Downloads))
                {
                    //already downloaded - double check integrity based on file size
                    if (new FileInfo(prod.Path_Downloads).Length != prod.InstallInfo.InstallerSize)
                    {
                        Logger.Error.Log(Logger.LoggerTypes.Warning, currentlyDownloadingProduct.Name + " - (Download) Current download file is of incorrect size.  Redownloading.");
                        File.Delete(prod.Path_Downloads);
                    }
                    else
                    {
                        startPoint = prod.InstallInfo.InstallerSize;
                        currBytes = prod.InstallInfo.InstallerSize;
                        totalBytesFinished += startPoint;
                    }
                }
                else if (File.Exists(prod.Path_TempDownloads))
                {
                    startPoint = new FileInfo(prod.Path_TempDownloads).Length;
                    currBytes = startPoint;
                    totalBytesFinished += startPoint;
                    isTempFile = true;
                }

                // The product is already complete: the temp file, if any, is renamed and no
                // request is made.
                if (startPoint == prod.InstallInfo.InstallerSize)
                {
                    currentProductProgressPercentage = 100;
                    LastResult = DownloadResults.Success;

                    if (isTempFile)
                    {
                        try
                        {
                            File.Move(prod.Path_TempDownloads, prod.Path_Downloads);
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.SaveException(ex, "Trying to rename file: " + prod.Path_TempDownloads + " to " + prod.Path_Downloads);
                        }
                    }

                    remainingProductsToDownload.Remove(prod);
                    if (passedProgressCallback != null)
                    {
                        passedProgressCallback.Invoke(currentProductProgressPercentage);
                    }
                }
                else
                {
                    DownloadResults lastResult = DownloadResults.Incomplete;
                    try
                    {
                        // MD5 mode is used only when four checks pass: the FIPS policy is off, a
                        // hash list exists, the installer is at least one chunk long, and the
                        // chunk count matches the list length.
                        bool bDoMD5Checks = true;

                        //MD5 is not available when the FIPS policy is enforced
                        if (bDoMD5Checks && System.Security.Cryptography.CryptoConfig.AllowOnlyFipsAlgorithms)
                        {
                            bDoMD5Checks = false;
                            Logger.Error.Log(Logger.LoggerTypes.Warning, "FIPS policy enabled; skipping MD5 integrity checks for " + prod.Name + " download.");
                        }

                        //double check md5 sums exist and are available
                        if (bDoMD5Checks)
                        {
                            if (prod.InstallInfo.ChunkedMD5 == null || prod.InstallInfo.ChunkedMD5.Length == 0)
                            {
                                bDoMD5Checks = false;
                            }
                        }

                        //files smaller than a single chunk are not validated
                        if (bDoMD5Checks)
                        {
                            if (prod.InstallInfo.InstallerSize < MD5CheckBufferSize)
                            {
                                bDoMD5Checks = false;
                            }
                        }

                        //sanity check - doing per chunk validation; make sure the chunk count matches.
                        int totalMD5Chunks = (int)Math.Ceiling(prod.InstallInfo.InstallerSize / (double)MD5CheckBufferSize);
                        // For example, a 262,144,000-byte installer divided by 104,857,600 gives
                        // 2.5, which rounds up to 3 chunks, so ChunkedMD5 must hold 3 entries.
                        if (bDoMD5Checks)
                        {
                            if (totalMD5Chunks != prod.InstallInfo.ChunkedMD5.Length)
                            {
                                bDoMD5Checks = false;
                            }
                        }

                        //do some math to get a start index for the current download based on what is already on disk already
                        if (bDoMD5Checks)
                        {
                            if (currBytes > 0)
                            {
                                // In MD5 mode only whole verified chunks reach the file. A resume
                                // point of 104,857,600 bytes therefore gives index 1, so the next
                                // chunk is checked against the second hash.
                                CurrentMD5CheckIndex = (int)Math.Floor(currBytes / (double)MD5CheckBufferSize);
                            }
                            else
                            {
                                CurrentMD5CheckIndex = 0;
                            }
                        }

                        if (bDoMD5Checks)
                        {
                            //download in chunks for MD5 sum checks
                            for (int i = CurrentMD5CheckIndex + 1; i <= totalMD5Chunks; i++)
                            {
                                // The end offset of the range; a start of 0 gives 104,857,599. For
                                // the last chunk the end is capped at InstallerSize.
                                long endPoint = (startPoint - 1) + MD5CheckBufferSize;
                                if (endPoint > prod.InstallInfo.InstallerSize)
                                    endPoint = prod.InstallInfo.InstallerSize;

                                //this is just a range of bits; this download is an unknown amount based on where the user was in the downloads
                                lastResult = Download(prod, startPoint, endPoint, ref currBytes, prod.Path_TempDownloads, bDoMD5Checks);

                                // A hash mismatch is retried up to 5 times at once, then up to 5
                                // more times with a 5 s wait. Timeouts share the second counter
                                // with the waited hash retries, so the two together allow 5
                                // attempts. An IOException matches neither branch and leaves the
                                // loop at once. Retries use the same startPoint because a failed
                                // chunk is not written.
                                int InvalidMD5RetryCount = 1;
                                int DownloadRetryCount = 1;
                                while (lastResult == DownloadResults.InvalidMD5 || lastResult == DownloadResults.Timeout || lastResult == DownloadResults.IOException)
                                {
                                    if (lastResult == DownloadResults.InvalidMD5 && InvalidMD5RetryCount <= 5)
                                    {
                                        InvalidMD5RetryCount++;
                                        lastResult = Download(prod, startPoint, endPoint, ref currBytes, prod.Path_TempDownloads, bDoMD5Checks);
                                    }
                                    else if (lastResult == DownloadResults.InvalidMD5 && DownloadRetryCount <= 5)
                                    {
                                        //do 5 attempts to retry final - this *could* happen due to a temorary error in the datastore. 
                                        System.Threading.Thread.Sleep(5000);
                                        DownloadRetryCount++;
                                        lastResult = Download(prod, startPoint, endPoint, ref currBytes, prod.Path_TempDownloads, bDoMD5Checks);
                                    }
                                    else if (lastResult == DownloadResults.Timeout && DownloadRetryCount <= 5)
                                    {
                                        System.Threading.Thread.Sleep(5000); //small sleep to basically wait for the entire network to settle down? 
                                        DownloadRetryCount++;
                                        lastResult = Download(prod, startPoint, endPoint, ref currBytes, prod.Path_TempDownloads, bDoMD5Checks);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // One failed chunk ends the chunk loop; the result is then handled
                                // by the checks below.
                                if (lastResult != DownloadResults.Success)
                                {
                                    ExceptionManager.SaveException(new Exception("Download Not Successful: " + lastResult.ToString()), "Product failed to download: " + prod.Name);
                                    break;
                                }

                                //move cursor over
                                startPoint += MD5CheckBufferSize;
                                // The index advances together with startPoint, so the next
                                // Download hashes its chunk against the next entry.
                                CurrentMD5CheckIndex++;
                            }
                        }
                        else
                        {
                            //this is the legacy way this operated
                            lastResult = Download(prod, startPoint, prod.InstallInfo.InstallerSize, ref currBytes, prod.Path_TempDownloads, bDoMD5Checks);
                            // In legacy mode only timeouts are retried: up to 5 more attempts, 5 s
                            // apart.
                            int innerRetryCount = 0;
                            while (lastResult == DownloadResults.Timeout && innerRetryCount < 5)
                            {
                                //assumption - download timeout was caused by a file not being there as it was rebuilt on the back end.
                                innerRetryCount++;
                                System.Threading.Thread.Sleep(5000);
                                //resume after the bytes the timed out attempt already appended to the temp file
                                lastResult = Download(prod, currBytes, prod.InstallInfo.InstallerSize, ref currBytes, prod.Path_TempDownloads, bDoMD5Checks);
                            }
                        }

                        // Each failure result reports one message, and its break ends the whole
                        // product loop. Later products are not attempted and stay in
                        // remainingProductsToDownload for the next run.
                        if (lastResult == DownloadResults.InvalidMD5)
                        {
                            passedDownloadProblemCallback.Invoke($"The file was corrupted during download.");
                            break;
                        }

                        if (lastResult == DownloadResults.InvalidMD5FileSystem)
                        {
                            passedDownloadProblemCallback.Invoke($"The file was corrupted while writing to the file system. There may be a problem with your memory or hard drive.");
                            break;
                        }

                        if (lastResult == DownloadResults.Timeout)
                        {
                            passedDownloadProblemCallback.Invoke($"There was an error connecting to the server. Please try again later.");
                            break;
                        }

                        if (lastResult == DownloadResults.FileNotFound)
                        {
                            passedDownloadProblemCallback.Invoke($"The file was not found on the server.");
                            break;
                        }

                        if (lastResult == DownloadResults.Error403)
                        {
                            passedDownloadProblemCallback.Invoke($"Download URL has most likely expired.");

                            //refresh the product mapping with the build API so we have non-expired URLs and can resume
                            Program.Common.UpdateInstallerInfo();
                            break;
                        }

                        if (lastResult == DownloadResults.Error404)
                        {
                            passedDownloadProblemCallback.Invoke($"The file was not found on the server.");
                            break;
                        }

                        if (lastResult == DownloadResults.Error500)
                        {
                            passedDownloadProblemCallback.Invoke($"Error retrieving file (500).");
                            break;
                        }

                        if (lastResult == DownloadResults.ErrorRetrievingFile)
                        {
                            passedDownloadProblemCallback.Invoke($"Error retrieving file");
                            break;
                        }

                        if (lastResult == DownloadResults.WebException)
                        {
                            passedDownloadProblemCallback.Invoke($"Error retrieving file due to WebException");
                            break;
                        }

                        if (lastResult == DownloadResults.IOException || lastResult == DownloadResults.IOExceptionMD5Locked)
                        {
                            passedDownloadProblemCallback.Invoke($"Error reading file due to an IOException. Please temporarily disable running anti-virus software and try again.");
                            break;
                        }

                        if (lastResult == DownloadResults.UnknownError)
                        {
                            passedDownloadProblemCallback.Invoke($"Unknown error retrieving file");
                            break;
                        }

                        // A pause ends the run without reporting a problem.
                        if (lastResult == DownloadResults.Incomplete)
                        {
                            break;
                        }

                        if (lastResult != DownloadResults.Incomplete)
                        {
                            // A product finished while a pause was pending still counts as done;
                            // otherwise it stays queued when a pause is pending.
                            if (!pauseNow || currentProductProgressPercentage == 100)
                            {
                                remainingProductsToDownload.Remove(prod);
                            }
                        }

                    }
                    //These exceptions thrown for a variety of reasons iunside of that download method
                    catch (IOException ex) //can fail on i/o
                    {
                        // IO and web exceptions that escape Download's own handling end the run.
                        // The finally block still records lastResult.
                        Logger.Error.Log(Logger.LoggerTypes.Error, ex);
                        break;
                    }
                    catch (WebException ex)
                    {
                        Logger.Error.Log(Logger.LoggerTypes.Error, ex);
                        break;
                    }
                    finally
                    {
                        LastResult = lastResult;
                    }

                    //move downloaded file into place if not already done so
                    if (LastResult == DownloadResults.Success && currentProductProgressPercentage == 100 && File.Exists(prod.Path_TempDownloads))
                    {
                        try
                        {
                            File.Move(prod.Path_TempDownloads, prod.Path_Downloads);
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.SaveException(ex, "Trying to rename file: " + prod.Path_TempDownloads + " to " + prod.Path_Downloads);
                        }
                    }

                    if (passedProgressCallback != null)
                    {
                        passedProgressCallback.Invoke(currentProductProgressPercentage);
                    }
                }
            }

            // This runs after the loop, whether it completed or broke early. The callbacks get the
            // result and product id of the last product attempted, not of every product.
            if (passedPostDownloadCallback != null)
            {
                passedPostDownloadCallback.Invoke(LastResult);
            }
            else
            {
                Logger.Error.Log(Logger.LoggerTypes.Warning, currentlyDownloadingProduct.Name + " - (Download) missing PostDownloadCallback");
            }

            if (passedRemoveFromQueueCallback != null)
            {
                passedRemoveFromQueueCallback.Invoke(currentlyDownloadingProduct.ProductId);
            }
            else
            {
                Logger.Error.Log(Logger.LoggerTypes.Warning, currentlyDownloadingProduct.Name + " - (Download) missing RemoveFromQueueCallback");
            }

            timer.Enabled = false;
        }

        /// <summary>
        /// Requests the byte range from startPoint to endPoint and appends the body to filePath,
        /// returning a DownloadResults value. It adds received bytes to totalBytesFinished and to
        /// the caller's counter by ref, and subtracts the chunk's bytes again on a timeout or a
        /// hash mismatch. In MD5 mode the chunk is held in memory, written only if its hash
        /// matches, then re-read from disk and checked again.
        /// </summary>
        private DownloadResults Download(Product prod, long startPoint, long endPoint, ref long currentProductBytesCompleted, string filePath, bool DoMD5Checks)
        {
            int bufferSize = MaxBufferSize; 

            byte[] data = new byte[bufferSize];

            // A full chunk-sized buffer is allocated on every call, in either mode.
            byte[] bMerged = new byte[MD5CheckBufferSize];

            HttpWebRequest req = null;

            try
            {
                //we should have already updated selected products' download links before getting here - this one
                //should be the final download location
                req = (HttpWebRequest)WebRequest.Create(prod.InstallInfo.InstallerUrl);
                req.UserAgent = Program.Common.UserAgent();
                Program.Common.AddRange(req, startPoint, endPoint);
                req.Credentials = CredentialCache.DefaultCredentials;

                webResponse = (HttpWebResponse)req.GetResponse();

                // HttpWebRequest.GetResponse normally throws a WebException for error statuses.
                // That exception is mapped by the catch block at the end of this method.
                if (webResponse.StatusCode == HttpStatusCode.NotFound)
                {
                    return DownloadResults.FileNotFound;
                }

                if (webResponse.StatusCode == HttpStatusCode.InternalServerError)
                {
                    return DownloadResults.Error500;
                }

                // Only a 206 reply is read, so a full-body reply is never appended to a partial
                // file; any other status returns ErrorRetrievingFile.
                if (webResponse.StatusCode == HttpStatusCode.PartialContent)
                {
                    streamResponse = webResponse.GetResponseStream();
                    // Append mode places the new bytes after what is already on disk.
                    // FileShare.Read lets the verify pass below open the file while it is still
                    // being written.
                    using (Stream streamLocal = this.streamLocal = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                    using (System.Security.Cryptography.MD5 md5Hash = DoMD5Checks ? System.Security.Cryptography.MD5.Create() : null)
                    {
                        int mergeOffset = 0;
                        int progress = 0;

                        streamResponse.ReadTimeout = 10000;
                        try
                        {
                            while ((progress = streamResponse.Read(data, 0, bufferSize)) > 0)
                            {
                                if (DoMD5Checks)
                                {
                                    //only write to disk once the MD5 check of the whole chunk has passed
                                    Buffer.BlockCopy(data, 0, bMerged, mergeOffset, progress);
                                    mergeOffset += progress;
                                }
                                else
                                {
                                    streamLocal.Write(data, 0, progress);
                                }

                                totalBytesFinished += progress;
                                currentProductBytesCompleted = currentProductBytesCompleted + progress;

                                // For example, 52,428,800 bytes done out of 104,857,600 gives 50.
                                currentProductProgressPercentage = Convert.ToInt32((currentProductBytesCompleted * 100d) / prod.InstallInfo.InstallerSize);

                                //nested loop - check to see if a cancellation has happened.
                                if (pauseNow)
                                {
                                    // A pause returns Incomplete without writing the bytes
                                    // buffered for the current chunk.
                                    data = null;
                                    bMerged = null;
                                    return DownloadResults.Incomplete;
                                }
                            }
                        }
                        catch (WebException wex)
                        {
                            ExceptionManager.SaveException(wex, "Hit " + streamResponse.ReadTimeout.ToString() + "ms timeout while downloading (or potentially other WebException)");

                            //rollback totalBytesFinished
                            totalBytesFinished -= mergeOffset;
                            // In legacy mode mergeOffset stays 0, so nothing is subtracted. The
                            // bytes already written remain in the file, and the legacy retry
                            // resumes from currBytes.
                            currentProductBytesCompleted = currentProductBytesCompleted - mergeOffset;

                            return DownloadResults.Timeout;
                        }

                        if (DoMD5Checks)
                        {
                            // The hash covers the whole chunk-sized buffer, so for a short final
                            // chunk the unused zero bytes are included.
                            byte[] hashBytes = md5Hash.ComputeHash(bMerged);
                            // GetMD5HashFromArray gives lower-case hex and Equals compares
                            // ordinally, so ChunkedMD5 entries must be lower-case hex.
                            if (GetMD5HashFromArray(hashBytes).Equals(prod.InstallInfo.ChunkedMD5[CurrentMD5CheckIndex]))
                            {
                                //write the verified chunk to disk
                                streamLocal.Write(bMerged, 0, mergeOffset);
                                // The writer is closed here so that the check below reads the
                                // chunk from the file rather than from unwritten buffers.
                                streamLocal.Close();

                                // Up to six passes. Each pass re-reads the chunk at its offset; on
                                // a mismatch it truncates the file back to that offset and appends
                                // the held chunk again. If the sixth pass still does not match,
                                // the method returns InvalidMD5FileSystem.
                                int retryCount = 5;
                                for (int i = 0; i <= retryCount; i++)
                                {
                                    //sanity check - this is the very last thing we do before success - confirm data integrity on disk
                                    byte[] readData = new byte[MD5CheckBufferSize];
                                    try
                                    {
                                        using (Stream readerLocal = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                                        {
                                            // The cast to long avoids int overflow: index 21 times
                                            // 104,857,600 is 2,202,009,600, which is above
                                            // int.MaxValue.
                                            long seekPos = ((long)CurrentMD5CheckIndex * MD5CheckBufferSize);

                                            readerLocal.Seek(seekPos, SeekOrigin.Begin);
                                            readerLocal.Read(readData, 0, MD5CheckBufferSize);
                                            byte[] readHashBytes = md5Hash.ComputeHash(readData);
                                            if (!GetMD5HashFromArray(readHashBytes).Equals(prod.InstallInfo.ChunkedMD5[CurrentMD5CheckIndex]))
                                            {
                                                //sanity check failed; attempt recovery of file by deleting that block, reseeking, and writing it again
                                                try
                                                {
                                                    readerLocal.SetLength(seekPos);

                                                    if (i == retryCount)
                                                    {
                                                        //rollback totalBytesFinished
                                                        totalBytesFinished -= mergeOffset;
                                                        currentProductBytesCompleted = currentProductBytesCompleted - mergeOffset;

                                                        return DownloadResults.InvalidMD5FileSystem;
                                                    }

                                                    readerLocal.Seek(0, SeekOrigin.End);
                                                    readerLocal.Write(bMerged, 0, mergeOffset);
                                                    readerLocal.Close();

                                                    continue;
                                                }
                                                catch (System.IO.IOException ex)
                                                {
                                                    ExceptionManager.SaveException(ex, "IOException while deleting file chunk, file name: " + prod.Name + ", seek position: " + seekPos);
                                                    readerLocal.Close();
                                                    // Deleting the file discards every earlier chunk of
                                                    // this product along with the failed one.
                                                    File.Delete(filePath);
                                                    if (i == retryCount)
                                                    {
                                                        return DownloadResults.IOException;
                                                    }
                                                    continue;
                                                }
                                                catch (Exception ex)
                                                {
                                                    ExceptionManager.SaveException(ex, "Other Exception while deleting file chunk, file name: " + prod.Name + ", seek position: " + seekPos);
                                                    readerLocal.Close();
                                                    File.Delete(filePath);
                                                    if (i == retryCount)
                                                    {
                                                        return DownloadResults.UnknownError;
                                                    }
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                //success
                                                break;
                                            }
                                        }
                                    }
                                    catch (System.IO.IOException ex)
                                    {
                                        //IO exceptions due to MD5 read sanity check - probably locked by another process
                                        bool exists = File.Exists(filePath);
                                        ExceptionManager.SaveException(ex, "File locked for MD5 check, filePath: " + filePath + " FileExists = " + exists.ToString());
                                        return DownloadResults.IOExceptionMD5Locked;
                                    }
                                }

                                // After a verified pass breaks out of the loop, control reaches
                                // the Success return below.
                                data = null;
                                bMerged = null;

                            }                            
                            else
                            {
                                //rollback totalBytesFinished
                                totalBytesFinished -= mergeOffset;
                                currentProductBytesCompleted = currentProductBytesCompleted - mergeOffset;

                                return DownloadResults.InvalidMD5;
                            }
                        }

                        return DownloadResults.Success;
                    }
                }

                // Reached for any status other than 206 that did not throw.
                return DownloadResults.ErrorRetrievingFile;
            }
            catch (WebException wex)
            {
                // 404 and 403 get their own results. For any other failure, a SocketException
                // inner exception maps to Timeout, which the caller retries, and everything else
                // maps to WebException.
                if (wex.Response != null)
                {
                    ExceptionManager.SaveException(wex, "WebException while downloading file: " + currentlyDownloadingProduct.Name + " at " + prod.InstallInfo.InstallerUrl);
                    HttpStatusCode status = ((HttpWebResponse)wex.Response).StatusCode;

                    if (status == HttpStatusCode.NotFound)
                    {
                        return DownloadResults.Error404;
                    }
                    else if (status == HttpStatusCode.Forbidden)
                    {
                        return DownloadResults.Error403;
                    }
                    else
                    {
                        if (wex.InnerException != null)
                        {
                            if (wex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                            {
                                //assumption - we're trying to get a file that has been rebuilt by Azure; and it hasn't been uploaded yet.
                                return DownloadResults.Timeout;
                            }
                            else
                            {
                                return DownloadResults.WebException;
                            }
                        }
                        else
                        {
                            return DownloadResults.WebException;
                        }
                    }
                }
                else
                {
                    ExceptionManager.SaveException(wex, "WebException - downloading file: " + currentlyDownloadingProduct.Name + " at " + prod.InstallInfo.InstallerUrl);
                    if (wex.InnerException != null)
                    {
                        if (wex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                        {
                            //assumption - we're trying to get a file that has been rebuilt by Azure; and it hasn't been uploaded yet.
                            return DownloadResults.Timeout;
                        }
                        else
                        {
                            return DownloadResults.WebException;
                        }
                    }
                    else
                    {
                        return DownloadResults.WebException;
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                bool exists = File.Exists(filePath);
                ExceptionManager.SaveException(ex, "IOException while downloading/reading file, " + filePath + ". FileExists = " + exists.ToString());
                return DownloadResults.IOException;
            }
            catch (System.Threading.ThreadAbortException)
            {
                //normal exception thrown during a hard cancel where we abort the thread due to connectivity issues
                return DownloadResults.Success;
            }
            catch (Exception ex)
            {
                ExceptionManager.SaveException(ex, "Exception while downloading/reading file. FileExists = " + File.Exists(filePath).ToString());
                return DownloadResults.UnknownError;
            }
            finally
            {
                // Runs on every return path, including the early returns inside the read and
                // verify loops.
                data = null;
                bMerged = null;

                if (webResponse != null)
                {
                    webResponse.Close();
                    webResponse.Dispose();
                }
                if (streamResponse != null)
                {
                    streamResponse.Close();
                    streamResponse.Dispose();
                }
                if (streamLocal != null)
                {
                    streamLocal.Close();
                    streamLocal.Dispose();
                }
                if (req != null)
                {
                    req.Abort();
                }

                if (webResponse != null)
                {
                    webResponse.Dispose();
                }
            }
        }

        /// <summary>
        /// Stops progress reports and tells the read loop to return Incomplete after its next
        /// buffer, which ends the run.
        /// </summary>
        public void Pause()
        {
            timer.Enabled = false;
            pauseNow = true;
        }

        /// <summary>
        /// Only clears the flag. A new StartDownloads call is needed, and it resumes from the temp
        /// file.
        /// </summary>
        public void UnPause()
        {
            pauseNow = false;
        }

        public bool IsPaused()
        {
            return pauseNow;
        }

        /// <summary>
        /// Closes whatever response and streams Download currently holds. It does not set pauseNow.
        /// </summary>
        public void KillDownloads()
        {
            if (webResponse != null)
            {
                webResponse.Close();
            }
            if (streamResponse != null)
            {
                streamResponse.Close();
            }
            if (streamLocal != null)
            {
                streamLocal.Close();
            }
        }

        /// <summary>
        /// Writes each byte as two lower-case hex digits, so the bytes 0x0A and 0xFF give "0aff"
        /// and a 16-byte MD5 hash gives 32 characters.
        /// </summary>
        protected string GetMD5HashFromArray(byte[] retVal)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
