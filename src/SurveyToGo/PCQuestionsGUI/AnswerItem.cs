/*
 * Pairs an Answer with the ExecuteQuestion that owns it, so a list control can show the question's
 * text for the answer while exposing its ID and object.
 */
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.PCQuestionsGUI
{
    public class AnswerItem
    {
        protected Answer mAnswer;
        private ExecuteQuestion mQues;

        public AnswerItem(ExecuteQuestion inQues, Answer inAnswer)
        {
            mAnswer = inAnswer;
            mQues = inQues;
        }

        /// <summary>
        /// List controls show the question's GetIText for this answer.
        /// </summary>
        public override string ToString()
        {
            return mQues.GetIText(mAnswer);
        }

        public int AnswerId
        {
            get
            {
                return mAnswer.ID;
            }
        }

        public Answer Answer
        {
            get
            {
                return mAnswer;
            }
        }

    }
}
