/*
 * Renders a counters question in which each visible, selectable topic gets a panel holding a plus
 * button, a counter, a minus button and a reset button. The counter is a label, or an SPNumEdit
 * when manual input is allowed. Render builds the controls with InitRender, adds them, lays them
 * out with ReArrangeControls, then fills unset counters with zero. Every click or typed change
 * updates mValues, can log a timed interval, and goes through answerChanged, which rebuilds the
 * subject answer from mValues. With a counter image and a global maximum, pictures move between a
 * shared pool and each topic as counts change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;

using HtmlRenderer;

using SurveyToGo.Pocket;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using static SurveyToGo.ExecuteEngines.QuestionExtraLabels;

namespace SurveyToGo.PCQuestionsGUI
{
    /// <summary>
    /// The user control that renders a counters question.
    /// </summary>
    public sealed class QuestionCounters : PocketQuestion
    {
        /// <summary>
        /// Chooses the compact layout (small fonts, fixed pixel buttons, reset beside minus) over
        /// the large one scaled by the font factor; the constructor overwrites this from
        /// SmallRender.
        /// </summary>
        private bool mSmallCounter = true;

        /// <summary>
        /// Change log kept when KeepCounterTimes is on: AddInterval appends one entry per change,
        /// and answerChanged writes the whole log into the answer's additional text.
        /// </summary>
        private StringBuilder sbIntervals = new StringBuilder();

        private Label mGlobalMax;

        /// <summary>
        /// These arrays are indexed by topic position t in Topics. Entries stay null for hidden
        /// topics, and the button and counter entries also stay null for topics that are not
        /// selectable.
        /// </summary>
        private DisposablePanel[] mTopicPanels;
        /// <summary>
        /// The runtime array type follows AllowManualInput, and so does the control type stored in
        /// it.
        /// </summary>
        private Control[] mCounterLabels;
        private ILabel[] mTopicLabels;
        private Button[] mPlusButtons;
        private Button[] mMinusButtons;
        private Button[] mResetButtons;

        /// <summary>
        /// Image height plus 4 pixels; used as the height of the pool and of every topic image
        /// panel.
        /// </summary>
        private int mImageHeight;
        private Image mImage;
        private FlowLayoutPanel mTopImagePanel;
        /// <summary>
        /// True only when the counter image path exists, SupportGlobalMax is on and the file
        /// loaded.
        /// </summary>
        private bool mHasImages;
        private FlowLayoutPanel[] mImagePanels;
        /// <summary>
        /// Current count per topic position. A value of -1 is shown as 0, and plus turns -1 or 0
        /// into 1.
        /// </summary>
        private int[] mValues;
        /// <summary>
        /// Set to false while code itself rewrites counter text or handles a button, so
        /// counterLabel_TextChanged does not take those writes as typed input and re-enter
        /// answerChanged.
        /// </summary>
        private bool mHandleTextChange = true;

        /// <summary>
        /// The delimiter ends each log entry. The initialized marker follows a log restored from
        /// the stored answer, separating it from entries added after this render.
        /// </summary>
        private const String kIntervalDelimiter = "&";
        private const String kIntervalInitialized = "*";

        /// <summary>
        /// Set in Render and never advanced by AddInterval, so each logged interval is the time
        /// since the question was rendered.
        /// </summary>
        private DateTime mLastTimeStamp;

        private const int kTopicDiff = 2;

        public QuestionCounters(Question inBaseQues)
            :base(inBaseQues)
        {
            // The layout mode is fixed here from the question's SmallRender setting.
            mSmallCounter = mLogicQuestion.SmallRender;
        }

        /// <summary>
        /// Moves the last picture from one flow panel to the other, so each call transfers one unit
        /// between the pool and a topic. It does nothing when the source panel is empty.
        /// </summary>
        private static void Move(FlowLayoutPanel ioFrom, FlowLayoutPanel ioTo)
        {
            if (ioFrom.Controls.Count > 0)
            {
                Control aControl = ioFrom.Controls[ioFrom.Controls.Count - 1];
                if (aControl != null)
                {
                    ioFrom.Controls.Remove(aControl);
                    ioTo.Controls.Add(aControl);
                }
            }
        }

        /// <summary>
        /// Every picture box references the same Image instance at its natural size; DetachSpecific
        /// disposes that instance once.
        /// </summary>
        private static void AddImageToTable(FlowLayoutPanel ioPanel, Image inImage)
        {
            PictureBox aPicBox = new PictureBox();
            aPicBox.Image = inImage;
            aPicBox.SizeMode = PictureBoxSizeMode.Normal;
            aPicBox.Size = inImage.Size;
            ioPanel.Controls.Add(aPicBox);
        }

        /// <summary>
        /// Disposes the total label only if it no longer has a parent, disposes the shared image,
        /// and drops all array references so the next Render rebuilds them from scratch.
        /// </summary>
        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            if (mGlobalMax != null &&
                mGlobalMax.Parent == null)
            {
                mGlobalMax.Dispose();
                mGlobalMax = null;
            }

            if (mImage != null)
            {
                mImage.Dispose();
                mImage = null;
            }

            mTopicPanels = null;
            mCounterLabels = null;
            mTopicLabels = null;
            mPlusButtons = null;
            mMinusButtons = null;
            mResetButtons = null;
            mValues = null;

            mImagePanels = null;
            mTopImagePanel = null;
        }

        /// <summary>
        /// Initialize the GUI and variables necessary for rendering
        /// </summary>
        public void InitRender()
        {
            base.Render();

            int aTopicsCount = this.Topics.Count;

            mTopicPanels = new DisposablePanel[aTopicsCount];
            mValues = new int[aTopicsCount];

            // Every topic starts at the initial counter value. ReArrangeControls later replaces
            // this with the stored choice when one exists.
            for (int t = 0; t < mValues.Length; t++)
            {
                mValues[t] = mLogicQuestion.InitialCounterValue;
            }

            // The log is emptied here so a re-render does not duplicate entries; Render appends
            // the stored log again.
            sbIntervals.Length = 0;

            if (mLogicQuestion.AllowManualInput)
            {
                mCounterLabels = new SPNumEdit[aTopicsCount];

            }
            else
            {
                mCounterLabels = new Label[aTopicsCount];
            }
            
            mTopicLabels = new ILabel[aTopicsCount];
            mPlusButtons = new Button[aTopicsCount];
            mMinusButtons = new Button[aTopicsCount];
            mResetButtons = new Button[aTopicsCount];

            Font fontCounterLabel = null;
            Font fontAdditionalButtons = null;

            float aFontFactor = FontLib.PCTopicFonts.FontFactor;

            Rectangle aPlusButtonRect;
            Rectangle aMinusButtonRect;
            Rectangle aResetButtonRect;

            // Compact mode uses fixed pixel sizes. Large mode multiplies them by the font factor;
            // for example, a factor of 1.5 gives a 90x63 plus button and a 52x30 minus button.
            if (mSmallCounter)
            {
                fontCounterLabel = FontLib.PCTopicFonts.Tahoma975Bold;
                fontAdditionalButtons = FontLib.PCTopicFonts.Tahoma7Regular;

                aPlusButtonRect = new Rectangle(0, 0, 60, 30);
                aMinusButtonRect = new Rectangle(0, 0, 35, 30);
                aResetButtonRect = new Rectangle(0, 0, 55, 30);
            }
            else
            {
                fontCounterLabel = FontLib.PCTopicFonts.Arial22Bold;
                fontAdditionalButtons = FontLib.PCTopicFonts.Arial12Bold;

                aPlusButtonRect = new Rectangle(0, 0, (int)(60 * aFontFactor), (int)(42 * aFontFactor));
                aMinusButtonRect = new Rectangle(0, 0, (int)(35 * aFontFactor), (int)(20 * aFontFactor));
                aResetButtonRect = new Rectangle(0, 0, (int)(55 * aFontFactor), (int)(20 * aFontFactor));
                
            }

            List<int> aInvisIndices = InvisibleTopicIndices;

            // Counts visible topics only, so gray rows still alternate when hidden topics lie
            // between them. The 2nd, 4th and so on visible topics turn gray when AltRowColors is
            // set.
            int aColorMeter = -1;

            bool inline = mLogicQuestion.TopicInline;

            String aImagePath;
            mHasImages = false;
            aImagePath = null;

            // The picture is used only together with a global maximum, because the number of
            // pictures equals GlobalMax.
            aImagePath = UILogic.GetQuestionAttachmentPath(this, Survey, eQuestionCustomImages.dblCounterItem.ToString(), false);
            if (!String.IsNullOrEmpty(aImagePath) &&
                mLogicQuestion.SupportGlobalMax)
            {
                // If loading fails, mImage stays null and mHasImages stays false, so the question
                // renders without pictures.
                try
                {
                    mImage = Image.FromFile(aImagePath);
                    mImageHeight = mImage.Height + 4;
                    mHasImages = (mImage != null);
                }
                catch (Exception) { }
            }


            // The pool starts with GlobalMax pictures, for example 10 for a maximum of 10. Each
            // plus moves one into the topic, so the pictures left in the pool show the remaining
            // budget.
            if (mHasImages)
            {
                mTopImagePanel = new FlowLayoutPanel();
                mImagePanels = new FlowLayoutPanel[this.Topics.Count];

                for (int imageIdx = 0; imageIdx < mLogicQuestion.GlobalMax; imageIdx++)
                {
                    AddImageToTable(mTopImagePanel, mImage);
                }
            }

            for (int t = 0; t < this.Topics.Count; t++)
            {
                Topic aTopic = this.Topics[t];

                // Hidden topics get no panel, which leaves nulls at position t in every array.
                if (!aInvisIndices.Contains(Topics[t].Index))
                {
                    aColorMeter++;

                    if (mHasImages)
                    {
                        // Each visible topic gets its own picture panel; Move calls fill it as the
                        // count grows.
                        mImagePanels[t] = new FlowLayoutPanel();
                    }

                    DisposablePanel aTopicPanel = Collector.Create(new DisposablePanel());
                    mTopicPanels[t] = aTopicPanel;
                    aTopicPanel.Left = 5;

                    if ((aColorMeter % 2) == 1 && mLogicQuestion.AltRowColors)
                    {
                        aTopicPanel.BackColor = System.Drawing.Color.LightGray;
                    }

                    //topic label
                    ILabel aTopicLabel = null;
                    // In inline mode a selectable topic's text goes on its plus button instead of
                    // a label. Non-selectable topics still get a label, because they have no
                    // button to carry the text.
                    if (aTopic.EffectiveShowTopicLabel)
                    {
                        if (!inline ||
                            ExecutionProvider.NotSelectable(aTopic))
                        {
                            aTopicLabel = UIHelper.CreateControl<ILabel>((ExecuteQuestion)this, aTopic, null, null, HtmlImageLoad); 
                            aTopicLabel.Left = 0;
                            aTopicLabel.Parent = aTopicPanel;

                            mTopicLabels[t] = aTopicLabel;
                        }
                    }

                    // Non-selectable topics are shown as a label only, with no counter controls.
                    if (!ExecutionProvider.NotSelectable(aTopic))
                    {
                        Button aPlusButton = new Button();

                        String aButtonText = GetIText(aTopic);
                        // Inline text is used only when it is not blank; otherwise the button
                        // shows "+" in the counter font.
                        if (inline && aButtonText.Trim() != String.Empty)
                        {
                            aPlusButton.Font = fontAdditionalButtons;
                            aPlusButton.Text = aButtonText;
                        }
                        else
                        {
                            aPlusButton.Font = fontCounterLabel;
                            aPlusButton.Text = "+";
                        }

                        aPlusButton.Bounds = aPlusButtonRect;
                        if (!mLogicQuestion.NeutralCounterColors)
                        {
                            aPlusButton.BackColor = System.Drawing.Color.Green;
                        }

                        aPlusButton.Click += plusButton_Click;
                        aPlusButton.Parent = aTopicPanel;
                        mPlusButtons[t] = aPlusButton;

                        Control aCounterLabel;
                        if (mLogicQuestion.AllowManualInput)
                        {
                            aCounterLabel = Collector.Create(new SPNumEdit(GenInfo.TouchEnabledTextBox));
                        }
                        else
                        {
                            aCounterLabel = Collector.Create(new Label());
                            ((Label)aCounterLabel).AutoSize = true;
                        }
                        // Shows 0 until ReArrangeControls writes the stored count.
                        aCounterLabel.Text = "0";
                        aCounterLabel.Left = aPlusButton.Right;
                        aCounterLabel.Font = fontCounterLabel;

                        if (mLogicQuestion.AllowManualInput)
                        {
                            ((SPNumEdit) aCounterLabel).InputType = eSPNumEditType.Decimal;
                            
                            // With LimitCounter, typed values are capped at RangeMax, the same
                            // limit the plus button enforces.
                            if (mLogicQuestion.LimitCounter)
                            {
                                ((SPNumEdit)aCounterLabel).Max = (decimal)RangeMax;
                            }

                            ((SPNumEdit)aCounterLabel).ValidateOnKeyPressed = true;
                            ((SPNumEdit)aCounterLabel).MouseUp += QuestionCounters_MouseUp;

                            // Only editable counters react to text changes, because labels are
                            // written by code alone.
                            aCounterLabel.TextChanged += counterLabel_TextChanged;
                            aCounterLabel.GotFocus += counterLabel_GotFocus;
                        }

                        aCounterLabel.Parent = aTopicPanel;
                        mCounterLabels[t] = aCounterLabel;

                        Button aMinusButton = new Button();
                        aMinusButton.Font = FontLib.PCTopicFonts.Tahoma9Bold;
                        aMinusButton.Text = "-";
                        aMinusButton.Bounds = aMinusButtonRect;

                        if (!mLogicQuestion.NeutralCounterColors)
                        {
                            aMinusButton.BackColor = System.Drawing.Color.Red;
                        }

                        aMinusButton.Click += minusButton_Click;
                        aMinusButton.Parent = aTopicPanel;

                        mMinusButtons[t] = aMinusButton;

                        //reset button

                        Button aResetButton = new Button();
                        if (mSmallCounter)
                        {
                            aResetButton.Font = FontLib.PCTopicFonts.Tahoma7Regular;
                            aResetButton.AutoSize = true;
                        }
                        else
                        {
                            aResetButton.Font = FontLib.PCTopicFonts.Tahoma9Regular;
                        }
                        aResetButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionCounterResetButtonText);
                        aResetButton.Visible = !mLogicQuestion.HideResetButton;
                        aResetButton.Bounds = aResetButtonRect;
                        aResetButton.Location = new System.Drawing.Point(aResetButtonRect.X, aResetButtonRect.Y);
                        aResetButton.BackColor = System.Drawing.SystemColors.Control;
                        aResetButton.Click += resetButton_Click;

                        aResetButton.Parent = aTopicPanel;
                        mResetButtons[t] = aResetButton;

                        // Flat style is needed for the BackColor set above to show on the buttons.
                        mPlusButtons[t].FlatStyle = mResetButtons[t].FlatStyle = mMinusButtons[t].FlatStyle = FlatStyle.Flat;

                        // The topic position goes into each control's Tag; the click and text
                        // handlers read it back to find the counter to change.
                        mMinusButtons[t].Tag = mPlusButtons[t].Tag = mResetButtons[t].Tag = aCounterLabel.Tag = t;

                    }

                    
                }
            }

            // The total label is created here but added to the panel and filled in Render.
            if (mLogicQuestion.ShowTotalNumeric)
            {
                mGlobalMax = Collector.Create(new Label());

                mGlobalMax.Font = AnswerFont;
                mGlobalMax.Left = 5;
                mGlobalMax.Height = FontLib.PCAnswerFonts.ScaleByFont(16);
            }
        }

        private void QuestionCounters_Click(object sender, EventArgs e)
        {
            ((SPNumEdit)sender).SelectAll();
        }

        /// <summary>
        /// Clicking into a manual counter selects its whole text, so typing replaces the number.
        /// </summary>
        private void QuestionCounters_MouseUp(object sender, MouseEventArgs e)
        {
            ((SPNumEdit)sender).SelectAll();
        }

        /// <summary>
        /// With CountersStartAsZero, turns each visible topic whose stored choice is still -1 into
        /// an explicit 0, in both mValues and the answer. An empty answer is first filled with -1
        /// for every topic. Render calls this last, after layout.
        /// </summary>
        private void InitTopics()
        {
        	CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
        	
            if (mLogicQuestion.CountersStartAsZero)
            {
                if (CurrSubjectAnswer.IsEmpty())
                {
                    CurrSubjectAnswer.InitChoicesNums(Topics.Count, -1, GetTopicsOrder());
                }

                Choices<int> aAnswer;
                if (GetSafeChoicesNums(out aAnswer))
                {
                    for (int t = 0; t < Topics.Count; t++)
                    {
                        Topic aTopic = Topics[t];

                        if (InvisibleTopicIndices.Contains(aTopic.Index))
                        {
                            continue;
                        }

                        int aIndex;
                        // aIndex receives the slot that GetProperChoice matched for this topic,
                        // and that slot is the one overwritten with 0.
                        int aChoice = aAnswer.GetProperChoice(aTopic, -1, out aIndex);

                        if (aChoice == -1)
                        {
                            mValues[t] = 0;
                            CurrSubjectAnswer.SetChoiceNum(aIndex, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order matters: InitRender builds the controls, they are added to AnswerPanel, the
        /// restored log is appended, the total is refreshed, layout runs, and only then are unset
        /// counters zeroed.
        /// </summary>
        public override void Render()
        {
            InitRender();

            if (mHasImages)
            {
                AnswerPanel.Controls.Add(mTopImagePanel);
            }

            if (mTopicPanels != null)
            {
                for (int t = 0; t < this.Topics.Count; t++)
                {
                    Topic aTopic = this.Topics[t];
                    if (!InvisibleTopicIndices.Contains(aTopic.Index))
                    {
                        AnswerPanel.Controls.Add(mTopicPanels[t]);

                        if (mHasImages)
                        {
                            mTopicPanels[t].Controls.Add(mImagePanels[t]);
                        }
                    }
                }

                // A log saved earlier is carried over, followed by the marker, and the clock
                // restarts so new intervals count from this render.
                if (mLogicQuestion.KeepCounterTimes)
                {
                    if (!String.IsNullOrEmpty(CurrSubjectAnswer.AdditionalTextRaw))
                    {
                        sbIntervals.Append(CurrSubjectAnswer.AdditionalTextRaw);
                        sbIntervals.Append(kIntervalInitialized);
                    }
                    mLastTimeStamp = DateTime.Now;
                }
            }

            if (mLogicQuestion.ShowTotalNumeric)
            {
                UpdateGlobalMax();
                AnswerPanel.Controls.Add(mGlobalMax);
            }

            DoRelayout(null);

            InitTopics();
        }

        /// <summary>
        /// All answer-panel layout is done by ReArrangeControls, which returns the bottom of the
        /// last element it placed.
        /// </summary>
        protected override int ReArrangeAnswerPanel(PocketQuestion.RearrangeArgs inArgs)
        {
            return ReArrangeControls();
        }

        /// <summary>
        /// Central update after any count change. It clears the subject answer, refills it with -1
        /// for every topic and then writes mValues for each visible topic, so the stored answer
        /// mirrors mValues. Counter text is rewritten with mHandleTextChange off. A change in text
        /// length, such as 9 to 10, triggers a relayout, because the minus and reset buttons sit to
        /// the right of the counter.
        /// </summary>
        private void answerChanged(object sender, EventArgs e)
        {
            mHandleTextChange = false;

            bool aRelayoutNecessary = false;

            if (mRendered)
            {
                ResetSubjectAnswer();
                CurrSubjectAnswer.InitChoicesNums(Topics.Count, -1, GetTopicsOrder());

                // The total reads mValues, which callers have already changed, so it can be
                // refreshed before the answer is rewritten.
                if (mLogicQuestion.ShowTotalNumeric)
                {
                    UpdateGlobalMax();
                }

                List<int> aInvisIndices = InvisibleTopicIndices;

                for (int t = 0; t < this.Topics.Count; t++)
                {
                    Topic aTopic = this.Topics[t];

                    if (aInvisIndices.Contains(aTopic.Index))
                    {
                        continue;
                    }

                    try
                    {
                        CurrSubjectAnswer.SetChoiceNum(aTopic.Index, mValues[t]);


                        int aLen = mCounterLabels[t].Text.Length;

                        // An unset count of -1 is displayed as 0.
                        if (mValues[t] != -1)
                        {
                            mCounterLabels[t].Text = mValues[t].ToString();
                        }
                        else
                        {
                            mCounterLabels[t].Text = "0";
                        }

                        if (aLen != mCounterLabels[t].Text.Length)
                        {
                            aRelayoutNecessary = true;
                        }

                        mCounterLabels[t].Refresh();
                    }
                    catch (Exception aErr)
                    {
                        aErr.ToString();
                    }
                }


                // The full log, restored entries included, replaces the answer's additional text
                // on every change.
                if (mLogicQuestion.KeepCounterTimes)
                {
                    CurrSubjectAnswer.SetAdditionalText(sbIntervals.ToString(), false);
                }

                OnAnswerUpdated();
                Beep(0xFFFFFFFF);
                // A valid change clears any error message left from earlier validation.
                ErrorMsg = string.Empty;
            }

            mHandleTextChange = true;

            if (aRelayoutNecessary)
            {
                ReArrangeControls();
            }
        }

        /// <summary>
        /// Appends one entry in the form "topic;value;elapsed&amp;", where topic is the passed
        /// index plus one and elapsed is the TimeSpan since render. For example, index 2 set to 5
        /// exactly 90 seconds after render gives "3;5;00:01:30&amp;". It does nothing unless
        /// KeepCounterTimes is on.
        /// </summary>
        private void AddInterval(int inTopicIdx, int inValue)
        {
            if (mLogicQuestion.KeepCounterTimes)
            {
                DateTime aNow = DateTime.Now;
                TimeSpan aInterval = default(TimeSpan);
                aInterval = aNow.Subtract(mLastTimeStamp);
                sbIntervals.AppendFormat("{0};{1};{2}{3}", inTopicIdx + 1, inValue, aInterval, QuestionCounters.kIntervalDelimiter);
            }
        }

        /// <summary>
        /// Chooses the error text for an invalid answer. It starts from the generic count message;
        /// with a global maximum, that is replaced by the must-reach message when the total differs
        /// from GlobalMax, or by the over-maximum message when the total exceeds it. Both are
        /// formatted with GlobalMax.
        /// </summary>
        protected override void UpdateErrorMsgNew()
        {
            if (!WasAnsweredCorrectly)
            {
                ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgCountTopics);

                if (mLogicQuestion.SupportGlobalMax)
                {
                    decimal aTotal;
                    // Only the total is used here; the in-range result is ignored.
                    IsAllInRange(out aTotal);

                    if (mLogicQuestion.MustReachGlobalMax &&
                        aTotal != mLogicQuestion.GlobalMax)
                    {
                        ErrorMsg = String.Format(UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgNotGlobalMax), mLogicQuestion.GlobalMax);
                    }
                    else if (aTotal > mLogicQuestion.GlobalMax)
                    {
                        ErrorMsg = String.Format(UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgGlobalMax), mLogicQuestion.GlobalMax);
                    }
                }
            }
        }

        /// <summary>
        /// Sums the values of visible, selectable positions and reports whether each one lies
        /// within RangeMin..RangeMax; -1 is accepted only when AllowNull is set. Unset and
        /// out-of-range values add nothing. For example, values 3, -1, 12 with range 0..10 and
        /// AllowNull give false with a total of 3. An empty answer gives true only under AllowNull,
        /// with a total of 0. Any exception gives false.
        /// </summary>
        private bool IsAllInRange(out decimal outTotal)
        {
            bool aReturn = false;

            outTotal = 0;
            if (!CurrSubjectAnswer.IsEmpty())
            {
                bool aResult = true;

                try
                {
                    int aValue;
                    int[] aResponses = CurrSubjectAnswer.GetChoicesNums().GetSortedData(Topics, -1);
                    for (int i = 0; i < aResponses.Length; i++)
                    {
                        if (InvisibleTopicIndices.IndexOf(i) == -1 &&
                            Array.IndexOf(UnselecableTopicIndices, i) == -1)
                        {
                            aValue = aResponses[i];

                            if ((aValue == -1 && !AllowNull)
                                || (aValue < RangeMin || aValue > RangeMax) && aValue != -1)
                            {
                                aResult = false;
                            }
                            else if (aValue != -1)
                            {
                                outTotal += aValue;
                            }
                        }
                    }
                    aReturn = aResult;
                }
                catch
                {
                    aReturn = false;
                }
            }
            else if (AllowNull)
            {
                aReturn = true;
            }

            return aReturn;
        }

        /// <summary>
        /// Passes when there are no answer topics, when nulls are allowed, or when the choice array
        /// has one entry per topic and no visible, selectable entry is -1. With a global maximum
        /// and at least one visible topic, the total must then equal GlobalMax under
        /// MustReachGlobalMax, or otherwise not exceed it. For example, with GlobalMax 10, counts 4
        /// and 6 pass either way, while 4 and 5 pass only without MustReachGlobalMax.
        /// </summary>
        protected override bool SpecificWasAnsweredCorrectly
        {
            get
            {   
                int[] aChoices = CurrSubjectAnswer.GetChoicesNums().GetSortedData(Topics, -1);
                bool aReplyResult = aChoices.Length == Topics.Count;
               
                int topicIdx = 0;
                foreach (int aChoice in aChoices)
                {
                    if (aChoice == -1 &&
                        InvisibleTopicIndices.IndexOf(topicIdx) == -1 &&
                        Array.IndexOf(UnselecableTopicIndices, topicIdx) == -1)
                    {
                        aReplyResult = false;
                        break;
                    }

                    topicIdx++;
                }                                                                      

                bool aReturn = IsQuestionWithNoAnswersTopics ||
                               aReplyResult ||
                               AllowNull;

                if (aReturn && 
                    mLogicQuestion.SupportGlobalMax &&
                    VisibleTopicCount > 0)
                {
                    decimal aTotal;

                    // Range failures are not rechecked here; only the total decides.
                    IsAllInRange(out aTotal);

                    if (mLogicQuestion.MustReachGlobalMax)
                    {
                        aReturn = aTotal == mLogicQuestion.GlobalMax;
                    }
                    else
                    {
                        aReturn = aTotal <= mLogicQuestion.GlobalMax;
                    }
                }

                return aReturn;
            }
        }

        /// <summary>
        /// Decrements without going below 0, returns one picture to the pool, logs the new value
        /// and commits it through answerChanged.
        /// </summary>
        private void minusButton_Click(object sender, EventArgs e)
        {
            mHandleTextChange = false;
            
            // Tag holds the topic position set in InitRender.
            int t = (int) ((Button) sender).Tag;

            if (mValues[t] > 0)
            {
                mValues[t]--;
            }

            if (mHasImages)
            {
                Move(mImagePanels[t], mTopImagePanel);
            }

            AddInterval(this.Topics[t].Index, mValues[t]);
            
            answerChanged(null, null);
            mHandleTextChange = true;
        }

        /// <summary>
        /// Increments only when the topic is below RangeMax (if LimitCounter is set) and, with a
        /// global maximum, the current total is below GlobalMax. For example, GlobalMax 10 with
        /// counts 4 and 6 blocks every plus press. A value of -1 or 0 jumps straight to 1.
        /// </summary>
        private void plusButton_Click(object sender, EventArgs e)
        {
            mHandleTextChange = false;

            int t = (int) ((Button) sender).Tag;
            if (!mLogicQuestion.LimitCounter || mValues[t] < RangeMax)
            {               
                bool canAdd = true;

                if (mLogicQuestion.SupportGlobalMax)
                {
                    decimal aTotal;
                    IsAllInRange(out aTotal);
                    
                    canAdd = aTotal < mLogicQuestion.GlobalMax;
                }

                if (canAdd)
                {
                    if (mHasImages)
                    {
                        // Takes one picture from the pool into this topic's panel.
                        Move(mTopImagePanel, mImagePanels[t]);
                    }


                    if (mValues[t] <= 0)
                    {
                        mValues[t] = 1;
                    }
                    else
                    {
                        mValues[t]++;
                    }

                    AddInterval(this.Topics[t].Index, mValues[t]);

                    answerChanged(null, null);
                }
            }

            mHandleTextChange = true;
        }

        /// <summary>
        /// After a yes/no confirmation, logs a 0 entry, returns one picture per unit of the old
        /// count to the pool, sets the count to 0 and commits. Answering no changes nothing.
        /// </summary>
        private void resetButton_Click(object sender, EventArgs e)
        {
            mHandleTextChange = false;

            string aCaption = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionCounterResetCaption);
            string aQues = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionCounterResetText);

            if (DBLMessageBox.Show(
                null, aQues, aCaption,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                int t = (int) ((Button) sender).Tag;
                AddInterval(this.Topics[t].Index, 0);

                if (mHasImages && mValues[t] > 0)
                {
                    for (int i = 0; i < mValues[t]; i++)
                    {
                        Move(mImagePanels[t], mTopImagePanel);
                    }
                }

                mValues[t] = 0;
                
                answerChanged(null, null);
            }

            mHandleTextChange = true;
        }       

        private void counterLabel_GotFocus(object sender, EventArgs e)
        {
            // Focusing a manual counter brings up the keyboard through SetKeyBoard.
            SetKeyBoard(true);    
        }

        /// <summary>
        /// Reacts to typing in a manual counter only, since programmatic writes run with
        /// mHandleTextChange off. Empty text or text that is not an integer counts as 0; for
        /// example, "" or "1.5" both give 0.
        /// </summary>
        private void counterLabel_TextChanged(object sender, EventArgs e)
        {            
            if (mHandleTextChange)
            {
                TextBox aNumBox = (TextBox)sender;

                int t = (int)aNumBox.Tag;
                int aCount = 0;
                if (!String.IsNullOrEmpty(mCounterLabels[t].Text))
                {
                    try
                    {
                        aCount = int.Parse(mCounterLabels[t].Text);
                    }
                    catch
                    {
                    }
                }
                mValues[t] = aCount;
                
                AddInterval(this.Topics[t].Index, mValues[t]);

                answerChanged(null, null);
            }
        }

        /// <summary>
        /// Position the control relative to each other
        /// </summary>
        public int ReArrangeControls()
        {
            // Stacks from the top: the total label, the picture pool, then one panel per visible
            // topic. For each selectable topic it re-reads the stored choice, writes it into the
            // counter, moves pictures until the topic holds that many and resets mValues, so the
            // answer is the source here. It returns the last bottom plus margin, or -1 when
            // nothing was placed.
            int aBottom = -1;

            // AutoScrollPosition.Y is zero or negative, so starting from it keeps positions
            // correct when the panel is scrolled.
            int aY = AnswerPanel.AutoScrollPosition.Y;

            int aChoice = 0;
            bool zero = false;

            Topic aTopic;

            List<int> aInvisIndices = InvisibleTopicIndices;
            if (mLogicQuestion.ShowTotalNumeric)
            {
                mGlobalMax.Width = MaxWidth - 10;
                mGlobalMax.Top = aY;
                aY += mGlobalMax.Height + FontLib.PCAnswerFonts.ScaleByFont(2);

                aBottom = mGlobalMax.Bottom + FontLib.PCAnswerFonts.ScaleByFont(2);
            }
            if (mHasImages)
            {
                mTopImagePanel.Top = aY;
                mTopImagePanel.Height = mImageHeight;
                mTopImagePanel.Width = MaxWidth - 10;

                // The pool sits below the total label, and both aBottom and aY continue from it.
                aBottom = aY = mTopImagePanel.Bottom + FontLib.PCAnswerFonts.ScaleByFont(2);
            }

            Choices<int> aAnswer = GetSafeChoicesNums();

            for (int t = 0; t < this.Topics.Count; t++)
            {
                aTopic = Topics[t];

                if (aInvisIndices.Contains(aTopic.Index))
                {
                    continue;
                }

                mTopicPanels[t].Width = MaxWidth;

                if (mTopicLabels[t] != null)
                {
                    // Fixing the label width makes its text wrap inside the panel; its bottom then
                    // sets where the buttons start.
                    mTopicLabels[t].MaximumSize = mTopicLabels[t].MinimumSize = new System.Drawing.Size(MaxWidth - 4, 0);
                }

                // Without a label, the buttons start at the top of the panel and the picture area
                // spans MaxWidth - 4.
                Int32 aTopicLabelBottom = mTopicLabels[t] == null ? 0 : mTopicLabels[t].Bottom;
                Int32 aTopicLabelWidth = mTopicLabels[t] == null ? MaxWidth - 4 : mTopicLabels[t].Width;

                if (ExecutionProvider.NotSelectable(aTopic))
                {
                    mTopicPanels[t].Height = aTopicLabelBottom;
                }
                else
                {
                    //position buttons
                    mMinusButtons[t].Top = mPlusButtons[t].Top = aTopicLabelBottom + 2;

                    aChoice = 0;
                    zero = true;
                    // A stored -1 shows as 0 and sets zero, which later resets mValues to the
                    // initial counter value.
                    int aChoiceFromCache = aAnswer.GetProperChoice(aTopic, -1);
                    if (aChoiceFromCache != -1)
                    {
                        aChoice = aChoiceFromCache;
                        zero = false;
                    }
                    
                    mCounterLabels[t].Text = aChoice.ToString();

                    // A positive difference moves pictures from the pool into the topic, and a
                    // negative one moves them back. For example, a panel holding 2 with a choice
                    // of 5 gets three moves in.
                    if (mHasImages && mImagePanels[t].Controls.Count != aChoice)
                    {
                        int aDiff = aChoice - mImagePanels[t].Controls.Count;
                        for (int i = 0; i < aDiff; i++)
                        {
                            Move(mTopImagePanel, mImagePanels[t]);
                        }
                        for (int i = 0; i < -aDiff; i++)
                        {
                            Move(mImagePanels[t], mTopImagePanel);
                        }
                    }

                    // Compact puts the counter, minus and reset on one row after plus; the large
                    // layout stacks reset under minus, both right of the counter.
                    if (mSmallCounter)
                    {
                        mCounterLabels[t].Top = mPlusButtons[t].Top;
                        mMinusButtons[t].Left = mCounterLabels[t].Right + 4;
                        mResetButtons[t].Left = mMinusButtons[t].Right + 2;
                        mResetButtons[t].Top = aTopicLabelBottom + 2;

                        if (mHasImages)
                        {
                            mImagePanels[t].Top = mPlusButtons[t].Top;
                            mImagePanels[t].Height = mImageHeight;
                            mImagePanels[t].Left = mResetButtons[t].Right + 3;

                            // The picture area takes whatever width remains after the reset
                            // button.
                            mImagePanels[t].Width = aTopicLabelWidth - mImagePanels[t].Left;

                            mTopicPanels[t].Height = Math.Max(mImagePanels[t].Bottom, Math.Max(mPlusButtons[t].Bottom, mResetButtons[t].Bottom) + 3);
                        }
                        else
                        {
                            mTopicPanels[t].Height = Math.Max(mImageHeight, Math.Max(mPlusButtons[t].Bottom, mResetButtons[t].Bottom) + 3);
                            
                        }
                    }
                    else
                    {
                        mCounterLabels[t].Top = mPlusButtons[t].Top;
                        mMinusButtons[t].Left = mCounterLabels[t].Right + 4;
                        mResetButtons[t].Top = mMinusButtons[t].Bottom + 2;
                        mResetButtons[t].Left = mCounterLabels[t].Right + 4;

                        if (mHasImages)
                        {
                            mImagePanels[t].Top = mPlusButtons[t].Top;
                            mImagePanels[t].Height = mImageHeight;
                            mImagePanels[t].Left = mResetButtons[t].Right + 3;

                            mImagePanels[t].Width = aTopicLabelWidth - mImagePanels[t].Left;

                            mTopicPanels[t].Height = Math.Max(mImagePanels[t].Bottom, mPlusButtons[t].Bottom + 5);
                        
                        }
                        else
                        {
                            mTopicPanels[t].Height = Math.Max(mImageHeight, mPlusButtons[t].Bottom + 5);
                        }
                    }

                    // The count is taken from the answer, so a stored value overrides changes not
                    // yet written back.
                    mValues[t] = zero ? mLogicQuestion.InitialCounterValue : aChoice;
                }


                // Each panel goes directly below the previous one, and its bottom plus 5 becomes
                // the result.
                mTopicPanels[t].Top = aY;
                aY += mTopicPanels[t].Height;

                aBottom = mTopicPanels[t].Bottom + 5;
            }

            return aBottom;
        }

        /// <summary>
        /// Refreshes the total display once the question is rendered.
        /// </summary>
        private void numBox_DroppedDownChanged(object sender, EventArgs e)
        {
            if (mRendered)
            {
                UpdateRender();
            }
        }

        /// <summary>
        /// Returns the position of the topic panel that directly contains the control, or -1.
        /// </summary>
        private int GetPanelIdx(Control inChild)
        {
            int aIdx = -1;
            int idx = 0;
            foreach (Panel aParent in mTopicPanels)
            {
                if (inChild.Parent == aParent)
                {
                    aIdx = idx;
                    break;
                }
                ++idx;
            }

            return aIdx;
        }
        
        private void UpdateGlobalMax()
        {
            UpdateRender();
        }

        /// <summary>
        /// Rewrites the total label as the Total extra-label text followed by the sum of the
        /// positive counts of visible topics. With MustReachGlobalMax it also appends the Remaining
        /// text and GlobalMax minus that sum. For example, GlobalMax 10 with counts 3, -1 and 4
        /// shows a total of 7 and 3 remaining.
        /// </summary>
        public override void UpdateRender()
        {
            if (mLogicQuestion.ShowTotalNumeric)
            {
                mGlobalMax.Text = GetFinalDisplayExtraLabelText(eQuestionExtraLabel.Total);

                int aTempTotal = 0;

                // mValues is null after DetachSpecific, which leaves the total at 0.
                if (mValues != null && mValues.Length > 0)
                {
                    for (int t = 0; t < mValues.Length; t++)
                    {
                        if (mValues[t] > 0 && !InvisibleTopicIndices.Contains(Topics[t].Index))
                        {
                            aTempTotal += mValues[t];
                        }
                    }
                }

                mGlobalMax.Text += " " + aTempTotal;

                if (mLogicQuestion.MustReachGlobalMax)
                {
                    mGlobalMax.Text += "   " + GetFinalDisplayExtraLabelText(eQuestionExtraLabel.Remaining) + " " +
                                       (mLogicQuestion.GlobalMax - aTempTotal);

                }
            }
        }        
    }
}
