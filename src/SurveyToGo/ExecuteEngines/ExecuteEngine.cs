/*
 * Holds the shared state and common behaviour of an abstract survey-running engine: the loaded
 * survey, the current subject, the ordered question list with an ID cache, page and question
 * positions, quota buckets and the chapter whose iteration is current. Platform-specific pieces,
 * such as HTML use, navigation, bucket counts, attachments and engine strings, come from
 * subclasses through abstract members. Assigning CurrentSubject resets the question, page and
 * iteration position. AfterSetCurrentSubject then runs the init and start scripts, recomputes the
 * page index on a first entry, and evaluates quota buckets to report whether any bucket was
 * filled. Calls into the user-logic object (start, submit, cancel, custom actions, dummy values)
 * are wrapped so that their exceptions are swallowed or only reported as emulator messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Xml;
using System.Web;



using SurveyToGo.Logic;
using ServerClientEnums = SurveyToGo.ServerClientEnums;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Interfaces;


namespace SurveyToGo.ExecuteEngines
{
	public abstract partial class ExecuteEngine : 
        ILogicProvider, 
        ISubjectAdditionalData, 
        UserLogic.Interfaces.IUserLogicSurveyInterface
	{
        #region BEFORE_LAST_CONSTS
        /// <summary>
        /// These and the LAST_CONSTS fields are static, so every engine instance in the process
        /// shares one copy rather than each subject having its own.
        /// </summary>
        private static int _BEFORE_LAST_DISPLAYED_QUESTION = 0;
        private static string _BEFORE_LAST_ITERATION_VALUE = "0";
        private static int _BEFORE_LAST_PAGE_IDX = 0;
        #endregion
        #region LAST_CONSTS
        /// <summary>
        /// Starts at -2, which is distinct from the -1 that the question and page indexes in this
        /// class use to mean "no position".
        /// </summary>
        private static int _LAST_DISPLAYED_QUESTION_IDX = -2;
        private static int _LAST_DISPLAYED_QUESTION = 0;
        private static string _LAST_ITERATION_VALUE = "0";
        private static int _LAST_PAGE_IDX = 0;
        #endregion

        /// <summary>
        /// Together with cBasicPipingSuffix this encloses the argument of an answer-piping token,
        /// so a full token is the prefix, then the argument, then the suffix.
        /// </summary>
        protected const string cBasicPipingPrefix = "<#ANSWER(";
        protected const string cBasicPipingSuffix = ")#>";
        /// <summary>
        /// Used in SetBuckets to remove the sheet-name prefix from a bucket name: with a first
        /// meta-bucket named Age, the format gives "(Age) ", and replacing it in "(Age) 18-24"
        /// leaves "18-24".
        /// </summary>
        private const string kQuotaSheetNamePartFmt = "({0}) ";

        #region Common Data Members
        /// <summary>
        /// Created in the constructor, so it is non-null on every constructed engine.
        /// </summary>
        protected StringBuilder mSurveyLoadIssues = null;
        protected ExecuteChapter mRootChapter = null;
        /// <summary>
        /// Reset to null whenever a new subject is assigned. Also reset before page entrance rules
        /// are checked when the survey's RunAllStartScripts is set; otherwise the remembered
        /// chapter is kept.
        /// </summary>
        protected ExecuteChapter mLastCheckedChapter = null;
        private ExecuteEngineData mEngineData = null;
        private int mLastChapterIntroIdx = 0;
        protected ExecuteData mInfo = null;
        private IExecuteData mPublicInfo = null;
        /// <summary>
        /// Null means no chapter iteration is current. In that case the iteration properties below
        /// return null, an empty string or -1 instead of throwing.
        /// </summary>
        private ExecuteChapter mCurrentIterationExecuteChapter = null;
        /// <summary>
        /// Pending start scripts are run and this flag is cleared only by RunSurveyInitScript when
        /// it is called with inWithQuestions set.
        /// </summary>
        private bool mShouldRunStartScripts = false;

        protected string mClientVersion = string.Empty;

        protected UserLogic.Interfaces.IUIMgr mUIMgr = null;
        protected IDeviceMgr mDeviceMgr = null;
        private IULValues mULValue = null;
        protected IConnectionMgr mConnectionMgr = null;
        private IExecutionMgr mExecutionMgr = null;

        protected ExecuteEngine mParentEngine = null;

        /// <summary>
        /// Read by ChangeClientDuration to decide whether elapsed time is added to the subject's
        /// client duration.
        /// </summary>
        protected eSurveyStatus mCurrSubjectStatus = eSurveyStatus.New;
        protected int mNextSubjectID = -1;
        protected bool mFirstTimeAfterReturn = false;

		protected Subject mCurrSubject = null;

        protected Survey mSurvey = null;
        protected ArrayList mQuestionsOrig = null;

        protected Surveyor mSurveyor = null;

        private IUserLogic mUserLogic = null;
        protected IUserAccessiable mUAUserLogic = null;

        protected int mDisplayQuesCount = 0;
        protected bool mIncludeExcluded = false;

		/// <summary>
		/// Ordered list of the engine's questions. The lookups below scan it linearly, and
		/// CurrQuestion indexes it with mCurrArrayIndex.
		/// </summary>
		private ArrayList mQuestions = new ArrayList();
        /// <summary>
        /// Lookup cache filled lazily by GetQuestionByID: a miss falls back to scanning mQuestions,
        /// and the found question is then added here.
        /// </summary>
        private Dictionary<int, ExecuteQuestion> mQuestionsDict = new Dictionary<int, ExecuteQuestion>();
        protected ArrayList mSelectedQuestions = new ArrayList();
		
		private ArrayList mListOfNamedScores = new ArrayList();

        /// <summary>
        /// Position in mQuestions; -1 means no current question. It is reset to -1 on every subject
        /// change, and AfterSetCurrentSubject treats any value up to 0 as a first entry.
        /// </summary>
        private int mCurrArrayIndex = -1;
        protected bool mEditMode = false;
        protected bool mNumOfQuesInPageChanegd = false;
        protected bool mUseHTML = false;
        private bool mCheckQuotas = false;

        protected bool mAllowRandom = true;
        protected bool mUseRules = true;
        protected bool mHasRandomTopAns = false;
        protected bool mHasRandomQuestions = false;
        protected bool mHasRandomChapters = false;
        private System.Random mRand = null;

        protected bool mNeedsReRandom = true;

        protected bool[] mJumpToBuckets = null;
        protected bool mFreelyJumpToPage = false;
        protected bool mIsGoingBack = false;

        protected Dictionary<int, int> mChapterIntros = new Dictionary<int, int>();
        protected Dictionary<int, ExecuteQuestion> mChapterClosers = new Dictionary<int, ExecuteQuestion>();
        private ScoreModel mScoreModel = null;

        protected bool mFlagRaised = false;
        protected bool mIsDebug = false;
        private bool mMDDDebugRun = false;

        private IVariables mOutputParams = null;

        protected int mSilentRecordingSinkQuestionID = -1;
        protected bool mEmu = false;
        #endregion Common Data Members

        #region LOGIC_DATA_MEMBERS
        protected bool? mTreatIsNullAnswersAsNull = null;
        #endregion

        #region BUCKETS_DATA_MEMBERS
        /// <summary>
        /// Set only through SetBuckets, which replaces this array together with the ID and name
        /// maps below so that the three stay consistent.
        /// </summary>
        protected Bucket[] mBuckets = null;
        protected Dictionary<int, List<BucketDependency>> mBucketIDtoBucketDependencies = null;
        protected Dictionary<int, Bucket> mBucketIDtoBucket = null;
        protected Dictionary<string, Bucket> mBucketNametoBucket = null;
        protected Dictionary<int, List<BucketName>> mBucketQuestions = null;
        /// <summary>
        /// Read after quota handling: any true value makes AfterSetCurrentSubject report that a
        /// bucket was filled.
        /// </summary>
        protected Dictionary<int, bool> mBucketResults = null;
        #endregion

		private QCUtils.QCCounters mQCCounters = new QCUtils.QCCounters();
        private string mULLastError = null;

        private DataRow mBaseSubjectRow = null;
        #region Generic
        public abstract string DimensionsPlatform { get; }
        #endregion

        #region SCT5
        protected abstract bool HandleSurveyorMeasurements(Subject inCurrSubject, ILocation inLocation, bool inLocationUpdate);
        protected abstract bool ShouldUseHTML();
        protected abstract void DoNavigate(IdxChangeEventArgs inNavParams);
        #endregion SCT5

        #region Add from Clean
        protected internal abstract string GetEEString(eExecuteEngineStrings inString);
        protected abstract int GetBucketCount(int bucketId, int inIgnoreSubjectID);
        protected abstract DataTable GetDataTable(string inPath, string inPassword, string inQuery, out string outError);
        private ISurveyExecutionProvider mSurveyExecutionProvider = null;

        public abstract string GetSurveyText(eUIPartsSubType inText);

        public abstract IVariables Globals { get; }
        public abstract IVariables SurveyGlobals { get; }
        public abstract IVariables UserGlobals { get; }
        public abstract IVariables SurveyUserGlobals { get; }

        public abstract IDownloadMgr GetDownLoadMgr();
        public abstract string FixLocalPath(string iPath);

        public abstract object ParseJson(string inJson);
        public abstract object ParseXml(string inXml);

        private bool mDisplayExecutionData = false;
        #endregion Add from Clean

        #region Extend Screen data members
        private ExtendScreenMgrImpl mExtendScreenMgr = null;

        #endregion Extend Screen data members
        #region Quota data members
        private QuotaMgrImpl mQuotaMgr = null;

        #endregion Quota data members

        #region Delegates
        public RequestRenderPageDelegate RequestRenderPage = null;
        public System.Net20.Action RequestAdvance = null; 
        #endregion Delegates

        internal UserLogic.Interfaces.OnPreparePageParams mPageParams = null;
        internal int mPageParamsIndex = -1;

        /// <summary>
        /// ShouldUseHTML is an abstract call made from this base constructor, so the subclass
        /// override runs before the subclass constructor body and cannot rely on fields that body
        /// sets.
        /// </summary>
        public ExecuteEngine()
        {
            mUseHTML = ShouldUseHTML();
            mSurveyExecutionProvider = new DefaultSurveyExecutionProvider(this);
            mSurveyLoadIssues = new StringBuilder();
        }

        public abstract void ShowInterviewSummary();
        public abstract UserLogic.Interfaces.DisplayInfo GetDisplayInfo();
        private IExecuteEngineDisplay mDisplayTarget = null;
        public IExecuteEngineDisplay DisplayTarget {
            get { return mDisplayTarget; }
            set { mDisplayTarget = value; }
        }

        public bool IsDebug
        {
            get { return mIsDebug; }
            set { mIsDebug = value; }
        }

        public Guid UsableSurveyID
        {
            get
            {
                Guid aSurveyID = Guid.Empty;
                if (mSurvey != null)
                {
                    aSurveyID = mSurvey.ID;
                }
                return aSurveyID;
            }
        }

        /// <summary>
        /// Forwards only when execution-data display is enabled and a target is attached. Any
        /// exception from the target is discarded, so a display failure does not interrupt survey
        /// execution.
        /// </summary>
        public void Display(eDisplayEvent inEvent, params object[] inParams)
        {
            if (mDisplayExecutionData && mDisplayTarget != null)
            {
                try
                {
                    mDisplayTarget.Display(inEvent, inParams);
                }
                catch
                {
                }
            }
        }

        #region Current iteration
        public void ClearCurrentIteration()
        {
            mCurrentIterationExecuteChapter = null;
        }

        public SurveyToGo.Logic.Chapter GetCurrIterationChapter()
        {
            if (mCurrentIterationExecuteChapter != null)
            {
                return mCurrentIterationExecuteChapter.LogicChapter;
            }
            return null;
        }

        /// <summary>
        /// Passes -1 to GetIterationValue and returns an empty string when no iteration chapter is
        /// current.
        /// </summary>
        public string CurrentIterationExecuteChapterIterationValue
        {
            get
            {
                if (mCurrentIterationExecuteChapter != null)
                {
                    return mCurrentIterationExecuteChapter.GetIterationValue(-1);
                }
                return string.Empty;
            }
        }

        public ISurveyExecutionProvider SurveyExecutionProvider
        {
            get { return mSurveyExecutionProvider; }
            set { mSurveyExecutionProvider = value; }
        }

        public int CurrentIterationChapterIterationID
        {
            get
            {
                if (mCurrentIterationExecuteChapter != null)
                {
                    return mCurrentIterationExecuteChapter.Iteration;
                }
                return -1;
            }
        }

        public int CurrentIterationChapterID
        {
            get
            {
                if (mCurrentIterationExecuteChapter != null)
                {
                    return mCurrentIterationExecuteChapter.ID;
                }
                return -1;
            }
        }

        /// <summary>
        /// Reads and writes straight through to the loaded survey, so using it before a survey is
        /// loaded throws a NullReferenceException.
        /// </summary>
        public object CompiledScript
        {
            get { return mSurvey.CompiledScript; }
            set { mSurvey.CompiledScript = value; }
        }

        public object CompiledScriptLock
        {
            get { return mSurvey.CompiledScriptLock; }
        }

        /// <summary>
        /// Keeps the current iteration chapter and only updates its iteration number.
        /// </summary>
        public bool SetCurrentIteration(int inIterationID)
        {
            return SetCurrentIteration(GetCurrentExecuteChapter(), inIterationID);
        }

        /// <summary>
        /// A chapter ID of -1 clears the current iteration chapter. Any other ID is resolved
        /// through the engine data's chapter map before delegating.
        /// </summary>
        public bool SetCurrentIteration(int inCurrentIterationChapterID, int inIterationID)
        {
            ExecuteChapter aIterationChapter = null;
            if (inCurrentIterationChapterID != -1)
            {
                aIterationChapter = mEngineData.mChapterIDsToExecuteChapters[inCurrentIterationChapterID];
            }
            return SetCurrentIteration(aIterationChapter, inIterationID);
        }

        /// <summary>
        /// Returns whether the iteration context really changed. It is false when the new chapter
        /// is the same object as the old one, or when the old chapter is a child of the new one,
        /// unless an iteration ID is supplied. Example: moving from a nested chapter back to its
        /// parent without an ID returns false, while moving from null to any chapter returns true.
        /// The iteration number is applied only when a chapter is given.
        /// </summary>
        public bool SetCurrentIteration(ExecuteChapter inCurrentIteration, int? inIterationID)
        {
            SurveyToGo.Logic.Chapter aNewChapter = inCurrentIteration != null ? inCurrentIteration.LogicChapter : null;
            SurveyToGo.Logic.Chapter aOldChapter = mCurrentIterationExecuteChapter != null ? mCurrentIterationExecuteChapter.LogicChapter : null;
            bool bSameChapter = object.ReferenceEquals(aNewChapter, aOldChapter);
            bool bOldIsChild = aNewChapter != null && aOldChapter != null && aOldChapter.IsChildOf(aNewChapter);
            bool bRet = (!bSameChapter && !bOldIsChild) || inIterationID.HasValue;

            mCurrentIterationExecuteChapter = inCurrentIteration;
            if (inIterationID.HasValue && mCurrentIterationExecuteChapter != null)
            {
                mCurrentIterationExecuteChapter.Iteration = inIterationID.Value;
            }
            return bRet;
        }

        public ExecuteChapter GetCurrentExecuteChapter()
        {
            return mCurrentIterationExecuteChapter;
        }
        #endregion Current iteration

        #region Attach
        /// <summary>
        /// Prompts for one or more files and attaches each one to the current subject, copying or
        /// moving it according to inCopy. When the picker returns null or only empty entries, no
        /// attachment is attempted and the result is false with an empty error.
        /// </summary>
        public bool AttachWithPrompt(bool inCopy, string inPrompt, string inDesc, string inName, bool inLinkToQuestion, string inExtraInfo, out string outError)
        {
            bool bRet = false;
            bool bFailed = false;
            outError = string.Empty;

            // Each non-empty selected file is attached in turn. The result is true only if every
            // attempt succeeded, and the error is the first failure's message.
            string[] aFiles = GetUserFiles(true, inPrompt);
            if (aFiles != null)
            {
                foreach (string aFile in aFiles)
                {
                    if (!string.IsNullOrEmpty(aFile))
                    {
                        string aError;
                        bRet = AttachFileToSubject(aFile,
                            inCopy ? ServerClientEnums.eAttachFileAction.Copy : ServerClientEnums.eAttachFileAction.Move,
                            inDesc, inName, inLinkToQuestion, -1, null, (ServerClientEnums.eAttachmentType?)null,
                            inExtraInfo, false, true, false, out aError);
                        if (!bRet && !bFailed)
                        {
                            bFailed = true;
                            outError = aError;
                        }
                    }
                }
            }

            return bRet && !bFailed;
        }
        #endregion Attach
        
        #region ILogicProvider Members

        protected ExecuteQuestion mLastHandledQuestion
        { 
			get; 
			set; 
		}

        public int FormattingCulture
		{
            get;
            set;
        }

        public int FormattingResponseCulture 
		{
            get;
            set;
        }

        public bool LegacyFilteredCategoriesEnumeration
		{
            get;
            protected set;
        }

        /// <summary>
        /// Explicit interface implementation that exposes mLogicQuestions directly; it returns null
        /// while that list has not been assigned.
        /// </summary>
        IList<UserLogic.SurveyQuestion> UserLogic.Interfaces.IUserLogicSurveyInterface.Questions
		{
			get { return this.mLogicQuestions; }
		}

        #endregion

        
        #region QUESTIONS_DATA_MEMBERS
        private IList<UserLogic.SurveyQuestion> mLogicQuestions = null;
        private List<int[]> mTempRandomQuestions = null;
		#endregion

        #region LOGIC/DEBUG DATA MEMBERS
        private bool mIsDummyRun = false;
        private bool mIgnoreValidationRules = false;
        private bool mIgnoreEntranceRules = false;
        private IdxChangeEventArgs mFirstPerformedGoTo = null;
        private IdxChangeEventArgs mPerformedGoTo = null;
        private bool mPerformEndQuestion = false;
        private bool mPerformingExpression = false;
        #endregion


        /// <summary>
        /// Defaults to false; subclasses override it to enable split grid questions.
        /// </summary>
        public virtual bool SupportsSplitGridQuestions { get { return false; } }
		#region PageData
		protected List<ExecutePage> mPages = new List<ExecutePage>();
        protected int mNumQuesInPage = 1;
        /// <summary>
        /// Page position in mPages; -1 means none. It is reset on every subject change and on a
        /// first entry in AfterSetCurrentSubject, then recomputed by UpdatePageIndex or
        /// SetCurrPage.
        /// </summary>
        private int mCurrPageArrayIndex = -1;
        protected ePagingMode mPagingMode;
        #endregion PageData

        #region Buckets methods
        public Bucket[] Buckets
        {
            get
            {
                return mBuckets;
            }
        }

        /// <summary>
        /// When the static builder fails, which happens only for a null array, the previous buckets
        /// and maps are kept and false is returned. On success only these three fields are
        /// replaced; the dependency, question and result maps are not touched.
        /// </summary>
        public bool SetBuckets(Bucket[] value)
        {
            bool bRet = false;

            Dictionary<int, Bucket> aBucketIDtoBucket = null;
            Dictionary<string, Bucket> aBucketNametoBucket = null;

            if (SetBuckets(mSurvey, value, out aBucketIDtoBucket, out aBucketNametoBucket))
            {
                mBuckets = value;
                mBucketIDtoBucket = aBucketIDtoBucket;
                mBucketNametoBucket = aBucketNametoBucket;
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Builds the ID map and the name map for the given buckets. A later bucket with the same
        /// ID or name overwrites an earlier one because entries are assigned with the indexer. When
        /// the survey has more than one meta-bucket, buckets belonging to the first meta-bucket
        /// also get an alias name key. Any failure while resolving meta-buckets is swallowed, which
        /// leaves just the plain ID and name entries.
        /// </summary>
        private static bool SetBuckets(Survey inSurvey,
            Bucket[] inBuckets,
            out Dictionary<int, Bucket> outBucketIDtoBucket,
            out Dictionary<string, Bucket> outBucketNametoBucket)
        {
            bool bRet = false;
            outBucketIDtoBucket = null;
            outBucketNametoBucket = null;

            if (inBuckets != null)
            {
                outBucketIDtoBucket = new Dictionary<int, Bucket>(inBuckets.Length);
                outBucketNametoBucket = new Dictionary<string, Bucket>(inBuckets.Length);

                string sFirstMetaBucketName = null;
                int firstMetabucketID = -1;
                bool bHasMetaBuckets = false;
                try
                {
                    // With only one meta-bucket, no alias names are added.
                    bHasMetaBuckets = inSurvey != null && inSurvey.RootMetaBucket.MetaBuckets.Count > 1;
                    if (bHasMetaBuckets)
                    {
                        ArrayList aList = new ArrayList();
                        foreach (MetaBucket aMetabucket in inSurvey.RootMetaBucket.MetaBuckets)
                        {
                            aList.Add(aMetabucket);
                        }

                        // The first meta-bucket is the first one after sorting with the
                        // collection's ID comparer; its name and ID drive the aliasing below.
                        aList.Sort(inSurvey.RootMetaBucket.MetaBuckets.GetIDComparer());
                        sFirstMetaBucketName = ((MetaBucket)aList[0]).Name;
                        firstMetabucketID = ((MetaBucket)aList[0]).ID;
                    }
                }
                catch
                {
                }
                foreach (Bucket aBucket in inBuckets)
                {
                    string sBucketName = aBucket.Name;

                    outBucketIDtoBucket[aBucket.BucketID] = aBucket;

                    outBucketNametoBucket[sBucketName] = aBucket;
                    try
                    {
                        if (bHasMetaBuckets)
                        {
                            BucketName aBucketName = inSurvey.BucketNames.BucketIDToBucketName[aBucket.BucketID];

                            // The meta-bucket ID is the integer before the first ';' in the bucket
                            // name's hash, so a hash of "3;x" gives 3, and an empty hash gives -1.
                            // A non-empty hash without ';' makes Substring throw, and the catch
                            // below then skips the alias for that bucket.
                            int metabucketID = aBucketName.Hash.Length > 0 ? System.Xml.XmlConvert.ToInt32(aBucketName.Hash.Substring(0, aBucketName.Hash.IndexOf(";"))) : -1;
                            if (metabucketID != -1 && firstMetabucketID == metabucketID)
                            {
                                // Adds a second key for the same bucket. With
                                // UseSheetNameInFirstSheetQuotas set, "(Age) 18-24" is also stored
                                // as "18-24". Otherwise "18-24" is also stored as "(Age)  18-24",
                                // which has two spaces.
                                outBucketNametoBucket[inSurvey.UseSheetNameInFirstSheetQuotas ? sBucketName.Replace(string.Format(kQuotaSheetNamePartFmt, sFirstMetaBucketName), "") :
                                                                string.Format("({0})  {1}", sFirstMetaBucketName, sBucketName)] = aBucket;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// Builds a bucket with zero target, exceed and current counts and the Filter exceed
        /// action, copying only the name, bucket ID and survey ID from the given bucket name.
        /// </summary>
        private Bucket GetBucketTargetZero(BucketName inBucketName)
        {
            Bucket aBucket = new Bucket();
            aBucket.CountTarget = 0;
            aBucket.CountExceed = 0;
            aBucket.CountCurr = 0;
            aBucket.ExceedAction = Bucket.ExceedActionType.Filter;
            aBucket.Name = inBucketName.Name;
            aBucket.BucketID = inBucketName.BucketID;
            aBucket.SurveyID = inBucketName.SurveyID;

            return aBucket;
        }

        /// <summary>
        /// Returns a record for each bucket whose CalcBucket count is above zero, stamped with the
        /// survey ID and the surveyor's user ID. If an exception occurs, the loop stops and the
        /// records collected so far are still returned.
        /// </summary>
        public BucketSubject[] CalcSubjectBuckets()
        {
            List<BucketSubject> aBucketSubjList = new List<BucketSubject>();

            try
            {
                if (mBuckets != null)
                {
                    foreach (Bucket aBucket in mBuckets)
                    {
                        int currCount = this.CalcBucket(aBucket.BucketID);
                        if (currCount > 0)
                        {
                            BucketSubject aBucketSubject = new BucketSubject();
                            aBucketSubject.BucketID = aBucket.BucketID;
                            aBucketSubject.InstanceID = aBucket.InstanceID;
                            aBucketSubject.SurveyID = this.Survey.ID;
                            aBucketSubject.UserID = this.Surveyor.mUserID;
                            aBucketSubjList.Add(aBucketSubject);
                        }
                    }
                }
            }
            catch
            {
            }

            return aBucketSubjList.ToArray();
        }
        #endregion

        #region Properties
        public abstract bool DisableAutomaticGPSUpdates { get; set; }

        public Survey Survey
        {
            get
            {
                return mSurvey;
            }
        }

        public bool UseHTML
        {
            get { return mUseHTML; }
        }

        public bool FreelyJumpToPage
        {
            get { return mFreelyJumpToPage; }
            set { mFreelyJumpToPage = value; }
        }

        public Surveyor Surveyor
        {
            get
            {
                return mSurveyor;
            }
        }

        public bool IncludeExcluded
        {
            get
            {
                return mIncludeExcluded;
            }
            set
            {
                mIncludeExcluded = value;
            }
        }

        public bool AllowRandom
        {
            get { return mAllowRandom; }
            set { mAllowRandom = value; }
        }
        /// <summary>
        /// Returns null whenever mCurrArrayIndex is -1 or past the end of the list, including right
        /// after a subject change.
        /// </summary>
        public ExecuteQuestion CurrQuestion
        {
            get
            {
                ExecuteQuestion quesRet = null;

                try
                {
                    if (mCurrArrayIndex >= 0 && mCurrArrayIndex < mQuestions.Count)
                        quesRet = (ExecuteQuestion)mQuestions[mCurrArrayIndex];
                }
                catch
                {
                    quesRet = null;
                }

                return quesRet;
            }
        }

        /// <summary>
        /// Returns null when there are no questions.
        /// </summary>
        public ExecuteQuestion FirstQuesInSurvey
        {
            get
            {
                try
                {
                    if (mQuestions.Count > 0)
                        return (ExecuteQuestion)mQuestions[0];
                }
                catch
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Throws a NullReferenceException if no survey is loaded.
        /// </summary>
        public bool RTL
        {
            get
            {
                return mSurvey.IsRTL;
            }
        }

        public int QuestionsCount
        {
            get
            {
                return this.mQuestions.Count;
            }
        }

        public int DisplayQuesCount
        {
            get
            {
                return this.mDisplayQuesCount;
            }
        }

        #endregion
		
        /// <summary>
        /// Converts a question index into its page index through GetPageIdx.
        /// </summary>
        public void SetCurrPage(int inQuesIdx)
        {
            mCurrPageArrayIndex = GetPageIdx(inQuesIdx);
        }

        #region SubjectAndNavigation
        /// <summary>
        /// Assigning CurrentSubject resets the navigation position first. The event args and
        /// filtered-out value produced by AfterSetCurrentSubject are discarded. A null subject is
        /// ignored by the setter, so the previous subject stays current.
        /// </summary>
        public int SetCurrentSubject(Subject inSubject, bool inModify, bool inSkipQuotas, bool inShouldRunScripts, out bool outFilledOne)
        {
            CurrentSubject = inSubject;

            IdxChangeEventArgs dummy;
            int dummyF; 
            return AfterSetCurrentSubject(inModify, inSkipQuotas, inShouldRunScripts, out outFilledOne, out dummy, out dummyF);
        }

        /// <summary>
        /// Returns -5 when the page index was not recomputed; otherwise it returns
        /// UpdatePageIndex's value, possibly changed by quota handling. A first entry happens when
        /// the question index is at most 0 or inModify is set. On a first entry the page index is
        /// rebuilt. On a resume the current page's entrance rule and start scripts are re-run.
        /// Quotas are evaluated only when the value is -5 or 0.
        /// </summary>
        public virtual int AfterSetCurrentSubject(bool inModify, bool inSkipQuotas, bool inShouldRunScripts, out bool outFilledOne, out IdxChangeEventArgs outEventArgs, out int outFilteredOut)
        {
            int retRetVal = -5;

            bool firstTime = (mCurrArrayIndex <= 0 | inModify);

            outEventArgs = IdxChangeEventArgs.CreateEmptyArgs();

            outFilledOne = false;
            outFilteredOut = -1;

            // The init script runs when the caller asks for it, and also on every resume even if
            // not asked.
            if (inShouldRunScripts || !firstTime)
            {
                RunSurveyInitScript();
            }

            if (firstTime)
            {
                mCurrPageArrayIndex = -1;
                retRetVal = UpdatePageIndex(outEventArgs);
            }
            else
            {
                mLastCheckedChapter = !mSurvey.RunAllStartScripts ? mLastCheckedChapter : null;
                DoEmulatorMessage(string.Format("Page[{0}]: Before Showing", mCurrPageArrayIndex + 1));
                this.CheckPageEntranceRule();

                RunStartScripts();
                DoEmulatorMessage(string.Format("Page[{0}]: Shown", mCurrPageArrayIndex + 1) + ", Iteration[" + CurrentIterationExecuteChapterIterationValue + "]");
            }

            if (retRetVal == -5 ||
                retRetVal == 0)
            {
                int outerRetValue = retRetVal;

                // Fresh args are created here, so the args from UpdatePageIndex are replaced by
                // those produced by quota handling.
                outEventArgs = IdxChangeEventArgs.CreateEmptyArgs();

                StringBuilder aPerformedQuotas = new StringBuilder();
                aPerformedQuotas.Append("On CHECKQUOTAS Summary:\r\n");
                this.HandleBucketQuestion(null, ref retRetVal, outEventArgs, aPerformedQuotas, inSkipQuotas, out outFilteredOut);

				// outFilledOne is true when any bucket result is true. It is also true when there
				// are no bucket results at all.
				if (mBucketResults != null && mBucketResults.Count > 0)
				{
					foreach (bool result in mBucketResults.Values)
					{
						if (result == true)
						{
							outFilledOne = true;
							break;
						}
					}
				}
				else
				{
					outFilledOne = true; 
				}

                DoEmulatorMessage(aPerformedQuotas.ToString());

                // With inSkipQuotas set, any change HandleBucketQuestion made to the return value
                // is undone. Example: UpdatePageIndex returned 0 and quota handling changed it,
                // but 0 is still returned. outFilledOne is computed either way.
                if (inSkipQuotas)
                {
                    retRetVal = outerRetValue;
                }
            }

            return retRetVal;
        }

        /// <summary>
        /// StartSurvey is called on every invocation, and its exceptions are swallowed. Pending
        /// start scripts run only when inWithQuestions is true, and the flag is cleared afterwards
        /// so they run at most once per request.
        /// </summary>
        public void RunSurveyInitScript(bool inWithQuestions = false)
        {
            try
            {
                if (mUserLogic != null)
                    mUserLogic.StartSurvey();
            }
            catch
            {
            }
            if (mShouldRunStartScripts & inWithQuestions)
            {
                mLastCheckedChapter = !mSurvey.RunAllStartScripts ? mLastCheckedChapter : null;
                CheckPageEntranceRule();
                RunStartScripts();
                mShouldRunStartScripts = false;
            }
        }

        public virtual void RunSurveyStartScript()
        { }

        public Subject CurrentSubject{
            get {
                return mCurrSubject;
            }
            // mFlagRaised is cleared even when the value is null, but a null subject changes
            // nothing else. DoInitByCurrSubject runs only for a subject that already has answers.
            set{
                mFlagRaised = false;
                if (value != null)
                {
                    mCurrSubject = value;
                    mCurrArrayIndex = -1;
                    ClearCurrentIteration();
                    mCurrPageArrayIndex = -1;
                    mLastCheckedChapter = null;
                    if (mCurrSubject.SubjectAnswers.Count > 0)
                        DoInitByCurrSubject();
                }
            }
        }

        #endregion

        public bool EditMode
        {
            get { return mEditMode; }
        }
        public bool UseRules
        {
            get
            {
                return this.mUseRules;
            }
            set
            {
                this.mUseRules = value;
            }
        }
        
        /// <summary>
        /// Returns true when no closer question is registered for the chapter; otherwise it returns
        /// whether the closer was filled.
        /// </summary>
        public bool ChapterWasFilled(int inChapterID)
        {
            bool result = true;

            ExecuteQuestion aChapterCloser = null;
            if (mChapterClosers.TryGetValue(inChapterID, out aChapterCloser) && aChapterCloser != null)
            {
                result = aChapterCloser.WasFilled;
            }

            return result;
        }

        /// <summary>
        /// Null entries are skipped, and enumeration stops as soon as the handler returns false.
        /// </summary>
        internal void EnumQuestions(QuestionIteratorHandler inHandler)
        {
            foreach (ExecuteQuestion aExecuteQuestion in mQuestions)
			{
                if (aExecuteQuestion != null && inHandler(aExecuteQuestion) == false)
				{
					return;
				}
			}
        }

		/// <summary>
		/// Casts every non-null question to T, so a question of another type makes the cast throw
		/// an InvalidCastException.
		/// </summary>
		protected T[] GetAllQuestions<T>() where T : ExecuteQuestion
		{
			List<T> questions = new List<T>(); 
			foreach (ExecuteQuestion aExecuteQuestion in mQuestions)
			{
                if (aExecuteQuestion != null)
				{
					questions.Add((T)aExecuteQuestion);
				}
			}

			return questions.ToArray();
		}

        /// <summary>
        /// Case-insensitive linear search on ShortID that returns the first match, or null.
        /// </summary>
        public ExecuteQuestion GetQuestionByShortID(string inVarName)
        {
            ExecuteQuestion retQues = null;

            foreach (ExecuteQuestion aExecuteQuestion in mQuestions)
            {
                if (string.Compare(aExecuteQuestion.LogicQuestion.ShortID, inVarName, true) == 0)
                {
					retQues = aExecuteQuestion;
                    break;
                }
            }

            return retQues;
        }

		/// <summary>
		/// Same case-insensitive first-match search as GetQuestionByShortID, but compared against
		/// VarName.
		/// </summary>
		public ExecuteQuestion GetQuestionByVariableName(string inVarName)
		{
			ExecuteQuestion retQues = null;
			
			foreach (ExecuteQuestion aExecuteQuestion in mQuestions)
			{
				if (string.Compare(aExecuteQuestion.VarName, inVarName, true) == 0) 
				{
					retQues = aExecuteQuestion;
					break;
				}
			}
			
			return retQues;
		}

        /// <summary>
        /// Matches on mIdx. The per-iteration copy is returned only when it is requested, the
        /// engine supports super grids, the question's chapter is a super grid and that chapter is
        /// the current iteration chapter. In all other cases the base question is returned.
        /// </summary>
        public ExecuteQuestion GetQuestionByIdx(int inIdx, bool inGetIterationExecuteQuestion = true)
        {
            ExecuteQuestion retQues = null;

            foreach (ExecuteQuestion aExecuteQuestion in mQuestions)
            {
                if (aExecuteQuestion.mIdx == inIdx)
                {
                    retQues = aExecuteQuestion;

                    if (!inGetIterationExecuteQuestion || 
                        !this.SupportsSuperGrid||
                        !aExecuteQuestion.LogicChapter.SuperGrid)
                    {
                        break;
                    }

                    if (this.CurrentIterationChapterID != aExecuteQuestion.LogicChapter.ID)
                    {
                        break;
                    }

                    retQues = aExecuteQuestion.GetIterationExecuteQuestion(CurrentIterationExecuteChapterIterationValue); 
                    break;
                }
            }
            return retQues;
        }

        /// <summary>
        /// Tries the cache first. On a miss it scans mQuestions by the logic question's ID and
        /// caches the question it finds. An exception from Add, such as one for a key already
        /// present, is swallowed.
        /// </summary>
        public ExecuteQuestion GetQuestionByID(int inQuesID)
        {
            ExecuteQuestion aQues = null;
            try
            {
                mQuestionsDict.TryGetValue(inQuesID, out aQues);
            }
            catch
            {
            }

            if (aQues == null)
            {
                foreach (ExecuteQuestion aExecuteQuestion in mQuestions)
                {
                    if (aExecuteQuestion.LogicQuestion.ID == inQuesID)
                    {
                        aQues = aExecuteQuestion;

                        if (mQuestionsDict == null)
                            break;
                        else
                        {
                            try
                            {
                                mQuestionsDict.Add(aExecuteQuestion.ID, aExecuteQuestion);
                            }
                            catch
                            {
                            }
                            break;
                        }
                    }
                }
            }

            return aQues;
        }

        /// <summary>
        /// Returns the position of the question whose mIdx matches. If none matches, idx has
        /// advanced over the whole list, so three questions give 2 and an empty list gives -1.
        /// </summary>
        public int GetArrayIndex(int inQuesIdx)
        {
            int idx = -1;

            foreach (ExecuteQuestion aExecuteQuestion in mQuestions)
            {
                idx++;
                if (inQuesIdx == aExecuteQuestion.mIdx)
                {
                    break;
                }
            }
            return idx;
        }

        #region Scripts execution

        #region Scripts: start, stop
        public void ReportScriptError(string inString)
        {
            this.ReportScriptError(inString, string.Empty);
        }

		/// <summary>
		/// Shows the message as an emulator error and passes it to QCUtils.FlagByRuntimeScriptError
		/// together with this engine. inFullError is not used by this base implementation.
		/// </summary>
		public virtual void ReportScriptError(string inString, string inFullError) 
		{
			DoEmulatorMessage(inString, false, true);
            QCUtils.FlagByRuntimeScriptError(inString, this);
		}
        #endregion

        /// <summary>
        /// Built on first access from the survey loaded at that moment, then reused for later
        /// calls.
        /// </summary>
        protected SurveyToGo.Logic.ScoreModel ScoreModel
        {
            get
            {
                if (mScoreModel == null)
                {
                    mScoreModel = new SurveyToGo.Logic.ScoreModel();
                    mScoreModel.Init(mSurvey);
                }
                return mScoreModel;
            }
        }
        #endregion

		#region CancelSendEndSubject
		public virtual void OnScriptError(string inString) 
        { 
        }

        /// <summary>
        /// Calls the user-logic callback that matches the end reason. A submitted subject whose
        /// FilteredOut is not -1 is reported as filtered instead of submitted. Other reasons call
        /// no callback, and exceptions are only echoed as emulator messages.
        /// </summary>
        public virtual void SubjectEnded(eEndReason inReason)
        {
            try
            {

                string outputText = string.Empty;
                switch (inReason)
                {
                    case eEndReason.Canceled:
                        mUserLogic.OnCancel();
                        outputText = "Canceled";
                        break;
                    case eEndReason.Saved:
                        mUserLogic.OnSave();
                        outputText = "Saved";
                        break;
                    case eEndReason.Submit:
                        if (mCurrSubject.FilteredOut != -1)
                        {
                            this.mUserLogic.OnFilter();
                            outputText = "Filtered";
                        }
                        else
                        {
                            this.mUserLogic.OnSubmit();
                            outputText = "Submitted";
                        }
                        break;
                }

                this.DoEmulatorMessage("***** Subject " + outputText + "*****");
            }
            catch (Exception e)
            {
                this.DoEmulatorMessage(e.Message);
            }
            // InnerFinish runs whether or not the user-logic callback succeeded.
            InnerFinish(inReason);
        }

        /// <summary>
        /// Subclasses may override this; the default uses the question's effective read-only state.
        /// </summary>
        public virtual bool IsReadOnly(ExecuteQuestion inQuestion)
        {
            return inQuestion.EffectiveIsReadOnly;
		}

        protected virtual void InnerFinish(eEndReason inReason)
        {
        }
        #endregion

        /// <summary>
        /// Returns false when the user logic throws, including when no user logic is set.
        /// </summary>
        public virtual bool IsActionAvailable(int inActionID)
        {
            bool bShowAction = false;
            try
            {
                bShowAction = this.mUserLogic.CheckCustomAction(inActionID);
            }
            catch
            {
            }
            return bShowAction;
        }

        /// <summary>
        /// Exceptions from the custom action, including those caused by a missing user-logic
        /// object, are swallowed.
        /// </summary>
        public virtual void DoAction(int inActionID)
        {
            try
            {
                this.mUserLogic.DoCustomAction(inActionID);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null if the user logic throws; the captured error text is not used further.
        /// </summary>
        public SurveyToGo.UserLogic.Interfaces.ListSourceHeader[] ListSourceHeaders
        {
            get
            {
                SurveyToGo.UserLogic.Interfaces.ListSourceHeader[] theListSourceHeaders = null;
                try
                {
                    theListSourceHeaders = this.mUserLogic.GetListSources();
                }
                catch (Exception e)
                {
                    string strErr = e.ToString();
                }
                return theListSourceHeaders;
            }
        }

        public SurveyToGo.UserLogic.Interfaces.CustomActionHeader[] CustomActionHeaders
        {
            get
            {
                SurveyToGo.UserLogic.Interfaces.CustomActionHeader[] theCustomActionHeaders = null;
                try
                {
                    theCustomActionHeaders = this.mUserLogic.GetCustomActions();
                }
                catch (Exception e)
                {
                    string strErr = e.ToString();
                }
                return theCustomActionHeaders;
            }
        }

        /// <summary>
        /// Created lazily once and reused; a subclass override of this virtual property supplies
        /// its own instance instead.
        /// </summary>
        public virtual System.Random Rand
        {
            get
            {
                if (mRand == null)
                {
                    mRand = new System.Random();
                }

                return mRand;
            }
        }

        public ArrayList ListOfNamedScores
        {
            get
            {
                return mListOfNamedScores;
            }
        }

        public IUserLogic UserLogic
        {
            get
            {
                return this.mUserLogic;
            }

            set
            {
                mUserLogic = value;
            }
        }

        public void SetParentEngine(ExecuteEngine inEngine)
        {
            mParentEngine = inEngine;
        }

        /// <summary>
        /// True once SetParentEngine has been given a non-null engine.
        /// </summary>
        public bool IsChild
        {
            get
            {
                return mParentEngine != null;
            }
        }

        #region Uncommon

        #region Attachment
        public abstract string[] GetAttachedFiles(int inQuesIndex, string iterID);
        public abstract string[] GetAttachedFilesNames(int inQuesIndex, string iterID);
        public abstract int GetAttachedFilesCount();
        public abstract int GetAttachedFilesCount(int inQuesIndex, string iterID);
        public abstract int GetAttachmentSizeInKB(string inAttachName);
        public abstract int GetRecordingLengthInSeconds(string inAttachName);

        public abstract int ISubjectAdditionalData_GetAttachedFilesCount(int inSubjectID, int inQuesID, string inIterationValue);

        /// <summary>
        /// Opens the associated viewer in the shell for a specified attachment
        /// </summary>
        /// <param name="inAttachmentName">A full path to the attachment.</param>
        public abstract void ViewAttachment(string inAttachmentName);
        #endregion Attachment

        #region HH

        /// <summary>
        /// Locks the subject while updating it. Because &amp;&amp; binds tighter than ||, the
        /// WasEditedOnClient test applies only to the status branch. Example: with
        /// ContinueNetDurationCounting set, an edited subject still gains the time. RunningDuration
        /// grows for any non-null subject, whatever its status.
        /// </summary>
        public void ChangeClientDuration(Subject inSubject, int inDiff)
        {
            if (inSubject != null)
            {
                lock (inSubject)
                {
                    if (mSurvey.ContinueNetDurationCounting ||
                        ((mCurrSubjectStatus == eSurveyStatus.New) ||
                         (mCurrSubjectStatus == eSurveyStatus.EditNotCompleted) ||
                         (mCurrSubjectStatus == eSurveyStatus.EditNotCompleted)) && !inSubject.WasEditedOnClient)
                    {
                        inSubject.ClientDuration = inSubject.ClientDuration + inDiff;
                    }
                    RunningDuration += inDiff;
                }
            }
        }

        /// <summary>
        /// Total of all duration changes passed to this engine; unlike ClientDuration, it is not
        /// conditioned on status.
        /// </summary>
        public int RunningDuration
        {
            get;
            protected set;
        }
        #endregion
        #endregion Uncommon

		#region Extend Screen

		private int mExtendScreenCurrentLangugeID = -1;
		private bool mExtendScreenLanguageChangedFromUL = false;
		private SurveyLanguage mExtendScreenCurrLang = null;
		
        #endregion Extend Screen

        #region SupergridandSuperParams

        public Guid HeaderAttachment
        {
            get;
            set;
        }

        public int HeaderAttachmentPercentage
        {
            get;
            set;
        }

        public bool HeaderAttachmentFillWidth
        {
            get;
            set;
        }

        private Dictionary<string, DataTable> mDBCache = null;

        #endregion

        #region IDUMMY METHODS
        /// <summary>
        /// Does anything only during a dummy run. Dimensions surveys go through DoGetDummyGenValue,
        /// and others go to the user logic with a 1-based question index and the current iteration
        /// index. Exceptions make it return false.
        /// </summary>
        public bool SendGetDummy(ExecuteQuestion inQuestion)
        {
            bool outRedo = false;
            try
            {
                if (mIsDummyRun)
                {
                    if (this.Survey.RunAsDimensions)
                    {
                        outRedo = DoGetDummyGenValue(inQuestion);
                    }
                    else
                    {
                        outRedo = this.mUserLogic.OnGetDummyGeneratorValue(inQuestion.mIdx + 1, this.GetCurrentIterationIdxUser());
                    }
                }
            }
            catch (Exception)
            {
            }

            return outRedo;
        }

        /// <summary>
        /// Subclasses override this; the base version always returns false.
        /// </summary>
        protected virtual bool DoGetDummyGenValue(ExecuteQuestion inQuestion)
        {
            return false;
        }
        #endregion
	}
}
