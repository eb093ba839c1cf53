/*
 * Hosts a running survey in a desktop window and keeps one shared instance of it, which Form()
 * returns. The constructor builds the primary and secondary render settings, the hidden Enter
 * button, the navigator and the timers, in an order tied to when the designer panels exist. Reset
 * binds a PocketSurvey to the form through LogicReset, configures the navigator, buttons and menus
 * from the survey's settings, renders the current page, and hooks the engine's render and advance
 * callbacks. It then writes a subject log entry chosen by the survey's status. Activation and
 * deactivation drive survey duration logging and pause or resume time counting, and they check
 * whether focus went to another process. Reset must run before anything that reads mPocketSurvey
 * without a null check, such as ShowMsgBox, EditChildSurvey or InitMoreUI.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using SurveyToGo.Logic;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic.Interfaces;
using System.Diagnostics;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Pocket.Controls;
using SurveyToGo.Pocket.FormsV2;
using System.Net20;
using System.Drawing.Text;

namespace SurveyToGo.QuestionsGUI
{
    public partial class QuestionFormV2 : BaseForm, ISTGForm, IUIMgr, IExecutionProvider
    {
        /// <summary>
        /// The shared instance handed out by Form(). Once it is created, later calls reuse it
        /// instead of building a new form.
        /// </summary>
        private static QuestionFormV2 sThis;       
        private SurveyToGo.Pocket.Controls.ImageLogo mPoweredPictBox;
        private SurveyToGo.Pocket.Controls.ImageLogo mCustomPictBox;
       
        private Assigning mAssigning = null;

        // Default form height
        private const int kDefaultFormHeight = 600;

        /// <summary>
        /// Read from GenInfo.FlowStyle twice in the constructor: once before InitializeComponent
        /// and again after Init.
        /// </summary>
        private eFlowStyle mFlowStyle;
        /// <summary>
        /// Set to true as the last step of MyInitComponent.
        /// </summary>
        private bool mInited;

        // AutoSave Time
		private Timer timerNavBar;
        /// <summary>
        /// Each tick saves the survey through timerAutoSave_Tick. Its 150 ms interval is set in
        /// MyInitComponent.
        /// </summary>
        private Timer timerAutoSave;

        // Auto Advance Timer
        private Timer timerAutoForward;
										    
        // exit password
        private const string kExitPassword = "ExitNow!";
        

        /// <summary>
        /// The survey currently shown, assigned in LogicReset. It is null until the first Reset,
        /// which is why OnActivated and OnDeactivated test it before use.
        /// </summary>
        private PocketSurvey mPocketSurvey;

        /// <summary>
        /// Created in MyInitComponent and docked to the bottom of pBaseForm. The hidden Accept
        /// button also drives it.
        /// </summary>
        private NavigatorControl navigator;

        // Question child controls Panels
        private System.Windows.Forms.FlowLayoutPanel panelQuestions;
        /// <summary>
        /// Parent panel for mSecondarySettings, used when the survey enables the extended screen.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel panelQuestionsExtendScreen;

        private bool mCloseForSwitch = false;
        private System.Windows.Forms.FormWindowState mFormState;

        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnStop;
        private System.Windows.Forms.ImageList imgListButtons;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnSave;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnNote;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnAttach;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnTools;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnViewAttachments;
        private System.Windows.Forms.ImageList imgListButtonsSmall;
        private System.Windows.Forms.ContextMenuStrip menuTools;
        private SurveyToGo.Pocket.ExtraTools.ChapterMenuItem menuChapters;
        private ToolStripMenuItem menuSaveForMe;

        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnChildSurveys;

        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnLanguages;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnFastSwitch;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnActions;
        
        // Main event delegate
        private EventHandler<SerialEventArgs> mInDele;

        // Timer for On_Load event
        System.Windows.Forms.Timer mTimerLoad;
        private System.Windows.Forms.Label labelTopBanner;
        private System.Windows.Forms.Label labelChapter;
        private System.Windows.Forms.ContextMenuStrip menuLanguages;
        private System.Windows.Forms.ContextMenuStrip menuActions;
        private System.Windows.Forms.ContextMenuStrip menuChildSurveys;
        private ContextMenuStrip menuFastSwitch;
        private ToolStripMenuItem menuAddChildSurvey;
        private ToolStripMenuItem menuEditChildSurvey;
        private Panel pMenuButtons;
        private ToolStripMenuItem surveyDeviceIDToolStripMenuItem;
        private Label labelCountdown;
        private Panel panelTopBanners;
        private Panel panelLogo;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set to White in the constructor.
        /// </summary>
        private Color mDefColor;

        // Page duration tracking vars
        private DateTime mPageEnterTime; // time page functions (when page's first question reaches) either from "previous" or "next" button 
        private TimeSpan mMinimumTimeOnPage;  // Prevent advancing until at least the milliseconds have passed on this page
        private TimeSpan mTimeOnPage; // The actual time spent on the page...keeps track of Prevent/Skip visibility and AutoAdvance

        /// <summary>
        /// Ticks every 1000 ms and calls UpdateCountdownControls.
        /// </summary>
        private Timer mCountdownTimer;
        /// <summary>
        /// Calls AutoAdvanceTimeReached on each tick. No interval is set for it in this code, so
        /// the Windows Forms default of 100 ms applies.
        /// </summary>
        private Timer mCountUpTimer;
        bool mShowCountdownBanner = false;
        private Panel panel2;
        bool mHideForwardButtonOnCountdown = false;
        bool mHideForwardButtonUL = false;
        bool mHideBackButtonUL = false;

        /// <summary>
        /// Created with true in the constructor. Its ParentPanel is panelQuestions.
        /// </summary>
        private RenderSettings mPrimarySettings;
        private List<RenderSettings> mPrimarySettingsList;

        /// <summary>
        /// Created with false and Regular render mode. It is only enabled and given the survey in
        /// LogicReset when ExtendScreenEnable is set.
        /// </summary>
        private RenderSettings mSecondarySettings;

        private Panel panelCustomHeader;
        private PopupWindow mSecondaryWindow;

        private Guid mLastHeaderAttachment;
        private int mLastHeaderAttachmentPercentage;
        private bool mLastHeaderAttachmentFillWidth;

        /// <summary>
        /// A zero-size button that is not a tab stop, set as the form's AcceptButton. Pressing
        /// Enter therefore advances the page without a visible button.
        /// </summary>
        private Button btnAccept;

        /// <summary>
        /// Set to true when the form deactivates but the foreground window still belongs to this
        /// process, for example a dialog of this application. The next activation then logs nothing
        /// and does not resume counting, and clears the flag.
        /// </summary>
        private bool mClientDurationSkip = false;
        /// <summary>
        /// Cleared in LogicReset for every new subject.
        /// </summary>
        private bool mRendered = false;

        private PrivateFontCollection mCustomFonts = null;

        private PCInstanceProp mInitPCProps = null;
        /// <summary>
        /// Cleared to null in LogicReset.
        /// </summary>
        private Size? mLastSize = null;

        private bool mIsSubmitPending = false;

        private QuestionControl mShowAttachmentsControl;
        /// <summary>
        /// Public, and set back to false in LogicReset.
        /// </summary>
        public bool mClosing;
        private bool mTempShowMessage;
        private bool mTempCancel;
        private string mTempCancelReason;

        /// <summary>
        /// Standard Win32 values for the WM_SYSCOMMAND message and the restore command. SC_RESTORE2
        /// differs from SC_RESTORE only in the low four bits, which Windows uses internally in
        /// WM_SYSCOMMAND parameters.
        /// </summary>
        private const int SC_RESTORE = 0xF120;
        private const int SC_RESTORE2 = 0xF122;
        private const int WM_SYSCOMMAND = 0x0112;

        /// <summary>
        /// Keyed by string and recreated empty in LogicReset, so entries never carry over from one
        /// subject to the next.
        /// </summary>
        private Dictionary<string, DownloadFileTask> mDLTasks;
        private string mDownloadMessage;

        #region Top Banner Properties

        private Label TopBannerLabel
        {
            get { return labelTopBanner; }
        }
        public string TopBannerText
        {
            // Reads and writes labelTopBanner directly through the TopBannerLabel wrapper.
            get { return TopBannerLabel.Text; }
            set { TopBannerLabel.Text = value; }
        }
        public Color TopBannerBackColor
        {
            // Colors the whole panelTopBanners container rather than the label alone.
            get { return panelTopBanners.BackColor; }
            set { panelTopBanners.BackColor = value; }
        }
        public Color TopBannerColor
        {
            get { return labelTopBanner.ForeColor; }
            set { labelTopBanner.ForeColor = value; }
        }
        public bool TopBannerVisible
        {
            // Toggles only the label, so the panelTopBanners container stays visible.
            get { return labelTopBanner.Visible; }
            set { labelTopBanner.Visible = value; }
        }

        #endregion

        #region Countdown and AutoAdvance Timer Methodss

        /// <summary>
        /// MaxValue acts as "never". A TimeSpan can't exceed it, so auto-advance stays off until a
        /// smaller limit is assigned.
        /// </summary>
        private TimeSpan mAutoAdvanceTimeOnPage = TimeSpan.MaxValue; // autoadvance after a certain time (forwardButtonSkippingPreventTimeOn>=autoAdvanceOnPageSeconds)
        /// <summary>
        /// True until the first logged activation, which records EnterSurvey instead of ShowSurvey.
        /// LogicReset sets it back to true for every subject.
        /// </summary>
        private bool mClientDurationSkipVeryFirst = true;
        private bool mNotInRenderCurrPage = true;

        #endregion

        /// <summary>
        /// The first call runs the constructor, which already calls Init. Every later call returns
        /// the same form after calling Init again.
        /// </summary>
        public static QuestionFormV2 Form()
        {
            if (sThis == null)
            {
                sThis = new QuestionFormV2();
            }
            else
            {
                sThis.Init();
            }
            return sThis;
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool GoBackReached()
        {
            return false;
        }


        /// <summary>
        /// Reset to true in LogicReset.
        /// </summary>
        private bool mNavVisible = true;

        private List<PocketQuestion> mPageAttachmentQuestions = new List<PocketQuestion>();
        private int mSubjectToOpen = -1;
        private bool mRecordQuestionSize = true;

        protected override CreateParams CreateParams
        {
            get
            {
                // Major version 5 covers XP (5.1), so the flag is applied from version 6, Vista,
                // onward. 0x02000000 is WS_EX_COMPOSITED, which paints the window and its children
                // with double buffering.
                CreateParams prams = base.CreateParams;
                if (Environment.OSVersion.Version.Major > 5)
                    prams.ExStyle |= 0x02000000; // turn on double buffering for >WinXP
                return prams;
            }
        }

        #region Constructor
        /// <summary>
        /// Builds the form for reuse across subjects. No survey is bound until Reset. Height and
        /// width come from GenInfo, or default to 600 and 480 when GenInfo holds -1.
        /// </summary>
        public QuestionFormV2()
        {
            mPrimarySettingsList = new List<RenderSettings>();
            mPrimarySettings = new RenderSettings(this, true);
            mInDele = new EventHandler<SerialEventArgs>(DoSerialEvent);
            // -1 in GenInfo.QuestionWidth means "keep the RenderSettings default". The same check
            // is repeated after Init.
            if (GenInfo.QuestionWidth != -1)
            {
                mPrimarySettings.QuestionWidth = GenInfo.QuestionWidth;
            }
            mFlowStyle = SurveyToGo.Pocket.GenInfo.FlowStyle;

            InitializeComponent();               

            // Must come after InitializeComponent, because panelQuestions and
            // panelQuestionsExtendScreen are only created there.
            mPrimarySettings.ParentPanel = panelQuestions;

            mSecondarySettings = new RenderSettings(this, false);
            mSecondarySettings.ParentPanel = panelQuestionsExtendScreen;
            mSecondarySettings.RenderMode = eRenderMode.Regular;

            // These handlers feed OnActivated and OnDeactivated, which log survey duration and
            // pause or resume time counting.
            base.Activated += new EventHandler(QuestionFormV2_Activated);
            this.Deactivate += new EventHandler(QuestionFormV2_Deactivate);
            base.FormClosing += new FormClosingEventHandler(QuestionForm_Closing);
            mDefColor = Color.White;

            // The button has zero size so it can't be seen or tabbed to, but as AcceptButton it
            // still receives the Enter key.
            btnAccept = new Button();
            btnAccept.TabStop = false;
            btnAccept.Size = new Size(0, 0);
            btnAccept.Click += new EventHandler(btnAccept_Click);
            Controls.Add(btnAccept);
            
            // Runs after InitializeComponent, because it adds controls to panelLogo,
            // panelCustomHeader and pBaseForm, which the designer creates.
            MyInitComponent();

            labelChapter.ForeColor = Color.Black;

            Init();
            mFlowStyle = SurveyToGo.Pocket.GenInfo.FlowStyle;
            if (GenInfo.QuestionWidth != -1)
            {
                mPrimarySettings.QuestionWidth = GenInfo.QuestionWidth;
            }
            //Other initializtion after Designer initialization
            pHeader.MinimizeButton = (GenInfo.SupportMinimize);
            pHeader.MaximizeButton = (GenInfo.SupportMaximize);
            Icon = SurveyToGo.Pocket.Properties.Resources.icoSTG;
            AcceptButton = btnAccept;  
            // With GenInfo.QuestionFormHeight at -1 this yields 600. With
            // GenInfo.QuestionFormWidth at -1, the next line yields 480.
            Height = GetQuestionFormHeight();
            Width = GetQuestionFormWidth();
            
            // initialize it to empty
            pHeader.SetWelcomeMessage("");
            pHeader.SetUserName("");

            mCountdownTimer = new Timer();
            // One-second ticks, so the countdown controls refresh once per second.
            mCountdownTimer.Interval = 1000;
            mCountdownTimer.Tick += (a, b) => UpdateCountdownControls();

            mCountUpTimer = new Timer();
            mCountUpTimer.Tick += (a, b) => AutoAdvanceTimeReached();

        }

        /// <summary>
        /// Tells whether the current foreground window belongs to this process. It compares the
        /// owning process ID of that window's thread with the current process ID. A zero window
        /// handle, or any exception, yields false.
        /// </summary>
        private static bool ApplicationIsActivated()
        {
            bool lReturn = false;
            try
            {
                IntPtr activeWindow = GetForegroundWindow();

                if (activeWindow == IntPtr.Zero)
                    return false;
                int procId = System.Diagnostics.Process.GetCurrentProcess().Id;
                int activeProcId;

                GetWindowThreadProcessId(activeWindow, out activeProcId);

                lReturn = activeProcId == procId;
            }
            catch { }

            return lReturn;
        }

        /// <summary>
        /// Win32 call that returns the handle of the window currently in the foreground, or zero if
        /// there is none.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Win32 call that writes the ID of the process owning the given window into processId.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern Int32 GetWindowThreadProcessId(IntPtr handle, out int processId);

        /// <summary>
        /// When focus moves to another process, this stops client duration, logs HideSurvey and
        /// pauses time counting. When focus stays inside this process it only sets
        /// mClientDurationSkip, so the matching reactivation logs nothing. Nothing happens before a
        /// survey is bound.
        /// </summary>
        public void OnDeactivated()
        {
            if (mPocketSurvey != null)
            {
                if (!ApplicationIsActivated())
                {
                    mClientDurationSkip = false;
                    mPocketSurvey.StopClientDuration();
                    mPocketSurvey.AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction.HideSurvey);
                    PauseTimeCounting();
                }
                else
                {
                    mClientDurationSkip = true;
                }
            }
        }
        /// <summary>
        /// Always restarts client duration. The duration entry and the resume happen only when the
        /// last deactivation left the process, or on the first activation. For example, the first
        /// activation after Reset logs EnterSurvey. A dialog of this application opening and
        /// closing leads to StartClientDuration only, after which the flag is cleared.
        /// </summary>
        public void OnActivated()
        {
            if (mPocketSurvey != null)
            {
                mPocketSurvey.StartClientDuration();
                if (!mClientDurationSkip)
                {
                    SurveyDurationLog.eSurveyDurationAction lAction = SurveyDurationLog.eSurveyDurationAction.ShowSurvey;
                    if (mClientDurationSkipVeryFirst)
                    {
                        lAction = SurveyDurationLog.eSurveyDurationAction.EnterSurvey;
                        mClientDurationSkipVeryFirst = false;
                    }
                    mPocketSurvey.AddSurveyDuration(lAction);
                    ResumeTimeCounting();
                }

                mClientDurationSkip = false;
            }


        }

        private void QuestionFormV2_Deactivate(object sender, EventArgs e)
        {
            OnDeactivated();
        }

        private void QuestionFormV2_Activated(object sender, EventArgs e)
        {
            OnActivated();
        }


        /// <summary>
        /// -1 in GenInfo means "not configured", so the 600 default is used.
        /// </summary>
        private int GetQuestionFormHeight()
        {
            if (GenInfo.QuestionFormHeight == -1)
                return kDefaultFormHeight;
            else
                return GenInfo.QuestionFormHeight;
        }
        private int GetQuestionFormWidth()
        {
            // The 480 default width applies when GenInfo holds -1.
            if (GenInfo.QuestionFormWidth == -1)
                return 480;
            else
                return GenInfo.QuestionFormWidth;
        }

        #endregion


        private void btnAccept_Click(object sender, EventArgs e)
        {
            // Pressing Enter anywhere on the form lands here through AcceptButton and moves to the
            // next page with false.
            navigator.GoNext(false);
        }

        protected void Init()
        {
			InitCert();
		}

		protected void InitCert()
		{
		}

        private void InitMoreUI()
        {
            // Each caption is replaced only when the survey supplies a non-blank text. A null or
            // whitespace-only value keeps the designer caption. Reads mPocketSurvey, so Reset must
            // have run first.
            string str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormStop);
            if (str != null && str.Trim() != string.Empty)
                btnStop.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormSave);
            if (str != null && str.Trim() != string.Empty)
                btnSave.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormNote);
            if (str != null && str.Trim() != string.Empty)
                btnNote.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormAttach);
            if (str != null && str.Trim() != string.Empty)
                btnAttach.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormView);
            if (str != null && str.Trim() != string.Empty)
                btnViewAttachments.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormLanguages);
            if (str != null && str.Trim() != string.Empty)
                btnLanguages.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormAction);
            if (str != null && str.Trim() != string.Empty)
                btnActions.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormChildSurvey);
            if (str != null && str.Trim() != string.Empty)
                btnChildSurveys.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormSaveForMe);
            // This entry sets a menu item's caption, not a button's.
            if (str != null && str.Trim() != string.Empty)
                menuSaveForMe.Text = str;
            str = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormTools);
            if (str != null && str.Trim() != string.Empty)
                btnTools.Text = str;
        }

        /// <summary>
        /// Builds the non-designer controls: the navigator with a count of 0, three timers at 150
        /// ms, and the two logo boxes. It sets mInited only after all of them exist. Windows Forms
        /// timers start disabled, so nothing ticks until a timer is enabled.
        /// </summary>
        protected void MyInitComponent()
        {
            //Init the NavigatorControl
            navigator = new NavigatorControl(NavigatorControl.eNavigatorRenderStyle.PC);
            navigator.TabStop = false;
            navigator.TabIndex = 2;
            navigator.Dock = DockStyle.Bottom;
            navigator.Parent = pBaseForm;
            navigator.IndexChanged += new NavigatorControl.IdxChangeEventHandler(navigator_IndexChanged);
            navigator.Count = 0;

            //init the Next/Prev. timer
            this.timerNavBar = new Timer();
            this.timerNavBar.Interval = 150;    // faster
            this.timerNavBar.Tick += new EventHandler(this.timerNavBar_Tick);

            //init the Auto Save timer
            this.timerAutoSave = new Timer();
            this.timerAutoSave.Interval = 150;    // faster
            this.timerAutoSave.Tick+= new EventHandler(timerAutoSave_Tick);

            //init the Auto Forward timer
            this.timerAutoForward = new Timer();
            this.timerAutoForward.Interval = 150;    // faster
            this.timerAutoForward.Tick += new EventHandler(timerAutoForward_Tick);

            mPoweredPictBox = new ImageLogo();
            mPoweredPictBox.Dock = DockStyle.Top;
            panelLogo.Controls.Add(mPoweredPictBox);

            mCustomPictBox = new ImageLogo();
            // Zoom keeps the custom header image's aspect ratio inside the box.
            mCustomPictBox.SizeMode = PictureBoxSizeMode.Zoom;
            mCustomPictBox.Dock = DockStyle.Top;
            panelCustomHeader.Controls.Add(mCustomPictBox);

            mInited = true;
         
        }


        // Save #1 for Auto Save function-------------------------------
        private void timerAutoSave_Tick(object sender, EventArgs e)
        {
            // Saves the current survey and keeps it running, passing the label "Autosave". This
            // repeats on every tick while the timer is enabled.
            UILogic.SaveSurveyAndKeepOnRunning(mPocketSurvey, true, true, "Autosave");
        }

        #region Miscellaneous User Interface/Messages

        public DialogResult ShowMsgBox(string inText, MessageBoxButtons inButtons)
        {
            // Uses the survey name as the caption, so a survey must be bound first.
            return DBLMessageBox.Show(this, inText, mPocketSurvey.Survey.mName, inButtons);
        }

        /// <summary>
        /// Opens a child survey with this form as owner. It logs StartChildSurvey before and
        /// ShowSurvey after, whatever the outcome, so the parent's duration log brackets the
        /// child's. Two of the callee's outputs are discarded.
        /// </summary>
        public bool EditChildSurvey(Guid inSurveyID, int inSubjectID, IVariablesRO inExternalParams, out bool outCanceled, out Subject outSubject)
        {
            outSubject = null;
            outCanceled = false;
            mPocketSurvey.AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction.StartChildSurvey);
            bool lReturn = UILogic.Instance.StartChildQuestionForm(inSurveyID, inSubjectID, this, false, mPocketSurvey, false, inExternalParams, out outCanceled, out bool _, out outSubject, out IVariables _);
            mPocketSurvey.AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction.ShowSurvey); 
            return lReturn;
        }

        public bool StartChildSurvey(Guid inSurveyID,  IVariablesRO inExternalParams, out bool outCanceled, out Subject outSubject)
        {
            // Takes the same path as EditChildSurvey with -1 as the subject ID, so duration
            // logging is identical.
            return EditChildSurvey(inSurveyID, -1, inExternalParams, out outCanceled, out outSubject);
        }

        /// <summary>
        /// Shows an open or save dialog owned by Startup.ActiveForm.Form when one exists, otherwise
        /// by this form. It returns the chosen paths, or null on cancel or on any exception. The
        /// save dialog yields a single-entry array.
        /// </summary>
        public string[] ShowFileDialog(bool inOpen, string inPrompt, bool inMultiSelect)
        {
            string[] lReturn = null;

            IWin32Window lActive = this;
            try
            {
                if (Startup.ActiveForm != null && Startup.ActiveForm.Form != null)
                    lActive = Startup.ActiveForm.Form;
            }
            catch { }

            try
            {
                if (inOpen)
                {
                    OpenFileDialog lDialog = new OpenFileDialog();

                    lDialog.Multiselect = inMultiSelect;
                    lDialog.Title = inPrompt;

                    if (lDialog.ShowDialog(lActive) == DialogResult.OK)
                        lReturn = lDialog.FileNames;
                }
                else
                {
                    SaveFileDialog lDialog = new SaveFileDialog();

                    lDialog.Title = inPrompt;

                    if (lDialog.ShowDialog(lActive) == DialogResult.OK)
                        lReturn = lDialog.FileNames;
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }

            return lReturn;
        }

        #endregion




        #region Helper Methods

        private void PageHasAttach(bool inHasAttach)
        {
            // The View Attachments button is enabled only when the page has attachments.
            btnViewAttachments.Enabled = inHasAttach;
        }

        private void PageCollectMultimedia(bool inCollectMultimedia)
        {
            // The Attach button is enabled only when the page collects multimedia.
            btnAttach.Enabled = inCollectMultimedia;
        }

        #endregion

        #region Reset

        /// <summary>
        /// Reset the pocket survey that would be run
        /// </summary>
        /// <param name="inResetSubject">True for a new subject</param>
        public void Reset(SurveyToGo.Pocket.PocketSurvey inSurvey, bool inResetSubject, bool inPersistencyLoaded, Assigning inAssigning, Task inTask, IVariablesRO inExternalParams)
        {
            // The log entry is written after LogicReset so it reflects the survey's state after
            // reset. Any exception while building or writing it is swallowed, so logging never
            // aborts Reset.
            LogicReset(inSurvey, inResetSubject, inPersistencyLoaded, inAssigning, inTask, inExternalParams);
            try
            {
                string lSubject = string.Format("SubjectID[{0}] ", inSurvey.CurrentSubject.ID);
                // For example, TaskID 42 gives " ,TaskID[42]" and TaskID -1 gives an empty string.
                string lTask = inSurvey.CurrentSubject == null ? string.Empty : inSurvey.CurrentSubject.TaskID == -1 ? string.Empty : string.Format(" ,TaskID[{0}]", inSurvey.CurrentSubject.TaskID);
                string lIdx = inSurvey.CurrentSubject == null ? string.Empty : inSurvey.CurrentSubject.GetSurveyDisplayDeviceIndex();

                // New logs Started with the survey version and display index. EditNotCompleted
                // logs Continued. The four edit statuses log Editing. Only those last five also
                // run CheckSerBagValues, and any other status writes nothing.
                switch (inSurvey.SurveyStatus)
                {
                    case eSurveyStatus.New:
                        SubjectLogManager.AddLog(eSubjectLogAction.Started, inSurvey, inSurvey.CurrentSubject, string.Format("SurveyVersion[{0}], SurveyDisplayIndex[{1}] {2}", inSurvey.Survey.Version, lIdx, lTask));
                        break;
                    
                    case eSurveyStatus.EditNotCompleted:
                        {
                            SubjectLogManager.AddLog(eSubjectLogAction.Continued, inSurvey, inSurvey.CurrentSubject, lSubject + inSurvey.SurveyStatus.ToString() + lTask);
                            inSurvey.CheckSerBagValues();
                        }
                        break;

                    case eSurveyStatus.EditTextReturn:
                    case eSurveyStatus.EditCompleted:
                    case eSurveyStatus.EditReturned:
                    case eSurveyStatus.EditObserverInProgress:
                        {
                            SubjectLogManager.AddLog(eSubjectLogAction.Editing, inSurvey, inSurvey.CurrentSubject, lSubject + inSurvey.SurveyStatus.ToString() + lTask);
                            inSurvey.CheckSerBagValues();
                        }
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes one emulator message for each subject-store attachment, giving its version and
        /// status ("OK" when no message comes back). It also writes one for each location-store
        /// header whose ExtRefKey matches the survey's LocationStoreID. Each loop has its own try,
        /// so a failure in the first still lets the second run.
        /// </summary>
        private void LogSubjectStoreVersions(PocketSurvey inSurvey)
        {
            try
            {
                string lMessage;
                foreach (Attachment lAttachmentHdr in inSurvey.Survey.Attachments.GetByType(eSurveyAttachmentType.SubjectStore))
                {

                    int lVersion = SurveyToGo.Pocket.ExtraTools.AttachmentMgr.Manager.GetAttachmentVersion(lAttachmentHdr.ExtRefKey, inSurvey.Survey, out lMessage);
                    inSurvey.DoEmulatorMessage(string.Format("Subject store [{0}], ExtRef[{1}], Version[{2}], ID[{3}], Status[{4}]", lAttachmentHdr.Name, lAttachmentHdr.ExtRefKey, lVersion, lAttachmentHdr.AttachID, string.IsNullOrEmpty(lMessage) ? "OK" : lMessage));
                }
            }
            catch { }

            try
            {
                foreach (SrvAttachHeader lLocationHdr in SurveyToGo.Pocket.ExtraTools.AttachmentMgr.Manager.AttachmentHdrs)
                {
                    // This reads mPocketSurvey rather than inSurvey. LogicReset assigns
                    // mPocketSurvey before calling this, so both refer to the same survey.
                    if (lLocationHdr.Type == eSurveyAttachmentType.LocationStore && lLocationHdr.ExtRefKey == mPocketSurvey.Survey.LocationStoreID)
                    {
                        inSurvey.DoEmulatorMessage(string.Format("Location store [{0}], ExtRef[{1}], Version[{2}], ID[{3}]", lLocationHdr.Name, lLocationHdr.ExtRefKey, lLocationHdr.Version, lLocationHdr.AttachID));
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Binds a survey to the form and prepares it for display. The steps run in this order:
        /// reset the duration flags, assign the survey, configure the footer, banners and buttons,
        /// reset the survey unless it was loaded from persistence, set up the navigator, menus and
        /// secondary screen, and render. The engine's render and advance callbacks are hooked last,
        /// after the first render.
        /// </summary>
        private void LogicReset(SurveyToGo.Pocket.PocketSurvey inSurvey, bool inResetSubject, bool inPersistencyLoaded, Assigning inAssigning, Task inTask, IVariablesRO inExternalParams)
        {
            mClientDurationSkip = false;
            // Makes the next activation log EnterSurvey for this subject.
            mClientDurationSkipVeryFirst = true;
            
            #region Set Navbar and DownloadFile states
            
            mNavVisible = true;

            mDLTasks = new Dictionary<string, DownloadFileTask>();
            

            if (inExternalParams != null)
            {
                // For example, two parameters give a Count[2] line, followed by lines indexed [0]
                // and [1] with each key and value.
                inSurvey.DoEmulatorMessage(string.Format("Subject started with External Params, Count[{0}]:", inExternalParams.Count));
                int lIndex = 0;
                foreach (string lName in inExternalParams.Names)
                {
                    inSurvey.DoEmulatorMessage(string.Format("[{0}] - Key[{1}], Value[{2}]", lIndex++, lName, inExternalParams[lName]));
                }
            }
            else
            {
                inSurvey.DoEmulatorMessage("Subject started normally");
            }

            #endregion

            mRendered = false;

            mLastSize = null;

            mClosing = false;
            // The survey and the form reference each other from here on.
            inSurvey.QuestionForm = this;
            mPocketSurvey = inSurvey;

            mPrimarySettings.PocketSurvey = inSurvey;
            // The assignment both sets the footer's serial indicator visibility and serves as the
            // condition. The serial event is subscribed only when the indicator is shown.
            if (pFooter.PanelSerialVisible = (inSurvey.Survey.ShowSerialIndicator))
            {
                SerialCollection.Instance.SerialEvent += new EventHandler<SerialEventArgs>(Instance_SerialEvent);
            }
            // Progress, banner text, colors and attachment buttons go back to their defaults
            // before the new survey's settings apply.
            pFooter.SetProgress(0);
            PageHasAttach(false);
            PageCollectMultimedia(false);
            
            TopBannerText = string.Empty;
            TopBannerColor = Color.Black;
            TopBannerBackColor = Color.Beige;

            labelChapter.Visible = inSurvey.Survey.ShowChapterLocation;
            labelTopBanner.Visible = inSurvey.Survey.ShowHeaderPanel;
            btnLanguages.Visible = !mPocketSurvey.Survey.HideLanguageMenu;

            //Safety first
            if (!this.IsDisposed && this.Handle == IntPtr.Zero)
            {
                this.CreateControl();
            }
            
            if (!inPersistencyLoaded)
            {
                // When the subject is not restored from persistence, the survey is reset without
                // its init script, subject store versions are logged, and then the init script
                // runs. A restored subject keeps its loaded state.
                mPocketSurvey.ResetWithoutSurveyInitScript(inResetSubject, inAssigning, inTask, false, -1);
                LogSubjectStoreVersions(mPocketSurvey);
                mPocketSurvey.RunSurveyInitScript(true); // Sets pocekt.CurrentQuestion;
            }

            navigator.HideBack = mPocketSurvey.HideBack;
            navigator.HideEnd = mPocketSurvey.HideEnd;
            navigator.HideStart = mPocketSurvey.HideStart;
            navigator.HideNumOfQuestion = mPocketSurvey.EffectiveDoNotShowNumOfQuestions;
            navigator.UseProgressBar = mPocketSurvey.Survey.UseProgressBarInNavigation;

            // Button and menu availability mirror the survey's Hide/DoNotAllow options, for
            // example HideSaveButton disables Save.
            menuSaveForMe.Checked = mPocketSurvey.CurrentSubject.SavedForSurveyor;
            btnNote.Enabled = !mPocketSurvey.Survey.HideYellowNote;
            btnSave.Enabled = !mPocketSurvey.Survey.HideSaveButton;
            btnStop.Enabled = !mPocketSurvey.Survey.DoNotAllowCancel;
            menuSaveForMe.Enabled = !mPocketSurvey.Survey.DoNotAllowSurveyorSave;
            
            PageCollectMultimedia(mPocketSurvey.BaseShowCollectMM);

            SetKeyboard(false);
            
            if (mPocketSurvey.FirstQuesInCurrPage != null)
            {
                // GoToPage fills these event args, and the navigator's forward and back
                // availability is then copied from them.
                IdxChangeEventArgs lEventArgs = IdxChangeEventArgs.CreatePageIdxEventArgs(mPocketSurvey.FirstQuesInCurrPage.PageIdx, null);
                mPocketSurvey.FirstQuesInCurrPage.GoToPage(lEventArgs);
                navigator.CanFwd = lEventArgs.CanFwd;
                navigator.CanRwd = lEventArgs.CanRwd;
            }
            // The navigator takes 1-based positions, so a CurrentPageIndex of 0 is shown as page
            // 1.
            navigator.SetValues(mPocketSurvey.PagesCount, mPocketSurvey.VisiblePagesCount, mPocketSurvey.CurrentPageIndex + 1, mPocketSurvey.VisiblePageIndex + 1);
            
            SetSurveyRTL();
            pFooter.SetSurveyName(mPocketSurvey.Survey.mName);

            // This sets the main survey name on the window (taskbar)
            this.Text = inSurvey.Survey.mName;

            // The End button is offered only on a fresh start of a subject that is already
            // completed or returned. It is never offered for a subject restored from persistence.
            navigator.ShowEndButton = (!inPersistencyLoaded) && (mPocketSurvey.CurrentSubject.Completed || mPocketSurvey.CurrentSubject.IsReturned);
                 
            BuildChaptersMenu();
            BuildChildSurveysMenu();
            BuildActionMenu();
            BuildLanguagesMenu();
            BuildFastSwitchMenu();

            // The second render area is enabled and bound only for surveys with
            // ExtendScreenEnable. Otherwise mSecondarySettings stays as the constructor left it.
            if (mPocketSurvey.Survey.ExtendScreenEnable)
            {
                mSecondarySettings.IsEnabled = true;
                mSecondarySettings.PocketSurvey = mPocketSurvey;
                HandleSecondaryScreen();
            }

            // Nothing is rendered when the survey has no first question on the current page.
            if (mPocketSurvey.FirstQuesInCurrPage != null)
            {
                RenderCurrPage(-1);
            }

            // From here on the engine can ask the form to re-render a page or start auto-advance.
            mPocketSurvey.RequestRenderPage = new ExecuteEngine.RequestRenderPageDelegate(RenderCurrPage);
            mPocketSurvey.RequestAdvance = EnableAutoAdvance;

            Cursor.Current = Cursors.Default;
        }
        public bool LanguageMenuVisible
        {
            // Reads and writes btnLanguages.Visible directly. LogicReset also sets it from
            // HideLanguageMenu.
            get { return btnLanguages.Visible; }

            set { btnLanguages.Visible = value; }
        }
        #endregion

        /// <summary>
        /// Only enables timerAutoForward. Its 150 ms ticks are handled by timerAutoForward_Tick.
        /// </summary>
        private void EnableAutoAdvance()
        {
            timerAutoForward.Enabled = true;
        }
    }

    
}
