/*
 * Shows a question's answers as a slider: a RangeBar whose right pin marks the choice, next to a
 * checkbox that shows whether a valid choice exists. InitTextual turns the visible answers into
 * discrete ticks, while InitNumeric sets a numeric tick range. After that, pin moves and checkbox
 * changes go through OnChanged, which raises TextualAnswerChanged or NumericAnswerChanged. The
 * flag mRaiseChanged is cleared around changes the code makes itself, so only user actions raise
 * events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.PCQuestionsGUI;
using System.Net20;
using SurveyToGo.Pocket.ClientCommon;
namespace SurveyToGo.Pocket.Controls
{
    /// <summary>
    /// The left pin is always placed at the start, so only the right pin carries the answer.
    /// </summary>
    public class AnswerSlider : TableLayoutPanel, RangeBar.OnRangeBarChangeListener, RangeBar.OnRangeBarChangingListener
    {
        #region EventHandlers
        /// <summary>
        /// Carries null when the tick chosen is an answer that is not selectable.
        /// </summary>
        public event EventHandler<AnswerSliderTextChangeArgs> TextualAnswerChanged;
        public class AnswerSliderTextChangeArgs : EventArgs
        {
            public Answer Answer;
            public static AnswerSliderTextChangeArgs Create(Answer inAnswer)
            {
                return new AnswerSliderTextChangeArgs { Answer = inAnswer };
            }
        }
        public event EventHandler<AnswerSliderNumericChangeArgs> NumericAnswerChanged;
        public class AnswerSliderNumericChangeArgs : EventArgs
        {
            public double Number;
            public static AnswerSliderNumericChangeArgs Create(double inNumber)
            {
                return new AnswerSliderNumericChangeArgs { Number = inNumber };
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <b>AnswerSlider</b> class with the specified look and feel of question text.
        /// </summary>
        public AnswerSlider(Font inFont)
        {
            // Starts at zero size and, with GrowOnly autosize, grows to fit its children.
            Height = Width = 0;

            AutoSizeMode = AutoSizeMode.GrowOnly;
            AutoSize = true;

            RowCount = 1;
            RowStyles.Add(new RowStyle(SizeType.AutoSize));

            ColumnCount = 2;
            ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            // Checkbox column sizes to its content; the bar takes the rest of the width.
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            mCheckBox = new CheckBox();
            mCheckBox.Padding = new Padding(10, 0, 10, 0);
            mCheckBox.AutoSize = true;
            mCheckBox.CheckedChanged += new EventHandler(mCheckBox_CheckedChanged);
            // dock both panels to fill.
            mCheckBox.Dock = DockStyle.Fill;

            Controls.Add(mCheckBox);

            mBar = new RangeBar(inFont);
            mBar.setOnRangeBarChangingListener(this);
            mBar.setOnRangeBarChangedListener(this);
            // dock both panels to fill.
            mBar.Dock = DockStyle.Fill;
            // Added to column 1; the checkbox, added without a column, takes column 0.
            SetColumn(mBar, 1);

            Controls.Add(mBar);

            mPinFont = inFont;
        }

        /// <summary>
        /// A checkbox change made by the user, such as ticking a box that was unchecked, raises the
        /// answer event for the current pin position.
        /// </summary>
        void mCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (mRaiseChanged)
            {
                OnChanged();
            }
        }

        /// <summary>
        /// Visible answers in tick order, so position i here is tick index i on the bar.
        /// InitTextual appends to this list.
        /// </summary>
        List<Answer> mDisaplyedAnswers = new List<Answer>();
        public void InitTextual(PocketQuestion question, int? selectedAnswerID)
        {
            this.mQuestion = question;
            mRaiseChanged = false;
            // Neutral background mode turns off all selection highlighting.
            mBar.SelectionHighlightMode = mQuestion.LogicQuestion.UseNeutralBG ? BarHighlightMode.None : BarHighlightMode.RangeAndTicks;
            
            // Get the visible answers only
            List<int> hiddenAnswers = question.InvisibleAnswerIndices;

            List<DiscreteTick> ticks = new List<DiscreteTick>();
            foreach (Answer answer in question.Answers)
            {
                if (!hiddenAnswers.Contains(answer.Index))
                {
                    mDisaplyedAnswers.Add(answer);

                    Image drawingImage = UIHelper.GetImage(question, answer);
                    bool renderAsHTML = question.UseHTMLInAnswersAndTopics(answer);
                    string drawingText = renderAsHTML ? question.GetITextAsHtml(answer) : question.GetIText(answer);
                    bool rtl = this.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
                    TextImageDrawable drawable = new TextImageDrawable(drawingText, renderAsHTML, LoadImage, rtl, mPinFont, BrushLib.WhiteBrush, drawingImage);
                    DiscreteTick tick = new DiscreteTick();
                    tick.Content = drawable;
                    tick.IsDisabled = question.ExecutionProvider.NotSelectable(answer);
                    ticks.Add(tick);
                }
            }
            // With no visible answers, no ticks are set and no answer is selected.
            if (ticks.Count > 0)
            {
                mBar.SetDiscreteTicks(ticks);

                // select answer
                mTextMode = true;
                SelectAnswerByID(selectedAnswerID);
            }
            // Text mode is set even when no tick was created.
            mTextMode = true;

            mRaiseChanged = true;
        }
        /// <summary>
        /// Gets the image only if the handler calls the callback before HtmlImageLoad returns;
        /// otherwise it returns null.
        /// </summary>
        Image LoadImage(string inPath)
        {
            Image loadedImage = null;

            HtmlRenderer.Entities.HtmlImageLoadCallback callback = (string src, Image i, Rectangle rect) =>
            {
                loadedImage = i;
            };
            mQuestion.HtmlImageLoad(this, new HtmlRenderer.Entities.HtmlImageLoadEventArgs(inPath, null, callback));
            return loadedImage;
        }
        /// <summary>
        /// A null or unknown ID matches no displayed answer, so the pin goes to tick 0 and the
        /// checkbox is left unchecked and enabled.
        /// </summary>
        public void SelectAnswerByID(int? answerID)
        {
            bool previousRaiseState = mRaiseChanged;
            mRaiseChanged = false;
            int? answerIndex = null;
            for (int i = 0; i < mDisaplyedAnswers.Count; ++i)
            {
                Answer a = mDisaplyedAnswers[i];
                if (answerID == a.ID)
                {
                    answerIndex = i;
                    break;
                }
            }
            if (answerIndex.HasValue)
            {
                mBar.setRangePinsByIndices(0, answerIndex.Value);
            }
            else
            {
                mBar.setRangePinsByIndices(0, 0);
            }
            UpdateCheckBox(answerIndex);
            mRaiseChanged = previousRaiseState;
        }
        /// <summary>
        /// Integer questions step by 1, other questions by 0.1.
        /// </summary>
        public void InitNumeric(PocketQuestion question, float? selectedValue)
        {
            this.mQuestion = question;
            mRaiseChanged = false;
            float start = (float) question.RangeMin;
            float end = (float) question.RangeMax;
            bool isInt = !question.LogicQuestion.mAllowFloat;
            float interval = isInt ? 1 : .1f;
            // Example: a fractional range of 5 to 5.05 fails, because 5.05 < 5.1, and the method
            // returns with mRaiseChanged still false.
            if (end < start + interval)
            {// not supported case by bar: handle it as text mode
                return;
            }
            mBar.setRangeBarEnabled(false);
            mBar.setTickRange(start, end);
            mBar.setTickInterval(interval);
            bool neutralBGMode = question.LogicQuestion.UseNeutralBG;
            if (isInt)
            {
                // Ticks are highlighted only for integer steps; fractional ranges highlight just
                // the range.
                mBar.SelectionHighlightMode = neutralBGMode ? BarHighlightMode.None : BarHighlightMode.RangeAndTicks;
            }
            else
            {
                mBar.SelectionHighlightMode = neutralBGMode ? BarHighlightMode.None : BarHighlightMode.RangeOnly;
            }
            
            setSelectedValue(selectedValue);
            mRaiseChanged = true;
        }

        /// <summary>
        /// RangeBar calls this once the pins have settled; it is ignored while code, not the user,
        /// is moving them.
        /// </summary>
        public void onRangeChanged(RangeBar rangeBar, int leftPinIndex, int rightPinIndex, string leftPinValue, string rightPinValue)
        {
            if (mRaiseChanged)
            {
                OnChanged();
            }
        }
        private void OnChanged()
        {
            // The checkbox is updated first; mRaiseChanged stays true, so a change in its state
            // can also raise an event through mCheckBox_CheckedChanged.
            UpdateCheckBox(mBar.getRightIndex());
            if (mTextMode)
            {
                Answer a = mDisaplyedAnswers[mBar.getRightIndex()];
                if (mQuestion.ExecutionProvider.NotSelectable(a))
                {
                    a = null;
                }
                if (TextualAnswerChanged != null)
                {
                    TextualAnswerChanged(this, AnswerSliderTextChangeArgs.Create(a));
                }
            }
            else
                if (NumericAnswerChanged != null)
                {
                    NumericAnswerChanged(this, AnswerSliderNumericChangeArgs.Create(mBar.getRightValue()));
                }
        }

        /// <summary>
        /// In numeric mode every tick counts as valid.
        /// </summary>
        private bool IsValidAnswer(int tickIndex)
        {
            if (mTextMode)
            {
                Answer a = mDisaplyedAnswers[tickIndex];
                return !mQuestion.ExecutionProvider.NotSelectable(a);
            }
            return true;
        }
        /// <summary>
        /// While a pin is being dragged, only the checkbox is updated. The flag is cleared so that
        /// the checkbox change raises no answer event until the drag ends.
        /// </summary>
        public void onRangeChanging(RangeBar rangeBar, int leftPinIndex, int rightPinIndex, string leftPinValue, string rightPinValue)
        {
            if (mRaiseChanged)
            {
                mRaiseChanged = false;
                UpdateCheckBox(rightPinIndex);
                mRaiseChanged = true;
            }
        }

        /// <summary>
        /// A valid choice checks and disables the box, so the user cannot clear it. No choice, or
        /// an answer that is not selectable, unchecks the box and enables it.
        /// </summary>
        private void UpdateCheckBox(int? selectedTickIndex)
        {
            bool isValidAnswer = (selectedTickIndex != null && IsValidAnswer(selectedTickIndex.Value));
            mCheckBox.Checked = isValidAnswer;
            mCheckBox.Enabled = !isValidAnswer;
        }
        /// <summary>
        /// Returns null when the checkbox is unchecked, even if the pin is on a value.
        /// </summary>
        public float? GetSelectedValue()
        {
            float? answerValue = null;
            if (mCheckBox.Checked)
            {
                answerValue = mBar.getRightValue();
            }
            return answerValue;
        }
        public Answer GetSelectedAnswer()
        {
            Answer answer = null;
            if (mCheckBox.Checked)
            {
                answer = mDisaplyedAnswers[mBar.getRightIndex()];
                if (mQuestion.ExecutionProvider.NotSelectable(answer))
                {
                    answer = null;
                }
            }
            return answer;
        }

        /// <summary>
        /// The range check includes both ends. Example: with a range of 1 to 10, the value 10 is
        /// selected, while 12 or null resets the pin to 1 and unchecks the box.
        /// </summary>
        public void setSelectedValue(float? newValue)
        {
            mRaiseChanged = false;
            if (newValue != null && newValue >= mBar.getTickStart() && newValue <= mBar.getTickEnd())
            {
                mBar.setRangePinsByValue(mBar.getTickStart(), (float)newValue);
                mCheckBox.Checked = true;
                mCheckBox.Enabled = false;
            }
            else
            {
                mBar.setRangePinsByValue(mBar.getTickStart(), mBar.getTickStart());
                mCheckBox.Checked = false;
                mCheckBox.Enabled = true;
            }
            mRaiseChanged = true;
        }

        /// <summary>
        /// Same as setSelectedValue(null): pin at the start, box unchecked and enabled, no event
        /// raised.
        /// </summary>
        public void resetValue()
        {
            mRaiseChanged = false;
            mBar.setRangePinsByValue(mBar.getTickStart(), mBar.getTickStart());
            mCheckBox.Checked = false;
            mCheckBox.Enabled = true;
            mRaiseChanged = true;
        }

        // Overrides dispose so that child controls get properly disposed
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        CheckBox mCheckBox;
        RangeBar mBar;
        /// <summary>
        /// Stays false until InitTextual runs, so a slider set up with InitNumeric reports numeric
        /// values.
        /// </summary>
        bool mTextMode;
        /// <summary>
        /// When false, pin and checkbox changes raise no answer events; it is cleared while the
        /// code changes the controls itself.
        /// </summary>
        bool mRaiseChanged;
        Font mPinFont;

        PocketQuestion mQuestion;
    }
}
