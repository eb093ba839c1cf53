/*
 * Read-only view pairing a question, its chapter and an iteration, given both as an int and as a
 * string.
 */
namespace SurveyToGo.Logic
{
    public interface IQuestionInfoRO
    {
        IQuestionRO QuestionRO { get; }
        IChapterRO ChapterRO { get; }
        int Iteration { get; }
        string IterationValue { get; }
	}
}
