/*
 * Binds one question's logic to WinForms controls supplied by the hosting form, stacks the
 * question-text panel, error label, answer panel and end-of-list box from top to bottom, and
 * releases them again. Attach stores the controls, fills the text panel through HandleQuestionText
 * and places the error label and answer panel. It then either builds the extended-screen tables
 * (dual screen without full duplication) or hands over to the execution provider and RenderPPC,
 * which runs the overridable Render, then AdjustHeights, then Enter. Subclasses fill the answer
 * panel and return its used bottom from ReArrangeAnswerPanel; DoRelayout and AdjustHeight turn
 * that bottom into panel and parent heights, and AdjustHeights raises HeightChanged when the
 * answer panel's bottom moves. Dettach reverses Attach, cleaning the lazily built ForceParams and
 * clearing cached fonts and control references, and Attach can then run again.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using HtmlRenderer;
using HtmlRenderer.Entities;
using SurveyToGo.Logic;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Pocket;
using SurveyToGo.QuestionsGUI;
using static SurveyToGo.Pocket.UIHelper;

namespace SurveyToGo.PCQuestionsGUI
{
    #region PocketQuestion

    public class PocketQuestion : ExecuteQuestion
    {
        #region Constants

        /// <summary>
        /// Placeholder {0} takes the localized summary caption and {1} the answers summary, shown
        /// in bold by the HTML label.
        /// </summary>
        const string kAnswersSummaryFmt = "{0} <b>{1}</b>";

        #endregion

        #region Private Variables

        /// <summary>
        /// Built on first use by ForceParamsRows; Dettach calls Clean on it and drops it, so the
        /// next access builds a new one.
        /// </summary>
        private ForceParams mForceParamsRows = null;
        private ForceParams mForceParamsColumns = null;
        /// <summary>
        /// Set to true at the end of Attach and in RenderPPC, and back to false by Dettach; Enter
        /// and Dettach read it.
        /// </summary>
        protected bool mRendered;
        private Panel mAnswerPanel;
        private Panel mQuesTextPanel;
        private RichTextBox mQuestionRTF;
        /// <summary>
        /// When assigning text to this control throws, HandleQuestionText shows the text in
        /// mQuestionLabelBackup instead.
        /// </summary>
        protected Control mQuestionLabel;
        protected Control mQuestionLabelBackup;
        protected Control mErrorLabel;
        protected Label mInstructionLabel;
        /// <summary>
        /// Render sets its Checked state from IsNullAnswer; Attach keeps it hidden and uses its
        /// Bottom to size the answer panel.
        /// </summary>
        protected CheckBox mCheckNoAnswer;
        protected CheckBox mCheckEndOfList;
        /// <summary>
        /// Enter passes this to SetKeyBoard each time the rendered question is entered.
        /// </summary>
        protected bool mUsesSIP;
        protected LorbenixButton mBtnViewAttachments = null;
        /// <summary>
        /// Given by Attach; when true, the text panel is shown even without text and the question
        /// text is placed below the attachments button.
        /// </summary>
        protected bool mShowAttachButton;
        /// <summary>
        /// The Original fonts come from SetFonts; the derived fonts are built once from their bold,
        /// italic and underline flags and then reused.
        /// </summary>
        private Font mOriginalAnswerFont;
        private Font mAnswerFont;
        private Font mOriginalTopicFont;
        private Font mTopicFont;
        /// <summary>
        /// Extended-screen tables and the summary label exist only after RenderExtendScreen has run
        /// for a categorical question.
        /// </summary>
        private DBTableLayout mExtendScreenAnswersTable;
        private DBTableLayout mExtendScreenTopicsTable;
        private HtmlLabel mExtendScreenAnswersSummaryLabel;
        private HtmlImageLoad mHtmlImageLoad;
        /// <summary>
        /// Computed by HandleQuestionText; when true, the error label sits 3 pixels below the text
        /// panel instead of directly against it.
        /// </summary>
        private bool mShowQTextPanel;
        /// <summary>
        /// The container whose GetMaxHeight sizes the answer panel in max-page mode; Dettach clears
        /// it.
        /// </summary>
        protected IQuestionContainer mQControl;
        #endregion

        #region Wrappers

        #region DLLImports
        /// <summary>
        /// Win32 MessageBeep from user32.dll; it is called only through Beep, which catches
        /// TypeLoadException.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBeep")]
        protected static extern Int32 MessageBeep(UInt32 n);

        /// <summary>
        /// MessageBeep where the platform has it; under Mono user32.dll has no such entry point
        /// (or no such library), and there is no beep.
        /// </summary>
        protected static void Beep(UInt32 inType)
        {
            try
            {
                MessageBeep(inType);
            }
            catch (TypeLoadException)
            {
            }
        }
        #endregion


        #region Logic

        /// <summary>
        /// Lazily creates one ForceParams per question for rows; ForceParamsColumns keeps a
        /// separate instance for columns, and Dettach cleans both.
        /// </summary>
        public ForceParams ForceParamsRows
        {
            get
            {
                if (mForceParamsRows == null)
                {
                    mForceParamsRows = new ForceParams(this);
                }

                return mForceParamsRows;
            }
        }

        public ForceParams ForceParamsColumns
        {
            get
            {
                if (mForceParamsColumns == null)
                {
                    mForceParamsColumns = new ForceParams(this);
                }

                return mForceParamsColumns;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised by SetKeyBoard with true to show the soft keyboard and false to hide it.
        /// </summary>
        public delegate void ShowKeyboardDelegate(bool ShowKeyboard);
        public event ShowKeyboardDelegate ShowKeyboard;
        /// <summary>
        /// Raised only from AdjustHeights, when the answer panel's bottom edge moved during the
        /// re-stacking.
        /// </summary>
        public event EventHandler HeightChanged;
        /// <summary>
        /// Answered is raised only when the logic question auto-advances after an answer; otherwise
        /// answering raises no event here.
        /// </summary>
        protected virtual void OnAnswered(IdxChangeEventArgs e)
        {
            if (mLogicQuestion.AutoAdvanceAfterAnswer)
                if (Answered != null)
                {
                    Answered(this, e);
                }
        }
        /// <summary>
        /// Refreshes the extended-screen summary box: an empty summary hides the box, and a
        /// non-empty one fills and shows it.
        /// </summary>
        public void OnAnsweredExtendedScreen(object sender, EventArgs e)
        {
            if (IsDualScreen && mLogicQuestion.EffectiveExtendScreenShowAnswersSummary && mExtendScreenAnswersSummaryLabel != null )
            {
                string summary = GetAnswersSummaryString();
                if (!string.IsNullOrEmpty(summary))
                {
                    // The label auto-sizes, so a new text can change its height; a full DoRelayout
                    // runs only when that height actually changed.
                    int priorHeight = mExtendScreenAnswersSummaryLabel.Height;
                    mExtendScreenAnswersSummaryLabel.Text = string.Format(kAnswersSummaryFmt,UILogic.GetSurveyText(this.PocketSurvey, Logic.eUIPartsSubType.ExtendScreenAnswerSummary), summary);
                    mExtendScreenAnswersSummaryLabel.Parent.Visible = true;
                    if (priorHeight != mExtendScreenAnswersSummaryLabel.Height)
                        DoRelayout(null);
                }
                else
                    mExtendScreenAnswersSummaryLabel.Parent.Visible = false;
            }
        }
        protected void OnHeightChanged(EventArgs e)
        {
            if (HeightChanged != null)
                HeightChanged(this, e);
        }
        /// <summary>
        /// Resets the idle timer before clearing the answer; any exception from the timer reset is
        /// swallowed so the answer is still reset.
        /// </summary>
        public override void ResetSubjectAnswer()
        {
            try
            {

                DlgUtil.ResetIdleTime();
            }
            catch
            {
            }

            base.ResetSubjectAnswer();
        }

        /// <summary>
        /// Subscribers are dropped by Dettach, which assigns null to the event field.
        /// </summary>
        public event SurveyToGo.ControlLib.Pocket.NavigatorControl.IdxChangeEventHandler Answered;

        #endregion

        #region new members
        /// <summary>
        /// Casts the base engine, so an engine of another type throws InvalidCastException here.
        /// </summary>
        public PocketSurvey PocketSurvey
        {
            get { return (PocketSurvey)base.Engine; }
        }

        public Survey Survey
        {
            get
            {
                return mLogicQuestion.Survey;
            }
        }
        public HtmlImageLoad HtmlImageLoad
        {
            get
            {
                return mHtmlImageLoad;
            }
        }
        public virtual void OnOpenChildSurvey()
        {}

        /// <summary>
        /// Built on first access from OriginalAnswerFont's style flags and cached; SetFonts changes
        /// only the original fonts, so a font already cached stays until Dettach clears it.
        /// </summary>
        public Font AnswerFont
        {
            get
            {
                if (mAnswerFont == null)
                {
                    mAnswerFont = UIHelper.GetAnswerFont(this, (OriginalAnswerFont != null && OriginalAnswerFont.Bold), (OriginalAnswerFont != null && OriginalAnswerFont.Italic), (OriginalAnswerFont != null && OriginalAnswerFont.Underline));
                }
                return mAnswerFont;
            }
        }

        public Font TopicFont
        {
            get
            {
                if (mTopicFont == null)
                {
                    mTopicFont = UIHelper.GetTopicFont(this,(OriginalTopicFont != null && OriginalTopicFont.Bold),(OriginalTopicFont != null && OriginalTopicFont.Italic), (OriginalTopicFont != null && OriginalTopicFont.Underline));
                }
                return mTopicFont;
            }
        }

        /// <summary>
        /// Falls back to the 9-point regular Tahoma answer font when SetFonts has not supplied one,
        /// so this property never returns null.
        /// </summary>
        public Font OriginalAnswerFont
        {
            get
            {
                Font result = mOriginalAnswerFont;
                if (mOriginalAnswerFont == null)
                {
                    result = FontLib.PCAnswerFonts.Tahoma9Regular;
                }
                return result;
            }
        }
        public Font OriginalTopicFont
        {
            get
            {
                Font result = mOriginalTopicFont;

                if (mOriginalTopicFont == null)
                {
                    result = FontLib.PCTopicFonts.Tahoma9Regular;
                }
                return result;
            }
        }

        /// <summary>
        /// Only the answer and topic fonts are stored; inDefaultFont is not kept.
        /// </summary>
        public void SetFonts(Font inDefaultFont, Font inAnswerFont, Font inTopicFont)
        {
            mOriginalAnswerFont = inAnswerFont;
            mOriginalTopicFont = inTopicFont;
        }
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Only this constructor creates mHtmlImageLoad; a question built with the two-argument
        /// constructor keeps it null, and LoadImage then returns null.
        /// </summary>
        public PocketQuestion(Question inBaseQues) : this(inBaseQues, null)
        {
            mHtmlImageLoad = new SurveyToGo.Pocket.UIHelper.HtmlImageLoad(PocketQuestion_ImageLoad);
        }

        void PocketQuestion_ImageLoad(object sender, HtmlImageLoadEventArgs e)
        {
            SurveyToGo.Pocket.UIHelper.UIHelper_ImageLoad(this, sender, e);
        }
        /// <summary>
        /// Load image from data or file
        /// </summary>
        /// <returns>Loaded image or null if the image is not found</returns>
        protected Image LoadImage(string inPath)
        {
            // The callback writes into this local, and the value is read straight after the
            // handler returns, so only an image handed over before the handler returns is seen.
            Image loadedImage = null;
            var imgLoad = HtmlImageLoad;
            if (imgLoad != null)
            {
                // The callback ignores the source string and rectangle and keeps only the image.
                HtmlImageLoadCallback callback = (string src, Image i, System.Drawing.Rectangle rect) => 
                    {
                        loadedImage = i;
                    };

                imgLoad(this, new HtmlImageLoadEventArgs(inPath, null, callback));             
            }
            return loadedImage;
        }

        public PocketQuestion(Question inBaseQues, ExecuteEngine inEngine) : base(inBaseQues, inEngine)
        {
        }
        #endregion

        #region Virtual Management
        /// <summary>
        /// Base rendering only syncs the no-answer box with the current answer's null state;
        /// subclasses override it to fill the answer panel.
        /// </summary>
        public virtual void Render()
        {
            if (mCheckNoAnswer != null)
            {
                mCheckNoAnswer.Checked = CurrSubjectAnswer.IsNullAnswer;
            }
        }
        /// <summary>
        /// Renders the question for the extended screen
        /// </summary>
        public virtual void RenderExtendScreen()
        {
            //This code is only valid for categorical questions
            if (mLogicQuestion.IsCategorical)
            {
                // Topics table is added before the answers table; DoRelayout positions both
                // afterwards, so this order does not decide which table is above.
                mExtendScreenTopicsTable = CreateExtendScreenTable(Topics.GetIAnswerArray(), false);
                mExtendScreenAnswersTable = CreateExtendScreenTable(Answers.GetIAnswerArray(), true);
                AnswerPanel.Controls.Add(mExtendScreenTopicsTable);
                AnswerPanel.Controls.Add(mExtendScreenAnswersTable);

                // The summary panel is created hidden and is added to AnswerPanel inside
                // CreateExtendScreenAnswersSummary.
                mExtendScreenAnswersSummaryLabel = CreateExtendScreenAnswersSummary();

                //If the question is restored from the table, then the answer should be displayed
                if (!CurrSubjectAnswer.IsEmpty())
                    OnAnsweredExtendedScreen(this, null);
                
                // Needed to position the tables and summary and to set the answer panel height;
                // before this call all of them sit at their initial locations.
                DoRelayout(null);
            }
        }

        /// <summary>
        /// Builds a bordered, auto-sized panel holding a centered HTML label, both fixed to
        /// MaxWidth by equal minimum and maximum widths; a height of 0 leaves height unconstrained.
        /// </summary>
        private HtmlLabel CreateExtendScreenAnswersSummary()
        {
            Panel panel = new Panel();
            var label = new HtmlRenderer.HtmlLabel();
            // Assigned right to left, so all four properties get the same size.
            label.MinimumSize = panel.MinimumSize = panel.MaximumSize = label.MaximumSize = new System.Drawing.Size(MaxWidth, 0);
            panel.Visible = false;
            panel.BorderStyle = BorderStyle.FixedSingle;
            label.AutoSize = true;
            panel.AutoSize = true;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.Padding = new System.Windows.Forms.Padding(5);
            label.Dock = DockStyle.Fill;
            label.RightToLeft = RTL ? RightToLeft.Yes : RightToLeft.No;
            // An empty Answer with UseBold set serves only to give SetTextPropsPC bold text
            // settings for the label.
            Answer txt = new Logic.Answer();
            txt.UseBold = true;
            UIHelper.SetTextPropsPC(this.PocketSurvey.PCProps, this, txt, label);
            panel.Controls.Add(label);
            AnswerPanel.Controls.Add(panel);
            return label;
        }
        /// <summary>
        /// Creates the table that holds the items to be displayed in the extended screen
        /// </summary>
        /// <param name="inCollection">Collection of IAnswers to be addded to the table</param>
        /// <returns>The created table</returns>
        private DBTableLayout CreateExtendScreenTable(IAnswer[] inCollection, bool inAnswers)
        {

            // Leaves 5 pixels on each side of the table, matching its X location of 5; with
            // MaxWidth 375 the table is 365 wide.
            int realMaxWidth = this.MaxWidth - 10;

            // An empty table is still returned, and added by RenderExtendScreen, when the kind of
            // item is hidden or has no visible items.
            DBTableLayout result = new DBTableLayout()
                                                      {
                                                          AutoSize = true,
                                                          Location = new System.Drawing.Point(5, 3),
                                                          Size = new System.Drawing.Size(0, this.QuestionAnswerRequestedSize - 6),
                                                          MinimumSize = new System.Drawing.Size(realMaxWidth, 0),
                                                          MaximumSize = new System.Drawing.Size(realMaxWidth, 0),
                                                          CellBorderStyle = TableLayoutPanelCellBorderStyle.Single,
                                                          RightToLeft = this.RTL ? RightToLeft.Yes : RightToLeft.No
                                                      };
            Control control;
            // Fills the table only when text or images are enabled for this kind of item and at
            // least one item is visible, which also keeps the divisions below off zero item
            // counts.
            if ((inAnswers && (mLogicQuestion.EffectiveExtendScreenShowAnswers || mLogicQuestion.EffectiveExtendScreenShowAnswerImages) && ExtendScreenVisibleAnswerCount > 0) ||
                 (!inAnswers && (mLogicQuestion.EffectiveExtendScreenShowTopics || mLogicQuestion.EffectiveExtendScreenShowTopicImages) && ExtendScreenVisibleTopicCount > 0))
            {

                if (inAnswers)
                {
                    // The configured column count is capped at the visible item count: with 5
                    // columns configured and 3 visible answers, the table gets 3 columns.
                    result.ColumnCount = this.mLogicQuestion.EffectiveExtendScreenAnswerColumnCount > ExtendScreenVisibleAnswerCount ? ExtendScreenVisibleAnswerCount : this.mLogicQuestion.EffectiveExtendScreenAnswerColumnCount;
                    // Ceiling division: 7 visible answers in 3 columns give 7 / 3 = 2 with
                    // remainder 1, so 3 rows.
                    result.RowCount = ((ExtendScreenVisibleAnswerCount % result.ColumnCount) > 0) ? (ExtendScreenVisibleAnswerCount / result.ColumnCount) + 1 : (ExtendScreenVisibleAnswerCount / result.ColumnCount);
                }
                else
                {
                    result.ColumnCount = this.mLogicQuestion.EffectiveExtendScreenTopicColumnCount > ExtendScreenVisibleTopicCount ? ExtendScreenVisibleTopicCount : this.mLogicQuestion.EffectiveExtendScreenTopicColumnCount;
                    result.RowCount = ((ExtendScreenVisibleTopicCount % result.ColumnCount) > 0) ? (ExtendScreenVisibleTopicCount / result.ColumnCount) + 1 : (ExtendScreenVisibleTopicCount / result.ColumnCount);
                }
                // Images-only mode: the item controls are still created, but their text is
                // blanked.
                bool hideText =  (inAnswers && !mLogicQuestion.EffectiveExtendScreenShowAnswers)  || (!inAnswers && !mLogicQuestion.EffectiveExtendScreenShowTopics);
                // Integer division before conversion to float, so 3 rows give 33 percent each
                // rather than 33.33.
                float rowPercent = 100 / (System.Math.Max(1, result.RowCount));
                float colPercent = 100 / result.ColumnCount;
                for (int i = 0; i < result.ColumnCount; i++)
                    result.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, colPercent));

                for (int i = 0; i < result.RowCount; i++)
                    result.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, rowPercent));

                
                // Every item control gets the table's optimal column width as its preferred width
                // and an unconstrained height.
                System.Drawing.Size preferedSize = new System.Drawing.Size(result.GetOptimalColumnWidth(), 0);

                int column = -1;
                int row = -1;
                int idx = 0;

                for (int i = 0; i < inCollection.Length; i++)
                {
                    IAnswer a = inCollection[i];
                    bool showAnswer = (inAnswers) ? IsExtendedScreenAnswerVisible(a.Index) : IsExtendedScreenTopicVisible(a.Index);
                    if (showAnswer)
                    {
                        // The last argument is the negation of the image setting for this kind of
                        // item, so it is true when images are turned off.
                        control = UIHelper.CreateControl<HtmlRenderer.ILabel>(this, a, null, preferedSize, this.HtmlImageLoad, null, false, (inAnswers) ? ! mLogicQuestion.EffectiveExtendScreenShowAnswerImages : ! mLogicQuestion.EffectiveExtendScreenShowTopicImages).Control;
                        if (hideText)
                            control.Text = string.Empty;

                        // Column-major filling when the first item renders on top: with 3 rows and
                        // 3 columns, item index 5 goes to column 5 / 3 = 1, row 5 % 3 = 2;
                        // row-major filling puts it at column 2, row 1.
                        if (this.mLogicQuestion.RenderFirstItemTop)
                        {
                            column = idx / result.RowCount;
                            row = idx % result.RowCount;
                        }
                        else
                        {
                            column = idx % result.ColumnCount;
                            row = idx / result.ColumnCount;
                        }

                        // Layout is suspended around each add and resumed without an immediate
                        // layout pass, leaving the arrangement to DoRelayout's ReArrangeTable
                        // calls.
                        result.SuspendLayout();
                        result.Controls.Add(control, column, row);
                        result.ResumeLayout(false);
                        // idx counts only visible items, so hidden items leave no gaps in the
                        // grid.
                        idx++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reflects mRendered, which is true between the end of Attach and the next Dettach.
        /// </summary>
        public override bool Rendered
        {
            get
            {
                return mRendered;
            }            
        }
        public virtual void UpdateRender()
        {
        }
        /// <summary>
        /// Default reports that nothing was rendered; subclasses with pages override it.
        /// </summary>
        public virtual bool RenderCurrentPage()
        {
            return false;
        }

        protected override bool HTMLSupported
        {
            get
            {
                return base.HTMLSupported;
            }
        }
        /// <summary>
        /// Does nothing until rendered; then focuses the question-text panel unless it was disposed
        /// and requests the soft keyboard state from mUsesSIP.
        /// </summary>
        public virtual void Enter()
        {
            if (mRendered)
            {
                if (mQuesTextPanel != null)
                {
                    if (!mQuesTextPanel.IsDisposed)
                        mQuesTextPanel.Focus();
                }

                this.SetKeyBoard(mUsesSIP);
            }
        }
        /// <summary>
        /// Subclasses lay out their answer controls and return the lowest bottom they used; this
        /// base version returns -1, which DoRelayout passes to AdjustHeight unchanged.
        /// </summary>
        protected virtual int ReArrangeAnswerPanel(RearrangeArgs inArgs)
        {
            return -1;
        }
     
        /// <summary>
        /// Produces the bottom edge of the answer content and hands it to AdjustHeight; when
        /// answers are not rendered that bottom stays 0.
        /// </summary>
        public void DoRelayout(RearrangeArgs inArgs)
        {

            int panelBottom = 0;
            if (!ExecutionProvider.DoNotRenderAnswers)
            {
                // Extended-screen layout applies only to a dual screen without full duplication,
                // the same test Attach uses to choose RenderExtendScreen.
                if (IsDualScreen && !mLogicQuestion.Survey.ExtendScreenFullDuplication)
                {
                    // The answers-above-topics setting picks which table is stacked first; the
                    // other one follows below it.
                    DBTableLayout topTable = mLogicQuestion.EffectiveExtendScreenAnswersAboveTopics ? mExtendScreenAnswersTable : mExtendScreenTopicsTable;
                    DBTableLayout bottomTable = mLogicQuestion.EffectiveExtendScreenAnswersAboveTopics ? mExtendScreenTopicsTable : mExtendScreenAnswersTable;
                    bool topicExist = mLogicQuestion.EffectiveExtendScreenShowTopics && mLogicQuestion.Topics.Count > 0;
                    bool answersExist = mLogicQuestion.EffectiveExtendScreenShowAnswers && mLogicQuestion.Answers.Count > 0;

                    if (topTable != null)
                    {
                        // Min and max width are both set to the current MaxWidth so the table
                        // follows answer panel width changes before it rearranges.
                        topTable.MaximumSize = topTable.MinimumSize = new System.Drawing.Size(this.MaxWidth, 0);
                        
                        topTable.ReArrangeTable(this);
                        panelBottom = topTable.Bottom;
                    }
                    if (bottomTable != null)
                    {
                        bottomTable.MaximumSize = bottomTable.MinimumSize = new System.Drawing.Size(this.MaxWidth, 0);
                        
                        // The gap below the top table is added only when that table's kind has
                        // text shown and at least one item; otherwise the bottom table starts
                        // directly under it.
                        bottomTable.Location = new System.Drawing.Point(bottomTable.Location.X, topTable.Bottom + ((mLogicQuestion.EffectiveExtendScreenAnswersAboveTopics ? answersExist : topicExist) ? QuestionSizes.kExtendScreenSpace : 0));
                        bottomTable.ReArrangeTable(this);     
                        // The same conditional gap is counted again under the bottom table.
                        panelBottom = bottomTable.Bottom + ((mLogicQuestion.EffectiveExtendScreenAnswersAboveTopics ? answersExist : topicExist) ? QuestionSizes.kExtendScreenSpace : 0);
                    }

                    if (mExtendScreenAnswersSummaryLabel != null)
                    {
                        // The summary box goes one fixed gap below the bottom table, and the
                        // reported bottom adds another gap plus 3 pixels under the box.
                        mExtendScreenAnswersSummaryLabel.Parent.MaximumSize = bottomTable.MinimumSize = new System.Drawing.Size(this.MaxWidth, 0);
                        mExtendScreenAnswersSummaryLabel.Parent.Location = new System.Drawing.Point(bottomTable.Location.X, bottomTable.Bottom + QuestionSizes.kExtendScreenSpace);
                        panelBottom = mExtendScreenAnswersSummaryLabel.Parent.Bottom + QuestionSizes.kExtendScreenSpace + 3;
                    }
                }
                else
                {
                    // Outside the extended-screen layout, the subclass decides the answer content
                    // bottom.
                    panelBottom = ReArrangeAnswerPanel(inArgs);
                }
            }
            AdjustHeight(panelBottom);
        }      
        #endregion Virtual Management

        #region PP Wrap

        /// <summary>
        /// The answer panel width less 25 pixels; a 400-pixel panel gives 375 as the usable width
        /// for answer controls and tables.
        /// </summary>
        protected internal int MaxWidth
        {
            get
            {
                int extraWidth = 20;
                return mAnswerPanel.Width - 5 - extraWidth;
            }
        }

        protected Panel AnswerPanel
        {
            get
            {
                return mAnswerPanel;
            }
        }

        /// <summary>
        /// The label is only touched when the message actually changes, which is why Attach clears
        /// and then restores a message to force a refresh.
        /// </summary>
        protected override string ErrorMsg
        {
            get
            {
                return base.ErrorMsg;
            }
            set
            {
                if (ErrorMsg != value)
                {
                    base.ErrorMsg = value;
                    // Visibility before the change is recorded so a label shown or hidden by this
                    // set triggers AdjustHeights.
                    bool priorVisible = (mErrorLabel != null) ? mErrorLabel.Visible : false;
                    // Dummy runs store the message in the base class without touching any control.
                    if (!IsDummyRun)
                    {
                        bool realignAnswerPanel = false;
                        if (mErrorLabel != null)
                        {
                            if (ErrorMsg != string.Empty)
                            {
                                int priorErrorHeight = mErrorLabel.Height;
                                mErrorLabel.Visible = true;
                                mErrorLabel.AutoSize = true;
                                mErrorLabel.Text = ErrorMsg;
                                // An auto-sized label can change height with new text; a changed
                                // height also calls for re-stacking the panels beneath it.
                                realignAnswerPanel = !(priorErrorHeight == mErrorLabel.Height);
                            }
                            else if (mErrorLabel.Visible)
                            {
                                // Focus is moved to the answer panel before the error label is
                                // hidden.
                                mAnswerPanel.Focus();
                                mErrorLabel.Visible = false;
                            }
                        }
                        // AdjustHeights moves the answer panel below or into the error label's
                        // place and may raise HeightChanged.
                        if (((mErrorLabel != null) && priorVisible != mErrorLabel.Visible) || realignAnswerPanel)
                        {
                            AdjustHeights();
                            mErrorLabel.Focus();
                        }
                    }
                }
            }
        }
        protected virtual void DetachSpecific()
        {
        }

        /// <summary>
        /// The base detach and the execution provider's detach run first, then this object's
        /// references are released.
        /// </summary>
        public override void Dettach(bool inFromRender)
        {
            base.Dettach(inFromRender);
            if (ExecutionProvider != null)
            {
                this.ExecutionProvider.DetachUIQuestion(inFromRender);
            }
            // The extended-screen tables are only dereferenced here; they remain children of the
            // answer panel until that panel goes away.
            if (mExtendScreenTopicsTable != null)
            {
                mExtendScreenTopicsTable = null;
            }
            if (mExtendScreenAnswersTable != null)
            {
                mExtendScreenAnswersTable = null;
            }

            // Clean runs before the reference is dropped, so a ForceParams built later starts
            // fresh.
            if (mForceParamsRows != null)
            {
                mForceParamsRows.Clean();
                mForceParamsRows = null;
            }
            if (mForceParamsColumns != null)
            {
                mForceParamsColumns.Clean();
                mForceParamsColumns = null;
            }
            // DetachSpecific runs only for a rendered question and before mRendered is reset
            // below, so subclasses release only what their rendering created.
            if (mRendered)
                DetachSpecific();
            mQuestionLabel = null;
            mQuestionLabelBackup = null;
            mQuestionRTF = null;            
            mErrorLabel = null;
            mInstructionLabel = null;
            mBtnViewAttachments = null;
            mShowAttachButton = false;
            mRendered = false;
            Answered = null;
            mQControl = null;
            mCheckEndOfList = null;
            // The resize handler must be removed while the panel and its parent are still
            // reachable; once mAnswerPanel is null the subscription can no longer be found.
            if (mAnswerPanel != null && mAnswerPanel.Parent != null)
                mAnswerPanel.Parent.Resize -= new EventHandler(mAnswerPanelParentResize);
            mAnswerPanel = null;
            mCheckNoAnswer = null;
            // Clearing the cached fonts makes AnswerFont and TopicFont rebuild from fonts given by
            // a later SetFonts.
            mAnswerFont = null;
            mOriginalAnswerFont = null;
            mOriginalTopicFont = null;
            mTopicFont = null;
        }

        /// <summary>
        /// Parent width less a fixed panel delta, or 0 when the panel or its parent is missing; it
        /// is the base for percentage answer-panel widths.
        /// </summary>
        private int AnswerPanelExpectedWidth
        {
            get
            {
                if ((mAnswerPanel == null) || (mAnswerPanel.Parent == null))
                    return 0;
                return mAnswerPanel.Parent.Width - QuestionSizes.kPCQuestionControlPanelsDelta;
            }
        }

        /// <summary>
        /// RTF is used only when a rich text box was supplied and the question asks for RTF;
        /// otherwise the plain label path runs.
        /// </summary>
        private bool EffectiveUseRTF
        {
            get
            {
                return mQuestionRTF != null && this.UseRTF;
            }
        }
        /// <summary>
        /// Requires every control argument except inQTextBackup and inBtnViewAttachments to be
        /// non-null, since each is dereferenced without a check. The steps run in order: store the
        /// controls, set up the text panel, then the error label, then the answer panel, then
        /// render, then the end-of-list box.
        /// </summary>
        public void Attach(RichTextBox inRTFLabel, Control inQText, Label inQTextBackup, Control inError, Label inInstruction, LorbenixButton inBtnViewAttachments, bool inShowAttachBtn, Panel inAnswersPanel, Panel inQuesTextPanel, CheckBox inCheckNoAnswer, CheckBox inCheckEndOfList, IQuestionContainer inQControl)
        {
            
            // mRendered is cleared first so nothing treats the question as rendered while the
            // controls are being set up.
            mQControl = inQControl;
            mRendered = false;
            mQuestionLabel = inQText;
            mQuestionLabelBackup = inQTextBackup;
            mQuestionRTF = inRTFLabel;
            mErrorLabel = inError;
            mInstructionLabel = inInstruction;
            mBtnViewAttachments = inBtnViewAttachments;
            mShowAttachButton = inShowAttachBtn;
            mCheckNoAnswer = inCheckNoAnswer;
            mCheckEndOfList = inCheckEndOfList;

            mQuesTextPanel = inQuesTextPanel;

            // AnswerFont is built here on first use, from fonts given by an earlier SetFonts call
            // or the default Tahoma font.
            mCheckEndOfList.Font = AnswerFont;
            mCheckEndOfList.Text = UILogic.GetSurveyText(PocketSurvey, Logic.eUIPartsSubType.QuestionFormEndOfListText);
            mAnswerPanel = inAnswersPanel;
            mAnswerPanel.Visible = !ExecutionProvider.DoNotRenderAnswers;
            mAnswerPanel.RightToLeft = RTL ? RightToLeft.Yes : RightToLeft.No;

            // Only a percentage strictly between 0 and 100 narrows the panel: with a 600-pixel
            // expected width and 60 percent, the panel becomes 360 wide.
            int percent = ExecutionProvider.AnswerPanelWidthPercent;
            if (percent > 0 && percent < 100)
            {
                // The parent's resize handler recomputes the same width, so the percentage holds
                // when the parent is resized.
                this.mAnswerPanel.Parent.Resize += new EventHandler(mAnswerPanelParentResize);
                this.mAnswerPanel.Width = System.Math.Max((int)(this.AnswerPanelExpectedWidth * ExecutionProvider.AnswerPanelWidthPercent / 100.0), 0);
                // In right-to-left mode the narrowed panel is pushed to the right edge: 600 - 360
                // puts its Left at 240.
                if (RTL)
                    this.mAnswerPanel.Left = this.AnswerPanelExpectedWidth - mAnswerPanel.Width;
            }
            mQuesTextPanel.RightToLeft = RTL ? RightToLeft.Yes : RightToLeft.No;
            mCheckEndOfList.RightToLeft = RTL ? RightToLeft.Yes : RightToLeft.No;
            // The rich text box itself is kept left to right even for right-to-left surveys.
            if (EffectiveUseRTF && RTL)
                mQuestionRTF.RightToLeft = RightToLeft.No;

            // The no-answer box always stays left to right, whatever the survey direction.
            mCheckNoAnswer.RightToLeft = RightToLeft.No;

            // The text panel must be laid out first, since the error label and the answer panel
            // are placed below its bottom.
            HandleQuestionText();
            try
            {
                // Removing the RTF scroll bars is best effort; an exception here is ignored.
                if (EffectiveUseRTF && mLogicQuestion.DoNotShowScrollInRTF)
                    mQuestionRTF.ScrollBars = RichTextBoxScrollBars.None;
            }
            catch
            {
            }

            // Now set the error message label
            mErrorLabel.Top = mQuesTextPanel.Bottom + (mShowQTextPanel ? 3 : 0);
            // Setting ErrorMsg to its current value does nothing, so the message is cleared and
            // set again to run the setter's display code for a message already stored.
            if (ShouldCheckErrorsOnStart)
            {
                if (!string.IsNullOrEmpty(ErrorMsg))
                {
                    string tmpMessage = ErrorMsg;
                    ErrorMsg = string.Empty;
                    ErrorMsg = tmpMessage;
                }
                else
                {
                    mErrorLabel.Visible = false;
                }
            }
            else
            {
                mErrorLabel.Visible = false;
            }

            // An excluded question shows a fixed error text, which also makes the error label
            // visible through the setter.
            if (mLogicQuestion.mExcluded)
            {
                ErrorMsg = "Excluded Question!";
            }

            // The answer panel top is computed after the error label's final visibility is known.
            mAnswerPanel.Top = GetAnswerPanelTop();
            mCheckNoAnswer.Visible = false;
            // The panel height is at least APanelHeightPixel, or larger when the no-answer box's
            // bottom is further down.
            mAnswerPanel.Height = System.Math.Max(mCheckNoAnswer.Bottom - mAnswerPanel.Top, APanelHeightPixel);
            // Extended-screen rendering replaces the provider attach and RenderPPC; only one of
            // the two paths runs.
            if (IsDualScreen && !mLogicQuestion.Survey.ExtendScreenFullDuplication)
            {
                RenderExtendScreen();
            }else
            {
                if (ExecutionProvider != null)
                {
                    this.ExecutionProvider.AttachUIQuestion();
                }
                RenderPPC();
            }
            // Set here as well because the extended-screen path does not go through RenderPPC.
            mRendered = true;
            // The text panel comes first in tab order and the answer panel second.
            mQuesTextPanel.TabIndex = 0;
            mAnswerPanel.TabIndex = 1;
            // The end-of-list box is placed 3 pixels under the answer panel, so it must follow the
            // panel's final height.
            if (ShowEndOfList)
            {
                mCheckEndOfList.Visible = true;
                mCheckEndOfList.Top = GetEndOfListTop();
            }
            else
            {
                mCheckEndOfList.Visible = false;
            }
        }

        /// <summary>
        /// Keeps the percentage width and right-to-left alignment after the parent is resized; any
        /// exception is swallowed.
        /// </summary>
        void mAnswerPanelParentResize(object sender, EventArgs e)
        {
            try
            {
                this.mAnswerPanel.Width = System.Math.Max((int)(this.AnswerPanelExpectedWidth * ExecutionProvider.AnswerPanelWidthPercent / 100.0), 0);
                if (RTL)
                    this.mAnswerPanel.Left = this.AnswerPanelExpectedWidth - mAnswerPanel.Width;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Decides which of the question text, instructions and attachments button are shown,
        /// orders the question and instruction controls, fills them, and sizes the text panel.
        /// </summary>
        public override void HandleQuestionText()
        {
            // Now set the question label and rich text to the apropiate sizes
            string finalQuesText = String.Empty;
            finalQuesText = FinalDisplayText;

            string finalInstructionText = String.Empty;
            finalInstructionText = FinalDisplayInstructionsText;
            // Question text shows only when text rendering is enabled, the final text is not
            // empty, and on a dual screen the extended screen is set to show it.
            bool showQuesText = (!ExecutionProvider.DoNotRenderText) && !string.IsNullOrEmpty(finalQuesText) && (!IsDualScreen || mLogicQuestion.EffectiveExtendScreenShowQuestionText);
            // Instructions need a non-empty final text, the question's instruction setting and, on
            // a dual screen, the extended-screen instruction setting.
            bool showInstructions = (!IsDualScreen || mLogicQuestion.EffectiveExtendScreenShowInstructions) && (LogicQuestion.EffectiveShowInstructions && !string.IsNullOrEmpty(finalInstructionText));
            bool showInstructionAbove = LogicQuestion.EffectiveShowInstructionsAboveQuestion;
            if (showQuesText)
            {
                // Text highlighting replaces the display text with the highlighting text from the
                // base class.
                if (mLogicQuestion.RenderAsTextHighlighting)
                {
                    finalQuesText = base.TextHighlightingFinalPreText;
                }
            }
            // The panel is shown for question text, instructions or the attachments button; a
            // super-grid sub-question never shows it.
            mShowQTextPanel = showQuesText || showInstructions;

            mShowQTextPanel = mShowQTextPanel || mShowAttachButton;

            if (mBtnViewAttachments != null)
            {
                // The button is hidden on a dual screen even when attachments are to be shown; the
                // panel still counts it through mShowAttachButton.
                if (mShowAttachButton && !IsDualScreen)
                {
                    mBtnViewAttachments.Text = UILogic.GetSurveyText(PocketSurvey, Logic.eUIPartsSubType.QuestionFormView);
                    mBtnViewAttachments.Visible = true;
                }
                else
                {
                    mBtnViewAttachments.Text = string.Empty;
                    mBtnViewAttachments.Visible = false;
                }
                mBtnViewAttachments.Top = 0;
            }


            mShowQTextPanel = mShowQTextPanel && !IsSuperGridSubQuestion;

            // controlFirst is placed on top and controlSec under it; instructions go first only
            // when they are shown and set to appear above the question.
            Control controlFirst = null;
            Control controlSec = null;
            if (EffectiveUseRTF)
            {
                if (showInstructions && showInstructionAbove)
                {

                    controlFirst = mInstructionLabel;
                    controlSec = mQuestionRTF;

                }
                else
                {
                    controlFirst = mQuestionRTF;
                    controlSec = mInstructionLabel;

                }
            }
            else
            {
                if (showInstructions && showInstructionAbove)
                {

                    controlFirst = mInstructionLabel;
                    controlSec = mQuestionLabel;
                }
                else
                {
                    controlFirst = mQuestionLabel;
                    controlSec = mInstructionLabel;
                }
            }

            // Starting top for the first control; the label path overrides it further down.
            controlFirst.Top = 4;
            UIHelper.SetInstructionTextProps(this.LogicQuestion, mInstructionLabel, false);
            if (showInstructions)
            {
                mInstructionLabel.Text = finalInstructionText;
                mInstructionLabel.Visible = true;
            }
            else
            {
                mInstructionLabel.Text = string.Empty;
                mInstructionLabel.Visible = false;
            }

                   // Only one of the rich text box and the plain label shows the question text;
                   // the other is hidden.
                   if (EffectiveUseRTF)
            {
                UIHelper.SetTextPropsPC(PocketSurvey.PCProps, this, this.mQuestionRTF);
                if (showQuesText)
                {
                    mQuestionRTF.Rtf = finalQuesText;
                    mQuestionRTF.Visible = true;
                    mQuestionLabel.Visible = false;
                    if (mQuestionLabelBackup != null)
                        mQuestionLabelBackup.Visible = false;
                    // The zoom is reset to 1 and then set to the configured factor so the factor
                    // is applied again to the newly loaded content.
                    mQuestionRTF.ZoomFactor = 1;
                    mQuestionRTF.ZoomFactor = FontLib.PCQuestionFonts.RTFFactor;
                }
                else
                {
                    mQuestionRTF.Rtf = string.Empty;
                    mQuestionRTF.Visible = false;
                }

            }
            else
            {
                UIHelper.SetTextPropsPC(PocketSurvey.PCProps, this, mQuestionLabel);
                if (mQuestionLabelBackup != null)
                    UIHelper.SetTextPropsPC(PocketSurvey.PCProps, this, mQuestionLabelBackup);
                if (showQuesText)
                {
                    // If the main label throws while taking the text, the backup label shows the
                    // text and the main label is hidden; a failure there is ignored as well.
                    try
                    {
                        if (mQuestionLabelBackup != null)
                            mQuestionLabelBackup.Visible = false;
                        mQuestionLabel.Text = finalQuesText;
                        mQuestionLabel.Visible = true;
                    }
                    catch
                    {
                        try
                        {
                            if (mQuestionLabelBackup != null)
                            {
                                mQuestionLabelBackup.Text = finalQuesText;
                                mQuestionLabelBackup.Visible = true;
                            }
                            mQuestionLabel.Visible = false;
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    mQuestionLabel.Text = string.Empty;
                    mQuestionLabel.Visible = false;
                    if (mQuestionLabelBackup != null)
                    {
                        mQuestionLabelBackup.Visible = false;
                        mQuestionLabelBackup.Text = string.Empty;
                    }
                }
                // Plain-label layout: the first control sits 5 scaled pixels under the attachments
                // button when the button is shown, otherwise at the top.
                controlFirst.Top = (mShowAttachButton) ?  mBtnViewAttachments.Bottom + Scaler.GetFactorX(5) : 0;
            }
            // A hidden panel gets height 0 so the error label and answer panel move up into its
            // place.
            mQuesTextPanel.Height = (mShowQTextPanel) ? QPanelHeightPixel : 0;
            mQuesTextPanel.Visible = mShowQTextPanel;

            // The second control sits under the first when question text is shown, else under the
            // attachments button, else at the top.
            controlSec.Top = showQuesText ? controlFirst.Bottom + Scaler.GetFactorX(5) : (mShowAttachButton) ? mBtnViewAttachments.Bottom + Scaler.GetFactorX(5) : 0;
            // A control with empty text counts as zero height, whatever its control height is.
            int secHeight = string.IsNullOrEmpty(controlSec.Text) ? 0 : controlSec.Height;
            int firstHeight = string.IsNullOrEmpty(controlFirst.Text) ? 0 : controlFirst.Height;
            int attachHeight = (mShowAttachButton) ? mBtnViewAttachments.Height : 0;
            if (mShowQTextPanel)
            {
                int addRight = 13;
                // Fixed mode keeps the panel at its configured height plus 5 scaled pixels and,
                // with RTF, fits the rich text box into what the other controls leave free.
                if (FixedQPanel)
                {
                    const int space = 5;
                    int height = QPanelHeightPixel;
                    mQuesTextPanel.Height = height + Scaler.GetFactorX(5);
                    if (EffectiveUseRTF)
                    {
                        mQuesTextPanel.AutoScroll = (secHeight > 0 || firstHeight > 0);
                        int occupied = (secHeight > 0) ? secHeight + space : 0;
                        occupied += (firstHeight > 0) ? firstHeight + space : 0;

                        // The rich text box gets what remains, but never under 28 pixels: a
                        // 105-pixel panel with one 30-pixel text gives 105 - 35 = 70.
                        int rtfHeight = System.Math.Max(mQuesTextPanel.Height - occupied, 28);
                        int rtfTop = 0;
                        if (mShowAttachButton)
                        {
                            rtfTop = mBtnViewAttachments.Bottom + space;
                        }
                        mQuestionRTF.Bounds = new System.Drawing.Rectangle(space, rtfTop, mQuesTextPanel.Width - (addRight + space), rtfHeight);
                        controlSec.Top = controlFirst.Bottom + space;
                    }
                }
                else
                {
                    // Content height adds 5 pixels of base padding plus 5 for each of a second
                    // text and the button: 0 + 40 + 20 + 5 + 5 = 70 for a 40-pixel text and
                    // 20-pixel instructions.
                    int contentHeight = attachHeight + firstHeight + secHeight +5 + ((secHeight > 0) ? 5 : 0) +  ((attachHeight > 0) ? 5 : 0);

                    // With question-text scrolling on, the panel is capped at the configured
                    // height and scrolls when content is taller: a limit of 60 with 70 of content
                    // gives 60 with AutoScroll.
                    if (EffectiveShowQuestionTextScroll)
                    {
                        mQuesTextPanel.Height = Math.Min(QPanelHeightPixel, contentHeight);
                        mQuesTextPanel.AutoScroll = QPanelHeightPixel < contentHeight;
                    }
                    else
                        mQuesTextPanel.Height = contentHeight;
                }
            }
        }

        /// <summary>
        /// Base height scaled by the general panel factor and truncated: 80 at factor 1.25 gives
        /// 100.
        /// </summary>
        private int QPanelHeightPixel
        {
            get
            {
                return (int)(this.BaseQPanelHeight * FontLib.PCGeneralFonts.PanelFactor);
            }
        }

        /// <summary>
        /// A hidden error label gives up its place, so the answer panel starts at its top; when the
        /// label is showing, or an error is expected on start, the panel starts 3 pixels below it.
        /// </summary>
        private int GetAnswerPanelTop()
        {
            if (!ShouldCheckErrorsOnStart || string.IsNullOrEmpty(ErrorMsg))
            {
                if (!mErrorLabel.Visible)
                {
                    return mErrorLabel.Top;
                }
            }
            return mErrorLabel.Bottom + 3;
        }
        /// <summary>
        /// One pixel less than the answer panel height; the extended-screen tables start from this
        /// value less 6.
        /// </summary>
        public override int QuestionAnswerRequestedSize
        {
            get
            {
                return this.APanelHeightPixel - 1;
            }
        }
        private int MinPanelHeight
        {
            get
            {
                return FontLib.PCGeneralFonts.ScaleByPanel(60);
            }
        }
        /// <summary>
        /// In max-page mode the panel fills the container from its own top down, with a floor: a
        /// maximum of 500 and a top of 120 give 380, and never less than the scaled 60.
        /// </summary>
        private int APanelHeightPixel
        {
            get
            {
                int result = 0;
                if (IsAPanelMaxPage && !IsDummyRun)
                {
                    // Dummy runs skip this branch, so they never call into mQControl.
                    result = Math.Max(MinPanelHeight, mQControl.GetMaxHeight() - GetAnswerPanelTop());
                }
                else
                {
                    result = FontLib.PCGeneralFonts.ScaleByPanel(this.BaseAPanelHeight);
                }
                return result; 
            }
        }

        void mTimer_Tick(object sender, EventArgs e)
        {
            RenderPPC();
        }
        /// <summary>
        /// Render must come before AdjustHeights, which re-stacks with the resulting heights, and
        /// Enter runs last, once the question counts as rendered.
        /// </summary>
        protected void RenderPPC()
        {
            Render();
            AdjustHeights();
            mRendered = true;
            Enter();
        }

        /// <summary>
        /// Re-stacks the error label below the text panel and the answer panel below the error
        /// label, then moves the end-of-list box.
        /// </summary>
        public void AdjustHeights()
        {
            // When answers are not rendered the answer panel's top is taken as the prior value.
            int priorPanelHeight = ExecutionProvider.DoNotRenderAnswers ? mAnswerPanel.Top : mAnswerPanel.Bottom;
            mErrorLabel.Top = mQuesTextPanel.Bottom + ((mShowQTextPanel) ? 3 : 0);
            mAnswerPanel.Top = GetAnswerPanelTop();
            if (ShowEndOfList)
            {
                mCheckEndOfList.Top = GetEndOfListTop();
            }
            // Listeners hear of a change only when the answer panel's bottom actually moved.
            if (priorPanelHeight != mAnswerPanel.Bottom)        
                OnHeightChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Returns the lowest child bottom plus 8 pixels of spacing; an empty panel gives 8.
        /// </summary>
        protected int CalcAnswerPanelHeight()
        {
            int answersBottom = 0;
            foreach (Control control in mAnswerPanel.Controls)
                answersBottom = System.Math.Max(answersBottom, control.Bottom);
            answersBottom += 8; // Spacing 4 pixels around the answers       
            return answersBottom;
        }
        /// <summary>
        /// Turns a content bottom from DoRelayout into the answer panel height and makes the parent
        /// end at the panel's bottom, or at the end-of-list box when shown.
        /// </summary>
        protected void AdjustHeight(int inMaxBottom)
        {
            if (EffectiveShowQuestionAnswerScroll)
            {
                int old = mAnswerPanel.Height;
                // With answer scrolling the height is capped by the configured height: content
                // ending at 600 with a 400-pixel limit gives 400, and the rest scrolls.
                int newHeight = System.Math.Min(inMaxBottom, APanelHeightPixel);
                // In scroll mode the panel only shrinks here; if the new height is larger than the
                // current one, the height is left unchanged and only AutoScroll is set.
                if (old >= newHeight)
                {
                    mAnswerPanel.Height = newHeight;
                    mAnswerPanel.Parent.Height = mAnswerPanel.Bottom;
                    // Set again after the parent is resized so the panel ends at newHeight
                    // whatever the parent's layout did to it.
                    mAnswerPanel.Height = newHeight;
                }
                mAnswerPanel.AutoScroll = true;
            }
            else
            {
                mAnswerPanel.Height = inMaxBottom;
                mAnswerPanel.Parent.Height = mAnswerPanel.Bottom;
            }
            // The end-of-list box is moved under the final answer panel and the parent is extended
            // down to include it.
            if (ShowEndOfList)
            {
                mCheckEndOfList.Top = GetEndOfListTop();
                mAnswerPanel.Parent.Height = mCheckEndOfList.Bottom;
            }
        }

        private int GetEndOfListTop()
        {
            return mAnswerPanel.Bottom + 3;
        }
        /// <summary>
        /// Returns the lowest edge of the stack, the end-of-list box when shown, or -1 when reading
        /// the controls throws, for example after Dettach has cleared them.
        /// </summary>
        public int GetBottom()
        {
            int result = -1;
            try
            {
                if (ShowEndOfList)
                {
                    result = mCheckEndOfList.Bottom;
                }
                else
                {
                    result = mAnswerPanel.Bottom;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Returns null when not attached; otherwise it searches the answer panel's controls for
        /// the focused one.
        /// </summary>
        public virtual Control FocusedControl
        {
            get
            {
                if (mAnswerPanel == null)
                    return null;

                return ControlUtil.FindFocusedControl(mAnswerPanel);
            }
        }

        /// <summary>
        /// Carries no data; DoRelayout passes it, or null, straight to ReArrangeAnswerPanel.
        /// </summary>
        public class RearrangeArgs
        {
        }
        #endregion PP Wrap

        #region SmallEdits
        /// <summary>
        /// Plain comment edit with no topic or answer and without other-specify.
        /// </summary>
        protected void OnSmallEditClick(object inSender, string inComment, bool inRTL, string inMessage)
        {
            OnSmallEditClick(inSender, null, null, inComment, inRTL, false, inMessage, null);
        }
        /// <summary>
        /// Same dialog for an other-specify entry tied to a topic and answer.
        /// </summary>
        protected void OnSmallEditClick(object inSender, int? inTopic, int? inAnswerID, string inComment, bool inRTL, string inMessage, object inExtra)
        {
            OnSmallEditClick(inSender, inTopic, inAnswerID, inComment, inRTL, true, inMessage, inExtra);
        }
        /// <summary>
        /// The comment is written back through SetAnswerComment only when the dialog closes with
        /// OK, taking the comment and Extra from the dialog.
        /// </summary>
        protected void OnSmallEditClick(object inSender, int? inTopic, int? inAnswerID, string inComment, bool inRTL, bool inIsOtherSpec, string inMessage, object inExtra)
        {
            SurveyToGo.QuestionsGUI.SmallEditV2 dlgSmallEdit = new SurveyToGo.QuestionsGUI.SmallEditV2(inComment, inRTL, inMessage);
            dlgSmallEdit.Question = this;
            dlgSmallEdit.TopicID = inTopic;
            dlgSmallEdit.AnswerID = inAnswerID;
            dlgSmallEdit.IsOtherSpecify = inIsOtherSpec;
            dlgSmallEdit.Extra = inExtra;
            if (dlgSmallEdit.ShowDialog() == DialogResult.OK)
            {
                SetAnswerComment(inSender, inTopic, inAnswerID, dlgSmallEdit.Comment, inIsOtherSpec, dlgSmallEdit.Extra);
            }
        }
        /// <summary>
        /// When the check box cannot be read, for example after Dettach cleared it, the list counts
        /// as ended.
        /// </summary>
        protected override bool EndOfListTicked
        {
            get
            {
                bool result = true;
                try
                {
                    result = mCheckEndOfList.Checked;
                }
                catch
                {
                }
                return result;
            }
        }
        /// <summary>
        /// Empty here; questions that accept comments or other-specify text override it to store
        /// the dialog's value.
        /// </summary>
        public virtual void SetAnswerComment(object inSender, int? inTopicID, int? inAnswerID, String inValue, bool inIsOtherSpecify, object inExtra)
        {

        }

        /// <summary>
        /// Raised only when someone subscribed and automatic keyboard pop-up is enabled.
        /// </summary>
        public void SetKeyBoard(bool inShowKeyboard)
        {
            if (this.ShowKeyboard != null && GenInfo.FinalAutoPopUpKeyboard)
                this.ShowKeyboard(inShowKeyboard);
        }

        #endregion
        /// <summary>
        /// Writes an answer-type error with the failing request, the current answer type and its
        /// text to the emulator message and the subject log; nothing happens without a
        /// PocketSurvey, and failures while logging are swallowed.
        /// </summary>
        protected override void GetSafeError(Exception ex, string inMethod) 
        {

            if (PocketSurvey != null)
            {
                try
                {
                    // "Unknown" stands in for the type and value when there is no current answer.
                    string errMsg = string.Format("Request[{0}] error, CurrType[{1}], CurrValue[{2}]",
                                              inMethod,
                                              (CurrSubjectAnswer != null) ? CurrSubjectAnswer.AnswerType.ToString() : "Unknown",
                                              (CurrSubjectAnswer != null) ? CurrSubjectAnswer.TextAnswer : "Unknown");
                    PocketSurvey.DoEmulatorMessage("Incorrect SubjectAnswer Type, " + errMsg);
                    SubjectLogManager.AddLog(eSubjectLogAction.IncorrectSubjectAnswerType, PocketSurvey, PocketSurvey.CurrentSubject, errMsg);
                }
                catch
                {
                }
            }
        }
        #region Strings

        /// <summary>
        /// Keys for the localized texts used by question controls; values follow declaration order
        /// from zero, so inserting a member shifts every later value.
        /// </summary>
        public enum eQuestionStrings
        {
            QuestionsAddComment
            , QuestionsAutoCompleteLong
            , QuestionsErrMsgSelectAnswer
            , QuestionsErrMsgCountTopics
            , QuestionsErrMsgRateTopics
            , QuestionsErrMsgNotAnswered
            , QuestionsErrMsgSelectBetween
            , QuestionsErrMsgAnswerTopics
            , QuestionsErrMsgTimeTopics
            , QuestionsErrMsgValueBetween
            , QuestionsErrMsgGlobalMax
            , QuestionsErrMsgNotGlobalMax
            , QuestionCounterResetText
            , QuestionCounterResetCaption
            , QuestionDateTimeNow
            , QuestionDateTimeToday
            , QuestionFreeTextClear
            , QuestionFreeTextLettersLeft
            , QuestionFreeTextTooLong
            , QuestionNumericStore
            , QuestionNumericSwitch
            , QuestionNumericReset
            , QuestionNumericClear
            , QuestionNumericResetText
            , QuestionNumericResetCaption
            , QuestionScaleCurrRate
            , QuestionStopperStart
            , QuestionStopperStop
            , QuestionStopperResetText
            , QuestionStopperResetCaption
            , QuestionYesNoYes
            , QuestionYesNoNo
            , QuestionCounterResetButtonText
            , QuestionStopperLap
            , QuestionMultiNumericGlobalMax
            , QuestionRatingClear
            , QuestionRatingStatusFmt
            , QuestionsAutoCompleteLongClearButton
            , QuestionsAutoCompleteLongClearText
            , QuestionsErrMsgOtherSpecEmpty
            , QuestionsErrMsgTopicsSelectBetween
            , QuestionPositionTopicsOnImageNoMoreTopics
            , QuestionMultimediaAttachmentsBetween
            , QuestionFreeTextLettersNeeded
            , QuestionFreeTextTooLongRange
            , QuestionFreeTextTooShort
            , QuestionsErrMsgValueAbove
            , QuestionsErrMsgValueBelow
            , QuestionsErrMsgTooManyDigits
            , QuestionsErrMsgTooManyDecimalDigits
        }
        #endregion Strings
    }
    #endregion PocketQuestion
}
