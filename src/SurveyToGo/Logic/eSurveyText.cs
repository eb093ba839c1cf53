using System;


namespace SurveyToGo.Logic
{
    #region eSurveySecondPart

    /// <summary>
    /// Which type of information?
    /// </summary>
    [Flags]
    public enum eSurveyTextFlags
    {
        /// <summary>
        /// OutDated is the only bit, so a value is either None or OutDated.
        /// </summary>
        None = 0,
        OutDated = 1,
    }

    /// <summary>
    /// Part of the survey
    /// </summary>
    public enum eSurveyTextItemType
    {
        Unknown,
        Survey,
        Chapter,
        Question,
        Answers,
        Topic,
        Scale,
        ValidationText,
        BucketMessage,
    }

    /// <summary>
    /// What type text itemis - name or description
    /// </summary>
    public enum eSurveyTextSubType
    {
        Unknown,
        HTML,
        Rtf,
        PlainText,
        /// <summary>
        /// Numbering is explicit and has gaps (4 and 6 are unused). An unnumbered member takes the
        /// previous value plus one, so Description is 8.
        /// </summary>
        Report = 5,
        Name = 7,
        Description,
        /// <summary>
        /// Numbering restarts at 21, and the members after it count up from here: UpperText is 22
        /// and ScripterInstructions is 31. Inserting a member mid-list shifts every value after it.
        /// </summary>
        LowerText = 21,
        UpperText,
        IrrelevantColumn,
        TotalText,
        RemainText,
        ReportTitle,
        ReportCategory,
        MiddleText,
        BeforeText,
        AfterText,
        ScripterInstructions
    }

    #endregion eSurveySecondPart
}
