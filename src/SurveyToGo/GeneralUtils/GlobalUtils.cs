/*
 * Batcher sorts an array and hands it out in consecutive blocks, and Threader is a base class for
 * a pool of worker threads that drain a shared queue. A Batcher is used by calling Init, then
 * looping on HasMoreBlocks and GetNextBlockIDs; Reset rewinds to the first block. For a Threader,
 * AddRange fills the queue and starts the workers on its first non-empty call, and each worker
 * passes items to the abstract ThreadAction. WaitForComplete then marks the input as finished,
 * blocks until the last worker signals, and rethrows any stored failure. VersionCompare compares
 * dotted numeric version strings part by part, from major down to revision.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.GeneralUtils
{
    public class Batcher<T>
    {
        /// <summary>
        /// Holds the sorted input, the current block size and the index of the next item to hand
        /// out.
        /// </summary>
        T[] mItems;
        int mRequestBlockSize;
        int mCounter;

        const int kMinItems = 30;
        const int kMaxItems = 55;
        /// <summary>
        /// Example: 40 items with a requested size of 100 gives 40 &gt; 30, so the size becomes 1 +
        /// 40/2 = 21. With 20 items the size stays 100 and is then capped to 55, and
        /// GetNextBlockIDs clips it to 20.
        /// </summary>
        public void Init(T[] inItems, int inRequestBlockSize)
        {
            mItems = inItems;
            // Array.Sort runs in place on the caller's array, so the caller sees the new order.
            if (mItems != null) { Array.Sort(mItems); }
            mRequestBlockSize = inRequestBlockSize;
            if (mItems != null && mRequestBlockSize > mItems.Length)
            {
                if (mItems.Length > kMinItems)
                {
                    mRequestBlockSize = 1 + mItems.Length / 2;
                    if (mRequestBlockSize < 2) { mRequestBlockSize = 2; }
                }
            }
            // The 55 cap applies even when there are no items.
            mRequestBlockSize = Math.Min(mRequestBlockSize, kMaxItems);
            mCounter = 0;
        }
        public void Reset() { mCounter = 0; }
        public int BatchSize { get { return mRequestBlockSize; } }
        /// <summary>
        /// Example: with 100 items and 30 already handed out, the size becomes min(70, 55) = 55;
        /// with 80 handed out it becomes 20.
        /// </summary>
        public void MaxOutBlockSize()
        {
            if (mItems != null)
            {
                int remaining = mItems.Length - mCounter;
                mRequestBlockSize = Math.Min(remaining, kMaxItems);
            }
        }
        public T[] Items { get { return mItems; } }
        /// <summary>
        /// Returns -1, not 0, when Init was given no array.
        /// </summary>
        public int Count { get { if (mItems == null) { return -1; } return mItems.Length; } }
        public bool HasMoreBlocks { get { return mCounter < mItems.Length; } }
        public T[] GetNextBlockIDs(out bool outIsFirst, out bool outIsLast)
        {
            // The last block is clipped to what remains: with 50 items, counter 42 and size 21,
            // count is 8.
            int count = (mCounter + mRequestBlockSize > mItems.Length) ? (mItems.Length - mCounter) : mRequestBlockSize;
            T[] ret = new T[count];
            Array.Copy(mItems, mCounter, ret, 0, count);
            // The flags are computed around the counter update, so a single block covering every
            // item reports both first and last.
            outIsFirst = mCounter == 0;
            mCounter += count;
            outIsLast = mCounter >= mItems.Length;
            return ret;
        }
        /// <summary>
        /// Get number of items already handed out in blocks.
        /// </summary>
        /// <remarks>WARNING: This is done without locking so it expects serial call.
        /// Typical use: Hasmore is true and a GetNextBlockIDs call follows.</remarks>
        public int GetCurrentCount() { return mCounter; }
    }

    public abstract class Threader<S, T>
    {
        /// <summary>
        /// The queue is also the lock object, and it guards every dequeue and the downloaded count.
        /// </summary>
        Queue<T> mToDownload = new Queue<T>();
        /// <summary>
        /// A value of -1 means the workers have not been started. AddRange starts threads only at
        /// -1, so after a run ends at 0, later calls only enqueue until Reset restores -1.
        /// </summary>
        int mRunningThreadCount = -1;
        bool mNoMore;
        bool mErrorOccured = false;
        string mError;
        public bool Cancel = false;
        int mThreadCount = -1;

        public EventHandler ThreadsFinished;

        /// <summary>
        /// By default the pool starts 27 threads.
        /// </summary>
        public Threader(int inThreadCount = 27) { mThreadCount = inThreadCount; }
        public abstract void ThreadAction(S inThreadLoad, T inItem, int inThreadIndex);

        public bool ErrorOccured { get { return mErrorOccured; } }

        private ManualResetEvent mResetEvent = null;

        /// <summary>
        /// TotalCount is whatever the caller passed to AddRange, not the queue length.
        /// </summary>
        public int TotalCount { get { return mTotalCount; } }
        /// <summary>
        /// This counts items taken off the queue, not items processed successfully.
        /// </summary>
        public int DownloadedCount { get { return mDownloadedCount; } }

        /// <summary>
        /// Does not touch mResetEvent or mThreadCount.
        /// </summary>
        public void Reset()
        {
            mToDownload.Clear();
            mNoMore = false;
            mError = null;
            mErrorOccured = false;
            Cancel = false;
            mRunningThreadCount = -1;
            mTotalCount = 0;
            mDownloadedCount = 0;
        }

        /// <summary>
        /// DoneAdding comes first, so workers exit once the queue is empty instead of polling
        /// forever.
        /// </summary>
        public void WaitForComplete()
        {
            DoneAdding();
            // If no threads were ever started, the event is null and the call returns at once
            // without checking for errors.
            if (mResetEvent != null)
            {
                mResetEvent.WaitOne();
                mResetEvent.Close(); mResetEvent = null;
                // mError is the text that ThreadFailed reported for the failing item.
                if (mErrorOccured) { throw new Exception("Error occurred while downloading: " + mError); }
            }
        }

        int mDownloadedCount;
        int mTotalCount;

        /// <summary>
        /// Every call replaces mTotalCount and appends inLinks under the queue lock, before any
        /// thread is started.
        /// </summary>
        public void AddRange(int inTotalCount, ICollection<T> inLinks, bool inSetSTA = false)
        {
            lock (mToDownload)
            {
                mTotalCount = inTotalCount;
                foreach (T link in inLinks)
                {
                    mToDownload.Enqueue(link);
                }
            }
            if (mRunningThreadCount == -1 && inLinks != null && inLinks.Count > 0)
            {
                mResetEvent = new ManualResetEvent(false);
                // Each thread receives its index as the start argument, and DoOnThread passes it
                // to ThreadAction.
                int threadCount = mRunningThreadCount = mThreadCount;
                Trace.WriteLine(GetType().Name + " starting threads count: " + threadCount);
                for (int i = 0; i < threadCount; i++)
                {
                    System.Threading.Thread t = new Thread(DoOnThread);
                    t.Name = GetType().Name + "_" + i;
                    if (inSetSTA)
                    {
                        // The apartment state must be set before Start, so it is applied here per
                        // thread.
                        t.SetApartmentState(System.Threading.ApartmentState.STA);
                    }
                    t.Start(i);
                }
            }
        }

        /// <summary>
        /// Called once on each worker before its loop. The result is passed to every ThreadAction
        /// on that thread and then to ThreadFinished.
        /// </summary>
        public virtual S ThreadInitialized() { return default(S); }
        public virtual void ThreadFinished(S inThreadLoad) { }
        /// <summary>
        /// Called only after the third failed attempt on an item; outError becomes the message
        /// thrown by WaitForComplete.
        /// </summary>
        public virtual void ThreadFailed(T inItem, int inThreadIndex, Exception inException, out string outError)
        {
            outError = null;
        }
        /// <summary>
        /// Runs inside the queue lock, so it must not block other workers for long.
        /// </summary>
        public virtual void ThreadDequeue(T inItem) { }

        private void DoOnThread(object obj)
        {
            int myThreadIndex = (int)obj;
            bool keepRunning = true;
            S threadLoad = ThreadInitialized();
            try
            {
                // The loop ends on Cancel, after an error on any worker, or when the queue is
                // empty after DoneAdding.
                while (keepRunning && !mErrorOccured)
                {
                    if (Cancel) { break; }
                    T key = default(T);
                    bool haveKey = false;
                    lock (mToDownload)
                    {
                        if (mToDownload.Count > 0)
                        {
                            key = mToDownload.Dequeue();
                            haveKey = true;
                            mDownloadedCount++;
                            ThreadDequeue(key);
                        }
                        else if (mNoMore)
                        {
                            // The loop ends only when the queue is empty after DoneAdding was
                            // called.
                            keepRunning = false;
                        }
                    }
                    // A null item is treated like an empty queue. Only an item actually taken from
                    // the queue is processed, so value types do not run on default(T).
                    if (haveKey && key != null && keepRunning)
                    {
                        // Each item gets up to three attempts, with one-second pauses between
                        // them.
                        try
                        {
                            ThreadAction(threadLoad, key, myThreadIndex);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                Thread.Sleep(1000);                                
                                ThreadAction(threadLoad, key, myThreadIndex);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    Thread.Sleep(1000);                                    
                                    ThreadAction(threadLoad, key, myThreadIndex);
                                }
                                catch (Exception e)
                                {
                                    ThreadFailed(key, myThreadIndex, e, out mError);
                                    // This shared flag stops every worker at its next loop check,
                                    // so the remaining queued items are left unprocessed.
                                    mErrorOccured = true;
                                }
                            }
                        }
                    }
                    else if (keepRunning)
                    {
                        // The queue is empty but more input may still be added, so the worker
                        // polls every 100 ms.
                        Thread.Sleep(100);
                    }
                }
            }
            catch { }
            // ThreadFinished and the count-down below still run when an exception, for example
            // from ThreadDequeue, ended the loop early.
            try { ThreadFinished(threadLoad); }
            catch { }
            // Only the worker that brings the count to zero sets the event and raises
            // ThreadsFinished, and it does so on its own thread.
            int remainingThreads = Interlocked.Decrement(ref mRunningThreadCount);
            if (remainingThreads <= 0)
            {
                Trace.WriteLine(GetType().Name + " exited all threads");
                mResetEvent.Set();
                if (ThreadsFinished != null) { ThreadsFinished(this, EventArgs.Empty); }
            }
        }

        public void DoneAdding() { mNoMore = true; }

        /// <summary>
        /// Reads false both before the start (-1) and after every worker has exited (0).
        /// </summary>
        public bool Running { get { return mRunningThreadCount > 0; } }

        public void Dispose() { Dispose(false); }

        /// <summary>
        /// The base version only suppresses finalization.
        /// </summary>
        public virtual void Dispose(bool inSuccess) { GC.SuppressFinalize(this); }
    }

    /// <summary>
    /// Very simple version compare that is used in many variations.
    /// </summary>
    public class VersionCompare
    {
        /// <summary>
        /// The ordering lets callers test a result with &gt;= Revision to mean "newer in some
        /// part".
        /// </summary>
        public enum eVersionCheck
        {
            None = 0,
            Revision = 1,
            Build = 2,
            Minor = 3,
            Major = 4
        }

        /// <summary>
        /// Checks whether the new version is newer than or equal to the current one. Only known numbers
        /// should appear in version, for instance 3.5.99.0 not 3.5.beta or such
        /// </summary>
        /// <param name="inNew">Strings containing new version</param>
        /// <param name="inCurr">Current versoin</param>
        /// <returns>true if the new version is not empty and is newer than or equal to the current one</returns>
        public static bool IsNewerOrEqual(string inNew, string inCurr)
        {
            // Identical strings make CheckVersions return None, so the string equality check is
            // what accepts the equal case.
            return (!string.IsNullOrEmpty(inNew) && (CheckVersions(inNew, inCurr) >= eVersionCheck.Revision || inNew == inCurr));
        }

        public static bool IsNewerThanVersion(string inNew, string inCurr)
        {
            return (!string.IsNullOrEmpty(inNew) && (CheckVersions(inNew, inCurr) >= eVersionCheck.Revision));
        }

        public static bool HasMinorOrMajorChange(string inNew, string inCurr)
        {
            // Example: "2.1.0" against "2.0.9" yields Minor, so the result is true; a change in
            // build or revision alone gives false.
            return (CheckVersions(inNew, inCurr) >= eVersionCheck.Minor);
        }
        /// <summary>
        /// Parts are compared from major down. A negative difference at any level stops the cascade
        /// with None: for "3.4.9" against "3.5.0", the major difference is 0 and the minor is -1,
        /// so the result is None.
        /// </summary>
        public static eVersionCheck CheckVersions(string inNew, string inCurr)
        {
            eVersionCheck ret = eVersionCheck.None;
            try
            {
                // Identical strings skip parsing entirely and return None.
                if (inNew != inCurr)
                {
                    string[] n = inNew.Split('.');
                    string[] c = inCurr.Split('.');
                    int diff;
                    if ((diff = CompareItem(n, c, 0)) > 0)
                    { ret = eVersionCheck.Major; }
                    else if (diff >= 0)
                    {
                        if ((diff = CompareItem(n, c, 1)) > 0)
                        { ret = eVersionCheck.Minor; }
                        else if (diff >= 0)
                        {
                            if ((diff = CompareItem(n, c, 2)) > 0)
                            { ret = eVersionCheck.Build; }
                            else if (diff >= 0)
                            {
                                if ((diff = CompareItem(n, c, 3)) > 0)
                                { ret = eVersionCheck.Revision; }
                            }
                        }
                    }
                }
            }
            catch { }
            // Any exception, such as a non-numeric part or a null string, is swallowed and yields
            // None.
            return ret;
        }

        private static int CompareItem(string[] inNew, string[] inCurr, int inIdx)
        {
            int res = 0;
            // A part missing from either side counts as equal, so "3.5" against "3.5.1" gives
            // None.
            if (inNew.Length > inIdx && inCurr.Length > inIdx)
            {
                int n = int.Parse(inNew[inIdx]);
                int c = int.Parse(inCurr[inIdx]);
                res = n - c;
            }
            return res;
        }
    }
}
