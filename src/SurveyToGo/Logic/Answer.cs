/*
 * Models one answer option that belongs either to a question or to a survey scale, holding its
 * text, coding, names, display settings and two bit-packed flag words. Changing the ID, question
 * ID, question position or index calls UpdateDefaultables, which rebuilds the coding, short ID,
 * variable name and other-specify name for each value still marked as default, using the owning
 * survey's prefixes and Survey helpers. While a survey load, an XML load or a fast clone is in
 * progress, that rebuild is skipped. Text, HTML and report text are kept in the owning survey's
 * translation store, keyed on this answer. A numbered column table (names, types, get and set by
 * index) gives persistence code flat access to the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Resources;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Whether the answer belongs to a question or a scale is chosen by mIsScale, which the
    /// Question and Scale setters keep in step. Survey-dependent members read the owner's survey
    /// through that choice, so they need an owner to be set first.
    /// </summary>
    public class Answer : SurveyObject, IAnswer, ITranslatable, IAnswerExecutionProvider, IAnswerRO
    {
        #region constants & internal variables
        /// <summary>
        /// The separator matches the middle part of kCodingFormat, so splitting a string built with
        /// kCodingFormat on kCodingSeparator gives back its two values.
        /// </summary>
        protected const string kCodingSeparator = " __===__ ";
        protected const string kCodingFormat = "{0} __===__ {1}";

        /// <summary>
        /// Used only when the survey's ApplyFormatToOtherSpecifyVariable is off. The format writes
        /// its third argument first, then the first and second joined by an underscore;
        /// Survey.CreateDefaultOtherSpecVarName decides which values go into each slot.
        /// </summary>
        protected const string kOtherSpecVarNameFormat = "{2}{0}_{1}";

        /// <summary>
        /// Header passed to Survey.CreateDefaultShortID, both by DefaultShortID and when
        /// UpdateDefaultables rebuilds the short ID.
        /// </summary>
        protected const string kShortIdHeader = "an";

        #endregion constants & internal variables

        #region members

        /// <summary>
        /// -1 means "not yet assigned" for the ID and the index. UpdateDefaultables checks those
        /// two fields against -1 before it builds any name that depends on them.
        /// </summary>
        protected int mID = -1;
        protected Guid mSurveyID = Guid.Empty;
        protected int mQuestionID = -1;
        protected int mQuestionIdx = -1;
        protected int mIndex = -1;
        protected string mText = string.Empty;
        /// <summary>
        /// -1 marks the coding as unset. UpdateDefaultables rebuilds a -1 coding unless the owner
        /// allows -1 as a real coding and the coding is also marked non-default.
        /// </summary>
        protected decimal mCoding = -1;
        protected String mVariableName;
        protected string mShortID;
        /// <summary>
        /// Checked and unchecked codings default to 1 and 0. They are stored in columns 15 and 14
        /// and are never derived by UpdateDefaultables.
        /// </summary>
        protected decimal mCodingChecked = 1M;
        protected decimal mCodingUnChecked = 0;
        /// <summary>
        /// Held as an int because column 9 is typed int. The Deleted property converts between this
        /// field and bool.
        /// </summary>
        internal int mDeleted = 0;
        protected int mJumpInfo = -1;
        protected string mExtraText1 = string.Empty;
        protected bool mExtraBool1 = false;
        protected int mExtraInt1 = 0;
        protected string mTextHTML = string.Empty;

        /// <summary>
        /// First flag word; each bool flag property below reads or writes one bit of it through
        /// Utils.IsFlagSet and Utils.UpdateFlags.
        /// </summary>
        private uint mAnswerFlags = 0;
        /// <summary>
        /// Second flag word. Several of its bits are stored inverted ("Not..." and
        /// "DoNotAutoSet..."), so a value of zero means every such setting is on.
        /// </summary>
        private long mAnswerFlags2 = 0;
        private int mWeight = 0;

        protected string mOtherSpecVarName;

        private string mComment = string.Empty;
        protected string mReportText = string.Empty;
        protected string mReviewText = string.Empty;
        protected int mReportIndex = -1;
        protected string mPerfText = string.Empty;
        protected int mReportColor = -1;
        protected int mDisplayColor = -1;
        protected bool mIsActive = true;

        private decimal mScore = 0M;
        protected bool mIsScale = false;

        /// <summary>
        /// mPreservedScaleID has no property in this class; only columns 31 of GetColumnData and
        /// SetColumnData read or write it.
        /// </summary>
        protected int mOriginalScaleID = -1;
        protected int mPreservedScaleID = -1;

        /// <summary>
        /// Packed display settings. ImageAlign, TextAlign, TextImageRelation and
        /// AnswerImageInheritProps each read and replace their own part of this value through
        /// Utils.
        /// </summary>
        protected int mImageTextProps = 16777232;
        protected string mImageId = string.Empty;
        /// <summary>
        /// Owning scale or question. mIsScale decides which one the survey-dependent members use
        /// when both are set.
        /// </summary>
        protected SurveyScale mScale = null;
        protected Question mQuestion = null;

        protected string mULValue = string.Empty;
        protected int mULValueInt = 0;
        protected decimal mULValueDec = 0M;
        protected int mRandomGroup = -1;

        protected uint mReportFlags = 0; // eAnswerReportFlags

        protected string mDimensionsUUID = string.Empty;

        /// <summary>
        /// Property bag for free-form settings, including the other-specify range and numeric
        /// settings below. PropertiesAsString replaces this instance rather than editing it.
        /// </summary>
        protected Properties mProperties = new Properties();

        protected int mParentAnswerID = -1;

        /// <summary>
        /// Filled on first use of ExecutionProviderWritable from the owning survey. While it is
        /// null, ExecutionProvider returns this answer itself.
        /// </summary>
        private IAnswerExecutionProviderWritable mExecutionProvider;

        /// <summary>
        /// While set, UpdateDefaultables returns at once, so setters called during an XML load do
        /// not rebuild coding or names.
        /// </summary>
        internal bool mXMLLoading;
        #endregion members

        #region ctor

        /// <summary>
        /// Has the same effect as mXMLLoading for a clone under construction. Clone clears it on
        /// the copy once the copied fields and saved IDs are in place.
        /// </summary>
        private bool mFastCloning;

        /// <summary>
        /// Leaves the answer with no owner. Members that read the owner's survey need Question or
        /// Scale to be set before they are used.
        /// </summary>
        public Answer() { }
        public Answer(bool inFastCloning) { mFastCloning = inFastCloning; }
        /// <summary>
        /// The Question setter already assigns QuestionID, QuestionIdx and SurveyID through setters
        /// that may call UpdateDefaultables. The three direct field writes below repeat the same
        /// values without running that rebuild again.
        /// </summary>
        public Answer(Question inQuestion, bool inFastCloning) : this(inFastCloning)
        {
            Question = inQuestion;
            mQuestionID = inQuestion.ID;
            mSurveyID = inQuestion.SurveyID;
            mQuestionIdx = inQuestion.mIdx;
        }
        /// <summary>
        /// The Scale setter marks this as a scale answer and copies the scale ID into QuestionID.
        /// QuestionIdx keeps its -1 default.
        /// </summary>
        public Answer(SurveyScale inScale, bool inFastCloning) : this(inFastCloning)
        {
            Scale = inScale;
        }

        #endregion ctor

        #region IAnswer

        public bool IsAnswer { get { return true; } }
        public string GetEMUName()
        {
            // Index is shown 1-based and ID as stored. For example, index 2 and ID 17 give "A[3]
            // AID[17]".
            return string.Format("A[{0}] AID[{1}]", this.Index + 1, this.ID);
        }

        #endregion IAnswer

        #region TranslationHelpers

        /// <summary>
        /// Reads through the translation store, so the result depends on the owning survey's
        /// current translation, not on the raw HTML field.
        /// </summary>
        public bool HasHTML { get { return !string.IsNullOrEmpty(TranslatedHtmlText); } }
        /// <summary>
        /// Writes go to the owning survey's translation store through the Translated setters. The
        /// first HTML write is then replaced with empty when the HTML is null or equals the text,
        /// so HTML is kept only when it adds something to the text.
        /// </summary>
        public void SetText(string inText, string inHTML)
        {
            TranslatedText = inText;
            TranslatedHtmlText = inHTML;
            // if no HTML is given, or teh HTML equals the text, then there is no need to store HTML
            if ((null == inHTML) || (inHTML == inText))
            {
                TranslatedHtmlText = string.Empty;
            }
            else
            {
                TranslatedHtmlText = inHTML;
            }
        }
        /// <summary>
        /// In some cases we want to set the text as the translated text in the survey, e.g.
        /// scales, flat question topics etc.
        /// </summary>
        /// <param name="inText"></param>
        /// <param name="inHTML"></param>
        public void SetTextNoTrans(string inText, string inHTML)
        {
            // The old values are kept so that, after the update, only the subtypes that actually
            // changed are marked as outdated translations.
            string before = mText;
            string beforeHTML = mTextHTML;

            mText = inText;

            if ((null == inHTML) || (inHTML == inText))
            {
                TextHTML = string.Empty;
            }
            else
            {
                TextHTML = inHTML;
            }

            // Uses the scale's survey for a scale answer that has a scale, otherwise the
            // question's survey. With neither owner, the text is still stored but no translation
            // is marked outdated.
            var srv = (mIsScale && (mScale != null)) ? mScale.Survey : (mQuestion != null) ? mQuestion.Survey : null;
            if (srv != null)
            {
                // Gives the key that translations are filed under. For example, an answer of a
                // question with ScaleID 7 uses 7 and the Scale type; a question with ScaleID 0 and
                // ID 42 gives 42 and the Answers type.
                var scaleId = (mIsScale && (mScale != null)) ? mScale.ScaleID : (mQuestion.ScaleID > 0) ? mQuestion.ScaleID : mQuestion.ID;
                var textItemType = (mIsScale || mQuestion.ScaleID > 0)
                    ? eSurveyTextItemType.Scale
                    : eSurveyTextItemType.Answers;
                // Each subtype is flagged on its own: a text change marks plain-text translations
                // and an HTML change marks HTML ones. Setting the same text and HTML again marks
                // nothing.
                if (mText != before)
                    srv.SetTranslatedTextOutDated(mID, scaleId, textItemType, eSurveyTextSubType.PlainText);
                if (mTextHTML != beforeHTML)
                    srv.SetTranslatedTextOutDated(mID, scaleId, textItemType, eSurveyTextSubType.HTML);
            }
        }

        public bool EffectiveShowLabel
        {
            get { return this.EffectiveShowAnswerLabel; }
        }
        public bool EffectiveShowAnswerLabel
        {
            // The label shows when the final text, after translation and any programmatic
            // override, is not blank once trimmed, or when an image is set. For example, text "  "
            // with no image gives false.
            get { return !string.IsNullOrEmpty(this._FinalText.Trim()) || !string.IsNullOrEmpty(this.ImageId); }
        }

        #endregion TranslationHelpers

        #region properties

        [CodeGen()]
        public Question Question
        {
            get { return mQuestion; }
            // mQuestion is assigned first because the QuestionID setter runs UpdateDefaultables,
            // which reads mQuestion. A null value throws at mQuestion.ID after the field has
            // already been replaced.
            set
            {
                mQuestion = value;

                mIsScale = false;
                QuestionID = mQuestion.ID;
                QuestionIdx = mQuestion.mIdx;
                SurveyID = mQuestion.SurveyID;
            }
        }
        // RO VERSION
        public IQuestionRO QuestionRO
        {
            get { return mQuestion; }
        }

        [CodeGen()]
        public SurveyScale Scale
        {
            get { return mScale; }
            set
            {
                // mIsScale is set before QuestionID is assigned, so the UpdateDefaultables run
                // that the QuestionID setter starts takes the survey from the scale. The scale ID
                // is kept in the QuestionID slot.
                mScale = value;
                mIsScale = true;

                QuestionID = mScale.ScaleID;
                SurveyID = mScale.SurveyID;
            }
        }

        [CodeGenDefaultValue("")]
        public string ExtraText1 { get { return mExtraText1; } set { mExtraText1 = value; } }

        [CodeGenDefaultValue(false)]
        public bool ExtraBool1 { get { return mExtraBool1; } set { mExtraBool1 = value; } }

        [CodeGenDefaultValue(0)]
        public int ExtraInt1 { get { return mExtraInt1; } set { mExtraInt1 = value; } }

        /// <summary>
        /// A plain field write. Unlike SetTextNoTrans, it marks no translation as outdated and runs
        /// no default rebuild.
        /// </summary>
        public string Text
        {
            get
            {
                return mText;
            }
            set
            {
                mText = value;
            }
        }

        public string ToStringWithIdx()
        {
            // The short ID is shown only when it is not the default one. For example, index 2 and
            // text "Yes" give "(3) Yes", or "(3) <X> Yes" when the short ID is X.
            if (IsDefaultShortID)
            {
                return String.Format("({0}) {1}", mIndex + 1, mText);
            }
            else
            {
                return String.Format("({0}) <{2}> {1}", mIndex + 1, mText, ShortID);
            }
        }

        [CodeGen()]
        public string ProgramatticText 
        {
            // Both reads and writes go through ExecutionProviderWritable, which allocates the
            // provider on first use. With no question and no scale that provider stays null.
            get { return ExecutionProviderWritable.ProgramatticText; }
            set { ExecutionProviderWritable.ProgramatticText = value; } 
        }

        /// <summary>
        /// Don't ever directlly set the field - use the HTML based ExecutionProvider.ProgramatticText property!
        /// Else the current text will become dirty, i.e. comparing it either with the text or translated one will
        /// show that there is a change, and thus there will be no translated references for this one. The only
        /// option is then to reevaluate it through the script or live preview, which might not be automated.
        /// </summary>
        [CodeGenDefaultValue("")]
        [CodeGen(false, NotOnPlatform = eCodeGenPlatform.PocketPC)]
        public string HTMLText { get { return mTextHTML; } set { mTextHTML = value; } }

        [CodeGenDefaultValue("")]
        public string Comment
        {
            get
            {
                return mComment;
            }
            set
            {
                mComment = value;
            }
        }

        [CodeGenDefaultValue(DecVal = "0")]
        public decimal Score
        {
            get
            {
                return mScore;
            }
            set
            {
                mScore = value;
            }
        }

        [CodeGenDefaultValue(false)]
        public bool IsScale
        {
            get
            {
                return mIsScale;
            }
            set
            {
                mIsScale = value;
            }
        }

        [CodeGen()]
        public string ReviewText
        {
            get
            {
                // Falls back to Text while no override is stored. The setter stores an override
                // only when it differs from Text, so setting the text itself clears it. For
                // example, with Text "Yes", setting "Y" stores "Y"; setting "Yes" again stores
                // empty.
                string ret = mText;
                if (mReviewText != string.Empty)
                {
                    ret = mReviewText;
                }

                return ret;
            }
            set
            {
                if (mText != value)
                {
                    mReviewText = value;
                }
                else
                {
                    mReviewText = string.Empty;
                }
            }
        }

        [CodeGen()]
        public string ReportText
        {
            get
            {
                // Same fallback rule as ReviewText: the stored override is used when it is
                // non-empty, otherwise Text.
                string ret = mText;
                if (mReportText != string.Empty)
                {
                    ret = mReportText;
                }

                return ret;
            }
            set
            {
                if (mText != value)
                {
                    mReportText = value;
                }
                else
                {
                    mReportText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Raw stored override, empty when none is set. Unlike ReviewText, it does not fall back to
        /// Text.
        /// </summary>
        [CodeGen()]
        public string _ReviewText
        {
            get { return mReviewText; }
            set { mReviewText = value; }
        }
        [CodeGen()]
        public string _ReportText
        {
            get { return mReportText; }
            set { mReportText = value; }
        }

        [CodeGen()]
        public int ReportIndex
        {
            get
            {
                return mReportIndex;
            }
            set
            {
                mReportIndex = value;
            }
        }

        [CodeGen()]
        public string PerfText
        {
            get
            {
                // Falls back through a chain: PerfText override, then ReportText override, then
                // Text. For example, Text "Yes" with report override "Y" and no perf override
                // gives "Y".
                string ret = ReportText;
                if (mPerfText != string.Empty)
                {
                    ret = mPerfText;
                }

                return ret;
            }
            set
            {
                // Compared against the effective ReportText, not against Text. Setting PerfText to
                // the current report text therefore clears the perf override.
                if (ReportText != value)
                {
                    mPerfText = value;
                }
                else
                {
                    mPerfText = string.Empty;
                }
            }
        }

        [CodeGen()]
        public string _PerfText
        {
            get { return mPerfText; }
            set { mPerfText = value; }
        }

        /// <summary>
        /// A plain write that leaves IsDefaultShortID unchanged. A value written here while the
        /// flag is still default is replaced on the next UpdateDefaultables pass; SetShortID sets
        /// the flag as well.
        /// </summary>
        public string ShortID
        {
            get { return mShortID; }
            set
            {
                mShortID = value;
            }
        }

        [CodeGenDefaultValue(false)]
        public bool Deleted
        {
            get
            {
                // Any nonzero stored value reads as true. The setter stores 0 or 1.
                return Convert.ToBoolean(mDeleted);
            }
            set
            {
                mDeleted = Convert.ToInt16(value);
            }
        }

        private bool AnswerAndTopicShortIDUseCoding
        {
            get
            {
                // With no owning survey this reads true, so short IDs built without an owner take
                // the coding-based form passed to CreateDefaultShortID.
                var parentSrv = (mQuestion != null) ? mQuestion.Survey
                    : ((mScale != null) ? mScale.Survey
                        : null);
                if (null == parentSrv) return true;
                return parentSrv.AnswerAndTopicShortIDUseCoding;
            }
        }

        [CodeGenDefaultValue(-1)]
        public int ID
        {
            get { return mID; }
            set
            {
                // Changing the ID rebuilds the short ID and variable name if they are still
                // default, because both depend on it.
                mID = value;
                UpdateDefaultables(eDefaultables.ShortID | eDefaultables.VariableName);
            }
        }
        [CodeGen()]
        public Guid SurveyID
        {
            get { return mSurveyID; }
            set { mSurveyID = value; }
        }
        [CodeGen()]
        public int QuestionID
        {
            get { return mQuestionID; }
            set
            {
                // Changing the question ID can change the short ID and both generated variable
                // names, so all three are requested.
                mQuestionID = value;
                UpdateDefaultables(eDefaultables.ShortID | eDefaultables.VariableName | eDefaultables.OtherSpecVarName);
            }
        }
        [CodeGen()]
        public int QuestionIdx
        {
            get { return mQuestionIdx; }
            set
            {
                // Only the variable names depend on the question position, so the short ID is not
                // requested here.
                mQuestionIdx = value;
                UpdateDefaultables(eDefaultables.VariableName | eDefaultables.OtherSpecVarName);
            }
        }

        internal void ResetVariableName()
        {
            // Only names still flagged as default are replaced. inReset is left false, so
            // SetVariableName does not start a second UpdateDefaultables pass.
            if (IsDefaultVariableName)
                SetVariableName(DefaultVariableName, true);
            if (IsDefaultOtherSpecVarName)
                SetOtherSpecVarName(DefaultOtherSpecVarName, true);
        }

        public string DefaultVariableName
        {
            get
            {
                // Uses the scale's survey for a scale answer with a scale; in every other case it
                // reads mQuestion.Survey, so an answer with no question and no scale throws here.
                Survey parent = (mIsScale && (null != mScale)
                        ? mScale.Survey
                        : mQuestion.Survey);
                return Survey.CreateDefaultVariableName(
                    parent.AnswerVarPrefix,
                    parent.AnswerVarSuffix,
                    mQuestion,
                    mQuestionIdx,
                    mIndex,
                    null,
                    null,
                    null,
                    mID,
                    mCoding);
            }
        }

        public string DefaultOtherSpecVarName
        {
            get
            {
                Survey parent = (mIsScale && (null != mScale)
                        ? mScale.Survey
                        : mQuestion.Survey);
                // When the survey applies its variable format to other-specify names, the same
                // builder as DefaultVariableName is used with the other-specify prefix and suffix.
                // Otherwise the fixed kOtherSpecVarNameFormat is used.
                if (!parent.ApplyFormatToOtherSpecifyVariable)
                {
                    return Survey.CreateDefaultOtherSpecVarName(
                        kOtherSpecVarNameFormat,
                        mQuestionIdx,
                        mIndex,
                        parent.AnswerOtherSpecVarPrefix,
                        parent.AnswerOtherSpecVarSuffix);
                }
                else
                {
                    return Survey.CreateDefaultVariableName(
                        parent.AnswerOtherSpecVarPrefix,
                        parent.AnswerOtherSpecVarSuffix,
                        mQuestion,
                        mQuestionIdx,
                        mIndex,
                        null,
                        null,
                        null,
                        mID,
                        mCoding);
                }
                    
            }
        }

        public string DefaultShortID
        {
            get
            {
                // Computed on each read from the current question ID, ID and coding. It is not
                // stored, so it can differ from ShortID once ShortID has been set to a non-default
                // value.
                return Survey.CreateDefaultShortID(
                        AnswerAndTopicShortIDUseCoding,
                        kShortIdHeader,
                        mQuestionID,
                        mID,
                        mCoding);
            }
        }
        public decimal DefaultCoding
        {
            get
            {
                // Depends only on the index; Survey.CreateDefaultCoding does the mapping.
                return Survey.CreateDefaultCoding(mIndex);
            }
        }

        private bool LockAnswerAutomaticCoding
        {
            get
            {
                // The scale's setting applies to scale answers, the question's to the rest. Both
                // this and AllowCodingToBeSetAsMinusOne need an owner.
                if (mIsScale && (null != mScale)) return mScale.EffectiveLockAnswerAutomaticCoding;
                return mQuestion.EffectiveLockAnswerAutomaticCoding();
            }
        }

        private bool AllowCodingToBeSetAsMinusOne
        {
            get
            {
                if (mIsScale && (null != mScale)) return mScale.EffectiveAllowCodingToBeSetAsMinusOne;
                return mQuestion.EffectiveAllowCodingToBeSetAsMinusOne();
            }
        }
        
        /// <summary>
        /// A new index requests a coding rebuild; if the coding is rebuilt, UpdateDefaultables also
        /// adds the short ID and variable name to the rebuild.
        /// </summary>
        public int Index
        {
            get { return mIndex; }
            set
            {
                mIndex = value;
                UpdateDefaultables(eDefaultables.Coding | eDefaultables.VariableName | eDefaultables.OtherSpecVarName);
            }
        }
        public void ClearDefaultVarAndCoding()
        {
            // Clears only values still flagged as default, so the next UpdateDefaultables pass,
            // which treats null as "missing", builds them again. A locked or non-default coding is
            // kept as it is.
            if (IsDefaultVariableName)
                mVariableName = null;
            
            if (IsDefaultOtherSpecVarName)
                mOtherSpecVarName = null;
            
            if ((!LockAnswerAutomaticCoding)
                && (IsDefaultCoding))
                mCoding = -1;
        }
        /// <summary>
        /// A plain write that leaves IsDefaultVariableName unchanged; SetVariableName sets both.
        /// </summary>
        public string VariableName
        {
            get { return mVariableName; }
            set
            {
                mVariableName = value;
            }
        }
        public string CodingAsText
        {
            get
            {
                string ret = string.Empty;

                // The two sentinel codings are shown by label instead of their number; every other
                // coding is shown with decimal.ToString().
                if (Coding == sCodingEmptyValue)
                {
                    ret = "<Empty>";
                }
                else if (Coding == sCodingAnswerTextValue)
                {
                    ret = "<Answer's Text>";
                }
                else
                {
                    ret = Coding.ToString();
                }

                return ret;
            }
        }

        [CodeGenDefaultValue(DecVal = "-1")]
        public decimal Coding
        {
            get { return mCoding; }
            set { mCoding = value; }
        }

        [CodeGenDefaultValue(DecVal = "1")]
        public decimal CodingChecked
        {
            get { return mCodingChecked; }
            set { mCodingChecked = value; }
        }

        [CodeGenDefaultValue(DecVal = "0")]
        public decimal CodingUnChecked
        {
            get { return mCodingUnChecked; }
            set { mCodingUnChecked = value; }
        }

        public bool IsSameStructure(Answer inAnswer)
        {
            // Only the index is compared, so two answers at the same position count as the same
            // structure whatever their text or coding.
            return ((mIndex == inAnswer.mIndex)
                    );
        }

        [CodeGen()]
        public int JumpInfo
        {
            get
            {
                return mJumpInfo;
            }
            set
            {
                mJumpInfo = value;
            }
        }

        [CodeGenDefaultValue("")]
        public string TextHTML
        {
            get
            {
                return mTextHTML;
            }
            set
            {
                mTextHTML = value;
            }
        }

        [CodeGen()]
        public string OtherSpecVarName
        {
            get { return mOtherSpecVarName; }
            set { mOtherSpecVarName = value; }
        }

        [CodeGen()]
        public int ReportColor
        {
            get
            {
                return mReportColor;
            }
            set
            {
                mReportColor = value;
            }
        }

        [CodeGenDefaultValue(-1)]
        public int DisplayColor
        {
            get
            {
                return mDisplayColor;
            }
            set
            {
                mDisplayColor = value;
            }
        }

        [CodeGen()]
        public bool IsActive
        {
            get
            {
                return mIsActive;
            }
        }

        [CodeGen()]
        public int OriginalScaleID
        {
            get
            {
                return mOriginalScaleID;
            }
            set
            {
                mOriginalScaleID = value;
            }
        }

        [CodeGenDefaultValue("")]
        public string ImageId { get { return mImageId; } set { mImageId = value; } }

        public int ImageTextProps { get { return mImageTextProps; } set { mImageTextProps = value; } }

        [CodeGen()]
        public int ImageAlign
        {
            get
            {
                // Reads only the image-alignment part of ImageTextProps. The setter writes back
                // the whole packed value with that part replaced.
                return Utils.GetImageAlign(ImageTextProps);
            }
            set
            {
                ImageTextProps = Utils.SetImageAlign(ImageTextProps, value);
            }
        }
        [CodeGen()]
        public int TextAlign
        {
            get { return Utils.GetTextAlign(ImageTextProps); }
            set { ImageTextProps = Utils.SetTextAlign(ImageTextProps, value); }
        }
        [CodeGen()]
        public int TextImageRelation
        {
            get { return Utils.GetTextImageRelation(ImageTextProps); }
            set { ImageTextProps = Utils.SetTextImageRelation(ImageTextProps, value); }
        }
        [CodeGen()]
        public bool AnswerImageInheritProps
        {
            get { return Utils.GetAnswerImageInheritProps(ImageTextProps); }
            set { ImageTextProps = Utils.SetAnswerImageInheritProps(ImageTextProps, value); }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Deep copy of the object (doesn't clone question and scale)
        /// </summary>
        public Answer Clone()
        {
            // Makes a new copy that keeps this answer's ID and takes the full path that copies
            // variable names.
            return Clone(null, true, false);
        }

        /// <summary>
        /// Deep copy of the object (doesn't clone question and scale)
        /// </summary>
        public Answer Clone(Answer myCopy, bool inKeepOrigID, bool inFast, bool inSetTranslatedAsText = false)
        {
			// Without a target, a new answer is created under the same owner. inFast is passed
			// through, so during the owner setup that fast copy skips UpdateDefaultables.
			if (myCopy == null)
			{
				if (mQuestion != null)
					myCopy = new Answer(mQuestion, inFast);
				else if (mScale != null)
					myCopy = new Answer(mScale, inFast);
				else
                    myCopy = new Answer(inFast);
			}
            // remember variables that get destroyed every clone
            int saveID = myCopy.ID;
            // The target's own ID, question ID, question position and survey are saved before the
            // field copy so they can be put back after it.
            int saveQID = myCopy.QuestionID;
            int saveQIdx = myCopy.QuestionIdx;
            Guid saveSID = myCopy.SurveyID;

            // do an immediate copy
            CopyFields(myCopy);

            // now fix the variables that need fixing
            if (!inKeepOrigID) myCopy.ID = saveID;
            // The saved owner values are put back through the setters. For a non-fast target this
            // runs UpdateDefaultables, which may rebuild default names from the copied index and
            // coding.
            myCopy.QuestionID = saveQID;
            myCopy.QuestionIdx = saveQIdx;
            myCopy.SurveyID = saveSID;

            // From here on the copy behaves like any other answer, and later setter calls rebuild
            // its defaults.
            myCopy.mFastCloning = false;

            // On the full path, each name is copied with its default flag only when the survey
            // reports it unique for this answer under the saved question ID. Otherwise the copy
            // keeps the name it has after the steps above.
            if (!inFast)
            {
                if ((myCopy.Question != null) && (myCopy.Question.Survey != null))
                {
                    if (myCopy.Question.Survey.IsUniqueVarName(myCopy, mVariableName, saveQID))
                    {
                        myCopy.SetVariableName(mVariableName, IsDefaultVariableName);
                    }
                    if (myCopy.Question.Survey.IsUniqueVarName(myCopy, mOtherSpecVarName, saveQID))
                    {
                        myCopy.SetOtherSpecVarName(mOtherSpecVarName, IsDefaultOtherSpecVarName);
                    }
                }
                else
                {
                    // With no survey to check uniqueness against, both names are copied as they
                    // are.
                    myCopy.SetVariableName(mVariableName, IsDefaultVariableName);
                    myCopy.SetOtherSpecVarName(mOtherSpecVarName, IsDefaultOtherSpecVarName);
                }
            }

            // The copy's stored text becomes this answer's final HTML-or-plain text in the current
            // translation, including any programmatic override. This bypasses the translation
            // store.
            if(inSetTranslatedAsText)
                myCopy.mText = _FinalHtmlText;

            return myCopy;
        }

        public override string ToString()
        {
            return mText;
        }

        public bool IsSpecialCoding()
        {
            // True for either sentinel coding defined below. Ordinary codings, including -1, are
            // not special.
            return ((Coding == sCodingAnswerTextValue) ||
                        (Coding == sCodingEmptyValue));
        }

        #endregion methods

        #region field access

        /// <summary>
        /// Sentinel codings compared by value in CodingAsText and IsSpecialCoding, which label them
        /// "&lt;Empty&gt;" and "&lt;Answer's Text&gt;".
        /// </summary>
        public static decimal sCodingEmptyValue = Decimal.Parse("100000000000000000");
        public static decimal sCodingAnswerTextValue = Decimal.Parse("99999999999999998");

        /// <summary>
        /// Column types by index. This array, sNames and both switch statements below must list the
        /// same 43 columns in the same order, because the column index is the only link between
        /// them.
        /// </summary>
        private static Type[] sTypes = new Type[]{
            typeof(int),      // AnswerID
            typeof(int),      // QuestionID
            typeof(int),      // Index
            typeof(string),   // Text
            typeof(string),   // ShortID
            typeof(int),      // QuestionIdx
            typeof(string),   // VariableName
            typeof(decimal),  // Coding
            typeof(Guid),     // SurveyID
            typeof(int),      // Deleted
            typeof(int),      // JumpInfo
            typeof(string),   // ExtraText1
            typeof(bool),     // ExtraBool1
            typeof(int),      // ExtraInt1
            typeof(decimal),  // CodingUnChecked
            typeof(decimal),  // CodingChecked
            typeof(string),   // TextHTML
            typeof(int),      // AnswerFlags
            typeof(string),   // OtherSpecVarName
            typeof(string),   // Comment
            typeof(int),   // Weight
            typeof(decimal),   // Score
            typeof(bool),   // bool        IsScale
            typeof(string),   // ReportText
            typeof(string),   // ReviewText
            typeof(int),   // ReportIndex
            typeof(string),   // PerfText
            typeof(int),   // ReportColor
            typeof(int),   // DisplayColor
            typeof(bool),   // IsActive
            typeof(int),   // OriginalScaleID
            typeof(int),   // PreservedScaleID
            typeof(int),   // ImageTextProps
            typeof(string),   // ImageId
            typeof(string),   // ULValue
            typeof(int),   // ULValueInt
            typeof(decimal),   // ULValueDec
            typeof(int),   // RandomGroup
            typeof(int),   // ReportFlags
            typeof(string),   // DimensionsUUID
            typeof(string),   // PropertiesAsString
            typeof(int),   // ParentAnswerID
            typeof(long),   //  AnswerFlags2
        };

        /// <summary>
        /// Stored column names; the same index gives the type in sTypes. GetNumOfCols takes its
        /// count from this array.
        /// </summary>
        private static string[] sNames = new string[]{
            "AnswerID",      // AnswerID
            "QuestionID",      // QuestionID
            "Idx",      // Index
            "Text",      // Text
            "ShortID",      // ShortID
            "QuestionIdx",      // QuestionIdx
            "VariableName",      // VariableName
            "Coding",      // Coding
            "SurveyID",      // SurveyID
            "Deleted",      // Deleted
            "JumpInfo",      // JumpInfo
            "ExtraText1",      // ExtraText1
            "ExtraBool1",      // ExtraBool1
            "ExtraInt1",      // ExtraInt1
            "CodingUnChecked",      // CodingUnChecked
            "CodingChecked",      // CodingChecked
            "TextHTML",      // TextHTML
            "Flags",      // AnswerFlags
            "OtherSpecVarName",      // OtherSpecVarName
            "Comment",      // Comment
            "Weight",      // Weight
            "Score",      // Score
            "IsScale",      // IsScale
            "ReportText",      // ReportText
            "ReviewText",      // ReviewText
            "ReportIndex",      // ReportIndex
            "PerfText",      // PerfText
            "ReportColor",      // ReportColor
            "DisplayColor",      // DisplayColor
            "IsActive",      // IsActive
            "OriginalScaleID",      // OriginalScaleID
            "PreservedScaleID",      // PreservedScaleID
            "ImageTextProps",      // ImageTextProps
            "ImageId",      // ImageId
            "ULValue",      // ULValue
            "ULValueInt",      // ULValueInt
            "ULValueDec",      // ULValueDec
            "RandomGroup",      // RandomGroup
            "ReportFlags",      // ReportFlags
            "DimensionsUUID",      // DimensionsUUID
            "PropertiesAsString",      // PropertiesAsString
            "ParentAnswerID",      // ParentAnswerID
            "AnswerFlags2",      // AnswerFlags2
        };

        /// <summary>
        /// Returns the stored fields, mostly raw. The text-override columns give the stored
        /// overrides, not the fallback text. An index outside 0 to 42 returns null.
        /// </summary>
        internal override Object GetColumnData(int inIdx)
        {
            object o = null;

            switch (inIdx)
            {
                case 0: o = ID; break;
                case 1: o = QuestionID; break;
                case 2: o = Index; break;
                case 3: o = Text; break;
                case 4: o = ShortID; break;
                case 5: o = QuestionIdx; break;
                case 6: o = VariableName; break;
                case 7: o = Coding; break;
                case 8: o = SurveyID; break;
                case 9: o = mDeleted; break;
                case 10: o = JumpInfo; break;
                case 11: o = ExtraText1; break;
                case 12: o = ExtraBool1; break;
                case 13: o = ExtraInt1; break;
                case 14: o = CodingUnChecked; break;
                case 15: o = CodingChecked; break;
                case 16: o = TextHTML; break;
                case 17: o = AnswerFlags; break;
                case 18: o = OtherSpecVarName; break;
                case 19: o = Comment; break;
                case 20: o = mWeight; break;
                case 21: o = mScore; break;
                case 22: o = mIsScale; break;
                case 23: o = mReportText; break;
                case 24: o = mReviewText; break;
                case 25: o = mReportIndex; break;
                case 26: o = mPerfText; break;
                case 27: o = ReportColor; break;
                case 28: o = DisplayColor; break;
                case 29: o = mIsActive; break;
                case 30: o = mOriginalScaleID; break;
                case 31: o = mPreservedScaleID; break;
                case 32: o = mImageTextProps; break;
                // An empty or null image ID is written as DBNull instead of an empty string.
                case 33: o = !string.IsNullOrEmpty(mImageId) ? mImageId as object : System.DBNull.Value; break;
                case 34: o = mULValue; break;
                case 35: o = mULValueInt; break;
                case 36: o = mULValueDec; break;
                case 37: o = mRandomGroup; break;
                case 38: o = mReportFlags; break;
                case 39: o = mDimensionsUUID; break;
                case 40: o = PropertiesAsString; break;
                case 41: o = mParentAnswerID; break;
                case 42: o = mAnswerFlags2; break;

            }

            return o;
        }

        /// <summary>
        /// Assigns mostly to fields directly, so loading a row does not start UpdateDefaultables. A
        /// value of the wrong type is ignored and the call still returns true; only an unknown
        /// index returns false.
        /// </summary>
        internal override bool SetColumnData(int inIdx, Object inData)
        {
            bool bRet = true;

            try
            {
                switch (inIdx)
                {
                    case 0: if (inData is int) mID = ((int)inData); break;
                    case 1: if (inData is int) mQuestionID = ((int)inData); break;
                    case 2: if (inData is int) mIndex = ((int)inData); break;
                    case 3: if (inData is string) mText = ((string)inData); break;
                    case 4: if (inData is string) mShortID = ((string)inData); break;
                    case 5: if (inData is int) mQuestionIdx = ((int)inData); break;
                    case 6: if (inData is string) mVariableName = ((string)inData); break;
                    case 7: if (inData is decimal) mCoding = ((decimal)inData); break;
                    case 8: if (inData is Guid) SurveyID = (Guid)inData; break;
                    case 9: if (inData is int) mDeleted = ((int)inData); break;
                    case 10: if (inData is int) this.JumpInfo = ((int)inData); break;
                    case 11: if (inData is string) this.ExtraText1 = ((string)inData); break;
                    case 12: if (inData is bool) this.ExtraBool1 = ((bool)inData); break;
                    case 13: if (inData is int) this.ExtraInt1 = ((int)inData); break;
                    case 14: if (inData is decimal) this.CodingUnChecked = ((decimal)inData); break;
                    case 15: if (inData is decimal) this.CodingChecked = ((decimal)inData); break;
                    case 16: if (inData is string) mTextHTML = ((string)inData); break;
                    // Accepts any convertible value rather than checking its type. A value that
                    // cannot be converted to uint, such as a negative number, throws and is caught
                    // below, leaving the flags unchanged.
                    case 17: AnswerFlags = Convert.ToUInt32(inData); break;
                    case 18: if (inData is string) mOtherSpecVarName = ((string)inData); break;
                    case 19: if (inData is string) this.Comment = ((string)inData); break;
                    case 20: if (inData is int) mWeight = ((int)inData); break;
                    case 21: if (inData is decimal) mScore = ((decimal)inData); break;
                    case 22: if (inData is bool) mIsScale = ((bool)inData); break;
                    case 23: if (inData is string) mReportText = ((string)inData); break;
                    case 24: if (inData is string) mReviewText = ((string)inData); break;
                    case 25: if (inData is int) mReportIndex = ((int)inData); break;
                    case 26: if (inData is string) mPerfText = ((string)inData); break;
                    case 27: if (inData is int) this.ReportColor = ((int)inData); break;
                    case 28: if (inData is int) this.DisplayColor = ((int)inData); break;
                    case 29: if (inData is bool) mIsActive = ((bool)inData); break;
                    case 30: if (inData is int) mOriginalScaleID = ((int)inData); break;
                    case 31: if (inData is int) mPreservedScaleID = ((int)inData); break;
                    case 32: if (inData is int) mImageTextProps = ((int)inData); break;
                    case 33: if (inData is string) mImageId = ((string)inData); break;
                    case 34: if (inData is string) mULValue = ((string)inData); break;
                    // Accepts both int and uint data; a uint above int.MaxValue fails in
                    // Convert.ToInt32 and is caught below.
                    case 35: if (inData is int || inData is UInt32) mULValueInt = Convert.ToInt32(inData); break;
                    case 36: if (inData is decimal) mULValueDec = ((decimal)inData); break;
                    case 37: if (inData is int || inData is UInt32) mRandomGroup = Convert.ToInt32(inData); break;
                    case 38: if (inData is int || inData is UInt32) mReportFlags = Convert.ToUInt32(inData); break;
                    case 39: if (inData is string) mDimensionsUUID = inData as string; break;
                    case 40: if (inData is string) PropertiesAsString = inData as string; break;
                    case 41: if (inData is int) mParentAnswerID = ((int)inData); break;
                    case 42: if (inData is long || inData is UInt64)
                        {
                            var longValue = Convert.ToInt64(inData);
                            // A stored -1 is read as zero, which leaves every inverted flag in
                            // this word on. Any other long or ulong value is stored as it is.
                            if (longValue == -1L)
                                mAnswerFlags2 = 0;
                            else
                                mAnswerFlags2 = Convert.ToInt64(inData); 
                        }
                        break;
                    default: bRet = false; break;

                }
            }
            catch (Exception e)
            {
                // Any conversion exception is swallowed here; bRet stays true and the field keeps
                // its previous value.
                e.ToString();
            }

            return bRet;
        }

        internal override int GetNumOfCols()
        {
            return sNames.Length;
        }

        internal override string GetColumnName(int inIdx)
        {
            // An index outside the arrays throws IndexOutOfRangeException, unlike GetColumnData,
            // which returns null.
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        #endregion field access

        #region ITranslatable

        /// <summary>
        /// Translation aware
        /// </summary>
        [CodeGen()]
        public string _FinalText
        {
            get
            {
                // Starts from the current translation. A non-empty programmatic text replaces it.
                // ExecutionProvider returns this answer when no provider exists, and reading
                // ProgramatticText through it allocates one.
                string val = this.TranslatedText;
                string progratticOverride = this.ExecutionProvider.ProgramatticText;
                if (!string.IsNullOrEmpty(progratticOverride))
                {
                    val = progratticOverride;
                }                
                return val;
            }
        }
        [CodeGen()]
        public string _FinalHtmlText
        {
            get
            {
                // Prefers translated HTML, falls back to translated plain text, then lets a
                // non-empty programmatic text win over both.
                string val = !string.IsNullOrEmpty(this.TranslatedHtmlText) ? this.TranslatedHtmlText : this.TranslatedText;
                string progratticOverride = this.ExecutionProvider.ProgramatticText;
                if (!string.IsNullOrEmpty(progratticOverride))
                {
                    val = progratticOverride;
                }                
                return val;
            }
        }

        [CodeGen()]
        public new string TranslatedText
        {
            get
            {
                // The lookup goes to the survey of the scale or of the question, according to
                // IsScale, so the matching owner must be set.
                string ret = mText;
                if (IsScale)
                {
                    ret = mScale.Survey.GetTranslatedText(this, eSurveyTextSubType.PlainText);
                }
                else
                {
                    ret = mQuestion.Survey.GetTranslatedText(this, eSurveyTextSubType.PlainText);
                }
                return ret;
            }
            set
            {
                if (IsScale)
                {
                    mScale.Survey.SetTranslatedText(this, value, eSurveyTextSubType.PlainText);
                }
                else
                {
                    mQuestion.Survey.SetTranslatedText(this, value, eSurveyTextSubType.PlainText);
                }
            }
        }
        [CodeGen()]
        public new string TranslatedHtmlText
        {
            get
            {
                string ret = HTMLText;
                if (IsScale)
                {
                    ret = mScale.Survey.GetTranslatedText(this, eSurveyTextSubType.HTML);
                }
                else
                {
                    ret = mQuestion.Survey.GetTranslatedText(this, eSurveyTextSubType.HTML);
                }
                return ret;
            }
            set
            {
                if (IsScale)
                {
                    mScale.Survey.SetTranslatedText(this, value, eSurveyTextSubType.HTML);
                }
                else
                {
                    mQuestion.Survey.SetTranslatedText(this, value, eSurveyTextSubType.HTML);
                }
            }
        }
        [CodeGen()]
        public new string TranslatedReportText
        {
            get
            {
                string ret = HTMLText;
                if (IsScale)
                {
                    ret = mScale.Survey.GetTranslatedText(this, eSurveyTextSubType.Report);
                }
                else
                {
                    ret = mQuestion.Survey.GetTranslatedText(this, eSurveyTextSubType.Report);
                }
                return ret;
            }
            set
            {
                if (IsScale)
                {
                    mScale.Survey.SetTranslatedText(this, value, eSurveyTextSubType.Report);
                }
                else
                {
                    mQuestion.Survey.SetTranslatedText(this, value, eSurveyTextSubType.Report);
                }
            }
        }
        /// <summary>
        /// Copies every stored translation of this answer to the destination survey under the new
        /// IDs and item type. The owning survey, chosen by IsScale, does the copying and gives the
        /// result.
        /// </summary>
        public bool CloneAllTranslations(Survey inDestinationSurvey, int inNewAnswerID, int inNewQuestionID, eSurveyTextItemType inNewType)
        {
            bool bReturn = false;
            if (IsScale)
            {
                bReturn = mScale.Survey.CloneAllTranslation(inDestinationSurvey, this, inNewAnswerID, inNewQuestionID, inNewType);
            }
            else
            {
                bReturn = mQuestion.Survey.CloneAllTranslation(inDestinationSurvey, this, inNewAnswerID, inNewQuestionID, inNewType);
            }
            return bReturn;
        }

        #endregion //ITranslatable

        #region Dimensions

        public bool EffectiveHidden()
        {
            // Reads only the Hidden flag; template or extend-screen hiding flags are not taken
            // into account here.
            return Hidden;
        }
        
        #endregion // Dimensions

        [CodeGenDefaultValue("")]
        public string ULValue { get { return mULValue; } set { mULValue = value; } }
        [CodeGen()]
        public string DimensionsOtherSpecVar
        {
            get
            {
                // Falls back to DimensionsName, which is the short ID, while ExtraText1 is empty.
                // Setting an empty value therefore brings back the fallback.
                if (string.IsNullOrEmpty(ExtraText1))
                    return DimensionsName;
                else
                    return ExtraText1;
            }
            set
            {
                ExtraText1 = value;
            }
        }
        [CodeGen()]
        public string DimensionsName
        {
            get
            {
                return mShortID;
            }
            set
            {
                // Marks the short ID non-default, so UpdateDefaultables no longer replaces a name
                // set here.
                SetShortID(value, false);
            }
        }
        [CodeGenDefaultValue(0)]
        public int ULValueInt { get { return mULValueInt; } set { mULValueInt = value; } }

        [CodeGenDefaultValue(DecVal = "0")]
        public decimal ULValueDec { get { return mULValueDec; } set { mULValueDec = value; } }

        [CodeGenDefaultValue(-1)]
        public int RandomGroup { get { return mRandomGroup; } set { mRandomGroup = value; } }

        [CodeGen()]
        public uint ReportFlags { get { return mReportFlags; } set { mReportFlags = value; } }

        [CodeGenDefaultValue(0u)]
        public uint AnswerFlags { get { return mAnswerFlags; } set { mAnswerFlags = value; } }

        [CodeGenDefaultValue(0L)]
        public long AnswerFlags2 { get { return mAnswerFlags2; } set { mAnswerFlags2 = value; } }

        /// <summary>
        /// Clear out the unwanted bits from the Answer.
        /// </summary>
        [CodeGen()]
        public eAnswerFlagsForExport FlagsForExport
        {
            // Combines both flag words into one long, with the low 32 bits of AnswerFlags2 shifted
            // up by 31, and keeps only the bits in the mask constant.
            get { return (eAnswerFlagsForExport)(1099646205989L & ((long)AnswerFlags | ((long)(int)AnswerFlags2 << 31))); }
        }
        [CodeGenDefaultValue(-1)]
        public int ParentAnswerID { get { return mParentAnswerID; } set { mParentAnswerID = value; } }

        [CodeGen()]
        public bool IsOtherSpecify
        {
            // Each bool property from here on maps to one bit in mAnswerFlags, or in mAnswerFlags2
            // for the later group; setting it changes only that bit.
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.IsOtherSpecify); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.IsOtherSpecify, value); }
        }
        [CodeGen()]
        public bool DoNotRandom
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.DoNotRandom); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.DoNotRandom, value); }
        }
        [CodeGen()]
        public bool IsExclusive
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.IsExclusive); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.IsExclusive, value); }
        }
        [CodeGen()]
        public bool IsCheckAll
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.IsCheckAll); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.IsCheckAll, value); }
        }
        [CodeGen()]
        public bool KeepTextBoxInSameLine
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.KeepTextBoxInSameLine); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.KeepTextBoxInSameLine, value); }
        }
        [CodeGen()]
        public bool IsGood
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.IsGood); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.IsGood, value); }
        }
        [CodeGen()]
        public bool NotPerformance
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.NotPerformance); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.NotPerformance, value); }
        }
        [CodeGen()]
        public bool UseBold
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.UseBold); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.UseBold, value); }
        }
        [CodeGen()]
        public bool UseItalic
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.UseItalic); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.UseItalic, value); }
        }
        [CodeGen()]
        public bool UseUnderline
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.UseUnderline); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.UseUnderline, value); }
        }
        [CodeGen()]
        public bool DoNotReportAnswer
        {
            // Stored in mReportFlags, not in mAnswerFlags, and saved in column 38.
            get { return Utils.IsFlagSet(mReportFlags, (uint)eAnswerReportFlags.DoNotReportAnswer); }
            set { Utils.UpdateFlags(ref mReportFlags, (uint)eAnswerReportFlags.DoNotReportAnswer, value); }
        }
        [CodeGen()]
        public bool CommentIsMandatory
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.CommentIsMandatory); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.CommentIsMandatory, value); }
        }
        [CodeGen()]
        public bool NotSelectable
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.NotSelectable); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.NotSelectable, value); }
        }
        [CodeGen()]
        public bool KeepVisible
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.KeepVisible); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.KeepVisible, value); }
        }
        [CodeGen()]
        public bool DoNotRandomSubItems
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.DoNotRandomSubItems); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.DoNotRandomSubItems, value); }
        }
        [CodeGen()]
        public bool IsHeader
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.IsHeader); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.IsHeader, value); }
        }
        [CodeGen()]
        public bool DoNotReportOtherSpec
        {
            get { return Utils.IsFlagSet(mReportFlags, (uint)eAnswerReportFlags.DoNotReportOtherSpec); }
            set { Utils.UpdateFlags(ref mReportFlags, (uint)eAnswerReportFlags.DoNotReportOtherSpec, value); }
        }

        [CodeGenDefaultValue(0)]
        public int Weight { get { return mWeight; } set { mWeight = value; } }
        [CodeGen()]
        public eScoreBonus ScoreBonus
        {
            get
            {
                // When several bonus flags are set, the first match in this order wins: subject,
                // score, question weight, score weight. For example, score and question-weight
                // flags both set read as ScoreBonus.
                var ret = eScoreBonus.None;
                if (AddPointsToSubject)
                    ret = eScoreBonus.SubjectBonus;
                else if (AddPointsToScore)
                    ret = eScoreBonus.ScoreBonus;
                else if (IncreaseQuestionWeight)
                    ret = eScoreBonus.QuestionWeight;
                else if (IncreaseScoreWeight)
                    ret = eScoreBonus.ScoreWeight;
                return ret;
            }
            set
            {
                // All four flags are cleared first, so at most one is set afterwards. None, or any
                // value not listed below, leaves all four cleared.
                IncreaseQuestionWeight = IncreaseScoreWeight = AddPointsToScore = AddPointsToSubject = false;
                switch (value)
                {
                    case eScoreBonus.SubjectBonus: AddPointsToSubject = true; break;
                    case eScoreBonus.ScoreBonus: AddPointsToScore = true; break;
                    case eScoreBonus.QuestionWeight: IncreaseQuestionWeight = true; break;
                    case eScoreBonus.ScoreWeight: IncreaseScoreWeight = true; break;
                }
            }
        }
        [CodeGen()]
        public bool AddPointsToSubject
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.AddPointsToSubject); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.AddPointsToSubject, value); }
        }
        [CodeGen()]
        public bool AddPointsToScore
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.AddPointsToScore); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.AddPointsToScore, value); }
        }
        [CodeGen()]
        public bool IncreaseQuestionWeight
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.IncreaseQuestionWeight); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.IncreaseQuestionWeight, value); }
        }
        [CodeGen()]
        public bool IncreaseScoreWeight
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.IncreaseScoreWeight); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.IncreaseScoreWeight, value); }
        }
        [CodeGen()]
        public bool Hidden
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.Hidden); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.Hidden, value); }
        }
        [CodeGen()]
        public bool AutoSetFromScaleIsExclusive
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.AutoSetFromScaleIsExclusive); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.AutoSetFromScaleIsExclusive, value); }
        }
        [CodeGen()]
        public bool AutoSetFromScaleIsOtherSpecify
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.AutoSetFromScaleIsOtherSpecify); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.AutoSetFromScaleIsOtherSpecify, value); }
        }
        [CodeGen()]
        public bool AutoSetFromScaleKeepTextBoxInSameLine
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.AutoSetFromScaleKeepTextBoxInSameLine); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.AutoSetFromScaleKeepTextBoxInSameLine, value); }
        }
        [CodeGen()]
        public bool HideWhenAllowNull
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.HideWhenAllowNull); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.HideWhenAllowNull, value); }
        }
        [CodeGen()]
        public bool ShowOnlyWhenAllowNoAnswer
        {
            // Reads and writes the HideWhenAllowNull bit, so this property and HideWhenAllowNull
            // always hold the same value.
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.HideWhenAllowNull); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.HideWhenAllowNull, value); }
        }
        [CodeGen()]
        public bool AutoSetFromScaleImageID
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.AutoSetFromScaleImageID); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.AutoSetFromScaleImageID, value); }
        }
        [CodeGen()]
        public bool TemplateHidden
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.TemplateHidden); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.TemplateHidden, value); }
        }
        [CodeGen()]
        public bool DoNotExport
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.DoNotExport); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.DoNotExport, value); }
        }
        [CodeGen()]
        public bool DoNotTranslate
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.DoNotTranslate); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.DoNotTranslate, value); }
        }
        [CodeGen()]
        public bool IsCode
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.IsCode); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.IsCode, value); }
        }
        [CodeGen()]
        public bool ExtendScreenGoodAnswer
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.ExtendScreenGoodAnswer); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.ExtendScreenGoodAnswer, value); }
        }
        [CodeGen()]
        public bool ExtendScreenHidden
        {
            get { return Utils.IsFlagSet(mAnswerFlags, (uint)eAnswerFlags.ExtendScreenHidden); }
            set { Utils.UpdateFlags(ref mAnswerFlags, (uint)eAnswerFlags.ExtendScreenHidden, value); }
        }

        //FLAGS2
        [CodeGen()]
        public bool AutoSetFromScaleIsGlobal
        {
            // Inverted storage: the flag stores DoNotAutoSetFromScaleIsGlobal. With all flags at zero, this
            // property reads true.
            get { return !Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.DoNotAutoSetFromScaleIsGlobal); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.DoNotAutoSetFromScaleIsGlobal, !value); }
        }
        [CodeGen()]
        public bool IsGlobal
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.IsGlobal); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.IsGlobal, value); }
        }

        [CodeGen()]
        public bool OtherSpecTypeOverride
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.OtherSpecTypeOverride); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.OtherSpecTypeOverride, value); }
        }
        [CodeGen()]
        public bool OtherSpecTypeNumeric
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.OtherSpecTypeNumeric); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.OtherSpecTypeNumeric, value); }
        }
        [CodeGen()]
        public bool OtherSpecTypeInteger
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.OtherSpecTypeInteger); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.OtherSpecTypeInteger, value); }
        }
        [CodeGen()]
        public bool OtherSpecTypeMediumSizeTextBox
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.OtherSpecTypeMediumSizeTextBox); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.OtherSpecTypeMediumSizeTextBox, value); }
        }
        [CodeGen()]
        public bool OtherSpecRangeMinEnable
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.OtherSpecRangeMinEnable); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.OtherSpecRangeMinEnable, value); }
        }
        [CodeGen()]
        public bool OtherSpecRangeMaxEnable
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.OtherSpecRangeMaxEnable); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.OtherSpecRangeMaxEnable, value); }
        }
        [CodeGen()]
        public bool OtherSpecAllowNull
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.OtherSpecAllowNull); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.OtherSpecAllowNull, value); }
        }

        [CodeGen()]
        public bool ReadOnly
        {
            get { return Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.ReadOnly); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.ReadOnly, value); }
        }
        [CodeGen()]
        public bool IsDefaultVariableName
        {
            // Stored inverted, like the other three IsDefault properties: a clear bit means
            // default. A new answer, or one loaded with flags2 of 0 or -1, treats all four values
            // as default.
            get { return !Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.NotIsDefaultVariableName); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.NotIsDefaultVariableName, !value); }
        }
        [CodeGen()]
        public bool IsDefaultOtherSpecVarName
        {
            get { return !Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.NotIsDefaultOtherSpecVarName); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.NotIsDefaultOtherSpecVarName, !value); }
        }
        [CodeGen()]
        public bool IsDefaultShortID
        {
            get { return !Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.NotIsDefaultShortID); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.NotIsDefaultShortID, !value); }
        }
        [CodeGen()]
        public bool IsDefaultCoding
        {
            get { return !Utils.IsFlagSet(mAnswerFlags2, (long)eAnswerFlags2.NotIsDefaultCoding); }
            set { Utils.UpdateFlags(ref mAnswerFlags2, (long)eAnswerFlags2.NotIsDefaultCoding, !value); }
        }
        [CodeGen()]
        public string DimensionsUUID { get { return mDimensionsUUID; } set { mDimensionsUUID = value; } }
        [CodeGenDefaultValue("")]
        public string PropertiesAsString
        {
            // Serializes the current bag. The setter builds a new Properties from the string, so a
            // Properties reference taken earlier no longer reflects later changes.
            get { return mProperties.ToString(); }
            set { mProperties = new Properties(value); }
        }

        public IPropertiesRO PropertiesRO { get { return Properties; } }
        [CodeGen()]
        public Properties Properties
        {
            get
            {
                return mProperties;
            }
        }

        public IPropertiesRO SourcePropertiesRO { get { return SourceProperties; } }
        [CodeGen()]
        public Properties SourceProperties
        {
            get
            {
                var ret = this.Properties;
                // For a question answer whose question uses a scale, returns the properties of the
                // scale answer with the same ID. Any exception during that lookup falls back to
                // this answer's own properties.
                if (!IsScale && mQuestion != null && mQuestion.ScaleID != -1)
                {
                    try
                    {
                        ret = mQuestion.Survey.SurveyScales.GetScaleByID(mQuestion.ScaleID).Answers.FindByID(ID).Properties;
                    }
                    catch { }
                }
                return ret;

            }
        }

        [CodeGen()]
        public IAnswerExecutionProvider ExecutionProvider
        {
            get
            {
                // Returns this answer, which implements the interface itself, while no provider
                // has been allocated; reading does not allocate one.
                return (mExecutionProvider == null ? this : mExecutionProvider);
            }
        }
        private object mExecutionProviderLock = new object();
        [CodeGen()]
        public IAnswerExecutionProviderWritable ExecutionProviderWritable
        {
            get
            {
                // Double-checked lazy allocation: the second null test inside the lock makes
                // concurrent first calls allocate a single provider.
                if (mExecutionProvider == null)
                {
                    lock (mExecutionProviderLock)
                    {
                        if (mExecutionProvider == null)
                        {
                            // The question's survey is tried before the scale's. With neither
                            // owner the provider stays null and null is returned.
                            if (mQuestion != null)
                                mExecutionProvider = mQuestion.Survey.ExecutionProviderWritable.AllocateAnswerExecutionProvider(this);
                            else if (mScale != null)
                                mExecutionProvider = mScale.Survey.ExecutionProviderWritable.AllocateAnswerExecutionProvider(this);
                        }
                    }
                }
                return mExecutionProvider;
            }
            set
            {
                // Replaces the provider without taking the lock.
                mExecutionProvider = value;
            }
        }

        /// <summary>
        /// help the gc a little and clear things out
        /// </summary>
        public void ClearExecutionProvider()
        {
            // Clears the provider's contents but keeps the reference, so ExecutionProvider still
            // returns it afterwards.
            if (null != mExecutionProvider)
                mExecutionProvider.Clear();
        }

        [CodeGen()]
        public decimal OtherSpecRangeMin
        {
            get
            {
                decimal ret = 0;
                // Stored in the property bag as a double. A missing key reads as 0, and the stored
                // value must be a boxed double for the cast to succeed.
                if (mProperties.Contains(Properties.eLorbenixInternal.DBL_RangeMin.ToString()))
                {
                    ret = (decimal)(double)mProperties[Properties.eLorbenixInternal.DBL_RangeMin.ToString()];
                }
                return ret;
            }
            set
            {
                // Zero is never stored; setting 0 removes the key, so "no minimum" and "minimum 0"
                // read the same. Converting the decimal to double can lose digits beyond double
                // precision.
                if (value != 0)
                {
                    mProperties[Properties.eLorbenixInternal.DBL_RangeMin.ToString()] = (double)value;
                }
                else
                {
                    mProperties.Remove(Properties.eLorbenixInternal.DBL_RangeMin.ToString());
                }
            }
        }
        [CodeGen()]
        public decimal OtherSpecRangeMax
        {
            get
            {
                decimal ret = 0;
                // Same storage rule as OtherSpecRangeMin: double in the bag, with 0 meaning the
                // key is absent.
                if (mProperties.Contains(Properties.eLorbenixInternal.DBL_RangeMax.ToString()))
                {
                    ret = (decimal)(double)mProperties[Properties.eLorbenixInternal.DBL_RangeMax.ToString()];
                }
                return ret;
            }
            set
            {
                if (value != 0)
                {
                    mProperties[Properties.eLorbenixInternal.DBL_RangeMax.ToString()] = (double)value;
                }
                else
                {
                    mProperties.Remove(Properties.eLorbenixInternal.DBL_RangeMax.ToString());
                }
            }
        }
        [CodeGen()]
        public int OtherSpecNumericPrecision
        {
            get
            {
                // For precision, -1 means the key is absent. The stored double is truncated to int
                // on read.
                var ret = -1;
                if (mProperties.Contains(Properties.eLorbenixInternal.DBL_NumericPrecision.ToString()))
                {
                    ret = (int)(double)mProperties[Properties.eLorbenixInternal.DBL_NumericPrecision.ToString()];
                }
                return ret;
            }
            set
            {
                // Setting -1 removes the key; any other value, including 0, is stored as a double.
                if (value != -1)
                {
                    mProperties[Properties.eLorbenixInternal.DBL_NumericPrecision.ToString()] = (double)value;
                }
                else
                {
                    mProperties.Remove(Properties.eLorbenixInternal.DBL_NumericPrecision.ToString());
                }
            }
        }
        [CodeGen()]
        public int OtherSpecNumericScale
        {
            get
            {
                // Same rule as OtherSpecNumericPrecision: -1 means absent, and other values are
                // stored as doubles.
                var ret = -1;
                if (mProperties.Contains(Properties.eLorbenixInternal.DBL_NumericScale.ToString()))
                {
                    ret = (int)(double)mProperties[Properties.eLorbenixInternal.DBL_NumericScale.ToString()];
                }
                return ret;
            }
            set
            {
                if (value != -1)
                {
                    mProperties[Properties.eLorbenixInternal.DBL_NumericScale.ToString()] = (double)value;
                }
                else
                {
                    mProperties.Remove(Properties.eLorbenixInternal.DBL_NumericScale.ToString());
                }
            }
        }
        [CodeGen()]
        public string BeforeText { get { return string.Empty; } }
        [CodeGen()]
        public string AfterText { get { return string.Empty; } }


        [CodeGen()]
        public int ContainerScaleID
        {
            get
            {
                // With no owner this throws. When a scale is set, its ID wins over the question's
                // ScaleID even if a question is also set.
                if (mScale == null && mQuestion == null)
                    throw new Exception("Not part of any container");

                if (mScale == null)
                    return mQuestion.ScaleID;
                else
                    return mScale.ScaleID;
            }
        }

        public void SetVariableName(string inValue, bool inIsDefault, bool inReset = false)
        {
            // With inIsDefault and inReset both true, the default is rebuilt at once, so inValue
            // is replaced when UpdateDefaultables can build a name. For example, ID and index both
            // set gives a generated name, not inValue.
            mVariableName = inValue;
            IsDefaultVariableName = inIsDefault;
            if (inIsDefault && inReset)
                UpdateDefaultables(eDefaultables.VariableName);
        }

        public void SetOtherSpecVarName(string inValue, bool inIsDefault, bool inReset = false)
        {
            // Same rule as SetVariableName, for the other-specify name, which needs only the index
            // to be rebuilt.
            mOtherSpecVarName = inValue;
            IsDefaultOtherSpecVarName = inIsDefault;
            if (inIsDefault && inReset)
                UpdateDefaultables(eDefaultables.OtherSpecVarName);
        }

        public void SetShortID(string inValue, bool inIsDefault, bool inReset = false)
        {
            // Same rule as SetVariableName, for the short ID.
            mShortID = inValue;
            IsDefaultShortID = inIsDefault;
            if (inIsDefault && inReset)
                UpdateDefaultables(eDefaultables.ShortID);
        }

        public void SetCoding(decimal inValue, bool inIsDefault)
        {
            // Always runs a full rebuild. A default, unlocked coding is then replaced from the
            // index when the index is set; a non-default -1 is also replaced unless -1 is allowed.
            // Names built from the coding follow the new value.
            mCoding = inValue;
            IsDefaultCoding = inIsDefault;
            UpdateDefaultables(eDefaultables.All);
        }

        /// <summary>
        /// Runs the default rebuild in a fixed order: coding first, then short ID, variable name
        /// and other-specify name, because the later names are built from the coding. Only the
        /// parts requested in inWhich are rebuilt, and each only when its value is missing or
        /// flagged default.
        /// </summary>
        public void UpdateDefaultables(eDefaultables inWhich)
        {

            // Skipped during a survey load, a client load, a fast clone or an XML load, when
            // fields arrive one at a time and would otherwise be rebuilt from partial data.
            if (Survey.ClientLoad || Survey.Loading || mFastCloning || mXMLLoading)
                return;
                
            // Uses the question's survey unless this is a scale answer with a scale, so a question
            // answer needs mQuestion here.
            var parentSrv = (mIsScale && (null != mScale)) ? mScale.Survey : mQuestion.Survey;
            bool allowBelowZero = AllowCodingToBeSetAsMinusOne;

            // The coding is rebuilt when it is unset and either -1 is not allowed or it is still
            // default, or when it is default and not locked. For example, coding -1, non-default
            // and -1 not allowed is still rebuilt.
            if (((mCoding == -1) && (!allowBelowZero || IsDefaultCoding))
                || (IsDefaultCoding && !LockAnswerAutomaticCoding))
            {
                if ((mIndex != -1) &&
                    ((inWhich & eDefaultables.Coding) == eDefaultables.Coding))
                {
                    mCoding = Survey.CreateDefaultCodingVerified(this, mQuestion, mScale, mIndex);
                    // A new coding changes the short ID and variable name built from it, so both
                    // are added to the request even when the caller asked only for the coding.
                    inWhich |= eDefaultables.ShortID | eDefaultables.VariableName;
                }
            }
            if ((mShortID == null) || IsDefaultShortID)
            {
                if (mID != -1)
                {
                    // Needs a real coding unless -1 is allowed, so an answer with coding -1 keeps
                    // its old short ID until a coding exists.
                    if ((mCoding != -1) || allowBelowZero)
                    {
                        if ((inWhich & eDefaultables.ShortID) == eDefaultables.ShortID)
                        {
                            mShortID = Survey.CreateDefaultShortID(AnswerAndTopicShortIDUseCoding, kShortIdHeader, mQuestionID, mID, mCoding);
                        }
                    }
                }
            }

            if ((mVariableName == null) || IsDefaultVariableName)
            {
                if (mID != -1)
                {
                    if ((mCoding != -1) || allowBelowZero)
                    {
                        // Besides the ID and coding, the variable name also needs an index. For
                        // example, a new answer with ID 12 but index -1 gets no variable name yet.
                        if ((mIndex != -1) &&
                            ((inWhich & eDefaultables.VariableName) == eDefaultables.VariableName))
                        {
                            mVariableName = Survey.CreateDefaultVariableNameVerified(this, parentSrv.AnswerVarPrefix,
                                mQuestion,
                                mQuestionIdx,
                                mIndex,
                                mID,
                                mCoding,
                                parentSrv.AnswerVarSuffix);
                        }
                    }
                }
            }

            if ((mOtherSpecVarName == null) || IsDefaultOtherSpecVarName)
            {
                // Needs only the index; the ID and coding are passed to the builder but are not
                // checked here.
                if ((mIndex != -1) &&
                    ((inWhich & eDefaultables.OtherSpecVarName) == eDefaultables.OtherSpecVarName))
                {
                    mOtherSpecVarName = Survey.CreateDefaultOtherSpecVarNameVerified(this,
                        kOtherSpecVarNameFormat,
                        mQuestion,
                        mQuestionIdx,
                        mIndex,
                        mID,
                        mCoding,
                        parentSrv.AnswerOtherSpecVarPrefix,
                        parentSrv.AnswerOtherSpecVarSuffix);
                }
            }
        }

        /// <summary>
        /// After this, UpdateDefaultables leaves the short ID and both names alone unless they are
        /// null. A -1 coding is still rebuilt when -1 is not allowed.
        /// </summary>
        internal void SetNonDefaultAll()
        {
            IsDefaultCoding = false;
            IsDefaultShortID = false;
            IsDefaultVariableName = false;
            IsDefaultOtherSpecVarName = false;
        }
    }
}
