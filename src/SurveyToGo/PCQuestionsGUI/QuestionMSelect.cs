/*
 * Shows a multiple-choice question and keeps the subject's answer in step with what is ticked. It
 * has four layouts, picked in the same order by InitRender and ReArrangeControls: an auto-complete
 * text box over a checked list, a grid when there is more than one column, clickable links inside
 * HTML text, or a vertical list of check boxes. Render builds the controls, ticks the stored
 * choices, puts the controls on AnswerPanel, loads other-specify texts and calls DoRelayout. Each
 * click handler keeps the old choice IDs, resets the stored answer, applies the exclusive and
 * check-all rules, rebuilds the choices (in click order if asked) and lays out again.
 * mUpdatingAnswers makes the handlers return early while they change check states themselves.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Text;
using HtmlRenderer;
using HtmlRenderer.Entities;
using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Resources;

namespace SurveyToGo.PCQuestionsGUI
{
    /// <summary>
    /// Validation uses the range limits RangeMin and RangeMax, exclusive answers and the
    /// other-specify texts; each layout keeps its selection state in its own fields.
    /// </summary>
    public sealed class QuestionMSelect : PocketQuestion
    {
        /// <summary>
        /// Carries the answer whose other-specify text box should get focus after relayout; when
        /// null, no box is focused.
        /// </summary>
        private class MSRearrangeArgs : RearrangeArgs
        {
            public Answer FocusOtherSpecForAnswer;
        }

        #region Data Members

        /// <summary>
        /// Grid container, created only when TableRender is true.
        /// </summary>
        private UIHelper.DBTableLayout mTableLayoutPanel;
        private string mAnswerComment = string.Empty;
        /// <summary>
        /// One entry per answer, in the same order as Answers, filled by InitTable and
        /// InitRenderList. It holds the check box or label control, or null for a hidden answer.
        /// Render, answerChanged and SaveOtherSpecAnswers use the same index for this list and for
        /// Answers. It stays empty in the auto-complete and text-highlighting layouts.
        /// </summary>
        private List<Control> mChoices;
        /// <summary>
        /// Holds the check box controls of exclusive answers in the list and grid layouts, and the
        /// AutoCompleListItem objects in auto-complete. The handlers test a clicked item against it
        /// with Contains.
        /// </summary>
        private List<Control> mExclusiveChoices;
        /// <summary>
        /// Keyed by answer ID; InitRender creates a text box for every other-specify answer, hidden
        /// ones included, unless auto-complete is on.
        /// </summary>
        private Dictionary<int, IBeforeAfterTextBox> mOtherSpecInputControls;
        /// <summary>
        /// Keyed by answer ID and rebuilt on each RenderTextHightlighting, so its Selected flags
        /// start each relayout from the stored choices.
        /// </summary>
        private Dictionary<int, TextHightlight> mTextHightlights;
        private List<TextHightlight> mExclusiveChoicesTextHightlights;
        /// <summary>
        /// When it ticks, it turns itself off and gives focus to the auto-complete text box.
        /// </summary>
        private Timer mTimer;
        private UIHelper.ColoredCheckedListBox mList;
        private AutoCompleteTextBox mTextBoxAutoComplete;
        private Button mClearAll;
        private AutoCompleListItem[] mItems;
        private LinkLabel mClickLabel;

        /// <summary>
        /// True while a handler changes check states itself, so the nested ItemCheck or Click calls
        /// do nothing.
        /// </summary>
        private bool mUpdatingAnswers;
        private HtmlLabel mTextHightlightingLabel;

        /// <summary>
        /// Copy of the other-specify texts, taken when an auto-complete other-specify item is
        /// checked; ReplaceOtherSpec writes the edited text into it and then clears it.
        /// </summary>
        private MultiOtherSpecifyDataChoices mOriginalSpecs;

        #endregion

        #region Protected Methods

        public QuestionMSelect(Question inBaseQues)
            : base(inBaseQues)
        {
        }

        #endregion
        #region Protected Methods (Detach)

        /// <summary>
        /// Releases the controls this question built so the instance can be dropped.
        /// </summary>
        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            if (mOtherSpecInputControls != null)
            {
                foreach (IBeforeAfterTextBox c in mOtherSpecInputControls.Values)
                {
                    // Only text boxes with no parent are disposed here; a text box inside a panel
                    // is left to its container.
                    var ctrl = (Control)c;
                    if (ctrl.Parent == null)
                    {
                        ctrl.Dispose();
                    }
                }
                mOtherSpecInputControls.Clear();
                mOtherSpecInputControls = null;
            }

            if (mTimer != null)
            {
                // The Tick handler is removed before Dispose so the timer no longer points back
                // into this instance.
                mTimer.Tick -= mTimer_Tick;
                mTimer.Dispose();
            }

            mOriginalSpecs = null;
            mChoices = null;
            mTableLayoutPanel = null;
            mExclusiveChoices = null;
            mClickLabel = null;
            mList = null;
            mTextBoxAutoComplete = null;
            mClearAll = null;
            mItems = null;
            mTextHightlightingLabel = null;
            mTextHightlights = null;
            mExclusiveChoicesTextHightlights = null;
        }

        #endregion
        #region Protected Methods (Relayout)

        /// <summary>
        /// Any argument that is not an MSRearrangeArgs becomes an empty one, so its focus target is
        /// null and no other-specify box gets focus.
        /// </summary>
        protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
        {
            MSRearrangeArgs args = null;

            if (inArgs is MSRearrangeArgs)
            {
                args = inArgs as MSRearrangeArgs;
            }
            else
            {
                args = new MSRearrangeArgs();
            }
            return ReArrangeControls(args.FocusOtherSpecForAnswer);
        }

        /// <summary>
        /// The same test makes InitRender build the grid and makes ReArrangeControls lay it out;
        /// for example, two columns give the grid.
        /// </summary>
        private bool TableRender
        {
            get { return NumOfColumns > 1; }
        }

        /// <summary>
        /// Rebuilds the HTML on every relayout so the highlights follow the current choices. A
        /// MaximumSize height of 0 leaves the height free while the width is capped at MaxWidth.
        /// Returns the label's bottom edge.
        /// </summary>
        private int RearrangeTextHighlighting()
        {
            RenderTextHightlighting();
            mTextHightlightingLabel.MaximumSize = new Size(MaxWidth, 0);

            return mTextHightlightingLabel.Bottom;
        }

        /// <summary>
        /// Returns the lowest Y used by the answer controls. The branch order must match
        /// InitRender, because each branch uses fields that only its own Init method creates, such
        /// as mTableLayoutPanel or mList.
        /// </summary>
        private int ReArrangeControls(Answer inFocusedOtherSpecForAnswer)
        {
            int startY = -1;
            // AutoScrollPosition.Y is zero or negative once the panel is scrolled, so this is the
            // panel's top in client coordinates; only the auto-complete layout uses it.
            int newStartY = AnswerPanel.AutoScrollPosition.Y;

            if (mLogicQuestion.AutoComplete)
            {
                startY = ReArrangeAutoComplete(newStartY);
            }
            else if (TableRender)
            {
                startY = RearrangeTable(inFocusedOtherSpecForAnswer);
            }
            else if (LogicQuestion.RenderAsTextHighlighting)
            {
                startY = RearrangeTextHighlighting();
            }
            else
            {
                startY = RearrangeList(inFocusedOtherSpecForAnswer);
            }

            // Auto-complete always asks for the on-screen keyboard; the other layouts ask for it
            // only when an other-specify box is about to get focus.
            if (mLogicQuestion.AutoComplete == true)
            {
                mUsesSIP = true;
            }
            else
            {
                SetKeyBoard(inFocusedOtherSpecForAnswer != null);
            }
            return startY;
        }

        /// <summary>
        /// First fixes the width of every visible control so ForceParamsRows.HandleViews sees the
        /// final widths. Then it stacks the controls from top to bottom, placing each checked
        /// answer's other-specify box right under it. Returns the bottom of the last visible item
        /// or of the comment link.
        /// </summary>
        private int RearrangeList(Answer inFocusedOtherSpecForAnswer)
        {
            int startY = -1;
            int currY;
            IBeforeAfterTextBox input;

            Point p = AnswerPanel.AutoScrollPosition;
            // Starts 3 px below the scrolled top.
            currY = p.Y + 3;

            for (int i = 0; i < mChoices.Count; i++)
            {
                if (!InvisibleAnswerIndices.Contains(Answers[i].Index))
                {
                    Control ctrl = mChoices[i];

                    if (ctrl != null)
                    {
                        ctrl.MaximumSize = new Size(MaxWidth, 0);
                        ctrl.MinimumSize = new Size(MaxWidth, 0);
                    }
                }
            }

            ForceParamsRows.HandleViews();

            int extraMargin = EffectiveAnswerSpace;
            for (int i = 0; i < mChoices.Count; i++)
            {
                Control ctrl = mChoices[i];

                if (ctrl != null)
                {
                    ICheckBox checkBox = ctrl as ICheckBox;

                    Answer answer = Answers[i];
                    bool visible = !InvisibleAnswerIndices.Contains(answer.Index);

                    // A hidden control still gets a Top but does not move currY, so it takes no
                    // space. For example, at currY 3 a visible box 20 px high with an extra margin
                    // of 4 moves currY to 32.
                    ctrl.Top = currY;
                    ctrl.MaximumSize = new Size(MaxWidth, 0);
                    ctrl.MinimumSize = new Size(MaxWidth, 0);

                    if (visible)
                    {
                        currY += ctrl.Height + 5 + extraMargin;
                        startY = ctrl.Bottom;
                    }

                    // The text box is shown under its check box only while the box is ticked; when
                    // the box is unticked it stays hidden and takes no space.
                    if (answer.IsOtherSpecify && checkBox != null)
                    {
                        input = mOtherSpecInputControls[answer.ID];
                        if (checkBox.Checked)
                        {
                            input.Top = currY;
                            input.Width = MaxWidth;
                            input.Visible = true;
                            UIHelper.WrapBeforeAfterUpdateText(input, this, answer);
                            currY += input.Height + 5;

                            startY = input.Bottom;
                        }
                        else
                        {
                            input.Visible = false;
                        }
                    }
                }
            }

            // The "add comment" link goes below the last item and becomes the returned bottom.
            if (LogicQuestion.ShowAddComment == true)
            {
                mClickLabel.Top = currY;
                startY = mClickLabel.Bottom;
            }

            // input is reset so mUsesSIP is true only when an other-specify box was found for the
            // focus target and actually took focus.
            input = null;
            if (inFocusedOtherSpecForAnswer != null)
            {
                if (mOtherSpecInputControls.TryGetValue(inFocusedOtherSpecForAnswer.ID, out input))
                {
                    input.Focus();
                    input.SelectAll();
                }
            }
            mUsesSIP = input != null ? input.Focused : false;
            return startY;
        }

        /// <summary>
        /// Gives every grid cell the same width, GetOptimalColumnWidth, minus that cell's left
        /// margin. For example, 150 with a left margin of 20 gives 130. It also shows or hides each
        /// other-specify box to match its check box. Returns the bottom of the grid or of the
        /// comment link below it.
        /// </summary>
        private int RearrangeTable(Answer inFocusedOtherSpecForAnswer)
        {
            mTableLayoutPanel.MinimumSize = mTableLayoutPanel.MaximumSize = new Size(MaxWidth, 0);
            // Layout is paused while the cells are resized and resumed once at the end.
            mTableLayoutPanel.SuspendLayout();
            int colWidth = this.mTableLayoutPanel.GetOptimalColumnWidth();

            foreach (Control ctrl in this.mTableLayoutPanel.Controls)
            {
                ctrl.MinimumSize = ctrl.MaximumSize = new Size(colWidth - ctrl.Margin.Left, 0);

                Answer answer = ctrl.Tag as Answer;
                if (answer != null && answer.IsOtherSpecify == true)
                {
                    FlowLayoutPanel flowPanel = ctrl as FlowLayoutPanel;
                    if (flowPanel != null)
                    {
                        // Turning AutoSize off and on again makes the flow panel measure itself
                        // again after its text box is shown or hidden.
                        flowPanel.AutoSize = false;
                        flowPanel.AutoSize = true;

                        foreach (object obj in flowPanel.Controls)
                        {
                            ICheckBox checkbox = obj as ICheckBox;
                            if (checkbox != null)
                            {
                                checkbox.MaximumSize = new Size(colWidth, 0);

                                IBeforeAfterTextBox txtBox = mOtherSpecInputControls[answer.ID];
                                txtBox.Visible = checkbox.Checked;
                                if (checkbox.Checked)
                                {
                                    txtBox.Width = colWidth - ctrl.Margin.Left;
                                    UIHelper.WrapBeforeAfterUpdateText(txtBox, this, answer);
                                }
                                else
                                {
                                    // An unticked check box without HTML support is made at least
                                    // as large as its flow panel.
                                    if (!checkbox.SupportsHtml)
                                    {
                                        checkbox.MinimumSize = flowPanel.Size;
                                    }
                                }
                            }
                        }
                    }
                }

                // Gives focus to the other-specify box of the requested answer, if it has one, and
                // selects its text.
                IBeforeAfterTextBox input = null;
                if (inFocusedOtherSpecForAnswer != null)
                {
                    if (mOtherSpecInputControls.TryGetValue(inFocusedOtherSpecForAnswer.ID, out input))
                    {
                        input.Focus();
                        input.SelectAll();
                    }
                }
            }

            ForceParamsRows.HandleViews();

            // ResumeLayout(true) runs the pending layout so that the grid's Bottom is current
            // before it is used.
            mTableLayoutPanel.ResumeLayout(true);
            if (LogicQuestion.ShowAddComment == true)
            {
                mClickLabel.Top = mTableLayoutPanel.Bottom;
                return mClickLabel.Bottom;
            }
            return mTableLayoutPanel.Bottom;
        }

        /// <summary>
        /// Splits the requested height into a top row, with the text box and the Clear All button,
        /// and the checked list below it. For example, a requested size of 300, a comment link of
        /// 15 and a text box of 20 give 280 remaining and a list height of 280 - 20 - 1 = 259.
        /// </summary>
        private int ReArrangeAutoComplete(int inCurrY)
        {
            int currY = inCurrY;
            int remainingHeight = QuestionAnswerRequestedSize - 5;

            if (LogicQuestion.ShowAddComment == true)
            {
                remainingHeight -= mClickLabel.Height;
            }

            //"Clear All" button
            mClearAll.Top = currY;
            // The button sits against the right edge and the text box stretches to 6 px short of
            // the button's left edge.
            mClearAll.Left = MaxWidth - mClearAll.Width;

            mTextBoxAutoComplete.Top = currY;
            mTextBoxAutoComplete.Width = mClearAll.Left - 6;

            mList.Top = mTextBoxAutoComplete.Bottom + 1;
            mList.Width = MaxWidth;
            mList.Height = remainingHeight - mTextBoxAutoComplete.Height - 1;

            currY = mList.Bottom;

            if (LogicQuestion.ShowAddComment == true)
            {
                mClickLabel.Top = currY;
                currY = mClickLabel.Bottom;
            }

            return currY;
        }

        #endregion


        #region Protected Methods Render Init

        /// <summary>
        /// Rounds VisibleAnswerCount / NumOfColumns up. For example, 7 answers in 3 columns give 3
        /// rows, 6 give 2, and 0 give 0.
        /// </summary>
        private int VisibleRowCount
        {
            get
            {
                if (VisibleAnswerCount % NumOfColumns > 0)
                {
                    return VisibleAnswerCount / NumOfColumns + 1;
                }
                else
                {
                    return VisibleAnswerCount / NumOfColumns;
                }
            }
        }

        /// <summary>
        /// Builds the grid for the multi-column layout. It creates a check box, or a label for
        /// answers that cannot be selected, for each visible answer and places it cell by cell. It
        /// also records every answer in mChoices, with null for hidden ones.
        /// </summary>
        private void InitTable()
        {
            mTableLayoutPanel = new UIHelper.DBTableLayout();
            mTableLayoutPanel.AutoSize = true;
            mTableLayoutPanel.Location = new Point(5, 3);
            mTableLayoutPanel.Size = new Size(MaxWidth - 5, QuestionAnswerRequestedSize - 3);
            mTableLayoutPanel.MaximumSize = new Size(MaxWidth, 0);

            if (mLogicQuestion.ShowTableBorders == true)
            {
                mTableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            }
            else
            {
                mTableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            }

            mTableLayoutPanel.ColumnCount = NumOfColumns;
            mTableLayoutPanel.RowCount = VisibleRowCount;

            // The percentages are divided as integers before they become float, so 3 rows give 33
            // each; Math.Max keeps a grid with no visible answers from dividing by zero.
            float rowH = 100 / Math.Max(1, VisibleRowCount);
            float colW = 100 / NumOfColumns;

            for (int i = 0; i < NumOfColumns; i++)
            {
                mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, colW));
            }
            for (int i = 0; i < VisibleRowCount; i++)
            {
                mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, rowH));
            }

            // Scale controls to a best fit width
            Size prefSize = new Size(mTableLayoutPanel.GetOptimalColumnWidth(), 0);
            int checkboxSpace = 0;

            List<int> invisibleAnswerIndices = InvisibleAnswerIndices;
            // visAnsID counts only visible answers, so hidden answers leave no empty cells.
            int currRow = -1, currCol = -1, visAnsID = 0;
            int extraMarginH = EffectiveAnswerRowSpace;
            for (int i = 0; i < this.Answers.Count; i++)
            {
                int glyphSpace = 0;
                Answer answer = Answers[i];
                bool visible = invisibleAnswerIndices.IndexOf(answer.Index) == -1;
                Control ctrl = null;
                ICheckBox checkBox = null;
                ILabel label = null;
                if (visible == true)
                {
                    if (ExecutionProvider.NotSelectable(answer))
                    {
                        label = UIHelper.CreateControl<ILabel>(this, answer, null, prefSize, this.HtmlImageLoad, ForceParamsRows);
                        ctrl = label.Control;
                        label.Tag = answer;

                        // A label that is not a header gets an extra left margin the width of a
                        // check glyph, unless advanced rendering is on.
                        if (!LogicQuestion.EffectiveUseAdvancedRenderingMode && !answer.IsHeader)
                        {
                            glyphSpace += UIHelper.GetGlyphSize(ctrl, true).Width;
                        }
                    }
                    else
                    {
                        checkBox = UIHelper.CreateControl<ICheckBox>(this, answer, null, prefSize, this.HtmlImageLoad, ForceParamsRows);

                        if (answer.IsExclusive == true)
                        {
                            mExclusiveChoices.Add(checkBox.Control);
                        }

                        checkBox.Click += answerChanged;
                        checkBox.Visible = visible;
                        checkBox.Tag = answer;

                        // An other-specify answer puts its check box and text box in a top-down
                        // flow panel, and that panel fills the cell; mChoices still gets the check
                        // box, and GetAnswerCheckBox finds the check box inside the panel.
                        if (answer.IsOtherSpecify == true)
                        {
                            FlowLayoutPanel otherSpecPanel;

                            otherSpecPanel = Collector.Create(new FlowLayoutPanel());
                            otherSpecPanel.AutoSize = true;
                            otherSpecPanel.MaximumSize = prefSize;
                            otherSpecPanel.Tag = answer;
                            otherSpecPanel.Controls.Add(checkBox.Control);
                            otherSpecPanel.FlowDirection = FlowDirection.TopDown;

                            checkBox.Margin = new Padding(0);

                            Control otherAnswer = mOtherSpecInputControls[answer.ID].Ctrl;
                            otherSpecPanel.Controls.Add(otherAnswer);

                            ctrl = otherSpecPanel;
                        }
                        else
                        {
                            ctrl = checkBox.Control;
                        }
                    }

                    // RenderFirstItemTop fills the grid down each column: with 3 rows, visible
                    // answer 4 goes to column 1, row 1. Otherwise it fills across each row: with 2
                    // columns, answer 4 goes to column 0, row 2.
                    if (mLogicQuestion.RenderFirstItemTop == true)
                    {
                        currCol = visAnsID / mTableLayoutPanel.RowCount;
                        currRow = visAnsID % mTableLayoutPanel.RowCount;
                    }
                    else
                    {
                        currCol = visAnsID % mTableLayoutPanel.ColumnCount;
                        currRow = visAnsID / mTableLayoutPanel.ColumnCount;
                    }

                    // Row spacing is added to both the top and bottom margins; checkboxSpace stays
                    // 0 here.
                    ctrl.Margin = new Padding(ctrl.Margin.Left + glyphSpace, extraMarginH + ctrl.Margin.Top + checkboxSpace, ctrl.Margin.Right, extraMarginH + ctrl.Margin.Bottom);
                    mTableLayoutPanel.SuspendLayout();
                    mTableLayoutPanel.Controls.Add(ctrl, currCol, currRow);
                    mTableLayoutPanel.ResumeLayout(false);

                    visAnsID++;
                }

                // Every answer adds exactly one entry to mChoices, null when it is hidden, so the
                // list stays aligned with Answers.
                if (checkBox != null)
                {
                    mChoices.Add(checkBox.Control);
                }
                else if (label != null)
                {
                    mChoices.Add(label.Control);
                }
                else
                {
                    mChoices.Add(null);
                }
            }
        }

        /// <summary>
        /// base.Render runs first. The other-specify text boxes are created before the layout is
        /// built because InitTable puts them into the flow panels. The layout is then picked in the
        /// same order that ReArrangeControls uses.
        /// </summary>
        private void InitRender()
        {
            base.Render();

            mOtherSpecInputControls = new Dictionary<int, IBeforeAfterTextBox>();

            #region PointCLickCompletSDK

            if (LogicQuestion.ShowAddComment == true)
            {
                mClickLabel = new LinkLabel();
                mClickLabel.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAddComment);

                mClickLabel.TextAlign = RTL ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
                mClickLabel.Click += mClickLabel_Click;
                mClickLabel.Font = PCAnswerFonts.Tahoma7BoldUnderLine;
                mClickLabel.Left = 7;
                mClickLabel.Tag = 0;

                mClickLabel.AutoSize = true;
            }

            #endregion
            if (mLogicQuestion.AutoComplete == false)
            {
                foreach (Answer ans in mLogicQuestion.Answers)
                {
                    if (ans.IsOtherSpecify == true)
                    {
                        // Every other-specify answer gets a text box here, hidden ones included;
                        // RenderList adds them all to AnswerPanel.
                        mOtherSpecInputControls[ans.ID] = UIHelper.CreateOtherSpecTextBox(this, ans, mOtherAnswer_TextChanged);
                    }
                }
            }

            mChoices = new List<Control>(Answers.Count);
            mExclusiveChoices = new List<Control>(Answers.Count);

            if (mLogicQuestion.AutoComplete == true)
            {
                InitRenderAutoComplete();
            }
            else if (TableRender == true)
            {
                InitTable();
            }
            else if (mLogicQuestion.RenderAsTextHighlighting == true)
            {
                InitRenderTextHightlighting();
            }
            else
            {
                InitRenderList();
            }
        }

        /// <summary>
        /// Builds the auto-complete layout: a search text box, a Clear All button and a checked
        /// list that SetItemsAndListBox links to the box. Only visible answers become items, and
        /// items whose IDs are already chosen start ticked. The ItemCheck handler is attached after
        /// the items are loaded.
        /// </summary>
        private void InitRenderAutoComplete()
        {
            List<int> invisibleAnswerIndices = InvisibleAnswerIndices;

            mTextBoxAutoComplete = Collector.Create(new AutoCompleteTextBox(GenInfo.TouchEnabledTextBox)); 
            
            mClearAll = Collector.Create(new Button());
            mClearAll.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.ClearAnswersButton);
            mClearAll.AutoSize = true;
            mClearAll.Click += mClearAll_Click;

            mTextBoxAutoComplete.SearchModeStartsWith = mLogicQuestion.AutoCompleteModeStartsWith;
            if (mLogicQuestion.AutoCompleteNotFullList == true)
            {
                mTextBoxAutoComplete.PartialList = true;
                mTextBoxAutoComplete.FilterAfter = mLogicQuestion.AutoCompleteLongFilterAnswersAfter;
                mTextBoxAutoComplete.PartialListText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAutoCompleteLong);
            }

            mClearAll.Visible = true;
            mClearAll.Location = new Point(MaxWidth - mClearAll.Width, 3);

            mTextBoxAutoComplete.Visible = true;
            mTextBoxAutoComplete.Location = new Point(5, 3);
            mTextBoxAutoComplete.Font = AnswerFont;
            mTextBoxAutoComplete.GotFocus += mTextBox_GotFocus;
            if (RTL)
            {
                mTextBoxAutoComplete.TextAlign = HorizontalAlignment.Right;
                mTextBoxAutoComplete.Multiline = true;
            }
            // The text box is 1.1 times the font's line height, cut down to a whole number, and
            // the button matches it; a line height of 14 gives 15.
            mTextBoxAutoComplete.Height = (int)(AnswerFont.GetHeight() * 1.1);
            mClearAll.Height = mTextBoxAutoComplete.Height;

            mList = Collector.Create<UIHelper.ColoredCheckedListBox>(new UIHelper.ColoredCheckedListBox());
            mList.Font = AnswerFont;

            mTimer = new Timer();
            // Ticks after 50 ms and then turns itself off in mTimer_Tick, so it gives focus only
            // once each time it is started.
            mTimer.Interval = 50;
            mTimer.Tick += mTimer_Tick;

            mList.Location = new Point(5, mTextBoxAutoComplete.Bottom + 1);
            // This starting height is replaced by ReArrangeAutoComplete.
            mList.Height = 110;

            List<AutoCompleListItem> items = new List<AutoCompleListItem>();
            List<AutoCompleListItem> currItems = new List<AutoCompleListItem>();

            Choices<int> currAnswersIDs = GetSafeChoicesIDs();

            foreach (Answer answer in Answers)
            {
                if (invisibleAnswerIndices.IndexOf(answer.Index) == -1)
                {
                    AutoCompleListItem item = new AutoCompleListItem(GetIText(answer), answer.ID);
                    item.Tag = answer;

                    items.Add(item);
                    if (answer.IsExclusive == true)
                    {
                        mExclusiveChoices.Add(item);
                    }

                    if (currAnswersIDs.ExistsChoice(answer.ID))
                    {
                        currItems.Add(item);
                    }
                }
            }

            mItems = items.ToArray();
            mTextBoxAutoComplete.SetItemsAndListBox(mItems, mList, false, currItems);
            mList.HorizontalScrollbar = !mLogicQuestion.DoNotShowHScrollInList;
            mList.CheckOnClick = true;
            mList.ItemCheck += mAutoComplete_onItemCheck;
        }

        /// <summary>
        /// After the user confirms, unticks every item and then clears the stored answer in one
        /// step.
        /// </summary>
        private void mClearAll_Click(object sender, EventArgs e)
        {
            var msg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.SureYouWantToClear);
            var caption = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.ClearAnswersButton);

            if (MessageBox.Show(msg, caption, MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // With mRendered false the ItemCheck handler returns at once for each untick, so
                // the answer is not rebuilt once per item.
                mRendered = false;

                // Goes backwards because CheckedIndices gets shorter as each item is unticked.
                for (int i = mList.CheckedIndices.Count - 1; i >= 0; i--)
                {
                    mList.SetItemCheckState(mList.CheckedIndices[i], CheckState.Unchecked);
                }

                ResetSubjectAnswer();

                mRendered = true;
            }
        }

        /// <summary>
        /// Creates a check box, or a label for answers that cannot be selected, for each visible
        /// answer, MaxWidth wide at x = 5. Hidden answers get null in mChoices. RenderList adds
        /// these controls to the panel later.
        /// </summary>
        private void InitRenderList()
        {
            bool visible;
            List<int> invisibleAnswerIndices = InvisibleAnswerIndices;

            Answer answer;
            for (int i = 0; i < this.Answers.Count; i++)
            {
                answer = Answers[i];
                visible = invisibleAnswerIndices.IndexOf(answer.Index) == -1;
                Control ctrl = null;

                if (visible == true)
                {
                    if (ExecutionProvider.NotSelectable(answer))
                    {
                        ILabel label = null;
                        label = UIHelper.CreateControl<ILabel>(this, answer, null, new Size(MaxWidth, 0), this.HtmlImageLoad, ForceParamsRows);
                        ctrl = label.Control;

                        label.Left = 5;
                        label.Tag = answer;

                        // The label is moved right by a check glyph's width unless it is a header
                        // or advanced rendering is on.
                        if (!LogicQuestion.EffectiveUseAdvancedRenderingMode && !answer.IsHeader)
                        {
                            label.Left += UIHelper.GetGlyphSize(ctrl, true).Width;
                        }
                    }
                    else
                    {
                        IControl checkBox = UIHelper.CreateControl<ICheckBox>(this, answer, null, new Size(MaxWidth, 0), this.HtmlImageLoad, ForceParamsRows);
                        ctrl = checkBox.Control;

                        if (answer.IsExclusive == true)
                            mExclusiveChoices.Add(ctrl);

                        checkBox.Click += answerChanged;
                        checkBox.Visible = visible;
                        checkBox.Left = 5;
                        checkBox.Tag = answer;
                    }
                }

                mChoices.Add(ctrl);
            }
        }

        /// <summary>
        /// Creates the one HTML label that holds the whole text and adds it to the panel at once;
        /// its content is written by RenderTextHightlighting on each relayout.
        /// </summary>
        private void InitRenderTextHightlighting()
        {
            mTextHightlightingLabel = new HtmlLabel();
            mTextHightlightingLabel.LinkClicked += label_LinkClicked;

            if (mQuestionLabel != null)
            {
                mTextHightlightingLabel.Font = mQuestionLabel.Font;
            }

            AnswerPanel.Controls.Add(mTextHightlightingLabel);
        }

        /// <summary>
        /// Starts from TextHighlightingFinalPostText and, for each answer in order, finds its text
        /// from currPos onward and wraps that one occurrence in a link whose href is the answer ID.
        /// Because the search only moves forward, an answer whose text comes before an earlier
        /// answer's link gets no link and no entry in mTextHightlights.
        /// </summary>
        private void RenderTextHightlighting()
        {
            var txtToRender = new StringBuilder(TextHighlightingFinalPostText);

            mTextHightlights = new Dictionary<int, TextHightlight>();
            mExclusiveChoicesTextHightlights = new List<TextHightlight>();

            bool visible;
            List<int> invisibleAnswerIndices = InvisibleAnswerIndices;

            Answer answer;
            int currPos = 0;

            Choices<int> currAnswersIDs = GetSafeChoicesIDs();

            for (int i = 0; i < this.Answers.Count; i++)
            {
                answer = Answers[i];
                string currText = GetIText(answer);

                // Ordinal, case-sensitive search that starts at currPos.
                int p = txtToRender.ToString().IndexOf(currText, currPos, StringComparison.Ordinal);
                if (p > -1)
                {
                    if (ExecutionProvider.NotSelectable(answer))
                    {
                        // Text of an answer that cannot be selected is passed over unchanged, but
                        // the search still moves past it.
                        currPos = p + currText.Length;
                        continue;
                    }
                    
                    bool isCurrAns = currAnswersIDs.ExistsChoice(answer.ID);

                    visible = invisibleAnswerIndices.IndexOf(answer.Index) == -1;
                    var underlineStyle = LogicQuestion.TextHighlightingUnderlineVisible && visible
                                             ? "text-decoration:underline;"
                                             : "text-decoration:none;";

                    // A chosen answer is shaded blue. An unchosen hidden answer is shaded grey
                    // when TextHighlightingHighlightHidden is set, and any other answer gets no
                    // shading.
                    var highlightStyle = isCurrAns
                                             ? "background-color: #AAAAFF"
                                             : LogicQuestion.TextHighlightingHighlightHidden && !visible
                                                   ? "background-color:#CCCCCC;"
                                                   : string.Empty;

                    string linkText = string.Format("<a href=\"{1}\" style=\"color:black; {2} {3} \">{0}</a> ", currText,
                                                    answer.ID, underlineStyle, highlightStyle);

                    // The link replaces the text at p, so the next search starts after the whole
                    // link. For example, "red" found at 10 with a 60-character link moves currPos
                    // to 70.
                    currPos = p + linkText.Length;
                    // The range limits Replace to this one occurrence, p to p + currText.Length.
                    txtToRender = txtToRender.Replace(currText, linkText, p, currText.Length);

                    mTextHightlights[answer.ID] = new TextHightlight(answer, isCurrAns, visible);
                    if (answer.IsExclusive == true)
                        mExclusiveChoicesTextHightlights.Add(mTextHightlights[answer.ID]);
                }
            }

            mTextHightlightingLabel.Text = txtToRender.ToString();
        }

        /// <summary>
        /// The href holds an answer ID. Only visible answers toggle; the click is marked handled
        /// even when the answer is hidden.
        /// </summary>
        private void label_LinkClicked(object sender, HtmlLinkClickedEventArgs e)
        {
            if (!String.IsNullOrEmpty(e.Link))
            {
                int answerId;
                if (Int32.TryParse(e.Link, out answerId))
                {
                    TextHightlight answer = mTextHightlights[answerId];
                    if (answer.IsVisible)
                    {
                        answer.Selected = !answer.Selected;
                        answerChangedTextHightlighting(answer, answer.Selected);
                    }
                    e.Handled = true;
                }
            }
        }

        #endregion


        #region Public Methods


        /// <summary>
        /// Ticks the stored choices in the list and grid layouts, adds the controls for the chosen
        /// layout to AnswerPanel, adds the comment link and fills the other-specify boxes from the
        /// stored texts. DoRelayout then positions everything.
        /// </summary>
        public override void Render()
        {
            InitRender();

            if (mLogicQuestion.AutoComplete == false && !LogicQuestion.RenderAsTextHighlighting)
            {
                // mChoices has the same index as Answers here; labels and hidden answers have no
                // check box and are skipped.
                Choices<int> choices = GetSafeChoicesIDs();
                for (int i = 0; i < Answers.Count; i++)
                {
                    int ansID = Answers[i].ID;
                    if (mChoices[i] != null)
                    {
                        ICheckBox checkBox = GetAnswerCheckBox(mChoices[i]);
                        if (checkBox != null)
                        {
                            checkBox.Checked = choices.ExistsChoice(ansID);
                        }
                    }
                }
            }

            if (mLogicQuestion.AutoComplete == true)
            {
                RenderAutoComplete();
            }
            else if (!LogicQuestion.RenderAsTextHighlighting)
            {
                if (TableRender == true)
                {
                    RenderTable();
                }
                else
                {
                    RenderList();
                }
            }

            // Keeps the current comment so the comment link can open the editor with it.
            mAnswerComment = CurrSubjectAnswer.AnswerComment;

            if (LogicQuestion.ShowAddComment == true)
            {
                AnswerPanel.Controls.Add(mClickLabel);
            }

            if (mLogicQuestion.AutoComplete == false)
            {
                // Auto-complete has no other-specify text boxes, so the stored texts are only
                // loaded into boxes in the other layouts.
                var specs = CurrSubjectAnswer.GetOtherSpecAnswersChoices(mLogicQuestion);
                foreach (var specKVP in specs)
                {
                    IBeforeAfterTextBox tb;
                    if (mOtherSpecInputControls.TryGetValue(specKVP.Key, out tb) && tb != null)
                    {
                        tb.Text = specKVP.Value;
                    }
                }
            }

            DoRelayout(null);
        }

        private void RenderAutoComplete()
        {
            AnswerPanel.Controls.Add(mTextBoxAutoComplete);
            AnswerPanel.Controls.Add(mClearAll);
            AnswerPanel.Controls.Add(mList);
        }

        /// <summary>
        /// Each other-specify text box is added right after its answer's control, even for hidden
        /// answers; RearrangeList later shows only the boxes whose check box is ticked.
        /// </summary>
        private void RenderList()
        {
            for (int i = 0; i < Answers.Count; i++)
            {
                Answer ans = Answers[i];

                if (mChoices[i] != null)
                {
                    AnswerPanel.Controls.Add(mChoices[i]);
                }
                if (ans.IsOtherSpecify == true)
                {
                    AnswerPanel.Controls.Add(mOtherSpecInputControls[ans.ID].Ctrl);
                }
            }
        }

        private void RenderTable()
        {
            AnswerPanel.Controls.Add(mTableLayoutPanel);
        }

        /// <summary>
        /// Returns the control itself if it is a check box, otherwise the first check box inside a
        /// flow panel, otherwise null, which covers labels, null entries and other controls.
        /// </summary>
        private ICheckBox GetAnswerCheckBox(Control inCtrl)
        {
            ICheckBox ans = inCtrl as ICheckBox;

            if (ans == null)
            {
                FlowLayoutPanel fl = inCtrl as FlowLayoutPanel;
                if (fl != null)
                {
                    foreach (object c in fl.Controls)
                    {
                        ans = c as ICheckBox;
                        if (ans != null)
                            break;
                    }
                }
            }
            return ans;
        }

        /// <summary>
        /// Holds the state of one link in the text-highlighting layout. Clicks and the exclusive
        /// and check-all rules change Selected, and a new set of these objects is built on each
        /// relayout.
        /// </summary>
        private class TextHightlight
        {
            public TextHightlight(Answer inAnswer, bool inSelected, bool inIsVisible)
            {
                Answer = inAnswer;
                Selected = inSelected;
                IsVisible = inIsVisible;
            }
            public Answer Answer;
            public bool Selected;
            public bool IsVisible;
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// ItemCheck fires before the state changes, so the clicked item's new state is e.NewValue
        /// while GetItemChecked(e.Index) still returns the old one; that is why the loops below
        /// skip e.Index.
        /// </summary>
        private void mAutoComplete_onItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (mRendered && !mTextBoxAutoComplete.UpdatingItems && !mUpdatingAnswers)
            {
                // The placeholder row of a partial list can never be ticked.
                if (mTextBoxAutoComplete.PartialList && mTextBoxAutoComplete.PartialListItemIndex == e.Index)
                {
                    e.NewValue = CheckState.Unchecked;
                    return;
                }

                AnswerPanel.SuspendLayout();

                // Keeps the old choice IDs in order and the other-specify texts, resets the
                // answer, and puts the scale ID and the texts back before the choices are rebuilt.
                int[] currChoices = GetSafeChoicesIDs().UnSortedData;
                List<int> iDs = currChoices == null ? new List<int>(): new List<int>(currChoices);
                MultiOtherSpecifyDataChoices currSpecs = CurrSubjectAnswer.GetOtherSpecAnswersChoices(mLogicQuestion);
                
                ResetSubjectAnswer();
                CurrSubjectAnswer.ScaleID = base.LogicQuestion.ScaleID;
                CurrSubjectAnswer.SetOtherSpecAnswersChoices(currSpecs);

                var ischecked = e.NewValue == CheckState.Checked;
                var item = (AutoCompleListItem)mList.Items[e.Index];
                mUpdatingAnswers = true;
                // Ticking an exclusive item unticks all other items; ticking any other item
                // unticks every exclusive item. The removed IDs are also taken out of iDs so click
                // order does not keep them.
                if (ischecked && mExclusiveChoices.Count > 0)
                {
                    if (mExclusiveChoices.Contains(item))
                    {
                        // unselect all other items

                        for (int i = 0; i < mList.Items.Count; i++)
                        {
                            AutoCompleListItem compItem = (AutoCompleListItem)mList.Items[i];
                            if (compItem != item)
                            {
                                mList.SetItemChecked(i, false);
                                if (iDs != null && iDs.Contains(compItem.IntID))
                                {
                                    iDs.Remove(compItem.IntID);
                                }
                            }
                        }
                    }
                    else
                    {
                        // unselect the exclusive items
                        foreach (var ctrl in mExclusiveChoices)
                        {
                            if (ctrl != null)
                            {
                                int exclusiveIndex = mList.Items.IndexOf(ctrl);
                                if (exclusiveIndex != -1)
                                {
                                    mList.SetItemChecked(exclusiveIndex, false);
                                    if (iDs != null && iDs.Contains(((AutoCompleListItem)ctrl).IntID))
                                    {
                                        iDs.Remove(((AutoCompleListItem)ctrl).IntID);
                                    }
                                }
                            }
                        }
                    }
                }

                // Used as a set of the answers that should end up chosen.
                Dictionary<Answer, object> newChoices = new Dictionary<Answer, object>();
                var currAnswer = item.Tag as Answer;

                if (ischecked)
                    newChoices.Add(currAnswer, null);

                for (int i = 0; i < mList.Items.Count; i++)
                {
                    if (e.Index != i && mList.GetItemChecked(i))
                    {
                        Answer ans = (mList.Items[i] as AutoCompleListItem).Tag as Answer;
                        newChoices[ans] = null;
                    }
                }

                bool updateListBox = false;
                // A check-all item ticks or unticks every selectable answer in mItems, including
                // items the filter is not showing at the moment.
                if (currAnswer.IsCheckAll)
                {
                    foreach (AutoCompleListItem item2 in mItems)
                    {
                        Answer ans = item2.Tag as Answer;
                        if (!ExecutionProvider.NotSelectable(ans))
                        {
                            if (ischecked)
                            {
                                newChoices[ans] = null;
                                updateListBox = true;
                            }
                            else
                            {
                                newChoices.Remove(ans);
                            }
                        }
                    }
                }
                else if (ischecked)
                {
                    // Ticking a normal item that completes the set also ticks every item,
                    // check-all included. For example, with items A, B and CheckAll and A already
                    // chosen, ticking B chooses all three.
                    bool reselectCheckAllItem = true;
                    foreach (AutoCompleListItem item2 in mItems)
                    {
                        Answer ans = item2.Tag as Answer;
                        reselectCheckAllItem &= ans == currAnswer || ans.IsCheckAll || newChoices.ContainsKey(ans);
                    }
                    if (reselectCheckAllItem)
                    {
                        foreach (AutoCompleListItem item2 in mItems)
                        {
                            Answer ans = item2.Tag as Answer;

                            newChoices[ans] = null;
                            updateListBox = true;
                        }
                    }
                }
                else
                {
                    // Unticking a normal item also unticks every check-all item.
                    foreach (AutoCompleListItem item2 in mItems)
                    {
                        Answer ans = item2.Tag as Answer;
                        if (ans.IsCheckAll)
                        {
                            newChoices.Remove(ans);
                        }
                    }
                }

                mUpdatingAnswers = true;
                // After a check-all change the list is reloaded with the new selection; otherwise
                // the check state of each item now shown is set in place.
                if (updateListBox)
                {
                    List<AutoCompleListItem> newItems = new List<AutoCompleListItem>();

                    foreach (AutoCompleListItem item2 in mItems)
                    {
                        if (newChoices.ContainsKey(item2.Tag as Answer))
                        {
                            newItems.Add(item2);
                        }
                    }

                    mTextBoxAutoComplete.SetItemsAndListBox(mItems, mList, false, newItems);
                }
                else
                {
                    for (int i = 0; i < mList.Items.Count; i++)
                    {
                        AutoCompleListItem lvi = mList.Items[i] as AutoCompleListItem;
                        if (lvi != null)
                        {
                            bool wasChecked = (newChoices.ContainsKey(lvi.Tag as Answer));
                            mList.SetItemChecked(i, wasChecked);
                        }
                    }
                }
                mUpdatingAnswers = false;

                // Choices are added in the order of the dictionary's keys.
                foreach (var ans in newChoices.Keys)
                {
                    CurrSubjectAnswer.AddChoiceID(ans.ID);
                }

                // With KeepClickOrder, ChoicesIDs is replaced by the earlier order, with the
                // clicked ID added at the end or removed. For example, [5, 2] plus a tick on 7
                // gives [5, 2, 7]. Ticking an exclusive item leaves the rebuilt choices as they
                // are.
                if (LogicQuestion.KeepClickOrder)
                {
                    if (!ischecked || item == null || !mExclusiveChoices.Contains(item))
                    {
                        int itemID = item != null ? item.IntID : -1;
                        if (itemID != -1)
                        {
                            if (ischecked)
                            {
                                if (iDs.Contains(itemID) == false)
                                {
                                    iDs.Add(itemID);
                                    CurrSubjectAnswer.ChoicesIDs = iDs.ToArray();
                                }
                            }
                            else if (iDs.Contains(itemID))
                            {
                                iDs.Remove(itemID);
                                CurrSubjectAnswer.ChoicesIDs = iDs.ToArray();
                            }
                        }
                    }
                }



                MSRearrangeArgs args = new MSRearrangeArgs();
                args.FocusOtherSpecForAnswer = ischecked && currAnswer.IsOtherSpecify ? currAnswer : null;
                DoRelayout(args);

                // Ticking an other-specify item saves a copy of the texts and opens the small
                // editor with the current text; the edited text comes back through
                // SetAnswerComment and ReplaceOtherSpec. Unticking removes that item's text from
                // the stored answer.
                if (currAnswer.IsOtherSpecify)
                {
                    if (ischecked)
                    {
                        mOriginalSpecs = CurrSubjectAnswer.GetOtherSpecAnswersChoices(mLogicQuestion);
                        OnSmallEditClick(sender, null, currAnswer.ID, GetCurrentSubjectOtherSpec(currAnswer), RTL, GetIText(currAnswer), null);
                    }
                    else
                    {
                        currSpecs.Remove(currAnswer.ID);
                        CurrSubjectAnswer.SetOtherSpecAnswersChoices(currSpecs);
                    }
                }

                ErrorMsg = string.Empty;

                AnswerPanel.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Does nothing unless a copy was saved, and uses the copy only once.
        /// </summary>
        private void ReplaceOtherSpec(int inAnswerID, string inOtherSpec)
        {
            if (mOriginalSpecs != null)
            {
                mOriginalSpecs[inAnswerID] = inOtherSpec;
                CurrSubjectAnswer.SetOtherSpecAnswersChoices(mOriginalSpecs);
                mOriginalSpecs = null;
            }
        }

        /// <summary>
        /// Returns null when no text is stored for the answer.
        /// </summary>
        private string GetCurrentSubjectOtherSpec(Answer inAnswer)
        {
            string retVal;
            CurrSubjectAnswer.GetOtherSpecAnswersChoices(mLogicQuestion).TryGetValue(inAnswer.ID, out retVal);
            return retVal;
        }

        private void mTextBox_GotFocus(object sender, EventArgs e)
        {
            SetKeyBoard(true);
        }

        private void mTimer_Tick(object sender, EventArgs e)
        {
            mTimer.Enabled = false;
            if (mLogicQuestion.AutoComplete == true)
            {
                mTextBoxAutoComplete.Focus();
            }
        }

        /// <summary>
        /// Click handler for the list and grid check boxes. It follows the same steps as the
        /// auto-complete handler, but reads the final Checked state of every box, saves the
        /// other-specify texts and raises OnAnswerUpdated. Layout is paused only outside the grid,
        /// and it is resumed at the end under the same test.
        /// </summary>
        private void answerChanged(object sender, EventArgs e)
        {
            if (mRendered && !mUpdatingAnswers)
            {
                if (!TableRender)
                {
                    AnswerPanel.SuspendLayout();
                }

                int[] choicesAns = GetSafeChoicesIDs().UnSortedData;
                List<int> iDs = null;

                iDs = choicesAns == null ? new List<int>() : new List<int>(choicesAns);

                ResetSubjectAnswer();
                CurrSubjectAnswer.ScaleID = base.LogicQuestion.ScaleID;

                ICheckBox checkBox = GetAnswerCheckBox(sender as Control);
                var checkboxChecked = checkBox != null && checkBox.Checked;
                if (checkboxChecked && mExclusiveChoices.Count > 0)
                {
                    if (mExclusiveChoices.Contains(checkBox.Control))
                    {
                        // Ticking an exclusive box unticks every other box and drops their IDs
                        // from the click order.
                        foreach (var ctrl in mChoices)
                        {
                            if (ctrl != null && ctrl != sender)
                            {
                                var ch = GetAnswerCheckBox(ctrl);
                                if (ch != null)
                                {
                                    ch.Checked = false;
                                    if (iDs != null)
                                    {
                                        int chID = (ch.Tag as Answer).ID;
                                        if (iDs.Contains(chID))
                                        {
                                            iDs.Remove(chID);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Ticking a normal box unticks every exclusive box.
                        foreach (ICheckBox ctrl in mExclusiveChoices)
                        {
                            if (ctrl != null)
                            {
                                ctrl.Checked = false;
                                if (iDs != null)
                                {
                                    int iD = (ctrl.Tag as Answer).ID;
                                    if (iDs.Contains(iD))
                                    {
                                        iDs.Remove(iD);
                                    }
                                }
                            }
                        }
                    }
                }

                // While this flag is set, any nested call of this handler returns at once.
                mUpdatingAnswers = true;
                var answer = checkBox.Tag as Answer;
                if (answer.IsCheckAll)
                {
                    for (int i = 0; i < mChoices.Count; i++)
                    {
                        ICheckBox c = GetAnswerCheckBox(mChoices[i]);
                        Answer currAns = c == null ? null : c.Tag as Answer;

                        if (currAns != null && !ExecutionProvider.NotSelectable(currAns))
                            c.Checked = checkBox.Checked;
                    }
                }
                else if (checkboxChecked)
                {
                    // Counts as complete only when every box, other than check-all boxes, is
                    // ticked; labels and hidden entries have no box and count as done. If so, the
                    // check-all boxes are ticked too.
                    bool checkedAll = true;

                    for (int i = 0; i < mChoices.Count; i++)
                    {
                        ICheckBox c = GetAnswerCheckBox(mChoices[i]);
                        checkedAll &= c == null || ((c.Tag as Answer).IsCheckAll || c.Checked);
                    }
                    if (checkedAll)
                    {
                        for (int i = 0; i < mChoices.Count; i++)
                        {
                            ICheckBox choiceCheckBox = GetAnswerCheckBox(mChoices[i]);
                            if (choiceCheckBox != null && (choiceCheckBox.Tag as Answer).IsCheckAll)
                            {
                                choiceCheckBox.Checked = true;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < mChoices.Count; i++)
                    {
                        ICheckBox choiceCheckBox = GetAnswerCheckBox(mChoices[i]);
                        if (choiceCheckBox != null && choiceCheckBox != checkBox && (choiceCheckBox.Tag as Answer).IsCheckAll)
                        {
                            choiceCheckBox.Checked = false;
                        }
                    }
                }
                mUpdatingAnswers = false;

                // The choices are rebuilt from the tick marks in mChoices order.
                for (int i = 0; i < mChoices.Count; i++)
                {
                    ICheckBox choiceCheckBox = GetAnswerCheckBox(mChoices[i]);

                    if (choiceCheckBox != null && choiceCheckBox.Checked)
                    {
                        int answerID = (choiceCheckBox.Tag as Answer).ID;
                        CurrSubjectAnswer.AddChoiceID(answerID);
                    }
                }

                // Same click-order rule as in the auto-complete handler: the clicked ID is added
                // at the end or removed, and ticking an exclusive box changes nothing.
                if (LogicQuestion.KeepClickOrder)
                {
                    if (!checkboxChecked || checkBox == null || !mExclusiveChoices.Contains(checkBox.Control))
                    {
                        int itemID = checkBox != null ? (checkBox.Tag as Answer).ID : -1;
                        if (itemID != -1)
                        {
                            if (checkboxChecked)
                            {
                                if (iDs.Contains(itemID) == false)
                                {
                                    iDs.Add(itemID);
                                    CurrSubjectAnswer.ChoicesIDs = iDs.ToArray();
                                }
                            }
                            else if (iDs.Contains(itemID))
                            {
                                iDs.Remove(itemID);
                                CurrSubjectAnswer.ChoicesIDs = iDs.ToArray();
                            }
                        }
                    }
                }

                // Runs after the choices are rebuilt, so only the texts of ticked other-specify
                // answers are stored.
                SaveOtherSpecAnswers();

                var args = new MSRearrangeArgs();
                args.FocusOtherSpecForAnswer = answer.IsOtherSpecify && checkboxChecked ? answer : null;
                DoRelayout(args);
                OnAnswerUpdated();

                ErrorMsg = string.Empty;

                if (!TableRender)
                {
                    AnswerPanel.ResumeLayout(true);
                }
            }
        }

        /// <summary>
        /// Applies the exclusive and check-all rules to the TextHightlight entries; the caller has
        /// already flipped Selected on the clicked one. DoRelayout then rebuilds the HTML and
        /// mTextHightlights from the new choices.
        /// </summary>
        private void answerChangedTextHightlighting(TextHightlight inTextHightlight, bool isChecked)
        {
            if (mRendered && !mUpdatingAnswers)
            {
                AnswerPanel.SuspendLayout();

                int[] currRadios = GetSafeChoicesIDs().UnSortedData;
                List<int> iDs = currRadios == null ? new List<int>() : new List<int>(currRadios);

                ResetSubjectAnswer();
                CurrSubjectAnswer.ScaleID = base.LogicQuestion.ScaleID;

                if (isChecked && mExclusiveChoicesTextHightlights.Count > 0)
                {
                    if (mExclusiveChoicesTextHightlights.Contains(inTextHightlight))
                    {
                        foreach (var ctrl in mTextHightlights.Values)
                        {
                            if (inTextHightlight.Answer.ID != ctrl.Answer.ID)
                            {
                                ctrl.Selected = false;
                                iDs.Remove(ctrl.Answer.ID);
                            }
                        }
                    }
                    else
                    {
                        foreach (var ctrl in mExclusiveChoicesTextHightlights)
                        {
                            ctrl.Selected = false;
                            iDs.Remove(ctrl.Answer.ID);
                        }
                    }
                }

                if (inTextHightlight.Answer.IsCheckAll)
                {
                    // A check-all link sets every entry to its own state, hidden entries included.
                    foreach (var ctrl in mTextHightlights.Values)
                    {
                        ctrl.Selected = isChecked;
                    }
                }
                else if (isChecked)
                {
                    bool checkedAll = true;

                    foreach (var ctrl in mTextHightlights.Values)
                    {
                        checkedAll &= ctrl.Answer.IsCheckAll || ctrl.Selected;
                    }
                    if (checkedAll)
                    {
                        foreach (var ctrl in mTextHightlights.Values)
                        {
                            if (ctrl.Answer.IsCheckAll)
                            {
                                ctrl.Selected = true;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var ctrl in mTextHightlights.Values)
                    {
                        if (ctrl != inTextHightlight && ctrl.Answer.IsCheckAll)
                        {
                            ctrl.Selected = false;
                        }
                    }
                }

                foreach (var ctrl in mTextHightlights.Values)
                {
                    if (ctrl.Selected)
                    {
                        int answerID = ctrl.Answer.ID;
                        CurrSubjectAnswer.AddChoiceID(answerID);
                    }
                }

                if (LogicQuestion.KeepClickOrder)
                {
                    if (!isChecked || !mExclusiveChoicesTextHightlights.Contains(inTextHightlight))
                    {
                        if (isChecked)
                        {
                            if (iDs.Contains(inTextHightlight.Answer.ID) == false)
                            {
                                iDs.Add(inTextHightlight.Answer.ID);
                                CurrSubjectAnswer.ChoicesIDs = iDs.ToArray();
                            }
                        }
                        else if (iDs.Contains(inTextHightlight.Answer.ID))
                        {
                            iDs.Remove(inTextHightlight.Answer.ID);
                            CurrSubjectAnswer.ChoicesIDs = iDs.ToArray();
                        }
                    }
                }

                var args = new MSRearrangeArgs();
                DoRelayout(args);

                ErrorMsg = string.Empty;

                AnswerPanel.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Stores the texts of ticked other-specify answers only. Null text is stored as an empty
        /// string and null characters are removed, so an unticked answer's text stays in its box
        /// but not in the answer.
        /// </summary>
        private void SaveOtherSpecAnswers()
        {
            var specs = new MultiOtherSpecifyDataChoices(mLogicQuestion);

            for (int i = 0; i < mChoices.Count; i++)
            {
                ICheckBox checkBox = GetAnswerCheckBox(mChoices[i]);

                if (checkBox != null && checkBox.Checked)
                {
                    Answer ans = checkBox.Tag as Answer;
                    if (ans.IsOtherSpecify)
                    {
                        string txt = (mOtherSpecInputControls[ans.ID].Text ?? "").Replace("\0", "");
                        specs[ans.ID] = txt;
                    }
                }
            }

            CurrSubjectAnswer.SetOtherSpecAnswersChoices(specs);
        }

        /// <summary>
        /// When all required other-specify texts are present, the message gives the allowed range
        /// with the maximum capped at the number of visible answers. For example, RangeMin 1,
        /// RangeMax 10 and 4 visible answers give 1 and 4. Otherwise the message comes from the
        /// other-specify error.
        /// </summary>
        protected override void UpdateErrorMsgNew()
        {
            if (!WasAnsweredCorrectly)
            {
                IAnswer otherSpecAnswer;
                eOtherSpecifyError otherSpecError;
                if (SpecificAllRequiredOtherSpecProvided(out otherSpecAnswer, out otherSpecError))
                {
                    var errMsgFormat = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgSelectBetween);
                    var max = Math.Min(VisibleAnswerCount, (int)RangeMax);

                    // If the survey's own format text cannot be formatted, the built-in resource
                    // text is used.
                    try
                    {
                        ErrorMsg = string.Format(errMsgFormat, RangeMin, max);
                    }
                    catch
                    {
                        ErrorMsg = string.Format(ResMgr.GetString(eQuestionStrings.QuestionsErrMsgSelectBetween),
                                                  RangeMin, max);
                    }
                }
                else
                {
                    ErrorMsg = UIHelper.GetOtherSpecErrorMessage(this, otherSpecAnswer,
                                                                  otherSpecError);
                }
            }
        }

        protected override bool HasHardValidations
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A question with no answer topics always passes. Otherwise it fails when too few answers
        /// are chosen (unless the only choice is exclusive), too many are chosen, or an
        /// other-specify text is missing. Even then, it passes when nothing is chosen and AllowNull
        /// is set. For example, RangeMin 2 with one exclusive choice passes.
        /// </summary>
        protected override bool SpecificWasAnsweredCorrectly
        {
            get
            {
                if (!IsQuestionWithNoAnswersTopics)
                {
                    if (((CurrSubjectAnswer.NumOfChoices < this.RangeMin) && !this.IsCurrAnswerExclusive) || (CurrSubjectAnswer.NumOfChoices > this.RangeMax) || !SpecificAllRequiredOtherSpecProvided())
                    {
                        return (CurrSubjectAnswer.NumOfChoices == 0) && AllowNull;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// True only when exactly one answer is chosen and it is exclusive.
        /// </summary>
        private bool IsCurrAnswerExclusive
        {
            get
            {
                var result = false;   
                int[] tempData = GetSafeChoicesIDs().UnSortedData;
                if (tempData != null && tempData.Length == 1)
                {
                    Answer tempAns = Answers.FindByID(tempData[0]);
                    if (tempAns != null && tempAns.IsExclusive)
                    {
                        result = true;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The text-highlighting layout has no other-specify boxes, so this returns true there.
        /// Otherwise each chosen other-specify answer is checked with ExecuteEngine.ValidateChoice,
        /// and the first failure stops the loop with its answer and error in the out parameters.
        /// </summary>
        protected override bool SpecificAllRequiredOtherSpecProvided(out IAnswer outAnswer, out eOtherSpecifyError outError)
        {
            bool retVal = true;
            outError = default(eOtherSpecifyError);
            outAnswer = null;

            if (!LogicQuestion.RenderAsTextHighlighting)
            {
                var specs = CurrSubjectAnswer.GetOtherSpecAnswersChoices(mLogicQuestion);
                foreach (int anID in CurrSubjectAnswer.GetChoicesIDs().UnSortedData)
                {
                    outAnswer = Answers.FindByID(anID);
                    if (outAnswer != null && outAnswer.IsOtherSpecify)
                    {
                        retVal = ExecuteEngine.ValidateChoice(this, outAnswer, specs, out outError);
                        if (!retVal)
                        {
                            break;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Every text change saves all the other-specify texts again and clears the error message.
        /// </summary>
        private void mOtherAnswer_TextChanged(object sender, EventArgs e)
        {
            SaveOtherSpecAnswers();
            ErrorMsg = string.Empty;
        }

        /// <summary>
        /// Opens the small editor with the current comment.
        /// </summary>
        private void mClickLabel_Click(object sender, EventArgs e)
        {
            OnSmallEditClick(sender, mAnswerComment, RTL, string.Empty);
        }

        /// <summary>
        /// Return path of the small editor: an other-specify edit goes to ReplaceOtherSpec by
        /// answer ID, and anything else becomes the answer comment in both the field and the stored
        /// answer.
        /// </summary>
        public override void SetAnswerComment(object inSender, int? inTopicID, int? inAnswerID, string inComment, bool inIsOtherSpecify, object inExtra)
        {
            if (inIsOtherSpecify)
            {
                ReplaceOtherSpec(inAnswerID.Value, inComment);
            }
            else
            {
                mAnswerComment = inComment;
                CurrSubjectAnswer.AnswerComment = mAnswerComment;
            }
        }

        #endregion

        /// <summary>
        /// Unticks every IButtonBase in mChoices without changing CurrSubjectAnswer. Returns false
        /// when mChoices is null, which happens before InitRender and after DetachSpecific.
        /// </summary>
        public override bool DoUIRefresh()
        {
            bool retVal = false;
            if (mChoices != null)
            {
                foreach (var c in mChoices)
                {
                    if (c is IButtonBase)
                    {
                        ((IButtonBase)c).Checked = false;
                    }
                }
                retVal = true;
            }

            return retVal;
        }
    }
}
