using System;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.PCQuestionsGUI
{
    public sealed partial class QuestionFreeText
    {
        #region Answer from a list (combo / list box)

        private void answerChanged_combo(object sender, EventArgs e)
        {
            OnListItemSelected(mCombo.SelectedItem as SimpleDataListItem);
        }

        private void answerChanged_list(object sender, EventArgs e)
        {
            OnListItemSelected(mList.SelectedItem as SimpleDataListItem);
        }

        /// <summary>
        /// The chosen entry's value becomes the answer and its text the answer's additional text,
        /// as for an entry picked in the auto-complete box.
        /// </summary>
        private void OnListItemSelected(SimpleDataListItem inItem)
        {
            if (mRendered)
            {
                ResetSubjectAnswer();

                if (inItem != null)
                {
                    CurrSubjectAnswer.TextAnswer = inItem.Value;
                    CurrSubjectAnswer.SetAdditionalText(inItem.Display, false);
                }

                ErrorMsg = string.Empty;
                OnAnswerUpdated();
                OnAnswered(IdxChangeEventArgs.CreateEmptyArgs());
            }
        }

        #endregion
    }
}
