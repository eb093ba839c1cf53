/*
 * Per-question report options stored as powers of two, so they combine with bitwise OR. The lowest
 * member is 16, which leaves 1, 2, 4 and 8 unnamed here, and there is no zero member.
 */
namespace SurveyToGo.Logic
{
    public enum eExtReportFlags
    {
        ShowAsVisitInfo = 16,
        DoNotIncludeInQuestionScores = 32,
        DoNotIncludeInAllQuestions = 64,
        DoNotIncludeInAllQuestionsComments = 128,
        DoNoReportComments = 256,
        DistribHideAmountAnsweredCol = 512,
        DistribHidePctAnsweredCol = 1024,
        DistribHidePctAnswersCol = 2048,
        DistribHideTotalCol = 4096,
        DistribHideAvgCol = 8192,
        DoNotReportOtherSpec = 16384,
        HideNumber = 32768,
        HideText = 65536,
        DistribHideTotalRow = 131072,
        DistribSortByDefault = 262144,
        DistribAlwaysIncludeAnswersWithLowPercent = 524288,
        DistribIncludeAnswersNotFromTopSelected = 1048576,
        DistribHideAverageInNumeric = 2097152,
        DistribHideStdInNumeric = 4194304,
        DistribHideMedianInNumeric = 8388608,
        DistribIngoreFlippTable = 16777216,
        DistribNumericAsAmerican = 33554432,
        DistribShowDoNotReportAnswersAsOthers = 67108864,
        /// <summary>
        /// 134217728 is 2 to the 27th; the next bit, 268435456, still fits the enum's int type.
        /// </summary>
        DistribHideRangeDataInNumeric = 134217728,
    }
}
