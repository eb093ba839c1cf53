/*
 * Turns sync and download callbacks into two abstract reports: a primary count out of a total, and
 * per-thread secondary progress with text. SetBlockCount must run first, because it resets the
 * counters and allocates the per-thread size arrays that the download methods index into. When
 * URLs are present, the primary scale is 100: finished blocks fill the first 50 steps and finished
 * files fill the rest. Otherwise blocks are counted directly. Downloader callbacks from
 * IDLProgress are forwarded to the same methods, and their outcome is kept in Success and Error.
 */
using System;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic;
using SurveyToGo.ExecuteEngines;
using Downloader;

namespace SurveyToGo.Pocket
{
    public abstract class OnServerSyncProgressBase : IOnServerSyncProgress, IDLProgress
    {
        private float mBlockFactor = 1;
        private float mFileFactor = 1;
        /// <summary>
        /// Half of the 100-step scale used when URLs exist: blocks map onto 0–50 and completed
        /// files onto 50–100.
        /// </summary>
        private const int kFileParts = 50;

        private int mTotalFileDownloadProgress = kFileParts;
        private long[] mCurrFileTotalSize = null;
        private int mCompletedFileCount = 0;
        private int mTotalFilesCount = 0;
        private string[] mCurrFileTotalSizeString = null;
        private int mBlockCount = 0;

        private bool mSuccess = false;
        private string mError = null;
        private int mCurrBlock = 0;


        #region IOnServerSyncProgress Members

        public abstract void ReportPrimary(int inCount, int inTotal);
        public abstract void ReportSecondary(int inPrimaryCount, int inIndex, int inSecondaryCount, string inText);

        public virtual void SetBlockCount(int inBlockCount, bool inHasURLS)
        {
            mCurrBlock = 0;
            mCompletedFileCount = 0;
            mTotalFilesCount = 0;
            // Both arrays are indexed by downloader thread index, so thread indices must be 0 to
            // 3.
            mCurrFileTotalSize = new long[4];
            mCurrFileTotalSizeString = new string[4];
            mTotalFileDownloadProgress = kFileParts;

            if (inHasURLS)
            {
                // Example: with 10 blocks the factor is 5, so after 3 blocks the primary report is
                // 15 of 100.
                mBlockFactor = ((float)kFileParts) / inBlockCount;
                mBlockCount = 100;
                ReportPrimary(0, 100);   
            }
            else
            {
                mBlockFactor = 1;
                mBlockCount = inBlockCount;
                ReportPrimary(0, inBlockCount);
            }
        }

        public void SetBlockDone()
        {
            // Pre-increment, so the first call already reports one finished block.
            ReportPrimary((int)(++mCurrBlock * mBlockFactor), mBlockCount);
        }

        public void SetFileDownloadCount(int inTotalCount)
        {
            // Example: 25 files give a factor of 2, so each finished file adds 2 steps and the
            // last one reaches 100.
            mFileFactor = ((float)kFileParts) / inTotalCount;
            mTotalFilesCount = inTotalCount;
            mCompletedFileCount = 0;
        }

        public void SetFileDownloadStart(int inIndex, long inFileSize)
        {
            mCurrFileTotalSizeString[inIndex] = Logic.Utils.GetFileSizeString(inFileSize);
            mCurrFileTotalSize[inIndex] = inFileSize;
        }

        public void SetFileDownloadEnd(int inIndex)
        {
            // Downloader threads can finish at the same time, so the counter increment and the
            // derived progress must not interleave.
            lock (this)
            {
                mTotalFileDownloadProgress = (int)(++mCompletedFileCount * mFileFactor) + kFileParts;

                // Only once fewer files remain than downloader threads does this send -1 with
                // empty text for the finishing thread's slot.
                if ((mTotalFilesCount - mCompletedFileCount) < ExtraTools.URLDownloader.kThreadCount)
                {
                    ReportSecondary(mTotalFileDownloadProgress, inIndex, -1, string.Empty);
                }
            }

        }

        public void SetFileDownloadProgress(int inIndex, int inAttachmentIndex, long inCurr)
        {
            // Fraction of the current file; for example, 512 of 2048 bytes gives 0.25, reported as
            // 25. The attachment number is shown 1-based.
            float lFactor = ((float)inCurr / mCurrFileTotalSize[inIndex]);
            ReportSecondary(mTotalFileDownloadProgress, inIndex,  (int)(lFactor * 100), string.Format("Attachment [{0}/{1}] {2:F2}% [{3}/{4}] ", inAttachmentIndex + 1, mTotalFilesCount, lFactor * 100, Logic.Utils.GetFileSizeString(inCurr), mCurrFileTotalSizeString[inIndex]));
        }

        public void Initialize(int inThreadIndex, int inItemIndex)
        {
            ReportSecondary(mTotalFileDownloadProgress, inThreadIndex, 0, string.Format("Attachment [{0}/{1}] Initializing", inItemIndex + 1, mTotalFilesCount));
        }

        public void SetFileDownloadDone()
        {
            // Thread slot 0 gets 100 and the finalizing text. The loop below starts at 1 and sends
            // -1 with empty text to every other thread slot.
            ReportSecondary((int)(mTotalFileDownloadProgress + mFileFactor), 0, 100, "Finalizing Download Process");

            for (int lIndex = 1; lIndex < ExtraTools.URLDownloader.kThreadCount; lIndex++)
            {
                ReportSecondary((int)(mTotalFileDownloadProgress + mFileFactor), lIndex, -1, string.Empty);
            }
        }

        #endregion

        #region IDLProgress Members

        /// <summary>
        /// Always false, so the downloader is never asked to cancel from here.
        /// </summary>
        public bool Cancel
        {
            get { return false; }
        }

        public void Start(String inName, int inThreadIndex, long inMax)
        {
            SetFileDownloadStart(inThreadIndex, inMax);
        }

        public void SetProgress(int inThreadIndex, int inItemIndex, long inCurr)
        {
            SetFileDownloadProgress(inThreadIndex, inItemIndex, inCurr);
        }
        /// <summary>
        /// Success and failure overwrite one shared flag, so whichever item reports last decides
        /// Success.
        /// </summary>
        public void FinishSuccess(double inSizeMB, int inThreadIndex, int inItemIndex)
        {
            mSuccess = true;
        }

        public void FinishError(String inError, int inThreadIndex, int inItemIndex)
        {
            mSuccess = false;
            mError = inError;
        }

        public bool Success
        {
            get
            {
                return mSuccess;
            }
            set
            {
                mSuccess = value;
            }
        }

        public String Error
        {
            get
            {
                return mError;
            }
            set
            {
                mError = value;
            }
        }

        /// <summary>
        /// The upgrade, message and log callbacks are deliberately empty; these events are ignored.
        /// </summary>
        public void UpgradStarted()
        {
        }

        public void UpgradReady()
        {
        }

        public void UpgradeFailed(String inReason)
        {

        }

        public void Message(String inText)
        {

        }

        public void Log(String inText)
        {
        
        }

        #endregion
    }
}
