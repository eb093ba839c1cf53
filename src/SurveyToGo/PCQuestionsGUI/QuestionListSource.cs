/*
 * Shows a question whose choices come from a data list that the engine supplies at render time,
 * and keeps the stored subject answer in step with what the user picks. InitRenderFromList builds
 * one of two layouts from the mode the engine returns: an auto-complete text box over a ListBox or
 * CheckedListBox, or one radio button or check box per item. Render must set mIsCheckedList from
 * RangeMax before building, then restores checks from the stored values and may rebuild the answer
 * through ClearHidden. Each change handler resets the subject answer and rebuilds it from the
 * control state, as a plain value, the question's own other-specify answer, or a keyed
 * other-specify value. Validation and error text then read that rebuilt answer.
 */
using System;
using System.Windows.Forms;
using SurveyToGo.Logic;
using System.Collections.Generic;
using SurveyToGo.ControlLib.Pocket;
using System.Drawing;
using SurveyToGo.Pocket;
using SurveyToGo.Resources;
using SurveyToGo.ExecuteEngines;
using System.Text;
using HtmlRenderer;

namespace SurveyToGo.PCQuestionsGUI
{
    /// <summary>
    /// Summary description for QuestionListSource.
    /// </summary>
    public sealed class QuestionListSource : PocketQuestion
    {
        /// <summary>
        /// Created only in the button layout, with one entry per data item plus an optional
        /// other-specify button. Each entry carries a Tag that the handlers read back when the
        /// answer is rebuilt. It stays null in the auto-complete layout.
        /// </summary>
        private List<IControl> mRadios = null;
        /// <summary>
        /// Fetched in InitRenderFromList. Its item count decides hasAnswers in the auto-complete
        /// layout, and an empty list makes SpecificWasAnsweredCorrectly pass with no selection.
        /// </summary>
        private SimpleDataList mSimpleDataList = null;
        private AutoCompleteTextBox mTextBoxAutoComplete = null;
        /// <summary>
        /// Built only when null, so it is reused across renders until DetachSpecific clears it.
        /// When the other-specify answer is added as its own entry, that entry sits at index 0.
        /// </summary>
        private AutoCompleListItem[] mItems = null;
        /// <summary>
        /// Created with a 50 ms interval. Its Tick handler switches it off again, so each run fires
        /// once.
        /// </summary>
        private Timer mTimer = null;
        /// <summary>
        /// A CheckedListBox when several answers are allowed, otherwise a plain ListBox. Either way
        /// it is handed to the auto-complete box through SetItemsAndListBox.
        /// </summary>
        private ListBox mList = null;

        /// <summary>
        /// Set to the ID of the first answer only when that answer is added as a separate
        /// other-specify item or button. Otherwise it stays -1.
        /// SpecificAllRequiredOtherSpecProvided passes it to HasOtherSpec.
        /// </summary>
        private int mOtherAnswerId = -1;
        /// <summary>
        /// Starts empty, so ContainsKey is false for every value until keyed mode swaps in the
        /// question's dictionary. A data value found among the keys is stored with the
        /// OtherSpecifyKey calls instead of as a plain value.
        /// </summary>
        private Dictionary<string, bool> mOtherAnswerKey = new Dictionary<string, bool>();
        /// <summary>
        /// Holds the other-specify text that Render reads from the subject answer and
        /// SetAnswerComment replaces. It is passed as the starting text when the edit dialog is
        /// opened.
        /// </summary>
        private string mOtherSpecText = null;
        /// <summary>
        /// Holds the last keyed other-specify value seen checked or selected. HasOtherSpec uses it
        /// together with mOtherAnswerId.
        /// </summary>
        private string mOtherAnswerKeySelected;

        /// <summary>
        /// Overwritten by the mode that GetDataList returns, which can differ from the question's
        /// configured mode. Every layout branch in this class tests this field, not the configured
        /// mode.
        /// </summary>
        private eAmericanRenderMode mListRenderMode = eAmericanRenderMode.AutoComplete;

        /// <summary>
        /// True when RangeMax is not 1. Render sets it before InitRender, because the control types
        /// chosen there depend on it.
        /// </summary>
        private bool mIsCheckedList = false;

        public QuestionListSource(Question inBaseQues) : base(inBaseQues)
        {
            // The on-screen keyboard flag starts on. ReArrangeControls later sets it per layout:
            // on for auto-complete, off for buttons.
            mUsesSIP = true;
        }

        protected override void DetachSpecific()
        {
            // Disposes the timer and drops every control reference, including the cached mItems,
            // so the next render rebuilds everything from the data list.
            base.DetachSpecific();
            if (mTimer != null)
            {

                mTimer.Dispose();
                mTimer = null;
            }
            mSimpleDataList = null;
            mRadios = null;
            mTextBoxAutoComplete =null;
            mItems = null;
            mList = null;
        }

        /// <summary>
        /// Fills the answer controls from the data list.
        /// </summary>
        private void InitRender()
        {
            // The base render runs first, and only then are the list-specific controls built on
            // top of it.
            base.Render();
            InitRenderFromList();

        }

        private void InitRenderFromList()
        {
            // The engine returns both the list and the mode to use. When that mode differs from
            // the configured one, only an emulator message records it, and rendering continues in
            // the returned mode.
            mSimpleDataList = Engine.GetDataList(this, out mListRenderMode);
            if (mListRenderMode != LogicQuestion.AmericanRenderMode)
            {
                DoEmulatorMessage("Too many items in list reverting to auto complete");
            }
            // Auto-complete layout: one text box, with the list placed directly under it by
            // ReArrangeControls.
            if ((mListRenderMode == eAmericanRenderMode.AutoComplete) || (mListRenderMode == eAmericanRenderMode.AutoCompletePartial))
            {
                mTextBoxAutoComplete = Collector.Create(new AutoCompleteTextBox(Pocket.GenInfo.TouchEnabledTextBox));
                mTextBoxAutoComplete.SearchModeStartsWith = mLogicQuestion.AutoCompleteModeStartsWith;

                // Partial mode sets three things from the question and survey text: the
                // partial-list flag, the filter threshold, and the text of the placeholder item.
                // The placeholder item is later refused in mAutoComplete_onItemCheck.
                if (mListRenderMode == eAmericanRenderMode.AutoCompletePartial)
                {
                    mTextBoxAutoComplete.PartialList = true;
                    mTextBoxAutoComplete.FilterAfter = mLogicQuestion.AutoCompleteLongFilterAnswersAfter;
                    mTextBoxAutoComplete.PartialListText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAutoCompleteLong);
                }

                mTextBoxAutoComplete.Visible = true;
                mTextBoxAutoComplete.Location = new System.Drawing.Point(5, 3);
                mTextBoxAutoComplete.Font = AnswerFont;
                mTextBoxAutoComplete.GotFocus += new EventHandler(mTextBox_GotFocus);
                // Right-to-left surveys align the text to the right and switch the box to
                // multiline.
                if (RTL)
                {
                    mTextBoxAutoComplete.TextAlign = HorizontalAlignment.Right;
                    mTextBoxAutoComplete.Multiline = true;
                }
                // The box is made 10% taller than one line of the answer font, so a font height of
                // 20 gives a 22-pixel box.
                mTextBoxAutoComplete.Height = (int)((AnswerFont.GetHeight() * 1.1));

                // Stays null for single selection. For multiple selection it collects the items
                // already present in the stored answer, and SetItemsAndListBox receives them as
                // the items that start checked.
                List<AutoCompleListItem> activeItems = null;
                // With CheckOnClick, a single click toggles an item, and ItemCheck rebuilds the
                // answer. Single selection instead listens to the text box's IndexChanged.
                if (mIsCheckedList)
                {
                    activeItems = new List<AutoCompleListItem>();

                    mList = Collector.Create(new CheckedListBox());
                    CheckedListBox clist = (CheckedListBox)mList;
                    clist.CheckOnClick = true;
                    clist.ItemCheck += new ItemCheckEventHandler(mAutoComplete_onItemCheck);
                }
                else
                {
                    mList = Collector.Create(new ListBox());
                    mTextBoxAutoComplete.IndexChanged += new AutoCompleteTextBox.IndexChangedHandler(mTextBoxAutoComplete_IndexChanged);
                }
                mList.Font = AnswerFont;
                mTimer = new Timer();
                mTimer.Interval = 50;
                mTimer.Tick += new EventHandler(mTimer_Tick);

                mList.Left = 5;
                // Width and height here are only starting values. ReArrangeControls resets both on
                // every layout pass.
                mList.Size = new System.Drawing.Size(this.MaxWidth + 12, 110);

                ValueDisplays safeValueDisplay = this.GetSafeValueDisplay();
                if (mItems == null)
                {
                    List<AutoCompleListItem> allItems = new List<AutoCompleListItem>(mSimpleDataList.Items.Length);

                    // Only the first answer of the question is checked for other-specify.
                    if (mLogicQuestion.Answers.Count > 0)
                    {
                        Answer ans = mLogicQuestion.Answers[0];
                        if (ans.IsOtherSpecify)
                        {
                            // In keyed mode no extra item is added; the keys mark which data
                            // values count as other-specify.
                            if (mLogicQuestion.ListSourceOtherSpecifyUseKeys)
                            {
                                mOtherAnswerKey = mLogicQuestion.ListSourceOtherSpecifyKeysDictionary;
                            }
                            else
                            {
                                // In non-keyed mode the other-specify answer is added only when it
                                // is not hidden. It is inserted at the front with a "* " prefix,
                                // and its Tag holds the answer plus its ID as a string.
                                if (InvisibleAnswerIndices.IndexOf(ans.Index) == -1)
                                {
                                    AutoCompleListItem acItem = new AutoCompleListItem("* " + GetIText(ans), ans.ID, new Tag(ans, ans.ID.ToString()));
                                    allItems.Insert(0, acItem);
                                    mOtherAnswerId = ans.ID;
                                    // The other-specify item starts checked when the stored answer
                                    // holds it under this answer's ID.
                                    if (activeItems != null && safeValueDisplay.ExistValueDisplayOtherSpecify(mOtherAnswerId))
                                    {
                                        activeItems.Add(acItem);
                                    }
                                }
                            }

                        }
                    }

                    // Each data item gets a Tag with a null Answer and its list value. For
                    // multiple selection it starts checked if that value is stored as a plain
                    // value, or, when the value is a key in mOtherAnswerKey, as a keyed
                    // other-specify value.
                    for (int i = 0; i < mSimpleDataList.Items.Length; i++)
                    {
                        AutoCompleListItem acItem = new AutoCompleListItem(mSimpleDataList.Items[i].Display, mSimpleDataList.Items[i].Value, new Tag(null, mSimpleDataList.Items[i].Value));
                        allItems.Add(acItem);
                        if (activeItems != null)
                        {
                            if (safeValueDisplay.ExistValueDisplay(mSimpleDataList.Items[i].Value) ||
                                mOtherAnswerKey.ContainsKey(mSimpleDataList.Items[i].Value) && safeValueDisplay.ExistValueDisplayOtherSpecifyKey(mSimpleDataList.Items[i].Value))
                            {
                                activeItems.Add(acItem);
                            }
                        }
                    }

                    mItems = allItems.ToArray();
                }
                mTextBoxAutoComplete.SetItemsAndListBox(mItems, mList, false, activeItems);
                // A horizontal scrollbar is shown unless the question turns it off.
                mList.HorizontalScrollbar = !mLogicQuestion.DoNotShowHScrollInList;
            }
            else
            {
                // Button layout: one button per data item in list order. Any other-specify button
                // is appended last, unlike the auto-complete layout, which puts it first.
                mRadios = new List<IControl>();
                mRadios.Capacity = mSimpleDataList.Items.Length;

                for (int i = 0; i < mSimpleDataList.Items.Length; i++)
                {
                    MakeButton(mSimpleDataList.Items[i].Value, mSimpleDataList.Items[i].Display, null);
                }

                if (mLogicQuestion.Answers.Count > 0)
                {
                    Answer ans = mLogicQuestion.Answers[0];
                    if (ans.IsOtherSpecify)
                    {
                        if (mLogicQuestion.ListSourceOtherSpecifyUseKeys)
                        {
                            mOtherAnswerKey = mLogicQuestion.ListSourceOtherSpecifyKeysDictionary;
                        }
                        else
                        {
                            if (InvisibleAnswerIndices.IndexOf(ans.Index) == -1)
                            {
                                MakeButton(ans.ID.ToString(), GetIText(ans), ans);
                                mOtherAnswerId = ans.ID;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a check box for multiple selection or a radio button for single selection. Every
        /// button shares the answerChanged_Radio click handler. The button is appended to mRadios,
        /// so that list must exist, which holds only in the button branch. inAnswer is non-null
        /// only for the other-specify button.
        /// </summary>
        private IButtonBase MakeButton(string inValue, string inDisplay, Answer inAnswer)
        {
            IButtonBase result = null;

            if (mIsCheckedList)
            {
                result = UIHelper.CreateControl<ICheckBox>(this, inAnswer, null, null, HtmlImageLoad);
            }
            else
            {
                result = UIHelper.CreateControl<IRadioButton>(this, inAnswer, null, null, HtmlImageLoad);
            }
            result.Text = inDisplay;
            result.Click += new EventHandler(answerChanged_Radio);
            result.Left = 5;
            result.Font = AnswerFont;
            result.Tag = new Tag(inAnswer, inValue);
            mRadios.Add(result);

            return result;
        }

        /// <summary>
        /// The order matters: mIsCheckedList must be set before InitRender, because
        /// InitRenderFromList picks the control types from it. For example, RangeMax 1 gives radio
        /// buttons or a ListBox, while RangeMax 3 gives check boxes or a CheckedListBox.
        /// </summary>
        public override void Render()
        {
            mOtherSpecText = this.CurrSubjectAnswer.GetAdditionalText(mLogicQuestion);
            mIsCheckedList = this.RangeMax != 1; //this checks to see if the single selection radio mode is being used.

            this.InitRender();

            int answerCount = 0;
            bool hasAnswers = false;
            if ((mListRenderMode == eAmericanRenderMode.AutoCompletePartial) ||
                (mListRenderMode == eAmericanRenderMode.AutoComplete))
            {
                // For multiple selection, the checked items were already applied through
                // activeItems, so the count is read from the box.
                if (mIsCheckedList)
                {
                    //Item checks happen inline when an item is selected
                    answerCount = mTextBoxAutoComplete.CheckedCount;
                }
                else
                {
                    string val;
                    string display;
                    bool isOtherSpecSel;
                    // For single selection, the stored value is looked up among the items. Both
                    // branches compare only the Tag value, so matching is by value alone; for the
                    // other-specify item that value is its answer ID as a string. The first match
                    // is selected and the search stops, so answerCount is at most 1.
                    if (this.GetSafeValueDisplay().GetSingleValueDisplay(out val, out display, out isOtherSpecSel))
                    {
                        for (int i = 0; i < mTextBoxAutoComplete.Items.Length; i++)
                        {
                            Tag tag = (Tag)mTextBoxAutoComplete.Items[i].Tag;
                            bool isMatch = false;
                            if (tag.Answer != null && tag.Answer.IsOtherSpecify == isOtherSpecSel)
                            {
                                //we got an other specify comparision.  But we only need to compare the value because the textbox may have changed
                                isMatch = tag.Value == val;
                            }
                            else
                            {
                                isMatch = (val == tag.Value);
                            }

                            if (isMatch)
                            {
                                answerCount++;
                                mTextBoxAutoComplete.SetSelected(mTextBoxAutoComplete.Items[i].TextID);
                                break;
                            }
                        }
                    }
                }
                // Only data items count here; the other-specify item added on its own does not.
                hasAnswers = mSimpleDataList.Items.Length != 0;

                AnswerPanel.Controls.Add(mTextBoxAutoComplete);
                AnswerPanel.Controls.Add(mList);

            }
            else
            {
                // Each button's Checked state is restored from the stored answer by the same
                // three-way rule the handlers use: the question's own other-specify answer by ID,
                // a keyed value, then a plain value. Checked buttons are counted for ClearHidden.
                ValueDisplays actualValues = this.GetSafeValueDisplay();
                if (mIsCheckedList)
                {
                    foreach (IControl rdo in mRadios)
                    {
                        System.Windows.Forms.Control windowsControl = rdo.Control;
                        Tag tag = (Tag)rdo.Tag;
                        if (rdo is ICheckBox)
                        {
                            if (tag.Answer != null && tag.Answer.IsOtherSpecify)
                            {
                                ((IButtonBase)(rdo as ICheckBox)).Checked = actualValues.ExistValueDisplayOtherSpecify(tag.Answer.ID);
                            }
                            else if (mOtherAnswerKey.ContainsKey(tag.Value))
                            {
                                ((IButtonBase)(rdo as ICheckBox)).Checked = actualValues.ExistValueDisplayOtherSpecifyKey(tag.Value);
                                // The keyed value is recorded so HasOtherSpec can see it after a
                                // re-render.
                                if (((IButtonBase)(rdo as ICheckBox)).Checked)
                                {
                                    mOtherAnswerKeySelected = tag.Value;
                                }
                            }
                            else
                            {
                                ((IButtonBase)(rdo as ICheckBox)).Checked = (actualValues.ExistValueDisplay(tag.Value));
                            }
                            if (((IButtonBase)(rdo as ICheckBox)).Checked)
                            {
                                answerCount++;
                            }
                        }
                        // Every button is added to the panel, checked or not.
                        AnswerPanel.Controls.Add(windowsControl);
                    }
                }
                else //single selection, like radio button/html combo.
                {
                    foreach (IControl rdo in mRadios)
                    {
                        System.Windows.Forms.Control windowsControl = rdo.Control;
                        Tag tag = (Tag)rdo.Tag;
                        if (rdo is IRadioButton)
                        {
                            if (tag.Answer != null && tag.Answer.IsOtherSpecify)
                            {
                                ((IButtonBase)(rdo as IRadioButton)).Checked = actualValues.ExistValueDisplayOtherSpecify(tag.Answer.ID);
                            }
                            else if (mOtherAnswerKey.ContainsKey(tag.Value))
                            {
                                ((IButtonBase)(rdo as IRadioButton)).Checked = actualValues.ExistValueDisplayOtherSpecifyKey(tag.Value);
                                if (((IButtonBase)(rdo as IRadioButton)).Checked)
                                {
                                    mOtherAnswerKeySelected = tag.Value;
                                }
                            }
                            else
                            {
                                ((IButtonBase)(rdo as IRadioButton)).Checked = actualValues.ExistValueDisplay(tag.Value);
                            }
                            if (((IButtonBase)(rdo as IRadioButton)).Checked)
                            {
                                answerCount++;
                            }
                        }
                        AnswerPanel.Controls.Add(windowsControl);
                    }

                }
                // Unlike the auto-complete branch, this count includes the other-specify button.
                hasAnswers = mRadios.Count > 0;
            }

            // DoRelayout gets null, so ReArrangeAnswerPanel falls back to default arguments with
            // FocusOtherSpec false.
            ClearHidden(hasAnswers, answerCount);
            DoRelayout(null);
        }

        /// <summary>
        /// Clears hidden radio buttons.
        /// </summary>
        private void ClearHidden(bool inHasAnswers, int inAnswerCount)
        {
            // Acts only when hidden answers should be cleared, the question has items and was
            // answered, and fewer or more stored values were matched than are stored. For example,
            // 3 stored values of which only 2 are still in the list give 2 ≠ 3. The answer is then
            // reset. Only multiple selection rebuilds it from the matched controls; single
            // selection is left empty.
            if (this.ClearInvisible && (inHasAnswers) && (this.WasAnswered) && inAnswerCount != this.CurrSubjectAnswer.ValueDisplay.ValueDisplay.Count)
            {
                StringBuilder sb = new StringBuilder();
                this.Engine.DoEMUQuestionWasAnswered(this, sb, "Clearing Hidden answers. Before: ", false);
                ((ExecuteEngines.ExecuteEngine)this.Engine).DoEmulatorMessage(sb.ToString());
                // The other-specify text is read before the reset so it can be written back onto
                // any rebuilt other-specify entry.
                String currOtherValue = this.CurrSubjectAnswer.GetAdditionalText(mLogicQuestion);
                this.ResetSubjectAnswer();
                if (mIsCheckedList)
                {
                    if (inAnswerCount > 0)
                    {
                        // The scale ID is set again after the reset whenever at least one value
                        // will be added back.
                        this.CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
                        if ((mListRenderMode == eAmericanRenderMode.AutoComplete) || (mListRenderMode == eAmericanRenderMode.AutoCompletePartial))
                        {
                            // In the auto-complete layout the checked items of the CheckedListBox
                            // are the source. They were checked from activeItems during
                            // InitRenderFromList, and each item's TextID serves as the stored
                            // value.
                            foreach (AutoCompleListItem item in ((CheckedListBox)mList).CheckedItems)
                            {
                                if (item.Tag != null && ((Tag)item.Tag).Answer != null && ((Tag)item.Tag).Answer.IsOtherSpecify)
                                {
                                    this.CurrSubjectAnswer.AddValueDisplayOtherSpecify(((Tag)item.Tag).Answer.ID, item.Text);
                                    this.CurrSubjectAnswer.SetAdditionalText(currOtherValue, false);
                                }
                                else if (mOtherAnswerKey.ContainsKey(item.TextID))
                                {
                                    this.CurrSubjectAnswer.AddValueDisplayOtherSpecifyKey(item.TextID, item.Text);
                                    this.CurrSubjectAnswer.SetAdditionalText(currOtherValue, false);
                                }
                                else
                                {
                                    this.CurrSubjectAnswer.AddValueDisplay(item.TextID, item.Text);
                                }
                            }
                        }
                        else
                        {
                            // In the button layout every checked box is re-added under the kind
                            // its Tag shows. Box text becomes the display.
                            IButtonBase cb;
                            for (int i = 0; i < mRadios.Count; i++)
                            {
                                cb = mRadios[i] as IButtonBase;
                                if (cb != null && (cb as ICheckBox).Checked)
                                {
                                    Tag tag = (Tag)(cb as IControl).Tag;
                                    if (tag.Answer != null && tag.Answer.IsOtherSpecify)
                                    {
                                        this.CurrSubjectAnswer.AddValueDisplayOtherSpecify(tag.Answer.ID, cb.Text);
                                        this.CurrSubjectAnswer.SetAdditionalText(currOtherValue, false);
                                    }
                                    else if (mOtherAnswerKey.ContainsKey(tag.Value))
                                    {
                                        this.CurrSubjectAnswer.AddValueDisplayOtherSpecifyKey(tag.Value, cb.Text);
                                        this.CurrSubjectAnswer.SetAdditionalText(currOtherValue, false);
                                    }
                                    else
                                    {
                                        this.CurrSubjectAnswer.AddValueDisplay(tag.Value, cb.Text);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
        {
            // Any other argument type, including the null passed from Render, is replaced by
            // default arguments with FocusOtherSpec false.
            ListSourceRearrangeArgs len = null;
            if (inArgs is ListSourceRearrangeArgs)
            {
                len = inArgs as ListSourceRearrangeArgs;
            }
            else
            {
                len = new ListSourceRearrangeArgs();
            }
            return this.ReArrangeControls(len.FocusOtherSpec);
        }

        private class ListSourceRearrangeArgs : RearrangeArgs
        {
            public bool FocusOtherSpec;
        }

        /// <summary>
        /// Returns the height the answer area needs. The starting Y is the panel's
        /// AutoScrollPosition.Y, which is zero or negative when scrolled, so controls are placed
        /// relative to the current scroll. The keyboard is hidden first; the text box's GotFocus
        /// shows it again.
        /// </summary>
        private int ReArrangeControls(bool inFocusOnOtherSpec)
        {
            int resultRequiredHeight = -1;
            int topY = this.AnswerPanel.AutoScrollPosition.Y;

            SetKeyBoard(false);

            if ((mListRenderMode == eAmericanRenderMode.AutoComplete) || (mListRenderMode == eAmericanRenderMode.AutoCompletePartial))
            {
                // The text box sits at the top, with the list one pixel below it, filling the rest
                // of the requested size minus a 5-pixel margin. For example, a requested size of
                // 200 and a 22-pixel box give rbSpace 195 and a list height of 195 − 22 − 1 = 172.
                // The list's bottom is returned.
                int rbSpace = this.QuestionAnswerRequestedSize - 5;
                mTextBoxAutoComplete.Top = topY;
                mTextBoxAutoComplete.Width = this.MaxWidth;
                mList.Top = mTextBoxAutoComplete.Bottom + 1;
                mList.Width = this.MaxWidth;
                mList.Height = rbSpace - mTextBoxAutoComplete.Height - 1;
                topY = resultRequiredHeight = mList.Bottom;
            }
            else
            {
                // Buttons are stacked and auto-sized, with minimum and maximum width pinned to
                // MaxWidth so that long text wraps. Each step adds the button height, 5 pixels and
                // EffectiveAnswerSpace. Heights 20 and 30 with a spacing of 4 give tops of 0 and
                // 29 and a return value of 68.
                bool useTop = true;
                int effectiveAnswerSpace = this.EffectiveAnswerSpace;
                foreach (IControl rb in mRadios)
                {
                    System.Windows.Forms.Control rbb = rb.Control;
                    rbb.Top = topY;
                    rbb.MinimumSize = rb.MaximumSize = new System.Drawing.Size(MaxWidth, 0);
                    rbb.AutoSize = true;
                    if (useTop)
                    {
                        topY += rbb.Height + 5 + effectiveAnswerSpace;
                        resultRequiredHeight = rbb.Bottom + 5;
                    }
                }
                resultRequiredHeight = topY;

            }
            // The keyboard flag ends up on only for the auto-complete layouts, since the button
            // layout has no text entry.
            if ((mListRenderMode == eAmericanRenderMode.AutoComplete) || (mListRenderMode == eAmericanRenderMode.AutoCompletePartial))
            {
                mUsesSIP = true;
            }
            else
            {
                mUsesSIP = false;
            }
            return resultRequiredHeight;
        }

        /// <summary>
        /// In WinForms, ItemCheck fires before the check state changes, so CheckedItems still shows
        /// the old state. The handler therefore skips the changed item while re-adding the others,
        /// and adds it separately only when e.NewValue is Checked. Nothing happens while the
        /// question is not rendered or the text box is refilling items.
        /// </summary>
        private void mAutoComplete_onItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (mRendered && !mTextBoxAutoComplete.UpdatingItems)
            {
                // The placeholder row of a partial list can never be checked; its new state is
                // forced back to Unchecked.
                if (mTextBoxAutoComplete.PartialList && mTextBoxAutoComplete.PartialListItemIndex == e.Index)
                {
                    e.NewValue = CheckState.Unchecked;
                    return;
                }

                // The stored answer is copied before the reset, so KeepClickOrder can apply just
                // this one change to the earlier answer.
                ValueDisplays originalValueDisplay = this.GetSafeValueDisplay().Clone();

                this.AnswerPanel.SuspendLayout();
                bool useTop = false;
                bool otherSpecUpdated = false;

                ResetSubjectAnswer();
                CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;

                String newlySelectedText = String.Empty;
                bool reRender = e.NewValue == CheckState.Checked;

                // The item is looked up by index and is null when the index is past the end of the
                // list.
                var changedItem = mList.Items.Count > e.Index ? (AutoCompleListItem)mList.Items[e.Index] : null;
                //Reselect all checks after the collection has been cleared.
                foreach (AutoCompleListItem item in ((CheckedListBox)mList).CheckedItems)
                {
                    if (item != changedItem)
                    {
                        if (item.Tag != null && ((Tag)item.Tag).Answer != null && ((Tag)item.Tag).Answer.IsOtherSpecify)
                        {
                            CurrSubjectAnswer.AddValueDisplayOtherSpecify(((Tag)item.Tag).Answer.ID, item.Text);
                            otherSpecUpdated = true;
                        }
                        else if (mOtherAnswerKey.ContainsKey(item.TextID))
                        {
                            CurrSubjectAnswer.AddValueDisplayOtherSpecifyKey(item.TextID, item.Text);
                            mOtherAnswerKeySelected = item.TextID;
                            otherSpecUpdated = true;
                        }
                        else
                        {
                            CurrSubjectAnswer.AddValueDisplay(item.TextID, item.Text);
                        }
                    }
                }
                //This adds the new item or good measure sake to make sure it is checked.
                if (reRender && changedItem != null)
                {
                    newlySelectedText = changedItem.Text;
                    if (changedItem.Tag != null && ((Tag)changedItem.Tag).Answer != null && ((Tag)changedItem.Tag).Answer.IsOtherSpecify)
                    {
                        CurrSubjectAnswer.AddValueDisplayOtherSpecify(((Tag)changedItem.Tag).Answer.ID, changedItem.Text);
                        otherSpecUpdated = true;
                        useTop = true;
                    }
                    else if (mOtherAnswerKey.ContainsKey(changedItem.TextID))
                    {
                        CurrSubjectAnswer.AddValueDisplayOtherSpecifyKey(changedItem.TextID, changedItem.Text);
                        mOtherAnswerKeySelected = changedItem.TextID;
                        otherSpecUpdated = true;
                        useTop = true;
                    }
                    else
                    {
                        CurrSubjectAnswer.AddValueDisplay(changedItem.TextID, changedItem.Text);
                    }
                }

                // With KeepClickOrder, the answer rebuilt from the list's order is replaced by the
                // copy of the earlier answer with only the clicked item added or removed. The
                // replacement happens only when that copy actually changes; otherwise the rebuilt
                // answer stays.
                if (this.LogicQuestion.KeepClickOrder)
                {
                    Tag t = changedItem != null ? (Tag)changedItem.Tag : null;
                    if (t != null)
                    {
                        if (reRender)
                        {
                            if (t.Answer != null && t.Answer.IsOtherSpecify)
                            {
                                if (!originalValueDisplay.ExistValueDisplayOtherSpecify(t.Answer.ID))
                                {
                                    originalValueDisplay.AddOtherSpecify(t.Answer.ID, changedItem.Text);
                                    CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                }
                            }
                            else if (mOtherAnswerKey.ContainsKey(t.Value))
                            {
                                if (!originalValueDisplay.ExistValueDisplayOtherSpecifyKey(t.Value))
                                {
                                    originalValueDisplay.AddOtherSpecifyKey(t.Value, changedItem.Text);
                                    CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                }
                            }
                            else if (!originalValueDisplay.ExistValueDisplay(t.Value))
                            {
                                originalValueDisplay.AddValueDisplay(t.Value, changedItem.Text);
                                CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                            }
                        }
                        else
                        {
                            if (t.Answer != null && t.Answer.IsOtherSpecify)
                            {
                                if (originalValueDisplay.ExistValueDisplayOtherSpecify(t.Answer.ID))
                                {
                                    originalValueDisplay.RemoveOtherSpecify(t.Answer.ID);
                                    CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                }
                            }
                            else if (mOtherAnswerKey.ContainsKey(t.Value))
                            {
                                if (originalValueDisplay.ExistValueDisplayOtherSpecifyKey(t.Value))
                                {
                                    originalValueDisplay.RemoveOtherSpecifyKey(t.Value);
                                    CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                }
                            }
                            else if (originalValueDisplay.ExistValueDisplay(t.Value))
                            {
                                originalValueDisplay.RemoveValueDisplay(t.Value);
                                CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                            }
                        }
                    }
                }

                // The relayout is told whether the change focused an other-specify entry.
                ListSourceRearrangeArgs len = new ListSourceRearrangeArgs();
                len.FocusOtherSpec = useTop;
                this.DoRelayout(len);
                // For a newly checked other-specify item, the edit dialog opens with the current
                // text and the item's text. If other-specify entries were only carried over, their
                // stored text is written back with NUL characters removed.
                if (useTop)
                {
                    OnSmallEditClick(sender, null, null, mOtherSpecText, RTL, newlySelectedText, null);
                }
                else if (otherSpecUpdated)
                {
                    CurrSubjectAnswer.SetAdditionalText(mOtherSpecText.Replace("\0", ""), false);
                }
                this.ErrorMsg = string.Empty;
                this.AnswerPanel.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Sets other answer.
        /// </summary>
        /// <param name="inSender">Sender</param>
        /// <param name="inTopicID">Topic id</param>
        /// <param name="inAnswerID">Answer id</param>
        /// <param name="inComment">Comment</param>
        public override void SetAnswerComment(object inSender, int? inTopicID, int? inAnswerID, string inComment, bool inIsOtherSpecify, object inExtra)
        {
            // Only other-specify comments are handled. Single selection reports the answer at
            // once, while multiple selection only stores the text.
            if (inIsOtherSpecify)
            {
                mOtherSpecText = inComment;
                CurrSubjectAnswer.SetAdditionalText(mOtherSpecText, false);
                if (!mIsCheckedList)
                {
                    OnAnswered(ExecuteEngines.IdxChangeEventArgs.CreateEmptyArgs());
                    OnAnswerUpdated();
                }
            }
        }

        /// <summary>
        /// Single-selection auto-complete: the answer is reset and refilled with the selected item
        /// under its kind. A null item leaves the answer empty but is still reported as answered.
        /// Choosing either kind of other-specify item opens the edit dialog instead of reporting.
        /// </summary>
        private void mTextBoxAutoComplete_IndexChanged(object sender, AutoCompleteTextBox.AutoCompleteEventArgs inArgs)
        {
            if (mRendered)
            {
                ResetSubjectAnswer();
                bool otherSpecUpdated = false;
                String selItemForOtherSpec = String.Empty;
                if (inArgs.Item != null)
                {
                    selItemForOtherSpec = inArgs.Item.Text;
                    if (inArgs.Item.Tag != null && ((Tag)inArgs.Item.Tag).Answer != null && ((Tag)inArgs.Item.Tag).Answer.IsOtherSpecify)
                    {
                        CurrSubjectAnswer.AddValueDisplayOtherSpecify(((Tag)inArgs.Item.Tag).Answer.ID, inArgs.Item.Text);
                        otherSpecUpdated = true;
                    }
                    else if (!mOtherAnswerKey.ContainsKey(inArgs.Item.TextID))
                    {
                        CurrSubjectAnswer.AddValueDisplay(inArgs.Item.TextID, inArgs.Item.Text);
                    }
                    else
                    {
                        CurrSubjectAnswer.AddValueDisplayOtherSpecifyKey(inArgs.Item.TextID, inArgs.Item.Text);
                        mOtherAnswerKeySelected = inArgs.Item.TextID;
                        otherSpecUpdated = true;
                    }
                }
                this.ErrorMsg = string.Empty;
                if (otherSpecUpdated)
                {
                    OnSmallEditClick(sender, null, null, mOtherSpecText, RTL, selItemForOtherSpec, null);
                }
                else
                {
                    OnAnswered(ExecuteEngines.IdxChangeEventArgs.CreateEmptyArgs());
                    OnAnswerUpdated();
                }
            }
        }

        /// <summary>
        /// Shared click handler for radio buttons and check boxes. It copies the stored answer,
        /// resets it, and rebuilds it from every checked button, or from the first checked radio.
        /// </summary>
        private void answerChanged_Radio(object sender, EventArgs e)
        {
            if (mRendered)
            {
                this.AnswerPanel.SuspendLayout();
                bool useTop = false;
                bool otherSpecUpdated = false;
                String selItemForOtherSpec = String.Empty;

                ValueDisplays originalValueDisplay = this.GetSafeValueDisplay().Clone();

                ResetSubjectAnswer();

                IButtonBase cb = sender as IButtonBase;

                bool reRender = false;

                if (mIsCheckedList)
                {
                    // reRender is true when the click left the box checked. useTop is set from
                    // each checked other-specify box in turn, and is true only when that box is
                    // the one clicked. Unchecking therefore never opens the editor.
                    reRender = (cb != null) && (cb as ICheckBox).Checked;
                    IButtonBase icb;
                    for (int i = 0; i < mRadios.Count; i++)
                    {
                        icb = mRadios[i] as IButtonBase;
                        if (icb != null && (icb as ICheckBox).Checked)
                        {
                            Tag t = (Tag)(icb as IControl).Tag;
                            selItemForOtherSpec = icb.Text;
                            if (t.Answer != null && t.Answer.IsOtherSpecify)
                            {
                                CurrSubjectAnswer.AddValueDisplayOtherSpecify(t.Answer.ID, icb.Text);
                                useTop = (cb == icb);
                                otherSpecUpdated = true;
                            }
                            else if (mOtherAnswerKey.ContainsKey(t.Value))
                            {
                                CurrSubjectAnswer.AddValueDisplayOtherSpecifyKey(t.Value, icb.Text);
                                mOtherAnswerKeySelected = t.Value;
                                useTop = (cb == icb);
                                otherSpecUpdated = true;
                            }
                            else
                            {
                                CurrSubjectAnswer.AddValueDisplay(t.Value, icb.Text);
                            }
                        }
                    }
                    // The same KeepClickOrder rule as in the list handler: the earlier answer gets
                    // only the clicked box added or removed, and it replaces the rebuilt answer
                    // only when it changes.
                    if (this.LogicQuestion.KeepClickOrder)
                    {
                        Tag t = cb != null ? (Tag)(cb as IControl).Tag : null;
                        if (t != null)
                        {
                            if (reRender)
                            {
                                if (t.Answer != null && t.Answer.IsOtherSpecify)
                                {
                                    if (!originalValueDisplay.ExistValueDisplayOtherSpecify(t.Answer.ID))
                                    {
                                        originalValueDisplay.AddOtherSpecify(t.Answer.ID, cb.Text);
                                        CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                    }
                                }
                                else if (mOtherAnswerKey.ContainsKey(t.Value))
                                {
                                    if (!originalValueDisplay.ExistValueDisplayOtherSpecifyKey(t.Value))
                                    {
                                        mOtherAnswerKeySelected = t.Value;
                                        originalValueDisplay.AddOtherSpecifyKey(t.Value, cb.Text);
                                        CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                    }
                                }
                                else if (!originalValueDisplay.ExistValueDisplay(t.Value))
                                {
                                    originalValueDisplay.AddValueDisplay(t.Value, cb.Text);
                                    CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                }
                            }
                            else
                            {
                                if (t.Answer != null && t.Answer.IsOtherSpecify)
                                {
                                    if (originalValueDisplay.ExistValueDisplayOtherSpecify(t.Answer.ID))
                                    {
                                        originalValueDisplay.RemoveOtherSpecify(t.Answer.ID);
                                        CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                    }
                                }
                                else if (mOtherAnswerKey.ContainsKey(t.Value))
                                {
                                    if (originalValueDisplay.ExistValueDisplayOtherSpecifyKey(t.Value))
                                    {
                                        originalValueDisplay.RemoveOtherSpecifyKey(t.Value);
                                        CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                    }
                                }
                                else if (originalValueDisplay.ExistValueDisplay(t.Value))
                                {
                                    originalValueDisplay.RemoveValueDisplay(t.Value);
                                    CurrSubjectAnswer.ValueDisplay = originalValueDisplay;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Only the first checked radio is stored. The editor opens only when the click
                    // itself checked an other-specify radio. otherSpecUpdated stays false in this
                    // branch.
                    reRender = (cb != null) && (cb as IRadioButton).Checked;
                    IButtonBase icb;
                    for (int i = 0; i < mRadios.Count; i++)
                    {
                        icb = mRadios[i] as IButtonBase;
                        if (icb != null && (icb as IRadioButton).Checked)
                        {
                            Tag t = (Tag)(icb as IControl).Tag;
                            selItemForOtherSpec = icb.Text;
                            if (t.Answer != null && t.Answer.IsOtherSpecify)
                            {
                                CurrSubjectAnswer.AddValueDisplayOtherSpecify(t.Answer.ID, icb.Text);
                                useTop = reRender && (cb == icb);
                            }
                            else if (mOtherAnswerKey.ContainsKey(t.Value))
                            {
                                CurrSubjectAnswer.AddValueDisplayOtherSpecifyKey(t.Value, icb.Text);
                                useTop = reRender && (cb == icb);
                                mOtherAnswerKeySelected = t.Value;
                            }
                            else
                            {
                                CurrSubjectAnswer.AddValueDisplay(t.Value, icb.Text);
                            }
                            break;
                        }
                    }
                }
                ListSourceRearrangeArgs len = new ListSourceRearrangeArgs();
                len.FocusOtherSpec = useTop;
                this.DoRelayout(len);

                if (useTop)
                {
                    OnSmallEditClick(sender, null, null, mOtherSpecText, RTL, selItemForOtherSpec, null);
                }
                else if (otherSpecUpdated)
                {
                    CurrSubjectAnswer.SetAdditionalText(mOtherSpecText.Replace("\0", ""), false);
                }
                this.ErrorMsg = string.Empty;
                this.AnswerPanel.ResumeLayout(true);
                // Single selection is reported at once unless the editor opened; in that case
                // SetAnswerComment reports once the other-specify text arrives.
                if (!mIsCheckedList && !useTop)
                {
                    OnAnswered(ExecuteEngines.IdxChangeEventArgs.CreateEmptyArgs());
                    OnAnswerUpdated();
                }
            }

        }

        /// <summary>
        /// Answer is set only for the question's own other-specify entry and is null for data
        /// items. Value is the data list value, or that answer's ID as a string.
        /// </summary>
        private class Tag
        {
            public Answer Answer;
            public string Value;

            public Tag(Answer inAnswer, string inValue)
            {
                Answer = inAnswer;
                Value = inValue;
            }
        }

        /// <summary>
        /// Runs once per start: it switches itself off, then focuses the auto-complete box when
        /// that layout is in use.
        /// </summary>
        private void mTimer_Tick(object sender, EventArgs e)
        {
            mTimer.Enabled = false;
            //users claim to have issues with focus is on multi select on a combobox
            if ((mListRenderMode == eAmericanRenderMode.AutoComplete) || (mListRenderMode == eAmericanRenderMode.AutoCompletePartial))
            {
                mTextBoxAutoComplete.Focus();
            }
        }

        /// <summary>
        /// An unanswered question gets the select-an-answer text. An answered but invalid one gets
        /// the range text with RangeMin and RangeMax inserted; for example, 1 and 3 fill its two
        /// placeholders. If the survey text is not a valid format string, the resource string is
        /// used instead. When other-specify text is missing, its message replaces the range
        /// message.
        /// </summary>
        protected override void UpdateErrorMsgNew()
        {
            if (!WasAnsweredCorrectly)
            {
                if (!WasAnswered)
                {
                    ErrorMsg = UILogic.GetSurveyText(this.PocketSurvey, eUIPartsSubType.QuestionsErrMsgSelectAnswer);
                }
                else
                {
                    String range = UILogic.GetSurveyText(this.PocketSurvey, eUIPartsSubType.QuestionsErrMsgSelectBetween);
                    try
                    {
                        ErrorMsg = String.Format(range, RangeMin, RangeMax);
                    }
                    catch
                    {
                        //if the survey text is not a valid format string we still want an error message.
                        ErrorMsg = String.Format(ResMgr.GetString(PocketQuestion.eQuestionStrings.QuestionsErrMsgSelectBetween), RangeMin, RangeMax);
                    }

                    //If the range not is satisfied it overrides the other specify message when both other specify and range errors exist.
                    if (!SpecificAllRequiredOtherSpecProvided())
                    {
                        ErrorMsg = UILogic.GetSurveyText(this.PocketSurvey, eUIPartsSubType.QuestionsErrMsgOtherSpecEmpty);
                    }
                }
            }
        }

        private void mTextBox_GotFocus(object sender, EventArgs e)
        {
            // Focusing the text box brings up the keyboard.
            SetKeyBoard(true);
        }

        /// <summary>
        /// focus
        /// </summary>
        public override void Enter()
        {
            base.Enter();
        }

        protected override bool HasHardValidations
        {
            // Hard validation applies only to multiple selection, and only once at least one value
            // is stored.
            get
            {
                return mIsCheckedList && CurrSubjectAnswer.ValueDisplay.ValueDisplay.Count > 0;
            }
        }

        public override bool WasAnswered
        {
            // Requires at least one stored value on top of the base check, so a reset answer
            // counts as unanswered.
            get
            {
                return base.WasAnswered && CurrSubjectAnswer.ValueDisplay.ValueDisplay.Count > 0;
            }
        }

        protected override bool SpecificAllRequiredOtherSpecProvided(out IAnswer outAnswer, out eOtherSpecifyError outError)
        {
            // The out values are always None and null here. The result is true when no
            // other-specify entry is stored, matched by mOtherAnswerId or mOtherAnswerKeySelected,
            // or when the additional text is not empty.
            outAnswer = null;
            outError = eOtherSpecifyError.None;
            return !CurrSubjectAnswer.ValueDisplay.HasOtherSpec(mOtherAnswerId, mOtherAnswerKeySelected) ||
                   CurrSubjectAnswer.GetAdditionalText(mLogicQuestion) != string.Empty;
        }

        protected override bool SpecificWasAnsweredCorrectly
        {
            // A missing or empty data list always passes. Otherwise the stored count must lie
            // within RangeMin..RangeMax and any other-specify entry must have its text, so
            // RangeMin 1, RangeMax 3 with 4 stored values fails.
            get
            {
                return (mSimpleDataList == null || mSimpleDataList.Items.Length == 0 ||
                         (CurrSubjectAnswer.ValueDisplay.ValueDisplay.Count >= RangeMin &&
                         CurrSubjectAnswer.ValueDisplay.ValueDisplay.Count <= RangeMax &&
                         SpecificAllRequiredOtherSpecProvided()));
            }
        }
    }
}
