/*
 * A dialog for editing one comment string, with a prompt label above the text box and a red error
 * label below it. Reset stores the comment, alignment and prompt, then Init shows either the
 * designer text box or an other-specify box built for the question's answer or topic, placed at
 * the same bounds. OK copies the visible box's text into mComment, validates it through
 * ExecuteEngine when other-specify rules apply, and sets DialogResult only if it passes. Init
 * reads Question, AnswerID, TopicID and IsOtherSpecify, so set them before calling Reset.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ControlLib.TouchTextBox;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.UserLogic.Interfaces;

using SurveyToGo.PCQuestionsGUI;

namespace SurveyToGo.QuestionsGUI
{
    public class SmallEditV2 : BaseForm
    {
        public SmallEditV2(string inComment, bool inRightAlign, string inMessage)
        {
            InitializeComponent();
            txtComment.TouchEnabled = GenInfo.TouchEnabledTextBox;
            // Here Question is still null and IsOtherSpecify false, so Init shows the plain text
            // box; to get the other-specify box, set those properties and call Reset again.
            Reset(inComment, inRightAlign, inMessage);
        }

        /// <summary>
        /// The form can be reused by calling Reset again, because Init first removes and disposes
        /// any other-specify box from the previous call.
        /// </summary>
        public void Reset(string inComment, bool inRTL, string inMessage)
        {
            mComment = inComment;
            mRightAlign = inRTL;
            mMessageText = inMessage;

            pHeader.SetWelcomeMessage(this.Text);
            pHeader.SetUserName("");
            FooterVisible = true;
            SurveyNameVisible = false;
            ShowKeyboard = GenInfo.FinalShowKeyboard;

            Init();
        }

        public PocketQuestion Question
        { get; set; }

        public object Extra { get; set; }

        public int? AnswerID
        {
            get { return mAnswerID; }
            set { mAnswerID = value; }
        }
        public int? TopicID
        {
            get { return mTopicID; }
            set { mTopicID = value; }
        }
        public object Sender
        {
            get { return mSender; }
            set { mSender = value; }
        }
        public bool IsOtherSpecify
        {
            get { return mIsOtherSpecify; }
            set { mIsOtherSpecify = value; }
        }

        /// <summary>
        /// Embedded null characters are stripped, so "ab\0" comes back as "ab"; a null comment is
        /// returned as null.
        /// </summary>
        public string Comment
        {
            get
            {
                if (mComment == null)
                    return mComment;
                else
                    return mComment.Replace("\0", "");
            }
        }

        protected string mComment = string.Empty;
        protected bool mRightAlign = false;
        public IBeforeAfterTextBox mOtherSpecTextBox = null;
        private int? mAnswerID = null;
        private int? mTopicID = null;
        private object mSender = null;
        private bool mIsOtherSpecify = false;
        private string mMessageText;

        private void Init()
        {
            // Without this step, calling Reset a second time would leave the old box on the panel
            // under the new one.
            if (mOtherSpecTextBox != null)
            {
                pBaseForm.Controls.Remove(mOtherSpecTextBox.Ctrl);
                mOtherSpecTextBox.Ctrl.Dispose();
                mOtherSpecTextBox = null;
            }
            if (ShouldValidateOtherSpec)
            {
                IAnswer aAnswer;
                // An AnswerID of null or -1 means the comment belongs to a topic, so TopicID must
                // have a value for this cast.
                if (mAnswerID == null || mAnswerID == -1)
                {
                    aAnswer = Question.Topics.GetTopicByID((int)mTopicID);
                }
                else
                {
                    aAnswer = Question.Answers.FindByID((int)mAnswerID);
                }
                mOtherSpecTextBox = UIHelper.CreateOtherSpecTextBox(Question, aAnswer, null);
                // The new box takes txtComment's bounds and txtComment is hidden, so only one
                // editor shows in that spot.
                mOtherSpecTextBox.Bounds = txtComment.Bounds;
                mOtherSpecTextBox.Ctrl.RightToLeft = mRightAlign ? RightToLeft.Yes : RightToLeft.No;
                mOtherSpecTextBox.Visible = true;
                mOtherSpecTextBox.Text = mComment;
                mOtherSpecTextBox.Anchor = AnchorStyles.None;
                pBaseForm.Controls.Add(mOtherSpecTextBox.Ctrl);
                txtComment.Visible = false;
            }
            else
            {
                txtComment.Visible = true;
                txtComment.RightToLeft = mRightAlign ? RightToLeft.Yes : RightToLeft.No;
                txtComment.Text = mComment;
            }

            mMessage.RightToLeft = mRightAlign ? RightToLeft.Yes : RightToLeft.No;
            mMessage.Text = mMessageText;
            mError.Visible = false;
        }

        /// <summary>
        /// Validation needs the other-specify flag, an answer or topic ID, and a Question to look
        /// them up in.
        /// </summary>
        private bool ShouldValidateOtherSpec
        {
            get
            {
                return mIsOtherSpecify && (mAnswerID != null || mTopicID != null) && Question != null;
            }
        }

        /// <summary>
        /// It checks mComment, not the box, so btnOK_Click must copy the edited text into mComment
        /// before calling this.
        /// </summary>
        private bool ValidateOtherSpec()
        {
            var aValid = true;
            IAnswer aAnswer;
            if (mAnswerID == null || mAnswerID == -1)
            {
                aAnswer = Question.Topics.GetTopicByID((int)mTopicID);
            }
            else
            {
                aAnswer = Question.Answers.FindByID((int)mAnswerID);
            }
            eOtherSpecifyError aError;
            if (!ExecuteEngine.ValidateChoice(Question, aAnswer, mComment, out aError))
            {
                mError.Text = UIHelper.GetOtherSpecErrorMessage(Question, aAnswer, aError);
                mError.Visible = true;
                aValid = false;
            }
            return aValid;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The text is read from whichever editor Init made visible.
            mComment = mIsOtherSpecify && mOtherSpecTextBox != null ? mOtherSpecTextBox.Text : txtComment.Text;

            // If validation fails, DialogResult stays unset, so the form stays open with mError
            // showing the message.
            if(!ShouldValidateOtherSpec || ValidateOtherSpec())
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Nothing runs here, because btnCancel.DialogResult is set to Cancel in
        /// InitializeComponent and that alone closes the form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
        }

        private IContainer components = null;
        private SurveyToGo.ControlLib.TouchTextBox.TouchTextBox txtComment;
        private LorbenixButton btnCancel;
        private LorbenixButton btnOK;
        private Label mMessage;
        private Label mError;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnOK has no DialogResult of its own, so the form closes on OK only when btnOK_Click
        /// sets DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtComment = new SurveyToGo.ControlLib.TouchTextBox.TouchTextBox();
            this.btnCancel = new LorbenixButton();
            this.btnOK = new LorbenixButton();
            this.mMessage = new Label();
            this.mError = new Label();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.mError);
            this.pBaseForm.Controls.Add(this.mMessage);
            this.pBaseForm.Controls.Add(this.btnOK);
            this.pBaseForm.Controls.Add(this.btnCancel);
            this.pBaseForm.Controls.Add(this.txtComment);
            this.pBaseForm.Size = new Size(626, 372);
            // 
            // txtComment
            // 
            this.txtComment.AcceptsReturn = true;
            this.txtComment.Anchor = AnchorStyles.None;
            this.txtComment.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            this.txtComment.Location = new Point(72, 105);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new Size(478, 138);
            this.txtComment.TabIndex = 0;
            this.txtComment.TouchEnabled = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.BackColor = Color.FromArgb(26, 126, 169);
            this.btnCancel.Checked = false;
            this.btnCancel.CornerRadius = 15;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            this.btnCancel.ForeColor = Color.White;
            this.btnCancel.Location = new Point(324, 249);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.RoundCorners = Corners.All;
            this.btnCancel.Size = new Size(92, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.None;
            this.btnOK.BackColor = Color.FromArgb(26, 126, 169);
            this.btnOK.Checked = false;
            this.btnOK.CornerRadius = 15;
            this.btnOK.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Location = new Point(211, 249);
            this.btnOK.Name = "btnOK";
            this.btnOK.RoundCorners = Corners.All;
            this.btnOK.Size = new Size(92, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // mMessage
            // 
            this.mMessage.Anchor = AnchorStyles.None;
            this.mMessage.Font = new Font("Segoe UI", 12F);
            this.mMessage.Location = new Point(72, 41);
            this.mMessage.Name = "mMessage";
            this.mMessage.Size = new Size(478, 61);
            this.mMessage.TabIndex = 3;
            this.mMessage.Text = "label1";
            this.mMessage.TextAlign = ContentAlignment.BottomLeft;
            // 
            // mError
            // 
            this.mError.Anchor = AnchorStyles.None;
            this.mError.BackColor = Color.White;
            this.mError.Font = new Font("Segoe UI", 12F);
            this.mError.ForeColor = Color.Red;
            this.mError.Location = new Point(72, 291);
            this.mError.Name = "mError";
            this.mError.Size = new Size(478, 61);
            this.mError.TabIndex = 4;
            this.mError.Text = "err";
            // 
            // SmallEditV2
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(640, 480);
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.FormBorderStyle = BaseForm.eFormBorderStyle.Fixed;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.MinimumSize = new Size(520, 300);
            this.Name = "SmallEditV2";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            this.pBaseForm.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
