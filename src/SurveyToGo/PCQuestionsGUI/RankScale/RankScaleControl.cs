using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.Questions.HelperClasses;

namespace SurveyToGo.PCQuestionsGUI.RankScale
{
    /// <summary>
    /// Told after a topic button was dropped: whether the answer changed, whether the topic went
    /// into an answer (inIsChecked), the button, and the answers it left and went to (null = the
    /// pool of unplaced topics).
    /// </summary>
    public delegate void RankScaleChangedHandler(bool inIsChanged, bool inIsChecked, ExtendedWrappingButton inChangedControl, IAnswer inSourceAnswer, IAnswer inDestinationAnswer);

    /// <summary>
    /// Rank scale: the topics are buttons in a pool, dragged onto the answers' boxes
    /// (TopicsDropControl, or GridTopicsDropControl laid out as a grid). With multi select a topic
    /// may sit in several answers: a drop from the pool puts a copy there and the pool keeps it;
    /// exclusive answers are listed in ExclusiveChoices.
    /// </summary>
    public class RankScaleControl : Panel
    {
        #region Members
        private bool mMultiSelect;
        private bool mGrid;
        private PocketQuestion mQuestion;
        private RankScaleChangedHandler mChanged;
        private BaseFlowLayoutControl mPool;
        private List<TopicsDropControl> mDropControls = new List<TopicsDropControl>();
        private Dictionary<int, TopicsDropControl> mExclusiveChoices = new Dictionary<int, TopicsDropControl>();
        private List<ExtendedWrappingButton> mPoolButtons = new List<ExtendedWrappingButton>();
        private int mMaxWidth;
        private const int kGap = 5;
        #endregion

        #region Constructor
        public RankScaleControl(bool inMultiSelect, bool inGrid)
        {
            mMultiSelect = inMultiSelect;
            mGrid = inGrid;
            mPool = new BaseFlowLayoutControl(Pool_DragOver, Control_DragDrop);
            mPool.BackColor = Color.White;
            mPool.Location = new Point(0, 0);
            Controls.Add(mPool);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The boxes of the exclusive answers, by answer ID.
        /// </summary>
        public Dictionary<int, TopicsDropControl> ExclusiveChoices
        {
            get { return mExclusiveChoices; }
        }
        #endregion

        #region Init and render
        /// <summary>
        /// Makes one box per visible column (answer).
        /// </summary>
        public void InitRenderRankScale(PocketQuestion inQuestion, int inMaxWidth, List<int> inInvisibleColumns, int inVisibleColumnCount, List<IAnswer> inColumns, RankScaleChangedHandler inChanged)
        {
            mQuestion = inQuestion;
            mMaxWidth = inMaxWidth;
            mChanged = inChanged;
            Font = inQuestion.AnswerFont;
            foreach (IAnswer lColumn in inColumns)
            {
                Answer lAnswer = lColumn as Answer;
                if (lAnswer == null || inInvisibleColumns.Contains(lColumn.Index))
                    continue;
                TopicsDropControl lDrop = mGrid
                    ? new GridTopicsDropControl(inQuestion, lAnswer, Control_DragDrop, false)
                    : new TopicsDropControl(inQuestion, lAnswer, Control_DragDrop, false);
                mDropControls.Add(lDrop);
                if (lAnswer.IsExclusive)
                    mExclusiveChoices[lAnswer.ID] = lDrop;
                Controls.Add(lDrop);
            }
        }

        /// <summary>
        /// Makes the button of inTopic, in the pool.
        /// </summary>
        public void InitTopicControlRankScale(IAnswer inTopic, int inMaxWidth, List<int> inInvisibleTopicIndices)
        {
            if (inInvisibleTopicIndices != null && inInvisibleTopicIndices.Contains(inTopic.Index))
                return;
            ExtendedWrappingButton lBtn = CreateButton(inTopic);
            lBtn.MaximumSize = new Size(Math.Max(20, inMaxWidth / 2), 0);
            mPoolButtons.Add(lBtn);
            mPool.AddTopic(ref lBtn);
        }

        private ExtendedWrappingButton CreateButton(IAnswer inTopic)
        {
            ExtendedWrappingButton lBtn = new ExtendedWrappingButton();
            lBtn.Tag = new Tag(inTopic, null);
            lBtn.Topic = inTopic;
            lBtn.Font = mQuestion.AnswerFont;
            lBtn.Text = mQuestion.GetIText(inTopic);
            lBtn.TextBackup = lBtn.Text;
            lBtn.AutoSize = true;
            lBtn.BackColor = Color.WhiteSmoke;
            lBtn.Enabled = !mQuestion.ExecutionProvider.NotSelectable(inTopic);
            lBtn.MouseDown += Button_MouseDown;
            return lBtn;
        }

        /// <summary>
        /// Adds the control to inAnswerPanel and puts every topic where the current answer has it.
        /// </summary>
        public void RenderRankScale(PocketQuestion inQuestion, Panel inAnswerPanel, List<int> inInvisibleTopicIndices, MultiTopicOtherSpecifyHandler inOtherSpec, MultiTopicOtherSpecifyData inData)
        {
            inAnswerPanel.Controls.Add(this);
            Choices<int[]> lMulti = null;
            Choices<int> lSingle = null;
            if (mMultiSelect)
                lMulti = inQuestion.GetSafeChoicesMultiIDs();
            else
                lSingle = inQuestion.GetSafeChoicesIDs();

            foreach (ExtendedWrappingButton lBtn in mPoolButtons.ToArray())
            {
                Topic lTopic = lBtn.Topic as Topic;
                if (lTopic == null)
                    continue;
                int[] lIDs = null;
                if (lMulti != null)
                    lIDs = lMulti.GetProperChoice(lTopic, null);
                else if (lSingle != null)
                {
                    int lID = lSingle.GetProperChoice(lTopic, -1);
                    if (lID > 0)
                        lIDs = new int[] { lID };
                }
                if (lIDs == null)
                    continue;
                foreach (int lID in lIDs)
                {
                    TopicsDropControl lDrop = FindDrop(lID);
                    if (lDrop == null)
                        continue;
                    ExtendedWrappingButton lPlaced = mMultiSelect ? CreateButton(lTopic) : lBtn;
                    if (!mMultiSelect)
                        mPool.RemoveTopic(lBtn);
                    lDrop.AddTopic(ref lPlaced);
                    if (inOtherSpec != null && inData != null)
                        inOtherSpec.SetButtonColor(inData, lPlaced);
                    if (!mMultiSelect)
                        break;
                }
            }
            ReArrangeControls(mMaxWidth);
        }

        private TopicsDropControl FindDrop(int inAnswerID)
        {
            foreach (TopicsDropControl lDrop in mDropControls)
            {
                if (lDrop.Answer != null && lDrop.Answer.ID == inAnswerID)
                    return lDrop;
            }
            return null;
        }
        #endregion

        #region Layout
        /// <summary>
        /// The pool on top, then the answers' boxes (one under the other, or a grid); the height
        /// follows the content.
        /// </summary>
        public void ReArrangeControls(int inMaxWidth)
        {
            mMaxWidth = inMaxWidth;
            int lWidth = Math.Max(50, inMaxWidth - 10);
            SuspendLayout();
            mPool.MaximumSize = new Size(lWidth, 0);
            mPool.MinimumSize = new Size(lWidth, 30);
            mPool.Location = new Point(0, 0);
            int lTop = mPool.Bottom + kGap;
            if (mGrid && mDropControls.Count > 0)
            {
                int lCols = (int)Math.Ceiling(Math.Sqrt(mDropControls.Count));
                int lCell = (lWidth - (lCols - 1) * kGap) / lCols;
                for (int i = 0; i < mDropControls.Count; i++)
                {
                    TopicsDropControl lDrop = mDropControls[i];
                    lDrop.Bounds = new Rectangle((i % lCols) * (lCell + kGap), lTop + (i / lCols) * (lCell + kGap), lCell, lCell);
                    lDrop.ReorderControls();
                    lDrop.Height = lCell;
                }
                lTop += ((mDropControls.Count + lCols - 1) / lCols) * (lCell + kGap);
            }
            else
            {
                foreach (TopicsDropControl lDrop in mDropControls)
                {
                    lDrop.Width = lWidth;
                    lDrop.Location = new Point(0, lTop);
                    lDrop.ReorderControls();
                    lTop = lDrop.Bottom + kGap;
                }
            }
            ResumeLayout(true);
            Size = new Size(lWidth, lTop);
        }
        #endregion

        #region Answers
        /// <summary>
        /// The answer IDs each topic sits in, by topic index, in the answers' order.
        /// </summary>
        public Dictionary<int, List<int>> getAnswerIDByTopicIndex()
        {
            Dictionary<int, List<int>> lResult = new Dictionary<int, List<int>>();
            foreach (TopicsDropControl lDrop in mDropControls)
            {
                foreach (Control lCtrl in lDrop.Controls)
                {
                    ExtendedWrappingButton lBtn = lCtrl as ExtendedWrappingButton;
                    if (lBtn == null || lBtn.Topic == null)
                        continue;
                    List<int> lIDs;
                    if (!lResult.TryGetValue(lBtn.Topic.Index, out lIDs))
                        lResult[lBtn.Topic.Index] = lIDs = new List<int>();
                    lIDs.Add(lDrop.Answer.ID);
                }
            }
            return lResult;
        }

        /// <summary>
        /// Takes inButton's topic out of every answer but inAnswerID.
        /// </summary>
        public void RemoveAllButTopic(ExtendedWrappingButton inButton, int inAnswerID)
        {
            foreach (TopicsDropControl lDrop in mDropControls)
            {
                if (lDrop.Answer.ID != inAnswerID)
                    lDrop.RemoveTopic(inButton);
            }
        }
        #endregion

        #region Drag and drop
        private void Button_MouseDown(object sender, MouseEventArgs e)
        {
            ExtendedWrappingButton lBtn = (ExtendedWrappingButton)sender;
            if (e.Button != MouseButtons.Left || mQuestion == null || mQuestion.ExecutionProvider.ReadOnly(lBtn.Topic))
                return;
            lBtn.DoDragDrop(lBtn, DragDropEffects.Move);
        }

        private void Pool_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(typeof(ExtendedWrappingButton)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        private void Control_DragDrop(object sender, DragEventArgs e)
        {
            ExtendedWrappingButton lBtn = e.Data.GetData(typeof(ExtendedWrappingButton)) as ExtendedWrappingButton;
            if (lBtn == null)
                return;
            TopicsDropControl lSource = lBtn.Parent as TopicsDropControl;
            TopicsDropControl lDest = sender as TopicsDropControl;
            if (lSource == lDest)
                return;
            IAnswer lSourceAnswer = lSource != null ? lSource.Answer : null;
            IAnswer lDestAnswer = lDest != null ? lDest.Answer : null;
            ExtendedWrappingButton lChanged = lBtn;

            if (lDest == null)
            {
                // Back to the pool: a copy goes away, the original returns.
                lSource.RemoveTopic(lBtn);
                if (mMultiSelect)
                    lBtn.Dispose();
                else
                    mPool.AddTopic(ref lBtn);
            }
            else if (mMultiSelect && lSource == null)
            {
                if (lDest.FindTopic(lBtn.Topic) != null)
                    return;
                lChanged = CreateButton(lBtn.Topic);
                lDest.AddTopic(ref lChanged);
            }
            else
            {
                if (lDest.FindTopic(lBtn.Topic) != null)
                {
                    // Already there (multi select): only leave the source.
                    lSource.RemoveTopic(lBtn);
                    lChanged = lDest.FindTopic(lBtn.Topic);
                }
                else
                {
                    if (lSource != null)
                        lSource.RemoveControl(lBtn);
                    else
                        mPool.RemoveTopic(lBtn);
                    lDest.AddTopic(ref lBtn);
                    if (lSource != null)
                        lSource.ReorderControls();
                }
            }
            ReArrangeControls(mMaxWidth);
            if (mChanged != null)
                mChanged(true, lDest != null, lChanged, lSourceAnswer, lDestAnswer);
        }

        /// <summary>
        /// Unhooks the drag handlers and the callback.
        /// </summary>
        public void Unload()
        {
            mPool.Unload();
            foreach (TopicsDropControl lDrop in mDropControls)
                lDrop.Unload();
            foreach (ExtendedWrappingButton lBtn in mPoolButtons)
                lBtn.MouseDown -= Button_MouseDown;
            mChanged = null;
        }
        #endregion
    }
}
