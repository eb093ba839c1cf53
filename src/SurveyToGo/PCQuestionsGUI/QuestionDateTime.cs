/*
 * Shows a date or time question as a DateTimePicker with an activation checkbox, an optional
 * "now"/"today" button and optional code radio buttons. Render builds the controls through
 * InitRender, applies the format, seeds the picker from the stored answer or the clock, adds
 * everything to AnswerPanel and lays it out. The checkbox decides whether the picker's value
 * counts: checking it writes the picker value into CurrSubjectAnswer, and unchecking it resets the
 * answer. Picking a radio stores a coded ID and unchecks the checkbox, while a date answer
 * unchecks every radio, so a date answer and a coded answer exclude each other.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.ExecuteEngines;
using HtmlRenderer;

namespace SurveyToGo.PCQuestionsGUI
{
    public sealed class QuestionDateTime : PocketQuestion
    {
        private DateTimePicker mCalender;
        private Button mButton;
        private CheckBox mCheckActivatePicker;

        /// <summary>
        /// Set to true only when Answers is non-empty, which is also the only case where mRadios is
        /// built; it guards the radio loop in AnswerChanged.
        /// </summary>
        private bool mHasRadiosAndText = false;
        private System.Collections.Generic.List<HtmlRenderer.IControl> mRadios;

        public QuestionDateTime( Question inBaseQues )
            : base( inBaseQues )
        {
        }

        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            mCalender = null;
            mButton = null;
            mCheckActivatePicker = null;

            // Once these are cleared, Render has to run again before any handler that uses these
            // fields can work.
            mRadios = null;
        }

        private void InitRender()
        {
            base.Render();

            mCalender = new DateTimePicker();
            mCalender.ValueChanged += new EventHandler( answerChanged );

            mCheckActivatePicker = Collector.Create(new CheckBox());
            mCheckActivatePicker.Bounds = new System.Drawing.Rectangle(PCAnswerFonts.ScaleByFont(5), PCAnswerFonts.ScaleByFont(3), PCAnswerFonts.ScaleByFont(16), PCAnswerFonts.ScaleByFont(20));
            mCheckActivatePicker.Checked = false;
            mCheckActivatePicker.Font = AnswerFont;
            mCheckActivatePicker.CheckedChanged += new EventHandler(mCheckActivatePicker_CheckedChanged);

            // The picker sits 4 scaled units to the right of the checkbox, so the checkbox bounds
            // must be set before this line reads mCheckActivatePicker.Right.
            mCalender.Bounds = new System.Drawing.Rectangle(mCheckActivatePicker.Right + PCAnswerFonts.ScaleByFont(4), PCAnswerFonts.ScaleByFont(3), PCAnswerFonts.ScaleByFont(180), PCAnswerFonts.ScaleByFont(20));
            // Render relies on MinDate being the lowest value the picker allows when it shows an
            // empty time question.
            mCalender.MinDate = DateTimePicker.MinimumDateTime;
            
            mCalender.Font = AnswerFont;
            mCalender.ShowCheckBox = false;


            // The button is made only when NoButton is false and the format is OnlyDate or
            // OnlyTime; otherwise mButton stays null. ReArrangeAnswerPanel repeats this same test
            // before it reads mButton.Bottom.
            if (!mLogicQuestion.NoButton)
            {
                if (mLogicQuestion.DateTimeFormat == eDateTimeFormat.OnlyDate || mLogicQuestion.DateTimeFormat == eDateTimeFormat.OnlyTime)
                {
                    mButton = Collector.Create(new Button());
                    mButton.Font = AnswerFont;

                    if (mLogicQuestion.DateTimeFormat == eDateTimeFormat.OnlyTime)
                    {
                        mButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionDateTimeNow);
                    }
                    else
                    {
                        mButton.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionDateTimeToday);
                    }
                    mButton.Bounds = new System.Drawing.Rectangle(PCAnswerFonts.ScaleByFont(50), mCalender.Bottom + PCAnswerFonts.ScaleByFont(3), PCAnswerFonts.ScaleByFont(120), PCAnswerFonts.ScaleByFont(20));
                    mButton.Click += new EventHandler(mButton_Click);
                }
            }

            if (Answers.Count > 0)
            {
                mHasRadiosAndText = true;
                // The radios are only created here; Render sets their checked state and adds them
                // to the panel.
                mRadios = UIHelper.InitRenderRadios(this, Answers, InvisibleAnswerIndices, new EventHandler(CodesRadioChanged), ForceParamsRows, MaxWidth);
            }
        }

        private void mButton_Click(object sender, EventArgs e)
        {
            if (mLogicQuestion.DateTimeFormat == eDateTimeFormat.OnlyTime)
            {
                // OnlyTime takes the full current time, and other formats take today at midnight.
                // Checking the box afterwards commits the value and raises OnAnswered through
                // mCheckActivatePicker_CheckedChanged.
                mCalender.Value = DateTime.Now;
            }
            else
            {
                mCalender.Value = DateTime.Today;
            }

            mCheckActivatePicker.Checked = true;
        }

        public override void Render()
        {
            // UpdateRender formats mCalender, so it must run after InitRender has created the
            // picker.
            InitRender();
            UpdateRender();
            AnswerPanel.Controls.Add(mCalender);
            AnswerPanel.Controls.Add(mCheckActivatePicker);
            if (mButton != null)
            {
                AnswerPanel.Controls.Add(mButton);
            }

            try
            {
                // Default display: a time question shows the current time, or MinDate when
                // StartEmpty is set, and other formats show today.
                DateTime currentDateTime = DateTime.Now;
                if (mLogicQuestion.DateTimeFormat == eDateTimeFormat.OnlyTime)
                {
                    mCalender.Value = base.LogicQuestion.StartEmpty ? mCalender.MinDate : currentDateTime;
                }
                else
                {
                    mCalender.Value = DateTime.Today;
                }

                if (this.CurrSubjectAnswer.HasCode)
                {
                    mCheckActivatePicker.Checked = false;
                }
                else if (!CurrSubjectAnswer.IsEmpty())
                {
                    // MinValue is the fallback for an unreadable stored date, so in that case the
                    // picker keeps its default value and the checkbox is not checked.
                    currentDateTime = GetSafeDateTimeAnswer(DateTime.MinValue);
                    if (currentDateTime != DateTime.MinValue)
                    {
                        mCalender.Value = currentDateTime;
                        mCheckActivatePicker.Checked = true;
                    }
                }
                else
                {
                    mCheckActivatePicker.Checked = false;
                }

                if (Answers.Count > 0)
                {
                    int answer = 0;
                    // The string stays empty unless a coded answer exists and its ID can be read.
                    // Each radio's Tag is compared as text, so a stored ID of 3 checks a radio
                    // whose Tag prints as "3".
                    string answerIDstring = this.CurrSubjectAnswer.HasCode && this.GetSafeIDAnswer(-1, out answer) ? answer.ToString() : string.Empty;

                    foreach (HtmlRenderer.IControl radio in mRadios)
                    {
                        if (radio != null)
                        {
                            if (radio is HtmlRenderer.IButtonBase)
                            {
                                bool isSelected = (radio.Tag.ToString() == answerIDstring);
                                (radio as HtmlRenderer.IButtonBase).Checked = isSelected;
                            }

                            AnswerPanel.Controls.Add(radio.Control);
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // An exception here ends the seeding step without being rethrown, and DoRelayout
                // below still runs.
                ex.ToString();
            }

            DoRelayout(null);

        }

        protected override int ReArrangeAnswerPanel( RearrangeArgs inArgs )
        {
            // Returns the bottom of the laid-out content: 5 scaled units below the picker, or
            // below the button when there is one. The radios are then stacked from that point, and
            // their bottom is returned.
            int calBottom = mCalender.Bottom + PCAnswerFonts.ScaleByFont(5);
            
            if ( !mLogicQuestion.NoButton )
            {
                if ( mLogicQuestion.DateTimeFormat == eDateTimeFormat.OnlyDate || mLogicQuestion.DateTimeFormat == eDateTimeFormat.OnlyTime )
                {
                    calBottom = mButton.Bottom + PCAnswerFonts.ScaleByFont( 5 );
                }
            }

            calBottom = UIHelper.ReArrangeRadios(this, mRadios, calBottom);

            return calBottom;
        }

        private void answerChanged(object sender, EventArgs e)
        {
            // A picker change is stored only while the checkbox is checked. Otherwise, unless the
            // question auto-advances, the change checks the box, and
            // mCheckActivatePicker_CheckedChanged then commits the value. With auto-advance, a
            // change while the box is unchecked is ignored.
            if (mCheckActivatePicker != null && mCheckActivatePicker.Checked)
            {
                AnswerChanged(mCalender.Value);
            }
            else
            {
                if (!mLogicQuestion.AutoAdvanceAfterAnswer)
                {
                    mCheckActivatePicker.Checked = true;
                }
            }

        }

        private void AnswerChanged( DateTime inDateTime )
        {
            // Nothing is stored while mRendered is false.
            if ( mRendered )
            {
                // SpecifyKind drops the Local kind that DateTime.Now carries, so the stored value
                // has an unspecified kind.
                CurrSubjectAnswer.DateTimeAnswer = DateTime.SpecifyKind( inDateTime, DateTimeKind.Unspecified );

                CurrSubjectAnswer.HasCode = false;
                if (mHasRadiosAndText)
                {
                    foreach (HtmlRenderer.IControl radio in mRadios)
                    {
                        if (radio is HtmlRenderer.IButtonBase)
                        {
                            (radio as HtmlRenderer.IButtonBase).Checked = false;
                        }
                    }
                }

                OnAnswerUpdated();
                ErrorMsg = String.Empty;
            }
        }

        public override void UpdateRender()
        {
            base.UpdateRender();

            UIHelper.SetCalendarFormat( mCalender, LogicQuestion );
        }

        protected override void UpdateErrorMsgNew()
        {
            // The error text is set only for an unanswered question that does not allow null; in
            // every other case ErrorMsg is left as it is.
            if ( !WasAnswered && !AllowNull )
            {
                ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgSelectDate);
            }
        }

        private void mCheckActivatePicker_CheckedChanged(object sender, EventArgs e)
        {
            if ((mRendered) && (mCheckActivatePicker != null))
            {
                if (mCheckActivatePicker.Checked)
                {
                    AnswerChanged(mCalender.Value);

                    OnAnswered(IdxChangeEventArgs.CreateEmptyArgs());
                }
                else
                {
                    // Unchecking discards the current answer, whether it is a date or a code.
                    CurrSubjectAnswer.Reset();
                }
            }
        }


        public override bool SilentCaptureResult()
        {
            ResetSubjectAnswer();
            // Stores the current time for OnlyTime and today for other formats without touching
            // any control, and always reports success.
            CurrSubjectAnswer.DateTimeAnswer = DateTime.SpecifyKind(mLogicQuestion.DateTimeFormat == eDateTimeFormat.OnlyTime ? DateTime.Now : DateTime.Today, DateTimeKind.Unspecified);

            CurrSubjectAnswer.HasCode = false;
            return true;
        }

        protected override bool SpecificWasAnsweredCorrectly
        {
            get
            {
                bool wasAnswered = true;
                try
                {
                    // A dummy run counts as answered without touching the checkbox. When the box
                    // is unchecked and radios exist, a coded answer counts instead, and any
                    // exception counts as not answered.
                    if (!IsDummyRun)
                    {
                        mCheckActivatePicker.Focus();
                    }
                    wasAnswered = IsDummyRun || mCheckActivatePicker.Checked;

                    if (!wasAnswered && Answers.Count > 0)
                    {
                        wasAnswered = CurrSubjectAnswer.HasCode;
                    }
                }
                catch
                {
                    wasAnswered = false;
                }

                return wasAnswered;
            }

        }

        private void CodesRadioChanged(object sender, EventArgs inArgs)
        {
            if (mRendered && sender is HtmlRenderer.IButtonBase)
            {
                if ((sender as HtmlRenderer.IButtonBase).Checked)
                {
                    this.ResetSubjectAnswer();
                    ErrorMsg = String.Empty;

                    // Unchecking the box resets CurrSubjectAnswer through
                    // mCheckActivatePicker_CheckedChanged, so ScaleID, IDAnswer and HasCode must
                    // be set after this line or they would be wiped.
                    this.mCheckActivatePicker.Checked = false;
                    CurrSubjectAnswer.ScaleID = mLogicQuestion.ScaleID;
                    CurrSubjectAnswer.IDAnswer = (int)((sender as HtmlRenderer.IControl).Tag);
                    CurrSubjectAnswer.HasCode = true;

                    OnAnswerUpdated();
                }
                else
                {
                    // A deselected radio clears the answer only when single choices are shown as
                    // checkboxes; otherwise the deselection is ignored.
                    if (ShouldShowSingleAsCheckbox)
                    {
                        this.ResetSubjectAnswer();
                        ErrorMsg = String.Empty;
                        OnAnswerUpdated();
                    }
                }
            }
        }

    }
}
