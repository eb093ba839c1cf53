using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Question range for generating dummy test responses.
    /// </summary>
    public class DummyGeneratorInitParams
    {
        #region Properties
        /// <summary>
        /// The first question to generate dummy responses for. -999 = no question
        /// </summary>
        public int StartQuestionIndex
        {
            get { return mStartQuestionIndex; }
            set { mStartQuestionIndex = value; }
        }
        /// <summary>
        /// -999 marks that no question is set. Both bounds start at this value.
        /// </summary>
        private int mStartQuestionIndex = -999;

        /// <summary>
        /// The last question to generate dummy responses for. -999 = no question
        /// </summary>
        public int EndQuestionIndex
        {
            get { return mEndQuestionIndex; }
            set { mEndQuestionIndex = value; }
        }
        private int mEndQuestionIndex = -999;

        #endregion
    }
}
