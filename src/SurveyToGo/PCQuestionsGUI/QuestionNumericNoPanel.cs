/*
 * Shows a numeric question through one of three editors, picked by NumericEditorType: a star
 * rating bar, a slider, or a number box with optional before and after text. Optional code answers
 * appear as radios below the editor. Render calls InitRender to build the editor and the radios,
 * loads the current subject answer into them, and ends with DoRelayout; ReArrangeAnswerPanel
 * stacks the editor and then the radios from top to bottom. Editor edits go through answerChanged
 * into CurrSubjectAnswer.DecAnswer and clear any selected code, while a checked radio goes through
 * CodesRadioChanged, which empties the editor and stores an IDAnswer with HasCode set. Validity is
 * decided by QuestionNumeric.IsInRange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.ControlLib.Pocket;
using HtmlRenderer;
using RatingControls;
using SurveyToGo.Pocket.Controls;

namespace SurveyToGo.PCQuestionsGUI
{
    public sealed class QuestionNumericNoPanel : PocketQuestion
    {
        /// <summary>
        /// Created only for editor types other than RatingBar and Slider, so code that can run for
        /// any editor type must null-check it, as CodesRadioChanged does.
        /// </summary>
        private IBeforeAfterNumeric mNumBox;
        private StarRatingControl mRatingControl;
        private AnswerSlider mSlider;
        /// <summary>
        /// Built only when Answers is non-empty; entries can be null, which is why every loop over
        /// it skips nulls.
        /// </summary>
        private List<IControl> mRadios;
        /// <summary>
        /// Set once the code radios exist; answerChanged uses it to decide whether to uncheck them.
        /// </summary>
        private bool mHasRadiosAndText;

        public QuestionNumericNoPanel(Question inBaseQues)
            : base(inBaseQues)
        {

            mUsesSIP = true;
        }

        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            // Drops the child control references; a later Render builds new ones through
            // InitRender.
            mNumBox = null;
            mRadios = null;
            mRatingControl = null;
            mSlider = null;
        }

        /// <summary>
        /// Mirrors RangeMin; UpdateRender copies this and Maximum into the number box as its
        /// limits.
        /// </summary>
        public decimal Minimum
        {
            get { return RangeMin; }
        }

        public decimal Maximum
        {
            get { return RangeMax; }
        }

        private void InitRender()
        {
            base.Render();

            if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
            {
                // The star size follows the answer font, e.g. a 10 pt font gives (int)16.0 = 16.
                int starSize = (int)(AnswerFont.Size * 1.6);
                mRatingControl = Collector.Create(new StarRatingControl(starSize));
                mRatingControl.SelectedColor = Color.FromArgb(mLogicQuestion.RatingStarsColor);

                // answerChanged does nothing unless mRendered is true.
                mRatingControl.SelectedStarChanged += answerChanged;
            }

            else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
            {
                mSlider = Collector.Create(new AnswerSlider(AnswerFont));
                // The event arguments are dropped; answerChanged reads the value back through
                // mSlider.GetSelectedValue.
                mSlider.NumericAnswerChanged += (a, b) => { answerChanged(null, null); };
            }

            else
            {
                bool shouldWrap = UIHelper.ShouldWrapBeforeAfter(this, null, false);
                // Both the wrapping and the plain edit are cast to IBeforeAfterNumeric, so either
                // type that lacks it would throw InvalidCastException here.
                mNumBox = (IBeforeAfterNumeric)Collector.Create(
                    shouldWrap
                    ? (Control)new SPNumEditWrapper(GenInfo.TouchEnabledTextBox)
                    : new SPNumEdit(GenInfo.TouchEnabledTextBox)
                    );

                string before = ExecutionProvider.BeforeText;
                string after = ExecutionProvider.AfterText;

                // Before and after text are set only when non-empty, and are passed through
                // ExecutionProvider.Format first.
                if (!string.IsNullOrEmpty(before))
                {
                    mNumBox.BeforeText = ExecutionProvider.Format(before);
                }

                if (!string.IsNullOrEmpty(after))
                {
                    mNumBox.AfterText = ExecutionProvider.Format(after);
                }

                mNumBox.AllowThousands = mLogicQuestion.EffectiveShowNumericSeparators;

                mNumBox.ReadOnly = ExecutionProvider.ReadOnly(null);
                // The box starts 5 px in and spans MaxWidth - 10, e.g. MaxWidth 300 gives width
                // 290; a maximum height of 0 means no height limit in WinForms.
                mNumBox.Bounds = new Rectangle(5, 3, this.MaxWidth - 10, 16);
                mNumBox.MaximumSize = new Size(mNumBox.Bounds.Width, 0);

                if (RTL)
                {
                    // For right-to-left the box is put at panel width - 55, e.g. 245 in a 300 px
                    // panel; ReArrangeAnswerPanel later realigns it using the control's actual
                    // width.
                    mNumBox.Left = this.AnswerPanel.Width - 5 - 50;
                }

                // mAllowFloat chooses DecComma over Dec; UpdateRender repeats the same choice.
                mNumBox.InputType = mLogicQuestion.mAllowFloat ? eSPNumEditType.DecComma : eSPNumEditType.Dec;

                mNumBox.TextChanged += answerChanged;

                mNumBox.GotFocus += mNumBox_GotFocus;

                mNumBox.Font = this.AnswerFont;
            }

            //Render codes as radio and text box

            if (this.Answers.Count > 0)
            {
                mHasRadiosAndText = true;

                this.mRadios = UIHelper.InitRenderRadios(this, this.Answers, this.InvisibleAnswerIndices, new EventHandler(CodesRadioChanged), this.ForceParamsRows, this.MaxWidth);
            }
        }

        public override void Render()
        {
            // InitRender must run first, because the branches below use the controls it creates.
            InitRender();

            if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
            {
                // RangeMax is truncated, so a maximum of 5.7 gives 5 stars.
                mRatingControl.StarCount = (int)RangeMax;

                // An empty answer or a code answer shows zero stars; otherwise the decimal is
                // truncated, e.g. 3.9 shows 3 stars.
                int intVal = (CurrSubjectAnswer.IsEmpty() || CurrSubjectAnswer.HasCode) ? 0 : (int)GetSafeDecAnswer(decimal.Zero);
                mRatingControl.SelectedStars = intVal;

                this.AnswerPanel.Controls.Add(mRatingControl);
            }

            else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
            {
                decimal sliderDec;
                // The slider gets null when the answer is empty, is a code, or does not yield a
                // decimal through GetSafeDecAnswer.
                float? sliderValue = !CurrSubjectAnswer.IsEmpty() && !CurrSubjectAnswer.HasCode
                    && GetSafeDecAnswer(SubjectAnswer.kMissingDecimal, out sliderDec)
                    ? (float)sliderDec
                    : (float?)null;
                mSlider.InitNumeric(this, sliderValue);
                mSlider.Width = this.AnswerPanel.Width - 1;

                this.AnswerPanel.Controls.Add(mSlider);
            }

            else
            {
                // When a code is stored the radio carries the answer, so the number box stays
                // blank.
                if (CurrSubjectAnswer.HasCode)
                {
                    mNumBox.Text = string.Empty;
                }
                else
                {
                    decimal value;
                    if (!CurrSubjectAnswer.IsEmpty() && GetSafeDecAnswer(SubjectAnswer.kMissingDecimal, out value))
                    {
                        mNumBox.SetValue(value);
                    }
                    else
                    {
                        mNumBox.Text = string.Empty;
                    }
                }

                this.AnswerPanel.Controls.Add(mNumBox.Ctrl);
            }

            if (this.Answers.Count > 0)
            {
                int idAnswer;

                // The stored code ID is turned into text and compared with each radio's Tag text,
                // so a radio is checked only when the two match.
                string sSelected = this.CurrSubjectAnswer.HasCode
                    && this.GetSafeIDAnswer(-1, out idAnswer)
                    ? idAnswer.ToString()
                    : string.Empty;

                foreach (IControl control in mRadios)
                {
                    if (control != null)
                    {
                        if (control is IButtonBase)
                        {
                            bool bIsSelected = control.Tag.ToString() == sSelected;
                            (control as IButtonBase).Checked = bIsSelected;
                        }

                        AnswerPanel.Controls.Add(control.Control);
                    }
                }
            }

            DoRelayout(null);
        }

        /// <summary>
        /// Returns the content height: the editor's bottom, or the last radio's bottom plus 5 when
        /// radios exist. For example, with the editor bottom at 20, radios 18 high and itemSpace 4,
        /// the first radio sits at 20, the second at 20 + 18 + 5 + 4 = 47, and the result is 47 +
        /// 18 + 5 = 70.
        /// </summary>
        protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
        {
            int iHeight = -1;

            Control loopCtrl;
            switch (mLogicQuestion.NumericEditorType)
            {
                case eNumericEditorType.RatingBar:
                    loopCtrl = mRatingControl;
                    break;

                case eNumericEditorType.Slider:
                    loopCtrl = mSlider;
                    break;

                default:
                    loopCtrl = mNumBox.Ctrl;
                    // The maximum width is recalculated from the current MaxWidth, which may
                    // differ from its value when InitRender ran.
                    mNumBox.MaximumSize = new Size(this.MaxWidth - 10, 0);
                    break;
            }

            if (RTL)
            {
                // For right-to-left the editor is aligned to the panel's right edge with a 5 px
                // margin.
                loopCtrl.Left = AnswerPanel.Width - loopCtrl.Width - 5;
            }

            iHeight = loopCtrl.Bottom;

            if (this.Answers.Count > 0)
            {
                bool bCountLengths = true;
                int loopPos = iHeight;

                foreach (var control in mRadios)
                {
                    if (control != null)
                    {
                        // Equal minimum and maximum widths with height 0 fix the width and let
                        // AutoSize grow the height, so wrapped text reports its real Height before
                        // stacking.
                        control.MinimumSize = control.MaximumSize = new Size(this.MaxWidth, 0);
                        control.AutoSize = true;
                    }
                }

                // HandleViews runs after sizing and before the heights are read in the next loop.
                this.ForceParamsRows.HandleViews();

                int itemSpace = this.EffectiveAnswerSpace;

                foreach (IControl control in mRadios)
                {
                    if (control != null)
                    {
                        control.Top = loopPos;
                        if (bCountLengths)
                        {
                            loopPos += control.Height + 5 + itemSpace;
                            iHeight = control.Bottom + 5;
                        }
                    }
                }
            }

            return iHeight;
        }

        /// <summary>
        /// Refreshes settings that depend on the range without rebuilding controls; for the rating
        /// bar only the star count changes, not the selected stars.
        /// </summary>
        public override void UpdateRender()
        {
            if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
            {
                mRatingControl.StarCount = (int)RangeMax;
            }

            else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
            {
                decimal sliderDec;
                float? sliderValue = !CurrSubjectAnswer.IsEmpty() && !CurrSubjectAnswer.HasCode
                    && GetSafeDecAnswer(SubjectAnswer.kMissingDecimal, out sliderDec)
                    ? (float)sliderDec
                    : (float?)null;
                mSlider.InitNumeric(this, sliderValue);
            }

            else
            {
                mNumBox.Min = Minimum;
                mNumBox.Max = Maximum;

                mNumBox.InputType = mLogicQuestion.mAllowFloat ? eSPNumEditType.DecComma : eSPNumEditType.Dec;
            }
        }

        private void answerChanged(object sender, EventArgs e)
        {
            if (mRendered)
            {
                // The answer is reset before the new value is stored, so an empty number box or a
                // null slider value leaves the answer empty.
                ResetSubjectAnswer();

                if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
                {
                    CurrSubjectAnswer.DecAnswer = mRatingControl.SelectedStars;
                }

                else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
                {
                    float? value = mSlider.GetSelectedValue();
                    if (value != null)
                    {
                        CurrSubjectAnswer.DecAnswer = (decimal)value.Value;
                    }
                }

                else if (mNumBox.Text != string.Empty)
                {
                    CurrSubjectAnswer.DecAnswer = mNumBox.Value;
                }

                OnAnswerUpdated();

                ErrorMsg = string.Empty;

                // Only a real decimal clears HasCode and unchecks every radio, so entering a
                // number deselects any chosen code.
                if (!CurrSubjectAnswer.IsEmpty()
                     && this.GetSafeDecAnswer(SubjectAnswer.kMissingDecimal) != SubjectAnswer.kMissingDecimal)
                {
                    CurrSubjectAnswer.HasCode = false;

                    if (mHasRadiosAndText)
                    {
                        foreach (var control in mRadios)
                        {
                            if (control is IButtonBase)
                            {
                                (control as IButtonBase).Checked = false;
                            }
                        }
                    }
                }
            }
        }

        protected override bool HasHardValidations
        {
            get
            {
                // Always true for this question type.
                return true;
            }
        }

        protected override void UpdateErrorMsgNew()
        {
            // The message is built only for an invalid answer; IsInRange reports which kind of
            // numeric error applies.
            if (!this.WasAnsweredCorrectly)
            {
                UIHelper.eNumericError error;

                QuestionNumeric.IsInRange(this, out error);

                this.ErrorMsg = UIHelper.GetNumericErrorMessage(this, error);
            }
        }

        protected override bool SpecificWasAnsweredCorrectly
        {
            get
            {
                UIHelper.eNumericError error;

                return QuestionNumeric.IsInRange(this, out error);
            }
        }

        #region Codes Behaviour

        /// <summary>
        /// When a code radio is selected, clear the text if there is any
        /// </summary>
        private void CodesRadioChanged(object sender, EventArgs inArgs)
        {
            // Reacts only after rendering and only to button senders.
            if (mRendered && sender is IButtonBase)
            {
                if ((sender as IButtonBase).Checked)
                {
                    //first clean the values in the numeric textbox
                    ResetSubjectAnswer();
                    ErrorMsg = string.Empty;
                    // Only one editor exists, so each one is null-checked before it is cleared.
                    if (mNumBox != null)
                    {
                        mNumBox.Text = string.Empty;
                    }

                    if (mSlider != null)
                    {
                        mSlider.InitNumeric(this, -99999);
                    }

                    if (mRatingControl != null)
                    {
                        mRatingControl.SelectedStars = 0;
                    }

                    //then save idanswer checked
                    CurrSubjectAnswer.ScaleID = mLogicQuestion.ScaleID;
                    // Tag must hold a boxed int, or this cast throws InvalidCastException; Render
                    // compares the same Tag through its ToString.
                    CurrSubjectAnswer.IDAnswer = (int)(sender as IButtonBase).Tag;
                    CurrSubjectAnswer.HasCode = true;

                    OnAnswerUpdated();
                }
                else
                {
                    // Unchecking clears the answer only when the single choice is shown as a
                    // checkbox; otherwise it does nothing here.
                    if (ShouldShowSingleAsCheckbox)
                    {
                        ResetSubjectAnswer();
                        ErrorMsg = string.Empty;
                        OnAnswerUpdated();
                    }
                }
            }
        }
        #endregion

        public override void Enter()
        {
            base.Enter();
            // Focus is moved only for the number box; the rating bar and slider get none.
            if (mRendered
                && mLogicQuestion.NumericEditorType != eNumericEditorType.RatingBar
                && mLogicQuestion.NumericEditorType != eNumericEditorType.Slider)
            {
                mNumBox.Focus();
                // Start and length both equal the text length, which places the caret at the end
                // with nothing selected.
                mNumBox.Select(mNumBox.Text.Length, mNumBox.Text.Length);
            }
        }

        void mNumBox_GotFocus(object sender, EventArgs e)
        {
            // Runs each time the number box gains focus, calling SetKeyBoard(true).
            SetKeyBoard(true);
        }
    }
}
