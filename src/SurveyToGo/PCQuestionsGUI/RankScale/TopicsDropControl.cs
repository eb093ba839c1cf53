using System;
using System.Drawing;
using System.Windows.Forms;
using SurveyToGo.Logic;

namespace SurveyToGo.PCQuestionsGUI.RankScale
{
    /// <summary>
    /// One answer of a rank scale: a box titled with the answer's text that holds the topic
    /// buttons dropped on it. The title is the first control; the buttons follow from
    /// mStartingControlIndex and flow in rows under it.
    /// </summary>
    public class TopicsDropControl : Panel, ITopicDropControl
    {
        #region Members
        protected PocketQuestion mQuestion;
        protected Answer mAnswer;
        protected Label mTitle;
        protected int mStartingControlIndex;
        protected bool mIgnoreMinimum;
        private DragEventHandler mDragDrop;
        private Color mNormalBackColor = Color.White;
        private const int kPadding = 5;
        #endregion

        #region Constructor
        public TopicsDropControl(PocketQuestion inQuestion, Answer inAnswer, DragEventHandler inDragDrop, Boolean inIgnoreMinimum)
        {
            mQuestion = inQuestion;
            mAnswer = inAnswer;
            mDragDrop = inDragDrop;
            mIgnoreMinimum = inIgnoreMinimum;

            BackColor = mNormalBackColor;
            BorderStyle = BorderStyle.FixedSingle;
            AllowDrop = true;

            mTitle = new Label();
            mTitle.AutoSize = true;
            mTitle.UseMnemonic = false;
            mTitle.BackColor = Color.Transparent;
            mTitle.Text = inAnswer != null ? inQuestion.GetIText(inAnswer) : string.Empty;
            mTitle.Font = new Font(inQuestion.AnswerFont, FontStyle.Bold);
            mTitle.Location = new Point(kPadding, kPadding);
            Controls.Add(mTitle);
            mStartingControlIndex = Controls.Count;

            DragEnter += DropControl_DragEnter;
            DragLeave += DropControl_DragLeave;
            DragDrop += DropControl_DragDrop;
        }
        #endregion

        #region Properties
        public IAnswer Answer
        {
            get { return mAnswer; }
        }
        #endregion

        #region Topics
        public bool AddTopic(ref ExtendedWrappingButton inButton)
        {
            AddControl(inButton);
            ReorderControls();
            return true;
        }

        /// <summary>
        /// Removes the button of inButton's topic (the same button or a copy of it).
        /// </summary>
        public bool RemoveTopic(ExtendedWrappingButton inButton)
        {
            ExtendedWrappingButton lOwn = FindTopic(inButton.Topic);
            if (lOwn == null || !RemoveControl(lOwn))
                return false;
            ReorderControls();
            return true;
        }

        /// <summary>
        /// The button of inTopic held here, or null.
        /// </summary>
        public ExtendedWrappingButton FindTopic(IAnswer inTopic)
        {
            if (inTopic == null)
                return null;
            foreach (Control lCtrl in Controls)
            {
                ExtendedWrappingButton lBtn = lCtrl as ExtendedWrappingButton;
                if (lBtn != null && lBtn.Topic != null && lBtn.Topic.ID == inTopic.ID)
                    return lBtn;
            }
            return null;
        }

        public virtual void AddControl(ExtendedWrappingButton inButton)
        {
            Controls.Add(inButton);
        }

        public virtual Boolean RemoveControl(ExtendedWrappingButton inButton)
        {
            if (!Controls.Contains(inButton))
                return false;
            Controls.Remove(inButton);
            return true;
        }

        /// <summary>
        /// Lays the buttons out in rows under the title and fits the height to them.
        /// </summary>
        public virtual void ReorderControls()
        {
            mTitle.MaximumSize = new Size(Math.Max(10, Width - 2 * kPadding), 0);
            int lLeft = kPadding;
            int lTop = mTitle.Bottom + kPadding;
            int lRowHeight = 0;
            bool lRtl = mQuestion != null && mQuestion.RTL;
            for (int i = mStartingControlIndex; i < Controls.Count; i++)
            {
                Control lCtrl = Controls[i];
                if (lLeft > kPadding && lLeft + lCtrl.Width > Width - kPadding)
                {
                    lLeft = kPadding;
                    lTop += lRowHeight + kPadding;
                    lRowHeight = 0;
                }
                lCtrl.Top = lTop;
                lCtrl.Left = lRtl ? Width - lLeft - lCtrl.Width : lLeft;
                lLeft += lCtrl.Width + kPadding;
                lRowHeight = Math.Max(lRowHeight, lCtrl.Height);
            }
            int lHeight = lTop + lRowHeight + kPadding;
            if (!mIgnoreMinimum)
                lHeight = Math.Max(lHeight, mTitle.Bottom + 3 * kPadding + mTitle.Height * 2);
            Height = lHeight;
        }
        #endregion

        #region Drag and drop
        private void DropControl_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(ExtendedWrappingButton)))
            {
                e.Effect = DragDropEffects.Move;
                BackColor = Color.FromArgb(255, 225, 225, 225);
            }
            else
                e.Effect = DragDropEffects.None;
        }

        private void DropControl_DragLeave(object sender, EventArgs e)
        {
            BackColor = mNormalBackColor;
        }

        private void DropControl_DragDrop(object sender, DragEventArgs e)
        {
            BackColor = mNormalBackColor;
            if (mDragDrop != null)
                mDragDrop(this, e);
        }

        public void Unload()
        {
            DragEnter -= DropControl_DragEnter;
            DragLeave -= DropControl_DragLeave;
            DragDrop -= DropControl_DragDrop;
            mDragDrop = null;
        }
        #endregion
    }
}
