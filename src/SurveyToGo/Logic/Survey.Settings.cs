using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Survey settings: the flag words and their bits, the stored values, the values kept in
    /// InternalProps, the Effective* values and the read-only views.
    /// </summary>
    public partial class Survey
    {
        #region Flag words

        public uint Flags { get { return mFlags; } set { mFlags = value; } }
        public uint SurveyFlags2 { get { return mSurveyFlags2; } set { mSurveyFlags2 = value; } }
        public uint SurveyFlags3 { get { return mSurveyFlags3; } set { mSurveyFlags3 = value; } }
        public long SurveyFlags4 { get { return mSurveyFlags4; } set { mSurveyFlags4 = value; } }

        /// <summary>
        /// The fifth flag word has no column of its own; it is kept in InternalProps.
        /// </summary>
        public long SurveyFlags5
        {
            get { return mInternalProps.GetLong(SurveyInternalProps.eColumns.SurveyFlags5, 0L); }
            set { mInternalProps.SetLongOrClear(SurveyInternalProps.eColumns.SurveyFlags5, value, 0L); }
        }

        private bool IsSet(eSurveyFlags inFlag) { return Utils.IsFlagSet(mFlags, (uint)inFlag); }
        private void Set(eSurveyFlags inFlag, bool inValue) { Utils.UpdateFlags(ref mFlags, (uint)inFlag, inValue); }
        private bool IsSet(eSurveyFlags2 inFlag) { return Utils.IsFlagSet(mSurveyFlags2, (uint)inFlag); }
        private void Set(eSurveyFlags2 inFlag, bool inValue) { Utils.UpdateFlags(ref mSurveyFlags2, (uint)inFlag, inValue); }
        private bool IsSet(eSurveyFlags3 inFlag) { return Utils.IsFlagSet(mSurveyFlags3, (uint)inFlag); }
        private void Set(eSurveyFlags3 inFlag, bool inValue) { Utils.UpdateFlags(ref mSurveyFlags3, (uint)inFlag, inValue); }
        private bool IsSet(eSurveyFlags4 inFlag) { return Utils.IsFlagSet(mSurveyFlags4, (long)inFlag); }
        private void Set(eSurveyFlags4 inFlag, bool inValue) { Utils.UpdateFlags(ref mSurveyFlags4, (long)inFlag, inValue); }
        private bool IsSet(eSurveyFlags5 inFlag) { return Utils.IsFlagSet(SurveyFlags5, (long)inFlag); }
        private void Set(eSurveyFlags5 inFlag, bool inValue) { long flags = SurveyFlags5; Utils.UpdateFlags(ref flags, (long)inFlag, inValue); SurveyFlags5 = flags; }

        #endregion

        #region eSurveyFlags bits
        public bool AcceptMultimedia { get { return IsSet(eSurveyFlags.AcceptMultimedia); } set { Set(eSurveyFlags.AcceptMultimedia, value); } }
        public bool AddShortcut { get { return IsSet(eSurveyFlags.AddShortcut); } set { Set(eSurveyFlags.AddShortcut, value); } }
        public bool ChpaterJumpsAreWild { get { return IsSet(eSurveyFlags.ChpaterJumpsAreWild); } set { Set(eSurveyFlags.ChpaterJumpsAreWild, value); } }
        public bool DoNotAllowCancel { get { return IsSet(eSurveyFlags.DontAllowCancel); } set { Set(eSurveyFlags.DontAllowCancel, value); } }
        public bool DoNotAllowSurveyorSave { get { return IsSet(eSurveyFlags.DoNotAllowSurveyorSave); } set { Set(eSurveyFlags.DoNotAllowSurveyorSave, value); } }
        public bool DoNotClearInvisible { get { return IsSet(eSurveyFlags.DoNotClearInvisible); } set { Set(eSurveyFlags.DoNotClearInvisible, value); } }
        public bool DontAllowEarlyCompletion { get { return IsSet(eSurveyFlags.DontAllowEarlyCompletion); } set { Set(eSurveyFlags.DontAllowEarlyCompletion, value); } }
        public bool DontAllowEdit { get { return IsSet(eSurveyFlags.DontAllowEdit); } set { Set(eSurveyFlags.DontAllowEdit, value); } }
        public bool HideBack { get { return IsSet(eSurveyFlags.HideBack); } set { Set(eSurveyFlags.HideBack, value); } }
        public bool HideEnd { get { return IsSet(eSurveyFlags.HideEnd); } set { Set(eSurveyFlags.HideEnd, value); } }
        public bool HideFast { get { return IsSet(eSurveyFlags.HideFast); } set { Set(eSurveyFlags.HideFast, value); } }
        public bool HideSaveButton { get { return IsSet(eSurveyFlags.HideSaveButton); } set { Set(eSurveyFlags.HideSaveButton, value); } }
        public bool HideYellowNote { get { return IsSet(eSurveyFlags.HideYellowNote); } set { Set(eSurveyFlags.HideYellowNote, value); } }
        public bool INTERNALDefaultUseCustomAPanelHeight { get { return IsSet(eSurveyFlags.DefaultUseCustomAPanelHeight); } set { Set(eSurveyFlags.DefaultUseCustomAPanelHeight, value); } }
        public bool INTERNALDefaultUseCustomQPanelHeight { get { return IsSet(eSurveyFlags.DefaultUseCustomQPanelHeight); } set { Set(eSurveyFlags.DefaultUseCustomQPanelHeight, value); } }
        public bool NoAutomaticReportIndexGen { get { return IsSet(eSurveyFlags.NoAutomaticReportIndexGen); } set { Set(eSurveyFlags.NoAutomaticReportIndexGen, value); } }
        public bool NotVisibleInList { get { return IsSet(eSurveyFlags.NotVisibleInList); } set { Set(eSurveyFlags.NotVisibleInList, value); } }
        public bool PromptOnCancel { get { return IsSet(eSurveyFlags.PromptOnCancel); } set { Set(eSurveyFlags.PromptOnCancel, value); } }
        public bool PromptOnFilter { get { return IsSet(eSurveyFlags.PromptOnFilter); } set { Set(eSurveyFlags.PromptOnFilter, value); } }
        public bool PromptOnSubmit { get { return IsSet(eSurveyFlags.PromptOnSubmit); } set { Set(eSurveyFlags.PromptOnSubmit, value); } }
        public bool Review { get { return IsSet(eSurveyFlags.Review); } set { Set(eSurveyFlags.Review, value); } }
        public bool RunInLoop { get { return IsSet(eSurveyFlags.RunInLoop); } set { Set(eSurveyFlags.RunInLoop, value); } }
        public bool ShowChapterLocation { get { return IsSet(eSurveyFlags.ShowChapterLocation); } set { Set(eSurveyFlags.ShowChapterLocation, value); } }
        public bool ShowHeaderPanel { get { return IsSet(eSurveyFlags.ShowHeaderPanel); } set { Set(eSurveyFlags.ShowHeaderPanel, value); } }
        public bool ShowQuestionIndices { get { return IsSet(eSurveyFlags.ShowQuestionIndices); } set { Set(eSurveyFlags.ShowQuestionIndices, value); } }
        public bool ShowSerialIndicator { get { return IsSet(eSurveyFlags.ShowSerialIndicator); } set { Set(eSurveyFlags.ShowSerialIndicator, value); } }
        public bool UseDescriptionInTitle { get { return IsSet(eSurveyFlags.UseDescriptionInTitle); } set { Set(eSurveyFlags.UseDescriptionInTitle, value); } }
        public bool UseShortIDAsIdx { get { return IsSet(eSurveyFlags.UseShortIDAsIdx); } set { Set(eSurveyFlags.UseShortIDAsIdx, value); } }
        #endregion

        #region eSurveyFlags2 bits
        public bool AllowFastSwitch { get { return IsSet(eSurveyFlags2.AllowFastSwitch); } set { Set(eSurveyFlags2.AllowFastSwitch, value); } }
        public bool DisallowDeleteSubjects { get { return IsSet(eSurveyFlags2.DisallowDeleteSubjects); } set { Set(eSurveyFlags2.DisallowDeleteSubjects, value); } }
        public bool DoNotModifyFiltered { get { return IsSet(eSurveyFlags2.DoNotModifyFiltered); } set { Set(eSurveyFlags2.DoNotModifyFiltered, value); } }
        public bool DoNotPrintQuestionNumbers { get { return IsSet(eSurveyFlags2.DoNotPrintQuestionNumbers); } set { Set(eSurveyFlags2.DoNotPrintQuestionNumbers, value); } }
        public bool DoNotPromptAnyMsgOnCancel { get { return IsSet(eSurveyFlags2.DoNotPromptAnyMsgOnCancel); } set { Set(eSurveyFlags2.DoNotPromptAnyMsgOnCancel, value); } }
        public bool DoNotPromptAnyMsgOnFilter { get { return IsSet(eSurveyFlags2.DoNotPromptAnyMsgOnFilter); } set { Set(eSurveyFlags2.DoNotPromptAnyMsgOnFilter, value); } }
        public bool DoNotRequirePassForReset { get { return IsSet(eSurveyFlags2.DoNotRequirePassForReset); } set { Set(eSurveyFlags2.DoNotRequirePassForReset, value); } }
        public bool DoNotShowCollectMultiMedia { get { return IsSet(eSurveyFlags2.DoNotShowCollectMultiMedia); } set { Set(eSurveyFlags2.DoNotShowCollectMultiMedia, value); } }
        public bool DoNotShowNumOfQuestions { get { return IsSet(eSurveyFlags2.DoNotShowNumOfQuestions); } set { Set(eSurveyFlags2.DoNotShowNumOfQuestions, value); } }
        public bool DoNotUseGlobalScript { get { return IsSet(eSurveyFlags2.DoNotUseGlobalScript); } set { Set(eSurveyFlags2.DoNotUseGlobalScript, value); } }
        public bool DoNotUseOrgScript { get { return IsSet(eSurveyFlags2.DoNotUseOrgScript); } set { Set(eSurveyFlags2.DoNotUseOrgScript, value); } }
        public bool FullScreen { get { return IsSet(eSurveyFlags2.FullScreen); } set { Set(eSurveyFlags2.FullScreen, value); } }
        public bool GlobalQuotas { get { return IsSet(eSurveyFlags2.GlobalQuotas); } set { Set(eSurveyFlags2.GlobalQuotas, value); } }
        public bool HideButtons { get { return IsSet(eSurveyFlags2.HideButtons); } set { Set(eSurveyFlags2.HideButtons, value); } }
        public bool HideChildSurveyMenu { get { return IsSet(eSurveyFlags2.HideChildSurveyMenu); } set { Set(eSurveyFlags2.HideChildSurveyMenu, value); } }
        public bool HideQuestionInstructions { get { return IsSet(eSurveyFlags2.HideQuestionInstructions); } set { Set(eSurveyFlags2.HideQuestionInstructions, value); } }
        public bool HideQuestionInstructionsPrint { get { return IsSet(eSurveyFlags2.HideQuestionInstructionsPrint); } set { Set(eSurveyFlags2.HideQuestionInstructionsPrint, value); } }
        public bool IsSurveyRTL { get { return IsSet(eSurveyFlags2.IsSurveyRTL); } set { Set(eSurveyFlags2.IsSurveyRTL, value); } }
        public bool LiveQuotas { get { return IsSet(eSurveyFlags2.LiveQuotas); } set { Set(eSurveyFlags2.LiveQuotas, value); } }
        public bool MainScoreIsFromSubScores { get { return IsSet(eSurveyFlags2.MainScoreIsFromSubScores); } set { Set(eSurveyFlags2.MainScoreIsFromSubScores, value); } }
        public bool PrintRules { get { return IsSet(eSurveyFlags2.PrintRules); } set { Set(eSurveyFlags2.PrintRules, value); } }
        public bool ResultAttachmentStartAsDoNotReport { get { return IsSet(eSurveyFlags2.ResultAttachmentStartAsDoNotReport); } set { Set(eSurveyFlags2.ResultAttachmentStartAsDoNotReport, value); } }
        public bool ShowAndroidFFFB { get { return IsSet(eSurveyFlags2.ShowAndroidFFFB); } set { Set(eSurveyFlags2.ShowAndroidFFFB, value); } }
        public bool ShowHTMLEditor { get { return IsSet(eSurveyFlags2.ShowHTMLEditor); } set { Set(eSurveyFlags2.ShowHTMLEditor, value); } }
        public bool ShowPicButton { get { return IsSet(eSurveyFlags2.ShowPicButton); } set { Set(eSurveyFlags2.ShowPicButton, value); } }
        public bool ShowResetButton { get { return IsSet(eSurveyFlags2.ShowResetButton); } set { Set(eSurveyFlags2.ShowResetButton, value); } }
        public bool ShowSoundRec { get { return IsSet(eSurveyFlags2.ShowSoundRec); } set { Set(eSurveyFlags2.ShowSoundRec, value); } }
        public bool SubScoresAreFlat { get { return IsSet(eSurveyFlags2.SubScoresAreFlat); } set { Set(eSurveyFlags2.SubScoresAreFlat, value); } }
        public bool TakeMultiplePics { get { return IsSet(eSurveyFlags2.TakeMultiplePics); } set { Set(eSurveyFlags2.TakeMultiplePics, value); } }
        public bool WasEverInProduction { get { return IsSet(eSurveyFlags2.WasEverInProduction); } set { Set(eSurveyFlags2.WasEverInProduction, value); } }
        #endregion

        #region eSurveyFlags3 bits
        public bool AcceptNFC { get { return IsSet(eSurveyFlags3.AcceptNFC); } set { Set(eSurveyFlags3.AcceptNFC, value); } }
        public bool AllowDeleteOfIncompleteInterviewsOnly { get { return IsSet(eSurveyFlags3.AllowDeleteOfIncompleteInterviewsOnly); } set { Set(eSurveyFlags3.AllowDeleteOfIncompleteInterviewsOnly, value); } }
        public bool AllowDuplicateCodingsForAnswers { get { return IsSet(eSurveyFlags3.AllowDuplicateCodingsForAnswers); } set { Set(eSurveyFlags3.AllowDuplicateCodingsForAnswers, value); } }
        public bool AllowEmptyHtmlText { get { return IsSet(eSurveyFlags3.AllowEmptyHtmlText); } set { Set(eSurveyFlags3.AllowEmptyHtmlText, value); } }
        public bool DisallowViewingIncompleteInterviews { get { return IsSet(eSurveyFlags3.DisallowViewingIncompleteInterviews); } set { Set(eSurveyFlags3.DisallowViewingIncompleteInterviews, value); } }
        public bool DoNotScaleAndroidImages { get { return IsSet(eSurveyFlags3.DoNotScaleAndroidImages); } set { Set(eSurveyFlags3.DoNotScaleAndroidImages, value); } }
        public bool DoNotStretchLogo { get { return IsSet(eSurveyFlags3.DoNotStretchLogo); } set { Set(eSurveyFlags3.DoNotStretchLogo, value); } }
        public bool DoNotUseHtml { get { return IsSet(eSurveyFlags3.DoNotUseHtml); } set { Set(eSurveyFlags3.DoNotUseHtml, value); } }
        public bool DoNotUseHtmlInAnswersAndTopics { get { return IsSet(eSurveyFlags3.DoNotUseHtmlInAnswersAndTopics); } set { Set(eSurveyFlags3.DoNotUseHtmlInAnswersAndTopics, value); } }
        public bool DontAcceptResultsAfterClosed { get { return IsSet(eSurveyFlags3.DontAcceptResultsAfterClosed); } set { Set(eSurveyFlags3.DontAcceptResultsAfterClosed, value); } }
        public bool DontAcceptResultsSupervisorRejected { get { return IsSet(eSurveyFlags3.DontAcceptResultsSupervisorRejected); } set { Set(eSurveyFlags3.DontAcceptResultsSupervisorRejected, value); } }
        public bool EnableQuestionSymbols { get { return IsSet(eSurveyFlags3.EnableQuestionSymbols); } set { Set(eSurveyFlags3.EnableQuestionSymbols, value); } }
        public bool ExportNullAsMissingDefault { get { return IsSet(eSurveyFlags3.ExportNullAsMissingDefault); } set { Set(eSurveyFlags3.ExportNullAsMissingDefault, value); } }
        public bool KeepAllVisitedAnswers { get { return IsSet(eSurveyFlags3.KeepAllVisitedAnswers); } set { Set(eSurveyFlags3.KeepAllVisitedAnswers, value); } }
        public bool KeepPreviousGpsCitySearch { get { return IsSet(eSurveyFlags3.KeepPreviousGpsCitySearch); } set { Set(eSurveyFlags3.KeepPreviousGpsCitySearch, value); } }
        public bool LockAnswerAutomaticCoding { get { return IsSet(eSurveyFlags3.LockAnswerAutomaticCoding); } set { Set(eSurveyFlags3.LockAnswerAutomaticCoding, value); } }
        public bool PromptForComment { get { return IsSet(eSurveyFlags3.PromptForComment); } set { Set(eSurveyFlags3.PromptForComment, value); } }
        public bool ShowSurveyorInstructionsAboveQuestion { get { return IsSet(eSurveyFlags3.ShowSurveyorInstructionsAboveQuestion); } set { Set(eSurveyFlags3.ShowSurveyorInstructionsAboveQuestion, value); } }
        public bool UseAdvancedImageLoading { get { return IsSet(eSurveyFlags3.UseAdvancedImageLoading); } set { Set(eSurveyFlags3.UseAdvancedImageLoading, value); } }
        public bool UseAdvancedRenderingMode { get { return IsSet(eSurveyFlags3.UseAdvancedRenderingMode); } set { Set(eSurveyFlags3.UseAdvancedRenderingMode, value); } }
        public bool UseAnswerTopicIDForVarName { get { return IsSet(eSurveyFlags3.UseAnswerTopicIDForVarName); } set { Set(eSurveyFlags3.UseAnswerTopicIDForVarName, value); } }
        public bool UseCodingFormatForIterationExport { get { return IsSet(eSurveyFlags3.UseCodingFormatForIterationExport); } set { Set(eSurveyFlags3.UseCodingFormatForIterationExport, value); } }
        public bool WasImportedFromDimensions { get { return IsSet(eSurveyFlags3.WasImportedFromDimensions); } set { Set(eSurveyFlags3.WasImportedFromDimensions, value); } }
        public bool WasImportedFromDimensionsRunAs { get { return IsSet(eSurveyFlags3.WasImportedFromDimensionsRunAs); } set { Set(eSurveyFlags3.WasImportedFromDimensionsRunAs, value); } }
        public bool WatermarkPicturesWithDateAndTime { get { return IsSet(eSurveyFlags3.WatermarkPicturesWithDateAndTime); } set { Set(eSurveyFlags3.WatermarkPicturesWithDateAndTime, value); } }
        public bool WatermarkPicturesWithOrganizationName { get { return IsSet(eSurveyFlags3.WatermarkPicturesWithOrganizationName); } set { Set(eSurveyFlags3.WatermarkPicturesWithOrganizationName, value); } }
        public bool WatermarkPicturesWithSubjectDetails { get { return IsSet(eSurveyFlags3.WatermarkPicturesWithSubjectDetails); } set { Set(eSurveyFlags3.WatermarkPicturesWithSubjectDetails, value); } }
        #endregion

        #region eSurveyFlags4 bits
        public bool AllowCodingToBeSetAsMinusOne { get { return IsSet(eSurveyFlags4.AllowCodingToBeSetAsMinusOne); } set { Set(eSurveyFlags4.AllowCodingToBeSetAsMinusOne, value); } }
        public bool AllowDurationForEmptyQuestions { get { return IsSet(eSurveyFlags4.AllowDurationForEmptyQuestions); } set { Set(eSurveyFlags4.AllowDurationForEmptyQuestions, value); } }
        public bool AllowUploadOfReturnedInterviewsAsFiltered { get { return IsSet(eSurveyFlags4.AllowUploadOfReturnedInterviewsAsFiltered); } set { Set(eSurveyFlags4.AllowUploadOfReturnedInterviewsAsFiltered, value); } }
        public bool AllowUploadOfStoppedInterviews { get { return IsSet(eSurveyFlags4.AllowUploadOfStoppedInterviews); } set { Set(eSurveyFlags4.AllowUploadOfStoppedInterviews, value); } }
        public bool AnswerAndTopicShortIDUseCoding { get { return IsSet(eSurveyFlags4.AnswerAndTopicShortIDUseCoding); } set { Set(eSurveyFlags4.AnswerAndTopicShortIDUseCoding, value); } }
        public bool ApplyFormatToOtherSpecifyVariable { get { return IsSet(eSurveyFlags4.ApplyFormatToOtherSpecifyVariable); } set { Set(eSurveyFlags4.ApplyFormatToOtherSpecifyVariable, value); } }
        public bool CapturedQuotasIgnoredForIncompleteInterviews { get { return IsSet(eSurveyFlags4.CapturedQuotasIgnoredForIncompleteInterviews); } set { Set(eSurveyFlags4.CapturedQuotasIgnoredForIncompleteInterviews, value); } }
        public bool ContinueSubjectsFromLastPageOnSmallChange { get { return IsSet(eSurveyFlags4.ContinueSubjectsFromLastPageOnSmallChange); } set { Set(eSurveyFlags4.ContinueSubjectsFromLastPageOnSmallChange, value); } }
        public bool DisallowViewingInterviews { get { return IsSet(eSurveyFlags4.DissallowViewingInterviews); } set { Set(eSurveyFlags4.DissallowViewingInterviews, value); } }
        public bool DisallowViewingSurveys { get { return IsSet(eSurveyFlags4.DissallowViewingSurveys); } set { Set(eSurveyFlags4.DissallowViewingSurveys, value); } }
        public bool DoNotExportHeaders { get { return IsSet(eSurveyFlags4.DoNotExportHeaders); } set { Set(eSurveyFlags4.DoNotExportHeaders, value); } }
        public bool DoNotRunQCFlagsForCompletedSubjects { get { return IsSet(eSurveyFlags4.DoNotRunQCFlagsForCompletedSubjects); } set { Set(eSurveyFlags4.DoNotRunQCFlagsForCompletedSubjects, value); } }
        public bool DoNotStartInterviewIfQuotasAreFull { get { return IsSet(eSurveyFlags4.DoNotStartInterviewIfQuotasAreFull); } set { Set(eSurveyFlags4.DoNotStartInterviewIfQuotasAreFull, value); } }
        public bool EnforceHtmlForMixedAnswersAndTopics { get { return !IsSet(eSurveyFlags4.DoNotEnforceHtmlForMixedAnswersAndTopics); } set { Set(eSurveyFlags4.DoNotEnforceHtmlForMixedAnswersAndTopics, !value); } }
        public bool ExpressionsInTheirOwnPage { get { return IsSet(eSurveyFlags4.ExpressionsInTheirOwnPage); } set { Set(eSurveyFlags4.ExpressionsInTheirOwnPage, value); } }
        public bool FlagIfFakeGPS { get { return IsSet(eSurveyFlags4.FlagIfFakeGPS); } set { Set(eSurveyFlags4.FlagIfFakeGPS, value); } }
        public bool FlagIfNoGPS { get { return IsSet(eSurveyFlags4.FlagIfNoGPS); } set { Set(eSurveyFlags4.FlagIfNoGPS, value); } }
        public bool GDPRLimitGPSAccuracy { get { return IsSet(eSurveyFlags4.GDPRLimitGPSAccuracy); } set { Set(eSurveyFlags4.GDPRLimitGPSAccuracy, value); } }
        public bool GDPRSubjectLocationIsPII { get { return IsSet(eSurveyFlags4.GDPRSubjectLocationIsPII); } set { Set(eSurveyFlags4.GDPRSubjectLocationIsPII, value); } }
        public bool HasFilteredMetaBuckets { get { return IsSet(eSurveyFlags4.HasFilteredMetaBuckets); } set { Set(eSurveyFlags4.HasFilteredMetaBuckets, value); } }
        public bool HideInterviewStatistics { get { return IsSet(eSurveyFlags4.HideInterviewStatistics); } set { Set(eSurveyFlags4.HideInterviewStatistics, value); } }
        public bool KioskSyncSurveys { get { return IsSet(eSurveyFlags4.KioskSyncSurveys); } set { Set(eSurveyFlags4.KioskSyncSurveys, value); } }
        public bool LimitConcurrentInterviews { get { return IsSet(eSurveyFlags4.LimitConcurrentInterviews); } set { Set(eSurveyFlags4.LimitConcurrentInterviews, value); } }
        public bool MDDShowNamesInProductionMode { get { return IsSet(eSurveyFlags4.MDDShowNamesInProductionMode); } set { Set(eSurveyFlags4.MDDShowNamesInProductionMode, value); } }
        public bool MDDShowNamesInTestMode { get { return IsSet(eSurveyFlags4.MDDShowNamesInTestMode); } set { Set(eSurveyFlags4.MDDShowNamesInTestMode, value); } }
        public bool MDDSlim { get { return IsSet(eSurveyFlags4.MDDSlim); } set { Set(eSurveyFlags4.MDDSlim, value); } }
        public bool PrintCodings { get { return IsSet(eSurveyFlags4.PrintCodings); } set { Set(eSurveyFlags4.PrintCodings, value); } }
        public bool PrintScripts { get { return IsSet(eSurveyFlags4.PrintScripts); } set { Set(eSurveyFlags4.PrintScripts, value); } }
        public bool QuotasRemainWithOriginalSurveyor { get { return IsSet(eSurveyFlags4.QuotasRemainWithOriginalSurveyor); } set { Set(eSurveyFlags4.QuotasRemainWithOriginalSurveyor, value); } }
        public bool ReduceScreenTimeoutFromNetDuration { get { return IsSet(eSurveyFlags4.ReduceScreenTimeoutFromNetDuration); } set { Set(eSurveyFlags4.ReduceScreenTimeoutFromNetDuration, value); } }
        public bool RequestStopComment { get { return IsSet(eSurveyFlags4.RequestStopComment); } set { Set(eSurveyFlags4.RequestStopComment, value); } }
        public bool RunAllStartScripts { get { return IsSet(eSurveyFlags4.RunAllStartScripts); } set { Set(eSurveyFlags4.RunAllStartScripts, value); } }
        public bool RunButtonColorEnabled { get { return IsSet(eSurveyFlags4.RunButtonColorEnabled); } set { Set(eSurveyFlags4.RunButtonColorEnabled, value); } }
        public bool ShowNumericSeparators { get { return IsSet(eSurveyFlags4.ShowNumericSeparators); } set { Set(eSurveyFlags4.ShowNumericSeparators, value); } }
        public bool ShowQAChaptersWithRestricted { get { return IsSet(eSurveyFlags4.ShowQAChaptersWithRestricted); } set { Set(eSurveyFlags4.ShowQAChaptersWithRestricted, value); } }
        public bool ShowStopCommentInInterviewList { get { return IsSet(eSurveyFlags4.ShowStopCommentInInterviewList); } set { Set(eSurveyFlags4.ShowStopCommentInInterviewList, value); } }
        public bool SilentRecordingIncludeSystemAudio { get { return IsSet(eSurveyFlags4.SilentRecordingIncludeSystemAudio); } set { Set(eSurveyFlags4.SilentRecordingIncludeSystemAudio, value); } }
        public bool SupportNewVariableDefaultsModel { get { return IsSet(eSurveyFlags4.SupportNewVariableDefaultsModel); } set { Set(eSurveyFlags4.SupportNewVariableDefaultsModel, value); } }
        public bool TreatIsNullAnswersAsNull { get { return IsSet(eSurveyFlags4.TreatIsNullAnswersAsNull); } set { Set(eSurveyFlags4.TreatIsNullAnswersAsNull, value); } }
        public bool ULInvariantLocaleNewMode { get { return IsSet(eSurveyFlags4.ULInvariantLocaleNewMode); } set { Set(eSurveyFlags4.ULInvariantLocaleNewMode, value); } }
        public bool UseAdvancedAnswerTopicAlignment { get { return !IsSet(eSurveyFlags4.DoNotUseAdvancedAnswerTopicAlignment); } set { Set(eSurveyFlags4.DoNotUseAdvancedAnswerTopicAlignment, !value); } }
        public bool UseAdvancedQuotasDimensions { get { return IsSet(eSurveyFlags4.UseAdvancedQuotasDimensions); } set { Set(eSurveyFlags4.UseAdvancedQuotasDimensions, value); } }
        public bool UseAdvancedQuotasHandling { get { return IsSet(eSurveyFlags4.UseAdvancedQuotasHandling); } set { Set(eSurveyFlags4.UseAdvancedQuotasHandling, value); } }
        public bool UseCAWIClientSideScripts { get { return IsSet(eSurveyFlags4.UseCAWIClientSideScripts); } set { Set(eSurveyFlags4.UseCAWIClientSideScripts, value); } }
        public bool UseConstantQuestionVarName { get { return IsSet(eSurveyFlags4.UseConstantQuestionVarName); } set { Set(eSurveyFlags4.UseConstantQuestionVarName, value); } }
        public bool UseLastVisitedQuesAsLastVisible { get { return IsSet(eSurveyFlags4.UseLastVisitedQuesAsLastVisible); } set { Set(eSurveyFlags4.UseLastVisitedQuesAsLastVisible, value); } }
        public bool UseLastVisitedQuesID { get { return IsSet(eSurveyFlags4.UseLastVisitedQuesID); } set { Set(eSurveyFlags4.UseLastVisitedQuesID, value); } }
        public bool UseSheetNameInFirstSheetQuotas { get { return IsSet(eSurveyFlags4.UseSheetNameInFirstSheetQuotas); } set { Set(eSurveyFlags4.UseSheetNameInFirstSheetQuotas, value); } }
        public bool VariableNameUseCoding { get { return IsSet(eSurveyFlags4.VariableNameUseCoding); } set { Set(eSurveyFlags4.VariableNameUseCoding, value); } }
        public bool VariableNameUseQuestionVariableName { get { return IsSet(eSurveyFlags4.VariableNameUseQuestionVariableName); } set { Set(eSurveyFlags4.VariableNameUseQuestionVariableName, value); } }
        #endregion

        #region eSurveyFlags5 bits
        public bool ContinueNetDurationCounting { get { return IsSet(eSurveyFlags5.ContinueNetDurationCounting); } set { Set(eSurveyFlags5.ContinueNetDurationCounting, value); } }
        public bool DontCaptureIP { get { return IsSet(eSurveyFlags5.DontCaptureIP); } set { Set(eSurveyFlags5.DontCaptureIP, value); } }
        public bool EnforceHTMLAlways { get { return IsSet(eSurveyFlags5.EnforceHTMLAlways); } set { Set(eSurveyFlags5.EnforceHTMLAlways, value); } }
        #endregion

        #region Values kept in InternalProps

        private bool GetProp(SurveyInternalProps.eColumns inColumn, bool inDefault) { return mInternalProps.GetBool(inColumn, inDefault); }
        private void SetProp(SurveyInternalProps.eColumns inColumn, bool inValue, bool inDefault) { mInternalProps.SetBoolOrClear(inColumn, inValue, inDefault); }
        private int GetProp(SurveyInternalProps.eColumns inColumn, int inDefault) { return mInternalProps.GetInt(inColumn, inDefault); }
        private void SetProp(SurveyInternalProps.eColumns inColumn, int inValue, int inDefault) { mInternalProps.SetIntOrClear(inColumn, inValue, inDefault); }
        private double GetProp(SurveyInternalProps.eColumns inColumn, double inDefault) { return mInternalProps.GetDouble(inColumn, inDefault); }
        private void SetProp(SurveyInternalProps.eColumns inColumn, double inValue, double inDefault) { mInternalProps.SetDoubleOrClear(inColumn, inValue, inDefault); }
        private string GetProp(SurveyInternalProps.eColumns inColumn, string inDefault) { return mInternalProps.GetString(inColumn, inDefault); }
        private void SetProp(SurveyInternalProps.eColumns inColumn, string inValue, string inDefault) { mInternalProps.SetStringOrClear(inColumn, inValue, inDefault); }

        // QC thresholds; -1 switches a rule off.
        public int FlagIfDuredLessThan { get { return GetProp(SurveyInternalProps.eColumns.FlagIfDuredLessThan, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagIfDuredLessThan, value, -1); } }
        public int FlagIfDuredMoreThan { get { return GetProp(SurveyInternalProps.eColumns.FlagIfDuredMoreThan, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagIfDuredMoreThan, value, -1); } }
        public int FlagIfFreeTextCharLessThan { get { return GetProp(SurveyInternalProps.eColumns.FlagIfFreeTextCharLessThan, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagIfFreeTextCharLessThan, value, -1); } }
        public bool ApplyOpenEndedFlagForGrid { get { return GetProp(SurveyInternalProps.eColumns.ApplyOpenEndedFlagForGrid, false); } set { SetProp(SurveyInternalProps.eColumns.ApplyOpenEndedFlagForGrid, value, false); } }
        public bool FlagSingleChoice { get { return GetProp(SurveyInternalProps.eColumns.FlagSingleChoice, false); } set { SetProp(SurveyInternalProps.eColumns.FlagSingleChoice, value, false); } }
        public bool FlagClockChanged { get { return GetProp(SurveyInternalProps.eColumns.FlagClockChanged, false); } set { SetProp(SurveyInternalProps.eColumns.FlagClockChanged, value, false); } }
        public bool FlagQuestionTakingTooLong { get { return GetProp(SurveyInternalProps.eColumns.FlagQuestionTakingTooLong, false); } set { SetProp(SurveyInternalProps.eColumns.FlagQuestionTakingTooLong, value, false); } }
        public int FlagQuestionTakingTooLongLength { get { return GetProp(SurveyInternalProps.eColumns.FlagQuestionTakingTooLongLength, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagQuestionTakingTooLongLength, value, -1); } }
        public bool FlagGPSTimeDifferenceDate { get { return GetProp(SurveyInternalProps.eColumns.FlagGPSTimeDifferenceDate, false); } set { SetProp(SurveyInternalProps.eColumns.FlagGPSTimeDifferenceDate, value, false); } }
        public bool FlagGPSTimeDifferenceStale { get { return GetProp(SurveyInternalProps.eColumns.FlagGPSTimeDifferenceStale, false); } set { SetProp(SurveyInternalProps.eColumns.FlagGPSTimeDifferenceStale, value, false); } }
        public int FlagIfSessionsAmountOver { get { return GetProp(SurveyInternalProps.eColumns.FlagIfSessionsAmountOver, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagIfSessionsAmountOver, value, -1); } }
        public double FlagIfConductedAfter { get { return GetProp(SurveyInternalProps.eColumns.FlagIfConductedAfter, -1d); } set { SetProp(SurveyInternalProps.eColumns.FlagIfConductedAfter, value, -1d); } }
        public double FlagIfConductedBefore { get { return GetProp(SurveyInternalProps.eColumns.FlagIfConductedBefore, -1d); } set { SetProp(SurveyInternalProps.eColumns.FlagIfConductedBefore, value, -1d); } }
        public int FlagByAnswerCodeCode { get { return GetProp(SurveyInternalProps.eColumns.FlagByAnswerCodeCode, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagByAnswerCodeCode, value, -1); } }
        public int FlagByAnswerCodePrecentage { get { return GetProp(SurveyInternalProps.eColumns.FlagByAnswerCodePrecentage, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagByAnswerCodePrecentage, value, -1); } }
        public bool FlagBacktracking { get { return GetProp(SurveyInternalProps.eColumns.FlagBacktracking, false); } set { SetProp(SurveyInternalProps.eColumns.FlagBacktracking, value, false); } }
        public bool FlagByGPSCapturedAtEnd { get { return GetProp(SurveyInternalProps.eColumns.FlagByGPSCapturedAtEnd, false); } set { SetProp(SurveyInternalProps.eColumns.FlagByGPSCapturedAtEnd, value, false); } }
        public bool FlagByPartialRacing { get { return GetProp(SurveyInternalProps.eColumns.FlagByPartialRacing, false); } set { SetProp(SurveyInternalProps.eColumns.FlagByPartialRacing, value, false); } }
        public int FlagByPartialRacingCount { get { return GetProp(SurveyInternalProps.eColumns.FlagByPartialRacingCount, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagByPartialRacingCount, value, -1); } }
        public int FlagByPartialRacingSeconds { get { return GetProp(SurveyInternalProps.eColumns.FlagByPartialRacingSeconds, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagByPartialRacingSeconds, value, -1); } }
        public eFlagByPartialRacingType FlagByPartialRacingType { get { return (eFlagByPartialRacingType)GetProp(SurveyInternalProps.eColumns.FlagByPartialRacingType, 0); } set { SetProp(SurveyInternalProps.eColumns.FlagByPartialRacingType, (int)value, 0); } }
        public int FlagGPSAccuracyThreshold { get { return GetProp(SurveyInternalProps.eColumns.FlagGPSAccuracyThreshold, -1); } set { SetProp(SurveyInternalProps.eColumns.FlagGPSAccuracyThreshold, value, -1); } }
        public bool FlagNoSilentRecordings { get { return GetProp(SurveyInternalProps.eColumns.FlagNoSilentRecordings, false); } set { SetProp(SurveyInternalProps.eColumns.FlagNoSilentRecordings, value, false); } }
        public bool ReviewFlaggedSubjects { get { return GetProp(SurveyInternalProps.eColumns.ReviewFlaggedSubjects, false); } set { SetProp(SurveyInternalProps.eColumns.ReviewFlaggedSubjects, value, false); } }
        public double ClientDurationDifferenceWarningLengthInMinutes { get { return GetProp(SurveyInternalProps.eColumns.ClientDurationDifferenceWarningLengthInMinutes, -1d); } set { SetProp(SurveyInternalProps.eColumns.ClientDurationDifferenceWarningLengthInMinutes, value, -1d); } }

        /// <summary>
        /// Number of decimals GPS coordinates keep when GDPRLimitGPSAccuracy is on (-1: unset).
        /// </summary>
        public int GDPRLimitGPSAccuracyValue { get { return GetProp(SurveyInternalProps.eColumns.GDPRLimitGPSAccuracyValue, -1); } set { SetProp(SurveyInternalProps.eColumns.GDPRLimitGPSAccuracyValue, value, -1); } }

        /// <summary>
        /// The decimals in force: the set value while the limit is on, else -1 (not limited).
        /// </summary>
        public int GDPRLimitGPSAccuracyValueOrDefault { get { return GDPRLimitGPSAccuracy ? GDPRLimitGPSAccuracyValue : -1; } }

        // Extended (second) screen
        public bool ExtendScreenEnable { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenEnable, false); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenEnable, value, false); } }
        public bool ExtendScreenFullDuplication { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenFullDuplication, false); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenFullDuplication, value, false); } }
        public bool ExtendScreenShowQuestionText { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenShowQuestionText, true); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenShowQuestionText, value, true); } }
        public bool ExtendScreenShowAnswers { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenShowAnswers, true); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenShowAnswers, value, true); } }
        public bool ExtendScreenShowAttachments { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenShowAttachments, true); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenShowAttachments, value, true); } }
        public bool ExtendScreenShowAnswerImages { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenShowAnswerImages, true); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenShowAnswerImages, value, true); } }
        public bool ExtendScreenShowTopicImages { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenShowTopicImages, true); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenShowTopicImages, value, true); } }
        public bool ExtendScreenShowTopics { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenShowTopics, true); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenShowTopics, value, true); } }
        public bool ExtendScreenShowAnswersSummary { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenShowAnswersSummary, false); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenShowAnswersSummary, value, false); } }
        public bool ExtendScreenAnswersAboveTopics { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenAnswersAboveTopics, false); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenAnswersAboveTopics, value, false); } }
        public bool ExtendScreenShowInstructions { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenShowInstructions, false); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenShowInstructions, value, false); } }
        public int ExtendScreenAnswerColumnCount { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenAnswerColumnCount, 1); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenAnswerColumnCount, value, 1); } }
        public int ExtendScreenTopicColumnCount { get { return GetProp(SurveyInternalProps.eColumns.ExtendScreenTopicColumnCount, 1); } set { SetProp(SurveyInternalProps.eColumns.ExtendScreenTopicColumnCount, value, 1); } }

        // Other settings
        public bool DoNotShowQuotaTabOnDevice { get { return GetProp(SurveyInternalProps.eColumns.DoNotShowQuotaTabOnDevice, false); } set { SetProp(SurveyInternalProps.eColumns.DoNotShowQuotaTabOnDevice, value, false); } }
        public bool HideSurveyTopBanner { get { return GetProp(SurveyInternalProps.eColumns.HideSurveyTopBanner, false); } set { SetProp(SurveyInternalProps.eColumns.HideSurveyTopBanner, value, false); } }
        public bool HideLanguageMenu { get { return GetProp(SurveyInternalProps.eColumns.HideLanguageMenu, false); } set { SetProp(SurveyInternalProps.eColumns.HideLanguageMenu, value, false); } }
        public bool UseExtendedAnswerTopicTexts { get { return GetProp(SurveyInternalProps.eColumns.UseExtendedAnswerTopicTexts, false); } set { SetProp(SurveyInternalProps.eColumns.UseExtendedAnswerTopicTexts, value, false); } }
        public bool UseProgressBarInNavigation { get { return GetProp(SurveyInternalProps.eColumns.UseProgressBarInNavigation, false); } set { SetProp(SurveyInternalProps.eColumns.UseProgressBarInNavigation, value, false); } }
        public bool RunAsDimensions { get { return GetProp(SurveyInternalProps.eColumns.RunAsDimensions, false); } set { SetProp(SurveyInternalProps.eColumns.RunAsDimensions, value, false); } }
        public bool Deployed { get { return GetProp(SurveyInternalProps.eColumns.Deployed, false); } set { SetProp(SurveyInternalProps.eColumns.Deployed, value, false); } }
        public bool ReplaceMultiTopicVarsWithDimensionsVarsInExport { get { return GetProp(SurveyInternalProps.eColumns.ReplaceMultiTopicVarsWithDimensionsVarsInExport, false); } set { SetProp(SurveyInternalProps.eColumns.ReplaceMultiTopicVarsWithDimensionsVarsInExport, value, false); } }
        public int LimitConcurrentInterviewsCount { get { return GetProp(SurveyInternalProps.eColumns.LimitConcurrentInterviewsCount, 1); } set { SetProp(SurveyInternalProps.eColumns.LimitConcurrentInterviewsCount, value, 1); } }
        public int ContinueSubjectsFromBeginningLastVer { get { return GetProp(SurveyInternalProps.eColumns.ContinueSubjectsFromBeginningLastVer, -1); } set { SetProp(SurveyInternalProps.eColumns.ContinueSubjectsFromBeginningLastVer, value, -1); } }
        public int SilentRecordingLimitInSeconds { get { return GetProp(SurveyInternalProps.eColumns.SilentRecordingLimitInSeconds, -1); } set { SetProp(SurveyInternalProps.eColumns.SilentRecordingLimitInSeconds, value, -1); } }
        public int SilentVideoLimitInSeconds { get { return GetProp(SurveyInternalProps.eColumns.SilentVideoLimitInSeconds, -1); } set { SetProp(SurveyInternalProps.eColumns.SilentVideoLimitInSeconds, value, -1); } }

        /// <summary>
        /// Quota counts exist for this survey: bucket names are defined or the survey sets it.
        /// </summary>
        public bool HasQuotas
        {
            get { return GetProp(SurveyInternalProps.eColumns.HasQuotas, false) || BucketNames.Count > 0; }
            set { SetProp(SurveyInternalProps.eColumns.HasQuotas, value, false); }
        }

        // Prefixes and suffixes of the default variable names of answers and topics. The topic
        // ones are null while unset, so Topic applies its own defaults.
        public string AnswerVarPrefix { get { return GetProp(SurveyInternalProps.eColumns.AnswerVarPrefix, kDefAnswerVarPrefix); } set { SetProp(SurveyInternalProps.eColumns.AnswerVarPrefix, value, kDefAnswerVarPrefix); } }
        public string AnswerVarSuffix { get { return GetProp(SurveyInternalProps.eColumns.AnswerVarSuffix, string.Empty); } set { SetProp(SurveyInternalProps.eColumns.AnswerVarSuffix, value, string.Empty); } }
        public string AnswerOtherSpecVarPrefix { get { return GetProp(SurveyInternalProps.eColumns.AnswerOtherSpecVarPrefix, kDefAnswerOtherSpecVarPrefix); } set { SetProp(SurveyInternalProps.eColumns.AnswerOtherSpecVarPrefix, value, kDefAnswerOtherSpecVarPrefix); } }
        public string AnswerOtherSpecVarSuffix { get { return GetProp(SurveyInternalProps.eColumns.AnswerOtherSpecVarSuffix, string.Empty); } set { SetProp(SurveyInternalProps.eColumns.AnswerOtherSpecVarSuffix, value, string.Empty); } }
        public string TopicVarPrefix { get { return GetProp(SurveyInternalProps.eColumns.TopicVarPrefix, Topic.kDefTopicPrefix); } set { SetProp(SurveyInternalProps.eColumns.TopicVarPrefix, value, Topic.kDefTopicPrefix); } }
        public string TopicVarSuffix { get { return GetProp(SurveyInternalProps.eColumns.TopicVarSuffix, string.Empty); } set { SetProp(SurveyInternalProps.eColumns.TopicVarSuffix, value, string.Empty); } }
        public string TopicOtherSpecVarPrefix { get { return GetProp(SurveyInternalProps.eColumns.TopicOtherSpecVarPrefix, (string)null); } set { SetProp(SurveyInternalProps.eColumns.TopicOtherSpecVarPrefix, value, null); } }
        public string TopicOtherSpecVarSuffix { get { return GetProp(SurveyInternalProps.eColumns.TopicOtherSpecVarSuffix, (string)null); } set { SetProp(SurveyInternalProps.eColumns.TopicOtherSpecVarSuffix, value, null); } }

        #endregion

        #region Stored values

        public bool Sealed { get { return mSealed; } set { mSealed = value; } }
        public DateTime TimeCreated { get { return mTimeCreated; } set { mTimeCreated = value; } }
        public DateTime TimeModified { get { return mTimeModified; } set { mTimeModified = value; } }
        public DateTime TimeSealed { get { return mTimeSealed; } set { mTimeSealed = value; } }
        public bool Randomed { get { return mRandomed; } set { mRandomed = value; } }
        public bool HalfRandomed { get { return mHalfRandomed; } set { mHalfRandomed = value; } }
        public int NextQuestionID { get { return mNextQuestionID; } set { mNextQuestionID = value; } }
        public bool ReadOnly { get { return mReadOnly; } set { mReadOnly = value; } }
        public bool RestrictSPSS { get { return mRestrictSPSS; } set { mRestrictSPSS = value; } }
        public string ExtraText1 { get { return mExtraText1; } set { mExtraText1 = value; } }
        public bool ExtraBool1 { get { return mExtraBool1; } set { mExtraBool1 = value; } }
        public bool ExtraBool2 { get { return mExtraBool2; } set { mExtraBool2 = value; } }
        public int ExtraInt1 { get { return mExtraInt1; } set { mExtraInt1 = value; } }
        public int ExtraInt2 { get { return mExtraInt2; } set { mExtraInt2 = value; } }
        public string STGVersion { get { return mSTGVersion; } set { mSTGVersion = value; } }
        public int NumOfQuestionsInPage { get { return mNumOfQuestionsInPage; } set { mNumOfQuestionsInPage = value; } }
        public int Version { get { return mVersion; } set { mVersion = value; } }
        public int NextChapterID { get { return mNextChapterID; } set { mNextChapterID = value; } }
        public string DefaultChapterDesc { get { return mDefaultChapterDesc; } set { mDefaultChapterDesc = value; } }
        public int NextAnswerID { get { return mNextAnswerID; } set { mNextAnswerID = value; } }
        public string ClientData { get { return mClientData; } set { mClientData = value; } }
        public string Comment { get { return mComment; } set { mComment = value; } }
        public int ExternalSystem { get { return mExternalSystem; } set { mExternalSystem = value; } }
        public eSurveyMode SurveyMode { get { return mSurveyMode; } set { mSurveyMode = value; } }
        public int LocationStoreID { get { return mLocationStoreID; } set { mLocationStoreID = value; } }
        public int StartWithLangID { get { return mStartWithLangID; } set { mStartWithLangID = value; } }
        public eClientTypes ClientTypes { get { return mClientTypes; } set { mClientTypes = value; } }
        public DateTime? AutoCloseDateUTC { get { return mAutoCloseDateUTC; } set { mAutoCloseDateUTC = value; } }
        public byte[] ULAssembly { get { return mULAssembly; } set { mULAssembly = value; } }
        public byte[] ULAssemblyData { get { return mULAssembly; } set { mULAssembly = value; } }
        public string ULClassName { get { return mULClassName; } set { mULClassName = value; } }
        public string ULSource { get { return mULSource; } set { mULSource = value; } }
        public string OCVersionLastSaved { get { return mOCVersionLastSaved; } set { mOCVersionLastSaved = value; } }
        public int NextScoreID { get { return mNextScoreID; } set { mNextScoreID = value; } }
        public int NextScaleID { get { return mNextScaleID; } set { mNextScaleID = value; } }
        public int NextLangID { get { return mNextLangID; } set { mNextLangID = value; } }
        public int DefTextPanelHeight { get { return mDefTextPanelHeight; } set { mDefTextPanelHeight = value; } }
        public int DefAnswerPanelHeight { get { return mDefAnswerPanelHeight; } set { mDefAnswerPanelHeight = value; } }
        public int NumOfQuestionsPDA { get { return mNumOfQuestionsPDA; } set { mNumOfQuestionsPDA = value; } }
        public int NumOfQuestionsPC { get { return mNumOfQuestionsPC; } set { mNumOfQuestionsPC = value; } }
        public int NumOfQuestionsSmartPhone { get { return mNumOfQuestionsSmartPhone; } set { mNumOfQuestionsSmartPhone = value; } }
        public string NmlAfterSubmitText { get { return mNmlAfterSubmitText; } set { mNmlAfterSubmitText = value; } }
        public int NmlExtraInt1 { get { return mNmlExtraInt1; } set { mNmlExtraInt1 = value; } }
        public int NmlExtraInt2 { get { return mNmlExtraInt2; } set { mNmlExtraInt2 = value; } }
        public string NmlExtraText1 { get { return mNmlExtraText1; } set { mNmlExtraText1 = value; } }
        public string NmlExtraText2 { get { return mNmlExtraText2; } set { mNmlExtraText2 = value; } }
        public uint NmlExtraFlags { get { return mNmlExtraFlags; } set { mNmlExtraFlags = value; } }
        public string NmlDefaultChapterClosing { get { return mNmlDefaultChapterClosing; } set { mNmlDefaultChapterClosing = value; } }
        public string MDDScript { get { return mMDDScript; } set { mMDDScript = value; } }
        public string MDDScriptOps { get { return mMDDScriptOps; } set { mMDDScriptOps = value; } }
        public string MDDScriptRouting { get { return mMDDScriptRouting; } set { mMDDScriptRouting = value; } }
        public int SurveyLogicVersion { get { return mSurveyLogicVersion; } set { mSurveyLogicVersion = value; } }
        public string RunButtonColor { get { return mRunButtonColor; } set { mRunButtonColor = value; } }
        public string RunButtonTextColor { get { return mRunButtonTextColor; } set { mRunButtonTextColor = value; } }

        public string GetULClassName()
        {
            return mULClassName;
        }

        /// <summary>
        /// The MDD scripts are kept gzip-compressed in base 64.
        /// </summary>
        public string GetMDDScriptOpsUncompressed()
        {
            return string.IsNullOrEmpty(mMDDScriptOps) ? string.Empty : GZipHelper.DecompressFromBase64(mMDDScriptOps);
        }

        public string GetMDDScriptRoutingUncompressed()
        {
            return string.IsNullOrEmpty(mMDDScriptRouting) ? string.Empty : GZipHelper.DecompressFromBase64(mMDDScriptRouting);
        }

        public byte[] GetMDDScriptOpsCompressedBytes()
        {
            return string.IsNullOrEmpty(mMDDScriptOps) ? new byte[0] : Convert.FromBase64String(mMDDScriptOps);
        }

        #endregion

        #region Derived settings


        public eCAWIFlipyFlip CAWIFlipyFlip
        {
            get
            {
                if (!IsSet(eSurveyFlags5.CAWIFlipyFlip_Enable)) return eCAWIFlipyFlip.Inherit;
                if (IsSet(eSurveyFlags5.CAWIFlipyFlip_AlwaysSplit)) return eCAWIFlipyFlip.AlwaysSplit;
                if (IsSet(eSurveyFlags5.CAWIFlipyFlip_FlipyFlip)) return eCAWIFlipyFlip.FlipyFlip;
                if (IsSet(eSurveyFlags5.CAWIFlipyFlip_NeverSplit)) return eCAWIFlipyFlip.NeverSplit;
                return eCAWIFlipyFlip.Default;
            }
            set
            {
                Set(eSurveyFlags5.CAWIFlipyFlip_Enable, value != eCAWIFlipyFlip.Inherit);
                Set(eSurveyFlags5.CAWIFlipyFlip_AlwaysSplit, value == eCAWIFlipyFlip.AlwaysSplit);
                Set(eSurveyFlags5.CAWIFlipyFlip_FlipyFlip, value == eCAWIFlipyFlip.FlipyFlip);
                Set(eSurveyFlags5.CAWIFlipyFlip_NeverSplit, value == eCAWIFlipyFlip.NeverSplit);
            }
        }

        public eNavButtonsSize NavButtonsSize
        {
            get
            {
                if (IsSet(eSurveyFlags3.NavButtonsSizeExtraLarge)) return eNavButtonsSize.ExtraLarge;
                if (IsSet(eSurveyFlags3.NavButtonsSizeLarge)) return eNavButtonsSize.Large;
                return eNavButtonsSize.Regular;
            }
            set
            {
                Set(eSurveyFlags3.NavButtonsSizeLarge, value == eNavButtonsSize.Large);
                Set(eSurveyFlags3.NavButtonsSizeExtraLarge, value == eNavButtonsSize.ExtraLarge);
            }
        }

        /// <summary>
        /// Answer and topic variables are named after the question's short ID (older form) or
        /// after its short ID and ID.
        /// </summary>
        public bool UseQuestionShortIDAsAnswerTopicVariable
        {
            get { return IsSet(eSurveyFlags3.UseQuestionShortIDAsAnswerTopicVariableOLDFORMAT) || IsSet(eSurveyFlags3.UseQuestionShortIDAsAnswerTopicVariableWithQuestionID); }
        }

        /// <summary>
        /// How default answer/topic variable names are made: one part from each group of
        /// eVariableNameType, taken from the naming flags.
        /// </summary>
        public eVariableNameType TopicAnswerVariableNameType
        {
            get
            {
                eVariableNameType first = VariableNameUseQuestionVariableName ? eVariableNameType.First_QuestionVariable
                    : (UseQuestionShortIDAsAnswerTopicVariable ? eVariableNameType.First_QuestionShortID : eVariableNameType.First_QuestionIndex);
                eVariableNameType second = IsSet(eSurveyFlags3.UseQuestionShortIDAsAnswerTopicVariableWithQuestionID) ? eVariableNameType.Second_QID : eVariableNameType.Second_Nothing;
                eVariableNameType third = VariableNameUseCoding ? eVariableNameType.Third_Coding
                    : (UseAnswerTopicIDForVarName ? eVariableNameType.Third_ID : eVariableNameType.Third_Index);
                return first | second | third;
            }
        }

        public ePanelHeight INTERNALDefaultQuestionPanelHeightMode { get { return PanelHeightMode(INTERNALDefaultUseCustomQPanelHeight, mDefTextPanelHeight); } }
        public ePanelHeight INTERNALDefaultAnswerPanelHeightMode { get { return PanelHeightMode(INTERNALDefaultUseCustomAPanelHeight, mDefAnswerPanelHeight); } }

        /// <summary>
        /// A custom height is a positive number of pixels; a negative stored height is one of the
        /// named modes.
        /// </summary>
        private static ePanelHeight PanelHeightMode(bool inUseCustom, int inHeight)
        {
            if (inUseCustom || inHeight > 0)
            {
                return ePanelHeight.Custom;
            }
            return (inHeight < 0 && Enum.IsDefined(typeof(ePanelHeight), inHeight)) ? (ePanelHeight)inHeight : ePanelHeight.Auto;
        }

        public bool ShowHtmlEditorIsWeb { get { return (mClientTypes & (eClientTypes.Web | eClientTypes.MobileWeb)) != 0; } }
        public bool ShowHtmlEditorSOFeature { get { return ShowHTMLEditor && !DoNotUseHtml; } }
        public bool ShouldShowRTFEditor { get { return !ShowHTMLEditor && (mClientTypes & (eClientTypes.PC | eClientTypes.PDA)) != 0; } }
        public bool ShouldShowRTF { get { return ShouldShowRTFEditor && !DoNotUseHtml; } }
        public bool ShouldShowIterationIDIsScaleCoding { get { return SurveyScales.Count > 0; } }

        public bool EffetiveAcceptMultimedia { get { return AcceptMultimedia || ShowSoundRec || ShowPicButton || TakeMultiplePics; } }
        public bool EffectiveAllowDuplicateCodingsForAnswers { get { return AllowDuplicateCodingsForAnswers || WasImportedFromDimensions; } }
        public bool EffectiveMDDShowNamesInTestMode { get { return MDDShowNamesInTestMode && mSurveyMode != eSurveyMode.Production; } }
        public bool EffectiveMDDShowNamesInProductionMode { get { return MDDShowNamesInProductionMode && mSurveyMode == eSurveyMode.Production; } }
        public bool EffectiveUseAdvancedQuotas { get { return UseAdvancedQuotasHandling || UseAdvancedQuotasDimensions; } }

        /// <summary>
        /// A quota sheet (top level advanced quota) counts a question that sits in an iterating
        /// chapter.
        /// </summary>
        public bool SurveyHasQuotaSheetIteration
        {
            get
            {
                foreach (MetaBucket sheet in RootMetaBucket.MetaBuckets)
                {
                    Question q = sheet.Question;
                    if (q != null && q.Chapter != null && q.Chapter.GetIterationChapter() != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion

        #region Run time

        private bool mDesignMode;

        public bool DesignMode { get { return mDesignMode; } set { mDesignMode = value; } }

        /// <summary>
        /// Chapters cache computed values only while the structure cannot change (not in design).
        /// </summary>
        public bool UseCaches { get { return !mDesignMode; } }

        public object CompiledScript { get { return mCompiledScript; } set { mCompiledScript = value; } }
        public object CompiledScriptLock { get { return mCompiledScriptLock; } }

        public ISurveyExecutionProviderWritable ExecutionProviderWritable
        {
            get
            {
                if (mExecutionProvider == null)
                {
                    mExecutionProvider = new DefaultSurveyExecutionProvider();
                }
                return mExecutionProvider;
            }
            set { mExecutionProvider = value; }
        }

        public ISurveyExecutionProvider ExecutionProvider { get { return ExecutionProviderWritable; } }

        /// <summary>
        /// Drops the run-time state of every answer and topic, and of the survey's own provider.
        /// </summary>
        public void ClearExecutionProviders()
        {
            if (mQuestions != null)
            {
                foreach (Question q in mQuestions)
                {
                    foreach (Answer a in q.Answers)
                    {
                        a.ClearExecutionProvider();
                    }
                    foreach (Topic t in q.Topics)
                    {
                        t.ClearExecutionProvider();
                    }
                }
            }
            if (mExecutionProvider != null)
            {
                mExecutionProvider.Clear();
            }
        }

        #endregion

        #region Read-only views

        public IChapterRO RootChapterRO { get { return RootChapter; } }
        public IQuestionsRO QuestionsRO { get { return Questions; } }
        public IMetaBucketRO RootMetaBucketRO { get { return RootMetaBucket; } }
        public IScoreRO RootScoreRO { get { return RootScore; } }
        public IScoresRO ScoresRO { get { return Scores; } }
        public IScoresRO ScoresROIfLoaded { get { return mScores; } }
        public IBucketNamesRO BucketNamesRO { get { return BucketNames; } }
        public IAttachmentsRO AttachmentsRO { get { return Attachments; } }
        public IReportGroupsRO ReportGroupsRO { get { return ReportGroups; } }
        public IChildSurveysRO ChildSurveysRO { get { return ChildSurveys; } }
        public ISurveyScalesRO SurveyScalesRO { get { return SurveyScales; } }
        public ISurveyLanguagesRO SurveyLanguagesRO { get { return SurveyLanguages; } }
        public ISurveyTextsRO SurveyTextsRO { get { return SurveyTexts; } }
        public ISurveyLanguageRO CurrentLanguageRO { get { return CurrentLanguage; } }
        public IPropertiesRO PropertiesRO { get { return Properties; } }
        public IInternalPropsRO InternalPropsRO { get { return InternalProps; } }

        #endregion
    }
}
