/*
 * Presents a yes/no question as two radio buttons whose Tag holds the question's yes or no coding,
 * so a click stores that coding string as the text answer. Render builds the controls, checks the
 * button whose coding matches the stored answer, and lays them out. An optional link opens a
 * comment editor, whose result comes back through SetAnswerComment.
 */
using System;
using System.Text;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using System.Drawing;
using SurveyToGo.Resources;
using SurveyToGo.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;

namespace SurveyToGo.PCQuestionsGUI
{
    public sealed class QuestionYesNo : PocketQuestion
    {
        private WrappingRadioButton mYesButton;
        private WrappingRadioButton mNoButton;

        private LinkLabel mClickLabel;
        /// <summary>
        /// The comment handed to the editor; Render loads it from the answer and SetAnswerComment
        /// keeps it in step with the answer.
        /// </summary>
        private string mComment = string.Empty;

        public QuestionYesNo(Question inBaseQues)
            : base(inBaseQues)
        {
        }

        protected override void DetachSpecific()
        {
            base.DetachSpecific();
            mYesButton
                = mNoButton = null;
            mClickLabel = null;
        }

        private void InitRender()
        {
            base.Render();

            mYesButton = Collector.Create(new WrappingRadioButton());
            mNoButton = Collector.Create(new WrappingRadioButton());

            // A fixed width with automatic height makes long labels wrap instead of widening the
            // panel.
            mYesButton.MinimumSize = mYesButton.MaximumSize = new Size(MaxWidth, 0);
            mYesButton.AutoSize = true;
            mYesButton.Text = ResMgr.GetString(PocketQuestion.eQuestionStrings.QuestionYesNoYes);            
            mYesButton.Location = new Point(5, 3);
            mYesButton.Click += new EventHandler(answerChanged);
            mYesButton.Font = AnswerFont;
            // The Tag carries the coding that answerChanged stores, so the answer holds the coding
            // rather than the shown text.
            mYesButton.Tag = mLogicQuestion.YesCoding;

            mNoButton.Text = ResMgr.GetString(PocketQuestion.eQuestionStrings.QuestionYesNoNo);            
            mNoButton.Left = 5;
            mNoButton.Click += new EventHandler(answerChanged);
            mNoButton.Font = AnswerFont;
            mNoButton.MinimumSize = mNoButton.MaximumSize = new Size(MaxWidth, 0);
            mNoButton.AutoSize = true;
            mNoButton.Tag = mLogicQuestion.NoCoding;

            mYesButton.FlatStyle = mNoButton.FlatStyle = FlatStyle.Flat;

            if (LogicQuestion.ShowAddComment)
            {
                mClickLabel = new LinkLabel();
                mClickLabel.Text = UILogic.GetSurveyText(PocketSurvey, 
                    eUIPartsSubType.QuestionsAddComment);
                mClickLabel.TextAlign = RTL ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
                mClickLabel.Click += new EventHandler(mClickLabel_Click);
                mClickLabel.Font = PCAnswerFonts.Tahoma7BoldUnderLine;
                mClickLabel.Left = 7;
                mClickLabel.Tag = 0;
                mClickLabel.AutoSize = true;
            }
        }

        public override void Render()
        {
            InitRender();
            AnswerPanel.Controls.Add(mYesButton);
            AnswerPanel.Controls.Add(mNoButton);
            // A stored answer that matches neither coding leaves both buttons unchecked.
            mYesButton.Checked = CurrSubjectAnswer.TextAnswer == mLogicQuestion.YesCoding;
            mNoButton.Checked = CurrSubjectAnswer.TextAnswer == mLogicQuestion.NoCoding;
            mComment = CurrSubjectAnswer.AnswerComment;
            if (LogicQuestion.ShowAddComment)
            {
                AnswerPanel.Controls.Add(mClickLabel);
            }
            DoRelayout(null);
        }

        protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
        {
            // Returns 0 when the buttons are not built yet and no comment link is shown.
            int iCurrBottom = 0;
            if (mYesButton != null && mNoButton != null)
            {
                mYesButton.Width = MaxWidth;
                mNoButton.Top = mYesButton.Bottom + 5;
                mNoButton.Width = MaxWidth;
                iCurrBottom = mNoButton.Bottom + 5;
            }
            if (LogicQuestion.ShowAddComment)
            {
                // The comment link goes below the No button, or at the top when the buttons are
                // absent.
                mClickLabel.Top = iCurrBottom;
                iCurrBottom = mClickLabel.Bottom + 5;
            }
            return iCurrBottom;
        }

        #region Event-Handler

        private void answerChanged(object sender, EventArgs e)
        {
            // Clicks are ignored until the question has been rendered.
            if (mRendered)
            {
                WrappingRadioButton rbtn = (WrappingRadioButton)sender;
                // Stores the clicked button's coding, clears any error, and raises the answered
                // and answer-updated notifications.
                CurrSubjectAnswer.TextAnswer = (string)rbtn.Tag;
                ErrorMsg = String.Empty;
                OnAnswered(IdxChangeEventArgs.CreateEmptyArgs());
                OnAnswerUpdated();
            }
        }

        private void mClickLabel_Click(object sender, EventArgs e)
        {
            OnSmallEditClick(sender, mComment, RTL, String.Empty);
        }

        public override void SetAnswerComment(object inSender, Int32? inTopicID, 
            Int32? inAnswerID, String inComment, Boolean inIsOtherSpecify, object inExtra)
        {
            // Other-specify comments are not handled here and are dropped.
            if (!inIsOtherSpecify)
            {
                mComment = inComment;
                CurrSubjectAnswer.AnswerComment = mComment;
            }
        }
        #endregion
    }
}
