/*
 * Shows a numeric question with several topics on the PC client. Each visible topic gets its own
 * panel holding an optional label and one editor, and the question's NumericEditorType picks the
 * editor: a text box, a star rating or a slider. InitRender builds the per-topic arrays, which are
 * indexed by topic position. Render fills those editors from the stored answer and adds the
 * panels, and ReArrangeControls stacks the panels between optional total labels at the top and
 * bottom. Every editor change runs answerChanged. It rebuilds the subject answer from all editors,
 * refreshes the total, may run a dynamic content refresh that writes values back into the editors,
 * and then notifies. IsAllInRange checks each answer's range, precision and scale and the sum
 * against GlobalMax, and it serves both validity and the error text.
 */
using System;
using System.Windows.Forms;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.UserLogic.Interfaces;
using HtmlRenderer;
using UIHelper = SurveyToGo.Pocket.UIHelper;

namespace SurveyToGo.PCQuestionsGUI
{
    /// <summary>
    /// InitRender allocates only the editor array that matches NumericEditorType. Slots for
    /// invisible topics stay null in every array. Slots for non-selectable topics stay null in the
    /// editor arrays.
    /// </summary>
    public class QuestionMultiNumeric : PocketQuestion
    {
        /// <summary>
        /// Total label shown above the topics when ShowTotalNumeric is set; mGlobalMaxBottom is its
        /// twin below the topics for ShowTotalNumericBottom.
        /// </summary>
        private Label mGlobalMax;
        private Label mGlobalMaxBottom;
        private SPNumEditWrapper[] mNumBoxes;
        private RatingControls.StarRatingControl[] mRatingControls;
        private Pocket.Controls.AnswerSlider[] mSliders;
        private DisposablePanel[] mTopicPanels;
        private ILabel[] mTopicLabels;
        private const int kTopicDiff = 2;

        public QuestionMultiNumeric(SurveyToGo.Logic.Question inBaseQues): base(inBaseQues)
        {
            // mUsesSIP is set here at construction and again in mNumBox_GotFocus before
            // SetKeyBoard(true).
            mUsesSIP = true;
        }

        /// <summary>
        /// A total label that still has a parent is kept, and only a label with no parent is
        /// disposed here. The per-topic arrays are only set to null; their controls are not
        /// disposed here.
        /// </summary>
        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            if (mGlobalMax != null && mGlobalMax.Parent == null)
            {
                mGlobalMax.Dispose();
                mGlobalMax = null;
            }
            if (mGlobalMaxBottom != null && mGlobalMaxBottom.Parent == null)
            {
                mGlobalMaxBottom.Dispose();
                mGlobalMaxBottom = null;
            }

            mNumBoxes = null;

            mRatingControls = null;

            mTopicPanels = null;

            mSliders = null;

            mTopicLabels = null;
        }

        /// <summary>
        /// Minimum and Maximum mirror RangeMin and RangeMax; UpdateRender copies them into each
        /// text box's Min and Max.
        /// </summary>
        public decimal Minimum
        {
            get { return RangeMin; }
        }

        public decimal Maximum
        {
            get { return RangeMax; }
        }

        /// <summary>
        /// InitRender must run first because it allocates the arrays indexed here. A topic with no
        /// stored answer keeps its editor's default. Panels are added only for visible topics, in
        /// topic order. The top total label is added after the panels, but ReArrangeControls still
        /// places it first by setting its Top.
        /// </summary>
        public override void Render()
        {
            InitRender();

            Choices<decimal> choices = GetSafeChoicesDec();
            for (int i = 0; i < Topics.Count; i++)
            {
                Topic topic = Topics[i];
                if (InvisibleTopicIndices.Contains(topic.Index))
                    continue;

                decimal answer = choices.GetProperChoice(topic, SubjectAnswer.kMissingDecimal);
                if (answer != SubjectAnswer.kMissingDecimal)
                {
                    switch (mLogicQuestion.NumericEditorType)
                    {
                        case  eNumericEditorType.TextBox:
                        case  eNumericEditorType.TextBoxWithNumericPanel:
                        case  eNumericEditorType.Calculator:
                            // A non-selectable topic has no editor, so its slot is null and gets
                            // skipped.
                            if (mNumBoxes[i] != null)
                                mNumBoxes[i].Text = answer.ToString();
                            break;
                        case  eNumericEditorType.RatingBar:
                            if (mRatingControls[i] != null)
                            {
                                // Both casts truncate, so a stored 3.7 shows 3 stars; StarCount is
                                // refreshed from RangeMax on each render.
                                mRatingControls[i].StarCount = (int) RangeMax;
                                mRatingControls[i].SelectedStars = (int) answer;
                            }
                            break;
                        case  eNumericEditorType.Slider:
                            if (mSliders[i] != null)
                                mSliders[i].setSelectedValue(answer != SubjectAnswer.kMissingDecimal? (float) answer: (float?) null);
                            break;
                    }
                }

                // Invisible topics never reach this line, so their null panel slots are never
                // added.
                AnswerPanel.Controls.Add(mTopicPanels[i]);
            }

            {
                if (mLogicQuestion.ShowTotalNumeric || mLogicQuestion.ShowTotalNumericBottom)
                {
                    // The total text is computed before the labels are added to the answer panel.
                    UpdateGlobalMax();
                    if (mLogicQuestion.ShowTotalNumeric)
                        AnswerPanel.Controls.Add(mGlobalMax);
                    if (mLogicQuestion.ShowTotalNumericBottom)
                        AnswerPanel.Controls.Add(mGlobalMaxBottom);
                }
            }

            DoRelayout(null);
        }

        /// <summary>
        /// Runs base.Render first, then creates one panel per visible topic. altPanelIndex counts
        /// only visible panels, so row shading alternates across what the user sees.
        /// </summary>
        private void InitRender()
        {
            base.Render();

            int numTopics = Topics.Count;
            bool alt = mLogicQuestion.AltRowColors;

            if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
                mRatingControls = new RatingControls.StarRatingControl[numTopics];
            else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
                mSliders = new Pocket.Controls.AnswerSlider[numTopics];
            else
                mNumBoxes = new SPNumEditWrapper[numTopics];

            mTopicPanels = new DisposablePanel[numTopics];
            mTopicLabels = new ILabel[numTopics];
            int altPanelIndex = -1;
            for (int i = 0; i < Topics.Count; i++)
            {
                Topic topic = Topics[i];
                if (InvisibleTopicIndices.Contains(topic.Index))
                    continue;

                mTopicPanels[i] = Collector.Create(new DisposablePanel());
                altPanelIndex++;

                // For example, with topics 0, 1 and 2 where topic 1 is invisible, topic 0 gets
                // index 0 and stays plain, and topic 2 gets index 1 and turns gray.
                if (altPanelIndex % 2 == 1 && alt)
                    mTopicPanels[i].BackColor = System.Drawing.Color.LightGray;

                ILabel topicLabel = null;
                if (topic.EffectiveShowTopicLabel)
                {
                    // The label sits at x=4 inside its topic panel; ReArrangeControls later fixes
                    // its width, and in RTL inline layout also its Left.
                    topicLabel = UIHelper.CreateControl<ILabel>(this, topic, null, null, HtmlImageLoad, ForceParamsRows);
                    topicLabel.Location = new System.Drawing.Point(4, 0);
                    topicLabel.Parent = mTopicPanels[i];
                    mTopicLabels[i] = topicLabel;
                }

                // A non-selectable topic still gets a panel and an optional label, but no editor,
                // so ReArrangeControls sizes that panel from the label alone.
                if (!ExecutionProvider.NotSelectable(topic))
                {
                    if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
                    {
                        // Star size follows the answer font: a 10pt font gives (int)(10 × 1.6) =
                        // 16.
                        RatingControls.StarRatingControl starRating = Collector.Create(new RatingControls.StarRatingControl((int)(AnswerFont.Size * 1.6)));
                        starRating.StarCount = (int) RangeMax;
                        // RatingStarsColor is read as a packed ARGB integer.
                        System.Drawing.Color selectedColor = System.Drawing.Color.FromArgb(mLogicQuestion.RatingStarsColor);
                        starRating.SelectedColor = selectedColor;
                        starRating.SelectedStarChanged += answerChanged;
                        starRating.Parent = mTopicPanels[i];
                        mRatingControls[i] = starRating;
                        // A read-only topic disables the rating control, while the text box
                        // further down uses ReadOnly instead.
                        starRating.Enabled = !ExecutionProvider.ReadOnly(topic);
                    }
                    else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
                    {
                        var slider = Collector.Create(new Pocket.Controls.AnswerSlider(AnswerFont));
                        slider.InitNumeric(this, null);
                        slider.NumericAnswerChanged += answerChanged;
                        slider.Parent = mTopicPanels[i];
                        mSliders[i] = slider;
                        slider.Enabled = !ExecutionProvider.ReadOnly(topic);
                    }
                    else
                    {
                        SPNumEditWrapper numEdit = Collector.Create(new SPNumEditWrapper(GenInfo.TouchEnabledTextBox));
                        // These bounds are only a starting point; ReArrangeControls sets the final
                        // position.
                        numEdit.Bounds = new System.Drawing.Rectangle(5, 3, 100, 16);

                        string before = ExecutionProvider.BeforeText;
                        string after = ExecutionProvider.AfterText;
                        if (!string.IsNullOrEmpty(before))
                            numEdit.BeforeText = ExecutionProvider.Format(before);
                        if (!string.IsNullOrEmpty(after))
                            numEdit.AfterText = ExecutionProvider.Format(after);

                        // In RTL the box starts 55 pixels in from the right edge of the answer
                        // panel, and ReArrangeControls moves it again.
                        if (RTL)
                            numEdit.Left = AnswerPanel.Width - 5 - 50;
                        numEdit.AllowThousands = mLogicQuestion.EffectiveShowNumericSeparators;
                        numEdit.MaximumSize = new System.Drawing.Size(MaxWidth, 0);
                        // When floats are not allowed the box uses the NegativeInteger input type;
                        // UpdateRender reapplies the same choice.
                        numEdit.InputType = mLogicQuestion.mAllowFloat ? eSPNumEditType.Decimal : eSPNumEditType.NegativeInteger;

                        // TextChanged fires on each edit, so answerChanged runs once per
                        // keystroke.
                        numEdit.TextChanged += answerChanged;
                        numEdit.GotFocus += mNumBox_GotFocus;

                        numEdit.Font = AnswerFont;
                        numEdit.Parent = mTopicPanels[i];
                        numEdit.RightToLeft = RTL ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
                        numEdit.ReadOnly = ExecutionProvider.ReadOnly(topic);
                        mNumBoxes[i] = numEdit;
                    }
                }
            }

            // Total labels exist only under these flags, and ReArrangeControls reads them under
            // the same flags.
            if (base.LogicQuestion.ShowTotalNumeric)
                mGlobalMax = CreateGlobalMax();

            if (base.LogicQuestion.ShowTotalNumericBottom)
                mGlobalMaxBottom = CreateGlobalMax();
        }

        /// <summary>
        /// Minimum and maximum width are equal, so AutoSize can only grow the height, and long
        /// total text wraps within MaxWidth - 5.
        /// </summary>
        private Label CreateGlobalMax()
        {
            Label retLabel = Collector.Create(new Label());
            if (RTL)
                retLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;

            retLabel.Font = AnswerFont;
            retLabel.Left = 5;
            retLabel.MaximumSize = new System.Drawing.Size(MaxWidth - 5, 0);
            retLabel.MinimumSize = retLabel.MaximumSize;
            retLabel.AutoSize = true;

            return retLabel;
        }

        protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
        {
            return ReArrangeControls();
        }

        /// <summary>
        /// Lays out top to bottom with currTop as the running cursor. It returns the bottom of the
        /// last placed element plus a scaled 2-pixel gap, or -1 when nothing was placed.
        /// </summary>
        private int ReArrangeControls()
        {
            int currBottom = -1;
            int currTop = 3;

            float topicPercentage = ExecutionProvider.TopicPercentage;
            int topicColWidth = MaxWidth;
            int ansColWidth = MaxWidth - 5;
            int currOffset = 0;

            if (mLogicQuestion.ShowTotalNumeric)
            {
                mGlobalMax.MaximumSize = new System.Drawing.Size(MaxWidth - 5, 0);
                mGlobalMax.MinimumSize = mGlobalMax.MaximumSize;
                mGlobalMax.Top = currTop;
                currTop += (mGlobalMax.Height + FontLib.PCAnswerFonts.ScaleByFont(2));

                currBottom = mGlobalMax.Bottom + FontLib.PCAnswerFonts.ScaleByFont(2);
            }

            if (LogicQuestion.TopicInline)
            {
                // In inline layout the topic column takes TopicPercentage of the width. For
                // example, MaxWidth 400 at 30% gives a topic column of 120, an answer column of
                // 280 and an offset of 120.
                topicColWidth = (int) (MaxWidth*(topicPercentage/100f));
                ansColWidth = MaxWidth - topicColWidth;
                currOffset = MaxWidth - ansColWidth;
            }
            if (mTopicPanels != null)
            {
                //Set label widths before handling the controls.
                for (int i = 0; i < mTopicPanels.Length; i++)
                {
                    // mTopicPanels.Length equals Topics.Count, so i is a topic position, just as
                    // in InitRender.
                    if (InvisibleTopicIndices.Contains(Topics[i].Index))
                        continue;

                    if (mTopicLabels[i] != null)
                    {
                        mTopicLabels[i].MaximumSize = new System.Drawing.Size(topicColWidth - 10, 0);
                        mTopicLabels[i].MinimumSize = mTopicLabels[i].MaximumSize;
                        mTopicLabels[i].AutoSize = true;
                    }
                }

                // Runs after every label width is fixed and before the second loop reads label
                // Bottom and Right.
                ForceParamsRows.HandleViews();

                for (int i = 0; i < mTopicPanels.Length; i++)
                {
                    if (InvisibleTopicIndices.Contains(Topics[i].Index))
                        continue;

                    int panelHeight = 0;
                    // Without a label, the bottom counts as 0 and the right edge as currOffset, so
                    // an inline editor starts just past the topic column.
                    int topicBottom = mTopicLabels[i] != null ? mTopicLabels[i].Bottom : 0;
                    int topicRight = mTopicLabels[i] != null ? mTopicLabels[i].Right : currOffset;

                    if (ExecutionProvider.NotSelectable(Topics[i]))
                    {
                        panelHeight = topicBottom + FontLib.PCAnswerFonts.ScaleByFont(5);
                    }
                    else
                    {
                        Control currControl;
                        if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
                            currControl = mRatingControls[i];
                        else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
                            currControl = mSliders[i];
                        else
                            currControl = mNumBoxes[i];

                        // Only text boxes get a width cap and only sliders get a fixed width; the
                        // star control keeps its own size.
                        if(currControl is SPNumEdit)
                            currControl.MaximumSize = new System.Drawing.Size(ansColWidth, 0);
                        else if(currControl is Pocket.Controls.AnswerSlider)
                            currControl.Width = ansColWidth;

                        if (LogicQuestion.TopicInline)
                        {
                            currControl.Top = 0;
                            if (RTL)
                            {
                                if (mTopicLabels[i] != null)
                                    mTopicLabels[i].Left = MaxWidth - mTopicLabels[i].Width;
                                // RTL inline: the label is pushed to the right edge and the editor
                                // sits 5 pixels to its left. Without a label, the editor sits left
                                // of MaxWidth - currOffset.
                                currControl.Left = (mTopicLabels[i] != null ? mTopicLabels[i].Left : MaxWidth - currOffset) - currControl.Width - 5;
                            }
                            else
                            {
                                currControl.Left = topicRight + 5;
                            }
                        }
                        else
                        {
                            currControl.Top = topicBottom;
                            if (RTL)
                            {
                                // RTL stacked layout: the editor's right edge ends 30 pixels
                                // inside the answer panel.
                                currControl.Left = AnswerPanel.Width - currControl.Width - 5 - 25;
                            }
                        }

                        if (mTopicLabels[i] != null)
                            panelHeight = ControlUtil.GetMaxBottom(mTopicLabels[i].Control, currControl) + FontLib.PCAnswerFonts.ScaleByFont(5);
                        else
                            panelHeight = currControl.Bottom + FontLib.PCAnswerFonts.ScaleByFont(5);
                    }

                    mTopicPanels[i].Top = currTop;
                    mTopicPanels[i].Width = MaxWidth;
                    mTopicPanels[i].Height = panelHeight;

                    // Panels stack with a scaled 2-pixel gap; the bottom total label then follows
                    // at currTop.
                    currTop += mTopicPanels[i].Height + FontLib.PCAnswerFonts.ScaleByFont(2);

                    currBottom = mTopicPanels[i].Bottom + FontLib.PCAnswerFonts.ScaleByFont(2);
                }
            }

            if (mLogicQuestion.ShowTotalNumericBottom)
            {
                mGlobalMaxBottom.MaximumSize = new System.Drawing.Size(MaxWidth - 5, 0);
                mGlobalMaxBottom.MinimumSize = mGlobalMaxBottom.MaximumSize;
                mGlobalMaxBottom.Top = currTop;
                currTop += (mGlobalMaxBottom.Height + FontLib.PCAnswerFonts.ScaleByFont(2));

                currBottom = mGlobalMaxBottom.Bottom + FontLib.PCAnswerFonts.ScaleByFont(2);
            }
            return currBottom;
        }


        /// <summary>
        /// Returns early while mRendered is false; this method clears mRendered itself while
        /// writing values back. The answer is rebuilt from scratch each time: it is reset, then
        /// every topic starts as kMissingDecimal. Zero stars, a null slider value, or text that is
        /// empty or fails to parse all leave a topic missing.
        /// </summary>
        private void answerChanged(object sender, EventArgs e)
        {
            if (mRendered == false)
                return;

            ResetSubjectAnswer();

            CurrSubjectAnswer.InitChoicesDec(Topics.Count, SubjectAnswer.kMissingDecimal, GetTopicsOrder());
            CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;

            // UpdateGlobalMax sums the editors directly rather than the answer, so it can run
            // before the loop below. It also re-lays out the controls.
            if (base.LogicQuestion.ShowTotalNumeric || base.LogicQuestion.ShowTotalNumericBottom)
                UpdateGlobalMax();

            SPNumEditWrapper numEdit;
            decimal answerVal;

            // This flag decides whether the dynamic refresh below runs. It is always true for
            // rating and slider editors. For text boxes it becomes true only when the focused box
            // parses and does not end with "."; typing "1." parses as 1 but does not trigger a
            // refresh.
            bool isSimpleControl = mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar || mLogicQuestion.NumericEditorType == eNumericEditorType.Slider;
            for (int i = 0; i < Topics.Count; i++)
            {
                if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
                {
                    RatingControls.StarRatingControl currRatingControl = mRatingControls[i];
                    if (currRatingControl != null)
                    {
                        if (currRatingControl.SelectedStars > 0)
                            CurrSubjectAnswer.SetChoiceDec(Topics[i].Index, currRatingControl.SelectedStars);
                    }
                }
                else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
                {
                    Pocket.Controls.AnswerSlider slider = mSliders[i];
                    if (slider != null)
                    {
                        float? res = slider.GetSelectedValue();
                        if (res != null)
                            CurrSubjectAnswer.SetChoiceDec(Topics[i].Index, (decimal) (res.Value));
                    }
                }
                else
                {
                    numEdit = mNumBoxes[i];
                    if (numEdit != null && string.IsNullOrEmpty(numEdit.Text) == false && Decimal.TryParse(numEdit.Text, out answerVal))
                    {
                        CurrSubjectAnswer.SetChoiceDec(Topics[i].Index, answerVal);

                        if (numEdit.Focused) //ignore last char of ".0" because it posts a useless answer changed
                        {
                            if (!numEdit.Text.EndsWith("."))
                                isSimpleControl = true;
                        }
                    }
                }
            }

            try
            {
                if (isSimpleControl)
                {
                    mRendered = false;
                    // The sorted array is indexed by topic Index: values go back with
                    // SetChoiceDec(i) and are read with arrVar[Topics[i].Index].
                    var tempArr = CurrSubjectAnswer.GetChoicesDec().GetSortedData(Topics, SubjectAnswer.kMissingDecimal);
                    DVar[] arrVar = new DVar[tempArr.Length];
                    for (int i = 0; i < tempArr.Length; i++)
                        arrVar[i] = tempArr[i] != SubjectAnswer.kMissingDecimal ? DVar.Create(tempArr[i]) : DVar.Create();
                    // Values are written back into the answer and the editors only when the
                    // refresh returns true. mRendered stays false during this, so change events
                    // raised by those writes return early.
                    if (PocketSurvey.OnMultiTopicDynamicContentRefresh(mIdx + 1, arrVar))
                    {
                        for (int i = 0; i < tempArr.Length; i++)
                            CurrSubjectAnswer.SetChoiceDec(i, DVar.IsNullOrEmpty(arrVar[i]) ? SubjectAnswer.kMissingDecimal : arrVar[i].ToDec());

                        for (int i = 0; i < Topics.Count; i++)
                        {
                            int idx = Topics[i].Index;

                            answerVal = arrVar[idx].ToDec();
                            if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
                            {
                                RatingControls.StarRatingControl currRatingControl = mRatingControls[i];
                                if (currRatingControl != null)
                                {
                                    currRatingControl.SelectedStars = (int)(answerVal);
                                }
                            }
                            else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
                            {
                                Pocket.Controls.AnswerSlider slider = mSliders[i];
                                if (slider != null)
                                    slider.setSelectedValue(DVar.IsNullOrEmpty(arrVar[idx]) ? (float?) null : (float) (answerVal));
                            }
                            else
                            {
                                numEdit = mNumBoxes[i];
                                if (numEdit != null)
                                    numEdit.Text = DVar.IsNullOrEmpty(arrVar[idx]) ? string.Empty : answerVal.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // A failing refresh is only reported. The finally block restores mRendered, and
                // OnAnswerUpdated still runs.
                DoEmulatorMessage(string.Format("Failed to run OnMultiTopicDynamicContentRefresh, Exception[{0}]", exc));
            }
            finally
            {
                mRendered = true;
            }
            OnAnswerUpdated();

            ErrorMsg = string.Empty;
        }

        /// <summary>
        /// Focusing any text box marks the question as keyboard-using and shows the keyboard.
        /// </summary>
        private void mNumBox_GotFocus(object sender, EventArgs e)
        {
            mUsesSIP = true;
            SetKeyBoard(true);
        }

        /// <summary>
        /// The message is only set when the answer is invalid; IsAllInRange is called again here
        /// just to learn the error type.
        /// </summary>
        protected override void UpdateErrorMsgNew()
        {
            if (WasAnsweredCorrectly == false)
            {
                UIHelper.eNumericError errType;
                IsAllInRange(out errType);

                ErrorMsg = UIHelper.GetNumericErrorMessage(this, errType);
            }
        }

        /// <summary>
        /// With no visible topics the answer counts as valid, and any exception during the check
        /// counts as invalid.
        /// </summary>
        protected override bool SpecificWasAnsweredCorrectly
        {
            get
            {
                bool retAns = true;
                try
                {
                    if (VisibleTopicCount > 0)
                    {
                        UIHelper.eNumericError errType;
                        retAns = IsAllInRange(out errType);
                    }
                }
                catch
                {
                    retAns = false;
                }

                return retAns;
            }
        }

        /// <summary>
        /// Checks topics in order and stops at the first failure, reporting that topic's error.
        /// Invisible and unselectable topics are skipped. An empty answer is valid only when
        /// AllowNull is set, and the GlobalMax rule below still applies with a sum of 0.
        /// </summary>
        private bool IsAllInRange(out UIHelper.eNumericError outError)
        {
            bool retAns = false;
            decimal sum = 0;
            outError = UIHelper.eNumericError.None;

            if (!CurrSubjectAnswer.IsEmpty())
            {
                bool isAllInRange = true;
                try
                {
                    Choices<decimal> answers = CurrSubjectAnswer.GetChoicesDec();

                    for (int i = 0; isAllInRange && i < Topics.Count; i++)
                    {
                        Topic currTopic = Topics[i];
                        if (InvisibleTopicIndices.IndexOf(currTopic.Index) != -1 || Array.IndexOf(UnselecableTopicIndices, currTopic.Index) != -1)
                            continue;

                        decimal answer = answers.GetProperChoice(currTopic, SubjectAnswer.kMissingDecimal);
                        bool valid = true;
                        bool precValid = true;
                        if (answer == SubjectAnswer.kMissingDecimal)
                        {
                            // A missing value is allowed when AllowNull is set or the topic is
                            // read-only, and it then adds 0 to the sum.
                            if (!AllowNull && !ExecutionProvider.ReadOnly(currTopic))
                            {
                                isAllInRange = false;
                                outError = UIHelper.eNumericError.NotInRange;
                            }
                            else
                                answer = 0;
                        }
                        else if (answer < RangeMin || answer > RangeMax || Logic.Utils.ValidateDecimal(answer, NumericPrecision, NumericScale, out valid, out precValid) == false)
                        {
                            isAllInRange = false;
                            if (valid == false)
                                outError = UIHelper.eNumericError.Precision;
                            else if (precValid == false)
                                outError = UIHelper.eNumericError.Scale;
                            else
                                outError = UIHelper.eNumericError.NotInRange;
                        }

                        if (isAllInRange)
                            sum += answer;
                    }

                    retAns = isAllInRange;
                }
                catch
                {
                    retAns = false;
                }
            }
            else if (AllowNull)
                retAns = true;

            // With MustReachGlobalMax the sum must equal GlobalMax exactly; otherwise it must not
            // exceed it. For example, GlobalMax 100 and answers 40 and 50 give 90:
            // GlobalMaxNotReached in the first case, valid in the second.
            if (retAns && base.LogicQuestion.SupportGlobalMax)
            {
                retAns = false;
                if (base.LogicQuestion.MustReachGlobalMax)
                {
                    if (sum == base.LogicQuestion.GlobalMax)
                        retAns = true;
                    else
                        outError = UIHelper.eNumericError.GlobalMaxNotReached;
                }
                else if (sum <= base.LogicQuestion.GlobalMax)
                    retAns = true;
                else
                    outError = UIHelper.eNumericError.GlobalMaxOver;
            }
            return retAns;
        }

        protected override bool HasHardValidations
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Moves focus to the first text box that already has text and places the caret after that
        /// text. Rating and slider editors are left alone.
        /// </summary>
        public override void Enter()
        {
            base.Enter();
            if (mLogicQuestion.NumericEditorType != eNumericEditorType.RatingBar && mLogicQuestion.NumericEditorType != eNumericEditorType.Slider)
            {
                for (int i = 0; i < Topics.Count; i++)
                {
                    if (mNumBoxes[i] != null)
                    {
                        if (!string.IsNullOrEmpty(mNumBoxes[i].Text))
                        {
                            mNumBoxes[i].Focus();
                            mNumBoxes[i].Select(mNumBoxes[i].Text.Length, mNumBoxes[i].Text.Length);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to UpdateRender, which also re-runs the layout.
        /// </summary>
        private void UpdateGlobalMax()
        {
            UpdateRender();
        }

        /// <summary>
        /// The total is summed from the editors rather than the stored answer: stars count, a null
        /// slider counts as 0, and text boxes give Value. The label reads as the Total text, the
        /// sum, and, when MustReachGlobalMax is set, the Remaining text and GlobalMax minus the
        /// sum.
        /// </summary>
        public override void UpdateRender()
        {
            string gMaxString = string.Empty;

            if (base.LogicQuestion.ShowTotalNumeric || base.LogicQuestion.ShowTotalNumericBottom)
            {
                gMaxString = GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Total);

                decimal sum = 0;
                if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
                {
                    foreach (RatingControls.StarRatingControl o in mRatingControls)
                    {
                        if (o != null)
                            sum += o.SelectedStars;
                    }
                }
                else if (mLogicQuestion.NumericEditorType == eNumericEditorType.Slider)
                {
                    foreach (Pocket.Controls.AnswerSlider o in mSliders)
                    {
                        if (o != null)
                            sum += (decimal) (o.GetSelectedValue() ?? 0);
                    }
                }
                else if (mNumBoxes != null && mNumBoxes.Length > 0)
                {
                    foreach (SPNumEditWrapper o in mNumBoxes)
                    {
                        if (o != null)
                            sum += o.Value;
                    }
                }

                gMaxString += " " + sum.ToString();
                if (base.LogicQuestion.MustReachGlobalMax)
                {
                    // With OnlyIntegerInput the sum is truncated first, so GlobalMax 100 and sum
                    // 37.6 show 63 remaining.
                    gMaxString += "   " + GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Remaining) + " " + (mLogicQuestion.OnlyIntegerInput ? (mLogicQuestion.GlobalMax - (int) sum).ToString() : ((decimal) mLogicQuestion.GlobalMax - sum).ToString());
                }
            }

            if (mGlobalMax != null) mGlobalMax.Text = gMaxString;
            if (mGlobalMaxBottom != null) mGlobalMaxBottom.Text = gMaxString;

            // Reapplies range and input type to each editor on every update; sliders are not
            // touched here.
            for (int i = 0; i < Topics.Count; i++)
            {
                if (mLogicQuestion.NumericEditorType == eNumericEditorType.RatingBar)
                {
                    if (mRatingControls[i] != null)
                    {
                        mRatingControls[i].StarCount = (int) RangeMax;
                    }
                }
                else if (mLogicQuestion.NumericEditorType != eNumericEditorType.Slider)
                {
                    if (mNumBoxes[i] != null)
                    {
                        mNumBoxes[i].Min = Minimum;
                        mNumBoxes[i].Max = Maximum;
                        mNumBoxes[i].InputType = mLogicQuestion.mAllowFloat ? eSPNumEditType.Decimal : eSPNumEditType.NegativeInteger;
                    }
                }
            }

            // Re-lays out because the new total text can wrap and change the label height.
            ReArrangeControls();
        }
    }
}
