/*
 * Times how long a respondent takes on each topic and stores each time, in milliseconds, as that
 * topic's choice number. Render seeds the answer with one -1 per topic. InitRender then builds the
 * controls, UpdateRender fills them from the stored answer, and relayout positions them. In
 * single-stopper mode one label steps through the topics, and each Start/Stop pair times the next
 * one; otherwise every topic has its own row, and a Lap button closes the current topic. A 10 ms
 * timer only repaints the counters: elapsed time always comes from Environment.TickCount minus the
 * start tick, and mTopicTimed is the shared index of the next topic to record.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Resources;
using SurveyToGo.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using HtmlRenderer;

namespace SurveyToGo.PCQuestionsGUI
{
    public sealed class QuestionStopper : PocketQuestion
    {
        /// <summary>
        /// One panel per topic in multi-topic mode, holding that topic's label and counter; it
        /// stays null in single-stopper mode.
        /// </summary>
        private DisposablePanel[] mTopicPanels;
        /// <summary>
        /// Per-topic counter labels, indexed like Topics.
        /// </summary>
        private Label[] mCounterLabels;
        private System.Windows.Forms.Timer mTimer;
        /// <summary>
        /// Index of the next topic to receive a time; it reaches Topics.Count once every topic has
        /// been recorded.
        /// </summary>
        private int mTopicTimed;
        /// <summary>
        /// Environment.TickCount at the last Start; every elapsed value is TickCount minus this.
        /// </summary>
        private int mStartTickCount;
        private Button mStartButton;
        private Button mLapButton;
        /// <summary>
        /// Single-stopper counter, shown as the topic number, a dash and hh:mm:ss.
        /// </summary>
        private Label mCounterLabel;
        /// <summary>
        /// Single-stopper mode uses only index 0, whose text is switched to the next topic after
        /// each stop.
        /// </summary>
        private ILabel[] mTopicLabels;

        public QuestionStopper(Question inBaseQues)
            : base(inBaseQues) { }

        public override void ClearQuestion()
        {
            // Only the topic index is reset; the stored times and the controls are left as they
            // are.
            mTopicTimed = 0;
        }

        protected override void DetachSpecific()
        {
            base.DetachSpecific();
            // The timer exists only after InitRender; disabling it stops ticks before the label
            // references below are dropped.
            if (mTimer != null)
            {
                mTimer.Enabled = false;
                mTimer.Dispose();
            }
            mTopicPanels = null;
            mCounterLabels = null;
            mStartButton = null;
            mLapButton = null;
            mCounterLabel = null;
            mTopicLabels = null;
        }

        public void InitRender()
        {
            System.Drawing.Font font = PCTopicFonts.Arial18Bold;
            base.Render();

            mTimer = new System.Windows.Forms.Timer();
            // Ticks every 10 ms only to refresh the displayed counters; recorded times never come
            // from counting ticks.
            mTimer.Interval = 10;
            mTimer.Tick += new EventHandler(mTimer_Tick);
            ILabel topicLabel;
            // Scales the button sizes with the topic font: for example, a factor of 1.2 turns the
            // 100x42 buttons into 120x50.
            float fontFactor = FontLib.PCTopicFonts.FontFactor;

            if (Topics.Count > 0)
            {
                // Single mode has one topic label that first shows Topics[0], one counter, and
                // only a Start button.
                if (LogicQuestion.IsSingleStopper)
                {
                    mTopicLabels = new ILabel[1];
                    topicLabel = UIHelper.CreateControl<ILabel>(this, Topics[0], null, null, HtmlImageLoad);
                    topicLabel.Top = 3;
                    topicLabel.Parent = AnswerPanel;
                    topicLabel.Font = FontLib.PCTopicFonts.Tahoma975Bold;
                    mTopicLabels[0] = topicLabel;

                    mCounterLabel = Collector.Create(new Label());
                    mCounterLabel.Text = "   00:00:00";
                    mCounterLabel.Font = font;
                    mCounterLabel.Parent = AnswerPanel;

                    mStartButton = new Button();
                    mStartButton.Font = FontLib.PCTopicFonts.Tahoma925UnderLine;
                    mStartButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionStopperStart);
                    mStartButton.BackColor = Color.Green;
                    mStartButton.Click += new EventHandler(startButton_Click);
                    if (RTL)
                    {
                        if (topicLabel is Button)
                        {
                            (topicLabel as Button).TextAlign = ContentAlignment.TopLeft;
                        }
                        // Horizontal positions here are provisional; ReArrangeControls sets the
                        // final Left values from MaxWidth.
                        mStartButton.Bounds = new Rectangle(0, 3, (int)(55 * fontFactor), (int)(30 * fontFactor));
                        mCounterLabel.Bounds = new Rectangle(5, 3, 0, 32);
                    
                    }
                    else
                    {
                        topicLabel.Left = 5;
                        mCounterLabel.Bounds = new Rectangle(0, 5, 160, 32);
                        mStartButton.Bounds = new Rectangle(0, 3, (int)(65 * fontFactor), (int)(30 * fontFactor));
                    }
                    // AutoSize makes the width follow the text, and ReArrangeControls reads
                    // mCounterLabel.Width to size the topic label.
                    mCounterLabel.AutoSize = true;
                }
                else
                {
                    mStartButton = new Button();
                    mStartButton.Font = font;
                    mStartButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionStopperStart);
                    mStartButton.BackColor = Color.Green;
                    mStartButton.Click += new EventHandler(startButton_Click);

                    mLapButton = new Button();
                    mLapButton.Font = font;
                    mLapButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionStopperLap) + "1";
                    // Hidden until Start; its caption carries the 1-based number of the topic the
                    // next lap will close.
                    mLapButton.Visible = false;
                    mLapButton.BackColor = Color.LightBlue;
                    mLapButton.Click += new EventHandler(lapButton_Click);

                    if (RTL)
                    {
                        mLapButton.Bounds = new Rectangle(5, 3, (int)(100 * fontFactor), (int)(42 * fontFactor));
                        mStartButton.Bounds = new Rectangle(0, 3, (int)(100 * fontFactor), (int)(42 * fontFactor));
                    }
                    else
                    {
                        mStartButton.Bounds = new Rectangle(5, 3, (int)(100 * fontFactor), (int)(42 * fontFactor));
                        mLapButton.Bounds = new Rectangle(0, 3, (int)(100 * fontFactor), (int)(42 * fontFactor));
                    }

                    // Each topic gets a panel with its label on the left and a counter that
                    // ReArrangeControls moves to the right edge.
                    mTopicPanels = new DisposablePanel[Topics.Count];
                    mCounterLabels = new Label[Topics.Count];
                    mTopicLabels = new ILabel[Topics.Count];
                    for (int i = 0; i < Topics.Count; i++)
                    {
                        DisposablePanel panel = Collector.Create<DisposablePanel>(
                            new DisposablePanel());
                        mTopicPanels[i] = panel;
                        panel.Left = 5;
                        // Odd rows are shaded when alternate row colours are switched on.
                        if (i % 2 == 1 && mLogicQuestion.AltRowColors)
                        {
                            panel.BackColor = Color.LightGray;
                        }

                        topicLabel = UIHelper.CreateControl<ILabel>(this, Topics[i], null, null, HtmlImageLoad);
                        topicLabel.Location = new Point(5, 5);
                        topicLabel.Parent = panel;
                        mTopicLabels[i] = topicLabel;

                        Label label = Collector.Create(new Label());
                        label.Location = new Point(0, 5);
                        label.AutoSize = true;
                        label.Text = "00:00:00.00";
                        label.Font = font;
                        label.Parent = panel;
                        mCounterLabels[i] = label;
                        if (RTL)
                        {
                            label.Left = 5;
                            // Keeps the digits of the time in left-to-right order in right-to-left
                            // surveys.
                            label.RightToLeft = RightToLeft.No;
                        }

                        mStartButton.FlatStyle = mLapButton.FlatStyle = FlatStyle.Flat;
                    }
                }
            }
        }

        public override void UpdateRender()
        {
            // The controls added here are created in InitRender, so InitRender has to run first.
            base.UpdateRender();
            AnswerPanel.Controls.Add(mStartButton);

            SurveyToGo.Logic.Choices<int> choicesNumber = GetSafeChoicesNums();
            if (LogicQuestion.IsSingleStopper)
            {
                // Shows the time stored for Topics[0], prefixed with the current topic number.
                if (choicesNumber.Length > 0)
                {
                    if (mCounterLabel != null)
                    {
                        mCounterLabel.Text = GetTimeStringNoMSAndTopic(
                            choicesNumber[Topics[0]]);
                    }
                }
            }
            else
            {
                AnswerPanel.Controls.Add(mLapButton);
                // Stored times are shown only when there is one per topic; otherwise every counter
                // shows zero.
                bool aIsFinished = choicesNumber.Length == Topics.Count;
                for (int i = 0; i < Topics.Count; i++)
                {
                    mCounterLabels[i].Text =  "00:00:00.00";
                    if (aIsFinished)
                    {
                        mCounterLabels[i].Text = GetTimeString(choicesNumber[Topics[i]]);
                    }

                    AnswerPanel.Controls.Add(mTopicPanels[i]);
                }
            }
        }

        public override void Render()
        {
            // A fresh answer is seeded with -1 for every topic, ordered by GetTopicsOrder, so the
            // later writes by topic index have slots.
            if (CurrSubjectAnswer.IsEmpty())
            {
                CurrSubjectAnswer.InitChoicesNums(Topics.Count, -1, GetTopicsOrder());
            }
            InitRender();
            UpdateRender();
            DoRelayout(null);

            // InitTopics runs after layout and may replace -1 with 0 for visible topics.
            InitTopics();
        }

        private void InitTopics()
        {
            CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
            // With CountersStartAsZero, every visible topic still holding -1 is set to 0; hidden
            // topics keep -1.
            if (mLogicQuestion.CountersStartAsZero)
            {
                if (CurrSubjectAnswer.IsEmpty())
                {
                    CurrSubjectAnswer.InitChoicesNums(Topics.Count, -1, GetTopicsOrder());
                }

                for (int i = 0; i < Topics.Count; ++i)
                {
                    Topic currEntry = Topics[i];
                    int unsortIndex;
                    // GetProperChoice returns the stored value and gives the raw slot index that
                    // SetChoiceNum writes to.
                    if (!InvisibleTopicIndices.Contains(currEntry.Index) && 
                        GetSafeChoicesNums().GetProperChoice(currEntry, -1, out unsortIndex) == -1)
                    {
                        CurrSubjectAnswer.SetChoiceNum(unsortIndex, 0);
                    }
                }
            }
        }        

        protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
        {            
            return ReArrangeControls(); 
        }

        /// <summary>
        /// Returns the bottom of the laid-out content plus a 5 px gap, or -1 when there are no
        /// topics.
        /// </summary>
        public int ReArrangeControls()
        {
            int iCurrBottom = -1;

            if (Topics.Count > 0)
            {
                // Topic rows start 10 px below the Start button.
                int iTop = mStartButton.Bottom + 10;

                if (LogicQuestion.IsSingleStopper)
                {
                    // The topic label gets whatever width the button and counter leave: MaxWidth
                    // 500, a 65 px button and a 90 px counter leave 345 in left-to-right layout,
                    // or 335 in right-to-left layout.
                    int buttonLabelWidth = mStartButton.Width + mCounterLabel.Width;

                    mTopicLabels[0].AutoSize = true;
                    if (RTL)
                    {
                        mTopicLabels[0].MinimumSize = mTopicLabels[0].MaximumSize = 
                            new Size(MaxWidth - buttonLabelWidth - 5 - 5, 0);
                        mTopicLabels[0].Left = MaxWidth - mTopicLabels[0].Width;
                        mStartButton.Left = mCounterLabel.Right + 5;
                    }
                    else
                    {
                        mTopicLabels[0].MinimumSize = mTopicLabels[0].MaximumSize = 
                            new Size(MaxWidth - buttonLabelWidth, 0);
                        // Button and counter sit to the right of the label; with the numbers
                        // above, the button starts at 350 and the counter at 415.
                        int iLeftA = 5 + MaxWidth - buttonLabelWidth;
                        mStartButton.Left = iLeftA;
                        mCounterLabel.Left = iLeftA + mStartButton.Width;
                    }
                    iCurrBottom = Math.Max(mTopicLabels[0].Bottom, mCounterLabel.Bottom) + 5;                    
                }
                else
                {
                    // Only one button is moved in each direction; the other keeps the Left set in
                    // InitRender.
                    if (RTL)
                    {
                        mStartButton.Left = MaxWidth - mStartButton.Width - 20;
                    }
                    else
                    {
                        mLapButton.Left = MaxWidth - mLapButton.Width;
                    }

                    for (int i = 0; i < Topics.Count; i++)
                    {
                        mTopicPanels[i].Top = iTop;
                        mTopicPanels[i].Width = MaxWidth;
                        mTopicLabels[i].MinimumSize = mTopicLabels[i].MaximumSize = 
                            new Size(MaxWidth - mCounterLabels[i].Width, 0);
                        mTopicLabels[i].AutoSize = true;
                        mCounterLabels[i].Left = MaxWidth - mCounterLabels[i].Width;
                        // Panel height follows the taller of label and counter, so wrapped topic
                        // text pushes the later rows down.
                        mTopicPanels[i].Height = Math.Max(mTopicLabels[i].Bottom, mCounterLabels[i].Bottom) + 5;
                        iTop += mTopicPanels[i].Height;
                        iCurrBottom = mTopicPanels[i].Bottom + 5;
                    }
                }
            }            
            return iCurrBottom;
        }

        protected override void UpdateErrorMsgNew()
        {
            if(!WasAnsweredCorrectly)
            {
                ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgNotAnswered);
            }
       }

        protected override bool SpecificWasAnsweredCorrectly
        {
            get
            {
                // Counts as answered when every topic has a stored time, or when the question
                // allows no answer.
                return CurrSubjectAnswer.GetChoicesNums().Length == Topics.Count || AllowNull;
            }
        }

        private void CheckNeedStopStopper()
        {
            // A running stopper is stopped and its elapsed time recorded as a Stop press would
            // record it, then the topic index goes back to 0.
            if (mTimer.Enabled)
            {
                mTimer.Enabled = false;
                StoppStopper();
                mTopicTimed = 0;
            }
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            // Start and Stop share this button; the timer's state decides which one was pressed.
            if (!mTimer.Enabled)  // Start
            {
                string msg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionStopperResetText);
                string caption = ResMgr.GetString(eQuestionStrings.QuestionStopperResetCaption.ToString());


                // Starts without asking in single mode while topics remain, or when not every
                // topic has a time; otherwise the user must confirm discarding the recorded times.
                if ((LogicQuestion.IsSingleStopper && mTopicTimed < Topics.Count) || GetSafeChoicesNums().Length != Topics.Count ||
                     DBLMessageBox.Show(null, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // Continuing mid-sequence in single mode keeps the earlier times; a fresh or
                    // completed single run, and every multi-topic start, clears all times to 0.
                    if (!LogicQuestion.IsSingleStopper || mTopicTimed >= Topics.Count || mTopicTimed == 0)
                    {
                        mTopicTimed = 0;
                        ResetAllResults();
                    }

                    mStartButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionStopperStop);
                    mStartButton.BackColor = Color.Red;
                    if (mLapButton != null)
                    {
                        mLapButton.Visible = true;
                    }
                    // Taken after any reset, so the reset itself is not counted in the elapsed
                    // time.
                    mStartTickCount = Environment.TickCount;
                    mTimer.Enabled = true;
                }
            }
            else   // Stop
            {
                // ResetStart disables the timer before StoppStopper reads the elapsed time.
                ResetStart();
                StoppStopper();
                if (LogicQuestion.IsSingleStopper)
                {
                    // The topic label now shows a different topic, so its height can change.
                    DoRelayout(null);
                }
            }

            PocketQuestion.Beep(0XFFFFFFFF);
        }

        private void StoppStopper()
        {
            int msecs = Environment.TickCount - mStartTickCount;
            String timeString = GetTimeString(msecs);

            // Works on the unsorted array and writes it back whole through ChoicesNums at the end.
            Int32[] choicesNumber = GetSafeChoicesNums().UnSortedData;
            if (LogicQuestion.IsSingleStopper)
            {
                // The elapsed time belongs to the topic at mTopicTimed, and the label then moves
                // to the next topic, or back to Topics[0] once all are done. With three topics and
                // mTopicTimed at 2, the time goes to slot 2, the index becomes 3, and Topics[0] is
                // shown.
                choicesNumber[mTopicTimed] = msecs;
                mTopicTimed++;
                Topic currTopic;
                if (mTopicTimed >= Topics.Count || mTopicTimed==0)
                {
                    currTopic = Topics[0];
                }
                else
                {
                    currTopic = Topics[mTopicTimed];
                }
                mTopicLabels[0].Text = GetITextAsHtml(currTopic);

                if (!UseHTMLInAnswersAndTopics(currTopic))
                {
                    IControl topicLabel = mTopicLabels[0];
                    if (topicLabel != null)
                    {
                        UIHelper.SetTextPropsPC(PocketSurvey.PCProps, this, Topics[0], topicLabel.Control );
                    }

                    UIHelper.SetAnswerImage( this, Topics[0], topicLabel, LogicQuestion.Survey.Attachments, null, null, null );
                }
            }
            else
            {
                for (int i = mTopicTimed; i < Topics.Count; i++)
                {
                    // Every topic not yet closed by a lap gets the final elapsed time: after two
                    // laps of four topics, slots 2 and 3 both receive it.
                    choicesNumber[i] = msecs;
                    mCounterLabels[i].Text = timeString;
                }
            }
            CurrSubjectAnswer.ChoicesNums = choicesNumber;
        }

        private void ResetAllResults()
        {
            // Empties the answer and refills it with one 0 per topic, so the count matches
            // Topics.Count while timing runs.
            ResetSubjectAnswer();
            for (int i = 0; i < Topics.Count; i++)
            {
                CurrSubjectAnswer.AddChoiceNum(0);
            }
            RenderCounterLabels(0);
            ErrorMsg = String.Empty;
        }

        private void ResetStart()
        {
            // Returns the buttons to their idle Start state without recording anything.
            mTimer.Enabled = false;
            mStartButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionStopperStart);
            mStartButton.BackColor = Color.Green;
            if (mLapButton != null)
            {
                mLapButton.Visible = false;
                mLapButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionStopperLap) + "1";
            }
        }

        private void lapButton_Click(object sender, EventArgs e)
        {
            // Stores the time since Start for the current topic and advances the index. After the
            // last topic, ResetStart stops the timer without StoppStopper, because every slot
            // already holds its lap time.
            int msecs = Environment.TickCount - mStartTickCount;
            Int32[] choicesNumber = GetSafeChoicesNums().UnSortedData;
            choicesNumber[mTopicTimed] = msecs;
            CurrSubjectAnswer.ChoicesNums = choicesNumber;

            mTopicTimed++;
            if (mTopicTimed < Topics.Count)
            {
                // The caption names the next topic number, counting from 1: after the first lap it
                // ends in 2.
                mLapButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionStopperLap) + (mTopicTimed + 1).ToString();
            }
            else
            {
                ResetStart();
            }

            PocketQuestion.Beep(0XFFFFFFFF);
        }
        
        private void mTimer_Tick(object sender, EventArgs e)
        {
            // Only refreshes the display; nothing is stored on a tick.
            int msecs = Environment.TickCount - mStartTickCount;
            RenderCounterLabels(msecs);
        }

        private void RenderCounterLabels(int inMSeconds)
        {
            if (LogicQuestion.IsSingleStopper)
            {
                string counter = GetTimeStringNoMSAndTopic(inMSeconds);
                mCounterLabel.Text = counter;
            }
            else 
            {
                // Lapped topics show their stored times and the rest show the running time; once
                // every topic is lapped, the counters are left unchanged.
                if (mTopicTimed < Topics.Count)
                {
                    int i = 0;
                    for (; i < mTopicTimed; i++)
                    {
                        mCounterLabels[i].Text = GetTimeString(GetSafeChoicesNums()[Topics[i]]);
                    }
                    String s = GetTimeString(inMSeconds);
                    for (; i < Topics.Count; i++)
                    {
                        mCounterLabels[i].Text = s;
                    }
                }
            }
        }

        private string GetTimeStringNoMSAndTopic(int inMSeconds)
        {
            const string format = "{3}-{0:D2}:{1:D2}:{2:D2}";
            // 3723500 ms with mTopicTimed at 1 is 3723 s, giving 3 seconds, 62 % 60 = 2 minutes
            // and 1 hour, formatted as 2-01:02:03. Hours wrap at 60.
            int sec = (inMSeconds / 1000) % 60;
            int min = (inMSeconds / 1000 / 60) % 60;
            int hour = (inMSeconds / 1000 / 60 / 60) % 60;
            return String.Format(format, hour, min, sec, mTopicTimed + 1);
        }

        private string GetTimeString(int inMSeconds)
        {
            const string format = "{0:D2}:{1:D2}:{2:D2}.{3:D2}";
            // Shows hundredths of a second: 3723456 ms gives 01:02:03.45, with the 456 ms cut down
            // to 45.
            int msec = inMSeconds % 1000;
            int sec = (inMSeconds / 1000) % 60;
            int min = (inMSeconds / 1000 / 60) % 60;
            int hour = (inMSeconds / 1000 / 60 / 60) % 60;
            return String.Format(format, hour, min, sec, msec / 10);
        }

        #region Event-Handler

        public override int BeforeNavigating(IdxChangeEventArgs e)
        {
            // Stops a running stopper, so leaving the question still records the elapsed time.
            CheckNeedStopStopper();
            return base.BeforeNavigating(e);
        }

        #endregion
    }
}
