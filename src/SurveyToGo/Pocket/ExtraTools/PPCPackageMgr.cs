/*
 * Synchronizes the device with the server. PollServerBlocks sends the versions of locally held
 * surveys, batches, attachments and server results, then receives a package DataSet and a count of
 * data blocks. It downloads those blocks one after another or on three worker threads that share
 * one BlockDownloadParams, and joins the block parts into one temp file per item. The files and
 * the DataSet then go to the manager classes, ExtractSurveysFromPackage and
 * ExtractServerSubjectFromPackage, and a whole attempt is repeated up to three times when a step
 * reports failure. Other members fetch an update cab, write it to the file-system root and start
 * an embedded updater on it through the Windows CE CreateProcess call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Storing;
using SurveyToGo.Storing.FileSystem;
using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo.Pocket.ExtraTools
{
    /// <summary>
    /// All members are static, so callers use the class without an instance; state for one sync
    /// lives in locals of PollServerBlocks and in a BlockDownloadParams object.
    /// </summary>
    public class PPCPackageMgr
    {
        #region Constants

        #region Public

        /// <summary>
        /// ExecuteUpdater puts this name under the root folder as the cab path it hands to the
        /// updater; StoreUpdateFile writes the same name at the root as its own literal.
        /// </summary>
        public const string kUpdateFileName = "STGUpdate.cab";
        /// <summary>
        /// Name of the manifest resource that ExecuteUpdater copies out to the root as
        /// kUpdaterFileName.
        /// </summary>
        public const string kUpdaterResourceName = "SurveyToGo.Pocket.ExtraTools.EXE.PPC_Update.exe";
        public const string kUpdaterFileName = "STG_Update.exe";

        #endregion

        #endregion

        #region Native Calls

        #region Windows CE

        /// <summary>
        /// Imported from the Windows CE core library; ExecuteUpdater passes zero for every pointer
        /// argument and false for handle inheritance.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Coredll.dll")]
        private static extern int CreateProcess(String pszImageName,
            String pszCmdLine,
            IntPtr psaProcess,
            IntPtr psaThread,
            Boolean fInheritHandles,
            Int32 fdwCreate,
            IntPtr pvEnvironment,
            IntPtr pszCurDir,
            IntPtr psiStartInfo,
            IntPtr pProcInfo);

        #endregion

        #endregion

        #region EventHandlers

        #endregion

        #region Public

        public static int GetPlatformInt()
        {
            return (int)GetPlatform();
        }

        /// <summary>
        /// Always reports the PC platform; GetPlatformInt sends this value to the server as an int.
        /// </summary>
        public static ServerClientEnums.eClientPlatform GetPlatform()
        {
            return ServerClientEnums.eClientPlatform.PC;
        }

        /// <summary>
        /// Returns true when a package was received and unpacked; other outcomes are thrown as
        /// exceptions. Temp files made for the block contents are deleted in the outer finally,
        /// whether the sync succeeds or fails.
        /// </summary>
        public static bool PollServerBlocks(Control inCallingControl, IOnServerSyncProgress inProgress)
        {
            string lVersion = Logic.Utils.VersionNoRevision;
            int lItemCount;
            DataSet lPackageDS = null;
            bool lReturn = true;
            List<string> lTempFiles = new List<string>();
            bool lDone = false;
            int lSubjectCount;
            // One dictionary per transfer item type, indexed by the type's integer value, so every
            // eTransferItemType value met in a part must be below 8; keys are item IDs and values
            // point to the temp file holding that item.
            var lFilesTable = new Dictionary<Guid, TransferItemInfo>[8];
            FileStream lCurrOutFile = null;
            long lExternalTotalDownloaded = 0;
            ItemRemovingInfo[] lItemsToRemove;

            try
            {
                for (var i = 0; i < 8; ++i)
                    lFilesTable[i] = new Dictionary<Guid, TransferItemInfo>();

                BlockDownloadParams lParams = new BlockDownloadParams(inProgress);
                bool lHasUrlOrAnswers = false;

                // Retries counts whole package attempts, not single block calls; GetBlock has its
                // own inner retry count.
                while (!lDone && lParams.Retries < 3)
                {
                    try
                    {
                        SubjectLogManager.AddLog(eSubjectLogAction.SyncSurveysStart, Guid.Empty, string.Empty, string.Empty, string.Format("Retry[{0}]", lParams.Retries));
                    }
                    catch { }

                    // Resets the per-attempt counters and reloads the three transfer flags from
                    // GenInfo; Retries and StartTime are kept, so logged elapsed time covers every
                    // attempt.
                    lParams.Init();

                    Logger.AddReleaseTrace("Starting get package, Retry[{0}], GetBlocksASync[{1}],  GetAttachmentsAsURL[{2}], GetSubjectAnswersAsURL[{3}]", lParams.Retries, lParams.refGetBlocksASync, lParams.refGetAttachmentsAsURL, lParams.refGetSubjectAnswersAsURL);
                    int lPlatformType = GetPlatformInt();
                    // The version list sent to the server holds stored surveys, task batches,
                    // current attachments and, when a surveyor ID is known, the server result
                    // versions read from the local results store.
                    var lSurveyVers = new List<ItemVerInfo>(GetSurveyVerInfos());
                    lSurveyVers.AddRange(TaskMgr.Manager.GetBatchInfos());
                    lSurveyVers.AddRange(AttachmentMgr.Manager.GetCurrentAttachmentInfo());
                    Guid lSurveyorID;
                    if (UILogic.Instance.GetSurveyorID(out lSurveyorID))
                        ResultsDAL.DAL.ReadServerResultsVersions(lSurveyorID, lSurveyVers);

                    // The three transfer flags are passed by ref and may come back changed by the
                    // server, so every later step reads them from lParams rather than from
                    // GenInfo.
                    lPackageDS = WebServices.Clients.Service.GetSurveyorPackageByVerBlocks(lSurveyVers.ToArray(), ref lVersion, lParams.Retries, lPlatformType, ref lParams.refGetAttachmentsAsURL, true, GenInfo.BreakServerSubjectsToFiles, ref lParams.refGetSubjectAnswersAsURL, ref lParams.refGetBlocksASync, out lItemsToRemove, out lParams.Cookie, out lParams.BlockCount, out lItemCount);
                    lHasUrlOrAnswers = lParams.refGetAttachmentsAsURL || lParams.refGetSubjectAnswersAsURL;
                    if (inProgress != null)
                        inProgress.SetBlockCount(lParams.BlockCount, lHasUrlOrAnswers);

                    if (lPackageDS != null)
                    {
                        Logger.AddReleaseTrace("Got package, Block Count[{0}], Item Count[{1}], Ticket[{2}], GetBlocksASync[{3}],  GetAttachmentsAsURL[{4}], GetSubjectAnswersAsURL[{5}]", lParams.BlockCount, lItemCount, lParams.Cookie, lParams.refGetBlocksASync, lParams.refGetAttachmentsAsURL, lParams.refGetSubjectAnswersAsURL);
                        try
                        {
                            // One slot per block; each download writes only its own index, so the
                            // parts keep server order whatever order the threads finish in.
                            lParams.ioBlocks = new TransferBlock[lParams.BlockCount];
                            // Items the server lists for removal are removed before anything new
                            // is written, so an item that is both removed and resent ends with the
                            // new copy.
                            RemoveSurveyItems(lItemsToRemove);
                            AttachmentMgr.Manager.RemoveFiles(lItemsToRemove);
                            lSubjectCount = 0;
                            // Files and table entries left by an earlier failed attempt are
                            // dropped so the new attempt starts empty.
                            DeleteFileList(lTempFiles);
                            lTempFiles.Clear();
                            for (var i = 0; i < 8; ++i)
                                lFilesTable[i].Clear();

                            if (lParams.BlockCount > 0)
                            {
                                
                                // Parallel download is used only when the server allows it and
                                // there are at least two blocks; otherwise blocks are fetched in
                                // order on this thread.
                                if (lParams.refGetBlocksASync && lParams.BlockCount > 1)
                                {
                                    lParams.ResetEvent = new System.Threading.ManualResetEvent(false);
                                    // Exactly three threads are started, matching the
                                    // RunningThreadCount of 3 that Init sets; the last thread to
                                    // finish signals the event.
                                    for (int i = 0; i < 3; ++i)
                                        new System.Threading.Thread(GetBlockRunnable).Start(new System.Net20.Tuple20<int, BlockDownloadParams>(i, lParams));
                                    // Blocks this thread until every worker has finished,
                                    // successful or not; a failed block shows up later as
                                    // DownloadedBlockCount below BlockCount.
                                    lParams.ResetEvent.WaitOne();
                                }
                                else
                                {
                                    // A "no unit" answer for any block stops the loop without
                                    // asking for the remaining blocks.
                                    bool lNoUnit = false;
                                    for (int i = 0; !lNoUnit && i < lParams.BlockCount; ++i )
                                        GetBlock(lParams, 0, i, out lNoUnit);
                                }
                            }

                            // Files are assembled only when every block arrived; otherwise
                            // lSubjectCount stays 0 and the item count check below fails, leading
                            // to another attempt.
                            if (lParams.BlockCount == lParams.DownloadedBlockCount)
                            {
                                Guid lCurrGuid = Guid.Empty;
                                // Parts of one item are expected to follow each other across
                                // blocks; a new ItemID closes the current file and opens the next.
                                // For blocks [A,A] and [A,B] this yields one file for A from three
                                // parts and one for B from one part.
                                foreach (TransferBlock l in lParams.ioBlocks)
                                {
                                    foreach (TransferItemPart p in l.Parts)
                                    {
                                        // Counts every part read, including parts of skipped
                                        // duplicates; the total is compared with the server's item
                                        // count.
                                        ++lSubjectCount;
                                        if (p.ItemID != lCurrGuid)
                                        {
                                            if (lCurrOutFile != null)
                                            {
                                                lCurrOutFile.Close();
                                                lCurrOutFile = null;
                                            }

                                            // When an ID already has a file for its type, the part
                                            // is skipped without updating lCurrGuid, so the
                                            // following parts of the same run are skipped as well.
                                            if (lFilesTable[(int)p.Type].ContainsKey(p.ItemID))
                                                continue;

                                            lCurrGuid = p.ItemID;
                                            var lTempFileName = GenInfo.GetTempFilePath();
                                            lFilesTable[(int)p.Type].Add(lCurrGuid, new TransferItemInfo(lCurrGuid, lTempFileName, p.Version, p.Type));
                                            lCurrOutFile = File.Create(lTempFileName);
                                            lTempFiles.Add(lTempFileName);
                                        }
                                        lCurrOutFile.Write(p.PartData, 0, p.PartData.Length);
                                    }
                                }

                                // Closes the file of the last item, which no later ID change would
                                // close.
                                if (lCurrOutFile != null)
                                {
                                    lCurrOutFile.Close();
                                    lCurrOutFile = null;
                                }
                            }
                            else
                            {
                                Logger.AddTrace("PollServerBlocks Failed incorrect block count. Expected[{0}], Got[{1}]", lParams.BlockCount, lParams.DownloadedBlockCount);
                            }

                            if (lItemCount == lSubjectCount)
                            {
                                string lError = null;

                                // Fetches items the server sent as URLs instead of inline data;
                                // lExternalTotalDownloaded is passed by ref so its size adds up
                                // over attempts.
                                lDone = URLDownloader.Instance.HandleTransferItems(lFilesTable, inProgress, ref lExternalTotalDownloaded);
                                if (lDone)
                                {
                                    // Tells the server the sync finished only when URLs or async
                                    // blocks were used; the returned error text is not checked
                                    // here.
                                    if (lHasUrlOrAnswers || lParams.refGetBlocksASync)
                                    {
                                        lError = null;
                                        WebServices.Clients.Service.UpdateSurveyorsSyncCompleted(lParams.Cookie, out lError);
                                    }

                                    // Managers are updated from the package before the survey and
                                    // subject steps, and these updates are not undone if a later
                                    // step fails and the attempt repeats.
                                    LoginMgr.Manager.Update(lPackageDS);
                                    LocationPropsMgr.Manager.Update(lPackageDS);
                                    AssigningMgr.Manager.Update(lPackageDS);
                                    BucketMgr.Manager.UpdateBucketsFromServerDS(lPackageDS, Guid.Empty);
                                    TaskMgr.Manager.Update(lPackageDS, lItemsToRemove);
                                    ProfileDataMgr.Manager.Update(lPackageDS);
                                    PCClientPropsMgr.Manager.Update(lPackageDS);
                                    WebInstancePropsMgr.Manager.Update(lPackageDS);
                                    lDone = false; // we don't break the loop yet!
                                    // Each step runs only if the one before it succeeded; only
                                    // when all succeed is lDone set, otherwise the loop starts
                                    // another attempt.
                                    if (!AttachmentMgr.Manager.Update(lPackageDS, lFilesTable))
                                        Logger.AddTrace("PollServerBlocks Failed AttachmentMgr.Update", new object[0]);
                                    else if (!ExtractSurveysFromPackage(lPackageDS, lFilesTable[(int)eTransferItemType.SurveyItem]))
                                        Logger.AddTrace("PollServerBlocks Failed ExtractSurveysFromPackage: {0}", string.Empty);
                                    else if (!AttachmentMgr.Manager.HandleFiles(lFilesTable[(int)eTransferItemType.DirectAttachment]))
                                        Logger.AddTrace("PollServerBlocks Failed AttachmentMgr.Manager.HandleFiles. Type[{0}], Error[{1}]", eTransferItemType.DirectAttachment, lError ?? string.Empty);
                                    else if (!AttachmentMgr.Manager.HandleFiles(lFilesTable[(int)eTransferItemType.QuestionAttachmentItem]))
                                        Logger.AddTrace("PollServerBlocks Failed AttachmentMgr.Manager.HandleFiles. Type[{0}], Error[{1}]", eTransferItemType.QuestionAttachmentItem, lError ?? string.Empty);
                                    else if (!ExtractServerSubjectFromPackage(lPackageDS, lItemsToRemove, lFilesTable))
                                        Logger.AddTrace("PollServerBlocks Failed ExtractServerSubjectFromPackage: {0}", string.Empty);
                                    else
                                    {
                                        Logger.AddTrace(string.Format("PollServerBlocks Succeeded. STG Downloaded[{0}], External Downloaded[{1}], Elapsed Time[{2}]", Logic.Utils.GetFileSizeString(lParams.TotalDownloaded), Logic.Utils.GetFileSizeString(lExternalTotalDownloaded), DateTime.Now - lParams.StartTime));
                                        lDone = true;
                                    }
                                }
                                else
                                {
                                    Logger.AddTrace("PollServerBlocks Failed AttachmentMgr.Manager.HandleTransferItems", new object[0]);
                                }
                            }
                            else
                            {
                                Logger.AddTrace("PollServerBlocks Failed incorrect item count. Expected[{0}], Read[{1}]", lItemCount, lSubjectCount);
                            }
                        }
                        catch (Exception lEx)
                        {
                            // Exceptions are logged and rethrown, so they end the whole sync
                            // instead of starting another attempt.
                            Logger.AddTrace("PollServerBlocks in Exception: {0}", lEx.ToString()); throw;
                        }
                        finally
                        {
                            if (lCurrOutFile != null)
                            {
                                lCurrOutFile.Close();
                                lCurrOutFile = null;
                            }
                        }
                    }
                    else
                    {
                        // A null package ends the loop at once; the check after the loop then
                        // turns it into an exception.
                        Logger.AddTrace(string.Format("PollServerBlocks got a null package: error[{0}]", WebServices.Clients.Service.AuthInfoHeaderValue.ErrorMessage));
                        lDone = true;
                    }

                    // Counted after the attempt so the end log entry shows how many attempts have
                    // run.
                    ++lParams.Retries;
                    try
                    {
                        SubjectLogManager.AddLog(eSubjectLogAction.SyncSurveysEnd, Guid.Empty, string.Empty, string.Empty, string.Format("Done[{0}], Package[{1}], BlockCount[{2}], ItemCount[{3}], Retry[{4}]", lDone, lPackageDS != null, lParams.BlockCount, lItemCount, lParams.Retries));
                    }
                    catch { }
                }

                if (lPackageDS == null)
                    throw new Exception(string.Format("Could not retrieve package from server: error[{0}]", WebServices.Clients.Service.AuthInfoHeaderValue.ErrorMessage));

                // Reached when all three attempts ended without every unpacking step succeeding.
                if (!lDone)
                    throw new Exception("could not unpack package");
            }
            catch (Exception lEx)
            {
                Logger.AddTrace("PollServerBlocks [GetSurveyorPackageByVerBlocks] out Exception: {0}", lEx.ToString()); throw;
            }
            finally
            {
                DeleteFileList(lTempFiles);
            }
            if (lPackageDS == null)
                if (lVersion == string.Empty)
                    lReturn = false;
                else
                    switch (WebServices.Clients.AuthInfoHeader.LoginError)
                    {
                        case eLoginError.ERROR_INVALID_PASSWORD:
                        case eLoginError.ERROR_INVALID_EMAIL:
                        case eLoginError.ERROR_PASSWORD_LOCKOUT:
                            throw new WebServices.LoginFailedException(WebServices.Clients.AuthInfoHeader.ErrorMessage, WebServices.Clients.AuthInfoHeader.LoginError);
                        default:
                            throw new Exception(string.Format("Error while retrieving package from server! error[{0}]", WebServices.Clients.Service.AuthInfoHeaderValue.ErrorMessage));
                    }
            return lReturn;
        }


        /// <summary>
        /// Shared state of one download attempt, read and written by the worker threads; counters
        /// changed by several threads are updated only through Interlocked.
        /// </summary>
        private class BlockDownloadParams
        {
            /// <summary>
            /// Starts at -1 so the first Interlocked.Increment hands out block 0; each increment
            /// claims the next unassigned block.
            /// </summary>
            public int CurrIdx = -1;
            public long TotalDownloaded = 0;
            public int DownloadedBlockCount = 0;
            /// <summary>
            /// Decremented by each finishing worker; the one that brings it to zero sets
            /// ResetEvent.
            /// </summary>
            public int RunningThreadCount = 3;
            public int BlockCount;
            /// <summary>
            /// Indexed by block number and allocated by PollServerBlocks once BlockCount is known.
            /// </summary>
            public TransferBlock[] ioBlocks = null;
            public IOnServerSyncProgress Progress;
            public int Retries;
            public DateTime StartTime;
            public string Cookie = null;
            /// <summary>
            /// These three start from GenInfo and are overwritten by the server's answer through
            /// ref parameters.
            /// </summary>
            public bool refGetAttachmentsAsURL;
            public bool refGetSubjectAnswersAsURL;
            public bool refGetBlocksASync;
            public System.Threading.ManualResetEvent ResetEvent;
            
            /// <summary>
            /// Retries and StartTime are set only here, so they span all attempts; everything else
            /// is reset by Init.
            /// </summary>
            public BlockDownloadParams(IOnServerSyncProgress inProgress)
            {
                Progress = inProgress;
                Retries = 0;
                StartTime = DateTime.Now;
            }

            public void Init()
            {
                TotalDownloaded = 0;
                DownloadedBlockCount = 0;
                CurrIdx = -1;
                RunningThreadCount = 3;
                ioBlocks = null;
                Cookie = null;
                refGetAttachmentsAsURL = GenInfo.GetAttachmentsAsURL;
                refGetSubjectAnswersAsURL = GenInfo.GetSubjectAnswersAsURL;
                refGetBlocksASync = GenInfo.GetBlocksASync;
            }
        }

        /// <summary>
        /// Worker body: takes blocks by atomically bumping CurrIdx until the index passes
        /// BlockCount or the server answers "no unit". With three workers and 5 blocks, indexes 0
        /// to 4 are each taken exactly once, and every worker ends after drawing an index of 5 or
        /// more.
        /// </summary>
        public static void GetBlockRunnable(object inVals)
        {
            var lTuple = inVals as System.Net20.Tuple20<int, BlockDownloadParams>;
            var lParams = lTuple.Item2;
            
            try
            {
                // Increment returns the new value, so a worker never gets an index another worker
                // already holds.
                int lIdx = System.Threading.Interlocked.Increment(ref lParams.CurrIdx);
                bool lNoUnit = false;
                while (lIdx < lParams.BlockCount && !lNoUnit)
                {
                    GetBlock(lParams, lTuple.Item1, lIdx, out lNoUnit);
                    lIdx = System.Threading.Interlocked.Increment(ref lParams.CurrIdx);
                }
            }
            catch (Exception lEx)
            {
                // An exception stops only this worker; other workers go on taking blocks and the
                // missing block leaves the downloaded count short.
                Logger.AddExceptionTrace(string.Format("Thread[{0}] GetBlockRunnable", lTuple.Item1), lEx);
            }
            finally
            {
                // Runs in finally so the waiting caller is released even when a worker fails.
                if (System.Threading.Interlocked.Decrement(ref lParams.RunningThreadCount) <= 0)
                    lParams.ResetEvent.Set();
            }
        }


        /// <summary>
        /// Fetches one block with retries and stores it in its slot. Returns true on success; false
        /// with outNoUnit set when the server had no unit; throws after the last retry fails.
        /// </summary>
        private static bool GetBlock(BlockDownloadParams inParams, int inThreadIndex, int inIndex, out bool outNoUnit)
        {
            bool lReturn = false;
            TransferBlock lBlock = null;
            outNoUnit = false;

            // Stops at the first block received or at a "no unit" answer, with at most
            // GenInfo.NumOfRetries calls.
            for (var i = 0; lBlock == null && !outNoUnit && i < GenInfo.NumOfRetries; ++i)
            {
                // Waits GenInfo.WaitBetweenCalls seconds before each retry, never before the first
                // call.
                if (i != 0)
                    System.Threading.Thread.Sleep(GenInfo.WaitBetweenCalls * 1000);

                try
                {
                    Logger.AddReleaseTrace("Thread[{3}] Getting Block[{0}/{1}], Retry[{2}]", inIndex + 1, inParams.BlockCount, i, inThreadIndex);
                    lBlock = WebServices.Clients.Service.GetBlock(inParams.Cookie, inIndex, inParams.refGetAttachmentsAsURL, inParams.refGetSubjectAnswersAsURL, inParams.refGetBlocksASync, out outNoUnit);
                    // A null block without the no-unit flag counts as an error, so it goes through
                    // the same retry path as a thrown call.
                    if (lBlock == null && !outNoUnit)
                        throw new Exception("Block is NULL!");
                }
                catch (Exception lErr)
                {
                    Logger.AddExceptionTrace(string.Format("Thread[{4}] PollServerBlocks::While getting block [{0}/{1}]], Unit [{2}], Retry[{3}]", inIndex + 1, inParams.BlockCount, inParams.Cookie, i, inThreadIndex), lErr);
                    // Only the error on the final try is rethrown, wrapped with the block number;
                    // earlier ones are logged and retried.
                    if (i == GenInfo.NumOfRetries - 1)
                        throw new Exception(string.Format("Thread[{3}] Could not get Block[{0}/{1}], Unit[{2}]", inIndex + 1, inParams.BlockCount, inParams.Cookie, inThreadIndex), lErr);
                }
            }

            if (lBlock != null)
            {
                inParams.ioBlocks[inIndex] = lBlock;
                // Each thread writes a different slot, but the counters are shared, hence the
                // interlocked updates.
                System.Threading.Interlocked.Increment(ref inParams.DownloadedBlockCount);
                System.Threading.Interlocked.Add(ref inParams.TotalDownloaded, lBlock.Size);
                if (inParams.Progress != null)
                    inParams.Progress.SetBlockDone();
                Logger.AddReleaseTrace("Thread[{4}] Got Block[{0}/{1}], Downloaded[{2}], Elapsed Time[{3}]", inIndex + 1, inParams.BlockCount, Logic.Utils.GetFileSizeString(inParams.TotalDownloaded), DateTime.Now - inParams.StartTime, inThreadIndex);
                lReturn = true;
            }
            else if (outNoUnit)
            {
                // Logged as a warning; no block is stored and the caller stops asking for further
                // blocks.
                Logger.AddEntry(eLogEntry.PPC0018W, inParams.Retries, inParams.Cookie, inIndex + 1, inParams.BlockCount);
            }
            else
            {
                Logger.AddEntry(eLogEntry.PPC0019E, inParams.Retries, inParams.Cookie, inIndex + 1, inParams.BlockCount);
            }

            return lReturn;
        }

        /// <summary>
        /// Builds a tab-indented text dump of a block and each of its parts for tracing; a missing
        /// Parts array counts as zero parts.
        /// </summary>
        private static string GetBlockInfo(TransferBlock inBlock)
        {
            StringBuilder lSb = new StringBuilder();
            lSb.AppendFormat("\tTransferBlock: Size[{0}], idx[{1}], Count[{2}], Parts[{3}]\r\n", inBlock.Size, inBlock.Idx, inBlock.Count, inBlock.Parts != null ? inBlock.Parts.Length : 0);
            if (inBlock.Parts != null)
                foreach (TransferItemPart p in inBlock.Parts)
                    lSb.AppendFormat("\t\t TransferItemPart: Type[{4}], PartIdx[{1}], ItemPartCount[{2}], DataLength[{3}], Version[{5}] ItemID[{0}]\r\n", p.ItemID, p.PartIdx, p.ItemPartCount, p.PartData.Length, p.Type, p.Version);

            return lSb.ToString();
        }

        /// <summary>
        /// Imports subjects the server returned, either from XML temp files or from the package's
        /// Subjects table, with the XML files taking precedence. Returns false only when an XML
        /// file failed to load; the remaining files are still processed.
        /// </summary>
        static private bool ExtractServerSubjectFromPackage(DataSet inPackageDS, ItemRemovingInfo[] inRemovingInfos, Dictionary<Guid, TransferItemInfo>[] inFilesTable)
        {
            var lSubjectsToDelete = new List<int>();
            var lServerIDs = new List<int>();
            var lSurveyorID = UILogic.Instance.Surveyor != null ? UILogic.Instance.Surveyor.ID : Guid.Empty;
            Subjects lSubjects = null;
            bool lLoadFailed = false;

            // Subjects the server lists for removal are added to the same delete list as the
            // incoming ones.
            foreach (ItemRemovingInfo it in inRemovingInfos)
                if (it.Type == eItemType.SubjectItem)
                    lSubjectsToDelete.Add(it.ItemIDInt);

            var lXmlDocsDic = inFilesTable[(int)eTransferItemType.ServerSubjectAnswerAsFile];
            if (lXmlDocsDic != null && lXmlDocsDic.Count > 0)
            {
                lSubjects = new Subjects();
                foreach (var xmlInfo in lXmlDocsDic.Values)
                    if (xmlInfo != null)
                    {
                        using (var lTextReader = new System.Xml.XmlTextReader(xmlInfo.FileName))
                        {
                            try
                            {
                                // The callback rewrites each subject as it is read, before the
                                // loaded set is handed to AddServerResults.
                                lSubjects.LoadFromNestedXmlReader(lTextReader, true, true, delegate(SurveyObject inSubject)
                                {
                                    HandleSubject(inSubject, lSubjectsToDelete, lServerIDs, lSurveyorID);
                                    return true;
                                });
                            }
                            catch (Exception ex) { Logger.AddTrace("ExtractServerSubjectFromPackage error loading subjects, Error[{0}]", ex); lLoadFailed = true; }
                        }
                        // Each XML file is deleted right after it is read, whether loading
                        // succeeded or not.
                        File.Delete(xmlInfo.FileName);
                    }
            }
            else if (inPackageDS.Tables.Contains("Subjects"))
            {
                // The ServerID column is added when missing because HandleSubject writes it on
                // every row.
                if (!inPackageDS.Tables["Subjects"].Columns.Contains("ServerID"))
                    inPackageDS.Tables["Subjects"].Columns.Add("ServerID", typeof(int));

                foreach (DataRow lDataRow in inPackageDS.Tables["Subjects"].Rows)
                    HandleSubject(lDataRow, lSubjectsToDelete, lServerIDs, lSurveyorID);
            }

            // Deletes local copies of both removed and incoming server subjects, so the import
            // below replaces existing results instead of duplicating them.
            ResultsDAL.DAL.DeleteServerResults(lSubjectsToDelete.ToArray());
            if (inPackageDS.Tables.Contains("Subjects") || lSubjects != null)
                ResultsDAL.DAL.AddServerResults(inPackageDS, lSubjects, inFilesTable);

            // we may be in the middle of a bunch of subjects, fix the parentIDs after importing the subjects
            if (lServerIDs.Count > 0)
                FixParentIDs(lServerIDs.ToArray());

            return !lLoadFailed;
        }

        /// <summary>
        /// Marks one incoming subject, a Subject object or a Subjects DataRow, as returned from the
        /// server for this surveyor and clears its completed state. Its ID goes to the delete list
        /// and to the list whose parent IDs are fixed after import.
        /// </summary>
        private static void HandleSubject(object inSubject, List<int> ioSubjectsToDelete, List<int> ioServerIDs, Guid inSurveyorID)
        {
            int lID;
            if (inSubject is SurveyToGo.Logic.Subject)
            {
                var lSubject = inSubject as SurveyToGo.Logic.Subject;
                lID = lSubject.ID;

                lSubject.SetSurveyorID(inSurveyorID);
                // The earlier completed state is kept in FirstTimeOpenedAfterReturnedWasCompleted
                // before Completed is cleared.
                lSubject.FirstTimeOpenedAfterReturnedWasCompleted = lSubject.Completed;
                lSubject.Completed = false;
                lSubject.FirstTimeOpenedAfterReturned = true;
                lSubject.IsReturned = true;
                lSubject.IsDirty = false;
                lSubject.ServerID = lID;
            }
            else
            {
                DataRow lRow = inSubject as DataRow;
                // The row branch writes flag bits straight into the integer columns;
                // Convert.ToInt64 is used for Flags2 while Flags is cast to int.
                lID = (int)lRow["SubjectID"];
                // if it's marked as completed mark it as restored from local, clear it here and it will be set later in the reswaler for server results
                if (lRow["Completed"] is bool && (bool)lRow["Completed"])
                    lRow["Flags2"] = Convert.ToInt64(lRow["Flags2"]) | (long)SurveyToGo.Logic.eSubjectFlags2.FirstTimeOpenedAfterReturnedWasCompleted;

                lRow["SurveyorID"] = inSurveyorID;
                lRow["Completed"] = false;
                // Sets IsReturned and clears FirstTimeOpenedAfterReturned in Flags; other bits are
                // kept.
                lRow["Flags"] = ((int)lRow["Flags"] | (int)SurveyToGo.Logic.eSubjectFlags.IsReturned) & ~((int)SurveyToGo.Logic.eSubjectFlags.FirstTimeOpenedAfterReturned);
                lRow["Flags2"] = Convert.ToInt64(lRow["Flags2"]) | (long)SurveyToGo.Logic.eSubjectFlags2.IsDirty;
                lRow["ServerID"] = lID;
            }
            ioSubjectsToDelete.Add(lID);
            ioServerIDs.Add(lID);
        }

        /// <summary>
        /// Gets a server ID to local subject ID mapping and updates child subjects' parent IDs with
        /// it. Keys and Values of a Dictionary enumerate in matching order, so the two arrays stay
        /// paired index by index. Returns false when the lookup fails; the caller ignores the
        /// result.
        /// </summary>
        private static bool FixParentIDs(int[] inServerIDs)
        {
            bool lRet = false;
            Dictionary<int, int> lHash;
            if (ResultsDAL.DAL.SelSubjectIDServerID(inServerIDs, out lHash))
            {
                var lTmpServerIDs = new List<int>(lHash.Keys);
                var lTmpSubjectIDs = new List<int>(lHash.Values);
                ResultsDAL.DAL.UpdateChildSubjectsParentID(lTmpSubjectIDs.ToArray(), lTmpServerIDs.ToArray());
                lRet = true;
            }
            return lRet;
        }

        /// <summary>
        /// Best-effort cleanup: a file that cannot be deleted is skipped and the rest are still
        /// tried.
        /// </summary>
        static void DeleteFileList(List<string> inList)
        {
            try
            {
                foreach (string fileName in inList)
                {
                    try
                    {
                        if (File.Exists(fileName))
                            File.Delete(fileName);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Public entry with no block file table, so only surveys carried inside the DataSet are
        /// extracted.
        /// </summary>
        public static bool ExtractSurveysFromPackage(DataSet inPackageDS)
        {
            return ExtractSurveysFromPackage(inPackageDS, null);
        }

        /// <summary>
        /// Writes surveys from three sources: the package's survey tables, raw bytes in SurveyFiles
        /// rows, and temp files built from blocks. For each, any stored survey with the same ID is
        /// deleted before the new one is created. An InvalidProgramException marks the result as
        /// failed but does not stop the other surveys.
        /// </summary>
        static private bool ExtractSurveysFromPackage(DataSet inPackageDS, Dictionary<Guid, TransferItemInfo> inSurveyTable)
        {
            var lFolder = UILogic.Instance.GetStoreFolder();
            var lSurveys = new Surveys();
            lSurveys.LoadFromDataSet(inPackageDS, true);
            bool lSurveysAdded = false;
            bool lHasErrors = false;
            if (lSurveys.Count > 0)
            {
                lSurveysAdded = true;
                foreach (SurveyToGo.Logic.Survey lSurvey in lSurveys)
                {
                    // The new FSStoreSurvey is constructed against the store folder; the local
                    // variable is not used afterwards.
                    FSStoreSurvey lFileSystem = lFolder.GetSurveyByID(lSurvey.ID) as FSStoreSurvey;
                    if (lFileSystem != null)
                        lFileSystem.Delete(true);
                    lFileSystem = new FSStoreSurvey(lSurvey, lFolder);
                }
            }
            // Both the table and at least one row are required before the index is marked for
            // update.
            if (inPackageDS.Tables.Contains(eSurveyDataNames.SurveyFiles.ToString()))
                if (inPackageDS.Tables[eSurveyDataNames.SurveyFiles.ToString()].Rows.Count > 0)
                {
                    lSurveysAdded = true;
                    foreach (DataRow lRow in inPackageDS.Tables[eSurveyDataNames.SurveyFiles.ToString()].Rows)
                    {
                        Guid lID = (Guid)lRow[eSurveyDataNames.SurveyID.ToString()];
                        var lFileSystem = lFolder.GetSurveyByID(lID) as FSStoreSurvey;
                        if (lFileSystem != null)
                            lFileSystem.Delete(true);
                        var lData = (byte[])lRow[eSurveyDataNames.SurveyData.ToString()];
                        try
                        {
                            lFileSystem = new FSStoreSurvey(lID, lData, lFolder);
                        }
                        catch (InvalidProgramException ex)
                        {
                            Logger.AddExceptionTrace("invalid program exception (extract surveys)", ex);
                            lHasErrors = true;
                        }
                    }
                }
            if (inSurveyTable != null)
                if (inSurveyTable.Count > 0)
                {
                    lSurveysAdded = true;
                    foreach (var lGuid in inSurveyTable.Keys)
                    {
                        var lFileSystem = lFolder.GetSurveyByID(lGuid) as FSStoreSurvey;
                        if (lFileSystem != null)
                            lFileSystem.Delete(true);
                        var lFileName = inSurveyTable[lGuid].ToString();
                        try
                        {
                            lFileSystem = new FSStoreSurvey(lGuid, lFileName, lFolder);
                        }
                        catch (InvalidProgramException)
                        {
                            lHasErrors = true;
                        }
                    }
                }

            // The folder index is rebuilt once, after all surveys are written, and only if any
            // source had surveys.
            if (lSurveysAdded)
                lFolder.UpdateIndex();

            return !lHasErrors;
        }

        /// <summary>
        /// Deletes stored surveys for the survey-type entries in the list; other item types are
        /// ignored here. Errors are logged and not thrown, so the sync continues.
        /// </summary>
        public static void RemoveSurveyItems(ItemRemovingInfo[] inItemsToRemove)
        {
            try
            {
                bool lSurveysChanged = false;
                var lFolder = UILogic.Instance.GetStoreFolder();
                if (inItemsToRemove != null)
                    if (inItemsToRemove.Length != 0)
                    {
                        // Set for any non-empty list, so the index is rebuilt even when no survey
                        // matched.
                        lSurveysChanged = true;
                        foreach (ItemRemovingInfo it in inItemsToRemove)
                        {
                            if (it.Type == eItemType.SurveyItem)
                            {
                                var lSurvey = lFolder.GetSurveyByID(it.ItemID);
                                if (lSurvey != null)
                                {
                                    lSurveysChanged = true;
                                    lSurvey.Delete(true);
                                }
                            }
                        }
                    }
                if (lSurveysChanged)
                    lFolder.UpdateIndex();
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("RemoveSurveyItems", ex);
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public static bool CheckForUpdates()
        {
            return false;
        }


        /// <summary>
        /// Downloads the update cab for this version type and platform and saves it at the root; a
        /// null answer is turned into a login exception for password, e-mail or lockout errors and
        /// a generic exception otherwise.
        /// </summary>
        public static void GetVerUpdate()
        {
            byte[] lResultByteArray = WebServices.Clients.Service.GetPPCcabNoComp(GenInfo.STGVersionType, PPCPackageMgr.GetPlatformInt());
            if (lResultByteArray != null)
            {
                StoreUpdateFile(lResultByteArray);
            }
            else
                switch (WebServices.Clients.AuthInfoHeader.LoginError)
                {
                    case eLoginError.ERROR_INVALID_PASSWORD:
                    case eLoginError.ERROR_INVALID_EMAIL:
                    case eLoginError.ERROR_PASSWORD_LOCKOUT:
                        throw new WebServices.LoginFailedException(WebServices.Clients.AuthInfoHeader.ErrorMessage, WebServices.Clients.AuthInfoHeader.LoginError);
                    default:
                        throw new Exception("Error while retrieving update from server!");
                }
        }

        /// <summary>
        /// Any old file is deleted first because FileMode.CreateNew would throw if it still
        /// existed.
        /// </summary>
        public static void StoreUpdateFile(byte[] inByteArray)
        {
            string lpPathName = "\\STGUpdate.cab";
            if (File.Exists(lpPathName))
                File.Delete(lpPathName);
            FileStream fileStreamOut = new FileStream(lpPathName, FileMode.CreateNew);
            BinaryWriter lBinWriter = new BinaryWriter(fileStreamOut);
            lBinWriter.Write(inByteArray, 0, inByteArray.Length);
            lBinWriter.Close();
            fileStreamOut.Close();
        }

        /// <summary>
        /// Copies the embedded updater to the root in 4096-byte chunks and starts it with an
        /// '@'-separated command line.
        /// </summary>
        public static void ExecuteUpdater(string inAppDir, string inAppExe, string inAppInstallName)
        {
            string lUpdaterFN = "\\" + kUpdaterFileName;
            FileStream lOutFile = new FileStream(lUpdaterFN, FileMode.Create);
            System.IO.Stream lInStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(kUpdaterResourceName);
            Byte[] lBuffer = new Byte[4096];
            Int32 lBytesRead;
            string lTarget = "\\" + kUpdateFileName;
            // Fields in order: cab path, -1, application exe, install name, application folder.
            string lCL = string.Format("{0}@{1}@{2}@{3}@{4}", lTarget, -1, inAppExe, inAppInstallName, inAppDir);
            lBytesRead = lInStream.Read(lBuffer, 0, 4096);
            while (lBytesRead != 0)
            {
                lOutFile.Write(lBuffer, 0, lBytesRead);
                lBytesRead = lInStream.Read(lBuffer, 0, 4096);
            }
            lInStream.Close();
            lOutFile.Close();
            // The updater is started after both streams are closed, so its executable is fully
            // written when it runs.
            CreateProcess(lUpdaterFN, lCL, IntPtr.Zero, IntPtr.Zero, false, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Removes the copied updater and its ".log" file; any error is ignored.
        /// </summary>
        public static void DeleteUpdater()
        {
            try
            {
                string lpPathName = "\\" + kUpdaterFileName;
                if (File.Exists(lpPathName))
                    File.Delete(lpPathName);
                lpPathName = "\\" + kUpdaterFileName + ".log";
                if (File.Exists(lpPathName))
                    File.Delete(lpPathName);
            }
            catch
            {
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Builds one SurveyItem version entry for each survey in the store, in store order; an
        /// empty store gives an empty array.
        /// </summary>
        protected static ItemVerInfo[] GetSurveyVerInfos()
        {
            ISurveyStoreSurvey[] lSurveys = UILogic.Instance.StoreSurveys;
            ItemVerInfo[] lSurveyInfos = new ItemVerInfo[lSurveys.Length];
            
            int i = 0;
            foreach (ISurveyStoreSurvey survey in lSurveys)
            {
                lSurveyInfos[i] = new ItemVerInfo();
                lSurveyInfos[i].ItemID = survey.ID;
                lSurveyInfos[i].Version = survey.Version;
                lSurveyInfos[i].Type = eItemType.SurveyItem;
                i++;
            }
            return lSurveyInfos;
        }

        #endregion

        #region Properties

        #endregion
    }
}
