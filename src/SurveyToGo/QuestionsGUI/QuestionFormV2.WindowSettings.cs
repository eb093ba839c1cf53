using SurveyToGo.Logic;
using SurveyToGo.Pocket;

namespace SurveyToGo.QuestionsGUI
{
    public partial class QuestionFormV2
    {
        #region Window settings

        /// <summary>
        /// Set once the survey's window settings (size, state) have been applied.
        /// </summary>
        private bool mSizeWasSet;

        /// <summary>
        /// The question window does not pop up the on-screen keyboard when it is shown (see
        /// AutoLoadKeyboard); it does so here, once the survey's settings have decided ShowKeyboard.
        /// </summary>
        private void LoadKeyboardLayout(PCInstanceProp inProps)
        {
            if (ShowKeyboard && GenInfo.FinalAutoPopUpKeyboard)
            {
                SetKeyboard(true);
            }
        }

        #endregion
    }
}
