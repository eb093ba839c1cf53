/*
 * Mutable holder of a question, its chapter, iteration index and iteration value, all set by the
 * constructor; QuestionRO and ChapterRO return the same objects typed as read-only interfaces for
 * IQuestionInfoRO.
 */
namespace SurveyToGo.Logic
{
    public class QuestionInfo : IQuestionInfoRO
    {
        public Question Question { get; set; }
        public Chapter Chapter { get; set; }
        public int Iteration { get; set; }
        public string IterationValue { get; set; }

        public QuestionInfo(Question inQuestion, Chapter inChapter, int inIteration, string inIterationValue)
        {
            Question = inQuestion;
            Chapter = inChapter;
            Iteration = inIteration;
            IterationValue = inIterationValue;
        }

        public IQuestionRO QuestionRO
        {
            get { return Question; }
        }

        public IChapterRO ChapterRO
        {
            get { return Chapter; }
        }
    }
}
