/*
 * Defines the shared vocabulary of the execute engine: enums for paging mode, navigation
 * direction, end reason, page-move codes and engine message keys. Its interfaces let the engine
 * reach the logic survey, survey-level button visibility, per-question display and validation
 * settings, and stored scale randomisation. None of these types carries behaviour of its own; the
 * code that implements the interfaces supplies it.
 */
using System;

using SurveyToGo.Logic;
using System.Collections.Generic.Net20;
using SurveyToGo.UserLogic.Interfaces;


namespace SurveyToGo.ExecuteEngines
{
    public enum ePagingMode
    {
        Regular,
        ForceToOnePage,
        ForceToOneQuesInPage
    }

    public enum eNavDir
    {
        Home,
        Back,
        Next,
        End,
        JumpToQuesIdx,
        JumpToPageIdx,
        JumpToChapter,
    }

    public enum eEndReason
    {
        Submit,
        Canceled,
        Saved,
    }


    /// <summary>
    /// Page-move codes of GoToNextPage. A non-negative jump value is a question index. A jump rule
    /// result r of the user logic comes as -(int)r - 1 (see GetJumpInfo): Next gives -1, Submit
    /// -2, Cancel -3, Filter -4 and None -5.
    /// </summary>
    public enum eActionIndicator
    {
        NoNextPage = -1,
        Finished = -2,
        Cancel = -3,
        Filter = -4,
        Eof = -5,
        JumpToWebPage = -8
    }

    public enum eExecuteEngineStrings
    {
        EEQuotaExceeded,
        MissingAnswer,
        EndOfListMissing,
    }




    public interface ILogicProvider
    {
        Question GetQuestionByIdx(int inIndex);
        Survey GetLogicSurvey();
    }




    public interface ISurveyExecutionProvider
    {
        bool HideBack { get; }
        bool HideStart { get; }
        bool HideEnd { get; }
        bool HideForward { get; }
    }

    public interface IQuestionExecutionProvider
    {
        decimal RangeMax { get; }
        decimal RangeMin { get; }
        string IterationValue {get; set;}

        String FullName { get; }
        bool AllowNull { get; }

        int NumOfColumns { get; }
        int mIdx { get; }
        bool IsSuperGridQuestion { get; set; }
        bool IsSuperGridSubQuestion { get; set; }
        bool IsDualScreen { get; set; }
        LinkedHashSet<String> EnteredIterations { get; }
        int RepeatHeaders { get; }

        String ColumnTextForSuperGrid { get; }
        bool ShowSingleAsCheckbox { get; }
        bool ForceHTML { get; }
        bool DoNotShowGridHeader { get; }
        String TwoStatementsDelimiter { get; }

        object DimQuestion { get; }

        String Format(String inText);

        bool AskedAsChild { get; set; }


        // Read Only logic
        bool ReadOnly(IAnswer inAnswer);
        bool NotSelectable(IAnswer inAnswer);
        /// <summary>
        /// The topic-and-answer overload judges one topic/answer pairing, where the answer-only
        /// NotSelectable judges an answer on its own.
        /// </summary>
        bool NotSelectable2(IAnswer inTopic, IAnswer inAnswer);


        // Percentage logic
        float TopicPercentage { get; }

        bool DoNotRenderAnswers { get; }
        bool DoNotRenderText { get; }

        void AttachUIQuestion();
        void DetachUIQuestion(bool inFromRender);

        // Style
        int DisplayColor { get; }
        bool UseBold { get; }
        bool UseItalic { get; }
        bool UseUnderline { get; }

       
        bool LabelHidden(IAnswer inAnswer);
        /// <summary>
        /// As with NotSelectable, the two-argument form decides per topic/answer pair rather than
        /// per answer.
        /// </summary>
        bool LabelHidden(IAnswer inTopic, IAnswer inAnswer);

        bool ClearInvisible { get; }

        // check if free text is limited
        bool LimitFreeText { get; }
        /// <summary>
        /// Minimum and maximum free-text limits are separate settings: LimitFreeText and
        /// LimitFreeTextMin switch them on, and FreeTextLimit and FreeTextLimitMin carry the
        /// counts.
        /// </summary>
        bool LimitFreeTextMin { get; }
        Int32 FreeTextLimit { get; }
        Int32 FreeTextLimitMin { get; }

        bool ShouldCheckErrorsOnStart { get; }

        /// <summary>
        /// Reports that the item at inIndex has become null or non-null.
        /// </summary>
        void NotifyNullStateChange(Int32 inIndex, bool inIsNull);

        int NumericPrecision { get; }
        int NumericScale { get; }

        String BeforeText { get; }
        String AfterText { get; }

        String GetIterationName(String inIterationValue);

        Guid HeaderAttachment { get; }

        int AnswerPanelWidthPercent { get; }
    }

    public interface IExecuteData
    {
        /// <summary>
        /// Get returns the int array for a scale ID and passes its group flag back through
        /// outGroupRandom. Set takes the same pair, so the two read and write one record per
        /// inScaleID.
        /// </summary>
        int[] GetScaleRandom(Int32 inScaleID, out bool outGroupRandom);
        void SetScaleRandom(Int32 inScaleID, int[] inRandom, bool inGroupRandom);
    }
}
