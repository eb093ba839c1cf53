/*
 * Draws a rating matrix with one row panel for each visible topic. Each row holds an optional
 * topic label, one radio button for each value from RangeMin to RangeMax, optional number captions
 * under the buttons, and an optional extra "irrelevant" button tagged -1. Render first decides
 * whether a low/middle/high caption row is needed. It then builds the controls in InitRender,
 * fills the caption texts in UpdateRender, checks buttons to match the stored answer, adds the
 * panels and calls DoRelayout. The ReArrangeAnswerPanel override positions everything through
 * ReArrangeControls. A click on any button rebuilds the whole subject answer from every row's
 * checked button.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Pocket;
using SurveyToGo.ControlLib.Pocket;
using HtmlRenderer;

namespace SurveyToGo.PCQuestionsGUI
{
    public sealed class QuestionMatrix : PocketQuestion
    {
        /// <summary>
        /// Indexed by position in Topics, so rows for invisible topics stay null. A row's length is
        /// the scale size plus one when the irrelevant column is on. Slots stay null for topics
        /// that are not selectable. Each button's Tag holds the value that gets stored.
        /// </summary>
        private RadioButton[][] mRadioArrays = null;
        /// <summary>
        /// Allocated only when ShowScaleNums is set and parallel to mRadioArrays, but the
        /// irrelevant slot never gets a caption.
        /// </summary>
        private Label[][] mNumLabelsArrays = null;
        /// <summary>
        /// One panel per visible topic, with null entries at invisible topic positions.
        /// </summary>
        private DisposablePanel[] mTopicPanels = null;
        /// <summary>
        /// Null where the topic is invisible or its label is hidden, which ReArrangeControls checks
        /// before sizing or reading Bottom.
        /// </summary>
        private ILabel[] mTopicLabels = null;
        
        /// <summary>
        /// Caption labels above the matrix, created only when mHasHighLow is true; MaxBottomLabels
        /// assumes they exist.
        /// </summary>
        private Label mLblLow = null;
        private Label mLblMiddle = null;
        private Label mLblHigh = null;

        /// <summary>
        /// Render sets this before InitRender runs. InitRender, UpdateRender and ReArrangeControls
        /// all use it to decide whether the three caption labels exist.
        /// </summary>
        private bool mHasHighLow = true;

        public QuestionMatrix(Question inBaseQues) : base(inBaseQues)
        { }

        /// <summary>
        /// Drops the control references after the base detach; ReArrangeControls then does nothing
        /// and returns -1 because mTopicPanels is null.
        /// </summary>
        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            mRadioArrays = null;
            mNumLabelsArrays = null;
            mTopicPanels = null;
            mTopicLabels = null;

            mLblLow = null;
            mLblMiddle = null;
            mLblHigh = null;
        }

        #region Main Functions

        /// <summary>
        /// Calls base.Render, then builds every control, but leaves Top and Size to
        /// ReArrangeControls and checked states to Render.
        /// </summary>
        public void InitRender()
        {
            base.Render();

            // Arrays are sized to the full topic count so that a topic's index in Topics also
            // indexes its controls, even though invisible topics are skipped.
            mRadioArrays = new RadioButton[Topics.Count][];
            mTopicPanels = new DisposablePanel[Topics.Count];
            mTopicLabels = new ILabel[Topics.Count];

            if (mLogicQuestion.ShowScaleNums)
            {
                mNumLabelsArrays = new Label[Topics.Count][];
            }

            if (mHasHighLow)
            {
                mLblLow = new Label();
                mLblMiddle = new Label();
                mLblHigh = new Label();

                if (RTL)
                {
                    mLblHigh.RightToLeft = RightToLeft.Yes;
                    mLblMiddle.RightToLeft = RightToLeft.Yes;
                    mLblLow.RightToLeft = RightToLeft.Yes;
                }
            }

            ILabel lblTopic;
            RadioButton rb;
            Label numLabel;

            // Radio buttons are 16 px square and number captions 18 px, both scaled by the topic
            // font factor; a factor of 1.5 gives 24 px radio buttons.
            Rectangle basicControlsSize = new Rectangle(0, 0, (int)(16F * UIHelper.GetTopicFontScaleLib(TopicsFontScale).FontFactor), (int)(16F * UIHelper.GetTopicFontScaleLib(TopicsFontScale).FontFactor));
            Rectangle basicLabelsSize = Scaler.CreateRectangle(0, 0, (int)(18F * UIHelper.GetTopicFontScaleLib(TopicsFontScale).FontFactor), (int)(18F * UIHelper.GetTopicFontScaleLib(TopicsFontScale).FontFactor));

            bool altRowColors = mLogicQuestion.AltRowColors;

            int numericalValueMax = (int)RangeMax;
            int numericalValueMin = (int)RangeMin;
            // With RangeMin 1 and RangeMax 5 there are 5 scale slots, and 6 when the irrelevant
            // column is on, with the extra button in slot 5.
            int numericalValueSize = numericalValueMax - numericalValueMin + 1;
            int numericalValueSizeWithIrrelevant = numericalValueMax - numericalValueMin + 1 + (mLogicQuestion.IsIrrelevantCol ? 1 : 0);

            if (mHasHighLow)
            {
                mLblLow.UseMnemonic = false;
                mLblMiddle.UseMnemonic = false;
                mLblHigh.UseMnemonic = false;

                mLblHigh.Font = TopicFont;
                mLblMiddle.Font = TopicFont;
                mLblLow.Font = TopicFont;

                mLblLow.TextAlign = ContentAlignment.TopLeft;
                mLblMiddle.TextAlign = ContentAlignment.TopCenter;
                mLblHigh.TextAlign = ContentAlignment.TopRight;
            }

            Topic currTopic;

            // Counts only visible rows, starting at -1 so the first visible row is 0. Striping
            // therefore gives every second visible row a gray background and ignores hidden
            // topics.
            int rowPanelsCount = -1;
            for (int topicIndex = 0; topicIndex < Topics.Count; topicIndex++)
            {
                currTopic = Topics[topicIndex];
                if (!InvisibleTopicIndices.Contains(currTopic.Index))
                {
                    mRadioArrays[topicIndex] = new RadioButton[numericalValueSizeWithIrrelevant];

                    if (mLogicQuestion.ShowScaleNums)
                    {
                        mNumLabelsArrays[topicIndex] = new Label[numericalValueSizeWithIrrelevant];
                    }

                    mTopicPanels[topicIndex] = Collector.Create(new DisposablePanel());

                    rowPanelsCount++;

                    if (rowPanelsCount % 2 == 1 && altRowColors)
                    {
                        mTopicPanels[topicIndex].BackColor = Color.LightGray;
                    }

					lblTopic = null;
					if (currTopic.EffectiveShowTopicLabel)
					{
                        lblTopic = UIHelper.CreateControl<ILabel>(this, currTopic, null, null, HtmlImageLoad, ForceParamsRows);
                        lblTopic.Location = new Point(4, 0);
						lblTopic.Parent = mTopicPanels[topicIndex];
						mTopicLabels[topicIndex] = lblTopic;
					}

                    // Topics that are not selectable still get a panel and label but no buttons,
                    // so their slots stay null.
                    if (!ExecutionProvider.NotSelectable(currTopic))
                    {
                        for (int i = numericalValueMin; i <= numericalValueMax; i++)
                        {
                            rb = new RadioButton();
                            // FlipScale reverses the stored values while keeping slot order. With
                            // a range of 1 to 5, slot 0 gets tag 5 and slot 4 gets tag 1, and the
                            // captions, which show the tag, read descending.
                            rb.Tag = mLogicQuestion.FlipScale ? numericalValueMax - i + numericalValueMin : i;
                            rb.FlatStyle = FlatStyle.Flat;
                            rb.Bounds = basicControlsSize;
                            rb.Click += new EventHandler(answerChanged);
                            rb.Parent = mTopicPanels[topicIndex];
                            rb.Font = TopicFont;
                            mRadioArrays[topicIndex][i - numericalValueMin] = rb;

                            if (mLogicQuestion.ShowScaleNums)
                            {
                                numLabel = Collector.Create(new Label());
                                numLabel.Text = rb.Tag.ToString();
                                numLabel.MaximumSize = numLabel.MinimumSize = new Size(basicLabelsSize.Width, basicLabelsSize.Height);
                                numLabel.Bounds = basicLabelsSize;
                                numLabel.Font = TopicFont;
                                numLabel.Parent = mTopicPanels[topicIndex];
                                mNumLabelsArrays[topicIndex][i - numericalValueMin] = numLabel;
                            }
                        }

                        // The irrelevant button goes in the last slot, index numericalValueSize,
                        // with tag -1 and a red background. It never has a number caption.
                        if (mLogicQuestion.IsIrrelevantCol)
                        {
                            rb = Collector.Create(new RadioButton());
                            rb.Tag = -1;
                            rb.BackColor = Color.Red;
                            rb.FlatStyle = FlatStyle.Flat;
                            rb.Bounds = basicControlsSize;
                            rb.Click += new EventHandler(answerChanged);
                            rb.Parent = mTopicPanels[topicIndex];

                            mRadioArrays[topicIndex][numericalValueSize] = rb;
                        }
                    }
                    // Only the horizontal offset is set here; ReArrangeControls sets Top and Size
                    // for each visible panel.
                    mTopicPanels[topicIndex].Left = 5;
                }
            }
        }

        public override void Render()
        {
            // The caption row is used when any of the upper, lower or middle texts is non-blank
            // after trimming.
            mHasHighLow = (!string.IsNullOrEmpty(GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Upper).Trim()) || (!string.IsNullOrEmpty(GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Lower).Trim()))) || (!string.IsNullOrEmpty(GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Middle).Trim()));

            // InitRender must run first because it creates the caption labels that UpdateRender
            // fills.
            InitRender();

            UpdateRender();

            if (mHasHighLow)
            {
                AnswerPanel.Controls.Add(mLblLow);
                AnswerPanel.Controls.Add(mLblMiddle);
                AnswerPanel.Controls.Add(mLblHigh);
            }

            Choices<int> safeChoices = GetSafeChoicesNums();

            Topic currTopic;

            for (int topicIndex = 0; topicIndex < Topics.Count; topicIndex++)
            {
                currTopic = Topics[topicIndex];

                if (!InvisibleTopicIndices.Contains(currTopic.Index))
                {
                    // Covers every slot, including the irrelevant one, and skips null slots of
                    // topics that are not selectable.
                    for (int i = 0; i < mRadioArrays[topicIndex].Length; i++)
                    {
                        RadioButton rb = mRadioArrays[topicIndex][i];
                        try
                        {
                            if (rb != null)
                            {
                                int properIndex;
                                // When properIndex is not below safeChoices.Length, the topic has
                                // no stored choice and the button is left unchecked. Otherwise,
                                // matching against the tag handles flipped scales, and a stored -1
                                // checks the irrelevant button.
                                int choice = safeChoices.GetProperChoice(currTopic, out properIndex);

                                if (properIndex < safeChoices.Length)
                                {
                                    rb.Checked = choice == (int)rb.Tag;
                                }
                                else
                                {
                                    rb.Checked = false;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            exc.ToString();
                            rb.Checked = false;
                        }
                    }
                    AnswerPanel.Controls.Add(mTopicPanels[topicIndex]);
                }
            }

            // Runs after all panels are added so that layout sees every visible row.
            DoRelayout(null);
        }

        protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
        {
            return ReArrangeControls();
        }

        /// <summary>
        /// Stacks the visible row panels below the caption row and lays out their buttons. Returns
        /// the bottom of the last visible panel plus 5, or -1 when there are no panels or none are
        /// visible.
        /// </summary>
        private int ReArrangeControls()
        {
            int controlsMaxY = -1;

            int maxWidthToUse = MaxWidth;

            if (mTopicPanels != null)
            {
                int numericalValueMax = (int)RangeMax;
                int numericalValueMin = (int)RangeMin;

                // Column pitch is 20 px times the font factor; it is used both for button spacing
                // and for row height.
                int factorSize = (int)(UIHelper.GetTopicFontScaleLib(TopicsFontScale).FontFactor * 20F);

                // Full scale width: 5 values plus an irrelevant column at factor 1 gives 6 × 20 =
                // 120 px before Scaler.GetFactorX.
                int requestedWidth = Scaler.GetFactorX(((numericalValueMax - numericalValueMin + 1 + (mLogicQuestion.IsIrrelevantCol ? 1 : 0)) * factorSize));

                // When MaxWidth falls short of the requested width by more than a scaled 4 px,
                // rows are laid out at the requested width and the panels scroll.
                if (maxWidthToUse < (requestedWidth - Scaler.GetFactorX(4)))
                {
                    maxWidthToUse = requestedWidth;
                }

                int controlsOffset = 0;

                if (mLogicQuestion.ShowScaleNums)
                {
                    // Reserves 13 px (scaled) below the buttons for the number captions.
                    controlsOffset = (int)(13F * UIHelper.GetTopicFontScaleLib(TopicsFontScale).FontFactor);
                }

                int currControlsMinY = 3;

                if (mHasHighLow)
                {
                    // The captions share the narrower of MaxWidth and the scale width. Each gets a
                    // third of it minus 10 px, so 120 px gives 30 px each. A zero height in
                    // MaximumSize lets AutoSize wrap text to any height at that fixed width.
                    int moveBy = MaxWidth > requestedWidth ? requestedWidth : MaxWidth;

                    Size highLowSize = new Size((moveBy - 30) / 3, 0);

                    mLblLow.MaximumSize = highLowSize;
                    mLblMiddle.MaximumSize = highLowSize;
                    mLblHigh.MaximumSize = highLowSize;

                    mLblLow.MinimumSize = highLowSize;
                    mLblMiddle.MinimumSize = highLowSize;
                    mLblHigh.MinimumSize = highLowSize;

                    mLblLow.AutoSize = true;
                    mLblMiddle.AutoSize = true;
                    mLblHigh.AutoSize = true;

                    // In right-to-left layout the low caption sits at the right edge and the
                    // middle and high captions step leftward by a width plus 15. In left-to-right
                    // layout the high caption is right-aligned to the shared width.
                    if (RTL)
                    {
                        mLblLow.Left = MaxWidth - mLblLow.Width;
                        mLblMiddle.Left = mLblLow.Left - highLowSize.Width - 15;
                        mLblHigh.Left = mLblMiddle.Left - highLowSize.Width - 15;
                    }
                    else
                    {
                        mLblLow.Left = 5;
                        mLblMiddle.Left = mLblLow.Right + 15;
                        mLblHigh.Left = moveBy - mLblHigh.Width;
                    }

                    // Rows start 5 px below the tallest caption.
                    currControlsMinY = MaxBottomLabels() + 5;
                }

                // Topic labels get a fixed width of MaxWidth - 8 with automatic height, so their
                // Bottom is final before rows are positioned.
                for (int i = 0; i < mTopicPanels.Length; i++)
                {
                    if (!InvisibleTopicIndices.Contains(Topics[i].Index) && mTopicLabels[i] != null)
                    {
                        mTopicLabels[i].MaximumSize = mTopicLabels[i].MinimumSize = new Size(MaxWidth - 8, 0);
                        mTopicLabels[i].AutoSize = true;
                    }
                }

                ForceParamsRows.HandleViews();

                for (int topicIndex = 0; topicIndex < mTopicPanels.Length; topicIndex++)
                {
                    if (!InvisibleTopicIndices.Contains(Topics[topicIndex].Index))
                    {
                        // Buttons sit directly under the topic label, or at the top of the panel
                        // when the label is hidden.
                        int labelStartY = 0;

                        if (mTopicLabels[topicIndex] != null)
                        {
							labelStartY = mTopicLabels[topicIndex].Bottom;

							if (RTL)
							{
                                // In right-to-left layout the label is right-aligned against the
                                // possibly widened layout width.
                                mTopicLabels[topicIndex].Left = maxWidthToUse - mTopicLabels[topicIndex].Width;
							}
                        }

                        mTopicPanels[topicIndex].Top = currControlsMinY;

                        if (ExecutionProvider.NotSelectable(Topics[topicIndex]))
                        {
                            // Rows that are not selectable are only as tall as their label, or
                            // zero height when it is hidden.
                            mTopicPanels[topicIndex].Size = new Size(MaxWidth, labelStartY);
                        }
                        else
                        {
                            mTopicPanels[topicIndex].Size = new Size(MaxWidth, labelStartY + factorSize + controlsOffset);
                        }

                        if (maxWidthToUse > MaxWidth)
                        {
                            mTopicPanels[topicIndex].AutoScroll = true;
                        }
                        else
                        {
                            mTopicPanels[topicIndex].AutoScroll = false;
                        }

                        // Left-to-right, slot k sits at 4 + k × pitch; right-to-left, it is
                        // mirrored from the layout width. With a pitch of 20, slot 2 is at x 44,
                        // or at layout width - 60 when right-to-left.
                        for (int i = numericalValueMin; i <= numericalValueMax; i++)
                        {
                            RadioButton rb = mRadioArrays[topicIndex][i - numericalValueMin];

                            if (rb != null)
                            {
                                int addOffset = (i - numericalValueMin) * factorSize;
                                rb.Location = new Point(RTL ? maxWidthToUse - factorSize - addOffset : 4 + addOffset, labelStartY);

                                if (mLogicQuestion.ShowScaleNums)
                                {
                                    // Each number caption sits one pixel under its button,
                                    // left-aligned with it.
                                    mNumLabelsArrays[topicIndex][i - numericalValueMin].Location = new Point(rb.Left, rb.Bottom + 1);
                                }
                            }
                        }

                        if (mLogicQuestion.IsIrrelevantCol)
                        {
                            RadioButton rb = mRadioArrays[topicIndex][numericalValueMax - numericalValueMin + 1];

                            if (rb != null)
                            {
                                // The irrelevant button gets an extra 4 px gap past the last scale
                                // column.
                                int addOffset = (numericalValueMax + 1 - numericalValueMin) * factorSize + 4;
                                rb.Location = new Point(RTL ? maxWidthToUse - factorSize - addOffset : 4 + addOffset, labelStartY);
                            }
                        }

                        // The next row starts 5 px below this one.
                        currControlsMinY += mTopicPanels[topicIndex].Height + 5;
                        controlsMaxY = mTopicPanels[topicIndex].Bottom + 5;
                    }
                }
            }
            return controlsMaxY;
        }

        private void answerChanged(object sender, EventArgs e)
        {
            // Ignored until the question is marked rendered.
            if (mRendered)
            {
                ResetSubjectAnswer();

                // Rebuilds the answer from scratch on every click, sized by topic count, using
                // RangeMax + 1, the same value GetSortedData receives in
                // SpecificWasAnsweredCorrectly.
                CurrSubjectAnswer.InitChoicesNums((Topics.Count), (int)RangeMax + 1, GetTopicsOrder());
                CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;

                for (int topicIndex = 0; topicIndex < Topics.Count; topicIndex++)
                {
                    RadioButton[] rbArray = mRadioArrays[topicIndex];
                    if (rbArray != null)
                    {
                        for (int i = 0; i < rbArray.Length; i++)
                        {
                            RadioButton rb = rbArray[i];
                            if (rb != null && rb.Checked)
                            {
                                // Stores the button's tag, which is the flipped value or -1 for
                                // irrelevant, under the topic's own Index. Only the first checked
                                // button in a row counts.
                                CurrSubjectAnswer.SetChoiceNum(Topics[topicIndex].Index, (int)rb.Tag);
								break;
                            }
                        }
                    }
                }

                OnAnswerUpdated();
                // Any change clears the error message; UpdateErrorMsgNew only sets it, when the
                // answer check fails.
                ErrorMsg = string.Empty;
            }
        }

        protected override void UpdateErrorMsgNew()
        {
            if (!WasAnsweredCorrectly)
            {
                ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgAnswerTopics);
            }
        }

        protected override bool SpecificWasAnsweredCorrectly
        {
            // Every position in the sorted answers must hold a value no greater than RangeMax
            // unless that position is invisible or not selectable; the irrelevant value -1 passes.
            // The count must also equal Topics.Count. The check still passes when the question has
            // no answer topics or AllowNull is set.
            get
            {
                int[] sortedAnswers = CurrSubjectAnswer.GetChoicesNums().GetSortedData(Topics, (int)RangeMax + 1);
                bool allDone = sortedAnswers.Length == Topics.Count;
                int i = 0;
                foreach (int value in sortedAnswers)
                {
                    // Here i is the position in the sorted array, and it is matched against the
                    // invisible and unselectable index lists.
                    if (value > (int)RangeMax && InvisibleTopicIndices.IndexOf(i) == -1 && Array.IndexOf(UnselecableTopicIndices, i) == -1)
                    {
                        allDone = false;
                    }
                    i++;
                }

                return IsQuestionWithNoAnswersTopics || allDone || AllowNull;
            }
        }

        public override void UpdateRender()
        {
            if (mHasHighLow)
            {
                // With a flipped scale the left caption shows the upper text and the right caption
                // the lower text, matching the reversed tags.
                if (mLogicQuestion.FlipScale)
                {
                    mLblLow.Text = GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Upper);
                    mLblMiddle.Text = GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Middle);
                    mLblHigh.Text = GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Lower);
                }
                else
                {
                    mLblLow.Text = GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Lower);
                    mLblMiddle.Text = GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Middle);
                    mLblHigh.Text = GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Upper);
                }
            }
        }

        /// <summary>
        /// Bottom of the tallest caption label; only valid when mHasHighLow is true and after the
        /// labels have auto-sized.
        /// </summary>
        private int MaxBottomLabels()
        {
            return Math.Max(mLblLow.Bottom,Math.Max(mLblMiddle.Bottom,mLblHigh.Bottom));
        }

        #endregion
    }
}
