/*
 * Downloads URL-type transfer items into a shared temp folder using four worker threads, and
 * rewrites each finished item so it points to the local file. HandleTransferItems gathers the URL
 * and shared-URL items into one list, resets the shared state, starts the workers and blocks until
 * the last worker signals. Workers take items one at a time through a shared index guarded by a
 * lock on the list. A failure raises a shared error flag that stops every worker from taking new
 * items. Files are first written under a ".url.Partial" name and renamed to ".url.Done" when
 * finished, so a later run can reuse finished files and resume partial ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using Downloader;
using SurveyToGo.Logic;

namespace SurveyToGo.Pocket.ExtraTools
{
    public class URLDownloader
    {
        /// <summary>
        /// Single shared instance; HandleTransferItems also locks on it.
        /// </summary>
        private static URLDownloader sInstance = new URLDownloader();

        public const int           kThreadCount = 4;
        private static string      sURLDownloadDir = Path.Combine(Path.GetTempPath(), "Downloads");

        /// <summary>
        /// File names are "&lt;ItemID&gt;_&lt;Version&gt;." plus one of these suffixes, so a new
        /// item version never reuses an older version's file.
        /// </summary>
        private const string kURLDownloadSuffixPartial = "url.Partial";
        private const string kURLDownloadSuffixDone = "url.Done";

        private ManualResetEvent   mResetEvent;
        private List<TransferItemInfo> mItems;
        private int                mCurrIdx;
        private bool               mErrorOccured;
        private int                mRunningThreadCount;

        private IOnServerSyncProgress mProgress;

        private long mDownloadedSize;

        /// <summary>
        /// Runs once per process, so the download folder exists before any path built from it is
        /// used.
        /// </summary>
        static URLDownloader()
        {
            if (!Directory.Exists(sURLDownloadDir))
            {
                Directory.CreateDirectory(sURLDownloadDir);
            }
        }

        public static URLDownloader Instance
        {
            get { return sInstance; }
        }

        private static string GetURLDownloadFilePath(TransferItemInfo inItem, bool inIsDone)
        {
            return Path.Combine(
                sURLDownloadDir,
                string.Format("{0}_{1}.{2}", inItem.ItemID, inItem.Version, inIsDone ? kURLDownloadSuffixDone : kURLDownloadSuffixPartial));
        }

        public bool HandleTransferItems(Dictionary<Guid, TransferItemInfo>[] inAttachmentTable, IOnServerSyncProgress inProgress, ref long refDownloadedSize)
        {
            // only one caller at a time (but maybe we will have multiple calls in the future,
            // e.g. on several surveys from different threads)
            lock (sInstance)
            {
                mErrorOccured = false;

                // Only these two transfer types are gathered; items in other tables are not
                // touched.
                int itemsCount = inAttachmentTable[(int)WebServices.Services.Clients.eTransferItemType.TransferURL].Count + inAttachmentTable[(int)WebServices.Services.Clients.eTransferItemType.TransferSharedURL].Count;

                if (inProgress != null)
                {
                    inProgress.SetFileDownloadCount(itemsCount);
                }

                mItems = new List<TransferItemInfo>(itemsCount);
                AddTransferItems(inAttachmentTable[(int)WebServices.Services.Clients.eTransferItemType.TransferURL]);
                AddTransferItems(inAttachmentTable[(int)WebServices.Services.Clients.eTransferItemType.TransferSharedURL]);

                mResetEvent = new ManualResetEvent(false);

                mErrorOccured = false;
                // Must equal the number of threads started below; the last thread to decrement
                // this count to zero releases the wait.
                mRunningThreadCount = kThreadCount;
                mCurrIdx = 0;
                mProgress = inProgress;
                // Seeded from the caller's running total, so the bytes downloaded in this call are
                // added on top of it.
                mDownloadedSize = refDownloadedSize;

                for (int i = 0; i < kThreadCount; i++)
                {
                    Thread thr = new Thread(new ParameterizedThreadStart(DoOnThread));
                    thr.Start(i);
                }

                // With no items, each worker finds the list empty and exits at once, and the
                // fourth one sets the event.
                mResetEvent.WaitOne();
                mResetEvent.Close();

                // The method returns false if any item failed, even if others finished.
                refDownloadedSize = mDownloadedSize;
                return (!mErrorOccured);
            }
        }

        private void DoOnThread(object inObj)
        {
            int threadIdx = (int)inObj;
            bool bRun = true;
            // The error flag is checked before each claim, so an error on one thread stops the
            // others after their current item.
            while (bRun && !mErrorOccured)
            {
                TransferItemInfo item = null;
                int itemIdx = 0;
                lock (mItems)
                {
                    // Claiming under the lock gives each item to exactly one thread; itemIdx is
                    // the item's position, passed on for progress reporting.
                    if (mCurrIdx < mItems.Count)
                    {
                        itemIdx = mCurrIdx;
                        item = mItems[mCurrIdx++];
                    }
                    else
                    {
                        bRun = false;
                    }
                }
                if (item != null)
                {
                    try
                    {
                        if (!HandleTransferItem(threadIdx, itemIdx, item))
                        {
                            bRun = false;
                            mErrorOccured = true;
                        }
                    }
                    catch
                    {
                        // An exception leaves bRun set, but the error flag set here ends the loop
                        // on the next check.
                        mErrorOccured = true;
                    }
                }
            }
            // Interlocked keeps the count correct when threads finish together.
            if (Interlocked.Decrement(ref mRunningThreadCount) <= 0)
            {
                mResetEvent.Set();
            }
        }

        private void AddTransferItems(Dictionary<Guid, TransferItemInfo> inAttachmentTable)
        {
            foreach (TransferItemInfo ti in inAttachmentTable.Values)
            {
                mItems.Add(ti);
            }
        }

        private bool HandleTransferItem(int inThreadIndex, int inItemIndex, TransferItemInfo inItem)
        {
            bool bSuccess = false;

            #region testing
            string urlFullPath = "N/A";
            string downloadError = "N/A";
            #endregion

            // Items that are not URLs count as done with nothing to download.
            if (inItem.IsURL)
            {
                string targetFilePath = GetURLDownloadFilePath(inItem, true);
                FileInfo fiURLDone = new FileInfo(targetFilePath);

                // A finished file from an earlier run is reused without downloading again and
                // without adding to the byte count.
                if (fiURLDone.Exists)
                {
                    bSuccess = FinalizeTransferItem(inItem, fiURLDone.FullName, false);
                }
                else
                {
                    string urlPath;

                    // The item's file holds the URL text itself, not the downloaded content.
                    if (TryReadAllFileText(inItem.FileName, out urlPath))
                    {
                        #region testing
                        urlFullPath = urlPath;
                        #endregion

                        targetFilePath = GetURLDownloadFilePath(inItem, false);

                        FileInfo fiURLPartial = new FileInfo(targetFilePath);
                        bool targetExists = fiURLPartial.Exists;
                        // The partial file's current length is subtracted later, so only new bytes
                        // are counted: a 400-byte partial file that ends at 1000 bytes adds 600.
                        long originalFileSize = targetExists ? fiURLPartial.Length : 0;

                        if (DownloadUtils.DownloadFile(inThreadIndex, inItemIndex, urlPath, targetFilePath, false, true, true, mProgress, out downloadError))
                        {
                            fiURLDone = new FileInfo(targetFilePath);
                            if (fiURLDone.Exists)
                            {
                                Interlocked.Add(ref mDownloadedSize, fiURLDone.Length - originalFileSize);
                                bSuccess = FinalizeTransferItem(inItem, fiURLDone.FullName, true);
                            }
                        }
                    }
                }
            }
            else
            {
                bSuccess = true;
            }

            // Reported for every item, whether it succeeded or failed.
            if (mProgress != null)
            {
                mProgress.SetFileDownloadEnd(inThreadIndex);
            }

            if (!bSuccess)
            {
                Logger.AddTrace("HandleTransferItem Failed  URL: {0}, Error: {1}"
                                , urlFullPath != null ? urlFullPath : "N/A"
                                , downloadError != null ? downloadError : "N/A");
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns false for an empty path, a missing file or any read error, never throwing.
        /// </summary>
        private static bool TryReadAllFileText(string inFilePath, out string outText)
        {
            bool bSuccess = false;
            outText = null;
            try
            {
                if (!string.IsNullOrEmpty(inFilePath) && File.Exists(inFilePath))
                {
                    outText = File.ReadAllText(inFilePath);
                    bSuccess = true;
                }
            }
            catch
            { }
            return bSuccess;
        }

        /// <summary>
        /// After this succeeds the item no longer counts as a URL and its FileName points to the
        /// finished file, which is how callers pick up the download.
        /// </summary>
        private static bool FinalizeTransferItem(TransferItemInfo inItem, string inFilePath, bool inSaveLength)
        {
            bool bSuccess = false;
            string urlDonePath = GetURLDownloadFilePath(inItem, true);

            try
            {
                // When called with the finished path itself, nothing is moved and only the item is
                // updated.
                if (urlDonePath != inFilePath)
                {
                    // If the finished file already exists, the move throws and the method returns
                    // false.
                    File.Move(inFilePath, urlDonePath);
                    if (inSaveLength)
                    {
                        inItem.FinalDownloadedSize = new FileInfo(urlDonePath).Length;
                    }

                    // proactive error catching
                    try
                    {
                        if (File.Exists(inFilePath)) File.Delete(inFilePath);
                    }
                    catch { }
                }

                inItem.IsURL = false;
                inItem.FileName = urlDonePath;

                bSuccess = true;
            }
            catch
            { }

            return bSuccess;
        }

    }
}
