/*
 * Per-question quality counts; the quick-answer percentage is an int, while the relevant-answer
 * percentage is a double.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IQCQuestionsCounts
    {
        int PercentageOfQuestionsAnsweredInLessThanXSecond { get; }
        double PercentageOfQuestionsWithRelevantAnswer { get; }
        int NumberOfQuestionsTakingTooLong { get; }
        int NumberOfOpenEndedQuestionsWithShortAnswer { get; }
        int NumberOfQuestionsContainingStraightLining { get; }
    }
}
