/*
 * Read access to a survey chapter within the chapter tree: its flags, text and report settings,
 * randomizing, silent capture, iteration and scoring options, and walks over sub-chapters and
 * questions. Several members come in pairs, an Effective form beside a raw flag of the same name.
 * IChaptersRO, IChildSurveyRO and IChildSurveysRO give indexed access to sub-chapters and child
 * surveys.
 */
using System;
using System.Net20;
using System.Collections;
using System.Collections.Generic;

using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
    #region Public interfaces
    public interface IChapterRO
    {
        string PropertiesAsString { get;}
		IPropertiesRO PropertiesRO { get;}
		/// <summary>
		/// Takes the current iteration both as a number and as a text value, with inIgnoreIter as a
		/// third switch, and yields question infos as an IEnumerable.
		/// </summary>
		IEnumerable<IQuestionInfoRO> GetAllQuestionsRO(int inCurrIteration, string inCurrIterationValue, bool inIgnoreIter);
		IEnumerable<IChapterRO> GetTopLevelIterationChaptersRO(); 
		bool EffectiveRTL { get;}
		bool IsNoClearAnswerWhenGoingBack { get;}
		bool DoNotClearAnswerWhenGoingBack { get;}
        bool Randomed { get; }
        bool IterationSourceIsScale { get; }
        bool IterationIDIsScaleCoding { get; }
        bool RandomizeIterations { get;}
        bool UseIterationEntranceRule { get;}
        bool DoNotIncludeChapterInChapterUIPath { get;}
        bool IterateToMax { get;}
        bool UseIterationEngine { get;}
        bool DoNotIncludeIteartionName { get;}
        bool PrintOnlyOneOfIteration { get;}
        bool SilentRecording { get;}
        bool SilentScreenshot { get;}
        bool DimensionsImportDefaultChapter { get;}
        bool SuperGrid { get;}
        bool ParentSilentRecording { get;}
        bool ParentSilentVideoCaptuering { get;}
        int RandomGroup { get;}
        bool IsActive { get;}
        string RTFText { get;}
        int MaxIterationsToExport { get;}
        ePanelHeight INTERNALQuestionPanelHeightMode { get; }
        bool INTERNALUseCustomQPanelHeight { get; }
        bool INTERNALDontUseRTF { get;}
        bool INTERNALHasRTF { get;}
        bool DoNotUseSurveyRTL { get;}
        bool DoNotTranslate{ get;}
        int ParentID { get;}
        int ID { get;}
        int Idx { get;}
        string InvalidError { get; }
        string Name{ get;}
        Guid SurveyID{ get;}
        bool Deleted { get;}
        /// <summary>
        /// Three raw flag words of different widths: LogicFlags and RenderFlags are 32-bit
        /// unsigned, LogicFlags2 is a 64-bit signed long.
        /// </summary>
        uint LogicFlags { get;}
        long LogicFlags2 { get;}
        uint RenderFlags { get;}
        string Description { get;}
        string Text { get;}
        string TextHTML { get;}
        string Comment { get;}
        string ScoreName { get;}
        int Weight { get;}
        int OldWeight { get;}
        int CatWeight { get;}
        bool ExtraBool1 { get;}
        bool ExtraBool2 { get;}
        int ExtraInt1 { get;}
        int ExtraInt2 { get;}
        string ReportTitle { get;}
        bool HasIteration { get;}
        bool EffectiveHasIteration { get;}
        int IntroQuestionID { get;}
        int MaxIteration { get;}
        int ListSourceId { get;}
        int TextPanelHeight { get;}
        string ReportCategory { get;}
		/// <summary>
		/// Parent, ParentIteration and Survey return concrete types rather than RO interfaces, so
		/// callers reach the full Chapter and Survey types, not their RO views.
		/// </summary>
		Chapter Parent{ get;}
		Chapter ParentIteration{ get;}
		Survey Survey{ get; }
		bool IsRoot { get;}
		IChapterRO[] GetAllScoringChaptersRO();
		/// <summary>
		/// Besides the array, reports a depth through outMaxDepth; inJustTopLevel is the only
		/// input.
		/// </summary>
		IChapterRO[] GetAllQAChaptersRO(bool inJustTopLevel, out int outMaxDepth);
		IChaptersRO ChaptersRO{ get;}
		bool ScoreForUnanswered { get;}
		bool RandomizeQuestions { get;}
		bool RandomizeSubChapters { get;}
		bool CyclicRandomizeSubChapters { get;}
		bool CyclicRandomizeQuestions { get;}
		/// <summary>
		/// EffectiveDesignerLocked sits beside _DesignerLocked, as EffectiveDoNotShowToSurveyor,
		/// EffectiveQARestrictedOnly, EffectiveHasIteration, EffectiveDoNotTranslate and
		/// EffectiveRTL sit beside their plain flags; pick one or the other knowingly when reading
		/// a setting.
		/// </summary>
		bool EffectiveDesignerLocked { get;}
		bool _DesignerLocked { get;}
		bool DoNotExport { get;}
		bool DoNotRandom { get;}
		bool EffectiveDoNotShowToSurveyor { get;}
		bool DoNotShowToSurveyor { get;}
		bool DoNotIncludeInReportHierarchy { get;}
		bool ReportNameIsBlank { get;}
		bool DoNotReport { get;}
		bool DoNotReportAll { get;}
		bool RecalcOnReview { get;}
		bool IsScoringCatagory { get;}
		/// <summary>
		/// Three members cover coding-format export of iterations: the Effective value, a flag
		/// named for overriding the survey's setting, and the chapter's own value.
		/// </summary>
		bool EffectiveUseCodingFormatForIterationExport { get;}
		bool OverrideSurveyUseCodingFormatForIterationExport { get;}
		bool UseCodingFormatForIterationExport { get; }
		void ClearScoringChapterSet();
		bool DoNotReview { get;}
		bool ScoreCatHasWeight { get;}
		bool StartsANewPage { get;}
		bool RightAlign { get;}
		bool DontRender { get;}
		bool ShowInTOC { get;}
		bool NotPrint { get;}
		bool HideTextInPrint { get;}
		bool QAOnly { get;}
		bool QARestrictedOnly { get;}
		bool EffectiveQARestrictedOnly { get;}
		bool IsQAAll { get;}
		System.Collections.Generic.List<IChapterRO> GetAllSubChaptersRO();
		IQuestionsRO QuestionsRO { get;} 
		/// <summary>
		/// Two delimiters exist, PathDelimeter and ReportPathDelimeter; GetFullPath takes its own
		/// delimiter and a root-exclusion switch instead of using either.
		/// </summary>
		string PathDelimeter{ get; }
		string ReportPathDelimeter { get;}
		int ReportDepth { get;}
		IChapterRO ScoringChapterRO { get; }
		IChapterRO ReportChapterRO { get;}
		string GetReportName();
		string ReportFullPath { get;}
		bool SilentPhotoBackCamera { get;}
		bool SilentPhotoFrontCamera { get; }
		bool SilentVideoBackCamera { get;}
		bool SilentVideoFrontCamera { get; }
		string ReportFullPathExcludingRoot { get;}
		int Depth { get;}
		string FullPath { get; }
		string FullPathExcludingRoot { get;}
		string GetFullPath(bool inExcludingRoot, string inDelimeter);
		string ToString();
		object[] GetIdAndText();
		bool HasIterativeParent { get;}
		bool HasIterativeChildren { get;}
		bool EffectiveDoNotTranslate { get;}
        bool DesignMode { get; }
        bool IsChildOf(Chapter inChapter);
        IChapterRO GetIterationChapterRO();
        /// <summary>
        /// Iteration helpers take the current iteration number, often with its text value and a
        /// numeric-prefix string; the longest GetIterationName overload adds switches for user
        /// logic and HTML.
        /// </summary>
        string GetIterationCoding(int inCurrentIteration, string inIterationValue, string inNumericPrefix);
        string GetIterationName(int inCurrentIteration, string inIterationValue, string inNumericPrefix);
        string GetIterationName(int inCurrentIteration, string inNumericPrefix);
        IAnswerRO GetIterationAnswerRO(int inCurrentIteration);
        string GetIterationName(int inCurrentIteration, string inNumericPrefix, bool inFromUserLogic, bool inAllowHTML);
        string GetIterationShortID(int inCurrentIteration, string inNumericPrefix);
        /// <summary>
        /// inUserIndex chooses which index numbering comes back; the three-argument form adds
        /// inFromUserLogic.
        /// </summary>
        int GetIterationIndex(int inCurrentIteration, bool inUserIndex);
        int GetIterationIndex(int inCurrentIteration, bool inUserIndex, bool inFromUserLogic);
        int GetIterationByIndex(int inIdx);
        int IterationScaleID { get;}
        ISurveyScaleRO IterationScaleRO { get;}
        int[] GetIterations();
        /// <summary>
        /// Returns iteration info as an int array and fills outHidden with a second int array
        /// alongside it.
        /// </summary>
        int[] GetDirectIterationInfos(out int[] outHidden);
        int[] GetDirectIterationIDs();
        eChapterIterationType IterationType { get;}
        IChapterRO FindChapterROByID(int cID);		
		bool IsAncestor(Chapter inChapter);
		int GetMaxChildDepth();
        string TranslatedReportTitle { get;}
        string TranslatedReportCategory { get;}
        string TranslatedText { get;}
        string TranslateName { get;}
        string TranslatedHtmlText { get;}
        string TranslatedRtfText { get;}
        bool IsValidSuperGrid { get;}
        bool IsSpecialSuperGrid { get;}
    }

	/// <summary>
	/// Indexed access to a chapter list, plus a conversion from an absolute index to one relative
	/// to this list.
	/// </summary>
	public interface IChaptersRO
	{
		IChapterRO GetChapter(int index);
		int GetRelativeIdx(int inAbsoluteIdx);
	}

    /// <summary>
    /// Deleted is an int here, not a bool as on chapters and attachments.
    /// </summary>
    public interface IChildSurveyRO
    {
		int Deleted{ get;}
		int Flags{ get;}
		string ButtonText{ get;}
		string ButtonStyle{ get;}
		Guid ChildSurveyID{ get;}
		bool DontAllowEdit{ get;}
		bool IsFollowup{ get;}
		Guid SurveyID{ get;}
        int ItemOrder { get; }
                
    }

    /// <summary>
    /// Indexed access to child surveys plus IsAllFollowup, a single flag for the whole list.
    /// </summary>
    public interface IChildSurveysRO
    {
		IChildSurveyRO GetChildSurvey(int index);
		bool IsAllFollowup{ get;}
    }
    #endregion
}
