using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using NorsaVia.MIVONEXResources;

namespace SurveyToGo.Logic
{
    public partial class Question
    {
        #region Kind of question
        public bool IsChapterIntro {
            get { return this.IsChapterHeader; }
        }

        /// <summary>
        /// Questions whose answers are chosen from a list of answers.
        /// </summary>
        public bool IsAnswersQuestion {
            get {
                switch (mQuestionType) {
                    case eQuestionType.eqtYesNo:
                    case eQuestionType.eqtAmerican:
                    case eQuestionType.eqtMultiSelect:
                    case eQuestionType.eqtMassiveMultiSelect:
                    case eQuestionType.eqtRating:
                    case eQuestionType.eqtScale:
                    case eQuestionType.eqtMatrix:
                    case eQuestionType.eqtMultiTopics:
                    case eQuestionType.eqtMultiTopicsSelect:
                    case eQuestionType.eqtListSource:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Questions asked once per topic (grid rows).
        /// </summary>
        public bool IsTopicsQuestion {
            get {
                switch (mQuestionType) {
                    case eQuestionType.eqtMatrix:
                    case eQuestionType.eqtMultiTopics:
                    case eQuestionType.eqtMultiTopicsSelect:
                    case eQuestionType.eqtCounters:
                    case eQuestionType.eqtMultiText:
                    case eQuestionType.eqtMultiNumeric:
                    case eQuestionType.eqtPositionTopicsOnImage:
                    case eQuestionType.eqtMultiPositionTopicsOnImage:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsMultiAnswers {
            get {
                return mQuestionType == eQuestionType.eqtMultiSelect || mQuestionType == eQuestionType.eqtMassiveMultiSelect ||
                       mQuestionType == eQuestionType.eqtMultiTopicsSelect || mQuestionType == eQuestionType.eqtMultiPositionTopicsOnImage;
            }
        }

        public bool IsCategorical {
            get { return IsAnswersQuestion; }
        }

        public bool IsMultiCategorical {
            get { return IsCategorical && IsMultiAnswers; }
        }

        public bool IsSingleCategorical {
            get { return IsCategorical && !IsMultiAnswers; }
        }

        public bool IsTextQuestion {
            get { return mQuestionType == eQuestionType.eqtFreeText || mQuestionType == eQuestionType.eqtMultiText; }
        }

        public bool IsNumericValue {
            get {
                return mQuestionType == eQuestionType.eqtNumeric || mQuestionType == eQuestionType.eqtMultiNumeric ||
                       mQuestionType == eQuestionType.eqtCounters || mQuestionType == eQuestionType.eqtExpression;
            }
        }

        public bool IsCodesQuestion {
            get { return this.HasCodes; }
        }

        /// <summary>
        /// Scores are given per answer to questions that choose answers.
        /// </summary>
        public bool IsAnswerScoreable {
            get { return IsAnswersQuestion; }
        }

        public bool IsScoreable {
            get { return IsAnswersQuestion || IsNumericValue; }
        }

        public bool WeightApplicable {
            get { return IsScoreable; }
        }

        public bool HasScoresValues {
            get {
                foreach (Answer a in this.Answers) {
                    if (a.Score != 0m) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool SupportsMetaBuckets {
            get { return IsAnswersQuestion; }
        }

        public bool SupportsOtherSpecify {
            get { return IsAnswersQuestion; }
        }

        public bool HasOtherSpecify {
            get {
                foreach (Answer a in this.Answers) {
                    if (a.IsOtherSpecify) {
                        return true;
                    }
                }
                return false;
            }
        }

        public int OtherSpecCount {
            get {
                int count = 0;
                foreach (Answer a in this.Answers) {
                    if (a.IsOtherSpecify) {
                        count++;
                    }
                }
                return count;
            }
        }

        public bool HasMultipleOtherSpec {
            get { return OtherSpecCount > 1; }
        }

        public bool HasTopicOtherSpecify {
            get {
                foreach (Topic t in this.Topics) {
                    if (t.IsOtherSpecify) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Respondent details under GDPR: a consent, unique-identity or PII question (these are
        /// the questions export titles with the GDPR formats).
        /// </summary>
        public bool IsGDPRRespondentDetails {
            get { return this.GDPRConsent || this.GDPRUniqueIdentityKey || this.ContainsPersonallyIdentifiableInformation; }
        }

        /// <summary>
        /// The stored answer holds answer or topic IDs, so its text has to be built from them.
        /// </summary>
        public bool AnswerTextIsNotTrivial {
            get { return IsAnswersQuestion || IsTopicsQuestion; }
        }

        /// <summary>
        /// What a multimedia question collects, from its Collect* flags.
        /// </summary>
        public eCollectType CollectType {
            get {
                if (this.CollectPictures) {
                    return eCollectType.Picture;
                }
                if (this.CollectSounds) {
                    return eCollectType.Sound;
                }
                if (this.CollectVideos) {
                    return eCollectType.Video;
                }
                if (this.CollectDocument) {
                    return eCollectType.Document;
                }
                return this.CollectCustom ? eCollectType.Custom : eCollectType.Unknown;
            }
        }

        /// <summary>
        /// How a single-choice question is drawn, from its rendering flags.
        /// </summary>
        public eAmericanRenderMode AmericanRenderMode {
            get {
                if (this.RenderCombo) return eAmericanRenderMode.Combo;
                if (this.RenderList) return eAmericanRenderMode.List;
                if (this.RenderAsLinks) return eAmericanRenderMode.Links;
                if (this.RenderAsLinkCloud) return eAmericanRenderMode.Cloud;
                if (this.AutoComplete) return this.AutoCompleteNotFullList ? eAmericanRenderMode.AutoCompletePartial : eAmericanRenderMode.AutoComplete;
                if (this.RenderAsButtons) return eAmericanRenderMode.Buttons;
                if (this.RenderAsTable) return this.FlipTable ? eAmericanRenderMode.FlippedTable : eAmericanRenderMode.Table;
                if (this.RenderAsRankScale) return eAmericanRenderMode.RankScale;
                if (this.RenderAsTwoStatementsTable) return eAmericanRenderMode.TwoStatementsTable;
                if (this.RenderAsSlider) return eAmericanRenderMode.Slider;
                if (this.RenderAsTextHighlighting) return eAmericanRenderMode.TextHighlighting;
                if (this.RenderAsHighlightBorder) return eAmericanRenderMode.HighlightBorder;
                if (this.RenderAsMaxDiff) return eAmericanRenderMode.MaxDiff;
                if (this.RenderAsExpanded) return eAmericanRenderMode.Expanded;
                if (this.RenderAsCarousel) return eAmericanRenderMode.Carousel;
                return eAmericanRenderMode.RadioButtons;
            }
        }

        /// <summary>
        /// Editor of a numeric question, from its rendering flags.
        /// </summary>
        public eNumericEditorType NumericEditorType {
            get {
                if (this.ShowNumericPanel) return eNumericEditorType.TextBoxWithNumericPanel;
                if (this.ShowAsCalc) return eNumericEditorType.Calculator;
                if (this.ShowAsRatingBar) return eNumericEditorType.RatingBar;
                if (this.RenderAsSlider) return eNumericEditorType.Slider;
                return eNumericEditorType.TextBox;
            }
        }

        /// <summary>
        /// Clock format of time input: forced 24 or 12 hours, else as the locale has it.
        /// </summary>
        public eTimeFormat TimeFormat {
            get {
                if (this.Force24HoursFormat) return eTimeFormat.Force24Hours;
                return this.Force12HoursFormat ? eTimeFormat.Force12Hours : eTimeFormat.LocaleDependent;
            }
        }

        public bool IsExportable {
            get { return mQuestionType != eQuestionType.eqtNoQuestion && mQuestionType != eQuestionType.eqtStopper && !this.IsChapterHeader; }
        }

        public bool Exportable {
            get { return IsExportable; }
        }

        public bool CanExportAsText {
            get { return IsAnswersQuestion; }
        }

        public bool HasHTML {
            get { return !string.IsNullOrEmpty(mTextHTML); }
        }

        public bool HasWebClientScript {
            get { return !string.IsNullOrEmpty(mOnChangeWebClientScript); }
        }

        /// <summary>
        /// A quality-control answer code applies when a relevant answer is set for the question.
        /// </summary>
        public bool IsRelevantForFlagByAnswerCode {
            get { return mFlagByAnswerCodeReleveantAnswerID != -1; }
        }

        /// <summary>
        /// Answers are written with the question unless they all come from one scale.
        /// </summary>
        public bool ShouldWriteScaleAnswers {
            get { return mScaleID == -1 || this.DimensionsUseAnswersNotFromScale || this.DimensionsUseAnswersMultipleScales; }
        }

        public bool ShouldWriteScaleTopics {
            get { return mTopicScaleID == -1 || this.DimensionsUseTopicsNotFromScale || this.DimensionsUseTopicsMultipleScales; }
        }
        #endregion Kind of question

        #region Other specify
        /// <summary>
        /// Type of the other-specify box: the answer's own type when it overrides, else taken from
        /// the question's numeric-only and integer-only input settings.
        /// </summary>
        public eOtherSpecifyType EffectiveOtherSpecifyType(IAnswer inAnswer) {
            if (inAnswer != null && inAnswer.OtherSpecTypeOverride) {
                if (inAnswer.OtherSpecTypeInteger) {
                    return eOtherSpecifyType.Integer;
                }
                if (inAnswer.OtherSpecTypeNumeric) {
                    return eOtherSpecifyType.Numeric;
                }
                return inAnswer.OtherSpecTypeMediumSizeTextBox ? eOtherSpecifyType.BigTextBox : eOtherSpecifyType.NormalTextBox;
            }
            if (this.OnlyIntegerInput) {
                return eOtherSpecifyType.Integer;
            }
            if (this.OnlyNumericInput) {
                return eOtherSpecifyType.Numeric;
            }
            return this.MediumSizeTextBox ? eOtherSpecifyType.BigTextBox : eOtherSpecifyType.NormalTextBox;
        }

        public bool IsOtherSpecifyNumeric(IAnswer inAnswer = null) {
            eOtherSpecifyType type = EffectiveOtherSpecifyType(inAnswer);
            return type == eOtherSpecifyType.Numeric || type == eOtherSpecifyType.Integer;
        }
        #endregion Other specify

        #region Effective values (own setting when it overrides the survey, else the survey's)
        public bool EffectiveAllowDuplicateCodingsForAnswers {
            get { return this.OverrideSurveyAllowDuplicateCodingsForAnswers ? this.AllowDuplicateCodingsForAnswers : mSurvey.AllowDuplicateCodingsForAnswers; }
        }

        public ePanelHeight EffectiveQuestionPanelHeightMode {
            get { return (mINTERNALQuestionPanelHeightMode != ePanelHeight.Inherit) ? mINTERNALQuestionPanelHeightMode : mSurvey.INTERNALDefaultQuestionPanelHeightMode; }
        }

        public ePanelHeight EffectiveAnswerPanelHeightMode {
            get { return (mINTERNALAnswerPanelHeightMode != ePanelHeight.Inherit) ? mINTERNALAnswerPanelHeightMode : mSurvey.INTERNALDefaultAnswerPanelHeightMode; }
        }

        /// <summary>
        /// Panel mode in force; outCustomHeight is the height to use when the mode is Custom (the
        /// question's own height when it uses a custom height, else the survey's default).
        /// </summary>
        public ePanelHeight GetFinalQPanelModeAndHeight(out int outCustomHeight) {
            bool useCustom = this.INTERNALUseCustomQPanelHeight || (mINTERNALQuestionPanelHeightMode == ePanelHeight.Inherit && mSurvey.INTERNALDefaultUseCustomQPanelHeight);
            outCustomHeight = this.INTERNALUseCustomQPanelHeight ? mTextPanelHeight : mSurvey.DefTextPanelHeight;
            return useCustom ? ePanelHeight.Custom : EffectiveQuestionPanelHeightMode;
        }

        public ePanelHeight GetFinalAPanelModeAndHeight(out int outCustomHeight) {
            bool useCustom = this.INTERNALUseCustomAPanelHeight || (mINTERNALAnswerPanelHeightMode == ePanelHeight.Inherit && mSurvey.INTERNALDefaultUseCustomAPanelHeight);
            outCustomHeight = this.INTERNALUseCustomAPanelHeight ? mAnswerPanelHeight : mSurvey.DefAnswerPanelHeight;
            return useCustom ? ePanelHeight.Custom : EffectiveAnswerPanelHeightMode;
        }

        public bool EffectiveClearInvisible {
            get { return this.OverrideSurveyClearInvisible ? this.ClearInvisible : !mSurvey.DoNotClearInvisible; }
        }

        public bool EffectiveDesignerLocked {
            get { return this._DesignerLocked; }
        }

        public bool EffectiveDoNotTranslate {
            get { return this.DoNotTranslate; }
        }

        public bool EffectiveEnforceHTMLAlways {
            get { return this.OverrideSurveyEnforceHTMLAlways ? this.EnforceHTMLAlways : Utils.IsFlagSet(mSurvey.SurveyFlags5, (long)eSurveyFlags5.EnforceHTMLAlways); }
        }

        public bool EffectiveEnforceHtmlForMixedAnswersAndTopics {
            get { return this.OverrideSurveyEnforceHtmlForMixedAnswersAndTopics ? this.EnforceHtmlForMixedAnswersAndTopics : mSurvey.EnforceHtmlForMixedAnswersAndTopics; }
        }

        public bool EffectiveExportMultipleOtherSpecify {
            get { return this.ExportMultipleOtherSpecify; }
        }

        public int EffectiveExtendScreenAnswerColumnCount {
            get { return this.OverrideSurveyExtendScreenAnswerColumnCount ? mExtendScreenAnswerColumnCount : mSurvey.ExtendScreenAnswerColumnCount; }
        }

        public int EffectiveExtendScreenTopicColumnCount {
            get { return this.OverrideSurveyExtendScreenTopicColumnCount ? mExtendScreenTopicColumnCount : mSurvey.ExtendScreenTopicColumnCount; }
        }

        public bool EffectiveExtendScreenAnswersAboveTopics {
            get { return this.OverrideSurveyExtendScreenAnswersAboveTopics ? this.ExtendScreenAnswersAboveTopics : mSurvey.ExtendScreenAnswersAboveTopics; }
        }

        public bool EffectiveExtendScreenEnable {
            get { return this.OverrideSurveyExtendScreenEnable ? this.ExtendScreenEnable : mSurvey.ExtendScreenEnable; }
        }

        public bool EffectiveExtendScreenShowAnswerImages {
            get { return this.OverrideSurveyExtendScreenShowAnswerImages ? this.ExtendScreenShowAnswerImages : mSurvey.ExtendScreenShowAnswerImages; }
        }

        public bool EffectiveExtendScreenShowAnswers {
            get { return this.OverrideSurveyExtendScreenShowAnswers ? this.ExtendScreenShowAnswers : mSurvey.ExtendScreenShowAnswers; }
        }

        public bool EffectiveExtendScreenShowAnswersSummary {
            get { return this.OverrideSurveyExtendScreenShowAnswersSummary ? this.ExtendScreenShowAnswersSummary : mSurvey.ExtendScreenShowAnswersSummary; }
        }

        public bool EffectiveExtendScreenShowAttachments {
            get { return this.OverrideSurveyExtendScreenShowAttachments ? this.ExtendScreenShowAttachments : mSurvey.ExtendScreenShowAttachments; }
        }

        public bool EffectiveExtendScreenShowInstructions {
            get { return this.OverrideSurveyExtendScreenShowInstructions ? this.ExtendScreenShowInstructions : mSurvey.ExtendScreenShowInstructions; }
        }

        public bool EffectiveExtendScreenShowQuestionText {
            get { return this.OverrideSurveyExtendScreenShowQuestionText ? this.ExtendScreenShowQuestionText : mSurvey.ExtendScreenShowQuestionText; }
        }

        public bool EffectiveExtendScreenShowTopicImages {
            get { return this.OverrideSurveyExtendScreenShowTopicImages ? this.ExtendScreenShowTopicImages : mSurvey.ExtendScreenShowTopicImages; }
        }

        public bool EffectiveExtendScreenShowTopics {
            get { return this.OverrideSurveyExtendScreenShowTopics ? this.ExtendScreenShowTopics : mSurvey.ExtendScreenShowTopics; }
        }

        public bool EffectiveKeepClickOrder {
            get { return this.KeepClickOrder; }
        }

        public bool EffectiveMultimediaQuestionHideAddFromGallery {
            get { return this.OverrideSurveyMultimediaQuestionHideAddFromGallery ? this.MultimediaQuestionHideAddFromGallery : Utils.IsFlagSet(mSurvey.SurveyFlags4, (long)eSurveyFlags4.MultimediaQuestionHideAddFromGallery); }
        }

        public bool EffectiveRenderAsHighlightBorder {
            get { return this.RenderAsHighlightBorder; }
        }

        public bool EffectiveRenderAsMaxDiff {
            get { return this.RenderAsMaxDiff; }
        }

        public bool EffectiveReplaceMultiTopicVarsWithDimensionsVarsInExport {
            get { return mOverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport ? mReplaceMultiTopicVarsWithDimensionsVarsInExport : mSurvey.ReplaceMultiTopicVarsWithDimensionsVarsInExport; }
        }

        /// <summary>
        /// Right-to-left follows the survey unless the question opts out of the survey's RTL.
        /// </summary>
        public bool EffectiveRTL {
            get { return !this.DoNotUseSurveyRTL && mSurvey.IsRTL; }
        }

        public bool EffectiveShouldExport {
            get { return this.IsExportable; }
        }

        public bool EffectiveShowInstructions {
            get { return this.DoNotUseSurveyShowInstruction ? this.ShowInstruction : !mSurvey.HideQuestionInstructions; }
        }

        public bool EffectiveShowInstructionsAboveQuestion {
            get { return this.DoNotUseSurveyShowInstructionAboveQuestion ? this.ShowInstructionAboveQuestion : mSurvey.ShowSurveyorInstructionsAboveQuestion; }
        }

        public bool EffectiveShowNumericSeparators {
            get { return this.OverrideSurveyShowNumericSeparators ? this.ShowNumericSeparators : Utils.IsFlagSet(mSurvey.SurveyFlags4, (long)eSurveyFlags4.ShowNumericSeparators); }
        }

        public bool EffectiveSplitGridQuestions {
            get { return this.OverrideSurveySplitGridQuestions ? this.SplitGridQuestions : Utils.IsFlagSet(mSurvey.SurveyFlags4, (long)eSurveyFlags4.SplitGridQuestions); }
        }

        public bool EffectiveUseCAWIGenericDesign {
            get { return this.OverrideSurveyUseCAWIGenericDesign ? this.UseCAWIGenericDesign : Utils.IsFlagSet(mSurvey.SurveyFlags4, (long)eSurveyFlags4.UseCAWIGenericDesign); }
        }

        public bool EffectiveUseAdvancedAnswerTopicAlignment {
            get { return this.OverrideSurveyUseAdvancedAnswerTopicAlignment ? this.UseAdvancedAnswerTopicAlignment : mSurvey.UseAdvancedAnswerTopicAlignment; }
        }

        public bool EffectiveUseAdvancedRenderingMode {
            get { return this.OverrideSurveyUseAdvancedRenderingMode ? this.UseAdvancedRenderingMode : mSurvey.UseAdvancedRenderingMode; }
        }

        public bool EffectiveUseHTML {
            get { return this.OverrideSurveyDoNotUseHtml ? !this.DoNotUseHtml : !mSurvey.DoNotUseHtml; }
        }

        public bool EffectiveUseHTMLInAnswersAndTopics {
            get { return this.EffectiveUseHTML && !mSurvey.DoNotUseHtmlInAnswersAndTopics; }
        }

        public bool EffectiveUseRTF {
            get { return this.INTERNALHasRTF && !this.INTERNALDontUseRTF; }
        }
        #endregion Effective values

        #region Font styles
        public eQuestionFontStyle QuestionFontStyle {
            get { return GetQuestionFontStyle(!this.NoUseBold, this.UseItalic, this.UseUnderline); }
        }

        public eQuestionFontStyle QuestionInstructionFontStyle {
            get { return GetQuestionFontStyle(this.InstructionUseBold, this.InstructionUseItalic, this.InstructionUseUnderline); }
        }

        /// <summary>
        /// The style of a bold/italic/underline combination; plain bold is Default.
        /// </summary>
        public static eQuestionFontStyle GetQuestionFontStyle(bool inBold, bool inItalic, bool inUnderline) {
            if (inBold) {
                if (inItalic) {
                    return inUnderline ? eQuestionFontStyle.BoldItalicUnderline : eQuestionFontStyle.BoldItalic;
                }
                return inUnderline ? eQuestionFontStyle.BoldUnderline : eQuestionFontStyle.Default;
            }
            if (inItalic) {
                return inUnderline ? eQuestionFontStyle.ItalicUnderline : eQuestionFontStyle.Italic;
            }
            return inUnderline ? eQuestionFontStyle.Underline : eQuestionFontStyle.Regular;
        }
        #endregion Font styles

        #region Attachments
        /// <summary>
        /// Source ID of the attachments of one kind (question, topics, answers, maps ...).
        /// </summary>
        public int GetAttachmentSourceInfo(eQuestionAttachmentSourceType inType) {
            switch (inType) {
                case eQuestionAttachmentSourceType.Topics: return mTopicsAttachmentSourceID;
                case eQuestionAttachmentSourceType.Answers: return mAnswersAttachmentSourceID;
                case eQuestionAttachmentSourceType.HtmlTopics: return mHtmlTopicsAttachmentSourceID;
                case eQuestionAttachmentSourceType.HtmlAnswers: return mHtmlAnswersAttachmentSourceID;
                case eQuestionAttachmentSourceType.Maps: return mMapsAttachmentSourceID;
                case eQuestionAttachmentSourceType.MapsCities: return mMapsCitiesAttachmentSourceID;
                default: return mAttachmentSourceID;
            }
        }

        /// <summary>
        /// Attachment used for one custom image slot, Guid.Empty when none. The slots are kept in
        /// the CustomImages column as "slot=guid" pairs separated by ';'.
        /// </summary>
        public Guid GetAttachmentID(eQuestionCustomImages inType) {
            Guid retVal;
            return GetCustomImages().TryGetValue((int)inType, out retVal) ? retVal : Guid.Empty;
        }

        public void SetAttachmentID(eQuestionCustomImages inType, Guid inID) {
            Dictionary<int, Guid> images = GetCustomImages();
            if (inID == Guid.Empty) {
                images.Remove((int)inType);
            } else {
                images[(int)inType] = inID;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<int, Guid> kvp in images) {
                if (sb.Length > 0) {
                    sb.Append(';');
                }
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}={1}", kvp.Key, kvp.Value);
            }
            mCustomImages = sb.ToString();
        }

        private Dictionary<int, Guid> GetCustomImages() {
            Dictionary<int, Guid> images = new Dictionary<int, Guid>();
            foreach (string pair in (mCustomImages ?? string.Empty).Split(';')) {
                int eq = pair.IndexOf('=');
                int slot;
                Guid id;
                if (eq > 0 && int.TryParse(pair.Substring(0, eq), NumberStyles.Integer, CultureInfo.InvariantCulture, out slot) && Guid.TryParse(pair.Substring(eq + 1), out id)) {
                    images[slot] = id;
                }
            }
            return images;
        }
        #endregion Attachments

        #region Translated texts (current language through the survey's translation store)
        private string GetTranslated(eSurveyTextSubType inSubType, string inDefault) {
            if (mSurvey == null) {
                return inDefault;
            }
            return mSurvey.GetTranslatedText(this, inSubType, mSurvey.CurrentLanguageID, inDefault);
        }

        public string TranslatedText {
            get { return GetTranslated(eSurveyTextSubType.PlainText, mText); }
        }

        public string TranslatedHtmlText {
            get { return GetTranslated(eSurveyTextSubType.HTML, mTextHTML); }
        }

        public string TranslatedRtfText {
            get { return GetTranslated(eSurveyTextSubType.Rtf, mRTFText); }
        }

        public string TranslatedReportText {
            get { return GetTranslated(eSurveyTextSubType.Report, mReportText); }
        }

        public string TranslatedInstructionText {
            get { return GetTranslated(eSurveyTextSubType.ScripterInstructions, mInstructions); }
        }

        public string TranslatedIrrelevantColText {
            get { return GetTranslated(eSurveyTextSubType.IrrelevantColumn, mIrrelevantColText); }
        }

        public string TranslatedLowerText {
            get { return GetTranslated(eSurveyTextSubType.LowerText, mLowerText); }
        }

        public string TranslatedUpperText {
            get { return GetTranslated(eSurveyTextSubType.UpperText, mUpperText); }
        }

        public string TranslatedMiddleText {
            get { return GetTranslated(eSurveyTextSubType.MiddleText, mMiddleText); }
        }

        public string TranslatedTotalText {
            get { return GetTranslated(eSurveyTextSubType.TotalText, mTotalText); }
        }

        public string TranslatedRemainText {
            get { return GetTranslated(eSurveyTextSubType.RemainText, mRemainGlobalMaxText); }
        }

        public string TranslatedBeforeText {
            get { return GetTranslated(eSurveyTextSubType.BeforeText, mBeforeText); }
        }

        public string TranslatedAfterText {
            get { return GetTranslated(eSurveyTextSubType.AfterText, mAfterText); }
        }

        /// <summary>
        /// Copies this question's translations into another survey's store under the new question
        /// ID; with inFullClone its answers' and topics' translations go along. Returns whether
        /// any was copied.
        /// </summary>
        public bool CloneAllTranslations(Survey inDestinationSurvey, int inNewQuestionID, bool inFullClone) {
            SurveyText[] texts = mSurvey.SurveyTexts.GetAllTexts(mID, -1, eSurveyTextItemType.Question);
            bool copied = texts.Length > 0;
            foreach (SurveyText text in texts) {
                inDestinationSurvey.SurveyTexts.AddNewClone(text, inNewQuestionID, -1, eSurveyTextItemType.Question, text.LangID);
            }
            if (inFullClone) {
                foreach (Answer a in this.Answers) {
                    copied |= a.CloneAllTranslations(inDestinationSurvey, a.ID, inNewQuestionID, eSurveyTextItemType.Answers);
                }
                foreach (Topic t in this.Topics) {
                    copied |= t.CloneAllTranslations(inDestinationSurvey, t.ID, inNewQuestionID, eSurveyTextItemType.Topic);
                }
            }
            return copied;
        }
        #endregion Translated texts

        #region Static text builders
        /// <summary>
        /// Text of a question by kind (review/report text when it has one, else its text, in the
        /// current language), with the special values resolved for the iteration.
        /// </summary>
        public static string GetQuestionText(eTextType inType, Question inQuestion, int inIterationID) {
            return GetQuestionText(inType, inQuestion, inIterationID, true);
        }

        public static string GetQuestionText(eTextType inType, Question inQuestion, int inIterationID, bool inResolveSpecialValues) {
            string text = SelectText(inType, inQuestion.TranslatedText, inQuestion.ReviewText, inQuestion.TranslatedReportText, inQuestion.mText);
            return inResolveSpecialValues ? ResolveSpecialValues(inQuestion.mSurvey, inType, text, null, -1, inIterationID) : text;
        }

        public static string GetQuestionText(eTextType inType, Question inQuestion, string inIterationText, int inIterationLimit, int inIterationID) {
            string text = GetQuestionText(inType, inQuestion, inIterationID, false);
            return ResolveSpecialValues(inQuestion.mSurvey, inType, text, inIterationText, inIterationLimit, inIterationID);
        }

        /// <summary>
        /// Text of an answer by kind; with inAddOtherSpec the other-specify text is appended.
        /// </summary>
        public static string GetAnswerText(eTextType inType, Answer inAnswer, string inOtherSpecText, bool inAddOtherSpec, int inIterationID) {
            string text = SelectText(inType, inAnswer.TranslatedText, inAnswer.ReviewText, inAnswer.ReportText, inAnswer.Text);
            text = ResolveSpecialValues(inAnswer.Question != null ? inAnswer.Question.mSurvey : null, inType, text, null, -1, inIterationID);
            if (inAddOtherSpec && !string.IsNullOrEmpty(inOtherSpecText)) {
                text = string.Format("{0} ({1})", text, inOtherSpecText);
            }
            return text;
        }

        public static string GetTopicText(eTextType inType, Topic inTopic, int inIterationID) {
            return GetTopicText(inType, inTopic, inIterationID, false, null);
        }

        public static string GetTopicText(eTextType inType, Topic inTopic, int inIterationID, bool inAddOtherSpec, string inOtherSpecText) {
            string text = SelectText(inType, inTopic.TranslatedText, inTopic.ReviewText, inTopic.ReportText, inTopic.Text);
            text = ResolveSpecialValues(inTopic.Question != null ? inTopic.Question.mSurvey : null, inType, text, null, -1, inIterationID);
            if (inAddOtherSpec && !string.IsNullOrEmpty(inOtherSpecText)) {
                text = string.Format("{0} ({1})", text, inOtherSpecText);
            }
            return text;
        }

        private static string SelectText(eTextType inType, string inTranslated, string inReview, string inReport, string inPlain) {
            string text;
            switch (inType) {
                case eTextType.ReviewText:
                    text = string.IsNullOrEmpty(inReview) ? inTranslated : inReview;
                    break;
                case eTextType.ReportText:
                    text = string.IsNullOrEmpty(inReport) ? inTranslated : inReport;
                    break;
                case eTextType.Text:
                    text = inPlain;
                    break;
                default:
                    text = inTranslated;
                    break;
            }
            return text ?? string.Empty;
        }

        public const string kIterationNameToken = "[ITERATION_NAME]";
        public const string kIterationIndexToken = "[ITERATION_INDEX]";
        public const string kIterationIDToken = "[ITERATION_ID]";

        /// <summary>
        /// Replaces the iteration placeholders of a text: [ITERATION_NAME] by the iteration's name,
        /// [ITERATION_INDEX] by its 1-based user index and [ITERATION_ID] by its ID. Values that are
        /// not known (null name, negative index or ID) leave their placeholder as it is.
        /// </summary>
        public static string ResolveSpecialValues(Survey inSurvey, eTextType inType, string inText, string inIterationName, int inIterationIdxUser, int inIterationID) {
            if (string.IsNullOrEmpty(inText) || inText.IndexOf('[') < 0) {
                return inText ?? string.Empty;
            }
            string text = inText;
            if (inIterationName != null) {
                text = text.Replace(kIterationNameToken, inIterationName);
            }
            if (inIterationIdxUser >= 0) {
                text = text.Replace(kIterationIndexToken, inIterationIdxUser.ToString(CultureInfo.InvariantCulture));
            }
            if (inIterationID >= 0) {
                text = text.Replace(kIterationIDToken, inIterationID.ToString(CultureInfo.InvariantCulture));
            }
            return text;
        }
        #endregion Static text builders

        #region Subject answers
        public ShortSubjectAnswer[] GetShortSubjectAnswers(bool inUseMissingValue, eTextType inType, SubjectAnswer inSubjectAnswer, bool inHideNullTopics, bool inConcatOtherSpec, bool inIgnoreIsNull, int inIterationID, ISubjectAdditionalData inAdditionalData, int? inTopicFilterIndex = null, bool containsPII = false) {
            return DoGetShortSubjectAnswers(inUseMissingValue, inType, inSubjectAnswer, inHideNullTopics, inConcatOtherSpec, inIgnoreIsNull, inIterationID, inTopicFilterIndex, containsPII, false);
        }

        public ShortSubjectAnswer[] GetShortSubjectAnswersWithErrors(bool inUseMissingValue, eTextType inType, SubjectAnswer inSubjectAnswer, bool inHideNullTopics, bool inConcatOtherSpec, bool inIgnoreIsNull, int inIterationID, ISubjectAdditionalData inAdditionalData, int? inTopicFilterIndex, bool inHidePII) {
            return DoGetShortSubjectAnswers(inUseMissingValue, inType, inSubjectAnswer, inHideNullTopics, inConcatOtherSpec, inIgnoreIsNull, inIterationID, inTopicFilterIndex, inHidePII, true);
        }

        /// <summary>
        /// The answer of a subject as display items: per chosen answer (and per topic for topic
        /// questions), or one item with the typed value. A null answer gives the missing value (or
        /// nothing), PII is masked, and unknown answer IDs are kept only with inKeepErrors.
        /// </summary>
        private ShortSubjectAnswer[] DoGetShortSubjectAnswers(bool inUseMissingValue, eTextType inType, SubjectAnswer inSubjectAnswer, bool inHideNullTopics, bool inConcatOtherSpec, bool inIgnoreIsNull, int inIterationID, int? inTopicFilterIndex, bool inHidePII, bool inKeepErrors) {
            List<ShortSubjectAnswer> result = new List<ShortSubjectAnswer>();
            if (inSubjectAnswer == null) {
                return result.ToArray();
            }
            if (inHidePII) {
                result.Add(new ShortSubjectAnswer(null, "*****", null));
                return result.ToArray();
            }
            if (inSubjectAnswer.IsNullAnswer && !inIgnoreIsNull) {
                if (inUseMissingValue) {
                    result.Add(new ShortSubjectAnswer(null, mMissingValue, null));
                }
                return result.ToArray();
            }
            string otherSpec = inConcatOtherSpec ? inSubjectAnswer.GetAdditionalText(this) : null;
            if (this.IsTopicsQuestion && this.Topics.Count > 0) {
                Choices<int[]> multi = this.IsMultiAnswers ? inSubjectAnswer.GetChoicesMultiIDs() : null;
                Choices<int> single = (this.IsAnswersQuestion && !this.IsMultiAnswers) ? inSubjectAnswer.GetChoicesIDs() : null;
                Choices<decimal> values = this.IsAnswersQuestion ? null : inSubjectAnswer.GetChoicesDec();
                foreach (Topic topic in this.Topics) {
                    if (inTopicFilterIndex.HasValue && inTopicFilterIndex.Value != topic.Index) {
                        continue;
                    }
                    string topicText = GetTopicText(inType, topic, inIterationID);
                    int count = result.Count;
                    if (multi != null) {
                        int[] ids = multi.GetProperChoice(topic, null);
                        if (ids != null) {
                            foreach (int id in ids) {
                                AddAnswerItem(result, topic, topicText, id, inType, null, inIterationID, inKeepErrors);
                            }
                        }
                    } else if (single != null) {
                        int id;
                        int properIdx;
                        id = single.GetProperChoice(topic, -1, out properIdx);
                        if (id >= 0) {
                            AddAnswerItem(result, topic, topicText, id, inType, null, inIterationID, inKeepErrors);
                        }
                    } else if (values != null) {
                        decimal val = values.GetProperChoice(topic, SubjectAnswer.kMissingDecimal);
                        if (val != SubjectAnswer.kMissingDecimal) {
                            result.Add(new ShortSubjectAnswer(topic, topicText, null, null, val.ToString(CultureInfo.InvariantCulture), null));
                        }
                    }
                    if (count == result.Count && !inHideNullTopics) {
                        result.Add(new ShortSubjectAnswer(topic, topicText, null, null, inUseMissingValue ? mMissingValue : string.Empty, null));
                    }
                }
            } else if (mQuestionType == eQuestionType.eqtYesNo) {
                string code = inSubjectAnswer.TextAnswer;
                result.Add(new ShortSubjectAnswer(null, code == mYesCoding ? Messages.QuestionYesNoYes : code == mNoCoding ? Messages.QuestionYesNoNo : code ?? string.Empty, null));
            } else if (mQuestionType == eQuestionType.eqtDateTime) {
                result.Add(new ShortSubjectAnswer(null, inSubjectAnswer.GetDateTime(mDateTimeFormat), null));
            } else if (this.IsAnswersQuestion) {
                Choices<int> ids = inSubjectAnswer.GetChoicesIDs();
                int[] data = ids.UnSortedData;
                if (data != null) {
                    foreach (int id in data) {
                        Answer answer = this.Answers.FindByID(id);
                        string spec = (answer != null && answer.IsOtherSpecify) ? otherSpec : null;
                        AddAnswerItem(result, null, null, id, inType, spec, inIterationID, inKeepErrors);
                    }
                }
            } else {
                result.Add(new ShortSubjectAnswer(null, inSubjectAnswer.TextAnswer ?? string.Empty, null));
            }
            return result.ToArray();
        }

        private void AddAnswerItem(List<ShortSubjectAnswer> ioResult, Topic inTopic, string inTopicText, int inAnswerID, eTextType inType, string inOtherSpec, int inIterationID, bool inKeepErrors) {
            Answer answer = this.Answers.FindByID(inAnswerID);
            if (answer != null) {
                string text = GetAnswerText(inType, answer, inOtherSpec, !string.IsNullOrEmpty(inOtherSpec), inIterationID);
                ioResult.Add(new ShortSubjectAnswer(inTopic, inTopicText, null, answer, text, inOtherSpec));
            } else if (inKeepErrors) {
                ioResult.Add(new ShortSubjectAnswer(inTopic, inTopicText, null, null, inAnswerID.ToString(CultureInfo.InvariantCulture), null));
            }
        }
        #endregion Subject answers
    }
}
