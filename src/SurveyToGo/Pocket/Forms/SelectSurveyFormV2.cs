/*
 * Runs the main survey-selection screen: one shared form instance shows either a survey list or a
 * task list and offers sync, tools and upgrade actions. Sync progress arrives as
 * UILogic.SyncStateChanged events, which are moved onto the UI thread and turned into status-bar
 * updates, cursor changes and message boxes. The upgrade downloader reports back through the
 * IDLProgress members, which update a progress bar that is added to the form only once an upgrade
 * starts. Load subscribes to connection and sync events and Closed removes them, so the two must
 * stay paired. mUpgradeAbort feeds the downloader's Cancel, and mHandleDestroyed keeps background
 * callbacks from invoking on a dead window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Logic;
using SurveyToGo.Resources;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.WebServices;
using System.Net;
using System.Web.Services.Protocols;
using System.IO;
using SurveyToGo.Pocket.Controls;
namespace SurveyToGo.Pocket.Forms
{
    /// <summary>
    /// Also acts as the ISTGForm for this screen and as the progress sink passed to
    /// Downloader.UpgradeUtils.CheckAndDLUpgrade.
    /// </summary>
    public class SelectSurveyFormV2 : FormsV2.BaseForm, ISTGForm, Downloader.IDLProgress
    {
        private enum eTBButtons
        {
            Back,
            TaskList
        };

        /// <summary>
        /// Raised only after a successful results sync, and only when the survey loaded at sync
        /// start had subject headers.
        /// </summary>
        public event EventHandler ResultsUploaded;
        protected void OnResultsUploaded(object sender, EventArgs e)
        {
            if (ResultsUploaded != null)
                ResultsUploaded(sender, e);
        }

        /// <summary>
        /// The single shared instance; the parameterless Form() returns null until Form(bool) has
        /// been called at least once.
        /// </summary>
        private static SelectSurveyFormV2 sThis;
        public static SelectSurveyFormV2 Form()
        {
            return sThis;
        }
        /// <summary>
        /// The first call constructs the form; later calls reuse the same controls and
        /// subscriptions and only re-run Init with the new reload flag.
        /// </summary>
        public static SelectSurveyFormV2 Form(bool inReload)
        {
            if (sThis == null)
                sThis = new SelectSurveyFormV2(inReload);
            else
                sThis.Init(inReload);
            return sThis;
        }
        /// <summary>
        /// Set true on closing and on CloseApp, reset false on Load; the downloader reads it
        /// through IDLProgress.Cancel, and CheckForUpgradeNewMethod skips the check while it is
        /// true.
        /// </summary>
        private bool mUpgradeAbort;
        /// <summary>
        /// Passed to the survey list on every LoadSurveyList call.
        /// </summary>
        private bool mReload;

        /// <summary>
        /// Captured at StartSyncResults and read at EndSyncResultsGood, so the decision reflects
        /// the survey that was loaded when the upload began.
        /// </summary>
        private bool mReloadSelectedSurveyAfterResultSync;

        private ToolStripMenuItem mitExit;
        private ToolStripSeparator menuItem1;
        private Panel panelSyncStatus;
        private System.ComponentModel.IContainer components;
        private LorbenixButton btnBack;
        private LorbenixButton btnStart;
        private LorbenixButton btnSync;
        private ContextMenuStrip menuSync;
        private ToolStripMenuItem menuSyncSurveys;
        private ToolStripMenuItem menuSyncResults;
        private ToolStripMenuItem menuSyncApp;
        private ToolStripMenuItem menuAutoSync;
        private LorbenixButton btnTools;
        private ContextMenuStrip menuTools;
        private ToolStripMenuItem menuTasks;
        private ToolStripMenuItem menuOptions;
        private ToolStripMenuItem menuAbout;
        private ImageList myImages;
        private LorbenixButton btnTasks;
        private SurveyToGo.Pocket.ControlsV2.SurveyListShower surveyList;
        private SurveyToGo.Pocket.ControlsV2.TaskListShower taskList;
        private LorbenixButton btnSurveys;
        private ControlLib.CustomProgressBar mUpgradeProgress;
        private Panel panel2;
        private Label lblDeviceIndex;
        private SyncStatusBar mSyncStatusBar;
        /// <summary>
        /// Last text from IDLProgress.Message, reused as the prefix of every SetProgress caption.
        /// </summary>
        private string mUpgradeProgressBaseText;
        protected SelectSurveyFormV2(bool inReload)
            : base()
        {
            // InitializeComponent must run first because Init and the lines below use the
            // designer-created controls.
            InitializeComponent();
            this.Icon = global::SurveyToGo.Pocket.Properties.Resources.icoSTG;
            menuTasks.Visible = false;
            Init(inReload);

            // The status bar is built in code and parented to panelSyncStatus, so it fills
            // whatever space the designer gave that panel.
            mSyncStatusBar = new SyncStatusBar();
            mSyncStatusBar.Dock = DockStyle.Fill;
            mSyncStatusBar.Parent = panelSyncStatus;
            mSyncStatusBar.SetConnectionState(ConnectionMgr.Manager.ConnectionState);
            mSyncStatusBar.InitSyncLabel();
            // A SID of 7 gives "D7"; the value -1 leaves the label blank.
            this.lblDeviceIndex.Text = GenInfo.SID != -1 ? "D" + GenInfo.SID.ToString() : string.Empty;
            this.FooterVisible = false;

            // Closed is wired here, while Closing and Load are wired inside InitializeComponent.
            this.Closed += SelectSurveyForm_Closed;

            // InitializeComponent adds the upgrade bar to pBaseForm, and it is taken out again
            // here; DoUpgradeStarted puts it back only when an upgrade actually begins.
            this.pBaseForm.Controls.Remove(this.mUpgradeProgress);
        }
        /// <summary>
        /// Collects downloader log lines so that clicking the bar after a failure can show them
        /// all.
        /// </summary>
        private StringBuilder mUpgradeProgressLog = new StringBuilder();

        private bool mDLSuccess;
        private string mDLError;
        private string mUpgradeError;
        /// <summary>
        /// Set by OnHandleDestroyed; the Start and Upgrad* callbacks check it before Invoke,
        /// because invoking on a destroyed handle would throw.
        /// </summary>
        private bool mHandleDestroyed;
        protected void Init(bool inReload)
        {
            mReload = inReload;
            InitNemala();
        }
        protected void InitNemala()
        {
        }
        /// <summary>
        /// Builds the controls; pBaseForm hosts panel2, the sync-status panel and the upgrade bar,
        /// and the Sync and Tools buttons carry the context menus that their Click handlers open.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectSurveyFormV2));
            this.menuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mitExit = new System.Windows.Forms.ToolStripMenuItem();
            this.panelSyncStatus = new System.Windows.Forms.Panel();
            this.btnBack = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnSync = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.menuSync = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuSyncSurveys = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSyncResults = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSyncApp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAutoSync = new System.Windows.Forms.ToolStripMenuItem();
            this.myImages = new System.Windows.Forms.ImageList(this.components);
            this.btnStart = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnTools = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.menuTools = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuTasks = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.btnTasks = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.surveyList = new SurveyToGo.Pocket.ControlsV2.SurveyListShower();
            this.taskList = new SurveyToGo.Pocket.ControlsV2.TaskListShower();
            this.btnSurveys = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.mUpgradeProgress = new SurveyToGo.ControlLib.CustomProgressBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblDeviceIndex = new System.Windows.Forms.Label();
            ((System.Windows.Forms.Control)(this.pBaseForm)).SuspendLayout();
            this.menuSync.SuspendLayout();
            this.menuTools.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            ((System.Windows.Forms.Control)(this.pBaseForm)).Controls.Add(this.panel2);
            ((System.Windows.Forms.Control)(this.pBaseForm)).Controls.Add(this.panelSyncStatus);
            ((System.Windows.Forms.Control)(this.pBaseForm)).Controls.Add(this.mUpgradeProgress);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // menuItem1
            // 
            this.menuItem1.Name = "menuItem1";
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // mitExit
            // 
            this.mitExit.Name = "mitExit";
            resources.ApplyResources(this.mitExit, "mitExit");
            this.mitExit.Click += new System.EventHandler(this.mitExit_Click);
            // 
            // panelSyncStatus
            // 
            this.panelSyncStatus.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.panelSyncStatus, "panelSyncStatus");
            this.panelSyncStatus.Name = "panelSyncStatus";
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            ((System.Windows.Forms.Control)(this.btnBack)).BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(9)))), ((int)(((byte)(14)))));
            this.btnBack.Checked = false;
            this.btnBack.CornerRadius = 15;
            ((System.Windows.Forms.Control)(this.btnBack)).ForeColor = System.Drawing.Color.White;
            ((System.Windows.Forms.Control)(this.btnBack)).Name = "btnBack";
            this.btnBack.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(15));
            ((System.Windows.Forms.Control)(this.btnBack)).Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnSync
            // 
            resources.ApplyResources(this.btnSync, "btnSync");
            ((System.Windows.Forms.Control)(this.btnSync)).BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnSync.Checked = false;
            ((System.Windows.Forms.Control)(this.btnSync)).ContextMenuStrip = this.menuSync;
            this.btnSync.CornerRadius = 15;
            ((System.Windows.Forms.Control)(this.btnSync)).ForeColor = System.Drawing.Color.White;
            this.btnSync.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSync.ImageIndex = 0;
            this.btnSync.ImageList = this.myImages;
            ((System.Windows.Forms.Control)(this.btnSync)).Name = "btnSync";
            this.btnSync.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(15));
            ((System.Windows.Forms.Control)(this.btnSync)).Click += new System.EventHandler(this.btnSync_Click);
            // 
            // menuSync
            // 
            this.menuSync.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.menuSync, "menuSync");
            this.menuSync.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSyncSurveys,
            this.menuSyncResults,
            this.menuSyncApp,
            this.menuAutoSync});
            this.menuSync.Name = "menuSync";
            this.menuSync.Opening += new System.ComponentModel.CancelEventHandler(this.menuSync_Opening);
            // 
            // menuSyncSurveys
            // 
            this.menuSyncSurveys.Name = "menuSyncSurveys";
            resources.ApplyResources(this.menuSyncSurveys, "menuSyncSurveys");
            this.menuSyncSurveys.Click += new System.EventHandler(this.menuSyncSurveys_Click);
            // 
            // menuSyncResults
            // 
            this.menuSyncResults.Name = "menuSyncResults";
            resources.ApplyResources(this.menuSyncResults, "menuSyncResults");
            this.menuSyncResults.Click += new System.EventHandler(this.menuSyncResults_Click);
            // 
            // menuSyncApp
            // 
            this.menuSyncApp.Name = "menuSyncApp";
            resources.ApplyResources(this.menuSyncApp, "menuSyncApp");
            this.menuSyncApp.Click += new System.EventHandler(this.menuSyncApp_Click);
            // 
            // menuAutoSync
            // 
            this.menuAutoSync.Name = "menuAutoSync";
            resources.ApplyResources(this.menuAutoSync, "menuAutoSync");
            // 
            // myImages
            // 
            this.myImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("myImages.ImageStream")));
            this.myImages.TransparentColor = System.Drawing.Color.Transparent;
            this.myImages.Images.SetKeyName(0, "expand.gif");
            // 
            // btnStart
            // 
            resources.ApplyResources(this.btnStart, "btnStart");
            ((System.Windows.Forms.Control)(this.btnStart)).BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(129)))), ((int)(((byte)(51)))));
            this.btnStart.Checked = false;
            this.btnStart.CornerRadius = 15;
            ((System.Windows.Forms.Control)(this.btnStart)).ForeColor = System.Drawing.Color.White;
            ((System.Windows.Forms.Control)(this.btnStart)).Name = "btnStart";
            this.btnStart.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(15));
            ((System.Windows.Forms.Control)(this.btnStart)).Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnTools
            // 
            resources.ApplyResources(this.btnTools, "btnTools");
            ((System.Windows.Forms.Control)(this.btnTools)).BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnTools.Checked = false;
            ((System.Windows.Forms.Control)(this.btnTools)).ContextMenuStrip = this.menuTools;
            this.btnTools.CornerRadius = 15;
            ((System.Windows.Forms.Control)(this.btnTools)).ForeColor = System.Drawing.Color.White;
            this.btnTools.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnTools.ImageIndex = 0;
            this.btnTools.ImageList = this.myImages;
            ((System.Windows.Forms.Control)(this.btnTools)).Name = "btnTools";
            this.btnTools.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(15));
            ((System.Windows.Forms.Control)(this.btnTools)).Click += new System.EventHandler(this.btnTools_Click);
            // 
            // menuTools
            // 
            this.menuTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuTasks,
            this.menuOptions,
            this.menuAbout});
            this.menuTools.Name = "menuTools";
            resources.ApplyResources(this.menuTools, "menuTools");
            // 
            // menuTasks
            // 
            this.menuTasks.Name = "menuTasks";
            resources.ApplyResources(this.menuTasks, "menuTasks");
            this.menuTasks.Click += new System.EventHandler(this.menuTasks_Click);
            // 
            // menuOptions
            // 
            this.menuOptions.Name = "menuOptions";
            resources.ApplyResources(this.menuOptions, "menuOptions");
            this.menuOptions.Click += new System.EventHandler(this.menuOptions_Click);
            // 
            // menuAbout
            // 
            this.menuAbout.Name = "menuAbout";
            resources.ApplyResources(this.menuAbout, "menuAbout");
            this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // btnTasks
            // 
            resources.ApplyResources(this.btnTasks, "btnTasks");
            ((System.Windows.Forms.Control)(this.btnTasks)).BackColor = System.Drawing.Color.MediumSpringGreen;
            this.btnTasks.Checked = false;
            this.btnTasks.CornerRadius = 15;
            ((System.Windows.Forms.Control)(this.btnTasks)).ForeColor = System.Drawing.Color.White;
            ((System.Windows.Forms.Control)(this.btnTasks)).Name = "btnTasks";
            this.btnTasks.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(15));
            ((System.Windows.Forms.Control)(this.btnTasks)).Click += new System.EventHandler(this.btnTasks_Click);
            // 
            // surveyList
            // 
            resources.ApplyResources(this.surveyList, "surveyList");
            this.surveyList.Name = "surveyList";
            this.surveyList.SetStatusSyncBar += new System.EventHandler(this.surveyList_SetStatusSyncBar);
            this.surveyList.HasResultChange += new SurveyToGo.Pocket.ControlsV2.SurveyListShower.HasResultChangeDelegate(this.surveyList_HasResultChange);
            // 
            // taskList
            // 
            resources.ApplyResources(this.taskList, "taskList");
            this.taskList.BackColor = System.Drawing.Color.White;
            this.taskList.Name = "taskList";
            this.taskList.HasResultChange += new SurveyToGo.Pocket.ControlsV2.TaskListShower.HasResultChangeDelegate(this.taskList_HasResultChange);
            // 
            // btnSurveys
            // 
            resources.ApplyResources(this.btnSurveys, "btnSurveys");
            ((System.Windows.Forms.Control)(this.btnSurveys)).BackColor = System.Drawing.Color.MediumSpringGreen;
            this.btnSurveys.Checked = false;
            this.btnSurveys.CornerRadius = 15;
            ((System.Windows.Forms.Control)(this.btnSurveys)).ForeColor = System.Drawing.Color.White;
            ((System.Windows.Forms.Control)(this.btnSurveys)).Name = "btnSurveys";
            this.btnSurveys.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(15));
            ((System.Windows.Forms.Control)(this.btnSurveys)).Click += new System.EventHandler(this.btnSurveys_Click);
            // 
            // mUpgradeProgress
            // 
            resources.ApplyResources(this.mUpgradeProgress, "mUpgradeProgress");
            ((System.Windows.Forms.Control)(this.mUpgradeProgress)).ForeColor = System.Drawing.Color.LimeGreen;
            ((System.Windows.Forms.Control)(this.mUpgradeProgress)).Name = "mUpgradeProgress";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.lblDeviceIndex);
            this.panel2.Controls.Add(this.btnTools);
            this.panel2.Controls.Add(this.btnStart);
            this.panel2.Controls.Add(this.btnSync);
            this.panel2.Controls.Add(this.btnBack);
            this.panel2.Controls.Add(this.btnSurveys);
            this.panel2.Controls.Add(this.btnTasks);
            this.panel2.Controls.Add(this.taskList);
            this.panel2.Controls.Add(this.surveyList);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // lblDeviceIndex
            // 
            resources.ApplyResources(this.lblDeviceIndex, "lblDeviceIndex");
            this.lblDeviceIndex.Name = "lblDeviceIndex";
            // 
            // SelectSurveyFormV2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "SelectSurveyFormV2";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SelectSurveyForm_Closing);
            this.Load += new System.EventHandler(this.SelectSurveyForm_Load);
            ((System.Windows.Forms.Control)(this.pBaseForm)).ResumeLayout(false);
            this.menuSync.ResumeLayout(false);
            this.menuTools.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Subscribes to events, fills the lists, sets the upload menu state, starts GPS and, when
        /// enabled, runs the upgrade check, in that order.
        /// </summary>
        private void SelectSurveyForm_Load(object sender, EventArgs e)
        {
            // Cleared on each load so that an earlier close does not leave the upgrade check and
            // the downloader's Cancel stuck in the aborted state.
            mUpgradeAbort = false;
            this.pHeader.SetWelcomeMessage(this.Text);
            this.pHeader.SetUserName("");
            // Both subscriptions are removed in SelectSurveyForm_Closed; loading again without
            // closing would add a second handler.
            ConnectionMgr.Manager.StateChanged += ConnectionManager_StateChanged;
            UILogic.Instance.SyncStateChanged += Instance_SyncStateChanged;
            LoadSurveyList(null, EventArgs.Empty);

            ControlLib.Pocket.InputPanelDI.Visible = false;

            // The upload item is only ever turned on here, never off; it is enabled when results
            // or ready-to-send attachments exist for the current surveyor.
            if (!this.menuSyncResults.Enabled)
            {
                if (UILogic.Instance.HasResultsToUpload() || ResultsDAL.DAL.GetReadyToSendAttachmentsCount(UILogic.Instance.Surveyor.ID) > 0)
                    this.menuSyncResults.Enabled = true;
            }

            GPSLocationMgr.Manager.EnableGPSTracking();

            // The task list is shown first when the client is set to go to tasks or there are
            // uncompleted tasks; otherwise the survey list is shown.
            DoShowTaskList(GenInfo.ClientGoesToTasks || TaskMgr.Manager.HasUncompletedTasks);

            if (GenInfo.AutoSyncVersion)
            {
                // A true result means an upgrade was downloaded, so the form closes with Cancel
                // instead of staying open.
                if (CheckForUpgradeNewMethod())
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Sync events can be raised on worker threads; Invoke moves the call onto the UI thread
        /// and blocks the raiser until it has been handled.
        /// </summary>
        private void Instance_SyncStateChanged(object inObject, UILogic.SyncStateChangedArgs inArgs)
        {
            if (this.InvokeRequired)
                this.Invoke(new EventHandler<UILogic.SyncStateChangedArgs>(Instance_SyncStateChanged), new object[] { inObject, inArgs });
            else
                DoSyncStateChanged(inObject, inArgs);

        }

        /// <summary>
        /// Maps each sync state to UI work; Silent suppresses cursor changes and most message
        /// boxes, but the status bar is updated whether or not Silent is set.
        /// </summary>
        private void DoSyncStateChanged(object inObject, UILogic.SyncStateChangedArgs inArgs)
        {
            string lMessage;
            switch (inArgs.State)
            {
                case UILogic.eSyncState.StartSyncResults:
                    if (!inArgs.Silent)
                        Cursor.Current = Cursors.WaitCursor;
                    mSyncStatusBar.StartSync(eSyncOperations.Results);
                    // For example, a loaded survey with 3 subject headers sets the flag, so
                    // EndSyncResultsGood later raises ResultsUploaded.
                    mReloadSelectedSurveyAfterResultSync = UILogic.Instance.PocketSurvey != null && UILogic.Instance.PocketSurvey.SubjectHeadersCount > 0;
                    break;

                case UILogic.eSyncState.EndSyncResultsGood:
                    // Counts are refreshed before the upload item is disabled, so the lists
                    // reflect the server state before the status bar stops.
                    ResetSubjectCounts(inObject, inArgs);
                    DisableServerUploadMenuItem(inObject, inArgs);
                    if (!inArgs.Silent)
                    {
                        Cursor.Current = Cursors.Default;
                        // An empty or null inArgs.Text falls back to the localized upload-success
                        // message.
                        string lText = string.IsNullOrEmpty(inArgs.Text) ? ResMgr.GetString(eResStringsSelectSurvey.msg_SelectSurveyForm_UploadResultsSuccess) : inArgs.Text;
                        DBLMessageBox.Show(this, lText, ResMgr.AppTitle);
                    }
                    if (mReloadSelectedSurveyAfterResultSync)
                        this.OnResultsUploaded(inObject, inArgs);

                    mSyncStatusBar.StopSync(true);
                    break;

                case UILogic.eSyncState.EndSyncResultsBad:
                    if (!inArgs.Silent)
                    {
                        Cursor.Current = Cursors.Default;
                        DBLMessageBox.Show(this, inArgs.Text, ResMgr.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    }
                    ResetSubjectCounts(inObject, inArgs);
                    mSyncStatusBar.StopSync(false);
                    break;

                case UILogic.eSyncState.StartSyncSurveys:
                    mSyncStatusBar.StartSync(eSyncOperations.Surveys);
                    if (!inArgs.Silent)
                        Cursor.Current = Cursors.WaitCursor;
                    // A failed repaint here is swallowed so the sync can still proceed.
                    try { RefreshForm(inObject, inArgs); }
                    catch (Exception lEx)//if double threads crashed out
                    { lEx.ToString(); }
                    break;

                case UILogic.eSyncState.EndSyncSurveysGood:
                    lMessage = ResMgr.GetString(eResStringsSelectSurvey.msg_SelectSurveyForm_SyncSurveysSuccess);
                    if (!inArgs.Silent)
                        DBLMessageBox.Show(this, lMessage, ResMgr.AppTitle);
                    LoadSurveyList(inObject, inArgs);
                    mSyncStatusBar.StopSync(true);
                    break;

                case UILogic.eSyncState.EndSyncSurveysBadVersion:
                    // This message box is shown even for silent syncs, unlike the other failure
                    // branches.
                    lMessage = ResMgr.GetString(eResStringsLogin.msg_err_LoginForm_IncompVer);
                    DBLMessageBox.Show(this, lMessage, ResMgr.AppTitle);
                    LoadSurveyList(inObject, inArgs);
                    mSyncStatusBar.StopSync(false);
                    if (!inArgs.Silent)
                        Cursor.Current = Cursors.Default;
                    break;

                case UILogic.eSyncState.EndSyncSurveysBadNoLogin:
                    mSyncStatusBar.StopSync(false);
                    if (!inArgs.Silent)
                        Cursor.Current = Cursors.Default;
                    break;

                case UILogic.eSyncState.EndSyncSurveysBad:
                    mSyncStatusBar.StopSync(false);
                    if (!inArgs.Silent)
                        Cursor.Current = Cursors.Default;
                    break;

                case UILogic.eSyncState.EndSyncSurveysVeryBad:
                    if (!inArgs.Silent)
                    {
                        Cursor.Current = Cursors.Default;
                        DBLMessageBox.Show(this, "Exception:" + inArgs.Text, ResMgr.AppTitle);
                    }
                    mSyncStatusBar.StopSync(false);
                    break;

                case UILogic.eSyncState.StartSyncVer:
                    // When not silent, the form is repainted a second time after the list header
                    // changes, so the "checking for updates" text is drawn before the blocking
                    // work.
                    try { RefreshForm(inObject, inArgs); }
                    catch (Exception lEx)//if double threads crashed out
                    { lEx.ToString(); }
                    if (!inArgs.Silent)
                    {
                        surveyList.SetListHeaderText(ResMgr.GetString(eResStringsSelectSurvey.lbl_SelectSurveyForm_CheckingForUpdates));
                        Cursor.Current = Cursors.WaitCursor;
                        try { RefreshForm(inObject, inArgs); }
                        catch (Exception lEx)//if double threads crashed out
                        { lEx.ToString(); }
                    }
                    mSyncStatusBar.StartSync(eSyncOperations.SoftwareVersion);
                    break;

                case UILogic.eSyncState.EndSyncVerNoUpdate:
                    if (!inArgs.Silent)
                    {
                        surveyList.SetListHeaderText(ResMgr.GetString(eResStringsSelectSurvey.lbl_SelectSurveyForm_ToContinue));
                        Cursor.Current = Cursors.Default;
                    }
                    mSyncStatusBar.StopSync(true);
                    if (!inArgs.Silent)
                    {
                        Cursor.Current = Cursors.Default;
                        DBLMessageBox.Show(this, ResMgr.GetString(eResStringsSelectSurvey.msg_SelectSurveyForm_SyncVersionNoNeed), ResMgr.AppTitle);
                    }
                    break;

                case UILogic.eSyncState.EndSyncVerUpdateNotDone:
                    if (!inArgs.Silent)
                    {
                        surveyList.SetListHeaderText(ResMgr.GetString(eResStringsSelectSurvey.lbl_SelectSurveyForm_ToContinue));
                        Cursor.Current = Cursors.Default;
                    }
                    mSyncStatusBar.StopSync(false);
                    break;

                // A version update is in progress, so the app exits through CloseApp, which also
                // sets the abort flag for the downloader.
                case UILogic.eSyncState.EndSyncVerUpdating:
                    mSyncStatusBar.StopSync(true);
                    CloseApp(inObject, inArgs);
                    break;

                case UILogic.eSyncState.EndSyncVerException:
                    if (!inArgs.Silent)
                    {
                        Cursor.Current = Cursors.Default;
                        DBLMessageBox.Show(this, ResMgr.GetString(eResStringsSelectSurvey.msg_err_SelectSurveyForm_ConnectionErr), ResMgr.AppTitle);
                    }
                    mSyncStatusBar.StopSync(false);
                    break;

                case UILogic.eSyncState.EndSyncVerUpdateBadNoLogin:
                    if (!inArgs.Silent)
                        Cursor.Current = Cursors.Default;
                    mSyncStatusBar.StopSync(false);
                    break;
            }
        }

        private void FindAndRunSurvey(Guid inSurveyID)
        {
            surveyList.FindAndRunSurvey(inSurveyID);
           
        }
        /// <summary>
        /// Switches between the two lists; btnTasks also stays hidden when ClientHideTask is set,
        /// so with inShow false and ClientHideTask true neither switch button is visible.
        /// </summary>
        private void DoShowTaskList(bool inShow)
        {
            taskList.Visible = inShow;
            surveyList.Visible = !inShow;
            this.btnSurveys.Visible = inShow;
            this.btnTasks.Visible = !inShow && !GenInfo.ClientHideTask;
            // The task list is refreshed only when it becomes visible.
            if (inShow)
                taskList.RefreshList();
        }

        /// <summary>
        /// Setting DialogResult closes a modally shown form and reports Cancel to its caller.
        /// </summary>
        private void mitExit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void mitLogout_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Each user action resets the idle timer before asking for confirmation, so waiting on the
        /// dialog does not count as idle time.
        /// </summary>
        private void menuSyncSurveys_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            if (DBLMessageBox.Show(this, ResMgr.GetString(eResStringsSelectSurvey.ques_SelectSurveyForm_RetrievePackage),
                ResMgr.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                SurveyToGo.Pocket.FormsV2.SyncProgress.Sync(this, FormsV2.SyncProgress.eSyncType.Survey);
            }
        }
        private void menuSyncApp_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            if (DBLMessageBox.Show(this, ResMgr.GetString(eResStringsSelectSurvey.ques_SelectSurveyForm_CheckVersion),
                ResMgr.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                if (CheckForUpgradeNewMethod())
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
            }
        }
        /// <summary>
        /// The outcome comes back through SyncStateChanged rather than from the call itself.
        /// </summary>
        private void menuSyncResults_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            if (DBLMessageBox.Show(this, ResMgr.GetString(eResStringsSelectSurvey.ques_SelectSurveyForm_UploadResults),
                ResMgr.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                UILogic.Instance.SyncResults(false);
            }
        }
        private void DisableServerUploadMenuItem(object inSender, EventArgs inArgs)
        {
            this.menuSyncResults.Enabled = false;
        }
        private void RefreshForm(object inSender, EventArgs inArgs)
        {
            this.Refresh();
        }
        private void CloseApp(object inSender, EventArgs inArgs)
        {
            mUpgradeAbort = true;
            Application.Exit();
        }
        /// <summary>
        /// When PreventSynchronizing returns false, a wait message is shown and the close is
        /// cancelled; otherwise the abort flag is set so a running download sees Cancel.
        /// </summary>
        private void SelectSurveyForm_Closing(object sender, CancelEventArgs e)
        {
            if (!UILogic.Instance.PreventSynchronizing(true, true))
            {
                UILogic.Instance.ShowSyncWaitMsg();
                e.Cancel = true;
                return;
            }
            mUpgradeAbort = true;
        }

        /// <summary>
        /// While a sync runs, only menuAutoSync is shown and the three manual sync items are
        /// hidden; otherwise the reverse.
        /// </summary>
        private void menuSync_Opening(object sender, CancelEventArgs e)
        {
            if (UILogic.Instance.Synchronizing)
            {
                this.menuSyncResults.Visible = false;
                this.menuSyncSurveys.Visible = false;
                this.menuSyncApp.Visible = false;
                this.menuAutoSync.Visible = true;
            }
            else
            {
                this.menuSyncResults.Visible = true;
                this.menuSyncSurveys.Visible = true;
                this.menuSyncApp.Visible = true;
                this.menuAutoSync.Visible = false;
            }
        }

        /// <summary>
        /// Refreshes subject counts in the survey list and reloads the task list after a results
        /// sync, whether it succeeded or failed.
        /// </summary>
        protected void ResetSubjectCounts(object sender, EventArgs e)
        {
            surveyList.ResetSubjectCounts();
            taskList.RefreshList();
        }

        private void ConnectionManager_StateChanged(object sender, EventArgs e)
        {
            mSyncStatusBar.SetConnectionState(ConnectionMgr.Manager.ConnectionState);
        }

        /// <summary>
        /// Undoes what Load set up: GPS tracking and both event subscriptions.
        /// </summary>
        private void SelectSurveyForm_Closed(object sender, EventArgs e)
        {
            GPSLocationMgr.Manager.DisableGPSTracking();
            ConnectionMgr.Manager.StateChanged -= ConnectionManager_StateChanged;
            UILogic.Instance.SyncStateChanged -= Instance_SyncStateChanged;
        }


        private void mitToolsBackup_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            UILogic.Instance.CreateBackup();
        }

        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }

        /// <summary>
        /// Always reports readiness.
        /// </summary>
        public bool ReadyToReLaunch()
        {
            return true;
        }

        /// <summary>
        /// The pending-link flag is cleared before the survey runs, so a later relaunch does not
        /// reopen it; any other relaunch exits the application and returns false.
        /// </summary>
        public bool AppReLaunched()
        {
            bool lResult = false;
            if (Startup.StartupMode == eStartupMode.FromSurveyLink && Startup.NeedToLoadStartupLinkSurvey)
            {
                Startup.NeedToLoadStartupLinkSurvey = false;
                FindAndRunSurvey(Startup.SurveyLinkID);
                lResult = true;
            }
            else
                CloseApp(null, EventArgs.Empty);
            return lResult;
        }

        Form ISTGForm.Form
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Idle timeout closes the form with OK, the same result as the Back button, and reports it
        /// as handled.
        /// </summary>
        public bool IdleTimeReached()
        {
            this.DialogResult = DialogResult.OK;
            return true;
        }

        public bool GoBackReached()
        {
            return false;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Opens the sync menu at the button's top-left corner, dropping upward and to the right.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e)
        {
            this.btnSync.ContextMenuStrip.Show(this.btnSync, new Point(0, 0), ToolStripDropDownDirection.AboveRight);
        }

        /// <summary>
        /// Acts on whichever list is visible; when neither is visible, nothing happens.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            if (this.surveyList.Visible)
            {
                this.surveyList.DoLoadSurvey();
            }
            else
            {
                if (this.taskList.Visible)
                {
                    this.taskList.ShowTask();
                }
            }
        }

        private void btnTools_Click(object sender, EventArgs e)
        {
            this.btnTools.ContextMenuStrip.Show(this.btnTools, new Point(0, 0), ToolStripDropDownDirection.AboveRight);
        }

        private void menuTasks_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            DoShowTaskList(true);
        }

        private void menuOptions_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            OptionsFormV2 lForm = OptionsFormV2.Form();

            DlgUtil.DoModal(this, lForm, true);
        }

        private void menuAbout_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            AboutFormV2 lAboutForm = AboutFormV2.Form();

            DlgUtil.DoModal(this, lAboutForm, true);
        }

        /// <summary>
        /// Switches only when the survey list is showing, so a second click while tasks are shown
        /// does nothing.
        /// </summary>
        private void btnTasks_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            if (this.surveyList.Visible)
            {
                DoShowTaskList(true);
            }
        }
        
        /// <summary>
        /// The survey-name cache is cleared before reloading, so renamed surveys show new names;
        /// the task list is refreshed as well.
        /// </summary>
        private void LoadSurveyList(object sender, EventArgs e)
        {
            UILogic.Instance.ClearSurveyNamesCache();
            this.surveyList.DoLoadSurveysList(mReload);
            this.taskList.RefreshList();
        }

        private void surveyList_SetStatusSyncBar(object sender, EventArgs e)
        {
            // Passes true when the upload item is disabled, that is, when this form is tracking no
            // pending results.
            mSyncStatusBar.SetStatus(eSyncOperations.Results, !menuSyncResults.Enabled);
        }

        /// <summary>
        /// Only enables the item; it is disabled solely after a good results sync.
        /// </summary>
        private void surveyList_HasResultChange(bool HasResults)
        {
            if (HasResults)
            {
                this.menuSyncResults.Enabled = true;
            }
        }

        private void btnSurveys_Click(object sender, EventArgs e)
        {
            DoShowTaskList(false);
        }

        private void taskList_HasResultChange(bool HasResults)
        {
            if (HasResults)
            {
                this.menuSyncResults.Enabled = true;
            }
        }

        /// <summary>
        /// The check is skipped when the app is network deployed or the abort flag is set;
        /// otherwise the downloader decides, and a true return makes callers close the form.
        /// </summary>
        private bool CheckForUpgradeNewMethod()
        {
            bool lResult = false;

            if (!System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed && !mUpgradeAbort)
            {
                //CheckAndDLUpgrade
                Downloader.UpgradeUtils.SetProxyHandler = new Downloader.DownloadUtils.SetProxyValuesHandler(SetProxyValuesHandler);

                // The check URL is the URL prefix, then the server address, a slash, the URL path,
                // and "getver.aspx".
                string lCheckURL = GenInfo.GetURLPrefix() + GenInfo.ServerAddress + "/" + GenInfo.URL + "getver.aspx";
                // This form is passed as the IDLProgress sink, and CurrentAppDir as the
                // application folder.
                if (Downloader.UpgradeUtils.CheckAndDLUpgrade(string.Empty, lCheckURL, GenInfo.AppVersion, GenInfo.VerName,
                    SurveyToGo.Pocket.ExtraTools.LoginMgr.OrgID, CurrentAppDir, null, this, WebServices.Clients.UserID))
                {
                    lResult = true;
                }
            }
            
            return lResult;
        }

        /// <summary>
        /// The folder holding the first module of the executing assembly.
        /// </summary>
        private static string CurrentAppDir
        {
            get
            {
                return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            }
        }
        /// <summary>
        /// Applies the web-service request defaults, then copies the service proxy; any failure
        /// while reading the proxy is ignored, so the request keeps its defaults.
        /// </summary>
        private void SetProxyValuesHandler(HttpWebRequest ioRequest)
        {
            SurveyToGo.WebServices.Clients.SetWebRequestDefaults(ioRequest);

            try
            {
                ioRequest.Proxy = SurveyToGo.WebServices.Clients.Service.Service.Proxy;
            }
            catch
            { }
        }

        /// <summary>
        /// Sets the bar maximum on the UI thread; the long size is cast to int before marshalling.
        /// </summary>
        void Downloader.IDLProgress.Start(string inName, int inThreadIndex, long inMax)
        {
            if (!IsDisposed && !mHandleDestroyed)
                Invoke(new Action<int>((int max) =>
                {
                    mUpgradeProgress.Maximum = max;
                }), (int)inMax);
        }

        /// <summary>
        /// The text is also kept as the base caption that SetProgress decorates.
        /// </summary>
        void Downloader.IDLProgress.Message(string inText)
        {
            mUpgradeProgress.Text = inText;
            this.mUpgradeProgressBaseText = inText;
        }

        /// <summary>
        /// Lines build up for the whole session and are shown only when the failure caption is
        /// clicked.
        /// </summary>
        void Downloader.IDLProgress.Log(string inMessage)
        {
            mUpgradeProgressLog.AppendLine(inMessage);
        }

        /// <summary>
        /// Updates are skipped once the current value exceeds the maximum; with Maximum 2000000 and
        /// inCurr 500000, the caption reads the base text plus both sizes and "25.00%". Any
        /// exception during the update is swallowed.
        /// </summary>
        void Downloader.IDLProgress.SetProgress(int inThreadIndex, int inItemIndex, long inCurr)
        {
            try
            {
                if (this.mUpgradeProgress != null && !this.mUpgradeProgress.IsDisposed && this.mUpgradeProgress.Maximum >= inCurr)
                {
                    this.mUpgradeProgress.Invoke(new Action<int>((int curr) =>
                        {
                            this.mUpgradeProgress.Value = curr;
                            this.mUpgradeProgress.Text =
                                string.Format("{0} ({1}/{2} - {3:00.00}%)",
                                mUpgradeProgressBaseText,
                                Logic.Utils.GetFileSizeString(curr),
                                Logic.Utils.GetFileSizeString(mUpgradeProgress.Maximum),
                                ((float)curr / mUpgradeProgress.Maximum * 100));
                        }), (int)inCurr);
                }
            }
            catch { }
        }

        void Downloader.IDLProgress.Initialize(int inThreadIndex, int inItemIndex)
        {
        }

        void Downloader.IDLProgress.FinishSuccess(double inSizeMB, int inThreadIndex, int inItemIndex)
        {
        }

        void Downloader.IDLProgress.FinishError(string inError, int inThreadIndex, int inItemIndex)
        {
        }

        /// <summary>
        /// The downloader polls this; it becomes true once the form is closing or CloseApp runs.
        /// </summary>
        bool Downloader.IDLProgress.Cancel
        {
            get
            {
                return mUpgradeAbort;
            }
        }

        /// <summary>
        /// Plain storage that the downloader writes and reads; nothing else in the form uses it.
        /// </summary>
        bool Downloader.IDLProgress.Success
        {
            get
            {
                return mDLSuccess;
            }
            set
            {
                mDLSuccess = value;
            }
        }

        string Downloader.IDLProgress.Error
        {
            get
            {
                return mDLError;
            }
            set
            {
                mDLError = value;
            }
        }

        /// <summary>
        /// Skipped when the form is already disposed or its handle destroyed, so a late callback
        /// cannot throw.
        /// </summary>
        void Downloader.IDLProgress.UpgradStarted()
        {

            if (!IsDisposed && !mHandleDestroyed)
                Invoke(new EventHandler(DoUpgradeStarted), this, EventArgs.Empty);

        }

        void Downloader.IDLProgress.UpgradReady()
        {
            if (!IsDisposed && !mHandleDestroyed)
                Invoke(new EventHandler(DoUpgradeReady), this, EventArgs.Empty);

        }

        /// <summary>
        /// The reason is stored before marshalling, so DoUpgradeFailed reads it on the UI thread.
        /// </summary>
        void Downloader.IDLProgress.UpgradeFailed(string inReason)
        {
            mUpgradeError = inReason;
            if (!IsDisposed && !mHandleDestroyed)
                Invoke(new EventHandler(DoUpgradeFailed), this, EventArgs.Empty);

        }

        /// <summary>
        /// Puts back the bar that the constructor removed, with the "upgrade available" caption.
        /// </summary>
        private void DoUpgradeStarted(object sender, EventArgs args)
        {
            this.pBaseForm.Controls.Add(this.mUpgradeProgress);
            this.mUpgradeProgress.Text = ResMgr.GetString("SelectSurveyForm_UpgradeAvailable");
        }

        /// <summary>
        /// After completion, clicking the bar removes it from the form.
        /// </summary>
        private void DoUpgradeReady(object sender, EventArgs args)
        {
            this.mUpgradeProgress.Text = ResMgr.GetString("SelectSurveyForm_UpgradeComplete");
            this.mUpgradeProgress.Click += mUpgradeProgress_Click_success;

            mUpgradeProgress.Invalidate();
        }

        /// <summary>
        /// An empty reason is shown as "UNKNOWN"; the colour change is attempted, but a failure
        /// there is ignored.
        /// </summary>
        private void DoUpgradeFailed(object sender, EventArgs args)
        {
            this.mUpgradeProgress.Text = string.Format("Upgrade Error: {0}",
                ((!string.IsNullOrEmpty(mUpgradeError)) ? mUpgradeError : "UNKNOWN"));
            try { this.mUpgradeProgress.ForeColor = System.Drawing.Color.Red; }
            catch { }

            // After a failure, clicking the bar shows the collected downloader log.
            this.mUpgradeProgress.Click += mUpgradeProgress_Click_fail;

            mUpgradeProgress.Invalidate();
        }

        void mUpgradeProgress_Click_success(object sender, EventArgs e)
        {
            this.pBaseForm.Controls.Remove(this.mUpgradeProgress);
        }
        void mUpgradeProgress_Click_fail(object sender, EventArgs e)
        {
            MessageBox.Show(mUpgradeProgressLog.ToString(), "Upgrade Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The flag is set after the base handler, and the callbacks read it before invoking.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            mHandleDestroyed = true;
        }

    }
}
