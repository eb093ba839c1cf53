/*
 * Renders one free-text survey question into AnswerPanel and keeps CurrSubjectAnswer in step with
 * it, using one of four input styles: a text box (plain, numeric or password, optionally with
 * special-code radios beside it), a signature pad, a paint-on-image canvas, or a pick-from-list
 * control shown as combo, list box, autocomplete box or radio set. Render first calls InitRender,
 * which runs the base render and then the single InitRender* builder matching the question flags;
 * Render then loads the stored answer into the new controls and adds them to the panel.
 * ReArrangeControls lays them out and returns the used height whenever the base class asks. Event
 * handlers write input back to CurrSubjectAnswer and raise OnAnswerUpdated or OnAnswered, and
 * AnswerChanged also stores drawn signatures as attachments. SpecificWasAnsweredCorrectly and
 * UpdateErrorMsgNew apply the answered and length rules, and DetachSpecific drops the controls so
 * the next Render builds a fresh set.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;
using System.Drawing;
using HtmlRenderer;
using System.Globalization;

using SurveyToGo.ExecuteEngines;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Resources;
using SurveyToGo.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.PCQuestionsGUI
{
    public sealed partial class QuestionFreeText : PocketQuestion
    {
        #region Members

        //for Long Text
        private Label mLabelTxtLen;

        //for single text, and option answer from list with textbox
        private IBeforeAfterTextBox mTextBox;

        //for signiture/draw
        private SignatureControl mSign;
        /// <summary>
        /// Button placed under the signature or paint canvas; clicking it empties both the drawn
        /// lines and the stored text answer.
        /// </summary>
        private Button mSignClear;

        /// <summary>
        /// Either one radio per list item (radio list mode) or the special-code radios beside the
        /// text box; each Tag holds the list value or the code id, and loops skip null entries.
        /// </summary>
        private List<IControl> mRadios;

        //option answer from list
        private ComboBox mCombo;
        /// <summary>
        /// List fetched from the engine in InitRenderFromList; its Items supply the Display and
        /// Value pairs for every list style.
        /// </summary>
        private SimpleDataList mSimpleDataList;

        /// <summary>
        /// Only a starting value; GetDataList overwrites it through its out parameter on each list
        /// render.
        /// </summary>
        private eAmericanRenderMode mListRenderMode = eAmericanRenderMode.AutoComplete;
        /// <summary>
        /// Typing box for the autocomplete modes; it drives mList as its suggestion list.
        /// </summary>
        private AutoCompleteTextBox mTextBoxAutoComplete;
        /// <summary>
        /// Display/value pairs built from mSimpleDataList for the autocomplete box; filled only
        /// while null, and DetachSpecific clears it.
        /// </summary>
        private AutoCompleListItem[] mItems;
        /// <summary>
        /// 50 ms one-shot timer whose tick disables itself and focuses the autocomplete box.
        /// </summary>
        private Timer mTimer;

        //list style input
        private ListBox mList;

        //for both single text + special QT QS radios
        private bool mHasRadiosAndText;

        #endregion Members

        #region ctor

        /// <summary>
        /// mUsesSIP starts true only for the text-entry styles; ReArrangeControls and Enter
        /// overwrite it later.
        /// </summary>
        public QuestionFreeText(Question inBaseQues)
            : base(inBaseQues)
        {
            mUsesSIP = !inBaseQues.ShowAsSignature && !inBaseQues.ShowAsPaintOnImage;
        }

        #endregion ctor




        #region Events/EventHandlers

        /// <summary>
        /// Tears down the controls of the last render so the next InitRender can build new ones.
        /// </summary>
        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            // The timer is disposed here and nulled so a repeated detach skips it.
            if (mTimer != null)
            {
                mTimer.Dispose();
                mTimer = null;
            }

            // The length label is disposed here only when it has no parent, which is the case when
            // Render never added it because no length limit applies.
            if (mLabelTxtLen != null && mLabelTxtLen.Parent == null)
            {
                mLabelTxtLen.Dispose();
                mLabelTxtLen = null;
            }

            // The remaining control references are only cleared; the next Render creates
            // replacements.
            mSimpleDataList = null;
            mTextBox = null;
            mSign = null;
            mSignClear = null;
            mRadios = null;
            mCombo = null;
            mTextBoxAutoComplete = null;
            mItems = null;
            mList = null;
        }

        #endregion Events/EventHandlers

        #region Methods

        public override void Render()
        {
            InitRender();

            // A code answer keeps its value in IDAnswer, so the text box starts empty instead of
            // showing stale text.
            string lAnswer = CurrSubjectAnswer.HasCode ? string.Empty : CurrSubjectAnswer.TextAnswer;
            // Modes without radios get an empty list so the shared loop below is a no-op.
            List<IControl> lRadios = mRadios ?? new List<IControl>();

            if (base.LogicQuestion.AnswerFromList)
            {
                // FindIndex yields -1 when no item value equals the stored answer, which leaves
                // the combo or list with no selection.
                int lSelected = Array.FindIndex(mSimpleDataList.Items, inItem => inItem.Value == lAnswer);

                if (mListRenderMode == eAmericanRenderMode.Combo)
                {
                    mCombo.SelectedIndex = lSelected;
                    AnswerPanel.Controls.Add(mCombo);
                }
                else if (mListRenderMode == eAmericanRenderMode.List)
                {
                    mList.SelectedIndex = lSelected;
                    AnswerPanel.Controls.Add(mList);
                }
                else if (mListRenderMode == eAmericanRenderMode.AutoComplete ||
                            mListRenderMode == eAmericanRenderMode.AutoCompletePartial)
                {
                    mTextBoxAutoComplete.SetSelected(lAnswer);
                    AnswerPanel.Controls.Add(mTextBoxAutoComplete);
                    AnswerPanel.Controls.Add(mList);
                }
            }
            else if (base.LogicQuestion.ShowAsSignature || base.LogicQuestion.ShowAsPaintOnImage)
            {
                // The drawing is stored in TextAnswer as text and parsed back into point lines
                // here.
                mSign.Lines = SignatureControl.GetStringAsPointList(lAnswer);
                AnswerPanel.Controls.Add(mSign);
                AnswerPanel.Controls.Add(mSignClear);
            }
            else
            {
                mTextBox.Text = lAnswer;
                AnswerPanel.Controls.Add(mTextBox.Ctrl);

                // The label joins the panel only when a minimum or maximum length applies;
                // otherwise it stays unparented.
                if (base.LimitFreeText || base.LimitFreeTextMin)
                {
                    UpdateLabelTxtLen();
                    AnswerPanel.Controls.Add(mLabelTxtLen);
                }

                int lCode;
                // lAnswer is reused for the radio loop: with a stored code it becomes the code id
                // as text, e.g. IDAnswer 98 gives "98" and checks the radio tagged 98; otherwise
                // null, so no radio is checked.
                lAnswer = CurrSubjectAnswer.HasCode && GetSafeIDAnswer(-1, out lCode) ? lCode.ToString() : null;
            }

            //radios of a list, or the special codes beside the text box
            foreach (IControl lControl in lRadios)
            {
                // In radio list mode lAnswer is still the text answer, so the radio whose Tag
                // equals the stored list value is checked.
                if (lControl is IButtonBase)
                {
                    ((IButtonBase)lControl).Checked = lControl.Tag.ToString() == lAnswer;
                }

                if (lControl != null)
                {
                    AnswerPanel.Controls.Add(lControl.Control);
                }
            }

            // Layout runs only after every control for the chosen mode is in the panel.
            DoRelayout(null);
        }

        private void InitRender()
        {
            // The base render runs before the builders, which then read AnswerFont, MaxWidth and
            // RTL.
            base.Render();

            // Checks run in the same order as Render: list first, then signature, then paint on
            // image, so a list question ignores the drawing flags.
            if (base.LogicQuestion.AnswerFromList)
            {
                InitRenderFromList();
            }
            else
            {
                if (base.LogicQuestion.ShowAsSignature)
                {
                    InitRenderSigniture();
                }
                else if (base.LogicQuestion.ShowAsPaintOnImage)
                {
                    InitRenderShowAsPaintOnImage();
                }
                else
                {
                    InitRenderTextBox();
                }
            }
        }

        /// <summary>
        /// Chooses the text control for a question. Before/after texts are formatted through the
        /// execution provider, and any non-empty one forces the SPNumEditWrapper, which shows them.
        /// Numeric or integer input picks a separator-aware numeric box when separators are shown,
        /// otherwise a paste-blocking box; other input picks a touch or simple text box. Example:
        /// numeric with after text "kg" and separators gives SPNumEditWrapper with thousands
        /// allowed; plain text with neither text gives SimpleTextBox.
        /// </summary>
        public static IBeforeAfterTextBox CreateBox(PocketQuestion inQuestion)
        {
            IBeforeAfterTextBox lReturnControl;
            bool lIsNumeric;
            string lTxtBefore;
            string lTxtAfter;
            Question lQuestion = inQuestion.LogicQuestion;

            lIsNumeric = lQuestion.OnlyNumericInput || lQuestion.OnlyIntegerInput;
            lTxtBefore = inQuestion.ExecutionProvider.BeforeText;
            lTxtAfter = inQuestion.ExecutionProvider.AfterText;

            if (!string.IsNullOrEmpty(lTxtBefore))
            {
                lTxtBefore = inQuestion.ExecutionProvider.Format(lTxtBefore);
            }

            if (!string.IsNullOrEmpty(lTxtAfter))
            {
                lTxtAfter = inQuestion.ExecutionProvider.Format(lTxtAfter);
            }

            bool lTouchTextBox = GenInfo.TouchEnabledTextBox;

            // Wrapper path: every branch here produces an SPNumEditWrapper so the before/after
            // texts can be set on it below.
            if (!string.IsNullOrEmpty(lTxtAfter) || !string.IsNullOrEmpty(lTxtBefore))
            {
                if (lIsNumeric)
                {
                    if (inQuestion.LogicQuestion.EffectiveShowNumericSeparators)
                    {
                        lReturnControl = Collector.Create(new SPNumEditWrapper(lTouchTextBox));
                        ((SPNumEditWrapper)lReturnControl).AllowThousands = true;
                        ((SPNumEditWrapper)lReturnControl).InputType = eSPNumEditType.TextBoxAllowEmpty;
                    }
                    else
                    {
                        // Numeric input without separators wraps a NoPasteTextBox so the
                        // before/after texts can still be shown.
                        lReturnControl = Collector.Create(new SPNumEditWrapper(new NoPasteTextBox(lTouchTextBox), lTouchTextBox));
                    }
                }
                else
                {
                    lReturnControl = Collector.Create(new SPNumEditWrapper(new ControlLib.TouchTextBox.TouchTextBox(lTouchTextBox), lTouchTextBox));
                }

                lReturnControl.AfterText = lTxtAfter;
                lReturnControl.BeforeText = lTxtBefore;
            }
            else if (lIsNumeric)
            {
                if (inQuestion.LogicQuestion.EffectiveShowNumericSeparators)
                {
                    lReturnControl = Collector.Create(new SPNumEditWrapper(lTouchTextBox));
                    ((SPNumEditWrapper)lReturnControl).AllowThousands = true;
                    ((SPNumEditWrapper)lReturnControl).InputType = eSPNumEditType.TextBoxAllowEmpty;
                }
                else
                {
                    lReturnControl = Collector.Create(new NoPasteTextBox(lTouchTextBox));
                }
            }
            else
            {
                lReturnControl = Collector.Create(new SimpleTextBox(lTouchTextBox));
            }

            // Numeric boxes get an empty context menu; multi-line settings apply only to
            // non-numeric boxes not marked single-line.
            if (lIsNumeric)
            {
                lReturnControl.ContextMenu = new ContextMenu();
            }
            else if (!inQuestion.LogicQuestion.SingleLineTextBox)
            {
                lReturnControl.Multiline = true;
                lReturnControl.ShortcutsEnabled = true;
                lReturnControl.ScrollBars = ScrollBars.Vertical;
                lReturnControl.WordWrap = true;
            }

            if (inQuestion.LogicQuestion.ShowAsPassword)
            {
                lReturnControl.PasswordChar = '*';
            }

            lReturnControl.Font = inQuestion.AnswerFont;
            // Return is accepted for all boxes, including single-line ones.
            lReturnControl.AcceptsReturn = true;
            return lReturnControl;
        }

        private void InitRenderTextBox()
        {
            mLabelTxtLen = Collector.Create(new Label());
            mTextBox = CreateBox(this);
            // The provider's read-only state decides whether the user can type at all.
            mTextBox.ReadOnly = ExecutionProvider.ReadOnly(null);
            mTextBox.BorderStyle = BorderStyle.FixedSingle;
            mTextBox.TextChanged += answerChanged;
            mTextBox.KeyPress += mTextBox_KeyPress;
            mTextBox.GotFocus += mTextBox_GotFocus;

            // (5,3) is the same origin every primary answer control uses.
            mTextBox.Location = new Point(5, 3);

            //Base class already takes care of disposing this
            mLabelTxtLen.Font = AnswerFont;
            mLabelTxtLen.Left = mTextBox.Left;
            mLabelTxtLen.Height = FontLib.PCAnswerFonts.ScaleByFont(16);

            // Code answers beside the text box become radios; mHasRadiosAndText lets answerChanged
            // uncheck them once text is typed.
            if (Answers.Count > 0)
            {
                mHasRadiosAndText = true;
                mRadios = UIHelper.InitRenderRadios(this, Answers, base.InvisibleAnswerIndices, CodesRadioChanged, ForceParamsRows, MaxWidth);
            }
        }

        /// <summary>
        /// Checking a code radio drops any typed text and records the code: ScaleID comes from the
        /// question and IDAnswer from the radio Tag, with HasCode set. Clearing the box may raise
        /// TextChanged, but because the new text is empty answerChanged leaves the radios checked.
        /// Unchecking only clears the answer when the single code is shown as a checkbox.
        /// </summary>
        private void CodesRadioChanged(object sender, EventArgs inArgs)
        {
            if (mRendered && sender is IButtonBase)
            {
                if (((IButtonBase)sender).Checked)
                {
                    //we selected a special codes
                    ResetSubjectAnswer();
                    ErrorMsg = string.Empty;

                    mTextBox.Text = string.Empty;
                    CurrSubjectAnswer.ScaleID = mLogicQuestion.ScaleID;
                    CurrSubjectAnswer.IDAnswer = (int)((IControl)sender).Tag;
                    CurrSubjectAnswer.HasCode = true;
                    OnAnswerUpdated();
                }
                else if (ShouldShowSingleAsCheckbox)
                {
                    ResetSubjectAnswer();
                    ErrorMsg = string.Empty;
                    OnAnswerUpdated();
                }
            }
        }

        /// <summary>
        /// Builds the paint-on-image canvas: red pen over the first picture attachment or a blank
        /// white page, sized to MaxWidth by the requested answer height less 50.
        /// </summary>
        private void InitRenderShowAsPaintOnImage()
        {
            mSign = new SignatureControl();
            Bitmap lBmp = GetQuestionBGPic();

            mSign.SetColor(Color.Red);

            if (lBmp != null)
            {
                mSign.SetBGImage(lBmp);
                // The bitmap is disposed right after SetBGImage, so the canvas must not depend on
                // this instance afterwards.
                lBmp.Dispose();
            }

            mSign.Location = new Point(5, 3);
            mSign.Size = new Size(MaxWidth, QuestionAnswerRequestedSize - 50);

            mSignClear = new Button();

            if (RTL)
            {
                // In right-to-left layouts the clear button's right edge lines up with the
                // canvas's right edge; otherwise their left edges match.
                mSignClear.Location = new Point(mSign.Right - mSignClear.Width, mSign.Bottom + 3);
            }
            else
            {
                mSignClear.Location = new Point(mSign.Left, mSign.Bottom + 3);
            }

            mSignClear.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionFreeTextSignatureClearButton);
            mSignClear.Click += clrBtn_Click;
        }

        /// <summary>
        /// Plain signature pad with a fixed 207 by 120 drawing area and the same clear button
        /// placement as the paint canvas.
        /// </summary>
        private void InitRenderSigniture()
        {
            mSign = new SignatureControl();

            mSign.Location = new Point(5, 3);
            mSign.Size = new Size(207, 120);
            mSignClear = new Button();

            if (RTL)
            {
                mSignClear.Location = new Point(mSign.Right - mSignClear.Width, mSign.Bottom + 3);
            }
            else
            {
                mSignClear.Location = new Point(mSign.Left, mSign.Bottom + 3);
            }

            mSignClear.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionFreeTextSignatureClearButton);
            mSignClear.Click += clrBtn_Click;
        }

        private void InitRenderFromList()
        {
            // The engine returns both the items and the render mode; the mode picks which branch
            // below builds controls.
            mSimpleDataList = base.Engine.GetDataList(this, out mListRenderMode);

            if (mListRenderMode == eAmericanRenderMode.Combo)
            {
                mCombo = Collector.Create(new ComboBox());
                mCombo.Visible = true;
                mCombo.Location = new Point(5, 3);
                mCombo.Font = AnswerFont;
                mCombo.DropDown += UIHelper.ComboDropdown_MatchWidth;

                if (base.RTL)
                {
                    mCombo.RightToLeft = RightToLeft.Yes;
                }

                // DropDownList stops free typing, so only list items can become the answer.
                mCombo.DropDownStyle = ComboBoxStyle.DropDownList;

                for (int i = 0; i < mSimpleDataList.Items.Length; i++)
                {
                    mCombo.Items.Add(mSimpleDataList.Items[i]);
                }

                mCombo.SelectedIndexChanged += answerChanged_combo;
            }
            else if (mListRenderMode == eAmericanRenderMode.List)
            {
                mList = Collector.Create(new ListBox());
                mList.Visible = true;
                mList.Location = new Point(5, 3);
                // This height is only initial; ReArrangeControls sets it from the requested answer
                // size.
                mList.Height = 195;
                mList.Font = AnswerFont;
                mList.HorizontalScrollbar = !mLogicQuestion.DoNotShowHScrollInList;

                if (base.RTL)
                {
                    mList.RightToLeft = RightToLeft.Yes;
                }

                for (int i = 0; i < mSimpleDataList.Items.Length; i++)
                {
                    mList.Items.Add(mSimpleDataList.Items[i]);
                }

                mList.SelectedIndexChanged += answerChanged_list;
            }
            else if (mListRenderMode == eAmericanRenderMode.AutoComplete ||
                        mListRenderMode == eAmericanRenderMode.AutoCompletePartial)
            {
                bool lTouchTextBox = GenInfo.TouchEnabledTextBox;
                mTextBoxAutoComplete = Collector.Create(new AutoCompleteTextBox(lTouchTextBox));
                mTextBoxAutoComplete.SearchModeStartsWith = mLogicQuestion.AutoCompleteModeStartsWith;

                if (mListRenderMode == eAmericanRenderMode.AutoCompletePartial)
                {
                    // Partial mode adds the FilterAfter value and a localized PartialListText to
                    // the box.
                    mTextBoxAutoComplete.PartialList = true;
                    mTextBoxAutoComplete.FilterAfter = mLogicQuestion.AutoCompleteLongFilterAnswersAfter;
                    mTextBoxAutoComplete.PartialListText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAutoCompleteLong);
                }

                mTextBoxAutoComplete.Visible = true;
                mTextBoxAutoComplete.Location = new Point(5, 3);
                mTextBoxAutoComplete.Font = AnswerFont;
                mTextBoxAutoComplete.GotFocus += mTextBox_GotFocus;
                mTextBoxAutoComplete.IndexChanged += mTextBoxAutoComplete_IndexChanged;

                if (RTL)
                {
                    mTextBoxAutoComplete.TextAlign = HorizontalAlignment.Right;
                    mTextBoxAutoComplete.Multiline = true;
                }

                //set after Multiline = true (or it'll autoheight, which looks bleh b/c we dont want any big empty space)
                mTextBoxAutoComplete.Height = (int)(AnswerFont.GetHeight() * 1.1);

                // Here mList is the suggestion list the autocomplete box fills and reads; Render
                // adds it to the panel next to the box.
                mList = Collector.Create(new ListBox());
                mList.Font = AnswerFont;

                mTimer = new Timer();
                mTimer.Interval = 50;
                mTimer.Tick += mTimer_Tick;

                mList.Left = 5;
                // Initial size only; ReArrangeControls sets the list width to MaxWidth and its
                // height from the requested answer size.
                mList.Size = new Size(MaxWidth + 12, 110);

                if (mItems == null) //create a cached version so dll doesnt contain unsafe code
                {
                    mItems = new AutoCompleListItem[mSimpleDataList.Items.Length];

                    for (int i = 0; i < mSimpleDataList.Items.Length; i++)
                    {
                        mItems[i] = new AutoCompleListItem(mSimpleDataList.Items[i].Display, mSimpleDataList.Items[i].Value);
                    }
                }

                mTextBoxAutoComplete.SetItemsAndListBox(mItems, mList, false);
                mList.HorizontalScrollbar = !mLogicQuestion.DoNotShowHScrollInList;
            }
            else //radio button
            {
                // Radio list mode: one radio per item, Display as text and Value as Tag, so
                // answerChanged_Radio can store the Value.
                mRadios = new List<IControl>();

                mRadios.Capacity = mSimpleDataList.Items.Length;

                for (int i = 0; i < mSimpleDataList.Items.Length; i++)
                {
                    IRadioButton lNewRadioButton = null;
                    lNewRadioButton = UIHelper.CreateControl<IRadioButton>(this, null, null, null, HtmlImageLoad);
                    lNewRadioButton.Text = mSimpleDataList.Items[i].Display;
                    lNewRadioButton.Click += answerChanged_Radio;
                    lNewRadioButton.Left = 5;
                    lNewRadioButton.Font = AnswerFont;
                    lNewRadioButton.Tag = mSimpleDataList.Items[i].Value;

                    mRadios.Add(lNewRadioButton);
                }
            }
        }

        /// <summary>
        /// Returns the first picture attachment of the question as a bitmap, or a white bitmap when
        /// there is none or loading throws. In the fallback the canvas border is turned on, since
        /// mSign is already created when InitRenderShowAsPaintOnImage calls this.
        /// </summary>
        private Bitmap GetQuestionBGPic()
        {
            Bitmap lBMPToUse = null;

            try
            {
                if (HasAttachments)
                {
                    AttachViewData[] lAttachs = AttachViewData.CreateFromQuestions(this.Engine, this);

                    foreach (AttachViewData lCurrentAttach in lAttachs)
                    {
                        if (lCurrentAttach.GetViewerType() == eViewerType.Picture)
                        {
                            lBMPToUse = new Bitmap(UILogic.CreateBmp(lCurrentAttach.GetFileName()));
                            break;
                        }
                    }
                }
            }
            catch
            {
                // just default won't apply
            }

            if (lBMPToUse == null)
            {
                if (mSign != null)
                {
                    mSign.ShowBorder = true;
                }

                // Example: a 320 px wide panel and a requested size of 300 give a 320 by 250 page;
                // without a panel the width is 500.
                lBMPToUse = new Bitmap(AnswerPanel != null ? AnswerPanel.ClientSize.Width : 500, QuestionAnswerRequestedSize - 50);

                try
                {
                    using (Graphics lGraph = Graphics.FromImage(lBMPToUse))
                    {
                        lGraph.FillRectangle(Brushes.White, new Rectangle(new Point(0, 0), lBMPToUse.Size));
                    }
                }
                catch
                {
                    //memory
                }
            }

            return lBMPToUse;
        }


        /// <summary>
        /// Layout is the same for every rearrange request, so the arguments are not read.
        /// </summary>
        protected override int ReArrangeAnswerPanel(PocketQuestion.RearrangeArgs inArgs)
        {
            return ReArrangeControls();
        }

        private int ReArrangeControls()
        {
            // Starting at AutoScrollPosition.Y, which is zero or negative once scrolled, keeps
            // controls placed relative to the scrolled content.
            int lReturnHeight = -1, lTempTop = AnswerPanel.AutoScrollPosition.Y;

            if (base.LogicQuestion.AnswerFromList)
            {
                // List modes hide the keyboard here; autocomplete still sets mUsesSIP below.
                SetKeyBoard(false);
                if (mListRenderMode == eAmericanRenderMode.Combo)
                {
                    mCombo.Width = MaxWidth;
                    lReturnHeight = lTempTop = mCombo.Bottom + 5;
                }
                else if (mListRenderMode == eAmericanRenderMode.List)
                {
                    int lHeight = QuestionAnswerRequestedSize - 5;
                    mList.Width = MaxWidth - 5;
                    mList.Height = lHeight;

                    lTempTop = lReturnHeight = mList.Bottom;
                }
                else if (mListRenderMode == eAmericanRenderMode.AutoComplete ||
                            mListRenderMode == eAmericanRenderMode.AutoCompletePartial)
                {
                    int lHeight = QuestionAnswerRequestedSize - 5;
                    mTextBoxAutoComplete.Top = lTempTop;
                    mTextBoxAutoComplete.Width = MaxWidth;
                    mList.Top = mTextBoxAutoComplete.Bottom + 1;
                    mList.Width = MaxWidth;
                    // Example: requested size 300 and a 22 px box give lHeight 295 and a list 295
                    // - 22 - 1 = 272 px high, placed 1 px under the box.
                    mList.Height = lHeight - mTextBoxAutoComplete.Height - 1;
                    lTempTop = lReturnHeight = mList.Bottom;
                }
                else //radio button
                {
                    bool lAddPadding = true;

                    foreach (IControl lControl in mRadios)
                    {
                        if (lControl != null)
                        {
                            // Fixing min and max width to MaxWidth with AutoSize on lets long item
                            // texts wrap and grow in height, not in width.
                            lControl.MinimumSize = lControl.MaximumSize = new Size(MaxWidth, 0);
                            lControl.AutoSize = true;
                        }
                    }

                    int lExtraSpace = base.EffectiveAnswerSpace;

                    foreach (IControl lControl in mRadios)
                    {
                        if (lControl != null)
                        {
                            lControl.Top = lTempTop;

                            if (lAddPadding)
                            {
                                // Each radio moves the next one down by its height plus 5 plus the
                                // base extra spacing; e.g. 30 px high with 4 extra gives 39.
                                lTempTop += lControl.Height + 5 + lExtraSpace;
                                lReturnHeight = lControl.Bottom + 5;
                            }
                        }
                    }
                }
            }
            else if (base.LogicQuestion.ShowAsSignature || base.LogicQuestion.ShowAsPaintOnImage)
            {
                SetKeyBoard(false);
                // The clear button sits under the canvas, so its bottom plus 5 is the used height.
                lReturnHeight = mSignClear.Bottom + 5;
            }
            else
            {
                mTextBox.Width = MaxWidth - 5;

                if (!mLogicQuestion.SingleLineTextBox)
                {
                    if (mLogicQuestion.MediumSizeTextBox)
                    {
                        // Medium boxes are five answer-font lines tall; the font height is
                        // truncated before multiplying, e.g. 18.6 gives 90.
                        mTextBox.Height = (int)(AnswerFont.GetHeight()) * 5;
                    }
                    else
                    {
                        int lToUse = QuestionAnswerRequestedSize - 3;

                        if (base.LimitFreeText || base.LimitFreeTextMin)
                        {
                            // Room for the length label and its 6 px gap is taken from the box so
                            // both fit inside the requested size.
                            lToUse -= (6 + mLabelTxtLen.Height);
                        }

                        mTextBox.Height = lToUse;
                    }
                }

                lReturnHeight = mTextBox.Bottom + 5;

                if (base.LimitFreeText || base.LimitFreeTextMin)
                {
                    mLabelTxtLen.Width = MaxWidth;
                    mLabelTxtLen.Top = mTextBox.Bottom + 6;
                    lReturnHeight = mLabelTxtLen.Bottom;
                }

                // Code radios are placed below the box or label, and the helper returns the new
                // total height.
                lReturnHeight = UIHelper.ReArrangeRadios(this, mRadios, lReturnHeight);
            }

            // After layout mUsesSIP is true only for the autocomplete list modes; Enter sets it
            // back to true for the text box.
            if (mLogicQuestion.AnswerFromList && (mListRenderMode == eAmericanRenderMode.AutoCompletePartial || mListRenderMode == eAmericanRenderMode.AutoComplete))
            {
                mUsesSIP = true;
            }
            else
            {
                mUsesSIP = false;
            }

            return lReturnHeight;
        }

        /// <summary>
        /// Stores the chosen autocomplete item: TextID as the answer and its text as additional
        /// text. A null item leaves the answer reset, yet the updated and answered events still
        /// fire.
        /// </summary>
        private void mTextBoxAutoComplete_IndexChanged(object sender, AutoCompleteTextBox.AutoCompleteEventArgs inArgs)
        {
            if (mRendered)
            {
                ResetSubjectAnswer();

                if (inArgs.Item != null)
                {
                    CurrSubjectAnswer.TextAnswer = inArgs.Item.TextID;
                    CurrSubjectAnswer.SetAdditionalText(inArgs.Item.Text, false);
                }

                ErrorMsg = string.Empty;
                OnAnswerUpdated();
                OnAnswered(IdxChangeEventArgs.CreateEmptyArgs());
            }
        }

        /// <summary>
        /// Only the radio that raised the click and is now checked is stored; its Tag value is the
        /// answer and its text the additional text.
        /// </summary>
        private void answerChanged_Radio(object sender, EventArgs e)
        {
            if (mRendered)
            {
                ResetSubjectAnswer();

                foreach (IControl lControl in mRadios)
                {
                    if (sender.Equals(lControl) && lControl is IButtonBase && ((IButtonBase)lControl).Checked)
                    {
                        CurrSubjectAnswer.TextAnswer = lControl.Tag.ToString();
                        CurrSubjectAnswer.SetAdditionalText(lControl.Text, false);
                    }
                }

                ErrorMsg = string.Empty;
                OnAnswerUpdated();
                OnAnswered(IdxChangeEventArgs.CreateEmptyArgs());
            }
        }

        /// <summary>
        /// Disables itself first so the focus call happens once per start.
        /// </summary>
        private void mTimer_Tick(object sender, EventArgs e)
        {
            mTimer.Enabled = false;

            if (mListRenderMode == eAmericanRenderMode.AutoCompletePartial || mListRenderMode == eAmericanRenderMode.AutoComplete)
            {
                mTextBoxAutoComplete.Focus();
            }
        }

        /// <summary>
        /// Text modes rerun answerChanged to copy the box text. Drawing modes store the lines as
        /// text and, when something is drawn, replace the question's signature attachment with a
        /// new image file.
        /// </summary>
        public override void AnswerChanged()
        {
            base.AnswerChanged();

            if (!base.LogicQuestion.AnswerFromList)
            {
                if (!base.LogicQuestion.ShowAsSignature && !base.LogicQuestion.ShowAsPaintOnImage)
                {
                    answerChanged(mTextBox, EventArgs.Empty);
                }
                else
                {
                    //Signature, also must save to disk
                    if (mSign != null)
                    {
                        CurrSubjectAnswer.TextAnswer = SignatureControl.GetLinesAsString(mSign.Lines);

                        if (mSign.HasSigniture)
                        {
                            try
                            {
                                string lNotes = "Clearing Signature";
                                // Removes the earlier signature attachment for this question and
                                // iteration so only the newest drawing stays attached.
                                MuMeHolder.MultiMedia.RemoveFromCollectionByQuestionID(LogicQuestion.ID, CurrSubjectAnswer.IterationIdx, CurrSubjectAnswer.IterationValue, eAttachmentType.Signiture, lNotes);

                                string lTmpFN = GenInfo.GetTempFilePath();
                                Bitmap lSignAsBmp;
                                string lFilename;

                                if (base.LogicQuestion.ShowAsPaintOnImage)
                                {
                                    lSignAsBmp = mSign.CreateFullImage();
                                    // Collection is paused around the file save, and the finally
                                    // block resumes it even when the save throws.
                                    MuMeHolder.MultiMedia.PauseCollecting();
                                    try
                                    {
                                        lSignAsBmp.Save(lTmpFN, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    }
                                    finally
                                    {
                                        MuMeHolder.MultiMedia.ResumeCollecting();
                                    }
                                    // The temp file is moved into the subject's attachments under
                                    // the question's variable name with a .jpg extension.
                                    PocketSurvey.AttachFileToSubject(lTmpFN, eAttachFileAction.Move, null, base.LogicQuestion.VariableName + ".jpg", false, base.LogicQuestion.ID, CurrSubjectAnswer.IterationValue, eAttachmentType.Signiture, lNotes, false, true, false, out lFilename);
                                }
                                else
                                {
                                    lSignAsBmp = mSign.CreateSigniture(true);
                                    MuMeHolder.MultiMedia.PauseCollecting();

                                    string lExt = ".bmp";
                                    bool lSavedAsJpeg = false;

                                    try
                                    {
                                        // JPEG is tried first; if it throws, the bitmap is saved
                                        // as BMP and the extension becomes .bmp, so the name
                                        // always matches the saved format.
                                        lSignAsBmp.Save(lTmpFN, System.Drawing.Imaging.ImageFormat.Jpeg);
                                        lSavedAsJpeg = true;
                                        lExt = ".jpg";
                                    }
                                    catch
                                    {
                                        // jpeg failed, try bitmap
                                    }

                                    try
                                    {
                                        if (!lSavedAsJpeg)
                                        {
                                            lSignAsBmp.Save(lTmpFN, System.Drawing.Imaging.ImageFormat.Bmp);
                                        }
                                    }
                                    finally
                                    {
                                        MuMeHolder.MultiMedia.ResumeCollecting();
                                    }
                                    lSignAsBmp.Dispose();
                                    PocketSurvey.AttachFileToSubject(lTmpFN, eAttachFileAction.Move, null, base.LogicQuestion.VariableName + lExt, false, base.LogicQuestion.ID, CurrSubjectAnswer.IterationValue, eAttachmentType.Signiture, lNotes, false, true, false, out lFilename);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure in removing, saving or attaching is logged; the text
                                // form of the lines set above remains the answer.
                                Logger.AddExceptionTraceHard("in sign save to file:", ex);
                            }
                        }
                    }
                }
            }
        }

        private int TextLen
        {
            get { return Math.Max(0, mTextBox.Text.Length - 2); }
        }

        /// <summary>
        /// Copies the box text into the answer. Non-empty text clears the code flag and unchecks
        /// every code radio; with a code still held and an empty box, TextAnswer is left untouched.
        /// OnAnswerUpdated is raised only when a radio was unchecked or the question has an
        /// auto-advance time, but the error message is always cleared.
        /// </summary>
        private void answerChanged(object sender, EventArgs e)
        {
            if (mRendered)
            {
                bool clearRadio = false;
                UpdateLabelTxtLen();

                if (mTextBox.Text.Length > 0)
                {
                    CurrSubjectAnswer.HasCode = false;

                    if (mHasRadiosAndText)
                    {
                        foreach (IControl lControl in mRadios)
                        {
                            if (lControl is IButtonBase)
                            {
                                clearRadio |= ((IButtonBase)lControl).Checked;
                                ((IButtonBase)lControl).Checked = false;
                            }
                        }
                    }
                }

                if (!CurrSubjectAnswer.HasCode)
                {
                    CurrSubjectAnswer.TextAnswer = mTextBox.Text.Substring(0, mTextBox.Text.Length);
                }

                if (clearRadio || mLogicQuestion.AutoAdvanceTimeOnQuestion > 0)
                {
                    OnAnswerUpdated();
                }

                ErrorMsg = string.Empty;
            }
        }

        /// <summary>
        /// Builds the length hint from the localized phrases and numbers. Example: minimum 10,
        /// maximum 80 and 4 typed characters give the letters-needed phrase with 6, two spaces,
        /// then the letters-left phrase with 76. The needed count stops at 0; the left count is not
        /// floored.
        /// </summary>
        private void UpdateLabelTxtLen()
        {
            mLabelTxtLen.Text = string.Empty;

            if (base.LimitFreeTextMin)
            {
                mLabelTxtLen.Text += UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionFreeTextLettersNeeded); //8 more
                mLabelTxtLen.Text += Math.Max(base.FreeTextLimitMin - mTextBox.Text.Length, 0).ToString();
            }

            if (base.LimitFreeText)
            {
                if (base.LimitFreeTextMin)
                {
                    mLabelTxtLen.Text += "  ";
                }

                mLabelTxtLen.Text += UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionFreeTextLettersLeft); //80 chars left
                mLabelTxtLen.Text += (base.FreeTextLimit - mTextBox.Text.Length).ToString();
            }
        }

        /// <summary>
        /// Picks the message for a failed answer: not answered, or the length rule that applies. A
        /// localized text that string.Format rejects falls back to the built-in resource string
        /// with the same arguments.
        /// </summary>
        protected override void UpdateErrorMsgNew()
        {
            if (!base.WasAnsweredCorrectly)
            {
                if (!WasAnswered)
                {
                    ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgNotAnswered);
                }
                else if (base.LimitFreeTextMin && base.LimitFreeText)
                {
                    string lMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionFreeTextTooLongRange);

                    try
                    {
                        ErrorMsg = string.Format(lMsg, base.FreeTextLimitMin, base.FreeTextLimit);
                    }
                    catch
                    {
                        ErrorMsg = string.Format(ResMgr.GetString(eQuestionStrings.QuestionFreeTextTooLongRange), base.FreeTextLimitMin, base.FreeTextLimit);
                    }
                }
                else if (base.LimitFreeTextMin)
                {
                    string lMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionFreeTextTooShort);

                    try
                    {
                        ErrorMsg = string.Format(lMsg, base.FreeTextLimitMin);
                    }
                    catch
                    {
                        ErrorMsg = string.Format(ResMgr.GetString(eQuestionStrings.QuestionFreeTextTooShort), base.FreeTextLimitMin);
                    }
                }
                else
                {
                    string lMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionFreeTextTooLong);

                    try
                    {
                        ErrorMsg = string.Format(lMsg, base.FreeTextLimit);
                    }
                    catch
                    {
                        ErrorMsg = string.Format(ResMgr.GetString(eQuestionStrings.QuestionFreeTextTooLong), base.FreeTextLimit);
                    }
                }
            }
        }


        /// <summary>
        /// This actually sets focus always to the question textBox
        /// </summary>
        public override void Enter()
        {
            base.Enter();

            // Only the text box mode takes focus here.
            if (!base.LogicQuestion.AnswerFromList && !base.LogicQuestion.ShowAsSignature && !base.LogicQuestion.ShowAsPaintOnImage && mRendered)
            {
                mTextBox.Focus();
                // Puts the caret after the existing text so typing appends.
                mTextBox.Select(mTextBox.Text.Length, mTextBox.Text.Length);
                mUsesSIP = true; //bind sip - first question fix
            }
        }

        public override bool WasAnswered
        {
            get
            {
                // Whitespace-only text does not count as answered, even when the base check
                // passes.
                return base.WasAnswered && CurrSubjectAnswer.TextAnswer.Trim() != string.Empty;
            }
        }

        /// <summary>
        /// Reports that this question always has hard validations.
        /// </summary>
        protected override bool HasHardValidations
        {
            get { return true; }
        }

        /// <summary>
        /// Drawing modes need an answer and a drawn mark, and count as valid when the canvas is
        /// missing or the check throws. List mode needs a non-empty answer unless the list is null
        /// or empty. Text mode checks the length bounds, accepts no answer when nulls are allowed
        /// or the question is read-only, and lets a stored code pass either way.
        /// </summary>
        protected override bool SpecificWasAnsweredCorrectly
        {
            get
            {
                bool lReturnValue;

                if (base.LogicQuestion.ShowAsSignature)
                {
                    try
                    {
                        lReturnValue = WasAnswered && (mSign == null || mSign.HasSigniture);
                    }
                    catch
                    {
                        lReturnValue = true;
                    }
                }
                else if (base.LogicQuestion.ShowAsPaintOnImage)
                {
                    try
                    {
                        lReturnValue = WasAnswered && (mSign == null || mSign.HasSigniture);
                    }
                    catch
                    {
                        lReturnValue = true;
                    }
                }
                else if (base.LogicQuestion.AnswerFromList)
                {
                    // An empty or missing list cannot be answered, so it is accepted as it is.
                    lReturnValue = mSimpleDataList == null || mSimpleDataList.Items.Length == 0 || !string.IsNullOrEmpty(CurrSubjectAnswer.TextAnswer);
                }
                else
                {
                    //income this is a free text or RadioThenText
                    if (WasAnswered)
                    {
                        // Both bounds are inclusive: with maximum 80, 80 characters pass and 81
                        // fail; with minimum 10, 9 fail and 10 pass.
                        lReturnValue =
                            (!base.LimitFreeText || CurrSubjectAnswer.TextAnswer.Length <= base.FreeTextLimit) &&
                            (!base.LimitFreeTextMin || !(CurrSubjectAnswer.TextAnswer.Length < base.FreeTextLimitMin));
                    }
                    else
                    {
                        lReturnValue = base.AllowNull || base.ExecutionProvider.ReadOnly(null);
                    }

                    // A selected special code makes an otherwise failing text answer valid.
                    if (Answers.Count > 0 && !lReturnValue)
                    {
                        lReturnValue = CurrSubjectAnswer.HasCode;
                    }
                }

                return lReturnValue;
            }
        }

        /// <summary>
        /// Reruns answerChanged only when the box text differs from the stored answer.
        /// </summary>
        private void mTimerTextChange_Tick(object sender, EventArgs e)
        {
            if (mTextBox.Text.Substring(0, mTextBox.Text.Length) != CurrSubjectAnswer.TextAnswer)
            {
                answerChanged(mTextBox, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Filters keystrokes. At the maximum length, printable, whitespace and listed symbol
        /// characters are dropped while backspace and other control characters pass. Numeric input
        /// allows digits, backspace (8), one culture decimal separator, and the culture minus sign
        /// only while the box is empty; integer input allows the same except the separator.
        /// </summary>
        private void mTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (base.LimitFreeText && mTextBox.Text.Length >= base.FreeTextLimit) //special case
            {
                // Symbol characters dropped alongside the character-class checks once the limit is
                // reached.
                string lNoGo = "~!@#$%^&*()_+|`-=\\<>?/;:'\"{}[]";

                if (char.IsPunctuation(e.KeyChar) || char.IsLetterOrDigit(e.KeyChar) || char.IsWhiteSpace(e.KeyChar) || lNoGo.IndexOf(e.KeyChar) != -1)
                {
                    e.Handled = true;
                }
            }

            if (mLogicQuestion.OnlyNumericInput)
            {
                if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8)
                {
                    //Hack: edit cases where we're escaping the windows culture...we need to be safe that it works
                    if (e.KeyChar == CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator[0])
                    {
                        if (mTextBox.Text.Contains(CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator))
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    else if (e.KeyChar == CultureInfo.CurrentUICulture.NumberFormat.NegativeSign[0])
                    {
                        if (mTextBox.Text.Length > 0)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
            {
                if (mLogicQuestion.OnlyIntegerInput)
                {
                    if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8)
                    {
                        if (e.KeyChar == CultureInfo.CurrentUICulture.NumberFormat.NegativeSign[0])
                        {
                            if (mTextBox.Text.Length > 0)
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Focus in either text box shows the keyboard.
        /// </summary>
        private void mTextBox_GotFocus(object sender, EventArgs e)
        {
            SetKeyBoard(true);
        }

        /// <summary>
        /// Empties the stored answer as well as the canvas, so a cleared drawing is not saved as
        /// the old lines.
        /// </summary>
        private void clrBtn_Click(object sender, EventArgs e)
        {
            CurrSubjectAnswer.TextAnswer = string.Empty;
            mSign.Clear();
        }
        #endregion Methods
    }
}
