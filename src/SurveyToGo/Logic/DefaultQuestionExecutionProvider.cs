/*
 * Supplies the default execution providers, which do nothing. The question provider exposes
 * settable Answers and Topics and ignores the question it is given. The survey provider hands out
 * a new default answer or question provider on every allocation call.
 */
namespace SurveyToGo.Logic
{
    public class DefaultQuestionExecutionProvider : IQuestionExecutionProviderWritable
    {
        public DefaultQuestionExecutionProvider(Question inQuestion)
        {
        }

        public Answers Answers
        {
            get;
            set;
        }

        public Topics Topics
        {
            get;
            set;
        }

        /// <summary>
        /// Does nothing; Answers and Topics keep their values after Clear.
        /// </summary>
        public void Clear()
        {
        }

    }

    public class DefaultSurveyExecutionProvider : ISurveyExecutionProviderWritable
    {
        public SurveyLanguage CurrLang
        {
            get;
            set;
        }

        public Attachments Attachments
        {
            get;
            set;
        }

        /// <summary>
        /// Starts at -1 rather than zero until a caller sets it.
        /// </summary>
        public int CurrentLanguageID { get; set; }=-1;

        public IAnswerExecutionProviderWritable AllocateAnswerExecutionProvider(IAnswer inAnswer)
        {
            return new DefaultAnswerExecutionProvider(inAnswer);
        }

        public IQuestionExecutionProviderWritable AllocateQuestionExecutionProvider(Question inQuestion)
        {
            return new DefaultQuestionExecutionProvider(inQuestion);
        }

        public void Clear()
        {
        }
    }
}
