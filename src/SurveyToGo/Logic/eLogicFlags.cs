/*
 * Per-question logic and reporting options as 31 single-bit flags, from 1 through 1073741824, so
 * any mix fits in one int with bitwise OR; no member is zero.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()]
    public enum eLogicFlags
    {
        IncludeInSubjectSelectedAnswers = 1,
        CalculateExpression = 2,
        IsChapterHeader = 4,
        ScoreForUnanswered = 8,
        ExportAsText = 16,
        ExportBothWays = 32,
        DoNotRandom = 64,
        SupportClientSide = 128,
        ExportTopicsUnSplited = 256,
        DoNotReport = 512,
        DoNotShowToSurveyor = 1024,
        IsSingleStopper = 2048,
        ReclacOnReview = 4096,
        DoNotIncludeAsPerformance = 8192,
        DoNotReview = 16384,
        ReportAsLongText = 32768,
        ReportUnMergeAnswers = 65536,
        CalcOnlyOneTime = 131072,
        TreatAsTimeSpan = 262144,
        KeepCounterTimes = 524288,
        CountersStartAsZero = 1048576,
        OtherSpecAtEnd = 2097152,
        SupportGlobalMax = 4194304,
        MustReachGlobalMax = 8388608,
        DoNotIncludeAsDistrib = 16777216,
        DoNotIncludeAsVisit = 33554432,
        DoNotSmoothDistrib = 67108864,
        DoNotBreakToRangesDistrib = 134217728,
        KeepClickOrder = 268435456,
        AlwaysResetBeforeShow = 536870912,
        /// <summary>
        /// This is 2 to the 30th, the last single bit below the sign bit of int; a further flag,
        /// 2147483648, would not fit without changing the underlying type.
        /// </summary>
        DoNotClearAnswerWhenGoingBack = 1073741824,
    }
}
