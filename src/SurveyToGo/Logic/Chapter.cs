/*
 * Represents one chapter node in a survey's tree of chapters and questions. Its settings live in
 * plain fields and in three bit-flag words (mLogicFlags, mLogicFlags2, mRenderFlags), each exposed
 * as boolean properties. Sub-chapters are delay-loaded: LoadNestedCollections keeps a DataSet, and
 * the Chapters getter builds the collection from it on first use under mLoadLock, while Questions
 * are drawn lazily from the survey's question list. Many Effective, depth and path properties walk
 * up through Parent to the root (ID 0), and several cache their result in private fields, so tree
 * shape, names and flags should be settled before they are read. Iteration settings (a fixed count
 * or a survey scale) drive the iteration ID lists, names, codings and indices, and
 * GetColumnData/SetColumnData map fields to the numbered columns listed in sNames and sTypes.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace SurveyToGo.Logic {
    /// <summary>
    /// A chapter counts as the root when its ID is 0; most recursive members below stop there
    /// rather than at a null parent.
    /// </summary>
    public class Chapter : SurveyObject, IChapterRO, ITranslatable {
        #region consts
        /// <summary>
        /// Default Name for a new chapter, also declared as Name's default value in its
        /// CodeGenDefaultValueAttribute.
        /// </summary>
        public const string kStrDefChapterName = "[Main Chapter]";
        protected const string kStrDefChapterDesc = "This is the root chapter of all the questions/sub-chapters in the survey,\n\rYou can not remove this chapter, and all questions/chapters must be under this chapter.\n\rYou can modify its properties (name, description, text etc.)";

        /// <summary>
        /// Deleted flag kept as an int (0 or 1); the Deleted property converts it to bool, while
        /// column 3 and SetColumnData read and write the raw int.
        /// </summary>
        internal int mDeleted;

        /// <summary>
        /// Bit store for the logic-flag properties. Each boolean property owns one bit, and
        /// LogicFlags exposes the whole word for persistence as column 5.
        /// </summary>
        protected uint mLogicFlags;
        /// <summary>
        /// Second logic-flag word, persisted as column 28; it holds the
        /// OverrideSurveyUseCodingFormatForIterationExport, IsReadOnly and SilentScreenshot bits.
        /// </summary>
        protected long mLogicFlags2;

        /// <summary>
        /// Single weight value; OldWeight and CatWeight report it or 0 depending on
        /// IsScoringCatagory.
        /// </summary>
        protected int mWeight;

        protected bool mExtraBool1;

        protected int mExtraInt2;

        /// <summary>
        /// Null until Init, InitProperties or the PropertiesAsString setter assigns it. While it is
        /// null, PropertiesAsString reads as an empty string and Properties returns null.
        /// </summary>
        protected Properties mProperties;

        /// <summary>
        /// Sub-chapter collection, created by Load, LoadNestedCollections or InitChapters; read it
        /// through Chapters so that a pending delay load runs first.
        /// </summary>
        protected Chapters   mChapters;
        /// <summary>
        /// Question collection, built on first access to Questions or replaced by InitQuestions.
        /// </summary>
        protected Questions  mQuestions;

        /// <summary>
        /// Delay-load state: mDataSet holds the rows given to LoadNestedCollections until the
        /// Chapters getter sees mLoaded false and calls Load, which consumes the set and clears it.
        /// </summary>
        private bool mLoaded = false;
        private DataSet mDataSet = null;

        
        #endregion consts

        #region defaults
        /// <summary>
        /// -1 means no ID assigned yet; the Chapter(Survey) constructor sets 0, which marks the
        /// root for IsRoot.
        /// </summary>
        protected int mID = -1;
        /// <summary>
        /// -1 when the chapter has no parent; Init copies the parent's ID, and the ID setter of the
        /// parent rewrites it.
        /// </summary>
        protected int mParentID = -1;
        protected int mIdx = -1;

        protected string mName = Chapter.kStrDefChapterName;

        protected Guid mSurveyID = System.Guid.Empty;

        /// <summary>
        /// 5 sets bits 1 and 4, which StartsANewPage and DontRender read, so both start true;
        /// RenderFlags declares the same default.
        /// </summary>
        protected uint mRenderFlags = 5;

        protected string mDescription = kStrDefChapterDesc;
        protected string mText = string.Empty;
        protected string mTextHTML = string.Empty;
        protected string mComment = string.Empty;
        protected string mScoreName = string.Empty;

        protected bool mExtraBool2 = true;
        protected int mExtraInt1 = -1;
        protected string mReportCategory = string.Empty;
        protected string mReportTitle = string.Empty;
        /// <summary>
        /// -1 means unset. HasIteration is true as soon as mMaxIteration or mListSourceId differs
        /// from -1.
        /// </summary>
        protected int mMaxIteration = -1;
        protected int mListSourceId = -1;
        /// <summary>
        /// Non-negative values are a custom height; values from -1 to -7 are read by
        /// INTERNALQuestionPanelHeightMode as ePanelHeight modes.
        /// </summary>
        protected int mTextPanelHeight = -1;
        protected string mRTFText = string.Empty;
        protected int mRandomGroup = -1;
        protected bool mIsActive = true;

        protected string mInvalidError = string.Empty;

        /// <summary>
        /// One lock guards both the Chapters delay load and the Questions lazy creation, so the two
        /// never build concurrently on the same chapter.
        /// </summary>
        private object mLoadLock = new Object();

        /// <summary>
        /// -1 means no export limit; otherwise IsIterationExportable allows only numeric iterations
        /// below this value.
        /// </summary>
        protected int mMaxIterationsToExport = -1;

        #endregion

        /// <summary>
        /// Parent link set by Init; null for the root and for chapters made with the parameterless
        /// constructor.
        /// </summary>
        internal Chapter mParent = null;
        internal Survey mSurvey = null;

        /// <summary>
        /// Delimiter used when FullPath and FullPathExcludingRoot join names; the PathDelimeter
        /// setter clears both cached paths when it changes.
        /// </summary>
        [CodeGenAttribute]
        private string mPathDelimeter = ">";

        /// <summary>
        /// Cached FullPath; null means not yet computed. Only the PathDelimeter setter resets it,
        /// so a later rename or move is not reflected.
        /// </summary>
        [CodeGenAttribute]
        private string mFullPath = null;

        [CodeGenAttribute]
        private string mFullPathExcludingRoot = null;

        /// <summary>
        /// Delimiter for ReportFullPath and ReportFullPathExcludingRoot; each chapter joins its
        /// parent's path with its own delimiter.
        /// </summary>
        [CodeGenAttribute]
        private string mReportPathDelimeter = "@_@";

        [CodeGenAttribute]
        private string mReportFullPath = null;

        [CodeGenAttribute]
        private string mReportFullPathExcludingRoot = null;

        /// <summary>
        /// Cached Depth and ReportDepth; -1 means not yet computed.
        /// </summary>
        [CodeGenAttribute]
        private int mDepth = -1;

        [CodeGenAttribute]
        private int mReportDepth = -1;

        /// <summary>
        /// Cached result of ScoringChapter. mScoringChapterSet marks it valid; it stays false in
        /// design mode, and ClearScoringChapterSet resets it.
        /// </summary>
        [CodeGenAttribute]
        private Chapter mScoringChapter = null;
        [CodeGenAttribute]
        private bool mScoringChapterSet = false;
        [CodeGenAttribute]
        private Chapter mReportChapter = null;
        /// <summary>
        /// Cached result of GetIterationChapter, valid only when mIterationChapterSet is true,
        /// which is never the case in design mode.
        /// </summary>
        private Chapter mIterationChapter = null;
        private bool mIterationChapterSet = false;

        /// <summary>
        /// Scale looked up from ListSourceId on first read of IterationScale; the ListSourceId
        /// setter and IterationType clear it so the next read looks it up again.
        /// </summary>
        private SurveyScale mIterationScale = null;

        /// <summary>
        /// Cached iteration IDs, filled by GetDirectIterationIDs or GetDirectIterationInfos; only
        /// the latter fills mIterationHidden, the IDs of hidden scale answers.
        /// </summary>
        private int[] mIterationIndices = null;
        private int[] mIterationHidden = null;

        public bool UseCache {
            get {
                // The survey decides when one is attached; otherwise the chain of parents is
                // asked, and a chapter with neither returns false.
                return (null == mSurvey) ? ((null != mParent) && mParent.UseCache) : mSurvey.UseCaches;
            }
        }

        /// <summary>
        /// Leaves survey, parent and properties unset; Init is not called.
        /// </summary>
        public Chapter() {
        }

        /// <summary>
        /// Setting mID to 0 before Init makes this chapter the root, and Init then gives it parent
        /// ID -1 and RightAlign false.
        /// </summary>
        public Chapter(Survey inSurvey) {
            mID = 0;
            Init(inSurvey, null);
        }

        /// <summary>
        /// Takes the survey from the parent; the new chapter keeps ID -1 until one is assigned.
        /// </summary>
        public Chapter(Chapter inParent) {
            this.Init(inParent.Survey, inParent);
        }

        [CodeGenDefaultValueAttribute("")]
        public string PropertiesAsString {
            get {
                return (null == mProperties) ? string.Empty : mProperties.ToString();
            }
            set {
                mProperties = new Properties(value);
            }
        }

        [CodeGenAttribute]
        public Properties Properties {
            get {
                return mProperties;
            }
        }

        public IPropertiesRO PropertiesRO {
            get {
                return Properties;
            }
        }

        /// <summary>
        /// Enumerates this chapter's questions first, then each sub-chapter depth-first, pairing
        /// every question with its chapter and the iteration in effect. Iterative sub-chapters are
        /// expanded once per iteration unless inIgnoreIter is true. For example, a sub-chapter with
        /// iterations 0, 1, 2 and two questions yields six entries, each carrying its own iteration
        /// and iteration value.
        /// </summary>
        public IEnumerable<QuestionInfo> GetAllQuestions(int inCurrIteration, string inCurrIterationValue, bool inIgnoreIter) {
            foreach (Question currQ in Questions) {
                yield return new QuestionInfo(currQ, this, inCurrIteration, inCurrIterationValue);
            }

            foreach (Chapter currC in Chapters) {
                // Each iteration gets an iteration value extended with this sub-chapter's ID and
                // iteration, so nested iterative chapters yield one entry per combination of their
                // iterations.
                if (currC.HasIteration && !inIgnoreIter) {
                    int[] currIterations = currC.GetIterations();
                    for (int i = 0; i < currIterations.Length; i++) {
                        int currIteration = currIterations[i];
                        string currValue = ChapterIterationValueBase.AddIterationToIterationValue(inCurrIterationValue, currC.ID, currIteration);
                        foreach (QuestionInfo qInfo in currC.GetAllQuestions(currIteration, currValue, inIgnoreIter)) {
                            yield return qInfo;
                        }
                    }
                } else {
                    // Non-iterative sub-chapters, or any sub-chapter when iterations are ignored,
                    // pass the caller's iteration and iteration value through unchanged.
                    foreach (QuestionInfo qInfo in currC.GetAllQuestions(inCurrIteration, inCurrIterationValue, inIgnoreIter)) {
                        yield return qInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only view that yields the same entries in the same order as GetAllQuestions.
        /// </summary>
        public IEnumerable<IQuestionInfoRO> GetAllQuestionsRO(int inCurrIteration, string inCurrIterationValue, bool inIgnoreIter) {
            foreach (Question currQ in Questions) {
                yield return new QuestionInfo(currQ, this, inCurrIteration, inCurrIterationValue);
            }

            foreach (Chapter currC in Chapters) {
                if (currC.HasIteration && !inIgnoreIter) {
                    int[] currIterations = currC.GetIterations();
                    for (int i = 0; i < currIterations.Length; i++) {
                        int currIteration = currIterations[i];
                        string currValue = ChapterIterationValueBase.AddIterationToIterationValue(inCurrIterationValue, currC.ID, currIteration);
                        foreach (QuestionInfo qInfo in currC.GetAllQuestions(currIteration, currValue, inIgnoreIter)) {
                            yield return qInfo;
                        }
                    }
                } else {
                    foreach (QuestionInfo qInfo in currC.GetAllQuestions(inCurrIteration, inCurrIterationValue, inIgnoreIter)) {
                        yield return qInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the first iterative chapter on each branch below this one; the search does not
        /// descend into an iterative chapter, so nested iterative chapters are not returned.
        /// </summary>
        public IEnumerable<Chapter> GetTopLevelIterationChapters() {
            foreach (Chapter currC in Chapters) {
                if (currC.HasIteration) {
                    yield return currC;
                    continue;
                }
                foreach (Chapter currC2 in currC.GetTopLevelIterationChapters()) {
                    yield return currC2;
                }
            }
        }

        /// <summary>
        /// Read-only variant with the same stopping rule as GetTopLevelIterationChapters.
        /// </summary>
        public IEnumerable<IChapterRO>GetTopLevelIterationChaptersRO() {
            foreach (Chapter currC in Chapters) {
                if (currC.HasIteration) {
                    yield return currC;
                    continue;
                }
                foreach (Chapter currC2 in currC.GetTopLevelIterationChapters()) {
                    yield return currC2;
                }
            }
        }

        [CodeGenAttribute]
        public bool EffectiveRTL {
            get {
                bool retVal = false;
                if (DoNotUseSurveyRTL) {
                    retVal = this.RightAlign;
                } else {
                    retVal = this.mSurvey.IsRTL;
                }

                return retVal;
            }
        }

        #region Cloning methods

        public Chapter Clone() {
            return this.Clone(null, true);
        }

        public Chapter Clone(Chapter myCopy) {
            return this.Clone(myCopy, true);
        }

        /// <summary>
        /// Copies this chapter's state onto myCopy, creating a new sibling under the same parent
        /// when none is given. inWithNested is not read here.
        /// </summary>
        public Chapter Clone(Chapter myCopy, bool inWithNested) {
            if (null == myCopy) {
                myCopy = new Chapter(this.mParent);
            }

            // The copy's ID, parent ID and survey GUID are saved before copying so that it keeps
            // its own identity.
            int savID = myCopy.ID;
            int savParent = myCopy.mParentID;
            Guid savSurvGUID = myCopy.SurveyID;

            CopyFields(myCopy);

            // Put back through the property setters, so SurveyID is pushed down the copy's
            // sub-chapters and ID rewrites its sub-chapters' parent IDs and its questions' chapter
            // IDs.
            myCopy.SurveyID = savSurvGUID;
            myCopy.ID = savID;
            myCopy.mParentID = savParent;

            return myCopy;
        }
        #endregion

        #region General Init function - Used by constructors only
        /// <summary>
        /// Wires the chapter to its survey and parent; only constructors call it.
        /// </summary>
        protected void Init(Survey inSurvey, Chapter inParent) {
            mSurveyID = inSurvey.ID;
            mSurvey = inSurvey;
            // A chapter created in a deleted survey starts out deleted.
            mDeleted = inSurvey.Deleted ? 1 : 0;

            mParent = inParent;
            mParentID = (inParent != null) ? inParent.ID : -1;
            // RightAlign is inherited from the parent at creation time only; later changes to the
            // parent do not propagate.
            this.RightAlign = (inParent != null) ? inParent.RightAlign : false;

            mProperties = new Properties();
        }

        #endregion

        private bool? mCalcIsNoClearAnswerWhenGoingBack = null;

        /// <summary>
        /// True when this chapter or any ancestor has DoNotClearAnswerWhenGoingBack set.
        /// </summary>
        public bool IsNoClearAnswerWhenGoingBack {
            get {
                // Computed on first read and then returned from the cache; nothing in this class
                // resets it.
                if (!this.mCalcIsNoClearAnswerWhenGoingBack.HasValue || this.mCalcIsNoClearAnswerWhenGoingBack == null) {
                    this.mCalcIsNoClearAnswerWhenGoingBack = this.DoNotClearAnswerWhenGoingBack || ((null != this.Parent) && this.Parent.IsNoClearAnswerWhenGoingBack);
                }
                return this.mCalcIsNoClearAnswerWhenGoingBack.Value;
            }
        }

        #region Logic flags
        /// <summary>
        /// Each flag property in this region reads or writes one bit of mLogicFlags or
        /// mRenderFlags, so bit values must stay unique within their word and match the values
        /// already stored.
        /// </summary>
        [CodeGenAttribute]
        public bool DoNotClearAnswerWhenGoingBack {
            get {
                return Utils.IsFlagSet(mLogicFlags, 2097152u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 2097152u, value);
            }
        }

        [CodeGenAttribute]
        public bool Randomed {
            get {
                return Utils.IsFlagSet(mLogicFlags, 2048u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 2048u, value);
            }
        }

        /// <summary>
        /// When set, iterations come from the scale named by ListSourceId rather than from
        /// MaxIteration; the IterationType setter keeps this and IterateToMax mutually exclusive.
        /// </summary>
        [CodeGenAttribute]
        public bool IterationSourceIsScale {
            get {
                return Utils.IsFlagSet(mLogicFlags, 4096u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 4096u, value);
            }
        }

        /// <summary>
        /// Chooses whether scale-based iteration IDs are the answers' codings or their answer IDs;
        /// every lookup and ID list below branches on it.
        /// </summary>
        [CodeGenAttribute]
        public bool IterationIDIsScaleCoding {
            get {
                return Utils.IsFlagSet(mLogicFlags, 8192u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 8192u, value);
            }
        }

        [CodeGenAttribute]
        public bool RandomizeIterations {
            get {
                return Utils.IsFlagSet(mLogicFlags, 16384u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 16384u, value);
            }
        }

        [CodeGenAttribute]
        public bool UseIterationEntranceRule {
            get {
                return Utils.IsFlagSet(mLogicFlags, 32768u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 32768u, value);
            }
        }

        [CodeGenAttribute]
        public bool DoNotIncludeChapterInChapterUIPath {
            get {
                return Utils.IsFlagSet(mLogicFlags, 65536u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 65536u, value);
            }
        }

        /// <summary>
        /// Numeric iteration mode: the iteration IDs are 0 to MaxIteration - 1.
        /// </summary>
        [CodeGenAttribute]
        public bool IterateToMax {
            get {
                return Utils.IsFlagSet(mLogicFlags, 131072u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 131072u, value);
            }
        }

        /// <summary>
        /// EffectiveHasIteration requires this bit in addition to HasIteration; IterationType turns
        /// it on for both iteration kinds and off for None.
        /// </summary>
        [CodeGenAttribute]
        public bool UseIterationEngine {
            get {
                return Utils.IsFlagSet(mLogicFlags, 262144u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 262144u, value);
            }
        }

        [CodeGenAttribute]
        public bool DoNotIncludeIteartionName {
            get {
                return Utils.IsFlagSet(mLogicFlags, 524288u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 524288u, value);
            }
        }

        [CodeGenAttribute]
        public bool PrintOnlyOneOfIteration {
            get {
                return Utils.IsFlagSet(mLogicFlags, 1048576u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 1048576u, value);
            }
        }

        [CodeGenAttribute]
        public bool SilentRecording {
            get {
                return Utils.IsFlagSet(mLogicFlags, 134217728u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 134217728u, value);
            }
        }

        [CodeGenAttribute]
        public bool DimensionsImportDefaultChapter {
            get {
                return Utils.IsFlagSet(mLogicFlags, 268435456u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 268435456u, value);
            }
        }

        [CodeGenAttribute]
        public bool SuperGrid {
            get {
                return Utils.IsFlagSet(mLogicFlags, 536870912u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 536870912u, value);
            }
        }

        /// <summary>
        /// Returns the nearest chapter, starting with this one, that has SilentRecording set, or
        /// null when no ancestor has it.
        /// </summary>
        public Chapter ParentSilentRecordingChapter {
            get {
                if (SilentRecording) {
                    return this;
                } else if (null != mParent) {
                    return mParent.ParentSilentRecordingChapter;
                }
                return null;
            }
        }

        /// <summary>
        /// Same upward search as ParentSilentRecordingChapter, reduced to a bool.
        /// </summary>
        public bool ParentSilentRecording {
            get {
                if (SilentRecording) {
                    return true;
                } else if (null != mParent) {
                    return mParent.ParentSilentRecording;
                }
                return false;
            }
        }

        /// <summary>
        /// True when this chapter or any ancestor enables silent video on either camera.
        /// </summary>
        public bool ParentSilentVideoCaptuering {
            get {
                if (SilentVideoBackCamera || SilentVideoFrontCamera) {
                    return true;
                } else if (null != mParent) {
                    return mParent.ParentSilentVideoCaptuering;
                }
                return false;
            }
        }

        public int RandomGroup {
            get {
                return mRandomGroup;
            }
            set {
                mRandomGroup = value;
            }
        }

        [CodeGenDefaultValueAttribute(true)]
        public bool IsActive {
            get {
                return mIsActive;
            }
            set {
                mIsActive = value;
            }
        }

        [CodeGenDefaultValueAttribute("")]
        public string RTFText {
            get {
                return mRTFText;
            }
            set {
                mRTFText = value;
            }
        }

        [CodeGenAttribute]
        public int MaxIterationsToExport {
            get {
                return mMaxIterationsToExport;
            }
            set {
                mMaxIterationsToExport = value;
            }
        }

        [CodeGenAttribute]
        public ePanelHeight INTERNALQuestionPanelHeightMode {
            get {
                ePanelHeight retVal = ePanelHeight.Inherit;

                if (INTERNALUseCustomQPanelHeight && (TextPanelHeight >= 0)) {
                    retVal = ePanelHeight.Custom;
                } else if ((TextPanelHeight < 0) && (TextPanelHeight > -8)) {
                    retVal = (ePanelHeight)TextPanelHeight;
                }

                return retVal;
            }
            set {
                // The assignment inside the condition stores whether the mode is Custom in the
                // render flag and branches on that value.
                if (INTERNALUseCustomQPanelHeight = (value == ePanelHeight.Custom)) {
                    // Custom mode resets the height to 0; the actual height is written to
                    // TextPanelHeight separately.
                    TextPanelHeight = 0;
                } else {
                    // Non-custom modes are stored as their negative enum value in TextPanelHeight,
                    // which the getter decodes.
                    TextPanelHeight = (int)value;
                }
            }
        }

        [CodeGenAttribute]
        public bool INTERNALUseCustomQPanelHeight {
            get {
                return Utils.IsFlagSet(mRenderFlags, 128u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 128u, value);
            }
        }

        [CodeGenAttribute]
        public bool INTERNALDontUseRTF {
            get {
                return Utils.IsFlagSet(mRenderFlags, 256u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 256u, value);
            }
        }

        [CodeGenAttribute]
        public bool INTERNALHasRTF {
            get {
                return Utils.IsFlagSet(mRenderFlags, 512u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 512u, value);
            }
        }

        /// <summary>
        /// Read by EffectiveRTL: when set, this chapter's RightAlign is used instead of the
        /// survey's direction.
        /// </summary>
        [CodeGenAttribute]
        public bool DoNotUseSurveyRTL {
            get {
                return Utils.IsFlagSet(mRenderFlags, 1024u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 1024u, value);
            }
        }


        [CodeGenAttribute]
        public bool DoNotTranslate {
            get {
                return Utils.IsFlagSet(mRenderFlags, 2048u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 2048u, value);
            }
        }

        #endregion Render flags

        #region Basic SurveyObject Fields
        [CodeGenAttribute]
        public int ParentID {
            get {
                return mParentID;
            }
        }

        /// <summary>
        /// Changing the ID keeps children consistent: sub-chapters get the new parent ID and
        /// questions get the new chapter ID before mID itself is updated.
        /// </summary>
        public int ID {
            get {
                return mID;
            }
            set {
                // The null checks skip collections that were never created, although reading
                // Chapters can still run a pending delay load once mChapters exists.
                if (null != mChapters) {
                    foreach (Chapter sc in this.Chapters) {
                        sc.mParentID = value;
                    }
                }
                if (null != mQuestions) {
                    foreach (IQuestionRO q in this.Questions) {
                        ((Question)q).ChapterID = value;
                    }
                }
                mID = value;
            }
        }

        public int Idx {
            get {
                return mIdx;
            }
            set {
                if (mIdx != value) {
                    mIdx = value;
                }
            }
        }

        [CodeGenAttribute]
        public string InvalidError {
            get {
                return mInvalidError;
            }
            set {
                mInvalidError = value;
            }
        }

        [CodeGenDefaultValueAttribute(Chapter.kStrDefChapterName)]
        public string Name {
            get {
                return mName;
            }
            set {
                mName = value;
            }
        }

        /// <summary>
        /// Setting the survey ID recurses through all sub-chapters, reading Chapters and so
        /// triggering delay loads along the way.
        /// </summary>
        [CodeGenSurveyIDAttribute]
        public Guid SurveyID {
            get {
                return mSurveyID;
            }
            set {
                foreach (Chapter sc in this.Chapters) {
                    sc.SurveyID = value;
                }
                mSurveyID = value;
            }
        }

        [CodeGenDefaultValueAttribute(false)]
        public bool Deleted {
            get {
                return Convert.ToBoolean(mDeleted);
            }
            // Stores true as 1 and false as 0 in mDeleted.
            set {
                mDeleted = Convert.ToInt16(value);
            }
        }

        [CodeGenDefaultValueAttribute(0u)]
        public uint LogicFlags {
            get {
                return mLogicFlags;
            }
            set {
                mLogicFlags = value;
            }
        }

        [CodeGenDefaultValueAttribute(0L)]
        public long LogicFlags2 {
            get {
                return mLogicFlags2;
            }
            set {
                mLogicFlags2 = value;
            }
        }

        /// <summary>
        /// Whole render-flag word for persistence as column 6.
        /// </summary>
        [CodeGenDefaultValueAttribute(5u)]
        public uint RenderFlags {
            get {
                return mRenderFlags;
            }
            set {
                mRenderFlags = value;
            }
        }

        [CodeGenDefaultValueAttribute(kStrDefChapterDesc)]
        public string Description {
            get {
                return mDescription;
            }
            set {
                mDescription = value;
            }
        }

        [CodeGenDefaultValueAttribute("")]
        public string Text {
            get {
                return mText;
            }
            set {
                mText = value;
            }
        }

        [CodeGenDefaultValueAttribute("")]
        public string TextHTML {
            get {
                return mTextHTML;
            }
            set {
                // Null is stored as an empty string, so this property never returns null through
                // the setter.
                mTextHTML = value ?? string.Empty;
            }
        }

        [CodeGenDefaultValueAttribute("")]
        public string Comment {
            get {
                return mComment;
            }
            set {
                mComment = value ?? string.Empty;
            }
        }

        [CodeGenDefaultValueAttribute("")]
        public string ScoreName {
            get {
                return mScoreName;
            }
            set {
                mScoreName = value ?? string.Empty;
            }
        }

        [CodeGenDefaultValueAttribute(0)]
        public int Weight {
            get {
                return mWeight;
            }
            set {
                mWeight = value;
            }
        }

        /// <summary>
        /// Weight as a plain weight: 0 when the chapter is a scoring category. With weight 10, a
        /// scoring chapter gives OldWeight 0 and CatWeight 10, and a non-scoring one gives the
        /// reverse.
        /// </summary>
        [CodeGenAttribute]
        public int OldWeight {
            get {
                return (IsScoringCatagory) ? 0 : mWeight;
            }
        }

        [CodeGenAttribute]
        public int CatWeight {
            get {
                return (!IsScoringCatagory) ? 0 : mWeight;
            }
        }

        [CodeGenDefaultValueAttribute(false)]
        public bool ExtraBool1 {
            get {
                return mExtraBool1;
            }
            set {
                mExtraBool1 = value;
            }
        }

        [CodeGenDefaultValueAttribute(true)]
        public bool ExtraBool2 {
            get {
                return mExtraBool2;
            }
            set {
                mExtraBool2 = value;
            }
        }



        [CodeGenDefaultValueAttribute(-1)]
        public int ExtraInt1 {
            get {
                return mExtraInt1;
            }
            set {
                mExtraInt1 = value;
            }
        }

        [CodeGenDefaultValueAttribute(0)]
        public int ExtraInt2 {
            get {
                return mExtraInt2;
            }
            set {
                mExtraInt2 = value;
            }
        }

        [CodeGenAttribute]
        public string ReportTitle {
            get {
                return mReportTitle;
            }
            set {
                mReportTitle = value;
            }
        }

        [CodeGenAttribute]
        public bool HasIteration {
            get {
                // Either a maximum iteration count or a list source marks the chapter as
                // iterative, whichever iteration mode flag is set.
                return (mMaxIteration != -1 || mListSourceId != -1);
            }
        }

        /// <summary>
        /// Iterative and also handled by the iteration engine flag.
        /// </summary>
        public bool EffectiveHasIteration {
            get {
                return HasIteration && UseIterationEngine;
            }
        }

        public int IntroQuestionID {
            get {
                // Derived negative ID for the chapter's intro question: ID 7 gives -70, the root
                // (ID 0) gives 0, and an unassigned ID of -1 stays -1.
                return (ID != -1) ? ID * -10 : -1;
            }
        }

        [CodeGenDefaultValueAttribute(-1)]
        public int MaxIteration {
            get {
                return mMaxIteration;
            }
            set {
                mMaxIteration = value;
            }
        }

        [CodeGenDefaultValueAttribute(-1)]
        public int ListSourceId {
            get {
                return mListSourceId;
            }
            set {
                // Clearing the cached scale makes IterationScale look up the new source on its
                // next read.
                mListSourceId = value;
                this.mIterationScale = null;
            }
        }

        [CodeGenDefaultValueAttribute(-1)]
        public int TextPanelHeight {
            get {
                return mTextPanelHeight;
            }
            set {
                mTextPanelHeight = value;
            }
        }

        public IChapterRO ParentRO {
            get {
                return Parent;
            }
        }

        public Chapter Parent {
            get {
                return mParent;
            }
        }

        public IChapterRO ParentIterationRO {
            get {
                return ParentIteration;
            }
        }

        public Chapter ParentIteration {
            get {
                // Nearest strict ancestor with HasIteration, or null. Unlike GetIterationChapter
                // it skips this chapter and can return the root.
                return (mParent != null) ? (mParent.HasIteration) ? mParent : mParent.ParentIteration : null;
            }
        }

        public Survey Survey {
            get {
                return mSurvey;
            }
        }

        [CodeGenAttribute]
        public bool IsRoot {
            get {
                // Root is identified by ID 0 alone, not by a null parent.
                return mID == 0;
            }
        }

        [CodeGenAttribute]
        public string ReportCategory {
            get {
                // Falls back to Name when no report category is set, so an empty category never
                // reaches reports.
                string retVal = mName;
                if (mReportCategory != string.Empty) {
                    retVal = mReportCategory;
                }
                return retVal;
            }
            set {
                // Compares with the effective value, so setting the category to the current Name
                // while none is stored leaves mReportCategory empty.
                if (this.ReportCategory != value) {
                    mReportCategory = value;
                }
            }
        }

        #endregion

        public IChapterRO[] GetAllScoringChaptersRO() {
            return this.GetAllScoringChapters();
        }

        /// <summary>
        /// Collects every scoring-category chapter in this subtree, including this one, in
        /// pre-order; reading Chapters delay-loads sub-chapters.
        /// </summary>
        public Chapter[] GetAllScoringChapters() {
            ArrayList retVal = new ArrayList();
            this.InternalGetAllScoringChapters(retVal);
            return (Chapter[])retVal.ToArray(typeof(Chapter));
        }

        private void InternalGetAllScoringChapters(ArrayList ioList) {
            if (this.IsScoringCatagory) {
                ioList.Add(this);
            }

            foreach (Chapter currC in this.Chapters) {
                currC.InternalGetAllScoringChapters(ioList);
            }
        }

        /// <summary>
        /// Collects QAOnly chapters in pre-order and reports the deepest level visited, with this
        /// chapter at level 1.
        /// </summary>
        public Chapter[] GetAllQAChapters(bool inJustTopLevel, out int outMaxDepth) {
            ArrayList retVal = new ArrayList();
            outMaxDepth = 0;
            outMaxDepth = Math.Max(outMaxDepth, InternalGetAllQAChapters(retVal, inJustTopLevel, 1));
            return (Chapter[])retVal.ToArray(typeof(Chapter));
        }

        public IChapterRO[] GetAllQAChaptersRO(bool inJustTopLevel, out int outMaxDepth) {
            return this.GetAllQAChapters(inJustTopLevel, out outMaxDepth);
        }

        /// <summary>
        /// Returns the greatest depth reached below inPreviousDepth. For a chain of this chapter, a
        /// child and a grandchild, the calls run with depths 1, 2 and 3 and the result is 3; non-QA
        /// chapters count toward depth too.
        /// </summary>
        private int InternalGetAllQAChapters(ArrayList ioList, bool inJustTopLevel, int inPreviousDepth) {
            if (this.QAOnly) {
                ioList.Add(this);
            }

            // With inJustTopLevel, descent stops at a QAOnly chapter, so QA chapters nested inside
            // another QA chapter are not collected.
            if (!inJustTopLevel || !this.QAOnly) {
                foreach (Chapter currC in this.Chapters) {
                    inPreviousDepth = Math.Max(inPreviousDepth, currC.InternalGetAllQAChapters(ioList, inJustTopLevel, inPreviousDepth + 1));
                }
            }

            return inPreviousDepth;
        }

        #region Collections
        public IChaptersRO ChaptersRO {
            get {
                return this.Chapters;
            }
        }

        /// <summary>
        /// Double-checked delay load: the outer test avoids locking once loaded, and the inner test
        /// stops a second thread from loading again after waiting on the lock.
        /// </summary>
        public Chapters Chapters {
            get {
                if (false == mLoaded) {
                    lock (mLoadLock) {
                        if (false == mLoaded) {
                            this.Load();
                        }
                    }
                }
                return mChapters;
            }
        }
        #endregion Collections

        #region Props

        [CodeGenAttribute]
        public bool ScoreForUnanswered {
            get {
                return Utils.IsFlagSet(mLogicFlags, 1u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 1u, value);
            }
        }

        [CodeGenAttribute]
        public bool RandomizeQuestions {
            get {
                return Utils.IsFlagSet(mLogicFlags, 2u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 2u, value);
            }
        }

        [CodeGenAttribute]
        public bool RandomizeSubChapters {
            get {
                return Utils.IsFlagSet(mLogicFlags, 4u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 4u, value);
            }
        }

        [CodeGenAttribute]
        public bool CyclicRandomizeSubChapters {
            get {
                return Utils.IsFlagSet(mLogicFlags, 8388608u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 8388608u, value);
            }
        }

        [CodeGenAttribute]
        public bool CyclicRandomizeQuestions {
            get {
                return Utils.IsFlagSet(mLogicFlags, 16777216u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 16777216u, value);
            }
        }

        /// <summary>
        /// True when this chapter or any ancestor has _DesignerLocked set.
        /// </summary>
        public bool EffectiveDesignerLocked {
            get {
                return this._DesignerLocked || ((null != Parent) && Parent.EffectiveDesignerLocked);
            }
        }

        [CodeGenAttribute]
        public bool _DesignerLocked {
            get {
                return Utils.IsFlagSet(mLogicFlags, 67108864u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 67108864u, value);
            }
        }
        [CodeGenAttribute]
        public bool DoNotExport {
            get {
                return Utils.IsFlagSet(mLogicFlags, 33554432u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 33554432u, value);
            }
        }
        [CodeGenAttribute]
        public bool DoNotRandom {
            get {
                return Utils.IsFlagSet(mLogicFlags, 8u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 8u, value);
            }
        }

        public bool EffectiveDoNotShowToSurveyor {
            get {
                // True when this chapter or any ancestor hides itself from surveyors.
                return (Parent == null) ? DoNotShowToSurveyor : this.DoNotShowToSurveyor || Parent.EffectiveDoNotShowToSurveyor;
            }
        }

        [CodeGenAttribute]
        public bool DoNotShowToSurveyor {
            get {
                return Utils.IsFlagSet(mLogicFlags, 16u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 16u, value);
            }

        }
        [CodeGenAttribute]
        public bool DoNotIncludeInReportHierarchy {
            get {
                return Utils.IsFlagSet(mLogicFlags, 32u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 32u, value);
            }
        }

        [CodeGenAttribute]
        public bool ReportNameIsBlank {
            get {
                return Utils.IsFlagSet(mLogicFlags, 4194304u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 4194304u, value);
            }
        }

        [CodeGenAttribute]
        public bool DoNotReport {
            get {
                return Utils.IsFlagSet(mLogicFlags, 64u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 64u, value);
            }
        }

	      [CodeGenAttribute]
        public bool DoNotReportAll {
            get {
                // Walks up until IsRoot; a non-root chapter without a Parent would fail here.
                return (IsRoot) ? DoNotReport : DoNotReport || Parent.DoNotReportAll;
            }
        }

	      [CodeGenAttribute]
        public bool RecalcOnReview {
            get {
                return Utils.IsFlagSet(mLogicFlags, 128u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 128u, value);
            }
        }

	      [CodeGenAttribute]
        public bool IsScoringCatagory {
            get {
                return Utils.IsFlagSet(mLogicFlags, 256u);
            }
            set {
                // Only a real change flips the bit and clears cached scoring chapters, because
                // ScoringChapter of this chapter and its descendants depends on this flag.
                if (this.IsScoringCatagory != value) {
                    Utils.UpdateFlags(ref mLogicFlags, 256u, value);
                    this.ClearScoringChapterSet();
                }
            }
        }

        [CodeGenAttribute]
        public bool EffectiveUseCodingFormatForIterationExport {
            get {
                // Uses this chapter's setting only when the override bit is set; otherwise the
                // survey's value applies.
                return this.OverrideSurveyUseCodingFormatForIterationExport ? this.UseCodingFormatForIterationExport : this.Survey.UseCodingFormatForIterationExport;
            }
        }

        [CodeGenAttribute]
        public bool OverrideSurveyUseCodingFormatForIterationExport {
            get {
                return Utils.IsFlagSet(mLogicFlags2, 1L);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags2, 1L, value);
            }
        }

        [CodeGenAttribute]
        public bool IsReadOnly {
            get {
                return Utils.IsFlagSet(mLogicFlags2, 2L);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags2, 2L, value);
            }
        }

        [CodeGenAttribute]
        public bool SilentScreenshot {
            get {
                return Utils.IsFlagSet(mLogicFlags2, 4L);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags2, 4L, value);
            }
        }

        [CodeGenAttribute]
        public bool UseCodingFormatForIterationExport {
            get {
                return Utils.IsFlagSet(mLogicFlags, 1073741824u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 1073741824u, value);
            }
        }

        /// <summary>
        /// Invalidates the cached ScoringChapter on this chapter and every loaded descendant.
        /// </summary>
        public void ClearScoringChapterSet() {
            this.mScoringChapterSet = false;
            try {
                // Walks mChapters directly so no delay load is triggered; chapters not yet loaded
                // have no cached value to clear. Exceptions during the walk are swallowed.
                if (null != this.mChapters) {
                    foreach (Chapter c in this.mChapters) {
                        c.ClearScoringChapterSet();
                    }
                }
            } catch {
            }
        }

        [CodeGenAttribute]
        public bool DoNotReview {
            get {
                return Utils.IsFlagSet(mLogicFlags, 512u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 512u, value);
            }
        }

	      [CodeGenAttribute]
        public bool ScoreCatHasWeight {
            get {
                return Utils.IsFlagSet(mLogicFlags, 1024u);
            }
            set {
                Utils.UpdateFlags(ref mLogicFlags, 1024u, value);
            }
        }

        [CodeGenAttribute]
        public bool StartsANewPage {
            get {
                return Utils.IsFlagSet(mRenderFlags, 1u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 1u, value);
            }
        }

        /// <summary>
        /// Copied from the parent in Init; also used by EffectiveRTL when DoNotUseSurveyRTL is set.
        /// </summary>
        [CodeGenAttribute]
        public bool RightAlign {
            get {
                return Utils.IsFlagSet(mRenderFlags, 2u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 2u, value);
            }
        }

        [CodeGenAttribute]
        public bool DontRender {
            get {
                return Utils.IsFlagSet(mRenderFlags, 4u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 4u, value);
            }
        }

        [CodeGenAttribute]
        public bool ShowInTOC {
            get {
                return Utils.IsFlagSet(mRenderFlags, 8u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 8u, value);
            }
        }

        [CodeGenAttribute]
        public bool NotPrint {
            get {
                return Utils.IsFlagSet(mRenderFlags, 16u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 16u, value);
            }
        }

        [CodeGenAttribute]
        public bool HideTextInPrint {
            get {
                return Utils.IsFlagSet(mRenderFlags, 32u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 32u, value);
            }
        }

        [CodeGenAttribute]
        public bool QAOnly {
            get {
                return Utils.IsFlagSet(mRenderFlags, 64u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 64u, value);
            }
        }

        [CodeGenAttribute]
        public bool QARestrictedOnly {
            get {
                return Utils.IsFlagSet(mRenderFlags, 16384u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 16384u, value);
            }
        }

        public bool EffectiveQARestrictedOnly {
            get {
                // True when this chapter or any ancestor is restricted to QA.
                return QARestrictedOnly || (Parent != null) && Parent.EffectiveQARestrictedOnly;
            }
        }

        [CodeGenAttribute]
        public bool IsQAAll {
            get {
                // QAOnly here or on any chapter up to the root.
                return (IsRoot) ? QAOnly : QAOnly || Parent.IsQAAll;
            }
        }

        /// <summary>
        /// Returns this chapter followed by all descendants in pre-order.
        /// </summary>
        public List<IChapterRO> GetAllSubChaptersRO() {
            List<IChapterRO> retVal = new List<IChapterRO>();
            this.AddSubChapters(retVal);
            return retVal;
        }

        public ArrayList GetAllSubChapters() {
            ArrayList retVal = new ArrayList();
            this.AddSubChapters(retVal);
            return retVal;
        }

        /// <summary>
        /// Adds this chapter before recursing, so each list starts with the chapter it was called
        /// on.
        /// </summary>
        protected void AddSubChapters(ArrayList inList) {
            inList.Add(this);
            foreach (Chapter c in this.Chapters) {
                c.AddSubChapters(inList);
            }
        }

        protected void AddSubChapters(List<IChapterRO> inList) {
            inList.Add(this);
            foreach (Chapter c in this.Chapters) {
                c.AddSubChapters(inList);
            }
        }

        public IQuestionsRO QuestionsRO {
            get {
                return Questions;
            }
        }

        public Questions Questions {
            get {
                // Same double-checked locking as Chapters, on the same lock.
                if (mQuestions == null) {
                    lock (mLoadLock) {
                        if (mQuestions == null) {
                            // Built from the survey's question list with this chapter as owner, so
                            // mSurvey must be set before the first read.
                            mQuestions = new Questions(mSurvey.Questions, this);
                        }
                    }
                }
                return mQuestions;
            }
        }

        /// <summary>
        /// Starts an empty question collection with no survey source, replacing any existing one.
        /// </summary>
        public void InitQuestions() {
            this.mQuestions = new Questions(null, this);
        }

        /// <summary>
        /// Marks the chapter as loaded, so the Chapters getter never tries a delay load from a
        /// DataSet.
        /// </summary>
        public void InitChapters() {
            this.mChapters = new Chapters(this);
            this.mLoaded = true;
        }

        protected void Load() {
            Load(false);
        }

        /// <summary>
        /// Replaces mChapters, fills it from the pending DataSet if one was stored, then marks the
        /// chapter loaded. A failed fill throws before mLoaded is set, so the next read of Chapters
        /// tries again.
        /// </summary>
        protected void Load(bool inFullLoad) {
            mChapters = new Chapters(this);
            if (null != mDataSet) {
                if (false == mChapters.LoadFromDataSet(mDataSet, inFullLoad)) {
                    throw new Exception("Delay Load failed on Chapters");
                }
            }
            mLoaded = true;
            // Dropping the set after use releases it and prevents loading the same rows twice.
            mDataSet = null;
        }

        //used to load units that require substructures
        public override bool LoadNestedCollections(DataSet inSet, bool inFullLoad, bool inIgnoreInactives) {
            // Only stores the set and an empty collection; unless inFullLoad is set, sub-chapters
            // are filled on the first read of Chapters.
            mDataSet = inSet;
            mChapters = new Chapters(this);
            if (inFullLoad) {
                Load(true);
            }
            // Always reports success; load failures surface later, from Load.
            return true;
        }

        #endregion Colls

        #region Full Path
        [CodeGenAttribute]
        public string PathDelimeter {
            get {
                return mPathDelimeter;
            }
            set {
                // Changing the delimiter clears only this chapter's cached paths; descendants keep
                // paths built with the old cache.
                if (mPathDelimeter != value) {
                    mPathDelimeter = value;
                    mFullPathExcludingRoot = null;
                    mFullPath = null;
                }
            }
        }


        [CodeGenAttribute]
        public string ReportPathDelimeter {
            get {
                return mReportPathDelimeter;
            }
            set {
                // Same reset rule as PathDelimeter, for the report paths.
                if (mReportPathDelimeter != value) {
                    mReportPathDelimeter = value;
                    mReportFullPathExcludingRoot = null;
                    mReportFullPath = null;
                }
            }
        }

        [CodeGenAttribute]
        public int ReportDepth {
            get {
                // Counts only chapters that appear in the report hierarchy: root at 0, a child at
                // 1, and a hidden child (DoNotIncludeInReportHierarchy) stays at its parent's
                // depth.
                if (mReportDepth == -1) {
                    if (this.IsRoot) {
                        mReportDepth = 0;
                    } else {
                        mReportDepth = this.Parent.ReportDepth + ((this.DoNotIncludeInReportHierarchy) ? 0 : 1);
                    }
                }
                return mReportDepth;
            }
        }

        [CodeGenAttribute]
        public Chapter ScoringChapter {
            get {
                // Resolves the nearest scoring-category chapter, starting with this one, or null
                // at the root; the value is cached only outside design mode.
                if (!this.mScoringChapterSet) {
                    if (this.IsScoringCatagory) {
                        this.mScoringChapter = this;
                    } else {
                        this.mScoringChapter = (this.IsRoot) ? null : this.Parent.ScoringChapter;
                    }
                    this.mScoringChapterSet = !this.DesignMode;
                }
                return this.mScoringChapter;
            }
        }

        public IChapterRO ScoringChapterRO {
            get {
                return this.ScoringChapter;
            }
        }

        [CodeGenAttribute]
        public Chapter ReportChapter {
            get {

                // Nearest chapter, starting with this one, that is the root or is included in the
                // report hierarchy. It is cached on first read whatever the design mode.
                if (this.mReportChapter == null) {
                    if (this.IsRoot || !this.DoNotIncludeInReportHierarchy) {
                        this.mReportChapter = this;
                    } else {
                        this.mReportChapter = this.Parent.ReportChapter;
                    }
                }

                return this.mReportChapter;
            }
        }

        public IChapterRO ReportChapterRO {
            get {
                return this.ReportChapter;
            }
        }

        public string GetReportName() {
            // Blank when ReportNameIsBlank is set, unless the chapter is a scoring category, which
            // always keeps its ReportCategory.
            return (!this.ReportNameIsBlank || this.IsScoringCatagory) ? this.ReportCategory : string.Empty;
        }

        [CodeGenAttribute]
        public string ReportFullPath {
            get {

                // Built from the parent's path plus this chapter's report name. Chapters hidden
                // from the report hierarchy or with an empty report name reuse the parent's path
                // unchanged.
                if (mReportFullPath == null) {
                    if (!IsRoot) {
                        string parentReportFullPath = Parent.ReportFullPath;
                        string rptName = this.GetReportName();
                        if (this.DoNotIncludeInReportHierarchy || string.IsNullOrEmpty(rptName)) {
                            mReportFullPath = parentReportFullPath;
                        } else {
                            // With root "[Main Chapter]", child "A" and grandchild "B" all
                            // included, the grandchild's path is "[Main Chapter]@_@A@_@B".
                            mReportFullPath = ((parentReportFullPath != string.Empty) ? parentReportFullPath + mReportPathDelimeter : string.Empty) + rptName;
                        }
                    } else {
                        mReportFullPath = GetReportName();
                    }
                }
                return mReportFullPath;
            }
        }

        [CodeGenAttribute]
        public bool SilentPhotoBackCamera {
            get {
                return Utils.IsFlagSet(mRenderFlags, 4096u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 4096u, value);
            }
        }

        [CodeGenAttribute]
        public bool SilentPhotoFrontCamera {
            get {
                return Utils.IsFlagSet(mRenderFlags, 8192u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 8192u, value);
            }
        }

        [CodeGenAttribute]
        public bool SilentVideoBackCamera {
            get {
                return Utils.IsFlagSet(mRenderFlags, 32768u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 32768u, value);
            }
        }

        [CodeGenAttribute]
        public bool SilentVideoFrontCamera {
            get {
                return Utils.IsFlagSet(mRenderFlags, 65536u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 65536u, value);
            }
        }

        [CodeGenAttribute]
        public bool NoUseBold {
            get {
                return Utils.IsFlagSet(mRenderFlags, 131072u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 131072u, value);
            }
        }

        [CodeGenAttribute]
        public bool UseItalic {
            get {
                return Utils.IsFlagSet(mRenderFlags, 262144u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 262144u, value);
            }
        }

        [CodeGenAttribute]
        public bool UseUnderline {
            get {
                return Utils.IsFlagSet(mRenderFlags, 524288u);
            }
            set {
                Utils.UpdateFlags(ref mRenderFlags, 524288u, value);
            }
        }

        [CodeGenAttribute]
        public eQuestionFontStyle QuestionFontStyle {
            get {
                return Question.GetQuestionFontStyle(!NoUseBold, UseItalic, UseUnderline);
            }
            set {
                //each style to its bit
                this.UseItalic = this.UseUnderline = this.NoUseBold = false;
                switch (value) {
                    case eQuestionFontStyle.Regular:
                        this.NoUseBold = true;
                        break;

                    case eQuestionFontStyle.Italic:
                        this.NoUseBold = true;
                        this.UseItalic = true;
                        break;

                    case eQuestionFontStyle.Underline:
                        this.NoUseBold = true;
                        this.UseUnderline = true;
                        break;

                    // Bold variants leave NoUseBold false and set only the extra style bits.
                    case eQuestionFontStyle.BoldItalic:
                        this.UseItalic = true;
                        break;

                    case eQuestionFontStyle.BoldUnderline:
                        this.UseUnderline = true;
                        break;

                    case eQuestionFontStyle.BoldItalicUnderline:
                        this.UseUnderline = true;
                        this.UseItalic = true;
                        break;

                    case eQuestionFontStyle.ItalicUnderline:
                        this.NoUseBold = true;
                        this.UseUnderline = true;
                        this.UseItalic = true;
                        break;
                }
            }
        }

        [CodeGenAttribute]
        public string ReportFullPathExcludingRoot {
            get {
                // Like ReportFullPath but the root contributes an empty string, so in the same
                // example the grandchild's path is "A@_@B".
                if (mReportFullPathExcludingRoot == null) {
                    if (!IsRoot) {
                        string parentReportFullPath = Parent.ReportFullPathExcludingRoot;
                        string rptName = this.GetReportName();
                        if (this.DoNotIncludeInReportHierarchy || string.IsNullOrEmpty(rptName)) {
                            mReportFullPathExcludingRoot = parentReportFullPath;
                        } else {
                            mReportFullPathExcludingRoot = ((parentReportFullPath != string.Empty) ? parentReportFullPath + mReportPathDelimeter : string.Empty) + rptName;
                        }
                    } else {
                        mReportFullPathExcludingRoot = string.Empty;
                    }
                }
                return mReportFullPathExcludingRoot;
            }
        }

        [CodeGenAttribute]
        public int Depth {
            get {

                // Root is depth 0 and each chapter is one deeper than its parent; the value is
                // cached after the first read.
                if (mDepth == -1) {
                    if (IsRoot) {
                        mDepth = 0;
                    } else {
                        mDepth = Parent.Depth + 1;
                    }
                }
                return mDepth;
            }
        }

        [CodeGenAttribute]
        public string FullPath {
            get {

                // Root's path is its Name; with root "[Main Chapter]", child "A" and grandchild
                // "B", the grandchild's path is "[Main Chapter]>A>B".
                if (mFullPath == null) {
                    if (!IsRoot) {
                        string parentFullPath = Parent.FullPath;
                        mFullPath = ((parentFullPath != string.Empty) ? parentFullPath + mPathDelimeter : string.Empty) + Name;
                    } else {
                        mFullPath = Name;
                    }
                }
                return mFullPath;
            }
        }

        [CodeGenAttribute]
        public string FullPathExcludingRoot {
            get {
                // Root contributes an empty string, so the same grandchild gives "A>B" and the
                // empty-parent check avoids a leading delimiter.
                if (mFullPathExcludingRoot == null) {
                    if (!IsRoot) {
                        string parentFullPath = Parent.FullPathExcludingRoot;
                        mFullPathExcludingRoot = ((parentFullPath != string.Empty) ? parentFullPath + mPathDelimeter : string.Empty) + Name;
                    } else {
                        mFullPathExcludingRoot = string.Empty;
                    }
                }
                return mFullPathExcludingRoot;
            }
        }

        /// <summary>
        /// Uncached version of the path properties with a caller-chosen delimiter; it recomputes up
        /// to the root on every call.
        /// </summary>
        public string GetFullPath(bool inExcludingRoot, string inDelimeter) {
            string retVal = string.Empty;
            if (this.IsRoot) {
                retVal = (inExcludingRoot) ? string.Empty : this.Name;
            } else {
                retVal = this.Parent.GetFullPath(inExcludingRoot, inDelimeter);
                if (retVal != string.Empty) {
                    retVal += inDelimeter;
                }
                retVal += this.Name;
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Only the root writes itself, wrapped in a RootChapter; for any other chapter nothing is
        /// saved and false is returned.
        /// </summary>
        public bool SaveRoot(ref DataSet ioSet) {
            bool ret = false;
            if (IsRoot) {
                RootChapter rc = new RootChapter(this);
                ret = rc.SaveToDataSet(ref ioSet);
            }
            return ret;
        }

        //used to save for units that require substructures
        public override bool SaveNestedCollections(ref DataSet ioSet) {
            // Reading Chapters first completes any pending delay load, so unloaded sub-chapters
            // are still saved.
            return Chapters.SaveToDataSet(ref ioSet);
        }

        public override string ToString() {
            return (mName);
        }

        /// <summary>
        /// Returns ID and a display label: the root shows just its Name, other chapters a 1-based
        /// position, so Idx 0 named "Intro" gives "(1) Intro".
        /// </summary>
        public object[] GetIdAndText() {
            object[] ret = new object[2] { ID, null };
            if (this.IsRoot) {
                ret[1] = string.Format("{0}", Name);
            } else {
                ret[1] = string.Format("({0}) {1}", Idx + 1, Name);
            }
            return ret;
        }

        /// <summary>
        /// Column index to value, in the order of sNames and sTypes; an unknown index yields null.
        /// </summary>
        internal override object GetColumnData(int inIdx) {
            object retVal = null;
            switch (inIdx) {
                case 0:
                    retVal = ID;
                    break;
                case 1:
                    retVal = Name;
                    break;
                case 2:
                    retVal = SurveyID;
                    break;
                case 3:
                    // The raw int is written, matching the int type for the Deleted column in
                    // sTypes.
                    retVal = mDeleted;
                    break;
                case 4:
                    retVal = mParentID;
                    break;
                case 5:
                    retVal = LogicFlags;
                    break;
                case 6:
                    retVal = RenderFlags;
                    break;
                case 7:
                    retVal = Description;
                    break;
                case 8:
                    retVal = Text;
                    break;
                case 9:
                    retVal = ExtraBool1;
                    break;
                case 10:
                    retVal = ExtraBool2;
                    break;
                case 11:
                    retVal = ExtraInt1;
                    break;
                case 12:
                    retVal = ExtraInt2;
                    break;
                case 13:
                    retVal = mIdx;
                    break;
                case 14:
                    retVal = TextHTML;
                    break;
                case 15:
                    retVal = Comment;
                    break;
                case 16:
                    retVal = this.mWeight;
                    break;
                case 17:
                    retVal = this.ScoreName;
                    break;
                case 18:
                    retVal = this.ReportCategory;
                    break;
                case 19:
                    retVal = this.ReportTitle;
                    break;
                case 20:
                    retVal = this.MaxIteration;
                    break;
                case 21:
                    retVal = this.ListSourceId;
                    break;
                case 22:
                    retVal = this.TextPanelHeight;
                    break;
                case 23:
                    retVal = this.RTFText;
                    break;
                case 24:
                    retVal = this.RandomGroup;
                    break;
                case 25:
                    retVal = this.IsActive;
                    break;
                case 26:
                    retVal = this.MaxIterationsToExport;
                    break;
                case 27:
                    retVal = this.PropertiesAsString;
                    break;
                case 28:
                    retVal = this.LogicFlags2;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Writes one column value back. Columns 0 to 14 cast directly, so a value of the wrong
        /// type, such as DBNull, throws; columns 15 to 27 are type-checked and silently skipped
        /// when the type does not match.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData) {
            bool retVal = true;
            switch (inIdx) {
                case 0:
                    // Writes mID directly, so unlike the ID setter it does not rewrite
                    // sub-chapters' parent IDs or questions' chapter IDs.
                    mID = (int)inData;
                    break;
                case 1:
                    Name = (string)inData;
                    break;
                case 2:
                    mSurveyID = (Guid)inData;
                    break;
                case 3:
                    mDeleted = (int)inData;
                    break;
                case 4:
                    mParentID = (int)inData;
                    break;
                case 5:
                    // Convert accepts any numeric representation the data source supplies for the
                    // flag columns.
                    LogicFlags = Convert.ToUInt32(inData);
                    break;
                case 6:
                    RenderFlags = Convert.ToUInt32(inData);
                    break;
                case 7:
                    Description = (string)inData;
                    break;
                case 8:
                    Text = (string)inData;
                    break;
                case 9:
                    ExtraBool1 = (bool)inData;
                    break;
                case 10:
                    ExtraBool2 = (bool)inData;
                    break;
                case 11:
                    ExtraInt1 = (int)inData;
                    break;
                case 12:
                    ExtraInt2 = (int)inData;
                    break;
                case 13:
                    mIdx = (int)inData;
                    break;
                case 14:
                    TextHTML = (string)inData;
                    break;
                case 15:
                    if (inData is string) {
                        Comment = (string)inData;
                    }
                    break;
                case 16:
                    if (inData is int) {
                        this.mWeight = (int)inData;
                    }
                    break;
                case 17:
                    if (inData is string) {
                        this.ScoreName = (string)inData;
                    }
                    break;
                case 18:
                    if (inData is string) {
                        this.ReportCategory = (string)inData;
                    }
                    break;
                case 19:
                    if (inData is string) {
                        this.ReportTitle = (string)inData;
                    }
                    break;
                case 20:
                    if (inData is int) {
                        this.MaxIteration = (int)inData;
                    }
                    break;
                case 21:
                    if (inData is int) {
                        this.ListSourceId = (int)inData;
                    }
                    break;
                case 22:
                    if (inData is int) {
                        this.TextPanelHeight = (int)inData;
                    }
                    break;
                case 23:
                    if (inData is string) {
                        this.RTFText = (string)inData;
                    }
                    break;
                case 24:
                    if (inData is int) {
                        this.RandomGroup = (int)inData;
                    }
                    break;
                case 25:
                    if (inData is bool) {
                        this.IsActive = (bool)inData;
                    }
                    break;
                case 26:
                    if (inData is int) {
                        this.MaxIterationsToExport = (int)inData;
                    }
                    break;
                case 27:
                    if (inData is string) {
                        this.PropertiesAsString = (string)inData;
                    }
                    break;
                case 28:
                    this.LogicFlags2 = Convert.ToInt64(inData);
                    break;
                // Unknown indices return false and change nothing.
                default:
                    retVal = false;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Column metadata comes from sNames and sTypes, so both arrays and the two switches must
        /// keep the same order and length.
        /// </summary>
        internal override int GetNumOfCols() {
            return sNames.Length;
        }

        internal override string GetColumnName(int inIdx) {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx) {
            return sTypes[inIdx];
        }

        /// <summary>
        /// Column types by index; entry n must describe the value GetColumnData returns for case n.
        /// </summary>
        private readonly static Type[] sTypes = new Type[] { typeof(int), 
                                             typeof(string), 
                                             typeof(Guid),
                                             typeof(int),
                                             typeof(int),
                                             typeof(uint),
                                             typeof(uint),
                                             typeof(string),
                                             typeof(string),
                                             typeof(bool),
                                             typeof(bool),
                                             typeof(int),
                                             typeof(int),
                                             typeof(int),
                                             typeof(string),
                                             typeof(string),
                                             typeof(int),
                                             typeof(string),
                                             typeof(string),
                                             typeof(string),
                                             typeof(int),
                                             typeof(int),
                                             typeof(int),
                                             typeof(string),
                                             typeof(int),
                                             typeof(bool),
                                             typeof(int),
                                             typeof(string),
                                             typeof(Int64)};

        /// <summary>
        /// Column names by index, matching sTypes and the switch cases above.
        /// </summary>
        private readonly static string[] sNames = new string[] { "ID",
                                              "Name",
                                              "SurveyID",
                                              "Deleted",
                                              "ParentID",
                                              "LogicFlags",
                                              "RenderFlags",
                                              "Description",
                                              "Text",
                                              "ExtraBool1",
                                              "ExtraBool2",
                                              "ExtraInt1",
                                              "ExtraInt2",
                                              "Idx",
                                              "TextHTML",
                                              "Comment",
                                              "Weight",
                                              "ScoreName",
                                              "ReportCategory",
                                              "ReportTitle",
                                              "MaxIteration",
                                              "ListSourceId",
                                              "TextPanelHeight",
                                              "RTFText",
                                              "RandomGroup",
                                              "IsActive",
                                              "MaxIterationsToExport",
                                              "PropertiesAsString",
                                              "LogicFlags2" };


        /// <summary>
        /// True when the parent or any ancestor below the root is iterative, because the parent's
        /// GetIterationChapter checks the parent itself first.
        /// </summary>
        public bool HasIterativeParent {
            get {
                bool retVal = false;
                if (this.Parent != null) {
                    retVal = this.Parent.GetIterationChapter() != null;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Asks only about descendants; this chapter's own iteration is ignored.
        /// </summary>
        public bool HasIterativeChildren {
            get {
                return this.GetInnerHasIterativeChildren(true);
            }
        }

        /// <summary>
        /// Sub-chapters are read through Chapters, so they are delay-loaded when needed.
        /// </summary>
        private bool GetInnerHasIterativeChildren(bool inIgnoreMe) {
            // For the chapter asked, inIgnoreMe skips its own HasIteration; every descendant then
            // counts its own. A grandchild with MaxIteration 3 therefore makes the top call return
            // true.
            bool retVal = !inIgnoreMe && this.HasIteration;

            if (!retVal) {
                foreach (Chapter c in this.Chapters) {
                    // The assignment records each child's answer and the loop stops at the first
                    // iterative one.
                    if (retVal = c.GetInnerHasIterativeChildren(false)) {
                        break;
                    }
                }
            }
            return retVal;
        }

        public bool EffectiveShouldExport {
            get {
                // Exported only when neither this chapter nor any ancestor up to the root has
                // DoNotExport set.
                return !DoNotExport && (IsRoot || Parent.EffectiveShouldExport);
            }
        }

        public bool EffectiveDoNotTranslate {
            get {
                // DoNotTranslate here or on any chapter up to the root.
                return DoNotTranslate || (!IsRoot && Parent.EffectiveDoNotTranslate);
            }
        }

        public bool DesignMode {
            get {
                // False when no survey is attached; it gates the caching in ScoringChapter and
                // GetIterationChapter.
                return (null == mSurvey) ? false : mSurvey.DesignMode;
            }
        }

        /// <summary>
        /// Finds the iterative chapter governing inChapter and returns its iteration name and
        /// 1-based index. The result is false, with an empty name and -1, when the iteration is -1,
        /// the chapter is null or no iterative chapter exists.
        /// </summary>
        public static bool GetIterationDetails(Chapter inChapter, int inIterationID, out string outIterationName, out int outIterationUserIdx) {
            bool retVal = false;
            outIterationName = string.Empty;
            outIterationUserIdx = -1;
            if (-1 != inIterationID) {
                if (null != inChapter) {
                    inChapter = inChapter.GetIterationChapter();
                    if (null != inChapter) {
                        outIterationName = inChapter.GetIterationName(inIterationID, null);
                        outIterationUserIdx = inChapter.GetIterationIndex(inIterationID, true);
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        public bool IsChildOf(Chapter inChapter) {
            // Walks up by ParentID, so the test compares IDs and never matches the chapter itself.
            return !this.IsRoot && ((ParentID == inChapter.ID) || Parent.IsChildOf(inChapter));
        }

        public IChapterRO GetIterationChapterRO() {
            return this.GetIterationChapter();
        }

        /// <summary>
        /// Nearest chapter, starting with this one, that has HasIteration; the root is never
        /// returned. The result is cached only outside design mode, so designer edits to iteration
        /// settings are seen on the next call.
        /// </summary>
        public Chapter GetIterationChapter() {
            if (!this.mIterationChapterSet) {
                this.mIterationChapter = null;
                if (this.IsRoot == false) {
                    if (this.HasIteration == true) {
                        this.mIterationChapter = this;
                    } else {
                        this.mIterationChapter = this.Parent.GetIterationChapter();
                    }
                }

                this.mIterationChapterSet = !this.DesignMode;
            }
            return this.mIterationChapter;
        }

        /// <summary>
        /// Decides whether one iteration is exported. For a scale source, the matching answer's
        /// DoNotExport decides, and an iteration with no matching answer or scale stays exportable.
        /// For numeric iterations, inOverride or a limit of -1 allows everything.
        /// </summary>
        public bool IsIterationExportable(int inCurrentIteration, bool inOverride) {
            bool retVal = true;

            if (this.HasIteration) {
                if (this.IterationSourceIsScale) {
                    SurveyScale scale = this.IterationScale;
                    if (null != scale) {
                        Answer a;
                        if (IterationIDIsScaleCoding) {
                            if (scale.Answers.FindByCoding(inCurrentIteration, out a) != -1) {
                                retVal = !a.DoNotExport;
                            }
                        } else {
                            if (this.UseCache ? scale.Answers.FindByIDWithCache(inCurrentIteration, scale.ScaleID, out a) != -1 : scale.Answers.FindByID(inCurrentIteration, out a) != -1) {
                                retVal = !a.DoNotExport;
                            }
                        }
                    }
                } else {
                    // With MaxIterationsToExport 3, iterations 0, 1 and 2 export and 3 does not.
                    retVal = inOverride || (this.MaxIterationsToExport == -1) || inCurrentIteration < this.MaxIterationsToExport;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Name of one iteration of a given chapter: the answer's translated text for scale
        /// sources, or the prefix plus the 1-based number for numeric ones, so iteration 2 with
        /// prefix "#" gives "#3". Iteration -1 is not shifted and gives "#-1".
        /// </summary>
        static private string GetIterationName(Chapter inChapter, int inCurrentIteration, string inNumericPrefix) {
            string retVal = string.Empty;

            if (inChapter.IterationSourceIsScale) {
                SurveyScale scale = inChapter.IterationScale;
                if (null != scale) {
                    Answer a;
                    if (inChapter.IterationIDIsScaleCoding) {
                        if (scale.Answers.FindByCoding(inCurrentIteration, out a) != -1) {
                            retVal = a.TranslatedText;
                        }
                    } else {
                        if (inChapter.UseCache ? scale.Answers.FindByIDWithCache(inCurrentIteration, scale.ScaleID, out a) != -1 : scale.Answers.FindByID(inCurrentIteration, out a) != -1) {
                            retVal = a.TranslatedText;
                        }
                    }
                }
            } else if (inChapter.IterateToMax) {
                if (inCurrentIteration != -1) {
                    retVal = inNumericPrefix + (inCurrentIteration + 1).ToString();
                } else {
                    retVal = inNumericPrefix + inCurrentIteration.ToString();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same lookup as GetIterationName but returns the answer coding or the 1-based number. The
        /// prefix is prepended even when nothing was found, giving the bare prefix.
        /// </summary>
        static private string GetIterationCoding(Chapter inChapter, int inCurrentIteration, string inPrefix) {
            string retVal = string.Empty;

            if (inChapter.IterationSourceIsScale) {
                SurveyScale scale = inChapter.IterationScale;
                if (null != scale) {
                    Answer a;
                    if (inChapter.IterationIDIsScaleCoding) {
                        if (scale.Answers.FindByCoding(inCurrentIteration, out a) != -1) {
                            // XmlConvert writes the coding in a culture-independent form.
                            retVal = System.Xml.XmlConvert.ToString(a.Coding);
                        }
                    } else {
                        if (inChapter.UseCache ? scale.Answers.FindByIDWithCache(inCurrentIteration, scale.ScaleID, out a) != -1 : scale.Answers.FindByID(inCurrentIteration, out a) != -1) {
                            retVal = System.Xml.XmlConvert.ToString(a.Coding);
                        }
                    }
                }
            } else if (inChapter.IterateToMax) {
                if (inCurrentIteration != -1) {
                    retVal = ((inCurrentIteration + 1)).ToString();
                } else {
                    retVal = inCurrentIteration.ToString();
                }
            }

            return inPrefix + retVal;
        }

        /// <summary>
        /// Coding of an iteration. Under an iterative parent, the codings of every chapter in the
        /// iteration value are joined with underscores; otherwise only this chapter's coding is
        /// returned. Non-iterative chapters give an empty string.
        /// </summary>
        public string GetIterationCoding(int inCurrentIteration, string inIterationValue, string inNumericPrefix) {
            string retVal = string.Empty;

            if (this.HasIteration) {
                if (this.HasIterativeParent) {
                    // The iteration value is parsed into pairs of chapter ID and iteration, and
                    // the output follows the order in which those pairs are enumerated.
                    ChapterIterationValueBase iterationValue = new ChapterIterationValueBase(this, inIterationValue);

                    List<string> retValList = new List<string>();
                    foreach (DictionaryEntry de in iterationValue.ChapterIDToChapterIteration) {
                        Chapter c = this.mSurvey.GetChapterByID((int)de.Key);
                        retValList.Add(Chapter.GetIterationCoding(c, (int)de.Value, inNumericPrefix));
                    }
                    retVal = string.Join("_", retValList.ToArray());
                } else {
                    retVal = Chapter.GetIterationCoding(this, inCurrentIteration, inNumericPrefix);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Name counterpart of the composite GetIterationCoding: names of every chapter in the
        /// iteration value are joined with underscores.
        /// </summary>
        public string GetIterationName(int inCurrentIteration, string inIterationValue, string inNumericPrefix) {
            string retVal = string.Empty;

            if (this.HasIteration) {
                if (this.HasIterativeParent) {
                    ChapterIterationValueBase iterationValue = new ChapterIterationValueBase(this, inIterationValue);
                    List<string> retValList = new List<string>();
                    // Each lookup starts from the previously found chapter, so pairs are expected
                    // outermost first.
                    Chapter curr = this.mSurvey.RootChapter;
                    foreach (DictionaryEntry de in iterationValue.ChapterIDToChapterIteration) {
                        try {
                            // When the search from the previous chapter throws, the survey-wide
                            // lookup is used instead.
                            curr = curr.FindChapterByID((int)de.Key);
                        } catch {
                            curr = this.mSurvey.GetChapterByID((int)de.Key);
                        }
                        retValList.Add(Chapter.GetIterationName(curr, (int)de.Value, inNumericPrefix));
                    }
                    retVal = string.Join("_", retValList.ToArray());
                } else {
                    retVal = Chapter.GetIterationName(this, inCurrentIteration, inNumericPrefix);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Like the composite name but with 1-based iteration indices, each preceded by
        /// inNumericPrefix and separated by underscores.
        /// </summary>
        public string GetIterationIndexes(int inCurrentIteration, string inIterationValue, string inNumericPrefix) {
            string retVal = string.Empty;

            if (this.HasIteration) {
                if (this.HasIterativeParent) {
                    ChapterIterationValueBase iterationValue = new ChapterIterationValueBase(this, inIterationValue);
                    System.Text.StringBuilder retValList = new System.Text.StringBuilder();
                    Chapter curr = this.mSurvey.RootChapter;
                    foreach (DictionaryEntry de in iterationValue.ChapterIDToChapterIteration) {
                        try {
                            curr = curr.FindChapterByID((int)de.Key);
                        } catch {
                            curr = this.mSurvey.GetChapterByID((int)de.Key);
                        }

                        if (retValList.Length > 0) {
                            retValList.Append("_");
                        }
                        retValList.Append(inNumericPrefix).Append(curr.GetIterationIndex((int)de.Value, true, false));
                    }
                    retVal = retValList.ToString();
                } else {
                    // Single-level case: one prefixed 1-based index; -1 is returned as the prefix
                    // plus "-1" when the iteration is not found.
                    retVal = inNumericPrefix + this.GetIterationIndex(inCurrentIteration, true).ToString();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Shorthand for the four-argument overload with user-logic lookup and HTML both off.
        /// </summary>
        public string GetIterationName(int inCurrentIteration, string inNumericPrefix) {
            return this.GetIterationName(inCurrentIteration, inNumericPrefix, false, false);
        }

        /// <summary>
        /// Returns the scale answer for an iteration, or null when the chapter is not iterative,
        /// not scale-based or has no scale; otherwise the value is whatever the lookup writes to
        /// its out parameter.
        /// </summary>
        public IAnswer GetIterationAnswer(int inCurrentIteration) {
            Answer retVal = null;

            if (this.HasIteration) {
                if (this.IterationSourceIsScale) {
                    SurveyScale scale = this.IterationScale;
                    if (null != scale) {
                        if (IterationIDIsScaleCoding) {
                            scale.Answers.FindByCoding(inCurrentIteration, out retVal);
                        } else {
                            if (this.UseCache) {
                                scale.Answers.FindByIDWithCache(inCurrentIteration, scale.ScaleID, out retVal);
                            } else {
                                scale.Answers.FindByID(inCurrentIteration, out retVal);
                            }
                        }

                    }
                }
            }
            return retVal;
        }

        public IAnswerRO GetIterationAnswerRO(int inCurrentIteration) {
            Answer retVal = null;

            if (this.HasIteration) {
                if (this.IterationSourceIsScale) {
                    SurveyScale scale = this.IterationScale;
                    if (null != scale) {
                        if (IterationIDIsScaleCoding) {
                            scale.Answers.FindByCoding(inCurrentIteration, out retVal);
                        } else {
                            if (this.UseCache) {
                                scale.Answers.FindByIDWithCache(inCurrentIteration, scale.ScaleID, out retVal);
                            } else {
                                scale.Answers.FindByID(inCurrentIteration, out retVal);
                            }
                        }

                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Name of one iteration of this chapter. For a non-iterative chapter called from user
        /// logic, the question is passed to the nearest iterative ancestor; otherwise the result is
        /// empty.
        /// </summary>
        public string GetIterationName(int inCurrentIteration, string inNumericPrefix, bool inFromUserLogic, bool inAllowHTML) {
            string retVal = string.Empty;

            if (this.HasIteration) {
                if (this.IterationSourceIsScale) {
                    SurveyScale scale = this.IterationScale;
                    if (null != scale) {
                        Answer a;
                        if (IterationIDIsScaleCoding) {
                            if (scale.Answers.FindByCoding(inCurrentIteration, out a) != -1) {
                                // HTML text is used only when the caller allows it and the answer
                                // has HTML.
                                retVal = inAllowHTML && a.HasHTML ? a.TranslatedHtmlText : a.TranslatedText;
                            }
                        } else {
                            if (this.UseCache ? scale.Answers.FindByIDWithCache(inCurrentIteration, scale.ScaleID, out a) != -1 : scale.Answers.FindByID(inCurrentIteration, out a) != -1) {
                                retVal = inAllowHTML && a.HasHTML ? a.TranslatedHtmlText : a.TranslatedText;
                            }
                        }
                    }
                } else if (this.IterateToMax) {
                    if (inCurrentIteration != -1) {
                        retVal = inNumericPrefix + (inCurrentIteration + 1).ToString();
                    } else {
                        retVal = inNumericPrefix + inCurrentIteration.ToString();
                    }
                }
            } else if (inFromUserLogic) {
                // Delegation lets user logic in a nested non-iterative chapter name the enclosing
                // iteration.
                Chapter c = this.ParentIteration;
                if (null != c) {
                    retVal = c.GetIterationName(inCurrentIteration, inNumericPrefix, inFromUserLogic, inAllowHTML);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Short ID of the scale answer, or the prefixed 1-based number for numeric iterations;
        /// empty when nothing matches.
        /// </summary>
        public string GetIterationShortID(int inCurrentIteration, string inNumericPrefix) {
            string retVal = string.Empty;

            if (this.HasIteration) {
                if (this.IterationSourceIsScale) {
                    SurveyScale scale = this.IterationScale;
                    if (null != scale) {
                        Answer a;
                        if (IterationIDIsScaleCoding) {
                            if (scale.Answers.FindByCoding(inCurrentIteration, out a) != -1) {
                                retVal = a.ShortID;
                            }
                        } else {
                            if (this.UseCache ? scale.Answers.FindByIDWithCache(inCurrentIteration, scale.ScaleID, out a) != -1 : scale.Answers.FindByID(inCurrentIteration, out a) != -1) {
                                retVal = a.ShortID;
                            }
                        }
                    }
                } else if (this.IterateToMax) {
                    if (inCurrentIteration != -1) {
                        retVal = inNumericPrefix + (inCurrentIteration + 1).ToString();
                    } else {
                        retVal = inNumericPrefix + inCurrentIteration.ToString();
                    }
                }
            }

            return retVal;
        }

        public int GetIterationIndex(int inCurrentIteration, bool inUserIndex) {
            return this.GetIterationIndex(inCurrentIteration, inUserIndex, false);
        }

        /// <summary>
        /// Position of an iteration: the answer's Index for scale sources, or the iteration itself
        /// for numeric ones, plus 1 when inUserIndex asks for a 1-based value. Not found gives -1.
        /// </summary>
        public int GetIterationIndex(int inCurrentIteration, bool inUserIndex, bool inFromUserLogic) {
            int retVal = -1;

            if (this.HasIteration) {
                if (this.IterationSourceIsScale) {
                    SurveyScale scale = this.IterationScale;
                    if (null != scale) {
                        Answer a;
                        if (IterationIDIsScaleCoding) {
                            if (scale.Answers.FindByCoding(inCurrentIteration, out a) != -1) {
                                retVal = a.Index + ((inUserIndex) ? 1 : 0);
                            }
                        } else {
                            if (this.UseCache ? scale.Answers.FindByIDWithCache(inCurrentIteration, scale.ScaleID, out a) != -1 : scale.Answers.FindByID(inCurrentIteration, out a) != -1) {
                                retVal = a.Index + ((inUserIndex) ? 1 : 0);
                            }
                        }
                    }
                } else if (this.IterateToMax) {
                    // Numeric iteration 0 gives 1 as a user index and 0 otherwise.
                    retVal = inCurrentIteration + ((inUserIndex) ? 1 : 0);
                }
            } else if (inFromUserLogic) {
                // Same upward delegation as the user-logic path of GetIterationName.
                Chapter c = this.ParentIteration;
                if (null != c) {
                    retVal = c.GetIterationIndex(inCurrentIteration, inUserIndex, inFromUserLogic);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Inverse of GetIterationIndex with a 0-based index: it returns the answer's coding or ID
        /// at that position, or for numeric iterations the index itself when it lies between 0 and
        /// MaxIteration - 1. Anything else gives -1.
        /// </summary>
        public int GetIterationByIndex(int inIdx) {
            int retVal = -1;

            if (this.HasIteration) {
                if (this.IterationSourceIsScale) {
                    SurveyScale scale = this.IterationScale;
                    Answer a;
                    if (null != scale && -1 != scale.Answers.FindByIndex(inIdx, out a)) {
                        if (IterationIDIsScaleCoding) {
                            retVal = (int)a.Coding;
                        } else {
                            retVal = a.ID;
                        }
                    }
                } else if (this.IterateToMax && (inIdx < this.MaxIteration) && (inIdx > -1)) {
                    retVal = inIdx;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads ListSourceId only in scale mode and ignores writes otherwise, so a numeric chapter
        /// never exposes or changes a scale ID here.
        /// </summary>
        [CodeGenAttribute]
        public int IterationScaleID {
            get {
                return this.IterationSourceIsScale ? this.ListSourceId : -1;
            }
            set {
                if (this.IterationSourceIsScale) {
                    this.ListSourceId = value;
                }
            }
        }

        [CodeGenAttribute]
        public SurveyScale IterationScale {
            get {
                // Looked up once from the survey's scales and then cached until ListSourceId or
                // IterationType clears it.
                if ((this.mIterationScale == null) && this.IterationSourceIsScale) {
                    this.mIterationScale = this.mSurvey.SurveyScales.GetScaleByID(this.ListSourceId);
                }
                return this.mIterationScale;
            }
            set {
                this.mIterationScale = value;
            }
        }

        public ISurveyScaleRO IterationScaleRO {
            get {
                return this.IterationScale;
            }
        }

        /// <summary>
        /// Single-element fallback meaning no iteration; GetIterations returns this same array
        /// instance each time.
        /// </summary>
        static readonly int[] sDefaultItearion = new int[] { -1 };

        /// <summary>
        /// Iteration IDs of the chapter that governs this one, itself included, or the {-1}
        /// fallback when no chapter in the chain is iterative.
        /// </summary>
        public int[] GetIterations() {
            Chapter currIterChapter = this.GetIterationChapter();
            int[] retVal = null;

            if (null != currIterChapter) {
                retVal = currIterChapter.GetDirectIterationIDs();
            } else {
                retVal = Chapter.sDefaultItearion;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the iteration IDs and, through outHidden, the IDs of hidden scale answers. Both
        /// lists are built together and cached, and the IDs are returned as a copy.
        /// </summary>
        public int[] GetDirectIterationInfos(out int[] outHidden) {
            // The cache check uses mIterationHidden, so a list already built by
            // GetDirectIterationIDs is rebuilt here to collect the hidden IDs as well.
            if (this.mIterationHidden == null) {
                List<int> outHiddenList = new List<int>();
                if (this.HasIteration) {
                    List<int> retValList = new List<int>();
                    if (this.IterationSourceIsScale) {
                        SurveyScale scale = IterationScale;
                        if (null != scale) {
                            foreach (Answer a in scale.Answers) {
                                if (this.IterationIDIsScaleCoding) {
                                    retValList.Add((int)a.Coding);
                                    if (a.Hidden) {
                                        outHiddenList.Add((int)a.Coding);
                                    }
                                } else {
                                    retValList.Add(a.ID);
                                    if (a.Hidden) {
                                        outHiddenList.Add(a.ID);
                                    }
                                }
                            }
                        }
                    } else if (this.IterateToMax) {
                        for (int i = 0; i < this.MaxIteration; i++) {
                            retValList.Add(i);
                        }
                    }
                    // If the chapter has no iteration, neither array is assigned, and empty
                    // arrays are returned below.
                    this.mIterationIndices = retValList.ToArray();
                    this.mIterationHidden = outHiddenList.ToArray();
                }
            }

            // The hidden array is handed out as cached, while the ID array is cloned below.
            outHidden = this.mIterationHidden ?? new int[0];
            return (null == this.mIterationIndices) ? new int[0] : (int[])this.mIterationIndices.Clone();
        }

        /// <summary>
        /// Iteration IDs of this chapter alone: answer codings or answer IDs for a scale source, or
        /// 0 to MaxIteration - 1 for numeric iteration, so MaxIteration 3 gives {0, 1, 2}. The list
        /// is cached after the first build.
        /// </summary>
        public int[] GetDirectIterationIDs() {
            if ((this.mIterationIndices == null) && this.HasIteration) {
                List<int> retValList = new List<int>();
                if (this.IterationSourceIsScale) {
                    SurveyScale scale = this.IterationScale;
                    if (null != scale) {
                        foreach (Answer a in scale.Answers) {
                            if (IterationIDIsScaleCoding) {
                                retValList.Add((int)a.Coding);
                            } else {
                                retValList.Add(a.ID);
                            }
                        }
                    }
                } else if (this.IterateToMax) {
                    for (int i = 0; i < this.MaxIteration; i++) {
                        retValList.Add(i);
                    }
                }
                this.mIterationIndices = retValList.ToArray();
            }

            // A clone is returned so callers can reorder or change it without touching the cache.
            return (int[])mIterationIndices.Clone();
        }

        [CodeGenAttribute]
        public eChapterIterationType IterationType {
            get {
                // IterateToMax is checked first, so it wins if both mode bits happen to be set.
                eChapterIterationType retVal = eChapterIterationType.None;

                if (this.IterateToMax) {
                    retVal = eChapterIterationType.MaxIterations;
                } else if (this.IterationSourceIsScale) {
                    retVal = eChapterIterationType.Scale;
                }

                return retVal;
            }
            set {
                // Both mode bits are cleared first so exactly one mode, or none, is active after
                // the switch.
                this.IterateToMax = false;
                this.IterationSourceIsScale = false;
                switch (value) {
                    // None clears every iteration setting, the engine flag and the cached scale,
                    // which makes HasIteration false.
                    case eChapterIterationType.None:
                        this.UseIterationEngine = false;
                        this.mMaxIteration = -1;
                        this.mListSourceId = -1;
                        this.mIterationScale = null;
                        this.mMaxIterationsToExport = -1;
                        break;

                    // Numeric mode keeps MaxIteration and its export limit but drops any scale
                    // source.
                    case eChapterIterationType.MaxIterations:
                        this.UseIterationEngine = true;
                        this.mListSourceId = -1;
                        this.mIterationScale = null;
                        this.IterateToMax = true;
                        break;

                    // Scale mode keeps ListSourceId but drops the numeric count and export limit;
                    // the scale itself is looked up again on the next read.
                    case eChapterIterationType.Scale:
                        this.UseIterationEngine = true;
                        this.mMaxIteration = -1;
                        this.mMaxIterationsToExport = -1;
                        this.IterationSourceIsScale = true;
                        break;
                }
            }
        }

        public IChapterRO FindChapterROByID(int cID) {
            return this.FindChapterByID(cID);
        }

        /// <summary>
        /// Depth-first search of this subtree, this chapter first, returning null when no chapter
        /// has the ID; it delay-loads sub-chapters as it goes.
        /// </summary>
        public Chapter FindChapterByID(int cID) {
            Chapter retVal = null;
            if (ID == cID) {
                return this;
            }
            foreach (Chapter c in Chapters) {
                retVal = c.FindChapterByID(cID);
                if (retVal != null) {
                    return retVal;
                }
            }
            return retVal;
        }

        /// <summary>
        /// True when inChapter is this chapter or one of its descendants, found by walking up
        /// inChapter's parents and comparing IDs.
        /// </summary>
        public bool IsAncestor(Chapter inChapter) {
            bool retVal = false;
            if (inChapter != null) {
                retVal = (inChapter.ID == ID) || this.IsAncestor(inChapter.Parent);
            }
            return retVal;
        }

        /// <summary>
        /// Depth of the deepest loaded descendant, counting children as 1: a child with a
        /// grandchild gives 2. It reads mChapters directly, so unloaded sub-chapters count as 0.
        /// </summary>
        public int GetMaxChildDepth() {
            int retVal = 0;

            if (null != mChapters) {
                foreach (Chapter c in mChapters) {
                    retVal = Math.Max(retVal, c.GetMaxChildDepth(1));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Carries the running maximum down the tree; each child is asked at one level deeper than
        /// the current value.
        /// </summary>
        private int GetMaxChildDepth(int inPreviousDepth) {
            if (null != mChapters) {
                foreach (Chapter c in mChapters) {
                    inPreviousDepth = Math.Max(inPreviousDepth, c.GetMaxChildDepth(inPreviousDepth + 1));
                }
            }
            return inPreviousDepth;
        }

        #region translation management

        /// <summary>
        /// Translated texts are stored by the survey per chapter and text sub-type, so each
        /// property is a thin pass-through with mSurvey required.
        /// </summary>
        [CodeGenAttribute]
        public string TranslatedReportTitle {
            get {
                return this.mSurvey.GetTranslatedText(this, eSurveyTextSubType.ReportTitle);
            }
            set {
                this.mSurvey.SetTranslatedText(this, value, eSurveyTextSubType.ReportTitle);
            }
        }

        [CodeGenAttribute]
        public string TranslatedScripterInstructions {
            get {
                return this.mSurvey.GetTranslatedText(this, eSurveyTextSubType.ScripterInstructions);
            }
            set {
                this.mSurvey.SetTranslatedText(this, value, eSurveyTextSubType.ScripterInstructions);
            }
        }

        [CodeGenAttribute]
        public string TranslatedReportCategory {
            get {
                return this.mSurvey.GetTranslatedText(this, eSurveyTextSubType.ReportCategory);
            }
            set {
                this.mSurvey.SetTranslatedText(this, value, eSurveyTextSubType.ReportCategory);
            }
        }

        [CodeGenAttribute]
        public string TranslatedText {
            get {
                return this.mSurvey.GetTranslatedText(this, eSurveyTextSubType.PlainText);
            }
            set {
                this.mSurvey.SetTranslatedText(this, value, eSurveyTextSubType.PlainText);
            }
        }

        public string TranslateName {
            get {
                return this.mSurvey.GetTranslatedText(this, eSurveyTextSubType.Name);
            }
            set {
                this.mSurvey.SetTranslatedText(this, value, eSurveyTextSubType.Name);
            }
        }

        [CodeGenAttribute]
        public string TranslatedHtmlText {
            get {
                return this.mSurvey.GetTranslatedText(this, eSurveyTextSubType.HTML);
            }
            set {
                this.mSurvey.SetTranslatedText(this, value, eSurveyTextSubType.HTML);
            }
        }

        [CodeGenAttribute]
        public string TranslatedRtfText {
            get {
                return this.mSurvey.GetTranslatedText(this, eSurveyTextSubType.Rtf);
            }
            set {
                this.mSurvey.SetTranslatedText(this, value, eSurveyTextSubType.Rtf);
            }
        }

        /// <summary>
        /// Copies this chapter's translations into another survey under a new chapter ID; the
        /// survey does the work.
        /// </summary>
        public bool CloneAllTranslations(Survey inDestinationSurvey, int inNewChapterID) {
            return this.mSurvey.CloneAllTranslation(inDestinationSurvey, this, inNewChapterID);
        }

        /// <summary>
        /// Removes every translation the survey holds for this chapter's ID.
        /// </summary>
        public bool RemoveTranslations() {
            return mSurvey.RemoveTranslationText(ID, -1, eSurveyTextItemType.Chapter);
        }
        #endregion
        /// <summary>
        /// Replaces any existing properties with an empty set.
        /// </summary>
        public void InitProperties() {
            this.mProperties = new Properties();
        }

        public bool IsValidSuperGrid {
            get {
                // Only iterative chapters are checked; the survey performs the actual validation.
                return this.HasIteration && this.Survey.ValidateChapterSuperGrid(this, true);
            }
        }

        public bool IsSpecialSuperGrid {
            get {
                // Matches one exact shape: an iterative chapter with no questions of its own and a
                // single iterative sub-chapter that has exactly one question and no sub-chapters.
                // Reading Chapters here delay-loads both levels.
                return this.HasIteration && (this.Questions.Count == 0) && (this.Chapters.Count == 1) && this.Chapters[0].HasIteration && (this.Chapters[0].Questions.Count == 1) && (this.Chapters[0].Chapters.Count == 0);
            }
        }
    }
}
