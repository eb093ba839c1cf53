/*
 * Declares the numeric codes the survey logic works with: flag sets for answers, chapters and
 * attachments, answer value types, render modes, calendar types and split modes. In each enum
 * marked FlagsAttribute, every member other than None and Mask is a single distinct bit. Such
 * values combine with bitwise OR and are tested with AND, and ToString lists the names of the set
 * bits. The other enums each hold one choice.
 */
namespace SurveyToGo.Logic
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// This enum is int-based, so its highest usable bit is 0x40000000 (IsCode); the next bit,
    /// 0x80000000, is the sign bit and would make the value negative. eAnswerFlags2 is a separate
    /// long-based set whose 0x1 is a different member from IsOtherSpecify, so the two types must
    /// not be mixed in one value.
    /// </summary>
    [FlagsAttribute]
    public enum eAnswerFlags
    {
        None = 0,
        IsOtherSpecify = 0x1,
        DoNotRandom = 0x2,
        IsExclusive = 0x4,
        KeepTextBoxInSameLine = 0x8,
        IsGood = 0x10,
        Hidden = 0x20,
        NotPerformance = 0x40,
        UseBold = 0x80,
        UseItalic = 0x100,
        UseUnderline = 0x200,
        AddPointsToSubject = 0x400,
        AddPointsToScore = 0x800,
        IncreaseQuestionWeight = 0x1000,
        IncreaseScoreWeight = 0x2000,
        CommentIsMandatory = 0x4000,
        NotSelectable = 0x8000,
        IsHeader = 0x10000,
        DoNotRandomSubItems = 0x20000,
        KeepVisible = 0x40000,
        DoNotExport = 0x80000,
        TemplateHidden = 0x100000,
        DoNotTranslate = 0x200000,
        AutoSetFromScaleIsExclusive = 0x400000,
        AutoSetFromScaleIsOtherSpecify = 0x800000,
        AutoSetFromScaleKeepTextBoxInSameLine = 0x1000000,
        AutoSetFromScaleImageID = 0x2000000,
        HideWhenAllowNull = 0x4000000,
        IsCheckAll = 0x8000000,
        ExtendScreenHidden = 0x10000000,
        ExtendScreenGoodAnswer = 0x20000000,
        IsCode = 0x40000000
    }

    [FlagsAttribute]
    public enum eAnswerFlags2 : long
    {
        None = 0,
        DoNotAutoSetFromScaleIsGlobal = 0x1L,
        IsGlobal = 0x2L,
        OtherSpecTypeOverride = 0x4L,
        OtherSpecTypeNumeric = 0x8L,
        OtherSpecTypeInteger = 0x10L,
        OtherSpecTypeMediumSizeTextBox = 0x20L,
        OtherSpecRangeMinEnable = 0x40L,
        OtherSpecRangeMaxEnable = 0x80L,
        OtherSpecAllowNull = 0x100L,
        ReadOnly = 0x200L,
        NotIsDefaultVariableName = 0x400L,
        NotIsDefaultOtherSpecVarName = 0x800L,
        NotIsDefaultShortID = 0x1000L,
        NotIsDefaultCoding = 0x2000L
    }

    /// <summary>
    /// Keeps some eAnswerFlags bits at their same values: IsOtherSpecify 0x1, IsExclusive 0x4,
    /// Hidden 0x20, NotSelectable 0x8000, IsHeader 0x10000, KeepVisible 0x40000 and IsCheckAll
    /// 0x8000000. It adds ReadOnly at bit 40, which is beyond any int value. eAnswerFlags2.ReadOnly
    /// is 0x200, so the two ReadOnly members do not line up by value.
    /// </summary>
    [FlagsAttribute]
    public enum eAnswerFlagsForExport : long
    {
        None = 0x00000000,
        IsOtherSpecify = 0x00000001,
        IsExclusive = 0x00000004,
        Hidden = 0x00000020,
        NotSelectable = 0x00008000,
        IsHeader = 0x00010000,
        KeepVisible = 0x00040000,
        IsCheckAll = 0x08000000,
        ReadOnly = 0x10000000000,
        /// <summary>
        /// Mask is the OR of every other member: 0x1 + 0x4 + 0x20 = 0x25 and 0x8000 + 0x10000 +
        /// 0x40000 = 0x58000, which with 0x8000000 gives 0x08058025, and ReadOnly adds
        /// 0x10000000000. A new member must be added to Mask by hand, or AND with Mask drops it.
        /// </summary>
        Mask = 0x10008058025
    }

    /// <summary>
    /// There are no explicit values, so numbers follow declaration order: RadioButtons is 0, Table
    /// 8 and Carousel 17. Inserting or reordering members shifts every later number.
    /// </summary>
    public enum eAmericanRenderMode
    {
        RadioButtons,
        Combo,
        List,
        Links,
        Cloud,
        AutoComplete,
        AutoCompletePartial,
        Buttons,
        Table,
        FlippedTable,
        RankScale,
        TwoStatementsTable,
        Slider,
        TextHighlighting,
        HighlightBorder,
        MaxDiff,
        Expanded,
        Carousel
    }

    /// <summary>
    /// Several names share one number. After String = 1, MultiString takes 2 implicitly and
    /// MutliString is set to 2; Decimal then takes 3 and Deimal is set to 3; MultiDecimal and
    /// MultiDeimal are both 4. Both names of a pair compare equal, and .NET does not define which
    /// one ToString returns.
    /// </summary>
    public enum eAnswerType
    {
        None = 0,
        String,
        MultiString,
        MutliString = 2,
        Decimal,
        Deimal = 3,
        MultiDecimal = 4,
        MultiDeimal = 4,
        Int = 5,
        MultiInt = 6,
        Answer = 7,
        MultiAnswer = 8,
        DateTime,
        MultiDateTime,
        Bool,
        MultiBool,
        MultiMultiAnswer,
        ValueDisplay,
        MultiMultiDecimal,
        PositionTopicsOnImage
    }

    [FlagsAttribute]
    public enum eAttachmentFlags
    {
        None = 0,
        Hide = 1,
        LeftLogo = 2,
        RightLogo = 4,
        Unlinked = 8,
        CustomTheme = 16
    }


    public enum eCalendarType
    {
        Gregorian = 0,
        Buddhist = 1,
        Ethiopian = 2,
        Islamic = 3
    }

    /// <summary>
    /// Inherit (0) is the only member without a DescriptionAttribute, so reading that attribute
    /// yields text for values 1 through 4 only.
    /// </summary>
    public enum eCAWIFlipyFlip
    {
        Inherit = 0,
        [Description("Split on mobile small screen (default)")]
        Default = 1,
        [Description("Always split")]
        AlwaysSplit = 2,
        [Description("Always split on mobile and invert")]
        FlipyFlip = 3,
        [Description("Never split")]
        NeverSplit = 4
    }


    public enum eChapterIterationType
    {
        None,
        MaxIterations,
        Scale
    }

    /// <summary>
    /// This enum has no zero member, so a cleared value prints as "0" from ToString and
    /// Enum.IsDefined reports it as undefined. The same holds for eChapterLogicFlags2 and
    /// eChapterRenderFlags. Like eAnswerFlags, it is int-based and already uses bit 0x40000000.
    /// </summary>
    [FlagsAttribute]
    public enum eChapterLogicFlags
    {
        ScoreForUnanswered = 0x00000001,
        RandomizeQuestions = 0x00000002,
        RandomizeSubChapters = 0x00000004,
        DoNotRandom = 0x00000008,
        DoNotShowToSurveyor = 0x00000010,
        DoNotIncludeInReportHierarchy = 0x00000020,
        DoNotReport = 0x00000040,
        RecalcOnReview = 0x00000080,
        IsScoringCatagory = 0x00000100,
        DoNotReview = 0x00000200,
        ScoreCatHasWeight = 0x00000400,
        Randomed = 0x00000800,
        IterationSourceIsScale = 0x00001000,
        IterationIDIsScaleCoding = 0x00002000,
        RandomizeIterations = 0x00004000,
        UseIterationEntranceRule = 0x00008000,
        DoNotIncludeChapterInChapterUIPath = 0x00010000,
        IterateToMax = 0x00020000,
        UseIterationEngine = 0x00040000,
        DoNotIncludeIteartionName = 0x00080000,
        PrintOnlyOneOfIteration = 0x00100000,
        DoNotClearAnswerWhenGoingBack = 0x00200000,
        ReportNameIsBlank = 0x00400000,
        CyclicRandomizeSubChapters = 0x00800000,
        CyclicRandomizeQuestions = 0x01000000,
        DoNotExport = 0x02000000,
        DesignerLocked = 0x04000000,
        SilentRecording = 0x08000000,
        DimensionsImportDefaultChapter = 0x10000000,
        SuperGrid = 0x20000000,
        UseCodingFormatForIterationExport = 0x40000000
    }

    [FlagsAttribute]
    public enum eChapterLogicFlags2 : long
    {
        OrrideSurveyUseCodingFormatForIterationExport = 0x0000000000000001,
        IsReadOnly = 0x0000000000000002,
        SilentScreenshot = 0x0000000000000004
    }


    [FlagsAttribute]
    public enum eChapterRenderFlags
    {
        StartsANewPage = 0x00000001,
        RightAlign = 0x00000002,
        DontRender = 0x00000004,
        ShowInTOC = 0x00000008,
        NotPrint = 0x00000010,
        HideTextInPrint = 0x00000020,
        QAOnly = 0x00000040,
        UseCustomQPanelHeight = 0x00000080,
        DontUseRTF = 0x00000100,
        HasRTF = 0x00000200,
        DoNotUseSurveyRTL = 0x00000400,
        DoNotTranslate = 0x00000800,
        SilentPhotoBackCamera = 0x00001000,
        SilentPhotoFrontCamera = 0x00002000,
        QARestrictedOnly = 0x00004000,
        SilentVideoBackCamera = 0x00008000,
        SilentVideoFrontCamera = 0x00010000,
        NoUseBold = 0x00020000,
        UseItalic = 0x00040000,
        UseUnderline = 0x00080000
    }
}
