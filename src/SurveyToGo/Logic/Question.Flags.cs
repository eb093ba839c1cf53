using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Question options kept as bits of the flag words (LogicFlags*, RenderingFlags1 to 6,
    /// ReportFlags, MSExport); each bool reads and writes its bit of the enum of the same name.
    /// </summary>
    public partial class Question
    {
        #region RenderingFlags

        [CodeGen]
        public bool AddNotInListItem { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.AddNotInListItem); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.AddNotInListItem, value); } }
        [CodeGen]
        public bool AnswerFromList { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.AnswerFromList); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.AnswerFromList, value); } }
        [CodeGen]
        public bool AutoAdvanceAfterAnswer { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.AutoAdvanceAfterAnswer); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.AutoAdvanceAfterAnswer, value); } }
        [CodeGen]
        public bool AutoComplete { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.AutoComplete); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.AutoComplete, value); } }
        [CodeGen]
        public bool AutoCompleteNotFullList { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.AutoCompleteNotFullList); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.AutoCompleteNotFullList, value); } }
        [CodeGen]
        public bool CustomQuestion { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.CustomQuestion); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.CustomQuestion, value); } }
        [CodeGen]
        public bool DoNotRenderText { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.DoNotRenderText); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.DoNotRenderText, value); } }
        [CodeGen]
        public bool EnforceImage { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.EnforceImage); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.EnforceImage, value); } }
        [CodeGen]
        public bool FreezeTopicHeader { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.FreezeTopicHeader); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.FreezeTopicHeader, value); } }
        [CodeGen]
        public bool HideNavBack { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.HideNavBack); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.HideNavBack, value); } }
        [CodeGen]
        public bool ListSourceUL { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.ListSourceUL); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.ListSourceUL, value); } }
        [CodeGen]
        public bool MediumSizeTextBox { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.MediumSizeTextBox); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.MediumSizeTextBox, value); } }
        [CodeGen]
        public bool NotIncludeInPrint { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.NotIncludeInPrint); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.NotIncludeInPrint, value); } }
        [CodeGen]
        public bool RenderAsButtons { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.RenderAsButtons); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.RenderAsButtons, value); } }
        [CodeGen]
        public bool RenderAsGraphic { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.RenderAsGraphic); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.RenderAsGraphic, value); } }
        [CodeGen]
        public bool RenderAsLinkCloud { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.RenderAsLinkCloud); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.RenderAsLinkCloud, value); } }
        [CodeGen]
        public bool RenderAsLinks { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.RenderAsLinks); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.RenderAsLinks, value); } }
        [CodeGen]
        public bool RenderCombo { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.RenderAsCombo); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.RenderAsCombo, value); } }
        [CodeGen]
        public bool RenderFirstItemLeft { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.RenderFirstItemLeft); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.RenderFirstItemLeft, value); } }
        [CodeGen]
        public bool RenderFirstItemTop { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.RenderFirstItemTop); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.RenderFirstItemTop, value); } }
        [CodeGen]
        public bool RenderList { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.RenderList); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.RenderList, value); } }
        [CodeGen]
        public bool ShowAddComment { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.ShowAddComment); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.ShowAddComment, value); } }
        [CodeGen]
        public bool ShowAsPassword { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.ShowAsPassword); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.ShowAsPassword, value); } }
        [CodeGen]
        public bool ShowAsSignature { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.ShowAsSignature); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.ShowAsSignature, value); } }
        [CodeGen]
        public bool ShowSmallDTPicker { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.ShowSmallDTPicker); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.ShowSmallDTPicker, value); } }
        [CodeGen]
        public bool SingleLineTextBox { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.SingleLineTextBox); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.SingleLineTextBox, value); } }
        [CodeGen]
        public bool SmallRender { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.SmallRender); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.SmallRender, value); } }
        [CodeGen]
        public bool DontRenderQuestion { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.DontRender); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.DontRender, value); } }
        [CodeGen]
        public bool QuesStartsANewPage { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.StartsANewPage); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.StartsANewPage, value); } }
        [CodeGen]
        public bool ShowNumericPanel { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.ShowNumericPanel); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.ShowNumericPanel, value); } }
        [CodeGen]
        public bool ShowAsCalc { get { return Utils.IsFlagSet(mRenderingFlags, (uint)eRenderingFlags.ShowAsCalc); } set { Utils.UpdateFlags(ref mRenderingFlags, (uint)eRenderingFlags.ShowAsCalc, value); } }
        #endregion RenderingFlags

        #region RenderingFlags3

        [CodeGen]
        public bool AdvanceAfterAttachments { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.AdvanceAfterAttachments); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.AdvanceAfterAttachments, value); } }
        [CodeGen]
        public bool AutomaticallyViewAttachments { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.AutomaticlyViewAttachments); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.AutomaticlyViewAttachments, value); } }
        [CodeGen]
        public bool DoNotAutoStartAttachment { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.DoNotAutoStartAttachment); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.DoNotAutoStartAttachment, value); } }
        [CodeGen]
        public bool DoNotShowShowAttachButton { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.DoNotShowShowAttachButton); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.DoNotShowShowAttachButton, value); } }
        [CodeGen]
        public bool DoNotShowVideoControls { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.DoNotShowVideoControls); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.DoNotShowVideoControls, value); } }
        [CodeGen]
        public bool DoNotShowWhenNoAnswersTopics { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.DoNotShowWhenNoAnswersTopics); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.DoNotShowWhenNoAnswersTopics, value); } }
        [CodeGen]
        public bool DoNotTranslate { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.DoNotTranslate); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.DoNotTranslate, value); } }
        [CodeGen]
        public bool DoNotUseSurveyRTL { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.DoNotUseSurveyRTL); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.DoNotUseSurveyRTL, value); } }
        [CodeGen]
        public bool DoNotUseSurveyShowInstruction { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.DoNotUseSurveyShowInstruction); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.DoNotUseSurveyShowInstruction, value); } }
        [CodeGen]
        public bool FlipTable { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.FlipTable); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.FlipTable, value); } }
        [CodeGen]
        public bool FullScreenVideo { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.FullScreenVideo); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.FullScreenVideo, value); } }
        [CodeGen]
        public bool FullVolumeVideo { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.FullVolumeVideo); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.FullVolumeVideo, value); } }
        [CodeGen]
        public bool HideMMAction { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.HideMMAction); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.HideMMAction, value); } }
        [CodeGen]
        public bool InstructionUseBold { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.InsUseBold); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.InsUseBold, value); } }
        [CodeGen]
        public bool InstructionUseItalic { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.InsUseItalic); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.InsUseItalic, value); } }
        [CodeGen]
        public bool InstructionUseUnderline { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.InsUseUnderline); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.InsUseUnderline, value); } }
        [CodeGen]
        public bool MustWatchFullVideo { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.MustWatchFullVideo); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.MustWatchFullVideo, value); } }
        [CodeGen]
        public bool NoUseBold { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.NoUseBold); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.NoUseBold, value); } }
        [CodeGen]
        public bool RenderAsTable { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.RenderAsTable); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.RenderAsTable, value); } }
        [CodeGen]
        public bool ShowCapture { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.ShowCaputre); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.ShowCaputre, value); } }
        [CodeGen]
        public bool ShowEndOfList { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.ShowEndOfList); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.ShowEndOfList, value); } }
        [CodeGen]
        public bool ShowInstruction { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.ShowInstruction); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.ShowInstruction, value); } }
        [CodeGen]
        public bool ShowScan { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.ShowScan); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.ShowScan, value); } }
        [CodeGen]
        public bool ShowTotalNumeric { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.ShowTotalNumeric); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.ShowTotalNumeric, value); } }
        [CodeGen]
        public bool UseItalic { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.UseItalic); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.UseItalic, value); } }
        [CodeGen]
        public bool UseNeutralBG { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.UseNeutralBG); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.UseNeutralBG, value); } }
        [CodeGen]
        public bool UseUnderline { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.UseUnderline); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.UseUnderline, value); } }
        [CodeGen]
        public bool VideosInSequence { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.VideosInSequence); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.VideosInSequence, value); } }
        [CodeGen]
        public bool CollectPictures { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.CollectPictures); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.CollectPictures, value); } }
        [CodeGen]
        public bool CollectSounds { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.CollectSounds); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.CollectSounds, value); } }
        [CodeGen]
        public bool CollectVideos { get { return Utils.IsFlagSet(mRenderingFlags3, (uint)eRenderingFlags3.CollectVideos); } set { Utils.UpdateFlags(ref mRenderingFlags3, (uint)eRenderingFlags3.CollectVideos, value); } }
        #endregion RenderingFlags3

        #region LogicFlags2

        [CodeGen]
        public bool AllowDuplicateCodingsForAnswers { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.AllowDuplicateCodingsForAnswers); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.AllowDuplicateCodingsForAnswers, value); } }
        [CodeGen]
        public bool ContainsPersonallyIdentifiableInformation { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.ContainsPersonallyIdentifiableInformation); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.ContainsPersonallyIdentifiableInformation, value); } }
        [CodeGen]
        public bool DimensionGridSourceIsNumeric { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.DimensionGridSourceIsNumeric); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.DimensionGridSourceIsNumeric, value); } }
        [CodeGen]
        public bool DimensionsUseAnswersMultipleScales { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.DimensionsUseAnswersMultipleScales); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.DimensionsUseAnswersMultipleScales, value); } }
        [CodeGen]
        public bool DimensionsUseAnswersNotFromScale { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.DimensionsUseAnswersNotFromScale); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.DimensionsUseAnswersNotFromScale, value); } }
        [CodeGen]
        public bool DimensionsUseTopicsMultipleScales { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.DimensionsUseTopicsMultipleScales); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.DimensionsUseTopicsMultipleScales, value); } }
        [CodeGen]
        public bool DimensionsUseTopicsNotFromScale { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.DimensionsUseTopicsNotFromScale); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.DimensionsUseTopicsNotFromScale, value); } }
        [CodeGen]
        public bool DimIsLogical { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.DimIsLogical); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.DimIsLogical, value); } }
        [CodeGen]
        public bool ExportAsVariable { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.ExportAsVariable); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.ExportAsVariable, value); } }
        [CodeGen]
        public bool ExportGPSAdditionalData { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.ExportGPSAdditionalData); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.ExportGPSAdditionalData, value); } }
        [CodeGen]
        public bool ExportMultipleOtherSpecify { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.ExportMultipleOtherSpecify); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.ExportMultipleOtherSpecify, value); } }
        [CodeGen]
        public bool ExportNullAsMissing { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.ExportNullAsMissing); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.ExportNullAsMissing, value); } }
        [CodeGen]
        public bool GDPRConsent { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.GDPRConsent); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.GDPRConsent, value); } }
        [CodeGen]
        public bool GDPRUniqueIdentityKey { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.GDPRUniqueIdentityKey); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.GDPRUniqueIdentityKey, value); } }
        [CodeGen]
        public bool HasCodes { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.HasCodes); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.HasCodes, value); } }
        [CodeGen]
        public bool IgnoreFlagByQuestionTakingTooLong { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.IgnoreFlagByQuestionTakingTooLong); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.IgnoreFlagByQuestionTakingTooLong, value); } }
        [CodeGen]
        public bool IsDefaultShortID { get { return !Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.NotIsDefaultShortID); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.NotIsDefaultShortID, !value); } }
        [CodeGen]
        public bool IsReadOnly { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.IsReadOnly); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.IsReadOnly, value); } }
        [CodeGen]
        public bool LockAnswerAutomaticCoding { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.LockAnswerAutomaticCoding); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.LockAnswerAutomaticCoding, value); } }
        [CodeGen]
        public bool OverrideSurveyAllowDuplicateCodingsForAnswers { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.OverrideSurveyAllowDuplicateCodingsForAnswers); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.OverrideSurveyAllowDuplicateCodingsForAnswers, value); } }
        [CodeGen]
        public bool OverrideSurveyLockAnswerAutomaticCoding { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.OverrideSurveyLockAnswerAutomaticCoding); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.OverrideSurveyLockAnswerAutomaticCoding, value); } }
        [CodeGen]
        public bool RandomAnswersAsCyclic { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.RandomAnswersAsCyclic); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.RandomAnswersAsCyclic, value); } }
        [CodeGen]
        public bool SilentPhotoBackCamera { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.SilentPhotoBackCamera); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.SilentPhotoBackCamera, value); } }
        [CodeGen]
        public bool SilentPhotoFrontCamera { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.SilentPhotoFrontCamera); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.SilentPhotoFrontCamera, value); } }
        [CodeGen]
        public bool SilentRecording { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.SilentRecording); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.SilentRecording, value); } }
        [CodeGen]
        public bool SilentVideoBackCamera { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.SilentVideoBackCamera); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.SilentVideoBackCamera, value); } }
        [CodeGen]
        public bool SilentVideoFrontCamera { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.SilentVideoFrontCamera); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.SilentVideoFrontCamera, value); } }
        [CodeGen]
        public bool SupportsDynamicRefresh { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.SupportsDynamicRefresh); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.SupportsDynamicRefresh, value); } }
        [CodeGen]
        public bool _DesignerLocked { get { return Utils.IsFlagSet(mLogicFlags2, (uint)eLogicFlags2.DesignerLocked); } set { Utils.UpdateFlags(ref mLogicFlags2, (uint)eLogicFlags2.DesignerLocked, value); } }
        #endregion LogicFlags2

        #region RenderingFlags6

        [CodeGen]
        public bool AllowHorizontalScrolling { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.AllowHorizontalScrolling); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.AllowHorizontalScrolling, value); } }
        [CodeGen]
        public bool DoNotShowGridHeader { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.DoNotShowGridHeader); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.DoNotShowGridHeader, value); } }
        [CodeGen]
        public bool DoNotShowTopicHeaders { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.DoNotShowTopicHeaders); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.DoNotShowTopicHeaders, value); } }
        [CodeGen]
        public bool ExtendScreenAnswersAboveTopics { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.ExtendScreenAnswersAboveTopics); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.ExtendScreenAnswersAboveTopics, value); } }
        [CodeGen]
        public bool ExtendScreenShowInstructions { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.ExtendScreenShowInstructions); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.ExtendScreenShowInstructions, value); } }
        [CodeGen]
        public bool ExtendScreenShowTopicImages { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.ExtendScreenShowTopicImages); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.ExtendScreenShowTopicImages, value); } }
        [CodeGen]
        public bool HeaderAttachmentFullWidth { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.HeaderAttachmentFullWidth); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.HeaderAttachmentFullWidth, value); } }
        [CodeGen]
        public bool HeaderImageAttachAutoAdvanceOnClick { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.HeaderImageAttachAutoAdvanceOnClick); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.HeaderImageAttachAutoAdvanceOnClick, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenAnswersAboveTopics { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyExtendScreenAnswersAboveTopics); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyExtendScreenAnswersAboveTopics, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenShowAnswersSummary { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyExtendScreenShowAnswersSummary); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyExtendScreenShowAnswersSummary, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenShowInstructions { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyExtendScreenShowInstructions); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyExtendScreenShowInstructions, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenShowTopicImages { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyExtendScreenShowTopicImages); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyExtendScreenShowTopicImages, value); } }
        [CodeGen]
        public bool PositionTopicsOnImageUnorderedMode { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.PositionTopicsOnImageUnorderedMode); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.PositionTopicsOnImageUnorderedMode, value); } }
        [CodeGen]
        public bool PresentTopicsHorizontally { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.PresentTopicsHorizontally); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.PresentTopicsHorizontally, value); } }
        [CodeGen]
        public bool RenderAsHighlightBorder { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.RenderAsHighlightBorder); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.RenderAsHighlightBorder, value); } }
        [CodeGen]
        public bool RenderAsMaxDiff { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.RenderAsMaxDiff); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.RenderAsMaxDiff, value); } }
        [CodeGen]
        public bool ShowHeadersFlat { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.ShowHeadersFlat); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.ShowHeadersFlat, value); } }
        [CodeGen]
        public bool ShowRegionsBorder { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.ShowRegionsBorder); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.ShowRegionsBorder, value); } }
        [CodeGen]
        public bool ShowRightStatementAligned { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.ShowRightStatementAligned); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.ShowRightStatementAligned, value); } }
        [CodeGen]
        public bool ShowTotalNumericBottom { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.ShowTotalNumericBottom); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.ShowTotalNumericBottom, value); } }
        [CodeGen]
        public bool SilentCaptureResult { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.SilentCaptureResult); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.SilentCaptureResult, value); } }
        [CodeGen]
        public bool OverrideSurveyShowNumericSeparators { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyShowNumericSeparators); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyShowNumericSeparators, value); } }
        [CodeGen]
        public bool ShowNumericSeparators { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.ShowNumericSeparators); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.ShowNumericSeparators, value); } }
        [CodeGen]
        public bool OverrideSurveySplitGridQuestions { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveySplitGridQuestions); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveySplitGridQuestions, value); } }
        [CodeGen]
        public bool SplitGridQuestions { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.SplitGridQuestions); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.SplitGridQuestions, value); } }
        [CodeGen]
        public bool OverrideSurveyUseCAWIGenericDesign { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyUseCAWIGenericDesign); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyUseCAWIGenericDesign, value); } }
        [CodeGen]
        public bool UseCAWIGenericDesign { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.UseCAWIGenericDesign); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.UseCAWIGenericDesign, value); } }
        [CodeGen]
        public bool OverrideSurveyMultimediaQuestionHideAddFromGallery { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyMultimediaQuestionHideAddFromGallery); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyMultimediaQuestionHideAddFromGallery, value); } }
        [CodeGen]
        public bool MultimediaQuestionHideAddFromGallery { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.MultimediaQuestionHideAddFromGallery); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.MultimediaQuestionHideAddFromGallery, value); } }
        [CodeGen]
        public bool OverrideSurveyEnforceHTMLAlways { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyEnforceHTMLAlways); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.OverrideSurveyEnforceHTMLAlways, value); } }
        [CodeGen]
        public bool EnforceHTMLAlways { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.EnforceHTMLAlways); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.EnforceHTMLAlways, value); } }
        [CodeGen]
        public bool CollectDocument { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.CollectDocument); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.CollectDocument, value); } }
        [CodeGen]
        public bool RenderAsExpanded { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.RenderAsExpanded); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.RenderAsExpanded, value); } }
        [CodeGen]
        public bool RenderAsCarousel { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.RenderAsCarousel); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.RenderAsCarousel, value); } }
        [CodeGen]
        public bool Force24HoursFormat { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.Force24HoursFormat); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.Force24HoursFormat, value); } }
        [CodeGen]
        public bool Force12HoursFormat { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.Force12HoursFormat); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.Force12HoursFormat, value); } }
        [CodeGen]
        public bool CollectCustom { get { return Utils.IsFlagSet(mRenderingFlags6, (long)eRenderingFlags6.CollectCustom); } set { Utils.UpdateFlags(ref mRenderingFlags6, (long)eRenderingFlags6.CollectCustom, value); } }
        #endregion RenderingFlags6

        #region RenderingFlags2

        [CodeGen]
        public bool AllowManualInput { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.AllowManualInput); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.AllowManualInput, value); } }
        [CodeGen]
        public bool ClearInvisible { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.ClearInvisible); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.ClearInvisible, value); } }
        [CodeGen]
        public bool DisplayAttachmensInBody { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.DisplayAttachmensInBody); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.DisplayAttachmensInBody, value); } }
        [CodeGen]
        public bool DoNotAutoFitAttachments { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.DoNotAutoFitAttachments); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.DoNotAutoFitAttachments, value); } }
        [CodeGen]
        public bool DoNotShowHScrollInList { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.DoNotShowHScrollInList); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.DoNotShowHScrollInList, value); } }
        [CodeGen]
        public bool DoNotShowScrollInRTF { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.DoNotShowScrollInRTF); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.DoNotShowScrollInRTF, value); } }
        [CodeGen]
        public bool FlipScale { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.FlipScale); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.FlipScale, value); } }
        [CodeGen]
        public bool HideAttachmentPrevNext { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.HideAttachmentPrevNext); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.HideAttachmentPrevNext, value); } }
        [CodeGen]
        public bool HideQuestionIndex { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.HideQuestionIndex); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.HideQuestionIndex, value); } }
        [CodeGen]
        public bool LimitCounter { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.LimitCounter); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.LimitCounter, value); } }
        [CodeGen]
        public bool ListSourceLocation { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.ListSourceLocation); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.ListSourceLocation, value); } }
        [CodeGen]
        public bool ListSourceStore { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.ListSourceStore); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.ListSourceStore, value); } }
        [CodeGen]
        public bool ListSourceSubjectStore { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.ListSourceSubjectStore); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.ListSourceSubjectStore, value); } }
        [CodeGen]
        public bool NoButton { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.NoButton); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.NoButton, value); } }
        [CodeGen]
        public bool NoRTFRTL { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.NoRTFRTL); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.NoRTFRTL, value); } }
        [CodeGen]
        public bool NoSeconds { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.NoSeconds); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.NoSeconds, value); } }
        [CodeGen]
        public bool OnlyIntegerInput { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.OnlyIntegerInput); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.OnlyIntegerInput, value); } }
        [CodeGen]
        public bool OnlyNumericInput { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.OnlyNumericInput); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.OnlyNumericInput, value); } }
        [CodeGen]
        public bool OverrideSurveyClearInvisible { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.OverrideSurveyClearInvisible); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.OverrideSurveyClearInvisible, value); } }
        [CodeGen]
        public bool ShowAsPaintOnImage { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.ShowAsPaintOnImage); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.ShowAsPaintOnImage, value); } }
        [CodeGen]
        public bool StartEmpty { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.StartEmpty); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.StartEmpty, value); } }
        [CodeGen]
        public bool TopicInline { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.TopicInline); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.TopicInline, value); } }
        [CodeGen]
        public bool UseScaleRandom { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.UseScaleRandom); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.UseScaleRandom, value); } }
        [CodeGen]
        public bool INTERNALDontUseRTF { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.DontUseRTF); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.DontUseRTF, value); } }
        [CodeGen]
        public bool INTERNALHasRTF { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.HasRTF); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.HasRTF, value); } }
        [CodeGen]
        public bool INTERNALUseCustomAPanelHeight { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.UseCustomAPanelHeight); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.UseCustomAPanelHeight, value); } }
        [CodeGen]
        public bool INTERNALUseCustomQPanelHeight { get { return Utils.IsFlagSet(mRenderingFlags2, (uint)eRenderingFlags2.UseCustomQPanelHeight); } set { Utils.UpdateFlags(ref mRenderingFlags2, (uint)eRenderingFlags2.UseCustomQPanelHeight, value); } }
        #endregion RenderingFlags2

        #region RenderingFlags4

        [CodeGen]
        public bool AllowMultipleGpsLocations { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.AllowMultipleGpsLocations); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.AllowMultipleGpsLocations, value); } }
        [CodeGen]
        public bool DoNotUseHtml { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.DoNotUseHtml); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.DoNotUseHtml, value); } }
        [CodeGen]
        public bool DoNotUseSurveyShowInstructionAboveQuestion { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.DoNotUseSurveyShowInstructionAboveQuestion); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.DoNotUseSurveyShowInstructionAboveQuestion, value); } }
        [CodeGen]
        public bool ExportAsSingleColumn { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.ExportAsSingleColumn); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.ExportAsSingleColumn, value); } }
        [CodeGen]
        public bool HideAnswerCheck { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.HideAnswerCheck); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.HideAnswerCheck, value); } }
        [CodeGen]
        public bool HideAttachmentDetailsToolBar { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.HideAttachmentDetailsToolBar); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.HideAttachmentDetailsToolBar, value); } }
        [CodeGen]
        public bool HideCurrentRate { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.HideCurrentRate); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.HideCurrentRate, value); } }
        [CodeGen]
        public bool HideResetButton { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.HideResetButton); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.HideResetButton, value); } }
        [CodeGen]
        public bool IgnoreValidationRulesOnDummy { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.IgnoreValidationRulesOnDummy); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.IgnoreValidationRulesOnDummy, value); } }
        [CodeGen]
        public bool LegacyAttachmentsInBody { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.LegacyAttachmentsInBody); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.LegacyAttachmentsInBody, value); } }
        [CodeGen]
        public bool NeutralCounterColors { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.NeutralCounterColors); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.NeutralCounterColors, value); } }
        [CodeGen]
        public bool OverrideSurveyDoNotUseHtml { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.OverrideSurveyDoNotUseHtml); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.OverrideSurveyDoNotUseHtml, value); } }
        [CodeGen]
        public bool OverrideSurveyUseAdvancedRenderingMode { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.OverrideSurveyUseAdvancedRenderingMode); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.OverrideSurveyUseAdvancedRenderingMode, value); } }
        [CodeGen]
        public bool RenderAsPath { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.RenderAsPath); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.RenderAsPath, value); } }
        [CodeGen]
        public bool RenderAsPolygon { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.RenderAsPolygon); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.RenderAsPolygon, value); } }
        [CodeGen]
        public bool RenderAsRankScale { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.RenderAsRankScale); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.RenderAsRankScale, value); } }
        [CodeGen]
        public bool RenderAsRankScaleGrid { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.RenderAsRankScaleGrid); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.RenderAsRankScaleGrid, value); } }
        [CodeGen]
        public bool RenderAsTwoStatementsTable { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.RenderAsTwoStatementsTable); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.RenderAsTwoStatementsTable, value); } }
        [CodeGen]
        public bool SelectFromMap { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.SelectFromMap); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.SelectFromMap, value); } }
        [CodeGen]
        public bool SelectFromMapOffline { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.SelectFromMapOffline); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.SelectFromMapOffline, value); } }
        [CodeGen]
        public bool SetAsInterviewLocation { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.SetAsInterviewLocation); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.SetAsInterviewLocation, value); } }
        [CodeGen]
        public bool ShowInstructionAboveQuestion { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.ShowInstructionAboveQuestion); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.ShowInstructionAboveQuestion, value); } }
        [CodeGen]
        public bool ShowNFC { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.ShowNFC); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.ShowNFC, value); } }
        [CodeGen]
        public bool ShowTableBorders { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.ShowTableBorders); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.ShowTableBorders, value); } }
        [CodeGen]
        public bool SmallAnswerText { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.SmallAnswerText); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.SmallAnswerText, value); } }
        [CodeGen]
        public bool SmallTopicText { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.SmallTopicText); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.SmallTopicText, value); } }
        [CodeGen]
        public bool UseAdvancedAnswerTopicAlignment { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.UseAdvancedAnswerTopicAlignment); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.UseAdvancedAnswerTopicAlignment, value); } }
        [CodeGen]
        public bool UseAdvancedRenderingMode { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.UseAdvancedRenderingMode); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.UseAdvancedRenderingMode, value); } }
        [CodeGen]
        public bool WasAnswerFromList { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.WasAnswerFromList); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.WasAnswerFromList, value); } }
        [CodeGen]
        public bool WasListSource { get { return Utils.IsFlagSet(mRenderingFlags4, (uint)eRenderingFlags4.WasListSource); } set { Utils.UpdateFlags(ref mRenderingFlags4, (uint)eRenderingFlags4.WasListSource, value); } }
        #endregion RenderingFlags4

        #region LogicFlags

        [CodeGen]
        public bool AlwaysResetBeforeShow { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.AlwaysResetBeforeShow); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.AlwaysResetBeforeShow, value); } }
        [CodeGen]
        public bool CalcOnlyOneTime { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.CalcOnlyOneTime); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.CalcOnlyOneTime, value); } }
        [CodeGen]
        public bool CalculateExpression { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.CalculateExpression); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.CalculateExpression, value); } }
        [CodeGen]
        public bool CountersStartAsZero { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.CountersStartAsZero); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.CountersStartAsZero, value); } }
        [CodeGen]
        public bool DoNotBreakToRangesDistrib { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotBreakToRangesDistrib); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotBreakToRangesDistrib, value); } }
        [CodeGen]
        public bool DoNotClearAnswerWhenGoingBack { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotClearAnswerWhenGoingBack); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotClearAnswerWhenGoingBack, value); } }
        [CodeGen]
        public bool DoNotIncludeAsDistrib { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotIncludeAsDistrib); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotIncludeAsDistrib, value); } }
        [CodeGen]
        public bool DoNotIncludeAsPerformance { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotIncludeAsPerformance); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotIncludeAsPerformance, value); } }
        [CodeGen]
        public bool DoNotIncludeAsVisit { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotIncludeAsVisit); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotIncludeAsVisit, value); } }
        [CodeGen]
        public bool DoNotRandom { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotRandom); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotRandom, value); } }
        [CodeGen]
        public bool DoNotReport { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotReport); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotReport, value); } }
        [CodeGen]
        public bool DoNotReview { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotReview); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotReview, value); } }
        [CodeGen]
        public bool DoNotShowToSurveyor { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotShowToSurveyor); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotShowToSurveyor, value); } }
        [CodeGen]
        public bool DoNotSmoothDistrib { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.DoNotSmoothDistrib); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.DoNotSmoothDistrib, value); } }
        [CodeGen]
        public bool ExportAsText { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.ExportAsText); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.ExportAsText, value); } }
        [CodeGen]
        public bool ExportBothWays { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.ExportBothWays); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.ExportBothWays, value); } }
        [CodeGen]
        public bool ExportTopicsUnSplited { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.ExportTopicsUnSplited); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.ExportTopicsUnSplited, value); } }
        [CodeGen]
        public bool IncludeInSelectedAnswers { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.IncludeInSubjectSelectedAnswers); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.IncludeInSubjectSelectedAnswers, value); } }
        [CodeGen]
        public bool IsChapterHeader { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.IsChapterHeader); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.IsChapterHeader, value); } }
        [CodeGen]
        public bool IsSingleStopper { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.IsSingleStopper); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.IsSingleStopper, value); } }
        [CodeGen]
        public bool KeepClickOrder { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.KeepClickOrder); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.KeepClickOrder, value); } }
        [CodeGen]
        public bool KeepCounterTimes { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.KeepCounterTimes); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.KeepCounterTimes, value); } }
        [CodeGen]
        public bool MustReachGlobalMax { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.MustReachGlobalMax); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.MustReachGlobalMax, value); } }
        [CodeGen]
        public bool OtherSpecAtEnd { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.OtherSpecAtEnd); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.OtherSpecAtEnd, value); } }
        [CodeGen]
        public bool RecalcOnReview { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.ReclacOnReview); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.ReclacOnReview, value); } }
        [CodeGen]
        public bool ReportAsLongText { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.ReportAsLongText); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.ReportAsLongText, value); } }
        [CodeGen]
        public bool ReportUnMergeAnswers { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.ReportUnMergeAnswers); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.ReportUnMergeAnswers, value); } }
        [CodeGen]
        public bool ScoreForUnanswered { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.ScoreForUnanswered); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.ScoreForUnanswered, value); } }
        [CodeGen]
        public bool SupportClientSide { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.SupportClientSide); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.SupportClientSide, value); } }
        [CodeGen]
        public bool SupportGlobalMax { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.SupportGlobalMax); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.SupportGlobalMax, value); } }
        [CodeGen]
        public bool TreatAsTimeSpan { get { return Utils.IsFlagSet(mLogicFlags, (uint)eLogicFlags.TreatAsTimeSpan); } set { Utils.UpdateFlags(ref mLogicFlags, (uint)eLogicFlags.TreatAsTimeSpan, value); } }
        #endregion LogicFlags

        #region RenderingFlags5

        [CodeGen]
        public bool AutoCompleteModeStartsWith { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.AutoCompleteModeStartsWith); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.AutoCompleteModeStartsWith, value); } }
        [CodeGen]
        public bool EnforceHtmlForMixedAnswersAndTopics { get { return !Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.DoNotEnforceHtmlForMixedAnswersAndTopics); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.DoNotEnforceHtmlForMixedAnswersAndTopics, !value); } }
        [CodeGen]
        public bool ExtendScreenEnable { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenEnable); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenEnable, value); } }
        [CodeGen]
        public bool ExtendScreenShowAnswerImages { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowAnswerImages); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowAnswerImages, value); } }
        [CodeGen]
        public bool ExtendScreenShowAnswers { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowAnswers); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowAnswers, value); } }
        [CodeGen]
        public bool ExtendScreenShowAnswersSummary { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowAnswersSummary); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowAnswersSummary, value); } }
        [CodeGen]
        public bool ExtendScreenShowAttachments { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowAttachments); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowAttachments, value); } }
        [CodeGen]
        public bool ExtendScreenShowQuestionText { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowQuestionText); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowQuestionText, value); } }
        [CodeGen]
        public bool ExtendScreenShowTopics { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowTopics); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ExtendScreenShowTopics, value); } }
        [CodeGen]
        public bool HideMinimumTimeCountdownBanner { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.HideMinimumTimeCountdownBanner); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.HideMinimumTimeCountdownBanner, value); } }
        [CodeGen]
        public bool IgnoreClicksOnImages { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.IgnoreClicksOnImages); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.IgnoreClicksOnImages, value); } }
        [CodeGen]
        public bool IgnoreTransparentRegions { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.IgnoreTransparentRegions); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.IgnoreTransparentRegions, value); } }
        [CodeGen]
        public bool OverrideSurveyEnforceHtmlForMixedAnswersAndTopics { get { return !Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.DoNotOverrideSurveyEnforceHtmlForMixedAnswersAndTopics); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.DoNotOverrideSurveyEnforceHtmlForMixedAnswersAndTopics, !value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenAnswerColumnCount { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenAnswerColumnCount); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenAnswerColumnCount, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenEnable { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenEnable); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenEnable, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenShowAnswerImages { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowAnswerImages); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowAnswerImages, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenShowAnswers { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowAnswers); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowAnswers, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenShowAttachments { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowAttachments); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowAttachments, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenShowQuestionText { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowQuestionText); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowQuestionText, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenShowTopics { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowTopics); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenShowTopics, value); } }
        [CodeGen]
        public bool OverrideSurveyExtendScreenTopicColumnCount { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenTopicColumnCount); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.OverrideSurveyExtendScreenTopicColumnCount, value); } }
        [CodeGen]
        public bool OverrideSurveyUseAdvancedAnswerTopicAlignment { get { return !Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.DoNotOverrideSurveyUseAdvancedAnswerTopicAlignment); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.DoNotOverrideSurveyUseAdvancedAnswerTopicAlignment, !value); } }
        [CodeGen]
        public bool PaintOnImageShowZoomControl { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.PaintOnImageShowZoomControl); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.PaintOnImageShowZoomControl, value); } }
        [CodeGen]
        public bool RenderAsSlider { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.RenderAsSlider); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.RenderAsSlider, value); } }
        [CodeGen]
        public bool RenderAsTextHighlighting { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.RenderAsTextHighlighting); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.RenderAsTextHighlighting, value); } }
        [CodeGen]
        public bool SelectFromMapOfflineCities { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.SelectFromMapOfflineCities); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.SelectFromMapOfflineCities, value); } }
        [CodeGen]
        public bool ShowForwardButtonBeforeMinimumTimeHasElapsed { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ShowForwardButtonBeforeMinimumTimeHasElapsed); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ShowForwardButtonBeforeMinimumTimeHasElapsed, value); } }
        [CodeGen]
        public bool TextHighlightingHighlightHidden { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.TextHighlightingHighlightHidden); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.TextHighlightingHighlightHidden, value); } }
        [CodeGen]
        public bool TextHighlightingUnderlineVisible { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.TextHighlightingUnderlineVisible); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.TextHighlightingUnderlineVisible, value); } }
        [CodeGen]
        public bool ShowAsRatingBar { get { return Utils.IsFlagSet(mRenderingFlags5, (uint)eRenderingFlags5.ShowAsRatingBar); } set { Utils.UpdateFlags(ref mRenderingFlags5, (uint)eRenderingFlags5.ShowAsRatingBar, value); } }
        #endregion RenderingFlags5

        #region ReportFlags

        [CodeGen]
        public bool DoNotReportOtherSpec { get { return Utils.IsFlagSet(mReportFlags, (uint)eReportFlags.DoNotReportOtherSpec); } set { Utils.UpdateFlags(ref mReportFlags, (uint)eReportFlags.DoNotReportOtherSpec, value); } }
        [CodeGen]
        public bool DoNotReportAll { get { return Utils.IsFlagSet(mReportFlags, (uint)eReportFlags.DoNotReportAnswer); } set { Utils.UpdateFlags(ref mReportFlags, (uint)eReportFlags.DoNotReportAnswer, value); } }
        #endregion ReportFlags

        #region MSExport

        [CodeGen]
        public bool ExportMSAsCheckedUnchecked { get { return Utils.IsFlagSet(mMSExport, (uint)eMSExportProper.ExportMSAsCheckedUnchecked); } set { Utils.UpdateFlags(ref mMSExport, (uint)eMSExportProper.ExportMSAsCheckedUnchecked, value); } }
        [CodeGen]
        public bool ExportMSAsMultiVariable { get { return Utils.IsFlagSet(mMSExport, (uint)eMSExportProper.ExportMSAsMultiVariable); } set { Utils.UpdateFlags(ref mMSExport, (uint)eMSExportProper.ExportMSAsMultiVariable, value); } }
        [CodeGen]
        public bool ExportMSAsSingleVariable { get { return Utils.IsFlagSet(mMSExport, (uint)eMSExportProper.ExportMSAsSingleVariable); } set { Utils.UpdateFlags(ref mMSExport, (uint)eMSExportProper.ExportMSAsSingleVariable, value); } }
        #endregion MSExport

        #region LogicFlags3

        [CodeGen]
        public bool SilentScreenshot { get { return Utils.IsFlagSet(mLogicFlags3, (long)eLogicFlags3.SilentScreenshot); } set { Utils.UpdateFlags(ref mLogicFlags3, (long)eLogicFlags3.SilentScreenshot, value); } }
        #endregion LogicFlags3

    }
}
