using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// A survey: its header row ("Surveys"), its chapter tree, its flat question list and the
    /// child tables (scales, languages, texts, attachments, quotas, scores...). The children are
    /// read from the data set kept by LoadNestedCollections on first use, or at once on a full
    /// load.
    /// </summary>
    public partial class Survey : SurveyObject, ISurveyRO
    {
        #region Consts

        public const string kStrDefSurveyName = "New Survey";
        public const string kStrDefSurveyDesc = "[no description]";

        #endregion

        #region Static load state

        private static bool sClientLoad = false;
        [ThreadStatic]
        private static int sLoading;

        /// <summary>
        /// Set once by the client at start; answers and topics then keep the codings and names
        /// they were stored with instead of recomputing them.
        /// </summary>
        public static bool ClientLoad
        {
            get { return sClientLoad; }
        }

        /// <summary>
        /// True while a survey of this thread is being filled from a data set or XML.
        /// </summary>
        public static bool Loading
        {
            get { return sLoading > 0; }
        }

        public static void SetClientLoad()
        {
            sClientLoad = true;
        }

        #endregion

        #region Header fields

        public Guid mID = Guid.Empty;
        public string mOrganizationID = Guid.Empty.ToString();
        public string mName = kStrDefSurveyName;
        public string mDescription = kStrDefSurveyDesc;
        public bool mSealed;
        public string mCreatorName = string.Empty;
        public DateTime mTimeCreated = DateTime.Now;
        public DateTime mTimeModified = DateTime.Now;
        public DateTime mTimeSealed = DateTime.Now;
        public bool mRandomed = true;
        public bool mHalfRandomed;
        public int mNextQuestionID = 1;
        public bool mReadOnly;
        public int mDeleted;
        public bool mRestrictSPSS;
        public string mExtraText1 = string.Empty;
        public bool mExtraBool1;
        public bool mExtraBool2;
        public int mExtraInt1 = -1;
        public int mExtraInt2;
        public string mSTGVersion = "[not defined yet]";
        public int mNumOfQuestionsInPage = -1;
        public int mVersion = -1;
        public int mNextChapterID = 1;
        public string mDefaultChapterDesc = string.Empty;
        public uint mFlags;
        public int mNextAnswerID = 1;
        public string mClientData = string.Empty;
        public string mComment = string.Empty;
        public int mExternalSystem = -1;
        public eSurveyMode mSurveyMode = eSurveyMode.Draft;
        public int mLocationStoreID = -1;
        public uint mSurveyFlags2;
        public int mStartWithLangID = -1;
        public uint mSurveyFlags3;
        public eClientTypes mClientTypes = eClientTypes.Default;
        public DateTime? mAutoCloseDateUTC;
        public long mSurveyFlags4;

        public byte[] mULAssembly;
        public string mULClassName = string.Empty;
        public string mULSource = string.Empty;
        public string mOCVersionLastSaved = string.Empty;
        public int mNextScoreID = 1;
        public int mNextScaleID = 1;
        public int mNextLangID = 1;
        public int mDefTextPanelHeight = -1;
        public int mDefAnswerPanelHeight = -1;
        public int mNumOfQuestionsPDA = -1;
        public int mNumOfQuestionsPC = -1;
        public int mNumOfQuestionsSmartPhone = -1;
        public string mNmlAfterSubmitText = string.Empty;
        public int mNmlExtraInt1 = -1;
        public int mNmlExtraInt2 = -1;
        public string mNmlExtraText1 = string.Empty;
        public string mNmlExtraText2 = string.Empty;
        public uint mNmlExtraFlags;
        public string mNmlDefaultChapterClosing = string.Empty;
        public string mQuestionCounterResetText = string.Empty;
        public string mQuestionNumericResetText = string.Empty;
        public string mQuestionStopperResetText = string.Empty;
        public string mQuestionFormSurveyCanceled = string.Empty;
        public string mQuestionFormSurveyFiltered = string.Empty;
        public string mQuestionFormCanotExit = string.Empty;
        public string mQuestionFormSureToCancelNoSave = string.Empty;
        public string mQuestionFormSureToCancel = string.Empty;
        public string mQuestionFormSaved = string.Empty;
        public string mPromptOnSubmitText = string.Empty;
        public string mPromptOnCancelText = string.Empty;
        public string mPromptOnFilterText = string.Empty;
        public string mMDDScript = string.Empty;
        public string mMDDScriptOps = string.Empty;
        public string mMDDScriptRouting = string.Empty;
        public int mSurveyLogicVersion;
        public string mRunButtonColor = string.Empty;
        public string mRunButtonTextColor = string.Empty;

        protected Properties mProperties = new Properties();
        protected SurveyInternalProps mInternalProps = new SurveyInternalProps(string.Empty);

        /// <summary>
        /// Pool of the strings read for this survey, used when SurveyStoredDesrializedStrings is on.
        /// </summary>
        public StringPoolNet2 mStringPool;

        #endregion

        #region Structure fields

        private readonly object mLoadLock = new object();
        private DataSet mDataSet;
        private bool mFullLoad;
        private bool mIgnoreInactives;

        private Chapter mRootChapter;
        private Questions mQuestions;
        private SurveyScales mSurveyScales;
        private SurveyLanguages mSurveyLanguages;
        private SurveyTexts mSurveyTexts;
        private Attachments mAttachments;
        private BucketNames mBucketNames;
        private MetaBucket mRootMetaBucket;
        private Scores mScores;
        private ReportGroups mReportGroups;
        private ChildSurveys mChildSurveys;

        private ISurveyExecutionProviderWritable mExecutionProvider;

        private object mCompiledScript;
        private readonly object mCompiledScriptLock = new object();

        /// <summary>
        /// Data set gathered from the element lists while this survey is read from XML.
        /// </summary>
        private DataSet mXmlDataSet;

        #endregion

        #region Construction

        /// <summary>
        /// A new survey has a new ID, an empty chapter tree (the root chapter), no questions and
        /// the default counters. Children of a survey that is then filled from a data set are
        /// loaded by LoadNestedCollections instead.
        /// </summary>
        public Survey()
        {
            mID = Guid.NewGuid();
            mStringPool = new StringPoolNet2();
        }

        #endregion

        #region Identity

        [CodeGenAttribute]
        public Guid ID
        {
            get { return mID; }
            set
            {
                mID = value;
                // Children already in memory follow the survey's new identity.
                if (mRootChapter != null)
                {
                    foreach (Chapter c in SurveyXmlHelper.GetFlatChaptersList(mRootChapter))
                    {
                        c.SurveyID = value;
                    }
                }
                if (mQuestions != null)
                {
                    foreach (Question q in mQuestions)
                    {
                        q.SurveyID = value;
                    }
                }
            }
        }

        public string Name { get { return mName; } set { mName = value; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }

        public bool Deleted
        {
            get { return mDeleted != 0; }
            set { mDeleted = value ? 1 : 0; }
        }

        public override string ToString()
        {
            return mName;
        }

        public SurveyInfoRow NewSurveyInfoRow()
        {
            return new SurveyInfoRow(this);
        }

        #endregion

        #region Structure

        private T GetCollection<T>(ref T ioField, Func<T> inCreate) where T : SurveyObjectCollection
        {
            return GetCollection(ref ioField, inCreate, null);
        }

        /// <summary>
        /// Runs inCreate once and, when a data set is kept, fills the new collection from it;
        /// inAfterLoad then runs on it while Loading is still true.
        /// </summary>
        private T GetCollection<T>(ref T ioField, Func<T> inCreate, Action<T> inAfterLoad) where T : SurveyObjectCollection
        {
            if (ioField == null)
            {
                lock (mLoadLock)
                {
                    if (ioField == null)
                    {
                        T coll = inCreate();
                        if (mDataSet != null)
                        {
                            sLoading++;
                            try
                            {
                                coll.LoadFromDataSet(mDataSet, mFullLoad, mIgnoreInactives);
                                if (inAfterLoad != null)
                                {
                                    inAfterLoad(coll);
                                }
                            }
                            finally
                            {
                                sLoading--;
                            }
                        }
                        ioField = coll;
                    }
                }
            }
            return ioField;
        }

        /// <summary>
        /// All questions of the survey in index order. Read from a data set, each question's
        /// answers, topics and attachments are read at once too, while Loading keeps their stored
        /// codings and names.
        /// </summary>
        public Questions Questions
        {
            get
            {
                return GetCollection(ref mQuestions, () => new Questions(this), inLoaded =>
                {
                    inLoaded.UpdateQuestionsIndices();
                    foreach (Question q in inLoaded)
                    {
                        q.MakeSureIsLoaded();
                    }
                });
            }
        }

        /// <summary>
        /// Root of the chapter tree (ID 0, parent -1). A survey without a stored root gets a new
        /// one whose sub-chapters start empty.
        /// </summary>
        public Chapter RootChapter
        {
            get
            {
                if (mRootChapter == null)
                {
                    lock (mLoadLock)
                    {
                        if (mRootChapter == null)
                        {
                            Chapter root = null;
                            if (mDataSet != null)
                            {
                                RootChapter rc = new RootChapter(this);
                                sLoading++;
                                try
                                {
                                    rc.LoadFromDataSet(mDataSet, mFullLoad, mIgnoreInactives);
                                }
                                finally
                                {
                                    sLoading--;
                                }
                                if (rc.Count > 0)
                                {
                                    root = rc.GetRoot();
                                }
                            }
                            if (root == null)
                            {
                                root = new Chapter(this);
                                root.Description = string.IsNullOrEmpty(mDefaultChapterDesc) ? root.Description : mDefaultChapterDesc;
                                root.InitChapters();
                            }
                            mRootChapter = root;
                        }
                    }
                }
                return mRootChapter;
            }
            set { mRootChapter = value; }
        }

        public SurveyScales SurveyScales
        {
            get
            {
                return GetCollection(ref mSurveyScales, () => new SurveyScales(this), inLoaded =>
                {
                    foreach (SurveyScale scale in inLoaded)
                    {
                        object answers = scale.Answers;
                    }
                });
            }
        }
        public SurveyLanguages SurveyLanguages { get { return GetCollection(ref mSurveyLanguages, () => new SurveyLanguages(this)); } }
        public SurveyTexts SurveyTexts { get { return GetCollection(ref mSurveyTexts, () => new SurveyTexts(this)); } }
        public Attachments Attachments { get { return GetCollection(ref mAttachments, () => new Attachments(this)); } }
        public BucketNames BucketNames { get { return GetCollection(ref mBucketNames, () => new BucketNames(this)); } }
        public ReportGroups ReportGroups { get { return GetCollection(ref mReportGroups, () => new ReportGroups(this)); } }
        public ChildSurveys ChildSurveys { get { return GetCollection(ref mChildSurveys, () => new ChildSurveys(this)); } }

        public Scores Scores
        {
            get
            {
                bool created = mScores == null;
                Scores ret = GetCollection(ref mScores, () => new Scores(this));
                if (created && ret.GetRootScore() == null)
                {
                    Score root = new Score(this);
                    root.IsRoot = true;
                    root.ScoreID = GetNextScoreID();
                    root.ReportName = "Root Score";
                    ret.Add(root);
                }
                return ret;
            }
        }

        /// <summary>
        /// The scores when they are already in memory, else null; reading it loads nothing.
        /// </summary>
        public Scores ScoresIfLoaded { get { return mScores; } }

        public Score RootScore { get { return Scores.GetRootScore(); } }

        public bool HasScores { get { return Scores.Count > 1; } }

        /// <summary>
        /// Only the root score, no score of the survey's own.
        /// </summary>
        public bool IsTrivialScore()
        {
            return !HasScores;
        }

        /// <summary>
        /// Top level bucket of the advanced quotas; its MetaBuckets hold the quota tree.
        /// </summary>
        public MetaBucket RootMetaBucket
        {
            get
            {
                if (mRootMetaBucket == null)
                {
                    lock (mLoadLock)
                    {
                        if (mRootMetaBucket == null)
                        {
                            RootMetaBucket rmb = new RootMetaBucket(this);
                            if (mDataSet != null)
                            {
                                sLoading++;
                                try
                                {
                                    rmb.LoadFromDataSet(mDataSet, mFullLoad, mIgnoreInactives);
                                }
                                finally
                                {
                                    sLoading--;
                                }
                            }
                            mRootMetaBucket = rmb.GetRoot();
                        }
                    }
                }
                return mRootMetaBucket;
            }
            set { mRootMetaBucket = value; }
        }

        /// <summary>
        /// Starts an empty attachment list, for a survey whose attachments are added one by one.
        /// </summary>
        public void InitAttachments()
        {
            mAttachments = new Attachments(this);
        }

        public Properties Properties { get { return mProperties; } }

        public string PropertiesAsString
        {
            get { return (null == mProperties) ? string.Empty : mProperties.ToString(); }
            set { mProperties = new Properties(value); }
        }

        public SurveyInternalProps InternalProps { get { return mInternalProps; } }

        public string SurveyInternalPropsAsString
        {
            get { return mInternalProps.ToString(); }
            set { mInternalProps = new SurveyInternalProps(value ?? string.Empty); }
        }

        public Chapter GetChapterByID(int inID)
        {
            foreach (Chapter c in SurveyXmlHelper.GetFlatChaptersList(RootChapter))
            {
                if (c.ID == inID)
                {
                    return c;
                }
            }
            return null;
        }

        public IEnumerable<IQuestionInfoRO> GetAllQuestionsRO()
        {
            return RootChapter.GetAllQuestionsRO(-1, string.Empty, false);
        }

        public IEnumerable<IQuestionInfoRO> GetAllQuestionsROIgnoreIter()
        {
            return RootChapter.GetAllQuestionsRO(-1, string.Empty, true);
        }

        /// <summary>
        /// True when an iterating chapter has an iterating chapter somewhere below it.
        /// </summary>
        public bool GetSurveyContainNestedLoops()
        {
            foreach (Chapter top in RootChapter.GetTopLevelIterationChapters())
            {
                foreach (Chapter c in SurveyXmlHelper.GetFlatChaptersList(top))
                {
                    if (c != top && c.HasIteration)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same chapters (by ID) and same questions with the same answers and topics.
        /// </summary>
        public bool IsSameStructure(Survey inOther)
        {
            if (inOther == null)
            {
                return false;
            }
            List<Chapter> mine = SurveyXmlHelper.GetFlatChaptersList(RootChapter);
            List<Chapter> theirs = SurveyXmlHelper.GetFlatChaptersList(inOther.RootChapter);
            if (mine.Count != theirs.Count)
            {
                return false;
            }
            for (int i = 0; i < mine.Count; i++)
            {
                if (mine[i].ID != theirs[i].ID || mine[i].ParentID != theirs[i].ParentID)
                {
                    return false;
                }
            }
            return Questions.IsSameStructure(inOther.Questions);
        }

        #endregion

        #region ID allocation

        public int GetNextQuesID() { return mNextQuestionID++; }
        public int GetNextChapterID() { return mNextChapterID++; }
        public int GetNextScoreID() { return mNextScoreID++; }
        public int GetNextScaleID() { return mNextScaleID++; }
        public int GetNexLangID() { return mNextLangID++; }
        public int GetNextAnswerID() { return mNextAnswerID++; }

        #endregion

        #region DataSet load / save

        /// <summary>
        /// Keeps the data set: each child collection is read from it on first use, or all of
        /// them now when inFullLoad is set.
        /// </summary>
        public override bool LoadNestedCollections(DataSet inSet, bool inFullLoad, bool inIgnoreInactives)
        {
            lock (mLoadLock)
            {
                mDataSet = inSet;
                mFullLoad = inFullLoad;
                mIgnoreInactives = inIgnoreInactives;
                mRootChapter = null;
                mQuestions = null;
                mSurveyScales = null;
                mSurveyLanguages = null;
                mSurveyTexts = null;
                mAttachments = null;
                mBucketNames = null;
                mRootMetaBucket = null;
                mScores = null;
                mReportGroups = null;
                mChildSurveys = null;
            }
            if (inFullLoad)
            {
                LoadAll();
            }
            return true;
        }

        /// <summary>
        /// Reads every child collection now and drops the kept data set.
        /// </summary>
        private void LoadAll()
        {
            object touch;
            touch = SurveyLanguages;
            touch = SurveyTexts;
            touch = SurveyScales;
            touch = Questions;
            touch = RootChapter;
            foreach (Chapter c in SurveyXmlHelper.GetFlatChaptersList(mRootChapter))
            {
                touch = c.Questions;
            }
            touch = Attachments;
            touch = BucketNames;
            touch = RootMetaBucket;
            touch = Scores;
            touch = ReportGroups;
            touch = ChildSurveys;
            mDataSet = null;
        }

        public override bool SaveNestedCollections(ref DataSet ioSet)
        {
            bool ret = SurveyLanguages.SaveToDataSet(ref ioSet)
                && SurveyTexts.SaveToDataSet(ref ioSet)
                && SurveyScales.SaveToDataSet(ref ioSet)
                && RootChapter.SaveRoot(ref ioSet)
                && Questions.SaveToDataSet(ref ioSet)
                && Attachments.SaveToDataSet(ref ioSet)
                && BucketNames.SaveToDataSet(ref ioSet)
                && Scores.SaveToDataSet(ref ioSet)
                && ReportGroups.SaveToDataSet(ref ioSet)
                && ChildSurveys.SaveToDataSet(ref ioSet);
            return ret && new RootMetaBucket(RootMetaBucket).SaveToDataSet(ref ioSet);
        }

        #endregion

        #region XML load / save

        /// <summary>
        /// The element lists a survey writes after its own fields, each as list/item elements.
        /// The order is the order they are written in.
        /// </summary>
        private static readonly string[][] sXmlLists = new string[][]
        {
            //            list      item     table
            new string[] { "SLs",   "SL",   "SurveyLanguages" },
            new string[] { "STs",   "ST",   "SurveyTexts" },
            new string[] { "SSs",   "SS",   "SurveyScales" },
            new string[] { "SCs",   "SC",   "Chapters" },
            new string[] { "SQs",   "SQ",   "Questions" },
            new string[] { "SANs",  "SAN",  "Answers" },
            new string[] { "STos",  "STo",  "Answers" },
            new string[] { "QAs",   "QA",   "QuestionAttachment" },
            new string[] { "SAs",   "SA",   "Attachments" },
            new string[] { "SBNs",  "SBN",  "SurveyBucketNames" },
            new string[] { "SMBs",  "SMB",  "MetaBuckets" },
            new string[] { "SMBGs", "SMBG", "MetaBucketGroups" },
            new string[] { "SSCs",  "SSC",  "ScoreCatagories" },
            new string[] { "SPs",   "SP",   "ScoreCatagoryPart" },
            new string[] { "SRGs",  "SRG",  "ReportGroup" },
            new string[] { "SCSs",  "SCS",  "ChildSurveys" },
        };

        private static string[] sNestedElements;

        internal override string[] GetNestedElements()
        {
            if (sNestedElements == null)
            {
                string[] names = new string[sXmlLists.Length];
                for (int i = 0; i < sXmlLists.Length; i++)
                {
                    names[i] = sXmlLists[i][0];
                }
                sNestedElements = names;
            }
            return sNestedElements;
        }

        /// <summary>
        /// Makes an empty object of the kind stored in a list's rows.
        /// </summary>
        private SurveyObject CreateXmlListObject(string inListName)
        {
            switch (inListName)
            {
                case "SLs": return new SurveyLanguage(this);
                case "STs": return new SurveyText(this);
                case "SSs": return new SurveyScale(this);
                case "SCs": return new Chapter();
                case "SQs": return new Question();
                case "SANs": return new Answer();
                case "STos": return new Topic();
                case "QAs": return new QuestionAttachment();
                case "SAs": return new Attachment(this);
                case "SBNs": return new BucketName(this);
                case "SMBs": return new MetaBucket(this);
                case "SMBGs": return new MetaBucketGroup();
                case "SSCs": return new Score(this);
                case "SPs": return new ScorePart(null);
                case "SRGs": return new ReportGroup(this);
                case "SCSs": return new ChildSurvey(this);
            }
            return null;
        }

        /// <summary>
        /// Writes every child table as an element list: the tables come from SaveNestedCollections
        /// and each row is written through its own object. Answers and topics share the Answers
        /// table and are told apart by their index (topics are negative).
        /// </summary>
        public override void SaveNestedCollectionsToXml(XmlWriter inWriter)
        {
            DataSet set = new DataSet("Survey");
            SaveNestedCollections(ref set);
            foreach (string[] list in sXmlLists)
            {
                inWriter.WriteStartElement(list[0]);
                DataTable table = set.Tables.Contains(list[2]) ? set.Tables[list[2]] : null;
                if (table != null)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (list[2] == "Answers")
                        {
                            bool isTopic = Convert.ToInt32(row["Idx"]) < 0;
                            if (isTopic != (list[0] == "STos"))
                            {
                                continue;
                            }
                        }
                        SurveyObject obj = CreateXmlListObject(list[0]);
                        sLoading++;
                        try
                        {
                            FillByName(obj, row);
                        }
                        finally
                        {
                            sLoading--;
                        }
                        inWriter.WriteStartElement(list[1]);
                        obj.SaveToXmlWriter(inWriter);
                        inWriter.WriteEndElement();
                    }
                }
                inWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Sets an object's columns from the row's columns of the same names.
        /// </summary>
        private static void FillByName(SurveyObject ioObject, DataRow inRow)
        {
            ioObject.BeforeDeSerialize();
            int numOfCols = ioObject.GetNumOfCols();
            for (int i = 0; i < numOfCols; i++)
            {
                string name = ioObject.GetColumnName(i);
                if (inRow.Table.Columns.Contains(name))
                {
                    object value = inRow[name];
                    if (value != DBNull.Value)
                    {
                        Type type = ioObject.GetColumnType(i);
                        Type inner = Nullable.GetUnderlyingType(type) ?? type;
                        if (inner.IsEnum)
                        {
                            value = Enum.ToObject(inner, value);
                        }
                        ioObject.SetColumnData(i, value);
                    }
                }
            }
            ioObject.AfterDeSerialize();
        }

        /// <summary>
        /// Reads one element list into the data set that is loaded once the survey element ends.
        /// The six lists SurveyXmlHelper knows are read through it. Fields are matched by element
        /// name.
        /// </summary>
        internal override void LoadNestedElementFromNestedXmlReader(XmlReader inReader, string inElementName)
        {
            if (mXmlDataSet == null)
            {
                mXmlDataSet = new DataSet("Survey");
            }
            List<SurveyObject> objects = new List<SurveyObject>();
            string[] list = Array.Find(sXmlLists, l => l[0] == inElementName);
            bool isEmpty = inReader.IsEmptyElement;
            sLoading++;
            try
            {
                using (XmlReader sub = inReader.ReadSubtree())
                {
                    switch (inElementName)
                    {
                        case "SANs":
                            {
                                Dictionary<int, List<Answer>> questionAnswers;
                                Dictionary<int, List<Answer>> scaleAnswers;
                                SurveyXmlHelper.GetAnswersByQuestion(sub, true, false, out questionAnswers, out scaleAnswers);
                                foreach (List<Answer> answers in scaleAnswers.Values) objects.AddRange(answers.ConvertAll(a => (SurveyObject)a));
                                foreach (List<Answer> answers in questionAnswers.Values) objects.AddRange(answers.ConvertAll(a => (SurveyObject)a));
                                break;
                            }
                        case "STos":
                            foreach (List<Topic> topics in SurveyXmlHelper.GetTopicsByQuestion(sub, true, false).Values) objects.AddRange(topics.ConvertAll(t => (SurveyObject)t));
                            break;
                        case "QAs":
                            foreach (List<QuestionAttachment> qas in SurveyXmlHelper.GetQuestionAttachmentList(sub, true).Values) objects.AddRange(qas.ConvertAll(qa => (SurveyObject)qa));
                            break;
                        case "SCs":
                            objects.AddRange(SurveyXmlHelper.GetChaptersList(sub, true).ConvertAll(c => (SurveyObject)c));
                            break;
                        case "SMBs":
                            {
                                Dictionary<int, MetaBucket> all;
                                SurveyXmlHelper.GetMetaBucketsByQuestionID(sub, true, out all);
                                foreach (MetaBucket mb in all.Values) objects.Add(mb);
                                break;
                            }
                        case "SPs":
                            foreach (List<ScorePart> parts in SurveyXmlHelper.GetScoreScoreParts(sub, true).Values) objects.AddRange(parts.ConvertAll(p => (SurveyObject)p));
                            break;
                        default:
                            sub.ReadToFollowing(list[0]);
                            while (sub.ReadToFollowing(list[1]))
                            {
                                SurveyObject obj = CreateXmlListObject(list[0]);
                                obj.LoadFromXmlReader(sub.ReadSubtree(), list[1], true);
                                objects.Add(obj);
                            }
                            break;
                    }
                }
            }
            finally
            {
                sLoading--;
            }
            AddRows(mXmlDataSet, list[2], objects);
            // ReadSubtree leaves the reader on the list's end tag (or on the empty element); step
            // past it.
            inReader.Read();
        }

        /// <summary>
        /// Appends objects as rows of a table of their own columns, creating the table first.
        /// </summary>
        private static void AddRows(DataSet ioSet, string inTable, List<SurveyObject> inObjects)
        {
            // An empty list adds no table: a missing table loads as an empty collection.
            if (inObjects.Count == 0)
            {
                return;
            }
            DataTable table;
            if (ioSet.Tables.Contains(inTable))
            {
                table = ioSet.Tables[inTable];
            }
            else
            {
                table = new DataTable(inTable);
                ioSet.Tables.Add(table);
            }
            foreach (SurveyObject obj in inObjects)
            {
                int numOfCols = obj.GetNumOfCols();
                for (int i = table.Columns.Count; i < numOfCols; i++)
                {
                    Type type = obj.GetColumnType(i);
                    type = Nullable.GetUnderlyingType(type) ?? type;
                    if (type.IsEnum)
                    {
                        type = Enum.GetUnderlyingType(type);
                    }
                    table.Columns.Add(obj.GetColumnName(i), type);
                }
                DataRow row = table.NewRow();
                obj.BeforeSerialize();
                for (int i = 0; i < numOfCols; i++)
                {
                    DataColumn col = table.Columns[obj.GetColumnName(i)];
                    if (col == null)
                    {
                        continue;
                    }
                    object value = obj.GetColumnData(i);
                    if (value != null && value.GetType().IsEnum)
                    {
                        value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
                    }
                    row[col] = value ?? DBNull.Value;
                }
                obj.AfterSerialize();
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// The survey element has ended: its children are built from the gathered lists the same
        /// way as from a stored data set.
        /// </summary>
        protected override void AfterLoadFromNestedReader()
        {
            DataSet set = mXmlDataSet ?? new DataSet("Survey");
            mXmlDataSet = null;
            LoadNestedCollections(set, true, false);
        }

        /// <summary>
        /// Writes the survey as one element: its fields, then its element lists.
        /// </summary>
        public void SaveToXml(XmlWriter inWriter)
        {
            inWriter.WriteStartElement(GetXMLObjectName());
            SaveToXmlWriter(inWriter);
            SaveNestedCollectionsToXml(inWriter);
            inWriter.WriteEndElement();
        }

        /// <summary>
        /// Reads a survey written by SaveToXml; the reader must be on or before its element.
        /// </summary>
        public static Survey LoadFromXml(XmlReader inReader)
        {
            Survey survey = new Survey();
            if (inReader.NodeType != XmlNodeType.Element || inReader.Name != survey.GetXMLObjectName())
            {
                inReader.ReadToFollowing(survey.GetXMLObjectName());
            }
            using (XmlReader sub = inReader.ReadSubtree())
            {
                sub.Read();
                survey.LoadFromNestedXmlReader(sub, survey.GetNestedElements(), true);
            }
            return survey;
        }

        #endregion

        #region Columns

        /// <summary>
        /// Returns one stored column by position; positions match sNames, sTypes and
        /// SetColumnData. An unknown index returns null.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object retVal = null;
            switch (inIdx)
            {
                case 0: retVal = mID; break;
                case 1: retVal = mOrganizationID; break;
                case 2: retVal = mName; break;
                case 3: retVal = mDescription; break;
                case 4: retVal = mSealed; break;
                case 5: retVal = mCreatorName; break;
                case 6: retVal = mTimeCreated; break;
                case 7: retVal = mTimeModified; break;
                case 8: retVal = mTimeSealed; break;
                case 9: retVal = mRandomed; break;
                case 10: retVal = mHalfRandomed; break;
                case 11: retVal = mNextQuestionID; break;
                case 12: retVal = mReadOnly; break;
                case 13: retVal = mDeleted; break;
                case 14: retVal = mRestrictSPSS; break;
                case 15: retVal = mExtraText1; break;
                case 16: retVal = mExtraBool1; break;
                case 17: retVal = mExtraBool2; break;
                case 18: retVal = mExtraInt1; break;
                case 19: retVal = mExtraInt2; break;
                case 20: retVal = mSTGVersion; break;
                case 21: retVal = mNumOfQuestionsInPage; break;
                case 22: retVal = mVersion; break;
                case 23: retVal = mNextChapterID; break;
                case 24: retVal = mDefaultChapterDesc; break;
                case 25: retVal = mFlags; break;
                case 26: retVal = mNextAnswerID; break;
                case 27: retVal = mClientData; break;
                case 28: retVal = mComment; break;
                case 29: retVal = mExternalSystem; break;
                case 30: retVal = (byte)mSurveyMode; break;
                case 31: retVal = mLocationStoreID; break;
                case 32: retVal = mSurveyFlags2; break;
                case 33: retVal = mStartWithLangID; break;
                case 34: retVal = mSurveyFlags3; break;
                case 35: retVal = (int)mClientTypes; break;
                case 36: retVal = mAutoCloseDateUTC; break;
                case 37: retVal = mSurveyFlags4; break;
                case 38: retVal = mULAssembly; break;
                case 39: retVal = mULClassName; break;
                case 40: retVal = mULSource; break;
                case 41: retVal = mOCVersionLastSaved; break;
                case 42: retVal = mNextScoreID; break;
                case 43: retVal = mNextScaleID; break;
                case 44: retVal = mNextLangID; break;
                case 45: retVal = mDefTextPanelHeight; break;
                case 46: retVal = mDefAnswerPanelHeight; break;
                case 47: retVal = mNumOfQuestionsPDA; break;
                case 48: retVal = mNumOfQuestionsPC; break;
                case 49: retVal = mNumOfQuestionsSmartPhone; break;
                case 50: retVal = mNmlAfterSubmitText; break;
                case 51: retVal = mNmlExtraInt1; break;
                case 52: retVal = mNmlExtraInt2; break;
                case 53: retVal = mNmlExtraText1; break;
                case 54: retVal = mNmlExtraText2; break;
                case 55: retVal = mNmlExtraFlags; break;
                case 56: retVal = mNmlDefaultChapterClosing; break;
                case 57: retVal = mQuestionCounterResetText; break;
                case 58: retVal = mQuestionNumericResetText; break;
                case 59: retVal = mQuestionStopperResetText; break;
                case 60: retVal = mQuestionFormSurveyCanceled; break;
                case 61: retVal = mQuestionFormSurveyFiltered; break;
                case 62: retVal = mQuestionFormCanotExit; break;
                case 63: retVal = mQuestionFormSureToCancelNoSave; break;
                case 64: retVal = mQuestionFormSureToCancel; break;
                case 65: retVal = mQuestionFormSaved; break;
                case 66: retVal = mPromptOnSubmitText; break;
                case 67: retVal = mPromptOnCancelText; break;
                case 68: retVal = mPromptOnFilterText; break;
                case 69: retVal = mMDDScript; break;
                case 70: retVal = mMDDScriptOps; break;
                case 71: retVal = mMDDScriptRouting; break;
                case 72: retVal = PropertiesAsString; break;
                case 73: retVal = SurveyInternalPropsAsString; break;
                case 74: retVal = mSurveyLogicVersion; break;
                case 75: retVal = mRunButtonColor; break;
                case 76: retVal = mRunButtonTextColor; break;
            }
            return retVal;
        }

        /// <summary>
        /// Applies one stored column by position. A DBNull value (a column the stored table did
        /// not have) leaves the field as it is; an unknown index returns false.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            if (inData == DBNull.Value)
            {
                return inIdx >= 0 && inIdx < sNames.Length;
            }
            bool retVal = true;
            switch (inIdx)
            {
                case 0: mID = (Guid)inData; break;
                case 1: mOrganizationID = (string)inData; break;
                case 2: mName = (string)inData; break;
                case 3: mDescription = (string)inData; break;
                case 4: mSealed = Convert.ToBoolean(inData); break;
                case 5: mCreatorName = (string)inData; break;
                case 6: mTimeCreated = (DateTime)inData; break;
                case 7: mTimeModified = (DateTime)inData; break;
                case 8: mTimeSealed = (DateTime)inData; break;
                case 9: mRandomed = Convert.ToBoolean(inData); break;
                case 10: mHalfRandomed = Convert.ToBoolean(inData); break;
                case 11: mNextQuestionID = Convert.ToInt32(inData); break;
                case 12: mReadOnly = Convert.ToBoolean(inData); break;
                case 13: mDeleted = Convert.ToInt32(inData); break;
                case 14: mRestrictSPSS = Convert.ToBoolean(inData); break;
                case 15: mExtraText1 = (string)inData; break;
                case 16: mExtraBool1 = Convert.ToBoolean(inData); break;
                case 17: mExtraBool2 = Convert.ToBoolean(inData); break;
                case 18: mExtraInt1 = Convert.ToInt32(inData); break;
                case 19: mExtraInt2 = Convert.ToInt32(inData); break;
                case 20: mSTGVersion = (string)inData; break;
                case 21: mNumOfQuestionsInPage = Convert.ToInt32(inData); break;
                case 22: mVersion = Convert.ToInt32(inData); break;
                case 23: mNextChapterID = Convert.ToInt32(inData); break;
                case 24: mDefaultChapterDesc = (string)inData; break;
                case 25: mFlags = Convert.ToUInt32(inData); break;
                case 26: mNextAnswerID = Convert.ToInt32(inData); break;
                case 27: mClientData = (string)inData; break;
                case 28: mComment = (string)inData; break;
                case 29: mExternalSystem = Convert.ToInt32(inData); break;
                case 30: mSurveyMode = (eSurveyMode)Convert.ToByte(inData); break;
                case 31: mLocationStoreID = Convert.ToInt32(inData); break;
                case 32: mSurveyFlags2 = Convert.ToUInt32(inData); break;
                case 33: mStartWithLangID = Convert.ToInt32(inData); break;
                case 34: mSurveyFlags3 = Convert.ToUInt32(inData); break;
                case 35: mClientTypes = (eClientTypes)Convert.ToInt32(inData); break;
                case 36: mAutoCloseDateUTC = (DateTime?)inData; break;
                case 37: mSurveyFlags4 = Convert.ToInt64(inData); break;
                case 38: mULAssembly = (byte[])inData; break;
                case 39: mULClassName = (string)inData; break;
                case 40: mULSource = (string)inData; break;
                case 41: mOCVersionLastSaved = (string)inData; break;
                case 42: mNextScoreID = Convert.ToInt32(inData); break;
                case 43: mNextScaleID = Convert.ToInt32(inData); break;
                case 44: mNextLangID = Convert.ToInt32(inData); break;
                case 45: mDefTextPanelHeight = Convert.ToInt32(inData); break;
                case 46: mDefAnswerPanelHeight = Convert.ToInt32(inData); break;
                case 47: mNumOfQuestionsPDA = Convert.ToInt32(inData); break;
                case 48: mNumOfQuestionsPC = Convert.ToInt32(inData); break;
                case 49: mNumOfQuestionsSmartPhone = Convert.ToInt32(inData); break;
                case 50: mNmlAfterSubmitText = (string)inData; break;
                case 51: mNmlExtraInt1 = Convert.ToInt32(inData); break;
                case 52: mNmlExtraInt2 = Convert.ToInt32(inData); break;
                case 53: mNmlExtraText1 = (string)inData; break;
                case 54: mNmlExtraText2 = (string)inData; break;
                case 55: mNmlExtraFlags = Convert.ToUInt32(inData); break;
                case 56: mNmlDefaultChapterClosing = (string)inData; break;
                case 57: mQuestionCounterResetText = (string)inData; break;
                case 58: mQuestionNumericResetText = (string)inData; break;
                case 59: mQuestionStopperResetText = (string)inData; break;
                case 60: mQuestionFormSurveyCanceled = (string)inData; break;
                case 61: mQuestionFormSurveyFiltered = (string)inData; break;
                case 62: mQuestionFormCanotExit = (string)inData; break;
                case 63: mQuestionFormSureToCancelNoSave = (string)inData; break;
                case 64: mQuestionFormSureToCancel = (string)inData; break;
                case 65: mQuestionFormSaved = (string)inData; break;
                case 66: mPromptOnSubmitText = (string)inData; break;
                case 67: mPromptOnCancelText = (string)inData; break;
                case 68: mPromptOnFilterText = (string)inData; break;
                case 69: mMDDScript = (string)inData; break;
                case 70: mMDDScriptOps = (string)inData; break;
                case 71: mMDDScriptRouting = (string)inData; break;
                case 72: PropertiesAsString = (string)inData; break;
                case 73: SurveyInternalPropsAsString = (string)inData; break;
                case 74: mSurveyLogicVersion = Convert.ToInt32(inData); break;
                case 75: mRunButtonColor = (string)inData; break;
                case 76: mRunButtonTextColor = (string)inData; break;
                default: retVal = false; break;
            }
            return retVal;
        }

        internal override int GetNumOfCols()
        {
            return sNames.Length;
        }

        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        internal override string GetXMLObjectName()
        {
            return "Survey";
        }

        /// <summary>
        /// Column types by position; this order, sNames and both column switches must stay in
        /// step. New columns go at the end.
        /// </summary>
        private readonly static Type[] sTypes = new Type[] {
            typeof(Guid), // 0
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(bool),
            typeof(string), // 5
            typeof(DateTime),
            typeof(DateTime),
            typeof(DateTime),
            typeof(bool),
            typeof(bool), // 10
            typeof(int),
            typeof(bool),
            typeof(int),
            typeof(bool),
            typeof(string), // 15
            typeof(bool),
            typeof(bool),
            typeof(int),
            typeof(int),
            typeof(string), // 20
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(uint), // 25
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(byte), // 30
            typeof(int),
            typeof(uint),
            typeof(int),
            typeof(uint),
            typeof(int), // 35
            typeof(DateTime?),
            typeof(long),
            typeof(byte[]),
            typeof(string),
            typeof(string), // 40
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int), // 45
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(string), // 50
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(uint), // 55
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string), // 60
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string), // 65
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string), // 70
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(string), // 75
            typeof(string),
        };

        private readonly static string[] sNames = new string[] {
            "SurveyID", // 0
            "OrgId",
            "SurveyName",
            "Description",
            "Sealed",
            "Creator", // 5
            "TimeCreated",
            "TimeModified",
            "TimeSealed",
            "Randomed",
            "HalfRandomed", // 10
            "NextQuestionID",
            "ReadOnly",
            "Deleted",
            "RestrictSPSS",
            "ExtraText1", // 15
            "ExtraBool1",
            "ExtraBool2",
            "ExtraInt1",
            "ExtraInt2",
            "STGVersion", // 20
            "NumOfQuestionsInPage",
            "Version",
            "NextChapterID",
            "DefaultChapterDesc",
            "Flags", // 25
            "NextAnswerID",
            "ClientData",
            "Comment",
            "ExternalSystem",
            "Mode", // 30
            "LocationStoreID",
            "SurveyFlags2",
            "StartWithLangID",
            "SurveyFlags3",
            "ClientTypes", // 35
            "AutoCloseDateUTC",
            "SurveyFlags4",
            "ULAssembly",
            "ULClassName",
            "ULSource", // 40
            "OCVersionLastSaved",
            "NextScoreID",
            "NextScaleID",
            "NextLangID",
            "DefTextPanelHeight", // 45
            "DefAnswerPanelHeight",
            "NumOfQuestionsPDA",
            "NumOfQuestionsPC",
            "NumOfQuestionsSmartPhone",
            "NmlAfterSubmitText", // 50
            "NmlExtraInt1",
            "NmlExtraInt2",
            "NmlExtraText1",
            "NmlExtraText2",
            "NmlExtraFlags", // 55
            "NmlDefaultChapterClosing",
            "QuestionCounterResetText",
            "QuestionNumericResetText",
            "QuestionStopperResetText",
            "QuestionFormSurveyCanceled", // 60
            "QuestionFormSurveyFiltered",
            "QuestionFormCanotExit",
            "QuestionFormSureToCancelNoSave",
            "QuestionFormSureToCancel",
            "QuestionFormSaved", // 65
            "PromptOnSubmitText",
            "PromptOnCancelText",
            "PromptOnFilterText",
            "MDDScript",
            "MDDScriptOps", // 70
            "MDDScriptRouting",
            "PropertiesAsString",
            "SurveyInternalPropsAsString",
            "SurveyLogicVersion",
            "RunButtonColor", // 75
            "RunButtonTextColor",
        };

        #endregion

        #region SurveyInternalProps

        /// <summary>
        /// Survey settings kept as named values in one column (SurveyInternalPropsAsString).
        /// </summary>
        public class SurveyInternalProps : InternalPropsColumn
        {
            public enum eColumns
            {
                ShowInReviewer_CustomData1,
                ShowInReviewer_CustomData2,
                ShowInReviewer_CustomData3,
                ShowInReviewer_CustomData4,
                ShowInReviewer_CustomData5,
                ShowInReviewer_CustomData6,
                ShowInReviewer_CustomDataInt1,
                ShowInReviewer_CustomDataInt2,
                ShowInReviewer_CustomDataInt3,
                ShowInReviewer_CustomDataInt4,
                ShowInReviewer_CustomDataInt5,
                ShowInReviewer_CustomDataInt6,
                ShowInReviewer_CustomDataPII1,
                ShowInReviewer_CustomDataPII2,
                ShowInReviewer_CustomDataPII3,
                ShowInReviewer_CustomDataPIIInt1,
                ShowInReviewer_CustomDataPIIInt2,
                ShowInReviewer_CustomDataPIIInt3,
                ShowInReviewer_Flags,
                SurveyFlags5,

                // QC thresholds
                FlagIfDuredLessThan,
                FlagIfDuredMoreThan,
                FlagIfFreeTextCharLessThan,
                ApplyOpenEndedFlagForGrid,
                FlagSingleChoice,
                FlagClockChanged,
                FlagQuestionTakingTooLong,
                FlagQuestionTakingTooLongLength,
                FlagGPSTimeDifferenceDate,
                FlagGPSTimeDifferenceStale,
                FlagIfSessionsAmountOver,
                FlagIfConductedAfter,
                FlagIfConductedBefore,
                FlagByAnswerCodeCode,
                FlagByAnswerCodePrecentage,
                FlagBacktracking,
                FlagByGPSCapturedAtEnd,
                FlagByPartialRacing,
                FlagByPartialRacingCount,
                FlagByPartialRacingSeconds,
                FlagByPartialRacingType,
                FlagGPSAccuracyThreshold,
                FlagNoSilentRecordings,
                GDPRLimitGPSAccuracyValue,
                ClientDurationDifferenceWarningLengthInMinutes,
                ReviewFlaggedSubjects,

                // Extended screen
                ExtendScreenEnable,
                ExtendScreenFullDuplication,
                ExtendScreenShowQuestionText,
                ExtendScreenShowAnswers,
                ExtendScreenShowAttachments,
                ExtendScreenShowAnswerImages,
                ExtendScreenShowTopicImages,
                ExtendScreenShowTopics,
                ExtendScreenShowAnswersSummary,
                ExtendScreenAnswersAboveTopics,
                ExtendScreenShowInstructions,
                ExtendScreenAnswerColumnCount,
                ExtendScreenTopicColumnCount,

                // Other settings
                DoNotShowQuotaTabOnDevice,
                HideSurveyTopBanner,
                HideLanguageMenu,
                UseExtendedAnswerTopicTexts,
                UseProgressBarInNavigation,
                RunAsDimensions,
                Deployed,
                HasQuotas,
                LimitConcurrentInterviewsCount,
                ContinueSubjectsFromBeginningLastVer,
                SilentRecordingLimitInSeconds,
                SilentVideoLimitInSeconds,
                ReplaceMultiTopicVarsWithDimensionsVarsInExport,
                AnswerVarPrefix,
                AnswerVarSuffix,
                AnswerOtherSpecVarPrefix,
                AnswerOtherSpecVarSuffix,
                TopicVarPrefix,
                TopicVarSuffix,
                TopicOtherSpecVarPrefix,
                TopicOtherSpecVarSuffix,
            }

            public SurveyInternalProps(string inValues) : base(inValues)
            {
            }

            public override Type GetColumnType<TEnum>(TEnum inColumnEnum)
            {
                Type lRetVal = null;
                if (inColumnEnum.GetType().IsEnum)
                {
                    eColumns column = (eColumns)Enum.Parse(typeof(eColumns), inColumnEnum.ToString());
                    string name = column.ToString();
                    if (column == eColumns.ShowInReviewer_Flags || column == eColumns.SurveyFlags5)
                    {
                        lRetVal = typeof(long);
                    }
                    else if (column == eColumns.FlagIfConductedAfter || column == eColumns.FlagIfConductedBefore
                        || column == eColumns.ClientDurationDifferenceWarningLengthInMinutes)
                    {
                        lRetVal = typeof(double);
                    }
                    else if (name.EndsWith("Prefix") || name.EndsWith("Suffix"))
                    {
                        lRetVal = typeof(string);
                    }
                    else if (name.StartsWith("ShowInReviewer_") || name.StartsWith("ExtendScreen") && !name.EndsWith("Count"))
                    {
                        lRetVal = typeof(bool);
                    }
                    else
                    {
                        switch (column)
                        {
                            case eColumns.ApplyOpenEndedFlagForGrid:
                            case eColumns.FlagSingleChoice:
                            case eColumns.FlagClockChanged:
                            case eColumns.FlagQuestionTakingTooLong:
                            case eColumns.FlagGPSTimeDifferenceDate:
                            case eColumns.FlagGPSTimeDifferenceStale:
                            case eColumns.FlagBacktracking:
                            case eColumns.FlagByGPSCapturedAtEnd:
                            case eColumns.FlagByPartialRacing:
                            case eColumns.FlagNoSilentRecordings:
                            case eColumns.ReviewFlaggedSubjects:
                            case eColumns.DoNotShowQuotaTabOnDevice:
                            case eColumns.HideSurveyTopBanner:
                            case eColumns.HideLanguageMenu:
                            case eColumns.UseExtendedAnswerTopicTexts:
                            case eColumns.UseProgressBarInNavigation:
                            case eColumns.RunAsDimensions:
                            case eColumns.Deployed:
                            case eColumns.HasQuotas:
                            case eColumns.ReplaceMultiTopicVarsWithDimensionsVarsInExport:
                                lRetVal = typeof(bool);
                                break;
                            default:
                                lRetVal = typeof(int);
                                break;
                        }
                    }
                }
                else
                {
                    throw new Exception("Unsupported Type!");
                }
                return lRetVal;
            }
        }

        #endregion
    }
}
