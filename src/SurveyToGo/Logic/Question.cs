using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// One question of a survey: a row of the "Questions" table with its answers and topics (both
    /// rows of the "Answers" table) and its attachments. Options live in the flag words
    /// (Question.Flags.cs) and the stored columns (Question.Columns.cs).
    /// </summary>
    public partial class Question : SurveyObject, IQuestionRO
    {
        #region consts
        protected const string kStrDefQuestionDesc = "Question ";
        private static readonly string[] sNested = new string[] { "Answers", "Topics", "QuestionAttachments" };
        #endregion consts

        #region Members
        internal Survey mSurvey = null;
        private Chapter mChapter = null;

        private Answers mAnswers = null;
        private Topics mTopics = null;
        private QuestionAttachments mQuestionAttachments = null;
        private Properties mProperties = new Properties();
        private QuestionInternalProps mInternalProps = null;

        // Run-time order: while sorting is on, Answers/Topics return these per-interview copies.
        private Answers mSortedAnswers = null;
        private Topics mSortedTopics = null;

        private bool mLoaded = false;
        private bool mLoading = false;
        private DataSet mDataSet = null;
        private bool mIgnoreInactives = false;
        private object mLoadLock = new object();

        private string mULValue = string.Empty;
        private bool mRandomed = false;
        private Dictionary<string, bool> mListSourceOtherSpecifyKeysDictionary = null;
        private Dictionary<string, List<IAnswer>> mVariableNamesCache = null;
        #endregion Members

        #region ctor
        public Question() {
        }

        /// <summary>
        /// A new question of the survey: it takes the next question ID, the survey's deleted state
        /// and the root chapter, and gets default texts.
        /// </summary>
        public Question(Survey inSurvey, eQuestionType inType) {
            mSurvey = inSurvey;
            mSurveyID = inSurvey.ID;
            mDeleted = inSurvey.Deleted ? 1 : 0;
            mID = inSurvey.GetNextQuesID();
            mQuestionType = inType;
            mDescription = kStrDefQuestionDesc;
            Chapter root = inSurvey.RootChapter;
            if (root != null) {
                mChapter = root;
                mChapterID = root.ID;
            }
            mAnswers = new Answers(this);
            mTopics = new Topics(this);
            mQuestionAttachments = new QuestionAttachments(this);
            mLoaded = true;
        }

        /// <summary>
        /// A pseudo-question showing a chapter's intro text; it is flagged IsChapterHeader and is
        /// not part of the survey's question list.
        /// </summary>
        public static Question CreateChapterHeader(Chapter inChapter, int inIntroIdx) {
            Question q = new Question();
            q.mSurvey = inChapter.Survey;
            q.mSurveyID = inChapter.SurveyID;
            q.mChapter = inChapter;
            q.mChapterID = inChapter.ID;
            q.mID = -1 - Math.Max(inIntroIdx, 0);
            q.mQuesIdx = inIntroIdx;
            q.mQuestionType = eQuestionType.eqtNoQuestion;
            q.mText = inChapter.Text;
            q.mTextHTML = inChapter.TextHTML;
            q.mRTFText = inChapter.RTFText;
            q.mDescription = inChapter.Name;
            q.IsChapterHeader = true;
            q.DontRenderQuestion = inChapter.DontRender;
            q.mAnswers = new Answers(q);
            q.mTopics = new Topics(q);
            q.mQuestionAttachments = new QuestionAttachments(q);
            q.mLoaded = true;
            return q;
        }
        #endregion ctor

        #region Identity
        [CodeGen]
        public int ID {
            get { return mID; }
            set { mID = value; }
        }

        [CodeGen]
        public Guid SurveyID {
            get { return mSurveyID; }
            set { mSurveyID = value; }
        }

        [CodeGen]
        public int ChapterID {
            get { return mChapterID; }
            set { mChapterID = value; }
        }

        /// <summary>
        /// 0-based position in the survey's question list (Questions.UpdateIndices sets it).
        /// </summary>
        [CodeGen]
        public int mIdx {
            get { return mQuesIdx; }
            set { mQuesIdx = value; }
        }

        public int mIndex {
            get { return mQuesIdx; }
        }

        [CodeGen]
        public bool Deleted {
            get { return mDeleted != 0; }
            set { mDeleted = value ? 1 : 0; }
        }

        [CodeGen]
        public eQuestionType QuestionType {
            get { return mQuestionType; }
            set { mQuestionType = value; }
        }

        public eQuestionType CodeGenQuestionType {
            get { return mQuestionType; }
        }

        public string QuestionTypeString {
            get { return mQuestionType.ToString(); }
        }

        [CodeGen]
        public string Text {
            get { return mText; }
            set { mText = value; }
        }

        [CodeGen]
        public string Description {
            get { return mDescription; }
            set { mDescription = value; }
        }

        [CodeGen]
        public string ShortID {
            get { return mShortID; }
            set { mShortID = value; }
        }

        [CodeGen]
        public string VariableName {
            get { return mVariableName; }
            set { mVariableName = value; }
        }

        public string DefaultShortID {
            get { return string.Format("{0}", mQuesIdx + 1); }
        }

        public string DefaultVariableName {
            get { return string.Format("Q{0}", mQuesIdx + 1); }
        }

        /// <summary>
        /// Sets the variable name; a default name also clears the NotIsDefaultVariableName bit.
        /// With inUpdateChildren the answers and topics recompute their default names.
        /// </summary>
        public void SetVariableName(string inValue, bool inIsDefault, bool inUpdateChildren) {
            mVariableName = inValue ?? string.Empty;
            Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.NotIsDefaultVariableName, !inIsDefault);
            if (inUpdateChildren) {
                UpdateChildVarNames();
            }
        }

        public bool IsDefaultVariableName {
            get { return !Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.NotIsDefaultVariableName); }
        }

        [CodeGen]
        public eMSExportProper MSExport {
            get { return (eMSExportProper)mMSExport; }
            set { mMSExport = (uint)value; }
        }

        public int NextAnswerID {
            get { return mNextAnswerID; }
        }

        public int NextTopicID {
            get { return mNextTopicID; }
        }

        [CodeGen]
        public bool Randomed {
            get { return mRandomed; }
            set { mRandomed = value; }
        }

        [CodeGen]
        public Survey Survey {
            get { return mSurvey; }
            set {
                mSurvey = value;
                if (value != null) {
                    mSurveyID = value.ID;
                }
            }
        }

        public ISurveyRO SurveyRO {
            get { return mSurvey; }
        }

        /// <summary>
        /// The owning chapter; when none was set, it is looked up in the survey by ChapterID.
        /// </summary>
        public Chapter Chapter {
            get {
                if (mChapter == null && mSurvey != null && mChapterID != -1) {
                    mChapter = mSurvey.GetChapterByID(mChapterID);
                }
                return mChapter;
            }
            set {
                mChapter = value;
                if (value != null) {
                    mChapterID = value.ID;
                }
            }
        }

        public IChapterRO ChapterRO {
            get { return this.Chapter; }
        }

        /// <summary>
        /// The nearest chapter (this question's or a parent) that has a score name, else the
        /// question's own chapter.
        /// </summary>
        public Chapter ScoringChapter {
            get {
                Chapter c = this.Chapter;
                while (c != null && string.IsNullOrEmpty(c.ScoreName)) {
                    c = c.Parent;
                }
                return c ?? this.Chapter;
            }
        }

        public IChapterRO ScoringChapterRO {
            get { return this.ScoringChapter; }
        }

        /// <summary>
        /// The nearest chapter (this question's or a parent) with a report title, else the
        /// question's own chapter.
        /// </summary>
        public Chapter ReportChapter {
            get {
                Chapter c = this.Chapter;
                while (c != null && string.IsNullOrEmpty(c.ReportTitle)) {
                    c = c.Parent;
                }
                return c ?? this.Chapter;
            }
        }

        public IChapterRO ReportChapterRO {
            get { return this.ReportChapter; }
        }

        public bool IsNoClearAnswerWhenGoingBack {
            get { return this.DoNotClearAnswerWhenGoingBack || (this.Chapter != null && this.Chapter.IsNoClearAnswerWhenGoingBack); }
        }

        public bool GetHasQAParent() {
            return this.IsQAAll;
        }

        /// <summary>
        /// True when the question's chapter or one of its parents is QA-only.
        /// </summary>
        public bool IsQAAll {
            get { return this.Chapter != null && this.Chapter.IsQAAll; }
        }

        public int[] GetIterations() {
            Chapter iter = (this.Chapter != null) ? this.Chapter.GetIterationChapter() : null;
            return (iter != null) ? iter.GetIterations() : new int[0];
        }

        public override string ToString() {
            return mDescription;
        }

        public string ToStringWithIdx() {
            return string.Format("({0}) {1}", mQuesIdx + 1, mDescription);
        }

        public object[] GetIdxAndText(int inIdxBase) {
            return new object[] { ID, string.Format("({0}) {1}", mQuesIdx + inIdxBase, mDescription) };
        }

        public string GetEMUName() {
            return string.Format("Q[{0}] QID[{1}]", mQuesIdx + 1, mID);
        }

        public string GetEMUName(string inIterationValue) {
            return string.IsNullOrEmpty(inIterationValue) ? GetEMUName() : string.Format("Q[{0}] QID[{1}] IT[{2}]", mQuesIdx + 1, mID, inIterationValue);
        }

        /// <summary>
        /// The text cut to inMaxLen characters, with "..." when it was cut.
        /// </summary>
        public string GetTextShort(int inMaxLen) {
            string text = mText ?? string.Empty;
            return (text.Length <= inMaxLen) ? text : text.Substring(0, inMaxLen) + "...";
        }
        #endregion Identity

        #region Properties bags
        [CodeGen]
        public string PropertiesAsString {
            get { return (null == mProperties) ? string.Empty : mProperties.ToString(); }
            set { mProperties = new Properties(value); }
        }

        public Properties Properties {
            get { return mProperties; }
        }

        public IPropertiesRO PropertiesRO {
            get { return mProperties; }
        }

        [CodeGen]
        public string QuestionInternalPropsAsString {
            get { return (mInternalProps == null) ? mQuestionInternalPropsAsString : mInternalProps.ToString(); }
            set {
                mQuestionInternalPropsAsString = value ?? string.Empty;
                mInternalProps = null;
            }
        }

        public QuestionInternalProps InternalProps {
            get {
                if (mInternalProps == null) {
                    mInternalProps = new QuestionInternalProps(mQuestionInternalPropsAsString);
                }
                return mInternalProps;
            }
        }

        public IInternalPropsRO InternalPropsRO {
            get { return this.InternalProps; }
        }

        /// <summary>
        /// Key-value column of a question; every key holds a string.
        /// </summary>
        public class QuestionInternalProps : InternalPropsColumn {
            public QuestionInternalProps(string inValues) : base(inValues) {
            }

            public override Type GetColumnType<TEnum>(TEnum inColumnEnum) {
                return typeof(string);
            }

            public override string ToString() {
                return mProperties.ToString();
            }
        }

        /// <summary>
        /// Keys of list-source items that take other-specify text, kept as a comma-separated list.
        /// </summary>
        [CodeGen]
        public string ListSourceOtherSpecifyKeys {
            get { return mListSourceOtherSpecifyKeys; }
            set {
                mListSourceOtherSpecifyKeys = value ?? string.Empty;
                mListSourceOtherSpecifyKeysDictionary = null;
            }
        }

        public Dictionary<string, bool> ListSourceOtherSpecifyKeysDictionary {
            get {
                if (mListSourceOtherSpecifyKeysDictionary == null) {
                    Dictionary<string, bool> dic = new Dictionary<string, bool>();
                    foreach (string key in (mListSourceOtherSpecifyKeys ?? string.Empty).Split(',')) {
                        string k = key.Trim();
                        if (k.Length > 0) {
                            dic[k] = true;
                        }
                    }
                    mListSourceOtherSpecifyKeysDictionary = dic;
                }
                return mListSourceOtherSpecifyKeysDictionary;
            }
        }

        /// <summary>
        /// Fill colour of position-on-image regions; null when none is set.
        /// </summary>
        public int? PositionTopicsOnImageRegionFillColor {
            get {
                int val;
                if (int.TryParse(mRegionFillColor, NumberStyles.Integer, CultureInfo.InvariantCulture, out val)) {
                    return val;
                }
                return null;
            }
            set {
                mRegionFillColor = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
            }
        }
        #endregion Properties bags

        #region Run-time values
        /// <summary>
        /// Value the user logic computed for this question (text, with decimal and int readings).
        /// </summary>
        public string ULValue {
            get { return mULValue; }
            set { mULValue = value ?? string.Empty; }
        }

        public decimal ULValueDec {
            get {
                decimal val;
                return decimal.TryParse(mULValue, NumberStyles.Number, CultureInfo.InvariantCulture, out val) ? val : 0m;
            }
        }

        public int ULValueInt {
            get { return (int)Math.Truncate(ULValueDec); }
        }
        #endregion Run-time values

        #region Collections
        /// <summary>
        /// Answers, delay-loaded from the kept data set. While StartSortAnswers is in force this is
        /// the run-time ordered copy.
        /// </summary>
        public Answers Answers {
            get {
                MakeSureIsLoaded();
                return mSortedAnswers ?? mAnswers;
            }
        }

        public IAnswersRO AnswersRO {
            get { return this.Answers; }
        }

        public Topics Topics {
            get {
                MakeSureIsLoaded();
                return mSortedTopics ?? mTopics;
            }
        }

        public ITopicsRO TopicsRO {
            get { return this.Topics; }
        }

        public QuestionAttachments QuestionAttachments {
            get {
                MakeSureIsLoaded();
                return mQuestionAttachments;
            }
        }

        public QuestionAttachments QuestionAttachmentsIfLoaded {
            get { return mLoaded ? mQuestionAttachments : null; }
        }

        public IQuestionAttachmentsRO QuestionAttachmentsRO {
            get { return this.QuestionAttachments; }
        }

        public IQuestionAttachmentsRO QuestionAttachmentsROIfLoaded {
            get { return this.QuestionAttachmentsIfLoaded; }
        }

        /// <summary>
        /// Runs the delayed load once; the double-checked lock keeps two threads from both loading.
        /// A read of the collections while they are being filled (an answer checking its names
        /// against the survey) sees them as filled so far.
        /// </summary>
        public void MakeSureIsLoaded() {
            if (false == mLoaded && false == mLoading) {
                lock (mLoadLock) {
                    if (false == mLoaded && false == mLoading) {
                        Load(false);
                    }
                }
            }
        }

        /// <summary>
        /// Builds answers, topics and attachments from the kept data set and then drops it. With no
        /// kept set, the question ends up loaded and empty.
        /// </summary>
        protected void Load(bool inFullLoad) {
            mAnswers = new Answers(this);
            mTopics = new Topics(this);
            mQuestionAttachments = new QuestionAttachments(this);
            mLoading = true;
            try {
                if (null != mDataSet) {
                    if (!mAnswers.LoadFromDataSet(mDataSet, inFullLoad, mIgnoreInactives) ||
                        !mTopics.LoadFromDataSet(mDataSet, inFullLoad, mIgnoreInactives) ||
                        !mQuestionAttachments.LoadFromDataSet(mDataSet, inFullLoad, mIgnoreInactives)) {
                        throw new Exception("Delay Load failed on Question " + mID);
                    }
                }
                mLoaded = true;
                mDataSet = null;
            } finally {
                mLoading = false;
            }
        }

        //used to load units that require substructures
        public override bool LoadNestedCollections(DataSet inSet, bool inFullLoad, bool inIgnoreInactives) {
            mDataSet = inSet;
            mIgnoreInactives = inIgnoreInactives;
            mLoaded = false;
            if (inFullLoad) {
                Load(true);
            }
            return true;
        }

        //used to save for units that require substructures
        public override bool SaveNestedCollections(ref DataSet ioSet) {
            MakeSureIsLoaded();
            return mAnswers.SaveToDataSet(ref ioSet) && mTopics.SaveToDataSet(ref ioSet) && mQuestionAttachments.SaveToDataSet(ref ioSet);
        }

        internal override string[] GetNestedElements() {
            return sNested;
        }

        /// <summary>
        /// Reads one nested collection element (Answers, Topics or QuestionAttachments); reading
        /// any of them marks the question loaded, so it is not delay-loaded afterwards.
        /// </summary>
        internal override void LoadNestedElementFromNestedXmlReader(XmlReader inReader, string inElementName) {
            if (!mLoaded) {
                mAnswers = new Answers(this);
                mTopics = new Topics(this);
                mQuestionAttachments = new QuestionAttachments(this);
                mDataSet = null;
                mLoaded = true;
            }
            switch (inElementName) {
                case "Answers":
                    mAnswers = new Answers(this);
                    mAnswers.LoadFromNestedXmlReader(inReader, true, true, null);
                    break;
                case "Topics":
                    mTopics = new Topics(this);
                    mTopics.LoadFromNestedXmlReader(inReader, true, true, null);
                    break;
                case "QuestionAttachments":
                    mQuestionAttachments = new QuestionAttachments(this);
                    mQuestionAttachments.LoadFromNestedXmlReader(inReader, true, true, null);
                    break;
                default:
                    inReader.Read();
                    break;
            }
        }

        public override void LoadNestedCollectionsFromXml(XmlReader inReader) {
            foreach (string i in sNested) {
                LoadNestedElementFromNestedXmlReader(inReader, i);
            }
        }

        public override void SaveNestedCollectionsToXml(XmlWriter inWriter) {
            MakeSureIsLoaded();
            mAnswers.SaveToXmlWriter(inWriter, "Answer");
            mTopics.SaveToXmlWriter(inWriter, "Topic");
            mQuestionAttachments.SaveToXmlWriter(inWriter, "QuestionAttachment");
        }

        /// <summary>
        /// Same structure: the same answer IDs and the same topic IDs, order ignored.
        /// </summary>
        public bool IsSameStructure(Question inQuestion) {
            return inQuestion != null && this.Answers.IsSameStructure(inQuestion.Answers) && this.Topics.IsSameStructure(inQuestion.Topics);
        }
        #endregion Collections

        #region ID allocation
        public int GetNextAnswerID() {
            return mNextAnswerID++;
        }

        public int GetNextTopicID() {
            return mNextTopicID++;
        }

        public void SpecialSetNextAnswerID(int inNext) {
            mNextAnswerID = inNext;
        }

        public void SpecialSetNextTopicID(int inNext) {
            mNextTopicID = inNext;
        }

        /// <summary>
        /// Mends answer IDs: the next-ID counter moves past the highest ID in use and every answer
        /// that repeats an earlier answer's ID gets a new one; each change is logged.
        /// </summary>
        public void REIDANSWERS(StringBuilder inSB) {
            int max = -1;
            foreach (Answer a in this.Answers) {
                max = Math.Max(max, a.ID);
            }
            mNextAnswerID = Math.Max(mNextAnswerID, max + 1);
            HashSet<int> seen = new HashSet<int>();
            foreach (Answer a in this.Answers) {
                if (!seen.Add(a.ID)) {
                    int newID = GetNextAnswerID();
                    if (inSB != null) {
                        inSB.AppendFormat("Question[{0}] answer ID {1} -> {2}\r\n", mID, a.ID, newID);
                    }
                    a.ID = newID;
                }
            }
        }

        public void REIDTOPICS(StringBuilder inSB) {
            int max = -1;
            foreach (Topic t in this.Topics) {
                max = Math.Max(max, t.ID);
            }
            mNextTopicID = Math.Max(mNextTopicID, max + 1);
            HashSet<int> seen = new HashSet<int>();
            foreach (Topic t in this.Topics) {
                if (!seen.Add(t.ID)) {
                    int newID = GetNextTopicID();
                    if (inSB != null) {
                        inSB.AppendFormat("Question[{0}] topic ID {1} -> {2}\r\n", mID, t.ID, newID);
                    }
                    t.ID = newID;
                }
            }
        }

        /// <summary>
        /// As SurveyScale.GetHasDuplicateAnswerID, for the answers and for the topics: true if an
        /// ID repeats or if an answer (topic) already holds the next answer (topic) ID, the
        /// "carrier" case that outIsOnlyCarrier reports.
        /// </summary>
        public bool GetHasDuplicateAnswerIDOrTopicID(out bool outIsOnlyCarrier, out string outError) {
            bool foundDup = false;
            bool foundAsCarrier = false;
            bool createError = false;
            outError = null;
            HashSet<int> answerIDs = new HashSet<int>();
            foreach (Answer a in this.Answers) {
                if (a.ID == mNextAnswerID) {
                    foundDup = foundAsCarrier = true;
                }
                if (!answerIDs.Add(a.ID)) {
                    foundDup = createError = true;
                }
            }
            HashSet<int> topicIDs = new HashSet<int>();
            foreach (Topic t in this.Topics) {
                if (t.ID == mNextTopicID) {
                    foundDup = foundAsCarrier = true;
                }
                if (!topicIDs.Add(t.ID)) {
                    foundDup = createError = true;
                }
            }
            outIsOnlyCarrier = foundDup && foundAsCarrier;
            if (foundDup) {
                outError = string.Format("Question[{0}] Duplicates[{1}]", mID, createError);
            }
            return foundDup;
        }
        #endregion ID allocation

        #region Variable names, codings
        public void ClearIndexAndVar() {
            mQuesIdx = -1;
        }

        /// <summary>
        /// Indexes the answers' and topics' variable names (ignoring case) so that the uniqueness
        /// checks of a renumbering pass need not walk every answer again.
        /// </summary>
        public void GenerateVariableNamesCache() {
            Dictionary<string, List<IAnswer>> cache = new Dictionary<string, List<IAnswer>>(StringComparer.OrdinalIgnoreCase);
            foreach (Answer a in this.Answers) {
                AddToNamesCache(cache, a.VariableName, a);
            }
            foreach (Topic t in this.Topics) {
                AddToNamesCache(cache, t.VariableName, t);
            }
            mVariableNamesCache = cache;
        }

        private static void AddToNamesCache(Dictionary<string, List<IAnswer>> ioCache, string inName, IAnswer inOwner) {
            if (inName == null) {
                return;
            }
            List<IAnswer> owners;
            if (!ioCache.TryGetValue(inName, out owners)) {
                ioCache[inName] = owners = new List<IAnswer>();
            }
            owners.Add(inOwner);
        }

        public void ClearVariableNamesCache() {
            mVariableNamesCache = null;
        }

        public void UpdateChildVarNames() {
            foreach (Answer a in this.Answers) {
                a.UpdateDefaultables(eDefaultables.VariableName);
            }
            foreach (Topic t in this.Topics) {
                t.UpdateDefaultables(eDefaultables.VariableName);
            }
        }

        public bool IsLegalVarName(string inVarName) {
            if (string.IsNullOrEmpty(inVarName) || !(char.IsLetter(inVarName[0]) || inVarName[0] == '_')) {
                return false;
            }
            foreach (char c in inVarName) {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '.')) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Drops the characters a variable name may not hold and prefixes "V" when it does not start
        /// with a letter or underscore.
        /// </summary>
        public string RepairedVarName(string inVarName) {
            StringBuilder sb = new StringBuilder();
            foreach (char c in inVarName ?? string.Empty) {
                if (char.IsLetterOrDigit(c) || c == '_' || c == '.') {
                    sb.Append(c);
                }
            }
            if (sb.Length == 0 || !(char.IsLetter(sb[0]) || sb[0] == '_')) {
                sb.Insert(0, 'V');
            }
            return sb.ToString();
        }

        /// <summary>
        /// No answer or topic of this question other than inOwner has that variable name (case
        /// ignored); answered from the names cache while one is built.
        /// </summary>
        public bool IsUniqueVarName(IAnswer inOwner, string inVarName) {
            if (mVariableNamesCache != null) {
                List<IAnswer> owners;
                if (inVarName == null || !mVariableNamesCache.TryGetValue(inVarName, out owners)) {
                    return true;
                }
                return owners.TrueForAll(o => object.ReferenceEquals(o, inOwner));
            }
            foreach (Answer a in this.Answers) {
                if (!object.ReferenceEquals(a, inOwner) && string.Compare(a.VariableName, inVarName, true) == 0) {
                    return false;
                }
            }
            foreach (Topic t in this.Topics) {
                if (!object.ReferenceEquals(t, inOwner) && string.Compare(t.VariableName, inVarName, true) == 0) {
                    return false;
                }
            }
            return true;
        }

        public bool IsUniqueCoding(IAnswer inOwner, decimal inCoding) {
            foreach (Answer a in this.Answers) {
                if (!object.ReferenceEquals(a, inOwner) && a.Coding == inCoding) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when some answer's coding is not its default coding.
        /// </summary>
        public bool IsSpecialCodedAnswers() {
            foreach (Answer a in this.Answers) {
                if (!a.IsDefaultCoding) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lock of automatic answer codings: from the scale that provides the answers (or, with
        /// inForTopics, the topics) when there is one, else the question's own setting when it
        /// overrides the survey, else the survey's (a question not yet in a survey keeps its own).
        /// </summary>
        public bool EffectiveLockAnswerAutomaticCoding(bool inForTopics = false) {
            SurveyScale scale = GetProvidingScale(inForTopics);
            if (scale != null) {
                return scale.EffectiveLockAnswerAutomaticCoding;
            }
            return (this.OverrideSurveyLockAnswerAutomaticCoding || mSurvey == null) ? this.LockAnswerAutomaticCoding : mSurvey.LockAnswerAutomaticCoding;
        }

        public bool EffectiveAllowCodingToBeSetAsMinusOne(bool inForTopics = false) {
            SurveyScale scale = GetProvidingScale(inForTopics);
            if (scale != null) {
                return scale.EffectiveAllowCodingToBeSetAsMinusOne;
            }
            return mSurvey != null && mSurvey.AllowCodingToBeSetAsMinusOne;
        }

        private SurveyScale GetProvidingScale(bool inForTopics) {
            int scaleID = inForTopics ? mTopicScaleID : mScaleID;
            if (scaleID != -1 && mSurvey != null && mSurvey.SurveyScales != null) {
                return mSurvey.SurveyScales.GetScaleByID(scaleID);
            }
            return null;
        }

        public string GetCompressedColumnName() {
            return string.Format("Q{0}", mID);
        }

        public string GetCompressedAdditionalColumnName() {
            return GetCompressedColumnName() + "_A";
        }

        public string GetCompressedAnswerCommentColumnName() {
            return GetCompressedColumnName() + "_C";
        }

        public string GetCompressedScaleIDColumnName() {
            return GetCompressedColumnName() + "_S";
        }

        public string GetCompressedTopicOrderIDColumnName() {
            return GetCompressedColumnName() + "_TO";
        }

        public string GetCompressedTopicScaleIDColumnName() {
            return GetCompressedColumnName() + "_TS";
        }
        #endregion Variable names, codings

        #region Answer/topic order and ID<->index translation
        /// <summary>
        /// From here on Answers returns a copy holding the same answers, so run-time reordering
        /// (Answers[i] = ...) leaves the designer order untouched.
        /// </summary>
        public void StartSortAnswers() {
            MakeSureIsLoaded();
            Answers sorted = new Answers(this);
            foreach (Answer a in mAnswers) {
                sorted.Insert(sorted.Count, a);
            }
            mSortedAnswers = sorted;
        }

        public void ResetSortAnswers() {
            mSortedAnswers = null;
        }

        public void StartSortTopics() {
            MakeSureIsLoaded();
            Topics sorted = new Topics(this);
            foreach (Topic t in mTopics) {
                sorted.Insert(sorted.Count, t);
            }
            mSortedTopics = sorted;
        }

        public void ResetSortTopics() {
            mSortedTopics = null;
        }

        /// <summary>
        /// The topic IDs in their current order, comma separated (SubjectAnswer.TopicsOrder).
        /// </summary>
        public string GetTopicsOrderString() {
            StringBuilder sb = new StringBuilder();
            foreach (Topic t in this.Topics) {
                if (sb.Length > 0) {
                    sb.Append(',');
                }
                sb.Append(t.ID.ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Index (the answer's Index, which stays with the answer through a run-time sort) of the
        /// active answer with that ID, or -1.
        /// </summary>
        public int TranslateAnswerIDToAnswerIndex(int inID) {
            return this.Answers.TranslateAnswerIDsToAnswerIndices(mScaleID, inID)[0];
        }

        /// <summary>
        /// ID of the active answer with that Index, or -1.
        /// </summary>
        public int TranslateAnswerIndexToAnswerID(int inIndex) {
            return this.Answers.TranslateAnswerIndicesToAnswerIDs(mScaleID, inIndex)[0];
        }

        public int[] TranslateAnswerIDsToAnswerIndices(params int[] inIDs) {
            return this.Answers.TranslateAnswerIDsToAnswerIndices(mScaleID, inIDs);
        }

        public int[] TranslateAnswerIDsToAnswerIndices(IEnumerable<int> inIDs) {
            return (inIDs == null) ? null : TranslateAnswerIDsToAnswerIndices(new List<int>(inIDs).ToArray());
        }

        public int[][] TranslateAnswerIDsToAnswerIndices(int[][] inIDs) {
            if (inIDs == null) {
                return null;
            }
            int[][] result = new int[inIDs.Length][];
            for (int i = 0; i < inIDs.Length; i++) {
                result[i] = TranslateAnswerIDsToAnswerIndices(inIDs[i]);
            }
            return result;
        }

        public int[] TranslateAnswerIndicesToAnswerIDs(params int[] inIndices) {
            return this.Answers.TranslateAnswerIndicesToAnswerIDs(mScaleID, inIndices);
        }

        public int[][] TranslateAnswerIndicesToAnswerIDs(int[][] inIndices) {
            if (inIndices == null) {
                return null;
            }
            int[][] result = new int[inIndices.Length][];
            for (int i = 0; i < inIndices.Length; i++) {
                result[i] = TranslateAnswerIndicesToAnswerIDs(inIndices[i]);
            }
            return result;
        }
        #endregion Answer/topic order and ID<->index translation
    }
}
