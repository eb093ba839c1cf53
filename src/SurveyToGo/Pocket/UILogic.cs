/*
 * Acts as the central coordinator for the device client, created once through Instance. It holds
 * the logged-in surveyor, the survey store folder, the running survey engine (PocketSurvey) and a
 * per-survey cache of quota managers, which are either bucket-based or a snapshot polled from the
 * server. Thread-pool timers upload results, upload misc data and refresh surveys while the
 * connection manager reports Connected. A mutex-guarded trio of flags decides whether a background
 * sync may start while survey screens are open. The question-form methods run interviews modally
 * in loops that handle fast switch, restart and cancel, then save or delete the subject and update
 * its multimedia, buckets, tasks and counters. Init must run before sync or survey work, and Kill
 * undoes its event subscriptions and timers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;

using Microsoft.Win32;

using SurveyToGo.Logic;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Resources;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.QuestionsGUI;
using SurveyToGo.Storing;
using SurveyToGo.Storing.FileSystem;
using SurveyToGo.UserLogic.Interfaces;

using SurveyToGo.Pocket.Forms;

using SurveyToGo.ControlLib.Pocket;

using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace SurveyToGo.Pocket
{
    public class UILogic
    {
        /// <summary>
        /// Payload of SyncStateChanged: Silent copies the caller's inSilent flag, and Text carries
        /// an upload error message or an exception's full text, or is empty when there is nothing
        /// to report.
        /// </summary>
        public class SyncStateChangedArgs : EventArgs
        {
            public UILogic.eSyncState State;
            public bool Silent;
            public string Text;
        }

        /// <summary>
        /// Survey ID to quota manager cache, built lazily by GetQuotaMgr; Init and Kill first
        /// release the local managers' event subscriptions and then drop the whole dictionary.
        /// </summary>
        private Dictionary<Guid, IExternalQuotaMgr> mExternalQuotaMgr;

        #region enums

        /// <summary>
        /// Produced only by Translate from a modal DialogResult; Default covers OK and any result
        /// not mapped explicitly, and the question-form loops treat it as a normal finish that
        /// keeps the subject.
        /// </summary>
        private enum eQuestionFormFinishStatus
        {
            UserCanceled,
            CodeCanceled,
            Default,
            FastSwitch,
            Restart,
        }

        /// <summary>
        /// Keys passed to ResMgr.GetString for option-form texts.
        /// </summary>
        public enum eResStringOptionsForm
        {
            OptionsForm_v2_10Min,
            OptionsForm_v2_1Min,
            OptionsForm_v2_2Min,
            OptionsForm_v2_30Min,
            OptionsForm_v2_360Min,
            OptionsForm_v2_5Min,
            OptionsForm_v2_60Min,
            OptionsForm_v2_720Min
        }

        /// <summary>
        /// Keys passed to ResMgr.GetString for the login screen; login failures shown by
        /// LoginToServer use a separate error enum instead.
        /// </summary>
        public enum eResStringsLogin
        {
            lbl_LoginForm_LoginPhase1,
            lbl_LoginForm_LoginPhase2,
            lbl_LoginForm_LoginPhase3,
            lbl_LoginForm_LoginPhase4,
            msg_err_LoginForm_DBError,
            msg_err_LoginForm_IncompVer,
            ques_LoginForm_OnLineCredentials,
            msg_ttl_LoginForm_LoginFailed
        }

        /// <summary>
        /// Keys passed to ResMgr.GetString for main-form messages, used here for the sync-busy
        /// message and the backup results.
        /// </summary>
        public enum eResStringsMainForm
        {
            msg_err_MainForm_NoQuestions,
            lbl_MainForm_SurveyNameErr,
            lbl_MainForm_ResultsCount,
            lbl_MainForm_ResultsCountFiltered,
            lbl_MainForm_ResultsCountCompleted,
            lbl_MainForm_ResultsCountPartial,
            msg_err_MainForm_Synchronizing,
            msg_MainForm_ResultsUploaded,
            ques_MainForm_ClearSurveyResults,
            msg_err_MainForm_ClearSurveyResults,
            ques_MainForm_UploadSurveyResults,
            ques_MainForm_MarkAsComlpeted,
            msg_MainForm_ResultsBeingUploaded,
            ques_MainForm_RemoveResult,
            msg_err_MainForm_RemoveResult,
            msg_MainForm_ResultBeingUploaded,
            msg_MainForm_BackupSucceeded,
            msg_err_MainForm_BackupFailed,
            msg_err_MainForm_BackupFailed_SD,
            msg_err_MainForm_QuotaFull,
            ques_TaskMainForm_MarkAsComlpeted,
            msg_err_MainForm_ConcurrentLimit
        }

        /// <summary>
        /// Keys passed to ResMgr.GetString for survey selection and sync messages, used here for
        /// upload success, invalid survey and wrong version texts.
        /// </summary>
        public enum eResStringsSelectSurvey
        {
            lbl_SelectSurveyForm_ToContinue,
            lbl_SelectSurveyForm_LoadingList,
            ques_SelectSurveyForm_ContinuePersisted,
            msg_err_SelectSurveyForm_WrongVersion,
            lbl_SelectSurveyForm_LoadingSurvey,
            ques_SelectSurveyForm_RetrievePackage,
            ques_SelectSurveyForm_CheckVersion,
            ques_SelectSurveyForm_UploadResults,
            msg_SelectSurveyForm_UploadResultsSuccess,
            ques_SelectSurveyForm_ClearResultsBeforeSync,
            msg_SelectSurveyForm_SyncSurveysSuccess,
            lbl_SelectSurveyForm_CheckingForUpdates,
            ques_SelectSurveyForm_UpdateVersion,
            msg_SelectSurveyForm_SyncVersionSuccess,
            msg_SelectSurveyForm_SyncVersionNoNeed,
            msg_err_SelectSurveyForm_ConnectionErr,
            msg_err_SelectSurveyForm_LoadFailed,
            msg_err_SelectSurveyForm_InvalidSurvey
        }

        /// <summary>
        /// States published through SyncStateChanged; each sync raises a Start state and then one
        /// End state describing the outcome, with results and surveys using separate groups.
        /// </summary>
        public enum eSyncState
        {
            StartSyncResults,
            EndSyncResultsGood,
            EndSyncResultsBad,
            StartSyncSurveys,
            EndSyncSurveysGood,
            EndSyncSurveysBadVersion,
            EndSyncSurveysBad,
            EndSyncSurveysBadNoLogin,
            EndSyncSurveysVeryBad,
            StartSyncVer,
            EndSyncVerNoUpdate,
            EndSyncVerUpdateNotDone,
            EndSyncVerUpdating,
            EndSyncVerException,
            EndSyncVerUpdateBadNoLogin,
        }

        /// <summary>
        /// Keys passed to ResMgr.GetString for texts owned by this class, including the built-in
        /// fallbacks for the submit, cancel and filter prompts.
        /// </summary>
        public enum eUILogicString
        {
            uilogic_archive_empty,
            uilogic_archive_ContentsFmt,
            PromptOnSubmitText,
            PromptOnCancelText,
            PromptOnFilterText,
            AlertDeviceNotConnected
        }

        #endregion

        #region quota implementations

        /// <summary>
        /// Answers quota queries from buckets held by BucketMgr plus the interviews counted on the
        /// device, so counts include results that have not been uploaded yet. It subscribes to
        /// BucketMgr's reload event in its constructor, so Release must be called before dropping
        /// it or the manager keeps it alive and keeps calling it.
        /// </summary>
        private class LocalQuotaMgrImpl : IExternalQuotaMgr
        {
            /// <summary>
            /// inSubjectID names a subject to leave out of device counts; GetQuotaMgr passes -1.
            /// User ID and instance ID are captured once here, so a later change of login is not
            /// reflected in this instance.
            /// </summary>
            public LocalQuotaMgrImpl(Guid inSurveyID, int inSubjectID, Survey inSurvey)
            {
                mSurveyID = inSurveyID;
                mSubjectID = inSubjectID;
                mSurvey = inSurvey;
                LoadBuckets();
                BucketMgr.Manager.BucketsReloaded += new EventHandler(Manager_BucketsReloaded);
                mUserID = LoginMgr.UserID;
                mInstanceID = AssigningMgr.Manager.GetInstanceIdBySurveyId(inSurveyID);
            }

            /// <summary>
            /// Rebuilds both arrays whenever BucketMgr reloads its buckets, so a server refresh
            /// triggered from anywhere is picked up by every live local manager.
            /// </summary>
            void Manager_BucketsReloaded(object sender, EventArgs e)
            {
                LoadBuckets();
            }

            /// <summary>
            /// Removal works with a new delegate because delegate equality compares target and
            /// method, so this matches the handler added in the constructor.
            /// </summary>
            public void Release()
            {
                BucketMgr.Manager.BucketsReloaded -= new EventHandler(Manager_BucketsReloaded);
            }

            private Guid mSurveyID;
            private Bucket[] mBuckets;
            private QuotaInfoImpl[] mQuotaInfo;

            /// <summary>
            /// DateTime.MinValue means no successful Reload yet; MinutesAfterLastUpdate then
            /// reports -1.
            /// </summary>
            private DateTime mLastUpdate = DateTime.MinValue;
            private int mSubjectID;
            private Survey mSurvey;
            private decimal mInstanceID;
            private string mUserID;


            /// <summary>
            /// Builds the quota list from the survey's declared bucket names when a survey is
            /// known, so quotas that have no downloaded bucket are still listed; otherwise from the
            /// buckets themselves. When both are null, mQuotaInfo keeps whatever it held before
            /// (null on first load).
            /// </summary>
            private void LoadBuckets()
            {
                mBuckets = BucketMgr.Manager.GetSurveyBuckets(mSurvey);
                if (mSurvey != null)
                {
                    // Size comes from BucketNames.Count and every name is written in order, so
                    // index i matches the enumeration order of the survey's bucket names.
                    mQuotaInfo = new QuotaInfoImpl[mSurvey.BucketNames.Count];
                    int i = 0;
                    foreach (IBucketNameRO bucketName in mSurvey.BucketNames)
                    {
                        BucketName bucket = (BucketName)bucketName;
                        mQuotaInfo[i++] = new QuotaInfoImpl(bucket.BucketID, bucket.Name);
                    }
                }
                else if(mBuckets != null)
                {
                    mQuotaInfo = new QuotaInfoImpl[mBuckets.Length];
                    int i = 0;
                    foreach (Bucket bucket in mBuckets)
                    {
                        mQuotaInfo[i++] = new QuotaInfoImpl(bucket.BucketID, bucket.Name);
                    }
                }

            }

            #region IExternalQuotaMgr Members

            public bool IsLocal
            {
                get { return true; }
            }

            /// <summary>
            /// Case-insensitive lookup, first among real buckets and then among quota infos. A
            /// quota that exists only by name gets a synthetic bucket with all counts zero, so
            /// callers see 0 rather than -1. For example, a declared quota with no downloaded
            /// bucket gives a total of 0 and a current count equal to the device count alone.
            /// outIdx is the index inside whichever array matched.
            /// </summary>
            private Bucket FindByName(string inName, out int outIdx)
            {
                Bucket retVal = null;
                outIdx = -1;
                int idx = 0;
                if (mBuckets != null)
                {
                    foreach (Bucket bucket in mBuckets)
                    {
                        if (bucket != null)
                        {
                            if (string.Compare(bucket.Name, inName, true) == 0)
                            {
                                retVal = bucket;
                                outIdx = idx;
                                break;
                            }
                        }
                        idx++;
                    }
                }
                if (retVal == null)
                {
                    idx = 0;
                    foreach (QuotaInfoImpl info in mQuotaInfo)
                    {
                        if (info != null)
                        {
                            if (string.Compare(info.QuotaName, inName, true) == 0)
                            {
                                // Synthetic bucket: counts are zero and the exceed action is
                                // Cancel; it is never stored back into mBuckets, so it is rebuilt
                                // on every lookup.
                                retVal = new Bucket();
                                retVal.BucketID = info.ID;
                                retVal.Name = info.QuotaName;
                                retVal.CountCurr = 0;
                                retVal.CountExceed = 0;
                                retVal.CountTarget = 0;
                                retVal.ExceedAction = Bucket.ExceedActionType.Cancel;
                                retVal.SurveyID = mSurveyID;
                                retVal.UserID = mUserID;
                                retVal.InstanceID = mInstanceID;
                                outIdx = idx;
                                break;
                            }
                        }
                        idx++;
                    }
                }
                return retVal;
            }

            public DateTime LastUpdateTime
            {
                get { return mLastUpdate; }
            }

            /// <summary>
            /// Convert.ToInt32 rounds TotalMinutes to the nearest whole number, halves going to the
            /// even neighbour: 90 seconds gives 1.5 and becomes 2, 150 seconds gives 2.5 and
            /// becomes 2.
            /// </summary>
            public int MinutesAfterLastUpdate
            {
                get
                {
                    int retVal = -1;
                    if (mLastUpdate != DateTime.MinValue)
                    {
                        TimeSpan ts = DateTime.Now.Subtract(mLastUpdate);
                        retVal = Convert.ToInt32(ts.TotalMinutes);
                    }
                    return retVal;
                }
            }

            public IQuotaInfo[] QuotaInfo
            {
                get
                {
                    return mQuotaInfo;
                }
            }

            /// <summary>
            /// Returns the bucket's target, or -1 when no bucket or quota name matches.
            /// </summary>
            public int GetQuotaTotal(string inQuotaName)
            {
                int retVal = -1;
                int idx;
                Bucket b = FindByName(inQuotaName, out idx);
                if (b != null)
                {
                    retVal = b.CountTarget;
                }
                return retVal;
            }

            /// <summary>
            /// Adds the server's count in the bucket to the device's own count for that bucket,
            /// skipping mSubjectID. Incomplete interviews are left out of the device count when the
            /// survey ignores captured quotas for them. Example: server CountCurr 40 and three
            /// matching device subjects give 43.
            /// </summary>
            public int GetQuotaCurrent(string inQuotaName)
            {
                int retVal = -1;
                int idx;
                Bucket b = FindByName(inQuotaName, out idx);
                if (b != null)
                {
                    retVal = b.CountCurr + UILogic.GetBucketCount(mSurveyID, b.BucketID, mSubjectID, mSurvey != null && mSurvey.CapturedQuotasIgnoredForIncompleteInterviews);
                }
                return retVal;
            }

            /// <summary>
            /// Uses the unchecked server call (no connection test); the arrays themselves are
            /// refreshed only through the BucketsReloaded handler, and this method just stamps the
            /// time on success.
            /// </summary>
            public bool Reload()
            {
                bool retVal = false;
                if (ReloadSurveyQuotasFromServer(mSurveyID, false))
                {
                    mLastUpdate = DateTime.Now;
                    retVal = true;
                }
                return retVal;
            }

            #endregion
        }

        /// <summary>
        /// Holds a snapshot of server quota counts fetched by Reload; no device-side counts are
        /// added, so interviews not yet uploaded are not included. Until the first successful
        /// Reload every query returns -1 and QuotaInfo is null.
        /// </summary>
        private class ExternalQuotaMgrImpl : IExternalQuotaMgr
        {
            private Guid mSurveyID;
            private SurveyQuotaInfo[] mSurveyQuotaInfo;
            private QuotaInfoImpl[] mQuotaInfo;

            private DateTime mLastUpdate = DateTime.MinValue;

            public ExternalQuotaMgrImpl(Guid inSurveyID)
            {
                mSurveyID = inSurveyID;
            }

            #region IExternalQuotaMgr Members

            public bool IsLocal
            {
                get { return false; }
            }

            public DateTime LastUpdateTime
            {
                get { return mLastUpdate; }
            }

            public int MinutesAfterLastUpdate
            {
                get
                {
                    int retVal = -1;
                    if (mLastUpdate != DateTime.MinValue)
                    {
                        TimeSpan ts = DateTime.Now.Subtract(mLastUpdate);
                        retVal = Convert.ToInt32(ts.TotalMinutes);
                    }
                    return retVal;
                }
            }

            public IQuotaInfo[] QuotaInfo
            {
                get
                {
                    return mQuotaInfo;
                }
            }


            /// <summary>
            /// Linear case-insensitive search in which the first match wins; the empty-array
            /// fallback makes a never-loaded manager answer -1 instead of throwing.
            /// </summary>
            public int GetQuotaTotal(string inQuotaName)
            {
                int retVal = -1;
                foreach (SurveyQuotaInfo info in mSurveyQuotaInfo ?? new SurveyQuotaInfo[0])
                {
                    if (string.Compare(inQuotaName, info.QuotaName, true) == 0)
                    {
                        retVal = info.CountTarget;
                        break;
                    }
                }
                return retVal;
            }

            public int GetQuotaCurrent(string inQuotaName)
            {
                int retVal = -1;
                foreach (SurveyQuotaInfo info in mSurveyQuotaInfo ?? new SurveyQuotaInfo[0])
                {
                    if (string.Compare(inQuotaName, info.QuotaName, true) == 0)
                    {
                        retVal = info.CountCurr;
                        break;
                    }
                }
                return retVal;
            }

            /// <summary>
            /// On a null server result the previous snapshot and timestamp are kept, so stale data
            /// stays queryable; on success mQuotaInfo is rebuilt in parallel with the snapshot
            /// array.
            /// </summary>
            public bool Reload()
            {
                bool rc = false;
                SurveyQuotaInfo[] quotaInfos = UILogic.GetServerSurveyQutoaInfo(mSurveyID, true);
                if (quotaInfos != null)
                {
                    mSurveyQuotaInfo = quotaInfos;
                    mLastUpdate = DateTime.Now;
                    mQuotaInfo = new QuotaInfoImpl[mSurveyQuotaInfo.Length];
                    for (int i = 0; i < mSurveyQuotaInfo.Length; i++)
                    {
                        mQuotaInfo[i] = new QuotaInfoImpl(mSurveyQuotaInfo[i].QuotaID, mSurveyQuotaInfo[i].QuotaName);
                    }
                    rc = true;
                }
                return rc;
            }

            #endregion
        }

        /// <summary>
        /// With inCheckConnection false the call is tried regardless of connection state; any
        /// failure is caught and logged and gives false. True only when the server returned a
        /// DataSet and BucketMgr took it in.
        /// </summary>
        public static bool ReloadSurveyQuotasFromServer(Guid inSurveyID, bool inCheckConnection)
        {
            bool retVal = false;
            try
            {
                if (!inCheckConnection || ConnectionMgr.Manager.ConnectionState == eConnectionState.Connected)
                {
                    DataSet ds = WebServices.Clients.Service.GetBucketData(inSurveyID, false, true, true);
                    if (ds != null)
                    {
                        BucketMgr.Manager.UpdateBucketsFromServerDS(ds, inSurveyID);
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Logger.AddExceptionTrace("PocketSurvey::ReloadSurveyQuotas", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Maps each row of the first returned table to a SurveyQuotaInfo using the BucketName,
        /// CountCurr, CountTarget and BucketID columns. The int casts require those columns to hold
        /// ints, and any exception discards the whole result and returns null. An empty table gives
        /// an empty array, and no table gives null. The flag is passed inverted as the third server
        /// argument.
        /// </summary>
        public static SurveyQuotaInfo[] GetServerSurveyQutoaInfo(Guid inSurveyID, bool inCompleteToFullQuotasIncludingZeroTargets)
        {
            SurveyQuotaInfo[] retVal = null;
            try
            {
                List<SurveyQuotaInfo> infos = new List<SurveyQuotaInfo>();
                DataSet ds = WebServices.Clients.Service.GetBucketData(inSurveyID, true, !inCompleteToFullQuotasIncludingZeroTargets, true);
                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        SurveyQuotaInfo info = new SurveyQuotaInfo(
                            dr["BucketName"].ToString(),
                            (int)dr["CountCurr"],
                            (int)dr["CountTarget"],
                            (int)dr["BucketID"]);

                        infos.Add(info);
                    }
                    retVal = infos.ToArray();
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("PocketSurvey::SurveyQuotaInfo", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Counts device subjects for one bucket under the currently logged-in user;
        /// inIgnoreSubjectID is left out of the count.
        /// </summary>
        public static int GetBucketCount(Guid inSurveyID, int inBucketId, int inIgnoreSubjectID, bool inExcludeIncompleteSubjects)
        {
            return BucketMgr.Manager.GetBucketCount(inBucketId, inSurveyID, LoginMgr.UserID, inIgnoreSubjectID, inExcludeIncompleteSubjects);            
        }

        /// <summary>
        /// Returns a cached manager or builds one. Assigned surveys found in the store get the
        /// bucket-based LocalQuotaMgrImpl (the local variable isInternal is then false); every
        /// other survey gets ExternalQuotaMgrImpl, which makes a server call at once. A failed
        /// Reload still caches the manager, so later calls get a manager with no data until Reload
        /// is called again.
        /// </summary>
        public IExternalQuotaMgr GetQuotaMgr(Guid inSurveyID)
        {
            if (mExternalQuotaMgr == null)
            {
                mExternalQuotaMgr = new Dictionary<Guid, IExternalQuotaMgr>();
            }
            IExternalQuotaMgr retVal = null;
            if (!mExternalQuotaMgr.TryGetValue(inSurveyID, out retVal))
            {
                bool isInternal = true;

                if (AssigningMgr.Manager.IsSurveyAssigned(inSurveyID))
                {
                    FSStoreSurvey storeSurvey = ((FSStoreSurvey)mStoreFolder.GetSurveyByID(inSurveyID));
                    if (storeSurvey != null)
                    {
                        isInternal = false;
                        retVal = new LocalQuotaMgrImpl(inSurveyID, -1, storeSurvey.Survey);
                    }
                }

                if (isInternal)
                {
                    retVal = new ExternalQuotaMgrImpl(inSurveyID);
                    if (retVal != null)
                    {
                        retVal.Reload();
                    }
                }
                mExternalQuotaMgr.Add(inSurveyID, retVal);
            }
            return retVal;
        }

        #endregion


        /// <summary>
        /// Upper bound on GenerateSID server calls made by one DoCheckSID run.
        /// </summary>
        private const int kGenerateSIDMaxRetries = 3;

        #region consuming properties and such

        /// <summary>
        /// Prefers the ID of the surveyor held in memory; when it is missing or empty, it looks the
        /// surveyor up by the web client's organization and user. Returns false and Guid.Empty when
        /// neither source yields one.
        /// </summary>
        public bool GetSurveyorID(out Guid outSurveyorID)
        {
            bool retVal = false;
            outSurveyorID = Guid.Empty;

            if (mSurveyor != null && mSurveyor.ID != Guid.Empty)
            {
                outSurveyorID = mSurveyor.ID;
                retVal = true;
            }
            else
            {
                Guid? surveyorID = ResultsDAL.DAL.GetSurveyorID(WebServices.Clients.OrgID, WebServices.Clients.UserID);
                if (surveyorID.HasValue && surveyorID.Value != null)
                {
                    outSurveyorID = surveyorID.Value;
                    retVal = true;
                }
            }

            return retVal;
        }

        #endregion

        /// <summary>
        /// Raised on thread-pool threads by CallSyncStatus, so handlers that touch controls must
        /// marshal to the UI thread themselves.
        /// </summary>
        public event EventHandler<SyncStateChangedArgs> SyncStateChanged;

        #region consts section
        /// <summary>
        /// Minutes of difference between the clock and the last saved time below which
        /// OnTimeChanged treats a change as ordinary drift; since the minute timer refreshes the
        /// baseline, normal time passing stays under it.
        /// </summary>
        private const int kNoREALTimeChange = 2;
        #endregion

        #region singleton members
        /// <summary>
        /// Single instance created by Instance.
        /// </summary>
        private static UILogic sThis;
        /// <summary>
        /// Guards mSynchronizing, mSynchronizingResults and mCanSynchronize in StartSynchronizing,
        /// PreventSynchronizing and IsMainFormActive.
        /// </summary>
        protected Mutex mMutexSynchronizing = new Mutex();
        /// <summary>
        /// True while a sync holds the lock taken by StartSynchronizing(true, ...).
        /// </summary>
        private bool mSynchronizing = false;
        /// <summary>
        /// True when the running sync is a results upload; PreventSynchronizing lets survey screens
        /// open over such a sync.
        /// </summary>
        protected bool mSynchronizingResults = false;
        /// <summary>
        /// False while survey screens are shown (PreventSynchronizing(true)); only results syncs
        /// may start then.
        /// </summary>
        protected bool mCanSynchronize = true;
        private bool mInMainForm = false;
        #endregion

        #region member variables

        /// <summary>
        /// Survey ID to name cache for GetSurveyName; cleared by Init, CreateIndex and
        /// ReloadSurveys.
        /// </summary>
        private Dictionary<Guid, string> mSurveysNames = new Dictionary<Guid, string>();
        private FSStoreFolder mStoreFolder; // survey list
        protected MainFormV2 mMainForm;
        private FSStoreSurvey mSelectedSurvey; // current state
        private PocketSurvey mPocketSurvey = new PocketSurvey(); // may be null
        /// <summary>
        /// Subject restored from persisted state by LoadSurvey; ShowMainForm reads it once to tell
        /// the main form, then clears it.
        /// </summary>
        protected Subject mPersistentSubject;
        private Surveyor mSurveyor;

        /// <summary>
        /// Baseline clock reading, refreshed each minute by the UI timer and after each TimeChanged
        /// handling; mTimeChangedLock serializes both writers.
        /// </summary>
        private DateTime mLastSavedCurrTime = DateTime.MinValue;
        private readonly object mTimeChangedLock = new object();

        /// <summary>
        /// The sync and misc timers fire on thread-pool threads, while the time-change timer is a
        /// Forms timer that ticks on the UI thread.
        /// </summary>
        protected System.Threading.Timer mTimerSync = null;
        protected System.Threading.Timer mTimerMiscData = null;
        protected System.Windows.Forms.Timer mTimerTimeChange = null;
        
        protected bool mUserDontWantNewVersion = false;

        protected QuestionFormV2 mQuestionForm = null;
        /// <summary>
        /// Set only around the modal question form in DoStartQuestionForm; OnGpsLocation forwards
        /// fixes only while it is true.
        /// </summary>
        private bool mQuestionFormShowing = false;
        /// <summary>
        /// Set by SyncResults after a successful upload; DoStartQuestionForm clears it at start and
        /// reports it afterwards through outSubjectListReloaded.
        /// </summary>
        protected bool mNeedRefreshSubjectListDuringSurvey = false;

        /// <summary>
        /// Per-survey result counts for the current surveyor; null means load from the database on
        /// the next GetSurveyResultCount. All access locks on typeof(Dictionary&lt;Guid, int&gt;).
        /// </summary>
        private Dictionary<Guid, int> mResultCount = null;
        #endregion

        #region consuming properties and such

        /// <summary>
        /// Static login flag exposed through IsLoggedin; nothing in this class sets it apart from
        /// that setter.
        /// </summary>
        public static bool sLoggedIn = false;

        /// <summary>
        /// Private so that Instance is the only creator; Survey.SetClientLoad runs once, when the
        /// singleton is first built.
        /// </summary>
        private UILogic()
        {
            Survey.SetClientLoad();
        }

        /// <summary>
        /// Creates the singleton on first access and returns the same object afterwards.
        /// </summary>
        public static UILogic Instance
        {
            get
            {
                if (sThis == null)
                {
                    sThis = new UILogic();
                }
                return sThis;
            }
        }

        public static bool IsLoggedin
        {
            get { return sLoggedIn; }
            set { sLoggedIn = value; }
        }

        public Surveyor Surveyor
        {
            get { return mSurveyor; }
        }

        public bool Synchronizing
        {
            get { return mSynchronizing; }
        }

        public FSStoreSurvey SelectedSurvey
        {
            get { return mSelectedSurvey; }
        }

        /// <summary>
        /// True only when an engine exists, it has a survey loaded, and its surveyor has a name;
        /// PocketSurvey.Surveyor is read without a null check.
        /// </summary>
        public bool HaveActiveSurvey
        {
            get
            {
                return PocketSurvey != null && PocketSurvey.Survey != null && PocketSurvey.Surveyor.mName != null;
            }
        }

        public PocketSurvey PocketSurvey
        {
            get { return mPocketSurvey; }
        }

        public bool InMainForm
        {
            get { return mInMainForm; }
        }

        /// <summary>
        /// Leaves a blank surveyor with an empty ID, which makes GetSurveyorID fall back to the
        /// database lookup.
        /// </summary>
        public void ClearSurveyor()
        {
            mSurveyor = new Surveyor();
            mSurveyor.ID = Guid.Empty;
        }

        /// <summary>
        /// Starts a session for the given surveyor. Order: subject action log, then server-log and
        /// upload registrations (whose failures are ignored), then cached state reset, surveyor
        /// registration, connection polling with a handler that toggles both timers, system time
        /// and power event handlers, the time-change timer, and finally the extension session. Kill
        /// removes the handlers added here.
        /// </summary>
        public void Init(Surveyor inSurveyor)
        {
            ResultsDAL.DAL.InitSubjectActionLog();
            try
            {
                SurveyToGo.ExecuteEngines.ServerLogManager.DoRegister();
                UploadMgr.DoRegister();
            }
            catch
            { }

            mCanSynchronize = true;
            mSurveyor = inSurveyor;
            mResultCount = null;
            ReleaseQuotaMgrs();
            mExternalQuotaMgr = null;
            mSurveysNames = new Dictionary<Guid, string>();
            // Every Init gives the surveyor a fresh random ID before it is registered, and the
            // counts, uploads and subject queries in this class use that ID.
            mSurveyor.ID = Guid.NewGuid();
            ResultsDAL.DAL.RegisterSurveyor(mSurveyor);
            ConnectionMgr.Manager.StartPolling();
            ConnectionMgr.Manager.StateChanged += new EventHandler(Manager_StateChanged);
            SystemEvents.TimeChanged += new EventHandler(OnTimeChanged);
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(OnPowerChange);
            InitTimeChangedTimer();
            ExtensionDllMgr.Manager.StartSession();
        }

        /// <summary>
        /// Connection changes switch both background timers: Connected schedules them to fire in
        /// 300 ms, anything else suspends them.
        /// </summary>
        private void Manager_StateChanged(object sender, EventArgs e)
        {
            ToggleSyncTimer();
            ToggleMiscTimer();
        }

        /// <summary>
        /// Only local managers hold a BucketMgr event subscription, so only they need Release;
        /// server-based managers are simply dropped with the dictionary.
        /// </summary>
        private void ReleaseQuotaMgrs()
        {
            if (mExternalQuotaMgr != null)
            {
                foreach (IExternalQuotaMgr mgr in mExternalQuotaMgr.Values)
                {
                    LocalQuotaMgrImpl local = mgr as LocalQuotaMgrImpl;
                    if (local != null)
                    {
                        local.Release();
                    }
                }
            }
        }

        /// <summary>
        /// Tears down a session in roughly the reverse order of Init: cached counts and quota
        /// managers, the engine, serial collection, the extension survey (only if one was selected)
        /// and session, event handlers, and the timers. The sync and misc timers are suspended
        /// rather than disposed, and errors from suspending them are ignored.
        /// </summary>
        public void Kill()
        {
            mResultCount = null;
            ReleaseQuotaMgrs();
            mExternalQuotaMgr = null;

            UnloadSurvey();
            SerialCollection.KillIfRunning();

            if (mSelectedSurvey != null)
            {
                ExtensionDllMgr.Manager.EndSurvey();
            }
            ExtensionDllMgr.Manager.EndSession();
            ConnectionMgr.Manager.StateChanged -= new EventHandler(Manager_StateChanged);
            SystemEvents.TimeChanged -= new EventHandler(OnTimeChanged);
            SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(OnPowerChange);
            DisableTimeChangedTimer();
            ConnectionMgr.KillTimer();

            try { DisableSyncTimer(); }
            catch { }

            try { DisableMiscTimer(); }
            catch { }
        }

        /// <summary>
        /// Errors from UnInit are ignored; mPocketSurvey is null afterwards, so members that
        /// forward to it need a survey loaded again first.
        /// </summary>
        public void UnloadSurvey()
        {
            try
            {
                if (mPocketSurvey != null)
                {
                    mPocketSurvey.UnInit();
                }
            }
            catch { }
            mPocketSurvey = null;
        }

        #endregion

        /// <summary>
        /// Hands the string to the shell through Process.Start, so a maps query from
        /// GetTaskLocationQuery opens in whatever handles it on the device.
        /// </summary>
        public void OpenExternalBrowser(string inQuery)
        {
            if (!string.IsNullOrEmpty(inQuery))
            {
                System.Diagnostics.Process.Start(inQuery, string.Empty);
            }
        }

        /// <summary>
        /// Gives -1 for a null dictionary or a missing key; the reset is needed because a failed
        /// TryGetValue sets the out value to 0.
        /// </summary>
        private static int GetKnownLocation(Dictionary<ePropKnownType, int> inDict, ePropKnownType inType)
        {
            int retVal = -1;
            if (inDict != null && !inDict.TryGetValue(inType, out retVal))
            {
                retVal = -1;
            }
            return retVal;
        }

        /// <summary>
        /// Parses with the current culture; gives false and decimal.MinValue for null, empty or
        /// unparsable text instead of throwing.
        /// </summary>
        private static bool DecTryParse(string inString, out decimal outDecimal)
        {
            outDecimal = decimal.MinValue;
            bool retVal = false;
            try
            {
                if (!string.IsNullOrEmpty(inString))
                {
                    outDecimal = decimal.Parse(inString);
                    retVal = true;
                }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Three-step lookup: attachment description; then attachment name when inLookByNameToo is
        /// set; then the engine's runtime attachment items for the question, matched
        /// case-insensitively and resolved to a file name through AttachViewData. Returns null when
        /// nothing matches.
        /// </summary>
        public static string GetQuestionAttachmentPath(ExecuteQuestion inQuestion, Survey inSurvey, string inName, bool inLookByNameToo)
        {
            QuestionAttachments attachments = inQuestion.LogicQuestion.QuestionAttachments;
            string retVal = null;
            int idx = attachments.FindByDesc(inName);
            if (idx != -1)
            {
                retVal = AttachmentMgr.Manager.GetAttachment(attachments[idx].AttachmentID, inSurvey);
            }
            else
            {
                idx = inLookByNameToo ? attachments.FindByName(inName) : -1;
                if (idx != -1)
                {
                    retVal = AttachmentMgr.Manager.GetAttachment(attachments[idx].AttachmentID, inSurvey);
                }
                else
                {
                    STGAttachmentItem[] items = inQuestion.GetAttachmentItems(eQuestionAttachmentSourceType.Question);
                    if (items != null)
                    {
                        foreach (STGAttachmentItem item in items)
                        {
                            if (string.Compare(item.Name, inName, true) == 0)
                            {
                                AttachViewData avd = AttachViewData.Create(inQuestion.Engine, inQuestion, item);
                                retVal = avd != null ? avd.GetFileName() : null;
                                break;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds a maps search query for a task from the row's known columns, in priority order:
        /// coordinates as latitude,longitude; the full address; street, city, state, zip and
        /// country joined with commas, skipping blanks; finally the task's LocationText. Text parts
        /// are URI-escaped. Returns an empty string when nothing is available. For example, a row
        /// with only street and city set gets a query made of those two values joined by a comma.
        /// </summary>
        public string GetTaskLocationQuery(Dictionary<ePropKnownType, int> inDict, Task inTask, DataRow inRow)
        {
            string retVal = string.Empty;
            if (inRow != null)
            {
                int fullAddressIdx = GetKnownLocation(inDict, ePropKnownType.FullAddress);
                int latitudeIdx = GetKnownLocation(inDict, ePropKnownType.Latitude);
                int longitudeIdx = GetKnownLocation(inDict, ePropKnownType.Longitude);
                int streetIdx = GetKnownLocation(inDict, ePropKnownType.Street);
                int cityIdx = GetKnownLocation(inDict, ePropKnownType.City);
                int stateIdx = GetKnownLocation(inDict, ePropKnownType.State);
                int zipIdx = GetKnownLocation(inDict, ePropKnownType.ZipCode);
                int countryIdx = GetKnownLocation(inDict, ePropKnownType.Country);
                GetKnownLocation(inDict, ePropKnownType.Phone);

                decimal latitude, longitude;
                // Both coordinate columns must exist and parse; the check reads longitude first,
                // but the query puts latitude first.
                if (longitudeIdx != -1 && latitudeIdx != -1
                    && DecTryParse(inRow[longitudeIdx].ToString(), out longitude)
                    && DecTryParse(inRow[latitudeIdx].ToString(), out latitude))
                {
                    retVal = string.Format("http://maps.google.com/maps?q={0},{1}", latitude, longitude);
                }

                if (string.IsNullOrEmpty(retVal) && fullAddressIdx != -1 && !string.IsNullOrEmpty(inRow[fullAddressIdx].ToString()))
                {
                    retVal = "http://maps.google.com/maps?q=" + Uri.EscapeDataString(inRow[fullAddressIdx].ToString());
                }

                if (string.IsNullOrEmpty(retVal))
                {
                    List<string> parts = new List<string>();
                    foreach (int partIdx in new int[] { streetIdx, cityIdx, stateIdx, zipIdx, countryIdx })
                    {
                        if (partIdx != -1 && !string.IsNullOrEmpty(inRow[partIdx].ToString()))
                        {
                            parts.Add(inRow[partIdx].ToString());
                        }
                    }

                    if (parts.Count > 0)
                    {
                        retVal = "http://maps.google.com/maps?q=" + Uri.EscapeDataString(string.Join(",", parts.ToArray()));
                    }
                }
            }

            if (string.IsNullOrEmpty(retVal) && inTask != null && !string.IsNullOrEmpty(inTask.LocationText))
            {
                retVal = "http://maps.google.com/maps?q=" + Uri.EscapeDataString(inTask.LocationText);
            }
            return retVal;
        }

        /// <summary>
        /// Handles system clock and time zone changes under mTimeChangedLock. The old UTC offset is
        /// read before the culture's cached data is cleared, so it still reflects the previous
        /// zone. A change only counts when the clock differs from the baseline by more than
        /// kNoREALTimeChange minutes. Example: baseline 10:00, clock set to 12:30, difference 150
        /// minutes, so it is logged. A counted change is written to the current subject's log and
        /// passed to the clock-change check, and the subject is marked as having had its clock
        /// changed mid-run.
        /// </summary>
        private void OnTimeChanged(object sender, EventArgs e)
        {
            lock(mTimeChangedLock)
            {
                string messageText = string.Empty;
                try
                {
                    TimeSpan oldOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                    CultureInfo.CurrentCulture.ClearCachedData();
                    if(Math.Abs(DateTime.Now.Subtract(mLastSavedCurrTime).TotalMinutes) > kNoREALTimeChange)
                    {
                        DateTime NewTime = System.DateTime.Now;
                        messageText = string.Format("Device time has changed. New Time: {0}, New TimeZone: {1}, Old Time(approximately): {2}, Old TimeZone: {3}",
                            NewTime, TimeZone.CurrentTimeZone.GetUtcOffset(NewTime), mLastSavedCurrTime, oldOffset);
                        if(PocketSurvey != null)
                        {
                            bool bEM = false;
                            Subject currSubject = PocketSurvey.CurrentSubject;
                            if(currSubject != null)
                            {
                                SubjectLogManager.AddLog(eSubjectLogAction.TimeChanged, PocketSurvey, currSubject, messageText);
                                bEM = QCUtils.FlagByClockChange(messageText, PocketSurvey);
                                currSubject.ClockChangedMidRun = true;
                            }

                            // The emulator message is shown only when the clock-change check did
                            // not take the event itself, or when there is no current subject.
                            if(!bEM)
                            {
                                try { PocketSurvey.DoEmulatorMessage(messageText); }
                                catch { }
                            }
                        }
                    }
                }
                catch(Exception)
                {
                    ServerLogManager.AddServerLog("Failed writing to SubjectActionLog: " + messageText);
                }
                finally
                {
                    // The baseline is always moved to the new time, even after a failure, so one
                    // change is reported once.
                    mLastSavedCurrTime = System.DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Writes sleep and wake events with the local time into the current subject's log; other
        /// power modes, or no current subject, write nothing.
        /// </summary>
        private void OnPowerChange(object s, PowerModeChangedEventArgs e)
        {
            try
            {
                if(PocketSurvey != null)
                {
                    Subject subject = PocketSurvey.CurrentSubject;
                    if(subject != null)
                    {
                        switch (e.Mode)
                        {
                            case PowerModes.Resume:
                                SubjectLogManager.AddLog(eSubjectLogAction.DeviceWakeUp, PocketSurvey, subject, System.DateTime.Now.ToString());
                                break;
                            case PowerModes.Suspend:
                                SubjectLogManager.AddLog(eSubjectLogAction.DeviceSleep, PocketSurvey, subject, System.DateTime.Now.ToString());
                                break;
                        }
                    }
                }
            }
            catch
            {
                ServerLogManager.AddServerLog("Failed writing to SubjectActionLog: OnPowerChange" + e.Mode.ToString() + " " + System.DateTime.Now.ToString());
            }
        }

        /// <summary>
        /// Settles the device SID. A legacy OLDSID is migrated into device settings and then
        /// cleared. Otherwise a stored value is read: empty or unparsable text becomes -999, and
        /// any negative value triggers up to kGenerateSIDMaxRetries server calls. Each non-negative
        /// result, or any result when BlockLoginWhenMissingSID is off, is stored; a negative result
        /// with blocking on sets outBadSID and logs. With no stored setting at all, the SID stays
        /// -555. The final value is published even when negative.
        /// </summary>
        public static void DoCheckSID(out bool outBadSID)
        {
            outBadSID = false;
            try
            {
                string sidText;
                int SID = -555;
                int oldSID = GenInfo.OLDSID;
                if (oldSID > 0)
                {
                    SID = oldSID;
                    ResultsDAL.DAL.InsDeviceSetting((int)ResultsDAL.DevSettingsLocationType.DevSettingInternet, WebServices.Clients.UserID, oldSID.ToString());
                    GenInfo.OLDSID = -1;
                }
                else if (ResultsDAL.DAL.GetDeviceSetting((int)ResultsDAL.DevSettingsLocationType.DevSettingInternet, WebServices.Clients.UserID, out sidText))
                {
                    try
                    {
                        if (string.IsNullOrEmpty(sidText))
                        {
                            SID = -999;
                        }
                        else
                        {
                            SID = Int32.Parse(sidText);
                        }
                    }
                    catch
                    {
                        SID = -999;
                    }
                    if (SID < 0)
                    {
                        // Example: stored text empty, so SID is -999; the first GenerateSID
                        // returns 17, which is stored, and the loop ends because SID is no longer
                        // negative.
                        for (int i = 0; SID < 0 && i < kGenerateSIDMaxRetries; i++)
                        {
                            SID = WebServices.Clients.Service.GenerateSID();

                            if (SID >= 0 || !GenInfo.BlockLoginWhenMissingSID)
                            {
                                ResultsDAL.DAL.InsDeviceSetting((int)ResultsDAL.DevSettingsLocationType.DevSettingInternet, WebServices.Clients.UserID, SID.ToString());
                            }
                            else
                            {
                                outBadSID = true;
                                Logger.AddEntry(eLogEntry.PPC0042W, SID, WebServices.Clients.UserID, WebServices.Clients.OrgID);
                            }
                        }
                    }
                }

                GenInfo.SetSID(SID);

                WebServices.Clients.UserInfo.SID = SID;
            }
            catch (Exception ex)
            {
                Logger.AddEntryHard(eLogEntry.PPC0021E, ex.ToString());
            }
        }
       
        /// <summary>
        /// Asks the server for a device ID only when none is stored (value 0 or less); a positive
        /// answer is stored, but whatever came back is published to the web client's user info.
        /// </summary>
        public static void DoCheckDeviceID()
        {
            try
            {
                if (GenInfo.DeviceIDNew <= 0)
                {
                    int devNew = WebServices.Clients.Service.GenerateDeviceID();
                    if(devNew > 0)
                    {
                        GenInfo.DeviceIDNew = devNew;
                    }
                    WebServices.Clients.UserInfo.DeviceID = devNew;
                }
            }
            catch (Exception ex)
            {
                Logger.AddEntryHard(eLogEntry.PPC0022E, ex.ToString());
            }
        }

        /// <summary>
        /// Builds a unique file name in the subject attachment folder. A temp path is taken and any
        /// file at it removed; a trimmed extension, if given, replaces the temp one and any file
        /// with that name is removed too. Only the file name is reused inside
        /// SubjectAttachmentPath, whose folder is created when missing. Example: temp name abc.tmp
        /// with extension " jpg " becomes abc.jpg in the attachment folder. No file is created
        /// there.
        /// </summary>
        public static string GetSubjectAttachFileName(string inExt)
        {
            string tempPath = GenInfo.GetTempFilePath();
            File.Delete(tempPath);
            if (inExt != null && inExt.Trim() != string.Empty)
            {
                tempPath = Path.ChangeExtension(tempPath, inExt.Trim());
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
            }

            string retVal = Path.Combine(GenInfo.SubjectAttachmentPath, Path.GetFileName(tempPath));
            if (!Directory.Exists(GenInfo.SubjectAttachmentPath))
            {
                Directory.CreateDirectory(GenInfo.SubjectAttachmentPath);
            }
            return retVal;
        }

        private void OnSyncStatusChanged(eSyncState inState, bool inSilent)
        {
            OnSyncStatusChanged(inState, inSilent, string.Empty);
        }

        /// <summary>
        /// Queues the event on the thread pool so the syncing thread never waits on handlers;
        /// errors while queuing are ignored. Queued items can run in any order, so handlers may see
        /// states out of order.
        /// </summary>
        private void OnSyncStatusChanged(eSyncState inState, bool inSilent, string inText)
        {
            try
            {
                if (SyncStateChanged != null)
                {
                    SyncStateChangedArgs args = new SyncStateChangedArgs();
                    args.Silent = inSilent;
                    args.State = inState;
                    args.Text = inText;
                    ThreadPool.QueueUserWorkItem(new WaitCallback(CallSyncStatus), args);
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on a pool thread and reads the event field again at this point.
        /// </summary>
        private void CallSyncStatus(object inState)
        {
            SyncStateChangedArgs state = inState as SyncStateChangedArgs;
            SyncStateChanged.Invoke(this, state);
        }

        /// <summary>
        /// Besides connection changes, it is called after a subject is saved or marked completed so
        /// that, when connected, the sync timer fires within 300 ms instead of waiting a full
        /// interval.
        /// </summary>
        public void ToggleSyncTimer()
        {
            if (ConnectionMgr.Manager.ConnectionState == eConnectionState.Connected)
            {
                InitSyncTimer(true);
            }
            else
            {
                DisableSyncTimer();
            }
        }

        /// <summary>
        /// Returns true only for eLoginResults.LoggedIn. On failure, unless silent, it shows the
        /// failure text on the control's UI thread, invoking across threads when needed;
        /// inCallingControl must then be non-null.
        /// </summary>
        protected bool LoginToServer(System.Windows.Forms.Control inCallingControl, bool inOnline, bool inCheckVer, bool inSilent)
        {
            bool bRC = false;
            eLoginResults loginResult = LoginMgr.Manager.LoginToServer(inOnline, inCheckVer);
            bRC = loginResult == eLoginResults.LoggedIn;

            if (!bRC && !inSilent)
            {
                // Casts the login result to the error-string enum, which relies on both enums
                // sharing numeric values.
                eResStringsLoginErr ErrNo = (eResStringsLoginErr)loginResult;
                if (inCallingControl.InvokeRequired)
                {
                    inCallingControl.Invoke(new MethodInvoker(delegate
                    {
                        MsgBox.Show(inCallingControl, ResMgr.GetString(ErrNo),
                                ResMgr.GetString(eResStringsLogin.msg_ttl_LoginForm_LoginFailed));
                    }));
                }
                else
                {
                    MsgBox.Show(inCallingControl, ResMgr.GetString(ErrNo),
                                ResMgr.GetString(eResStringsLogin.msg_ttl_LoginForm_LoginFailed));
                }
            }

            return bRC;
        }

        /// <summary>
        /// True when the upload-ready count for the current surveyor, queried with an empty survey
        /// ID, is non-zero.
        /// </summary>
        public bool HasResultsToUpload()
        {
            return ResultsDAL.DAL.GetSubjectsCount(true, Guid.Empty, Instance.Surveyor.ID, false, null, true) != 0;
        }

        public bool HasResultsToUpload(Guid inSurveyorID)
        {
            return ResultsDAL.DAL.GetSubjectsCount(true, Guid.Empty, inSurveyorID, false, null, true) != 0;
        }

        /// <summary>
        /// When uploads for other surveyors are allowed, uploads for each other surveyor of the
        /// organization who has results, attachments or tasks, and stops at the first failure.
        /// outSkipToEnd stays true when nobody had data, which tells SyncResults to raise no end
        /// state; the out error and credit values come from the last upload attempted.
        /// </summary>
        private bool SyncOtherResults(bool inNotifyStartSync, bool inSilent, out bool outSkipToEnd, out bool noCredits, out string outErrorMsg)
        {
            bool rc = true;
            outSkipToEnd = true;
            noCredits = false;
            outErrorMsg = string.Empty;

            if (GenInfo.AllowUploadResultsFromOtherSurveyors)
            {
                Surveyor[] surveyors = ResultsDAL.DAL.GetAllOtherSurveyorsForOrganization(mSurveyor.ID, mSurveyor.mOrganizationID);
                if (surveyors != null && surveyors.Length > 0)
                {
                    foreach (Surveyor storedSurveyor in surveyors)
                    {
                        bool hasResultsStored = HasResultsToUpload(storedSurveyor.ID);
                        bool hasAttachments = ResultsDAL.DAL.GetReadyToSendAttachmentsCount(storedSurveyor.ID) > 0;
                        bool hasTasks = TaskMgr.Manager.GetUserTaskCount(new ResultsDAL.TaskFilter(storedSurveyor.UserID)) != 0;

                        if (hasResultsStored || hasAttachments || hasTasks)
                        {
                            if (inNotifyStartSync)
                            {
                                OnSyncStatusChanged(eSyncState.StartSyncResults, inSilent);
                            }
                            outSkipToEnd = false;
                            rc = UploadMgr.UploadDataToServer(Guid.Empty, storedSurveyor, out noCredits, out outErrorMsg);
                            if (!rc)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return rc;
        }

        public bool SyncResults(bool inSilent)
        {
            return SyncResults(inSilent, null, null);
        }

        /// <summary>
        /// Takes the sync lock as a results sync, so it can run while survey screens are open. When
        /// the lock is busy it returns false and, unless silent, shows the wait message. When the
        /// current surveyor has nothing to send, only other surveyors are uploaded; otherwise the
        /// current surveyor goes first and the others follow. An end state is raised unless nothing
        /// was sent at all. The lock is then released, and on success the SD card backups are
        /// deleted.
        /// </summary>
        public bool SyncResults(bool inSilent, System.Windows.Forms.Control inCallingControl, IOnServerSyncProgress inProgress)
        {
            bool bRC = true;
            string outErrorMsg;
            bool noCredits = false;
            bool skipToEnd = false;
            if (!Instance.StartSynchronizing(true, true))
            {
                bRC = false;
                if (!inSilent)
                {
                    ShowSyncWaitMsg();
                }
            }
            else
            {
                bool hasResultsStored = HasResultsToUpload();
                // An engine that holds subject headers forces an upload attempt even when the
                // database count is zero.
                if (mPocketSurvey != null && mPocketSurvey.SubjectHeadersCount > 0)
                {
                    hasResultsStored = true;
                }

                bool hasAttachments = ResultsDAL.DAL.GetReadyToSendAttachmentsCount(mSurveyor.ID) > 0;
                bool hasTasks = TaskMgr.Manager.GetUserTaskCount(new ResultsDAL.TaskFilter(mSurveyor.UserID)) != 0;
                bool hasLogs = SubjectLogManager.GetHasSubjectLogLinesToSent();

                if (!hasResultsStored && !hasTasks && !hasAttachments && !hasLogs)
                {
                    bRC = SyncOtherResults(true, inSilent, out skipToEnd, out noCredits, out outErrorMsg);
                }
                else
                {
                    OnSyncStatusChanged(eSyncState.StartSyncResults, inSilent);

                    bRC = UploadMgr.UploadDataToServer(Guid.Empty, Instance.Surveyor, out noCredits, out outErrorMsg);
                    if (bRC)
                    {
                        // After a successful upload the subject list and cached counts are
                        // refreshed, and any running question form learns about it through
                        // mNeedRefreshSubjectListDuringSurvey.
                        mNeedRefreshSubjectListDuringSurvey = true;
                        ClearResultCount();
                        if (mPocketSurvey != null)
                        {
                            mPocketSurvey.ReloadSubjects(null);
                        }

                        string errorMsg;
                        bool bNoNeed;
                        bRC = SyncOtherResults(false, inSilent, out bNoNeed, out noCredits, out errorMsg);
                        if (!bRC)
                        {
                            outErrorMsg = errorMsg;
                        }
                    }
                }

                if (!skipToEnd)
                {
                    if (bRC)
                    {
                        if (string.IsNullOrEmpty(outErrorMsg))
                        {
                            OnSyncStatusChanged(eSyncState.EndSyncResultsGood, inSilent);
                        }
                        else
                        {
                            OnSyncStatusChanged(eSyncState.EndSyncResultsGood, inSilent, outErrorMsg);
                        }
                    }
                    else
                    {
                        // In silent mode there is no other UI for a credit failure, so the message
                        // is shown here before the Bad state is raised.
                        if (noCredits && inSilent)
                        {
                            MsgBox.Show(null, outErrorMsg, ResMgr.AppTitle);
                        }
                        OnSyncStatusChanged(eSyncState.EndSyncResultsBad, inSilent, outErrorMsg);
                    }
                }

                // Release call: with inLock false the condition in StartSynchronizing always
                // holds, so both flags are cleared.
                Instance.StartSynchronizing(false, true);
                // Only when nothing at all was sent: the non-silent user still gets a success
                // message even though no end state was raised.
                if (skipToEnd && !inSilent)
                {
                    DBLMessageBox.Show(null, ResMgr.GetString(eResStringsSelectSurvey.msg_SelectSurveyForm_UploadResultsSuccess), ResMgr.AppTitle);
                }
            }

            if (bRC)
            {
                try
                {
                    SDBackupMgr.DeleteDBBackup();
                    SDBackupMgr.DeleteIndexBackup();
                }
                catch (Exception ex) { ex.ToString(); };
            }
            return bRC;
        }

        #region Results Respondency

        /// <summary>
        /// Lists child subjects of the engine's current subject, only once that subject has been
        /// saved (ID not -1). Filters by completion flags and survey ID, where Guid.Empty means any
        /// survey. Names come through the GetSurveyName cache.
        /// </summary>
        public ChildSurveResult[] GetChildSurveyResults(PocketSurvey inSrv, Guid inSurveyID, bool inIncludeComplete, bool inIncludeInComplete)
        {
            List<ChildSurveResult> retVal = new List<ChildSurveResult>();
            if (inSrv != null && inSrv.CurrentSubject != null && inSrv.CurrentSubject.ID != -1)
            {
                List<SubjectHeader> childs = ResultsDAL.DAL.GetChildSubjectsHeaders(inSrv.CurrentSubject.ID, false);
                if (childs != null)
                {
                    foreach (SubjectHeader child in childs)
                    {
                        if ((inIncludeComplete && child.Completed) || (inIncludeInComplete && !child.Completed))
                        {
                            if (inSurveyID == Guid.Empty || child.SurveyID == inSurveyID)
                            {
                                retVal.Add(new ChildSurveResult(child, GetSurveyName(child.SurveyID)));
                            }
                        }
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Same guards as above for a single child; null when the subject is unsaved or the child
        /// is not found.
        /// </summary>
        public ChildSurveResult GetChildSurveyResult(PocketSurvey inSrv, int inChildID)
        {

            ChildSurveResult retVal = null;
            if (inSrv != null && inSrv.CurrentSubject != null && inSrv.CurrentSubject.ID != -1)
            {
                SubjectHeader child = ResultsDAL.DAL.GetChildSubjectsHeader(inSrv.CurrentSubject.ID, inChildID, false);
                if (child != null)
                {
                    retVal = new ChildSurveResult(child, GetSurveyName(child.SurveyID));
                }
            }

            return retVal;
        }

        #endregion

        #region Surveys Syncing

        public static bool CallPollServerBlocks()
        {
            return CallPollServerBlocks(null, null);
        }

        /// <summary>
        /// Polls the package manager for survey blocks and, on success, records the logged-in user
        /// as the last login in device settings. An exception whose message starts with "Could not
        /// load survey" gets exactly one retry, whose own exceptions propagate; any other exception
        /// is logged and rethrown.
        /// </summary>
        public static bool CallPollServerBlocks(System.Windows.Forms.Control inCallingControl, IOnServerSyncProgress inProgress)
        {
            bool retVal = false;
            try
            {
                retVal = SurveyToGo.Pocket.ExtraTools.PPCPackageMgr.PollServerBlocks(inCallingControl, inProgress);
                if (retVal)
                {
                    ResultsDAL.DAL.InsDeviceSetting((int)ResultsDAL.DevSettingsLocationType.DevSettingLastLogin, string.Empty, LoginMgr.UserID);
                }
            }
            catch (Exception err)
            {
                if (err.Message.StartsWith("Could not load survey"))
                {
                    Logger.AddExceptionTraceHard("CallPollServerBlocks IO EXCEPTION, RETRY Exception: ", err);
                    retVal = SurveyToGo.Pocket.ExtraTools.PPCPackageMgr.PollServerBlocks(inCallingControl, inProgress);
                    if (retVal)
                    {
                        ResultsDAL.DAL.InsDeviceSetting((int)ResultsDAL.DevSettingsLocationType.DevSettingLastLogin, string.Empty, LoginMgr.UserID);
                    }
                }
                else
                {
                    Logger.AddExceptionTraceHard("Error while syncing surveys: ", err);
                    throw;
                }
            }
            return retVal;
        }

        public bool SyncSurveys(bool inSilent)
        {
            return SyncSurveys(inSilent, null, null);
        }

        /// <summary>
        /// Takes the sync lock as a non-results sync, so it fails while survey screens block
        /// syncing or another sync runs. After an online login with version check it polls the
        /// server. False from the poll is reported as BadVersion, after which every stored file is
        /// removed and the index and survey list are rebuilt. Counts and the subject list are
        /// refreshed in both cases, and a non-silent run also writes an SD backup. A login failure
        /// raises BadNoLogin but still returns true; only an exception returns false.
        /// </summary>
        public bool SyncSurveys(bool inSilent, System.Windows.Forms.Control inCallingControl, IOnServerSyncProgress inProgress)
        {
            bool bRC = true;

            if (!Instance.StartSynchronizing(true, false))
            {
                bRC = false;
                if (!inSilent)
                {
                    ShowSyncWaitMsg();
                }
            }
            else
            {

                if (bRC)
                {
                    OnSyncStatusChanged(eSyncState.StartSyncSurveys, inSilent);

                    if (LoginToServer(inCallingControl, true, true, inSilent))
                    {
                        try
                        {
                            bool deletePrevFiles = !CallPollServerBlocks(inCallingControl, inProgress);

                            ClearResultCount();
                            if (mPocketSurvey != null)
                            {
                                mPocketSurvey.ReloadSubjects(null);
                            }

                            // The status event is raised before the files are removed, so handlers
                            // run while the old files may still exist.
                            if (deletePrevFiles)
                            {
                                OnSyncStatusChanged(eSyncState.EndSyncSurveysBadVersion, inSilent);
                            }
                            else
                            {
                                OnSyncStatusChanged(eSyncState.EndSyncSurveysGood, inSilent);
                            }

                            if (deletePrevFiles)
                            {
                                SurveyToGo.Pocket.ExtraTools.Utils.RemoveAllFiles();
                                Instance.CreateIndex();
                                Instance.ReloadSurveys();
                            }

                            if (!inSilent)
                            {
                                try
                                {
                                    SDBackupMgr.CreateBackup();
                                }
                                catch (Exception ex)
                                {
                                    MsgBox.Show(null, ResMgr.GetString(eResStringsMainForm.msg_err_MainForm_BackupFailed) + ex.Message, ResMgr.AppTitle);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            bRC = false;
                            Logger.AddExceptionTraceHard("Error while syncing surveys: ", ex);
                            OnSyncStatusChanged(eSyncState.EndSyncSurveysVeryBad, inSilent, ex.ToString());

                            if (!inSilent)
                            {
                                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                            }
                        }
                    }
                    else
                    {
                        OnSyncStatusChanged(eSyncState.EndSyncSurveysBadNoLogin, inSilent);
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
                else
                {
                    OnSyncStatusChanged(eSyncState.EndSyncSurveysBad, inSilent);
                }

                Instance.StartSynchronizing(false, false);
            }
            return bRC;
        }

        #region Timers


        /// <summary>
        /// Period is AutoSyncInterval seconds, for example 600 giving 600000 ms. A new timer first
        /// fires after 300 ms; an existing one is rescheduled to fire in 300 ms or after a full
        /// period.
        /// </summary>
        protected void InitSyncTimer(bool inInvokeImmediately)
        {
            int synchStep = GenInfo.AutoSyncInterval * 1000;
            if (mTimerSync == null)
            {
                mTimerSync = new System.Threading.Timer(Synchronize, null, 300, synchStep);
            }
            else
            {
                mTimerSync.Change(inInvokeImmediately ? 300 : synchStep, synchStep);
            }
        }

        /// <summary>
        /// Resets the clock baseline and starts a one-minute UI timer that keeps it fresh; the
        /// timer is created once per session.
        /// </summary>
        protected void InitTimeChangedTimer()
        {
            mLastSavedCurrTime = System.DateTime.Now;
            if (mTimerTimeChange == null)
            {
                mTimerTimeChange = new System.Windows.Forms.Timer();
                mTimerTimeChange.Interval = 60000; // 1 min
                mTimerTimeChange.Tick += new EventHandler(OnTimeChangeTimerTick);
                mTimerTimeChange.Start();
            }
        }

        /// <summary>
        /// Same scheduling as InitSyncTimer, using MiscDataInterval seconds.
        /// </summary>
        protected void InitMiscTime(bool inInvokeImmediately)
        {
            int miscUpdateStep = GenInfo.MiscDataInterval * 1000;
            if (mTimerMiscData == null)
            {
                mTimerMiscData = new System.Threading.Timer(MiscSend, null, 300, miscUpdateStep);
            }
            else
            {
                mTimerMiscData.Change(inInvokeImmediately ? 300 : miscUpdateStep, miscUpdateStep);
            }
        }

        /// <summary>
        /// -1 for both due time and period suspends the timer without disposing it, so InitMiscTime
        /// can restart it later.
        /// </summary>
        protected void DisableMiscTimer()
        {
            if (mTimerMiscData != null)
            {
                mTimerMiscData.Change(-1, -1);
            }
        }

        public void ToggleMiscTimer()
        {
            if (ConnectionMgr.Manager.ConnectionState == eConnectionState.Connected)
            {
                InitMiscTime(true);
            }
            else
            {
                DisableMiscTimer();
            }

        }

        /// <summary>
        /// Suspends its own timer during the upload so a slow upload cannot overlap the next tick,
        /// then reschedules a full period. If the upload throws, the timer stays suspended until
        /// the next connection change toggles it.
        /// </summary>
        protected void MiscSend(object inState)
        {
            if (ConnectionMgr.Manager.ConnectionState == eConnectionState.Connected)
            {
                DisableMiscTimer();
                SurveyToGo.Pocket.ExtraTools.MiscDataMgr.Manager.UploadData();
                InitMiscTime(false);
            }

        }

        /// <summary>
        /// Same suspend, work, reschedule pattern: results first, then surveys, each only when its
        /// auto-sync flag is on. ShowMainForm also calls it directly on the UI thread.
        /// </summary>
        protected void Synchronize(object inState)
        {

            if (ConnectionMgr.Manager.ConnectionState == eConnectionState.Connected)
            {
                DisableSyncTimer();
                if (GenInfo.AutoSync)
                {
                    if (GenInfo.AutoSyncSubjects)
                        SyncResults(true);
                    if (GenInfo.AutoSyncSurveys)
                        SyncSurveys(true);
                }
                InitSyncTimer(false);
            }
        }

        /// <summary>
        /// Keeps the baseline within about a minute of the clock, so only real clock changes exceed
        /// kNoREALTimeChange.
        /// </summary>
        private void OnTimeChangeTimerTick(object sender, EventArgs e)
        {
            lock (mTimeChangedLock)
            {
                mLastSavedCurrTime = System.DateTime.Now;
            }
        }

        /// <summary>
        /// Disposes and clears the timer so that the next Init creates a fresh one.
        /// </summary>
        private void DisableTimeChangedTimer()
        {
            if (mTimerTimeChange != null)
            {
                mTimerTimeChange.Stop();
                mTimerTimeChange.Dispose();
                mTimerTimeChange = null;
            }
        }

        protected void DisableSyncTimer()
        {
            if (mTimerSync != null)
            {
                mTimerSync.Change(-1, -1);
            }
        }
        #endregion
        #endregion

        public void ShowSyncWaitMsg()
        {
            MsgBox.Show(null, ResMgr.GetString(eResStringsMainForm.msg_err_MainForm_Synchronizing), ResMgr.AppTitle);
        }

        /// <summary>
        /// Resets the name cache and builds a new store folder over the files path, generating its
        /// index file when missing. The survey descriptions read here are not kept, and the result
        /// is always true.
        /// </summary>
        public bool CreateIndex()
        {
            mSurveysNames.Clear();
            mStoreFolder = new FSStoreFolder(GenInfo.FilesDirName, GenInfo.FilesPath, true);
            if (!mStoreFolder.ExistIndexFile())
            {
                mStoreFolder.GenerateIndexFile();
            }

            XmlSurveyDesc[] xmlSurveyDescs = XmlSurveyDesc.FromFolder(mStoreFolder);
            return true;
        }

        /// <summary>
        /// User-triggered backup: nothing happens when no backup is needed, a warning is shown when
        /// no SD card exists, and any failure is shown with the exception's full text. The wait
        /// cursor is restored in finally.
        /// </summary>
        public void CreateBackup()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                if (SDBackupMgr.ShouldBackup)
                {
                    if (SDBackupMgr.SDCardExists)
                    {
                        SDBackupMgr.CreateBackup();
                        MsgBox.Show(null, ResMgr.GetString(eResStringsMainForm.msg_MainForm_BackupSucceeded),
                            ResMgr.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MsgBox.Show(null, ResMgr.GetString(eResStringsMainForm.msg_err_MainForm_BackupFailed_SD),
                        ResMgr.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(null, ResMgr.GetString(eResStringsMainForm.msg_err_MainForm_BackupFailed) + ex.ToString(),
                    ResMgr.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// True while survey screens block syncing (after PreventSynchronizing(true)).
        /// </summary>
        public bool IsMainFormActive()
        {
            mMutexSynchronizing.WaitOne();
            bool retVal = (!mCanSynchronize);
            mMutexSynchronizing.ReleaseMutex();
            return retVal;
        }

        /// <summary>
        /// inLock true tries to take the sync lock: it succeeds when either survey screens are not
        /// blocking or this is a results sync, and no sync is already running. Example: with the
        /// main form open, SyncSurveys gets false and SyncResults gets true. inLock false releases:
        /// it clears both flags and returns false.
        /// </summary>
        public bool StartSynchronizing(bool inLock, bool inResults)
        {
            bool retVal = false;
            mMutexSynchronizing.WaitOne();
            if ((mCanSynchronize || inResults) && !(mSynchronizing && inLock))
            {
            retVal = mSynchronizing = inLock;
                mSynchronizingResults = inResults && inLock;
            }
            mMutexSynchronizing.ReleaseMutex();

            return retVal;
        }

        public bool PreventSynchronizing(bool inLock)
        {
            return PreventSynchronizing(inLock, false);
        }

        /// <summary>
        /// inLock true blocks background syncs when no sync is running, or when the running one is
        /// a results sync and the caller does not care about results; it returns false without
        /// waiting otherwise. inLock false always unblocks, and returns true only if the same
        /// condition held.
        /// </summary>
        public bool PreventSynchronizing(bool inLock, bool inCareAboutResults)
        {
            bool retVal = false;
            mMutexSynchronizing.WaitOne();
            if (!mSynchronizing || (mSynchronizingResults && !inCareAboutResults))
            {
                mCanSynchronize = !inLock;
                retVal = true;
            }
            if (!inLock)
            {
                mCanSynchronize = true;
            }
            mMutexSynchronizing.ReleaseMutex();
            return retVal;
        }

        /// <summary>
        /// Reads the whole file with FileShare.ReadWrite and closes it before building the bitmap
        /// from memory, so the file is not held open by the bitmap. A missing file or any error
        /// gives null.
        /// </summary>
        public static Bitmap CreateBmp(string inFileName)
        {
            Bitmap retVal = null;

            try
            {
                if (File.Exists(inFileName))
                {
                    byte[] buffer = null;
                    using (FileStream inpStream = new FileStream(inFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        buffer = new byte[inpStream.Length];
                        inpStream.Read(buffer, 0, (int)inpStream.Length);
                        {
                            inpStream.Close();
                        }
                    }

                    if (buffer != null)
                    {
                        using (MemoryStream ms = new MemoryStream(buffer, 0, buffer.Length, false, true))
                        {
                            retVal = new Bitmap(ms);
                            ms.Close();
                        }
                    }
                }
            }
            catch
            { }

            return retVal;
        }

        /// <summary>
        /// Defaults to true, including when an error is swallowed, for example when the survey is
        /// not in the store. A completed subject is editable only when the survey allows edits and
        /// either the subject was not filtered out (FilteredOut -1) or filtered subjects may be
        /// changed. Example: completed, edits allowed, FilteredOut 3 and DoNotModifyFiltered set
        /// give false.
        /// </summary>
        public bool CanEditTaskSubject(int inSubjectID, Guid inSurveyID)
        {
            bool retVal = true;
            try
            {
                FSStoreSurvey store = (FSStoreSurvey)mStoreFolder.GetSurveyByID(inSurveyID);
                SubjectHeader subject = ResultsDAL.DAL.GetSubjectHeader(store.ID, Surveyor.ID, inSubjectID, false);
                if (subject != null && store != null)
                {
                    retVal = !subject.Completed
                        || (!store.QuickInfo.DontAllowEdit
                            && (subject.FilteredOut == -1
                                || !store.QuickInfo.DoNotModifyFiltered)
                      );
                }
            }
            catch { }
            return retVal;
        }

        /// <summary>
        /// True unless the stored survey disallows early completion; a missing survey or an error
        /// leaves it true.
        /// </summary>
        public bool CanSetTaskAsCompleted(Guid inSurveyID)
        {
            bool retVal = true;
            try
            {
                FSStoreSurvey store = (FSStoreSurvey)mStoreFolder.GetSurveyByID(inSurveyID);
                if (store != null)
                {
                    retVal = !store.QuickInfo.DisallowEarlyCompletion;
                }
            }
            catch { }
            return retVal;
        }

        /// <summary>
        /// Unlike CanEditTaskSubject, an incomplete subject gives false here; true needs a
        /// completed subject plus the same edit and filter rules.
        /// </summary>
        internal bool CanModifySurvey(SubjectHeader inSubject, Survey inSurvey)
        {
            return (inSubject.Completed && (!inSurvey.DontAllowEdit
                && (inSubject.FilteredOut == -1 || !inSurvey.DoNotModifyFiltered)));
        }

        /// <summary>
        /// True for an incomplete subject when early completion is allowed, unless the subject was
        /// returned and is being opened for the first time since.
        /// </summary>
        internal bool CanCompleteSurvey(SubjectHeader inSubject, Survey inSurvey)
        {
            return !inSubject.Completed && !inSurvey.DontAllowEarlyCompletion
                && (!inSubject.IsReturned || !inSubject.FirstTimeOpenedAfterReturned);
        }


        /// <summary>
        /// Writes an emulator message and a subject log line before a save; the surveyor comes from
        /// the subject once it has an ID (0 or more), otherwise from the engine. Errors are
        /// ignored.
        /// </summary>
        internal static void LogSave(PocketSurvey inSurvey, bool inFull, bool inCompleted, string inReason)
        {
            try
            {
                int currentSubjectID = inSurvey.CurrentSubject != null ? inSurvey.CurrentSubject.ID : -1;
                Guid surveyorID = currentSubjectID >= 0 ?
                    inSurvey.CurrentSubject.mSurveyorID :
                    inSurvey.Surveyor.ID;

                inSurvey.DoEmulatorMessage(string.Format("Initiating Save Full[{0}], Completed[{1}], Reason[{2}]", inFull, inCompleted, inReason));
                SubjectLogManager.AddLog(eSubjectLogAction.InitiatingSaveTask, inSurvey.UsableSurveyID, inSurvey.Survey.mName,
                    inSurvey.CurrentSubject != null ? inSurvey.CurrentSubject.GetDisplayDeviceIndex() : string.Empty,
                    string.Format("Full[{0}] Completed[{1}], SubjectID[{2}], SurveyorID[{3}], QuestionIdx[{4}], Reason[{5}]",
                    inFull, inCompleted, currentSubjectID, surveyorID, inSurvey.GetCurrentlyDisplayedQuestion(), inReason));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the running interview without ending it. Buckets are recalculated only for
        /// user-initiated saves, and a failure there is logged while the save goes on with no
        /// buckets. After answers are recorded, a Saved line is logged (placeholder 1 is the
        /// reason, 2 the question, 3 the surveyor) and, for multimedia surveys, the collection is
        /// saved under the subject ID, which the save has now assigned.
        /// </summary>
        internal static void SaveSurveyAndKeepOnRunning(PocketSurvey inSurvey, bool inWithMultiMedia, bool inUserInitiated, string inReason)
        {
            BucketSubject[] buckets = null;
            Subject subject = inSurvey.CurrentSubject;

            string xmlBuckets = null;

            LogSave(inSurvey, false, false, inReason);
            if (inUserInitiated)
            {
                try
                {
                    buckets = inSurvey.UpdateBucketsForSubject(subject.WasFilteredOut, subject.IsReturned,
                        subject.NotOriginalSurveyor, subject.GetDisplayDeviceIndex(), false, out xmlBuckets);
                }
                catch (System.Exception ex)
                {
                    Logger.AddExceptionTraceHard("while updating buckets", ex);
                }
            }

            int subjectID = inSurvey.RecordCurrentSubjectAnswers(true, false, false, inUserInitiated, false, inReason, buckets, xmlBuckets);
            try
            {
                int currQuestion = -1;
                string surveyorString = string.Empty;
                try
                {
                    currQuestion = inSurvey.GetCurrentlyDisplayedQuestion();
                }
#pragma warning disable 0168
                catch (Exception ex) { }
#pragma warning restore 0168
                try
                {
                    if (inSurvey.Surveyor != null)
                    {
                        surveyorString = inSurvey.Surveyor.ID.ToString();
                    }
                }
                catch
                {
                }
                SubjectLogManager.AddLog(eSubjectLogAction.Saved, inSurvey, inSurvey.CurrentSubject,
                    string.Format("Full, SubjectID[{0}], QuestionIdx[{2}], SurveyorID[{3}], Reason[{1}]"
                    , subjectID, inReason, currQuestion, surveyorString));
            }
#pragma warning disable 0168
            catch (Exception ex)
            {
            }
#pragma warning restore 0168
            if (inSurvey.Survey.EffetiveAcceptMultimedia)
            {
                MuMeHolder.MultiMedia.SaveCollection(inSurvey.CurrentSubject.ID, inSurvey.Survey.ID, true);
            }
        }


        /// <summary>
        /// These forward to the engine and need a loaded survey; after UnloadSurvey mPocketSurvey
        /// is null.
        /// </summary>
        internal int GetCurrentSurveyQuestionDisplayIdx()
        {
            return mPocketSurvey.GetCurrentSurveyQuestionDisplayIdx();
        }

        internal int GetCurrentSurveyQuestionID()
        {
            return mPocketSurvey.GetCurrentSurveyQuestionID();
        }

        internal int GetCurrentSurveyIterationIdx()
        {
            return mPocketSurvey.GetCurrentSurveyIterationID();
        }

        internal string GetCurrentSurveyIterationValue()
        {
            return mPocketSurvey.GetCurrentSurveyIterationValue();
        }

        internal int GetCurrentSurveyDefaultAttachmentFlags()
        {
            return mPocketSurvey.GetDefaultAttachmentFlags(mPocketSurvey.GetCurrentSurveyLogicQuestion());
        }

        #region emulator tools

        /// <summary>
        /// Builds a plain-text table of stored results per survey and surveyor. Names come from a
        /// freshly built store folder, and a surveyor shows as its name, else its user ID, else
        /// UNKNOWN with its ID. True when the database query succeeded, even with no results;
        /// otherwise outRetVal holds the error or exception text.
        /// </summary>
        internal static bool GetDeviceStatus(out string outRetVal)
        {
            bool retVal = false;
            outRetVal = string.Empty;

            try
            {
                ResultsDAL.DeviceSubjectInfo[] items;
                string errorMsg;
                if (ResultsDAL.DAL.GetDeviceSubjectsAllInfo(out items, out errorMsg))
                {
                    FSStoreFolder folder = new FSStoreFolder(GenInfo.FilesDirName, GenInfo.FilesPath, false);
                    if (!folder.ExistIndexFile())
                    {
                        folder.GenerateIndexFile();
                    }

                    if (items.Length > 0)
                    {
                        StringBuilder sb = new StringBuilder();

                        sb.Append("Survey | Surveyor | Count\r\n");
                        ISurveyStoreSurvey store;
                        string surveyText;
                        string surveyorText;
                        foreach (ResultsDAL.DeviceSubjectInfo item in items)
                        {
                            store = folder.GetSurveyByID(item.SurveyID);
                            if (store == null)
                            {
                                surveyText = "UNKNOWN " + item.SurveyID.ToString();
                            }
                            else
                            {
                                surveyText = store.Name;
                            }

                            if (!string.IsNullOrEmpty(item.SurveyorName))
                            {
                                surveyorText = item.SurveyorName;
                            }
                            else if (!string.IsNullOrEmpty(item.UserID))
                            {
                                surveyorText = item.UserID;
                            }
                            else
                            {
                                surveyorText = "UNKNOWN " + item.SurveyorID.ToString();
                            }

                            sb.Append(string.Format("{0} | {1} | {2}\r\n", surveyText, surveyorText, item.SubjectCount));
                        }
                        outRetVal = sb.ToString();
                    }
                    else
                    {
                        outRetVal = "No Results Stored on device";
                    }
                    retVal = true;
                }
                else
                {
                    outRetVal = errorMsg;
                }
            }
            catch (Exception ex)
            {
                outRetVal = ex.ToString();
            }
            return retVal;
        }

        #region HTML printing

        /// <summary>
        /// Reads an embedded resource as text; a missing name gives a null stream and the
        /// StreamReader constructor then throws, which the HTML builders catch.
        /// </summary>
        private static string GetResourceString(Assembly inAssembly, string inResourceName)
        {
            string output = string.Empty;

            using (StreamReader reader = new StreamReader(inAssembly.GetManifestResourceStream(inResourceName)))
            {
                output = reader.ReadToEnd();
            }
            return output;
        }

        /// <summary>
        /// Renders one result as an HTML page from embedded templates. The answer-rows template is
        /// split on commas into chapter, topic and question formats, so commas inside a part shift
        /// the pieces. The chapter tables are formatted with the text direction while "{0}" is put
        /// back for later filling: "&lt;table dir='{0}'&gt;{1}&lt;/table&gt;" becomes "&lt;table
        /// dir='rtl'&gt;{0}&lt;/table&gt;". Templates go through string.Format, so literal braces
        /// in them must be doubled. Any failure gives an empty string.
        /// </summary>
        internal static string GetResultHTML(Survey inSurvey, Subject inSubject, SubjectHeader inSubjectHeader, ISubjectAdditionalData inAdditionalData, out string outTitle)
        {
            string retVal = string.Empty;
            string scoreTable = string.Empty;
            string innerViewText = string.Empty;
            string mainAnswerTable = string.Empty;
            string innerQAAnswerTable = string.Empty;
            string footerText = string.Empty;
            string resultText = string.Empty;
            string htmlText = string.Empty;
            string headerTable = string.Empty;

            string dir = inSurvey.IsRTL ? "rtl" : "ltr";
            outTitle = string.Empty;

            try
            {
                // When no subject object is given it is loaded from the database through the
                // header's ID.
                Subject subject = inSubject != null ? inSubject :
                    ResultsDAL.DAL.GetSubject(inSurvey.ID, Guid.Empty, inSubjectHeader.ID, false);
                Assembly me = Assembly.GetExecutingAssembly();
                htmlText = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.HTMLWrapper.htm");
                innerViewText = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.InnerObservationView.txt");
                scoreTable = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.ScoreTable.txt");

                innerQAAnswerTable = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.QAChaptersTable.txt");
                mainAnswerTable = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.MainChaptersTable.txt");
                string qTable = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.AnswerRows.txt");

                headerTable = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.ObservationHeaderTable.txt");

                SurveyOutput.ObservationFormat format = new SurveyOutput.ObservationFormat();
                string[] strs = qTable.Split(new char[] { ',' });

                format.QuestionTable = new SurveyOutput.QuestionTableFormat();

                format.QuestionTable.ChapterFormat = strs[0];
                format.QuestionTable.TopicFormat = strs[1];
                format.QuestionTable.QuestionFormat = strs[2];

                format.MainAnswerTable = string.Format(mainAnswerTable, dir, "{0}");
                format.QAAnswerTable = string.Format(innerQAAnswerTable, dir, "{0}");

                //Scores format
                format.ScoresTable = new SurveyOutput.ScoresTableFormat();
                format.ScoresTable.HeaderColumn = "<td>{0}</td>";
                format.ScoresTable.LastBodyRowStart = "<tr style='font-weight:bold'>";
                format.ScoresTable.LastBodyRowEnd = "</tr>";
                format.ScoresTable.BodyRowStart = "<tr>";
                format.ScoresTable.BodyRowEnd = "</tr>";
                format.ScoresTable.LastBodyColumnStart = "<td style='font-weight:bold'>";
                format.ScoresTable.LastBodyColumnEnd = "</td>";
                format.ScoresTable.BodyColumnStart = "<td>";
                format.ScoresTable.BodyColumnEnd = "</td>";
                format.ScoresTable.CellFormat = "{0:F2}";

                format.ScoreTable = scoreTable;
                format.ObservationHeaderTable = headerTable;
                format.Observation = innerViewText;
                format.Footer = footerText;
                format.StringEncoder = new SurveyOutput.EncodeString(UIHelper.MyMakeHTML);
                SurveyOutput.ResultOutputParams outputParams = new SurveyOutput.ResultOutputParams();
                outputParams.UseHebrew = false;
                outputParams.ShowScores = true;
                outputParams.ShowQASection = false;
                outputParams.ShowDoNotReview = true;
                outputParams.ShowDoNotShowSurveyor = false;
                outputParams.OnlyRenderQuestionWithAnswers = false;
                outputParams.TextType = eTextType.Default;

                resultText = SurveyOutput.GetResultText(subject.IDForClient, inSurvey, subject, format, outputParams, Instance.Surveyor.mName, inAdditionalData);

                string title;
                // The wrapper template takes the title as {0} and the rendered body as {1}.
                outTitle = title = string.Format("Observation {0} - Survey {1}", subject.IDForClientText, inSurvey.mName);

                retVal = string.Format(htmlText, title, resultText);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return retVal;

        }

        /// <summary>
        /// Same approach as GetResultHTML for a blank survey; the rows template here must hold five
        /// comma-separated parts, the last two being the question format with instructions and the
        /// answer delimiter.
        /// </summary>
        internal static string GetSurveyHTML(Survey inSurvey, out string outTitle)
        {
            string retVal = string.Empty;
            string innerViewText = string.Empty;
            string innerQAAnswerText = string.Empty;
            string mainAnswerText = string.Empty;
            string mainHtmlText = string.Empty;
            string footerText = string.Empty;
            string surveyText = string.Empty;
            string dir = inSurvey.IsRTL ? "rtl" : "ltr";
            outTitle = string.Empty;

            try
            {
                Assembly me = Assembly.GetExecutingAssembly();
                mainHtmlText = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.HTMLWrapper.htm");
                innerViewText = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.InnerSurveyView.txt");
                innerQAAnswerText = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.QAChaptersTable.txt");
                mainAnswerText = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.MainChaptersTableWithInstruct.txt");
                string qTable = GetResourceString(me, "SurveyToGo.Pocket.ClientCommon.Resources.AnswerRowsWithInstruct.txt");

                SurveyOutput.SurveyFormat format = new SurveyOutput.SurveyFormat();
                string[] strs = qTable.Split(new char[] { ',' });

                format.QuestionTable = new SurveyOutput.QuestionTableFormat();
                format.QuestionTable.ChapterFormat = strs[0];
                format.QuestionTable.TopicFormat = strs[1];
                format.QuestionTable.QuestionFormat = strs[2];
                format.QuestionTable.QuestionFormatWithInstructions = strs[3];
                format.QuestionTable.AnswerDelimiter = strs[4];

                format.MainAnswerTable = string.Format(mainAnswerText, dir, "{0}");
                format.QAAnswerTable = string.Format(innerQAAnswerText, dir, "{0}");
                format.Survey = innerViewText;
                format.Footer = footerText;
                format.StringEncoder = new SurveyOutput.EncodeString(UIHelper.MyMakeHTML);
                SurveyOutput.SurveyOutputParams surveyParams = new SurveyOutput.SurveyOutputParams();

                surveyParams.UseHebrew = false;
                surveyParams.ShowQASection = false;
                surveyParams.ShowDoNotReview = true;
                surveyParams.TextType = eTextType.Default;

                surveyText = SurveyOutput.GetSurveyText(inSurvey, format, surveyParams);
                string title;
                outTitle = title = string.Format("Survey {0}", inSurvey.mName);
                retVal = string.Format(mainHtmlText, title, surveyText);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return retVal;
        }

        #endregion

        #endregion
        
        /// <summary>
        /// Forwards a GPS fix to the engine only while a main question form is on screen; errors
        /// are ignored.
        /// </summary>
        public void OnGpsLocation(Location location)
        {
            try
            {
                if (mQuestionFormShowing)
                {
                    mPocketSurvey.OnGPSLocation(new CoordinatesImpl(location));
                }
            }
            catch
            {
            }
        }

        internal static string GetRootDir()
        {
            return GenInfo.BaseDrive;
        }

        /// <summary>
        /// First SD card path, or an empty string when there is none.
        /// </summary>
        internal static string GetSDCardDir()
        {
            string[] sdcards = GenInfo.GetSDCards();
            if (sdcards == null || sdcards.Length == 0)
            {
                return string.Empty;
            }
            return sdcards[0];
        }

        /// <summary>
        /// Expands $ROOT$ and $SDCARD$, turns forward slashes into backslashes, then collapses
        /// doubled backslashes in one pass, which absorbs a separator at the end of a substituted
        /// folder. Example: card folder \SD\ and "$SDCARD$/media/a.jpg" give \SD\\media\a.jpg and
        /// then \SD\media\a.jpg. With no card the token becomes empty.
        /// </summary>
        public static string FixLocalPath(string inPath)
        {
            string retVal = inPath;
            if (!string.IsNullOrEmpty(inPath))
            {
                string rootDir = UILogic.GetRootDir();
                string sdCardDir = UILogic.GetSDCardDir();

                retVal = retVal.Replace("$ROOT$", rootDir);
                retVal = retVal.Replace("$SDCARD$", sdCardDir);
                retVal = retVal.Replace(@"/", @"\");
                retVal = retVal.Replace(@"\\", @"\");
            }

            return retVal;
        }

        /// <summary>
        /// Replaces the engine for the given survey; the close action reaches only the scriptable
        /// engine.
        /// </summary>
        public void SetScriptMode(Survey inSurvey, Action<int> inCloseAction)
        {
            mPocketSurvey = CreatePocketSurvey(inSurvey, inCloseAction);
        }

        /// <summary>
        /// Surveys flagged RunAsDimensions get the scriptable engine with the close action; all
        /// others get a plain engine and the action is dropped.
        /// </summary>
        private PocketSurvey CreatePocketSurvey(Survey inSurvey, Action<int> inCloseAction)
        {
            if (inSurvey.RunAsDimensions)
            {
                return new ScriptablePocketSurvey(inCloseAction);
            }
            return new PocketSurvey();
        }

        /// <summary>
        /// For each listed UI part the survey's own text wins when it is non-empty, otherwise the
        /// built-in resource string is used; any other part goes through GetSurveyTextWithDefault.
        /// The engine must have a survey loaded.
        /// </summary>
        public static string GetSurveyText(PocketSurvey inPocketSurvey, eUIPartsSubType inText)
        {
            string retVal = string.Empty;
            switch (inText)
            {
                case eUIPartsSubType.QuestionCounterResetText:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionCounterResetTextT))
                    {
                        retVal = ResMgr.GetString(PocketQuestion.eQuestionStrings.QuestionCounterResetText);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionCounterResetTextT;
                    }
                    break;

                case eUIPartsSubType.QuestionNumericResetText:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionNumericResetTextT))
                    {
                        retVal = ResMgr.GetString(PocketQuestion.eQuestionStrings.QuestionNumericResetText);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionNumericResetTextT;
                    }
                    break;

                case eUIPartsSubType.QuestionStopperResetText:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionStopperResetTextT))
                    {
                        retVal = ResMgr.GetString(PocketQuestion.eQuestionStrings.QuestionStopperResetText);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionStopperResetTextT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormSurveyCanceled:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormSurveyCanceledT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.msg_QuestionForm_SurveyCanceled);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormSurveyCanceledT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormSurveyFiltered:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormSurveyFilteredT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.msg_QuestionForm_SurveyFiltered);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormSurveyFilteredT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormCannotExit:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormCannotExitT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.QuestionCannotExit);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormCannotExitT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormSureToCancelNoSave:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormSureToCancelNoSaveT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.ques_QuestionForm_SureToCancelNoSave);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormSureToCancelNoSaveT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormSureToCancel:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormSureToCancelT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.ques_QuestionForm_SureToCancel);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormSureToCancelT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormSaved:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormSavedT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.msg_QuestionForm_Saved);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormSavedT;
                    }
                    break;

                case eUIPartsSubType.PromptOnSubmitText:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.PromptOnSubmitTextT))
                    {
                        retVal = ResMgr.GetString(eUILogicString.PromptOnSubmitText);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.PromptOnSubmitTextT;
                    }
                    break;

                case eUIPartsSubType.PromptOnCancelText:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.PromptOnCancelTextT))
                    {
                        retVal = ResMgr.GetString(eUILogicString.PromptOnCancelText);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.PromptOnCancelTextT;
                    }
                    break;

                case eUIPartsSubType.PromptOnFilterText:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.PromptOnFilterTextT))
                    {
                        retVal = ResMgr.GetString(eUILogicString.PromptOnFilterText);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.PromptOnFilterTextT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormAddChild:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormAddChildSurveyT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.QuestionFormAddChild);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormAddChildSurveyT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormEditChild:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormEditChildSurveyT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.QuestionFormEditChild);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormEditChildSurveyT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormFastSwitch:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormDoFastSwitchT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.QuestionFormFastSwitch);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormDoFastSwitchT;
                    }
                    break;

                case eUIPartsSubType.QuestionFormFastSwitchAddNew:
                    if (string.IsNullOrEmpty(inPocketSurvey.Survey.QuestionFormFastSwitchAddNewT))
                    {
                        retVal = ResMgr.GetString(eResStringsQuestionForm.QuestionFormFastSwitchAddNew);
                    }
                    else
                    {
                        retVal = inPocketSurvey.Survey.QuestionFormFastSwitchAddNewT;
                    }
                    break;

                default:
                    retVal = GetSurveyTextWithDefault(inPocketSurvey.Survey, inText);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Asks the survey for the part's text and falls back to the resource string for the same
        /// part; errors give an empty string.
        /// </summary>
        public static string GetSurveyTextWithDefault(Survey inSurvey, eUIPartsSubType inPart)
        {
            string retVal = string.Empty;
            try
            {
                retVal = inSurvey.GetSurveyUIText(inPart);
                if (string.IsNullOrEmpty(retVal))
                {
                    retVal = ResMgr.GetString(inPart);
                }
            }
            catch
            {
            }
            return retVal;

        }
        
        /// <summary>
        /// The format resource is used as a plain header, followed by one "name: count" line per
        /// archived survey in sorted order; with nothing archived the empty-archive text is
        /// returned.
        /// </summary>
        public string GetArchiveContentsString()
        {
            string retVal = string.Empty;
            SurveyResults[] results = GetArchivedResults();
            if (results != null && results.Length > 0)
            {
                //add all results and their count
                StringBuilder sb = new StringBuilder(ResMgr.GetString(eUILogicString.uilogic_archive_ContentsFmt));
                foreach (SurveyResults result in results)
                {
                    sb.Append(string.Format("{0}: {1}\n", result.SurveyName, result.ResultCount));
                }

                retVal = sb.ToString();
            }
            else
            {
                //if no results return string that says there are no results
                retVal = ResMgr.GetString(eUILogicString.uilogic_archive_empty);
            }
            return retVal;
        }

        /// <summary>
        /// Lists only surveys still present in the store, so archive counts for surveys no longer
        /// stored are left out. An error stops the loop and returns what was collected, sorted.
        /// </summary>
        public SurveyResults[] GetArchivedResults()
        {
            List<SurveyResults> retVal = new List<SurveyResults>();
            try
            {
                Dictionary<Guid, int> surveysResultCount;
                if (ResultsDAL.DAL.ReadArchiveSurveyResultCount(out surveysResultCount) && surveysResultCount != null && surveysResultCount.Count > 0)
                {
                    foreach (ISurveyStoreSurvey survey in this.StoreSurveys)
                    {
                        FSStoreSurvey ssurvey = (FSStoreSurvey)survey;
                        if (surveysResultCount.ContainsKey(ssurvey.ID))
                        {
                            SurveyResults results = new SurveyResults();
                            results.ResultCount = surveysResultCount[ssurvey.ID];
                            results.SurveyName = ssurvey.Name;
                            retVal.Add(results);
                        }
                    }
                }
            }
            catch { }
            retVal.Sort();
            return retVal.ToArray();
        }

        /// <summary>
        /// Loads all counts for the current surveyor on first use after a clear, then answers from
        /// memory; a survey without an entry gives 0.
        /// </summary>
        public int GetSurveyResultCount(Guid inSurveyID)
        {
            int retVal = -1;
            lock(typeof(Dictionary<Guid, int>))
            {
                if(mResultCount == null)
                {
                    ResultsDAL.DAL.ReadMainSurveyResultCount(mSurveyor.ID, out mResultCount);
                }
                if (mResultCount.ContainsKey(inSurveyID))
                {
                    retVal = mResultCount[inSurveyID];
                }
                else
                {
                    retVal = 0;
                }
            }
            return retVal;
        }

        /// <summary>
        /// No-op while the cache is unloaded, since the next load reads fresh counts from the
        /// database anyway.
        /// </summary>
        public void IncResultCount(Guid inSurveyID)
        {
            lock(typeof(Dictionary<Guid, int>))
            {
                if (mResultCount != null)
                {
                    if (mResultCount.ContainsKey(inSurveyID))
                    {
                        mResultCount[inSurveyID] = mResultCount[inSurveyID] + 1;
                    }
                    else
                    {
                        mResultCount.Add(inSurveyID, 1);
                    }
                }
            }
        }

        public void DecResultCount(Guid inSurveyID)
        {
            lock (typeof(Dictionary<Guid, int>))
            {
                if (mResultCount != null && mResultCount.ContainsKey(inSurveyID))
                {
                    mResultCount[inSurveyID] = mResultCount[inSurveyID] - 1;
                }
            }
        }

        /// <summary>
        /// Used after a bulk delete; like the other updaters, it leaves an unloaded cache alone.
        /// </summary>
        private void ZeroResultCount(Guid inSurveyID)
        {
            lock (typeof(Dictionary<Guid, int>))
            {
                if (mResultCount != null && mResultCount.ContainsKey(inSurveyID))
                {
                    mResultCount[inSurveyID] = 0;
                }
            }
        }

        public void ClearResultCount()
        {
            lock (typeof(Dictionary<Guid, int>))
            {
                mResultCount = null;
            }
        }

        /// <summary>
        /// Blocks non-results background syncs while survey screens are shown; ShowMainForm undoes
        /// it with PreventSynchronizing(false).
        /// </summary>
        public bool PrepareToShowSurvey()
        {
            return PreventSynchronizing(true);
        }

        public bool ShowMainForm(ISTGForm inForm, FSStoreSurvey inSurvey, out bool shouldReload)
        {
            return ShowMainForm(inForm, inSurvey, null, true, out shouldReload);
        }
        
        /// <summary>
        /// Selects and loads the survey, builds the main form, blocks syncs, refreshes live quotas
        /// and shows the form modally, then unblocks syncs. With auto-sync on, an idle timer of one
        /// sync interval is armed during the form. A Retry result asks for a sync: it runs now if
        /// none is running; otherwise it waits up to 40 rounds of 600 ms (24 seconds) pumping
        /// messages and then tries a silent survey sync. shouldReload is true when no sync is still
        /// running.
        /// </summary>
        public bool ShowMainForm(ISTGForm inForm, FSStoreSurvey inSurvey, Task ioTask, bool inShowMain, out bool shouldReload)
        {
            shouldReload = false;
            bool retVal = SetCurrentSurvey(inSurvey);
            if (retVal)
            {
                mMainForm = MainFormV2.Form(mPocketSurvey, mPersistentSubject != null);
                mPersistentSubject = null; // just once!
                mInMainForm = true;

                if (GenInfo.AutoSync)
                {
                    DlgUtil.SetFormIdleTimer(GenInfo.AutoSyncInterval * 1000);
                }

                // A cached question form is re-bound to the engine just created by
                // SetCurrentSurvey.
                if (mQuestionForm != null)
                {
                    mQuestionForm.InitQForm(mPocketSurvey);
                }

                PrepareToShowSurvey();
                ReloadLiveQuotas(mPocketSurvey); // reload for live quotas

                DialogResult res = DlgUtil.DoModal(inForm, mMainForm);
                
                PreventSynchronizing(false);

                if (GenInfo.AutoSync)
                {
                    DlgUtil.SetFormIdleTimer(-1);
                    if (res == DialogResult.Retry)
                    {
                        if (!Synchronizing)
                        {
                            Synchronize(null);
                        }
                        else
                        {
                            for (int i = 0; Synchronizing && i < 40; i++)
                            {
                                Application.DoEvents();
                                System.Threading.Thread.Sleep(300);
                                Application.DoEvents();
                                System.Threading.Thread.Sleep(300);
                                Application.DoEvents();
                            }

                            if (!Synchronizing)
                            {
                                try
                                {
                                    SyncSurveys(true);
                                }
                                catch { }
                            }
                        }

                        shouldReload = !Synchronizing;
                    }
                }

                mInMainForm = false;
            }
            return retVal;
        }

        /// <summary>
        /// Refreshes quotas only for surveys with live quotas that have quotas defined, and only
        /// when connected; errors are logged.
        /// </summary>
        private static void ReloadLiveQuotas(PocketSurvey inPSurvey)
        {
            try
            {
                if (inPSurvey.Survey.LiveQuotas 
                    && inPSurvey.Survey.HasQuotas
                    && ConnectionMgr.Manager.ConnectionState == eConnectionState.Connected)
                {
                    inPSurvey.ReloadQuotas();
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("UILogic::ReloadLiveQuotas", ex);
            }
        }

        public bool SetCurrentSurvey(Guid inSurveyID)
        {
            return SetCurrentSurvey((FSStoreSurvey)mStoreFolder.GetSurveyByID(inSurveyID));
        }

        /// <summary>
        /// For a different survey instance, the old engine, extension survey and stored survey are
        /// unloaded (unload errors ignored) before the new one is loaded. For the same instance
        /// only the engine's reload setup runs. The selected survey changes only when loading
        /// succeeds.
        /// </summary>
        public bool SetCurrentSurvey(FSStoreSurvey inSurvey)
        {
            bool retVal = false;
            if (mSelectedSurvey != inSurvey)
            {
                if(mSelectedSurvey != null)
                {
                    UnloadSurvey();
                    ExtensionDllMgr.Manager.EndSurvey();
                    try
                    {
                        mSelectedSurvey.Unload();
                    }
                    catch { }

                }
                ExtensionDllMgr.Manager.StartSurvey();
                retVal = LoadSurvey(inSurvey);
            }
            else
            {
                retVal = true;
                if (mPocketSurvey != null)
                {
                    mPocketSurvey.InitSurveyReload();
                }
            }
            if (retVal)
            {
                mSelectedSurvey = inSurvey;
            }
            return retVal;
        }

        /// <summary>
        /// Deletes every listed subject except those flagged upload-after-stopped, and, when the
        /// survey allows deleting incomplete interviews only, except completed ones. After the
        /// database delete succeeds, multimedia, buckets, assignment executions and tasks are
        /// updated, the cached count is set to 0, the list reloaded and each deletion logged.
        /// Returns false, changing nothing else, when the database delete fails.
        /// </summary>
        public bool DeleteAllsSubjectsOfCurrentSurvey()
        {
            bool retVal = false;
            List<SubjectHeader> headers = new List<SubjectHeader>();
            List<int> list = new List<int>();
            foreach (SubjectHeader header in mPocketSurvey.SubjectHeaders)
            {
                if (!header.IsUploadAfterStopped)
                {
                    if (!mPocketSurvey.Survey.AllowDeleteOfIncompleteInterviewsOnly || !header.Completed)
                    {
                        headers.Add(header);
                        list.Add(header.ID);
                    }
                }
            }
            int[] subjectIDs = list.ToArray();

            try
            {
                Logger.AddTrace("Deleting all subjects - survey {0}({1}), IDs[{2}]",
                    mPocketSurvey.Survey.mName, mPocketSurvey.Survey.ID, DBUtils.GetIntArrAsString(subjectIDs));
            }
            catch { }

            if(ResultsDAL.DAL.DeleteSurveyResults(mPocketSurvey.Survey.ID, mPocketSurvey.Surveyor.ID, false, subjectIDs))
            {
                MuMeHolder.MultiMedia.RemoveSubjectIDs(subjectIDs);
                BucketMgr.Manager.DeleteSubjectsBuckets(subjectIDs, false);
                AssigningMgr.Manager.DecreaseExecutings(headers);
                TaskMgr.Manager.SubjectsDeleted(subjectIDs);
                ZeroResultCount(mPocketSurvey.Survey.ID);
                mPocketSurvey.ReloadSubjects(null);

                try
                {
                    foreach (SubjectHeader header in headers)
                    {
                        SubjectLogManager.AddLog(eSubjectLogAction.Deleted, mPocketSurvey, header, string.Empty);
                    }
                }
                catch { }
                retVal = true;
            }

            return retVal;
        }

        public bool SetSubjectOfCurrentSurveyCompletedManually(SubjectHeader ioSubject, bool inCompleted)
        {
            Task task = null;
            return SetSubjectOfCurrentSurveyCompletedManually(ioSubject, inCompleted, Guid.Empty, ref task);
        }

        /// <summary>
        /// Needs either an engine with a survey or an inSurveyID found in the store; otherwise it
        /// returns false without touching the subject. The manual-completion flag is only ever
        /// turned on here, never back off. Logging differs by direction, a returned subject loses
        /// its first-time-after-return flags, the subject's task is found when none was given and
        /// told about the change, and the completion is stored using the KeepAllVisitedAnswers
        /// setting of whichever survey was found.
        /// </summary>
        public bool SetSubjectOfCurrentSurveyCompletedManually(SubjectHeader ioSubject, bool inCompleted, Guid inSurveyID, ref Task ioTask)
        {
            bool retVal = false;
            FSStoreSurvey extSurvey = null;
            bool bValid = true;
            if (mPocketSurvey != null && mPocketSurvey.Survey != null)
            {
                Logger.AddTrace("SetComplete Survey - {0}({1}) subjid = {2}", mPocketSurvey.Survey.mName, mPocketSurvey.Survey.ID,
                                        ioSubject.ID);
            }
            else
            {
                if (inSurveyID != Guid.Empty)
                {
                    extSurvey = (FSStoreSurvey)mStoreFolder.GetSurveyByID(inSurveyID);
                }
                if(extSurvey != null)
                {
                    Logger.AddTrace("SetComplete Survey - {0}({1}) subjid = {2}", extSurvey.Name, extSurvey.ID,
                                        ioSubject.ID);
                }
                else
                {
                    bValid = false;
                }
            }

            if(bValid)
            {
                ioSubject.Completed = inCompleted;
                ioSubject.WasManuallyCompletedOnClient |= inCompleted;
                
                try
                {
                    if (inCompleted)
                    {
                        SubjectLogManager.AddLog(eSubjectLogAction.MarkedAsComplete,
                            ioSubject.SurveyID, 
                            (mPocketSurvey != null && mPocketSurvey.Survey != null ? mPocketSurvey.Survey.mName : extSurvey.Name),
                            ioSubject.GetDisplayDeviceIndex(), ioTask == null ? "From Subject" : "From Task");
                      
                        SubjectLogManager.AddLog(eSubjectLogAction.Submitted, 
                            ioSubject.SurveyID,
                            mPocketSurvey != null && mPocketSurvey.Survey != null ? mPocketSurvey.Survey.mName : extSurvey.Name,
                            ioSubject.GetDisplayDeviceIndex(), "SetAsCompleted");
                    }
                    else
                    {
                        SubjectLogManager.AddLog(eSubjectLogAction.MarkedAsIncomplete, mPocketSurvey, ioSubject, "SetAsCompleted false");
                    }
                }
                catch
                {
                }

                if (ioSubject.FirstTimeOpenedAfterReturned)
                {
                    ioSubject.FirstTimeOpenedAfterReturned = false;
                    ioSubject.SavedForSurveyor = false;
                }

                if (ioTask == null)
                {
                    ioTask = GetSubjectTask(ioSubject);
                }

                if (ioTask != null)
                {
                    TaskMgr.Manager.SubjectCompletedTask(ioTask, ioSubject.ID, inCompleted, true);
                }
                ResultsDAL.DAL.SetCompleted(ioSubject, null,
                    mPocketSurvey != null && mPocketSurvey.Survey != null ? mPocketSurvey.Survey.KeepAllVisitedAnswers : extSurvey.QuickInfo.KeepAllVisitedAnswers,
                    true, inCompleted);

                ToggleSyncTimer(); // whenever we mark results as completed we nudge the results specifically
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Loads the header for the current surveyor; a missing header reaches InnerDoDeleteSubject
        /// as null, which reports outIsUploading true and returns false.
        /// </summary>
        public bool DeleteSubject(int inSubjectID, Guid inSurveyID, out bool outIsUploading)
        {

            SubjectHeader subjectHeader = ResultsDAL.DAL.GetSubjectHeader(inSurveyID, mSurveyor.ID, inSubjectID, false);
            return InnerDoDeleteSubject(subjectHeader, inSurveyID, false, false, true, out outIsUploading);
        }

        /// <summary>
        /// Deletes without the deletion progress report and, on success, adds a regular progress
        /// report for the subject instead.
        /// </summary>
        public bool DeleteSubjectOfCurrentSurvey(Subject inSubject, bool inDoNotDecExe, out bool outIsUploading)
        {
            bool retVal = InnerDoDeleteSubject(SubjectHeader.FromSubject(inSubject), mPocketSurvey.Survey.ID, inDoNotDecExe, false, false, out outIsUploading);
            if (retVal)
            {
                UploadMgr.AddSubjectProgressReport(inSubject, true);
            }

            return retVal;
        }

        public bool DeleteSubjectOfCurrentSurvey(SubjectHeader inSubject, bool inDoNotDecExe, out bool outIsUploading)
        {
            return InnerDoDeleteSubject(inSubject, mPocketSurvey.Survey.ID, inDoNotDecExe, false, true, out outIsUploading);
        }
        
        /// <summary>
        /// Like the Subject overload, except that a returned subject gets a deletion progress
        /// report (second argument false) instead of the regular one.
        /// </summary>
        private bool DoDeleteSubject(Subject inSubject, Guid inSurveyID, bool inDoNotDecExe, bool inDeleteByParent, out bool outIsUploading)
        {
            bool retVal = InnerDoDeleteSubject(SubjectHeader.FromSubject(inSubject), inSurveyID, inDoNotDecExe, false, false, out outIsUploading);
            if (retVal)
            {
                if(inSubject.IsReturned)
                {
                    UploadMgr.AddSubjectProgressReportDeleted(SubjectHeader.FromSubject(inSubject), false);
                    return retVal;
                }
                UploadMgr.AddSubjectProgressReport(inSubject, true);
            }
            return retVal;
        }

        /// <summary>
        /// Marks the subject deleted, drops its buckets and then purges deleted rows; the rest runs
        /// only when the purge succeeds. Children are deleted recursively without decreasing
        /// assignment executions, are logged as deleted by parent, and get deletion reports. Then
        /// come the count, multimedia, executions (unless inDoNotDecExe), tasks, a list reload when
        /// it belongs to the loaded survey, and an optional deletion report. A null header or a
        /// failed mark sets outIsUploading so callers only hide the row; the children's calls
        /// overwrite that out value.
        /// </summary>
        private bool InnerDoDeleteSubject(SubjectHeader inSubject, Guid inSurveyID, bool inDoNotDecExe, bool inDeleteByParent, bool inAddSPR, out bool outIsUploading)
        {
            bool retVal = false;
            outIsUploading = false;

            if (inSubject != null && ResultsDAL.DAL.SetSubjectDeleted(inSubject.ID))
            {
                BucketMgr.Manager.DeleteSubjectsBuckets(new int[] { inSubject.ID }, false);

                Logger.AddTrace("Deleting subject - {1} - survey ({0})", inSurveyID, inSubject.ID);
                if (ResultsDAL.DAL.DeleteDeletedSubject())
                {
                    try
                    {
                        SubjectLogManager.AddLog(eSubjectLogAction.Deleted, mPocketSurvey, inSubject, string.Empty);
                        if (inDeleteByParent)
                        {
                            SubjectLogManager.AddLog(eSubjectLogAction.DeletedBecauseOfParent, mPocketSurvey, inSubject, string.Empty);
                        }
                    }
                    catch
                    {
                    }

                    List<SubjectHeader> headers = ResultsDAL.DAL.GetChildSubjectsHeaders(inSubject.ID, false);
                    if (headers != null && headers.Count > 0)
                    {
                        foreach (SubjectHeader header in headers)
                        {
                            InnerDoDeleteSubject(header, header.SurveyID, true, true, true, out outIsUploading);
                        }
                    }

                    DecResultCount(inSurveyID);
                    MuMeHolder.MultiMedia.RemoveSubjectIDs(new int[] { inSubject.ID });
                    if (!inDoNotDecExe)
                    {
                        AssigningMgr.Manager.DecreaseExecutings(inSubject);
                    }
                    TaskMgr.Manager.SubjectsDeleted(new int[] { inSubject.ID });
                    if (mPocketSurvey != null && mPocketSurvey.Survey != null && mPocketSurvey.Survey.ID == inSurveyID)
                    {
                        mPocketSurvey.ReloadSubjects(null);
                    }

                    if (inAddSPR)
                    {
                        UploadMgr.AddSubjectProgressReportDeleted(inSubject, true);
                    }

                    retVal = true;
                }
            }
            else
            {
                //just hide it from the list 
                outIsUploading = true;
            }

            return retVal;
        }

        /// <summary>
        /// Looks the header up for the current surveyor; false when it does not exist.
        /// </summary>
        public bool LockSubjectOfCurrentSurveyForEdit(Guid inSurveyID, int inSubjectID)
        {
            bool retVal = false;
            SubjectHeader header = ResultsDAL.DAL.GetSubjectHeader(inSurveyID, mSurveyor.ID, inSubjectID, false);
            if (header != null)
            {
                retVal = LockSubjectOfCurrentSurveyForEdit(header);
            }
            return retVal;
        }

        /// <summary>
        /// Marks the subject excluded while it is being edited, attaches its task and loads the
        /// full subject into the engine. The question-form methods clear the exclusion when the
        /// form closes; when the exclusion cannot be set, nothing is loaded and false is returned.
        /// </summary>
        public bool LockSubjectOfCurrentSurveyForEdit(SubjectHeader inSubject)
        {
            bool retVal = false;
            Task task = null;

            if (ResultsDAL.DAL.SetSubjectExcluded(inSubject.ID, true))
            {
                task = GetSubjectTask(inSubject);
                mPocketSurvey.CurrTask = task;
                // Load complete subject
                mPocketSurvey.SetCurrentSubject(inSubject);
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Only subjects with a positive TaskID are looked up, and only an exact single match is
        /// returned; errors are logged and give null.
        /// </summary>
        private static Task GetSubjectTask(SubjectHeader inSubject)
        {
            Task retVal = null;
            try
            {
                if (inSubject != null && inSubject.TaskID > 0)
                {
                    ResultsDAL.TaskFilter filter = new ResultsDAL.TaskFilter();
                    filter.TaskIDs = new int[] { inSubject.TaskID };
                    Tasks tasks = TaskMgr.Manager.GetTasks(filter);
                    if (tasks != null && tasks.Count == 1)
                    {
                        retVal = tasks[0];
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("UILogic::GetSubjectTask", ex);
            }
            return retVal;
        }

        public bool SurveyAvailable(Guid inSurveyID)
        {
            return mStoreFolder.GetSurveyByID(inSurveyID) != null;
        }
        
        #region Follow up related

        /// <summary>
        /// inEditSubjectID -1 starts a new child subject; otherwise that subject is loaded for
        /// editing with an empty surveyor filter.
        /// </summary>
        public bool StartChildQuestionForm(Guid inSurveyID, int inEditSubjectID, ISTGForm inForm,
            bool inUserPersistant, PocketSurvey inParentSurvey, bool inIsFollowupSurvey, IVariablesRO inExternalParams, 
            out bool outCanceled, out bool outSubjectListReloaded, out Subject outSubject, out IVariables outParams)
        {
            Subject editSubject = null;
            if (inEditSubjectID != -1)
            {
                editSubject = ResultsDAL.DAL.GetSubject(inSurveyID, Guid.Empty, inEditSubjectID, false);
            }
            return StartChildQuestionForm(inSurveyID, editSubject, inForm, inEditSubjectID != -1, inUserPersistant, inParentSurvey,
                inIsFollowupSurvey, inExternalParams, out outCanceled, out outSubjectListReloaded, out outSubject, out outParams);
        }

        /// <summary>
        /// For a child survey (not a follow-up) the parent is saved first if it has no ID yet, so
        /// the child can record the parent's ID, and the parent's multimedia is saved. The child
        /// form is then run and re-run for each fast switch; outCanceled, outSubjectListReloaded
        /// and outSubject describe the first run, while outParams comes from the last. Afterwards a
        /// follow-up clears the main engine's subject, and otherwise parent multimedia collection
        /// restarts.
        /// </summary>
        private bool StartChildQuestionForm(Guid inSurveyID, Subject inEditSubject, ISTGForm inForm, bool inEdit,
            bool inUserPersistant, PocketSurvey inParentSurvey, bool inIsFollowupSurvey, IVariablesRO inExternalParams,
            out bool outCanceled, out bool outSubjectListReloaded, out Subject outSubject, out IVariables outParams)
        {
            bool retVal = true;
            bool bReRun = false;
            int iSubjectID = -1;

            Cursor.Current = Cursors.WaitCursor;

            if(!inIsFollowupSurvey)
            { 
                if (inParentSurvey.CurrentSubject.ID == -1)
                {
                    SaveSurveyAndKeepOnRunning(inParentSurvey, false, false, "StartChildQuestionForm");
                }
                if(inParentSurvey.Survey.EffetiveAcceptMultimedia)
                {
                    MuMeHolder.MultiMedia.SaveCollection(inParentSurvey.CurrentSubject.ID, inParentSurvey.Survey.ID, false);
                }
            }

            retVal = DoStartChildQuestionForm(inSurveyID, inEditSubject, inForm, inEdit, inUserPersistant, inParentSurvey, inExternalParams,
                    out outCanceled, out outSubjectListReloaded, out outSubject, out bReRun, out iSubjectID, out outParams);
            
            while(bReRun)
            {
                Subject newEditSubject = null;
                if(iSubjectID != -1)
                {
                    newEditSubject = ResultsDAL.DAL.GetSubject(inSurveyID, Guid.Empty, iSubjectID, false);
                }
                bool newEdit = iSubjectID != -1;
                bool cancel;
                bool changed;
                Subject subject;
                DoStartChildQuestionForm(inSurveyID, newEditSubject, inForm, newEdit, inUserPersistant, inParentSurvey, inExternalParams,
                    out cancel, out changed, out subject, out bReRun, out iSubjectID, out outParams);
            }
            
            if (inIsFollowupSurvey)
            {
                mPocketSurvey.ClearCurrentSubject();
            }
            else if (inParentSurvey.Survey.EffetiveAcceptMultimedia)
            {
                MuMeHolder.MultiMedia.StartCollecting((inParentSurvey.CurrentSubject).ID, inParentSurvey, inParentSurvey.CurrentSubject.GetDisplayDeviceIndex());
            }

            return retVal;
        }

        /// <summary>
        /// Runs one child interview in its own engine built from the store (the survey must be
        /// there), linked to the parent and initialized with the parent's subject ID. The language
        /// follows the parent by net code, else the survey's start language. A new question form is
        /// made each time and the child's ParentSubjectID set. Restart here just counts as a
        /// cancel. On an exception the answers are saved and multimedia finished before rethrowing.
        /// The parent is then told the child was canceled or ended, with its output parameters.
        /// </summary>
        private bool DoStartChildQuestionForm(Guid inSurveyID, Subject inEditSubject, ISTGForm inForm, bool inEdit,
            bool inUserPersistant, PocketSurvey inParentSurvey, IVariablesRO inExternalParams, 
            out bool outCanceled, out bool outSubjectListReloaded, out Subject outSubject,
            out bool outReRun, out int outSubjectID, out IVariables outParams)
        {
            bool retVal = true;
            bool canceled = false;
            bool codeCanceled = false;
            outSubjectID = -1;
            outReRun = false;
            outParams = null;
            outSubjectListReloaded = false;
            FSStoreSurvey store = mStoreFolder.GetSurveyByID(inSurveyID) as FSStoreSurvey;
            PocketSurvey pocketSurvey = CreatePocketSurvey(store.Survey, null);
            pocketSurvey.SetParentEngine(inParentSurvey);
            string msg;
            pocketSurvey.InitSurvey(store, mSurveyor, null, 0, inParentSurvey.CurrentSubject.ID, out msg);

            bool bLangSet = false;
            if (inParentSurvey != null)
            {
                bLangSet = pocketSurvey.SetLanguageByNetCode(inParentSurvey.GetCurrentLanguageNetCode());
            }
            if (!bLangSet && pocketSurvey.Survey.StartWithLangID != -1)
            {
                pocketSurvey.Survey.SetCurrentLanguageByID(pocketSurvey.Survey.StartWithLangID);
            }
            
            if (inEdit && inEditSubject != null)
            {
                pocketSurvey.CurrentSubject = inEditSubject;
            }

            QuestionFormV2 questionForm = new QuestionFormV2();
            questionForm.InitQForm(pocketSurvey);
            questionForm.Reset(pocketSurvey, !inEdit, false, null, null, inExternalParams);
            int subjectID = pocketSurvey.CurrentSubject.ID;
            Subject subj = pocketSurvey.CurrentSubject;
            subj.ParentSubjectID = inParentSurvey.CurrentSubject.ID;
            outSubject = pocketSurvey.CurrentSubject;

            if (inExternalParams != null && inExternalParams.Count > 0)
            {
                pocketSurvey.SetParams(inExternalParams);
            }
            Logger.AddTrace("Starting survey - {0}({1}) subjectid - {2}", pocketSurvey.Survey.mName, 
                pocketSurvey.Survey.ID, subjectID);

            if (pocketSurvey.Survey.EffetiveAcceptMultimedia)
            {
                MuMeHolder.MultiMedia.StartCollecting(subjectID, pocketSurvey, pocketSurvey.CurrentSubject.GetDisplayDeviceIndex());
            }

            try
            {
                Cursor.Current = Cursors.Default;
                
                UILogic.eQuestionFormFinishStatus dr = Translate(DlgUtil.DoModal(inForm, questionForm, true, false));
                if (dr == eQuestionFormFinishStatus.UserCanceled)
                {
                    canceled = true;
                }
                else if (dr == eQuestionFormFinishStatus.FastSwitch)
                {
                    outReRun = true;
                    outSubjectID = questionForm.PendingSubjectToOpen;
                }
                else if (dr == eQuestionFormFinishStatus.Restart)
                {
                    canceled = true;
                }
                else if (dr == eQuestionFormFinishStatus.CodeCanceled)
                {
                    canceled = true;
                    codeCanceled = true;
                } 
            }
            catch(Exception ex)
            {
                Logger.AddExceptionTraceHard("Exception in survey execution", ex);
                try
                {
                    SubjectLogManager.AddLog(eSubjectLogAction.Exception, mPocketSurvey, mPocketSurvey.CurrentSubject, string.Empty);
                }
                catch
                {
                }

                pocketSurvey.RecordCurrentSubjectAnswers(true, false, true, false, false, "DoStartChildQuestionForm::Exception", null, null);
                if (pocketSurvey.Survey.EffetiveAcceptMultimedia)
                {
                    if (canceled)
                    {
                        MuMeHolder.MultiMedia.StopCollecting();
                    }
                    else
                    {
                        MuMeHolder.MultiMedia.SaveCollection(subj.ID, pocketSurvey.Survey.ID, false);
                    }
                }
                throw;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            // find out what happened with subject
            if (canceled)
            {
                inParentSurvey.ChildCanceled(pocketSurvey.Survey.ID, pocketSurvey.OutputParams);
                Logger.AddTrace("survey canceled - {0}({1}) subjectid - {2}", pocketSurvey.Survey.mName,
                                    pocketSurvey.Survey.ID, outSubject.ID);
            }
            else
            {
                outParams = pocketSurvey.OutputParams;
                inParentSurvey.ChildEnded(pocketSurvey.Survey.ID, outSubject.ID, outSubject.Completed, pocketSurvey.OutputParams);
                Logger.AddTrace("survey saved - {0}({1}) subjectid - {2}", pocketSurvey.Survey.mName,
                                    pocketSurvey.Survey.ID, outSubject.ID);
            }

            if(pocketSurvey.Survey.EffetiveAcceptMultimedia)
            {
                if(canceled)
                {
                    MuMeHolder.MultiMedia.StopCollecting();
                }
                else
                {
                    MuMeHolder.MultiMedia.SaveCollection(subj.ID, pocketSurvey.Survey.ID, false);
                }
            }            
            
            // Cleanup: answers are detached and the edit exclusion cleared. A saved code-canceled
            // subject that is not returned is deleted and logged; a canceled new subject the user
            // never saved is deleted; a code-canceled subject with no ID only gets its props reset
            // and a progress report. Errors are logged, not thrown.
            subj.DisconnectFromAnswers();
            ResultsDAL.DAL.SetSubjectExcluded(subjectID, false);
            outCanceled = canceled;
            
            try
            {
                if (subj.ID != -1 && codeCanceled && !subj.IsReturned)
                {
                    bool isUploading;
                    DoDeleteSubject(subj, subj.SurveyID, true, false, out isUploading);
                    SubjectLogManager.AddLog(eSubjectLogAction.DeleteSubjectLogicCancel, mPocketSurvey, subj, string.Empty);
                }
                else if (canceled && !inEdit && subj.ID != -1 && !subj.NODBSavedByUser)
                {
                    bool isUploading;
                    DoDeleteSubject(subj, subj.SurveyID, true, false, out isUploading);
                }
                else if (codeCanceled && !subj.IsReturned)
                {
                    mPocketSurvey.InitSubjectProps();
                    UploadMgr.AddSubjectProgressReport(subj, true);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("Exception in DoStartChildQuestionForm", ex);
                try
                {
                    SubjectLogManager.AddLog(eSubjectLogAction.Exception, mPocketSurvey, subj, ex.Message);
                }
                catch
                {
                }
                
            }
            
            return retVal;
        }
        #endregion

        #region Normal (non-follow up) Survey

        /// <summary>
        /// Forwards to the main form, so ShowMainForm must have created it: a new interview, or
        /// reopening the current subject.
        /// </summary>
        public void StartQuestionForm(bool isNewSubject)
        {
            if (isNewSubject)
            {
                mMainForm.ConductNewSurvey();
            }
            else
            {
                mMainForm.StartQuestionForm(true, true);
            }  
        }

        /// <summary>
        /// Runs the main interview and re-runs it for each fast switch. Each re-run drops the
        /// cached question form so a fresh one is built, and opens the requested subject for
        /// editing when it can be locked, otherwise starts a new one. outRanMany is true after any
        /// re-run; the other out values come from the first run, except outOutputParams, which the
        /// re-runs overwrite.
        /// </summary>
        public bool StartQuestionForm(ISTGForm inForm, bool inEdit, bool inUserPersistant, Assigning inAssigning, 
            Task inTask, out bool outCanceled, out bool outSubjectListReloaded, out Subject outSubject, 
            out bool outRanMany, out IVariables outOutputParams)
        {
            bool retVal = true;
            bool bReRun = false;
            outRanMany = false;

            int iSubjectID = -1;

            retVal = DoStartQuestionForm(inForm, inEdit, inUserPersistant, inAssigning, inTask, out outCanceled, out outSubjectListReloaded,
                    out outSubject, out bReRun, out iSubjectID, out outOutputParams);

            while(bReRun)
            {
                mQuestionForm = null;
                bool newEdit = false;
                if(iSubjectID != -1)
                {
                    if(Instance.LockSubjectOfCurrentSurveyForEdit(mPocketSurvey.Survey.ID, iSubjectID))
                    {
                        newEdit = true;
                    }
                }
                outRanMany = true;
                bool cancel;
                bool changed;
                Subject subj;
                DoStartQuestionForm(inForm, newEdit, inUserPersistant, inAssigning, inTask, out cancel, out changed,
                    out subj, out bReRun, out iSubjectID, out outOutputParams);
            }
            return retVal;
        }

        /// <summary>
        /// Abort means the survey logic canceled the interview, Cancel the user, Retry a fast
        /// switch to another subject, Yes a restart; anything else is Default.
        /// </summary>
        private static UILogic.eQuestionFormFinishStatus Translate(DialogResult inResult)
        {
            UILogic.eQuestionFormFinishStatus retVal = UILogic.eQuestionFormFinishStatus.Default;

            switch (inResult)
            {
                case DialogResult.Abort:
                    retVal = UILogic.eQuestionFormFinishStatus.CodeCanceled;
                    break;

                case DialogResult.Cancel:
                    retVal = UILogic.eQuestionFormFinishStatus.UserCanceled;
                    break;

                case DialogResult.Retry:
                    retVal = UILogic.eQuestionFormFinishStatus.FastSwitch;
                    break;

                case DialogResult.Yes:
                    retVal = UILogic.eQuestionFormFinishStatus.Restart;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Runs the interview modally, repeating with a new subject in loop mode: an entry with no
        /// task that is not an edit, in a survey set to run in a loop. The question form is cached
        /// across calls and bound once. An explicit task is set, a new interview clears the task,
        /// and an edit keeps the one set when the subject was locked. GPS enter and exit calls
        /// bracket the whole run.
        /// </summary>
        private bool DoStartQuestionForm(ISTGForm inForm, bool inEdit, bool inUserPersistant, Assigning inAssigning,
            Task inTask, out bool outCanceled, out bool outSubjectListReloaded, out Subject outSubject, 
            out bool outReRun, out int outSubjectID, out IVariables outOutputParams)
        {
            bool retVal = true;
            bool canceled = false;
            bool passedLive = false;
            bool pendingRestart = false;
            bool subjectCanceled = false;
            outReRun = false;
            outSubjectID = -1;
            outOutputParams = null;
            outSubjectListReloaded = false;

            Task currTask;
            bool bEntryTask = inTask == null && !inEdit && mPocketSurvey.RunInLoop;

            mNeedRefreshSubjectListDuringSurvey = false;
            if (mQuestionForm == null)
            {
                mQuestionForm = QuestionFormV2.Form();

                mQuestionForm.InitQForm(mPocketSurvey);
            }

            if (inTask != null)
            {
                mPocketSurvey.CurrTask = inTask;
            }
            else if(!inEdit)
            {
                mPocketSurvey.CurrTask = null;
            }
            try { GPSLocationMgr.Manager.EnterSurvey(); }
            catch { }

            do
            {
                pendingRestart = false;
                passedLive = false;
                subjectCanceled = false;

                // Each pass resets the form for a new subject unless editing, which also gives the
                // engine's current subject for this pass.
                mQuestionForm.Reset(mPocketSurvey, !inEdit, inUserPersistant, inAssigning, inTask, null);

                eQuestionFormFinishStatus status;
                int subjectID = mPocketSurvey.CurrentSubject.ID;
                Subject subj = mPocketSurvey.CurrentSubject;
                outSubject = mPocketSurvey.CurrentSubject;
                try
                {
                    subj.SetEditing(inEdit);
                }
                catch
                {
                }
                
                currTask = mPocketSurvey.CurrTask;
                Logger.AddTrace("Starting survey - {0}({1}) subjectid - {2}", mPocketSurvey.Survey.mName,
                                    mPocketSurvey.Survey.ID, subjectID);
                if (mPocketSurvey.Survey.EffetiveAcceptMultimedia)
                {
                    MuMeHolder.MultiMedia.StartCollecting(subjectID, mPocketSurvey, mPocketSurvey.CurrentSubject.GetDisplayDeviceIndex());
                }

                try
                {
                    // The showing flag is cleared only on normal return; an exception leaves it
                    // set while the answers are saved and the error rethrown.
                    mQuestionFormShowing = true;
                    DialogResult eResult = DlgUtil.DoModal(inForm, mQuestionForm, true, false);
                    mQuestionFormShowing = false;
                    status = Translate(eResult);
                    if(status == eQuestionFormFinishStatus.UserCanceled)
                    {
                        subjectCanceled = true;
                    }
                    else if (status == eQuestionFormFinishStatus.FastSwitch)
                    {
                        outReRun = true;
                        outSubjectID = mQuestionForm.PendingSubjectToOpen;
                    }
                    else if (status == eQuestionFormFinishStatus.Restart)
                    {
                        subjectCanceled = true;
                        pendingRestart = true;
                    }
                    else if (status == eQuestionFormFinishStatus.CodeCanceled)
                    {
                        canceled = true;
                        subjectCanceled = true;
                        passedLive = true;
                    } 
                }
                catch (Exception ex)
                {
                    Logger.AddExceptionTraceHard("Exception in survey execution", ex);
                    try
                    {
                        SubjectLogManager.AddLog(eSubjectLogAction.Exception, mPocketSurvey, mPocketSurvey.CurrentSubject, string.Empty);
                    }
                    catch
                    {
                    }
                    
                    mPocketSurvey.RecordCurrentSubjectAnswers(true, false, true, false, false, "DoStartQuestionForm::Exception", null, null);
                    if (mPocketSurvey.Survey.EffetiveAcceptMultimedia)
                    {
                        if (subjectCanceled)
                        {
                            MuMeHolder.MultiMedia.StopCollecting();
                        }
                        else
                        {
                            MuMeHolder.MultiMedia.SaveCollection(subj.ID, mPocketSurvey.Survey.ID, false);
                        }
                    }
                    throw; 
                }

                // Serial collection and the extension subject are closed after every pass, saved
                // or canceled, before the outcome is handled.
                SerialCollection.CloseAllIfRunning();
                ExtensionDllMgr.Manager.EndSubject();

                // find out what happened with subject
                if (subjectCanceled)
                {
                    Logger.AddTrace("survey canceled - {0}({1}) subjectid - {2}", mPocketSurvey.Survey.mName,
                                    mPocketSurvey.Survey.ID, outSubject.ID);
                }
                else
                {
                    Logger.AddTrace("survey saved - {0}({1}) subjectid - {2}", mPocketSurvey.Survey.mName,
                                    mPocketSurvey.Survey.ID, outSubject.ID);
                }

                if (mPocketSurvey.Survey.EffetiveAcceptMultimedia)
                {
                    if (subjectCanceled)
                    {
                        MuMeHolder.MultiMedia.StopCollecting(); 
                    }
                    else
                    {
                        MuMeHolder.MultiMedia.SaveCollection(subj.ID, mPocketSurvey.Survey.ID, false);
                    }
                }

                subj.DisconnectFromAnswers();
                ResultsDAL.DAL.SetSubjectExcluded(subjectID, false);
                if (mNeedRefreshSubjectListDuringSurvey)
                {
                    outSubjectListReloaded = true;
                }
                // Persisted resume state for the survey is removed after every pass, since the
                // subject was either saved or abandoned.
                Persistency.Remove(mPocketSurvey.Survey.ID);
                outCanceled = subjectCanceled;
                // On a save: an assigned, completed subject adds one execution, the user is warned
                // when completed while offline and the warning is enabled, and the sync timer and
                // live quotas are refreshed.
                if (!subjectCanceled)
                {
                    outOutputParams = mPocketSurvey.OutputParams;
                    if (inAssigning != null && subj.Completed)
                    {
                        AssigningMgr.Manager.IncreaseExecutings(SubjectHeader.FromSubject(subj));
                    }

                    try
                    {
                        if (subj.Completed && GenInfo.CheckInetAfterSurvey 
                            && ConnectionMgr.Manager != null 
                            && ConnectionMgr.Manager.ConnectionState != eConnectionState.Connected)
                        {
                            MsgBox.Show(null, ResMgr.GetString(eUILogicString.AlertDeviceNotConnected),
                                ResMgr.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                    }
                    catch { }


                    ToggleSyncTimer(); // whenever we mark results as completed we nudge the results specifically
                    ReloadLiveQuotas(mPocketSurvey);
                }
                else
                {
                    try
                    {
                        subj.ClearEditing();
                    }
                    catch
                    {
                    }

                    // Cancel cleanup: a saved subject canceled by the survey logic and not
                    // returned is deleted, logged and its media canceled; a new subject the user
                    // never saved is deleted the same way. Otherwise only unsaved media files are
                    // removed, and a logic cancel with no subject ID also resets props and adds a
                    // progress report.
                    if (subj.ID != -1 && canceled && !subj.IsReturned)
                    {
                        bool isUploading;
                        DeleteSubjectOfCurrentSurvey(subj, true, out isUploading);
                        SubjectLogManager.AddLog(eSubjectLogAction.DeleteSubjectLogicCancel, mPocketSurvey, subj, string.Empty);
                        MuMeHolder.MultiMedia.CancelCollecting(mPocketSurvey.Survey.ID, subj.GetDisplayDeviceIndex());
                    }
                    else if (!inEdit&& subj.ID != -1 && !subj.NODBSavedByUser)
                    {
                        bool isUploading;
                        DeleteSubjectOfCurrentSurvey(subj, true, out isUploading);
                        MuMeHolder.MultiMedia.CancelCollecting(mPocketSurvey.Survey.ID, subj.GetDisplayDeviceIndex());
                    }
                    else
                    {
                        MuMeHolder.MultiMedia.RemoveUnsavedFiles(mPocketSurvey.Survey.ID, subj.GetDisplayDeviceIndex());
                        if (canceled && !subj.IsReturned)
                        {
                            mPocketSurvey.InitSubjectProps();
                            UploadMgr.AddSubjectProgressReport(subj, true);
                        }
                    }
                    // Only a logic cancel touches the task, and only when the task asks to be
                    // canceled with its subject.
                    if((status == eQuestionFormFinishStatus.CodeCanceled)
                        && currTask != null
                        && currTask.CancelIfSubjectIsCanceled)
                    {
                        TaskMgr.Manager.SubjectCanceledTask(currTask);
                    }
                }
                // Loop mode continues after a save, a restart or a logic cancel, and stops when
                // the user cancels. Example: save, save, user cancel runs three passes.
                bEntryTask = bEntryTask && ((passedLive || !subjectCanceled) || pendingRestart);
            }
            while (bEntryTask);
            try { GPSLocationMgr.Manager.ExitSurvey(); }
            catch { }

            return retVal;
        }

        #endregion

        /// <summary>
        /// Validates the survey's attachments (a failure becomes an ArgumentException carrying a
        /// localized message), creates a fresh engine and, if resume state exists and the user
        /// agrees, restores the subject and page index. After initializing, it creates a launcher
        /// shortcut when the survey asks for one. Failures show an InvalidProgramException as the
        /// wrong-version text, an ArgumentException as its message and anything else in full, and
        /// return false.
        /// </summary>
        private bool LoadSurvey(FSStoreSurvey inSurvey)
        {
            bool retVal = true;
            mPersistentSubject = null;


            int persistedPageIdx = 0;
            try
            {
                if (AttachmentMgr.Manager.ValidateSurvey(inSurvey))
                {
                    mPocketSurvey = CreatePocketSurvey(inSurvey.Survey, null);
                }
                else
                {
                    throw new ArgumentException(ResMgr.GetString(eResStringsSelectSurvey.msg_err_SelectSurveyForm_InvalidSurvey));
                }

                bool retry = Persistency.Exists(inSurvey.ID);

                if (retry && MsgBox.Show(null, ResMgr.GetString(eResStringsSelectSurvey.ques_SelectSurveyForm_ContinuePersisted),
                    ResMgr.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                    == DialogResult.Yes)
                {
                    // store subject not null after this
                    mPersistentSubject = mPocketSurvey.CurrentSubject;
                    persistedPageIdx = Persistency.Load(inSurvey.ID, ref mPersistentSubject);
                }
                string dscMsg;
                retVal = mPocketSurvey.InitSurvey(inSurvey, mSurveyor, mPersistentSubject, persistedPageIdx, null, out dscMsg);

                if (retVal)
                {
                    if (mPocketSurvey.Survey.AddShortcut)
                    {
                        Shortcuts.CreateShortCut(null, "STGLaunch.exe", mPocketSurvey.Survey.mName, null,
                        "/s:" + mPocketSurvey.Survey.ID.ToString());
                    }
                }
                else
                {
                    throw new Exception("Load failed: " + dscMsg);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("UILogic::LoadSurvey", ex);
                Cursor.Current = Cursors.Default;
                string message = (ex is InvalidProgramException) ?  ResMgr.GetString(eResStringsSelectSurvey.msg_err_SelectSurveyForm_WrongVersion) :
                    (ex is ArgumentException) ? ex.Message : ex.ToString();
                MsgBox.Show(null, 
                        message, 
                        ResMgr.AppTitle, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                retVal = false;
            }

            return retVal;
        }

        public FSStoreFolder GetStoreFolder()
        {
            return mStoreFolder;
        }

        /// <summary>
        /// Reloads the store folder and empties the name cache so names are looked up again.
        /// </summary>
        public void ReloadSurveys()
        {
            mStoreFolder.Reload(false);
            ClearSurveyNamesCache();
        }

        public void ClearSurveyNamesCache()
        {
            mSurveysNames.Clear();
        }

        public ISurveyStoreSurvey[] StoreSurveys
        {
            get
            {
                return mStoreFolder.Surveys;
            }
        }

        public Guid GetSurveyIDByInstanceID(decimal inInstanceID)
        {
            return AssigningMgr.Manager.GetSurveyIdByInstanceId(inInstanceID);
        }

        public static decimal GetInstanceIdBySurveyId(Guid inSurveyID)
        {
            return AssigningMgr.Manager.GetInstanceIdBySurveyId(inSurveyID);
        }

        public string GetSurveyName(decimal inInstanceID)
        {
            return GetSurveyName(AssigningMgr.Manager.GetSurveyIdByInstanceId(inInstanceID));
        }

        /// <summary>
        /// Names are cached on first lookup; a survey missing from the store gives null and is not
        /// cached, so it is looked up again on every call.
        /// </summary>
        public string GetSurveyName(Guid inSurveyID)
        {
            string retVal = null;
            if (mSurveysNames.ContainsKey(inSurveyID))
            {
                retVal = mSurveysNames[inSurveyID];
            }
            else
            {
                ISurveyStoreSurvey survey = mStoreFolder.GetSurveyByID(inSurveyID);
                if (survey != null)
                {
                    retVal = survey.Name;
                    mSurveysNames.Add(inSurveyID, retVal);
                }
                
            }
            return retVal;
        }

        /// <summary>
        /// Empty string for ID -1 or when no header exists for the current surveyor.
        /// </summary>
        public string GetSubjectData(Guid inSurveyID, int inSubjectID)
        {
            string retVal = string.Empty;
            if (inSubjectID != -1)
            {
                SubjectHeader header = ResultsDAL.DAL.GetSubjectHeader(inSurveyID, mSurveyor.ID, inSubjectID, false);
                if (header != null)
                {
                    retVal = header.SubjectData;
                }
            }
            return retVal;
        }

        /// <summary>
        /// True means the limit is reached: the count of concurrent interviews, leaving out the
        /// given subject, is at least the survey's limit. Example: a limit of 3 with 3 others open
        /// gives true.
        /// </summary>
        public bool CheckLimitConcurrentInterviews(int inSubjectIDToIgnore)
        {
            bool retVal = false;
            if (mPocketSurvey.Survey.LimitConcurrentInterviews)
            {
                retVal = ResultsDAL.DAL.GetResultCountConcurrent(mPocketSurvey.Survey.ID, Surveyor.ID, inSubjectIDToIgnore) >= mPocketSurvey.Survey.LimitConcurrentInterviewsCount;
            }
            return retVal;
        }

        /// <summary>
        /// Checked only when the survey forbids starting with full quotas and defines buckets. When
        /// any of the engine's Cancel-type buckets still has room (server count plus device count
        /// below target), the result is true. For instance, 48+2 of 50 is full but 10+0 of 20 has
        /// room. When every such bucket is full the result is false. With no Cancel-type buckets,
        /// false when any declared bucket name has no engine bucket. Errors are logged and give
        /// true, so they never block interviewing.
        /// </summary>
        public bool HasFreeQuotaToConductSurvey()
        {
            bool retVal = true;
            try
            {
                if (mPocketSurvey.Survey.DoNotStartInterviewIfQuotasAreFull
                        && mPocketSurvey.Survey.BucketNames.Count > 0)
                {
                    bool foundExceedQuota = false;
                    HashSet20<int> bucketIds = new HashSet20<int>();
                    Dictionary<int, int> dbBucketCounts = BucketMgr.Manager.GetBucketCounts(mPocketSurvey.UsableSurveyID,
                        LoginMgr.UserID, mPocketSurvey.Survey.CapturedQuotasIgnoredForIncompleteInterviews);
                    foreach (Bucket bucket in mPocketSurvey.Buckets)
                    {
                        bucketIds.Add(bucket.BucketID);
                        if (bucket.ExceedAction == Bucket.ExceedActionType.Cancel)
                        {
                            retVal = false;
                            foundExceedQuota = true;
                            int countExceed = dbBucketCounts.ContainsKey(bucket.BucketID) ? dbBucketCounts[bucket.BucketID] : 0;
                            if (bucket.CountCurr + countExceed < bucket.CountTarget)
                            {
                                retVal = true;
                                break;
                            }
                        }
                    }

                    if (retVal && !foundExceedQuota)
                    {
                        foreach (BucketName bucketName in mPocketSurvey.Survey.BucketNames)
                        {
                            if (!bucketIds.Contains(bucketName.BucketID))
                            {
                                retVal = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddEntry(eLogEntry.PPC0035E, ex.ToString());
                retVal = true;
            }
            return retVal;
        }
    }
}
