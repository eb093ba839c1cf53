/*
 * Shows and edits the device's option settings (server connection, auto-sync, backup and
 * auto-save, archive, keyboard, location sampling and support tools) on a tabbed form. A single
 * shared instance is handed out by Form(). On Load, LoadSettings copies the GenInfo values into
 * the controls with change tracking switched off, and may require a password before the form can
 * stay open. After that, any edit goes through settings_Changed, which enables the Update button
 * as a dirty flag. When the form closes with any result other than Cancel while that flag is set,
 * the Closing handler calls UpdateSettings to write every control back into GenInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket.FormsV2;

namespace SurveyToGo.Pocket.Forms
{
    public class OptionsFormV2 : BaseForm, ISTGForm
    {
        /// <summary>
        /// The single instance returned by Form(); it is created on the first call and reused on
        /// every later call.
        /// </summary>
        private static OptionsFormV2 sThis;
        private Label label1;
        private LorbenixButton buttonUpdate;
        private LorbenixButton buttonCancel;
        private TextBox txtURL;
        private TextBox txtAddress;
        private LorbenixButton btnTestConn;
        private Label label3;
        private TabControl tabControl1;
        /// <summary>
        /// While false, control events raised by code (as in LoadSettings) do not reset idle time
        /// or enable the Update button, so only user edits mark the form dirty.
        /// </summary>
        protected bool mNoticeSettingChange = true;
        private TabPage tabPageConnection;
        private TabPage tabPageSync;
        private Panel panel1;
        private CheckBox checkSyncSurvey;
        private CheckBox checkSyncVersion;
        private ComboBox comboAddress;
        private ComboBox comboURL;
        private Label label2;
        private LorbenixButton btnAdvancedNet;
        private System.ComponentModel.IContainer components;
        private TabPage tabPageGeneral;
        private Label lblAutoSave;
        private CheckBox chkAutoSave;
        private CheckBox chkBackpData;
        private LorbenixButton btnOpenFolderDialog;
        private CheckBox chkLogEvents;
        private Label label7;
        private TextBox txtBackDir;
        private Label lblMinutes;
        private NumericUpDown updownMinutes;
        private TabPage tabArchive;
        private NumericUpDown numArchiveDays;
        private CheckBox chkCleanOldArchive;
        private CheckBox chkArchiveUploadedResults;
        private Label label6;
        private LorbenixButton btnShowArchive;
        private LorbenixButton btnClearArchive;
        private CheckBox chkAlertConnection;
        private TabPage tabKeyboard;
        private CheckBox chkShowkeyboard;
        private CheckBox chkAutoPopupKeyboard;
        private LorbenixButton btnDeviceStatus;
        private CheckBox chkNoServerCheck;
        private TabPage tabTimeZones;
        private SurveyToGo.Utils.SystemTimeEditCtrl systemTimeEditCtrl1;
        private Label lblServerCheckDefaultActive;
        private LorbenixButton btnViewAttachments;
        private CheckBox chkAddSTGShortcutOnDesktop;
        private CheckBox chkStartSurveyToGoOnStartUp;
        private LorbenixButton btnAdmin;
        private LorbenixButton btnCamera;
        private TabPage tabSupport;
        private LorbenixButton btnSendLog;
        private LorbenixButton btnGetConfigPath;
        private LorbenixButton btnGetDataPath;
        private CheckBox chkCompatability;
        private LorbenixButton mLoadFailedSubjects;
        private TabPage tabLocation;
        private ComboBox cmbGpsStaleTimeout;
        private Label label9;
        private ComboBox cmbSampleFrequency;
        private Label label8;
        private CheckBox chkConstantSampling;
        private CheckBox chkAlwaysAttempt;
        private CheckBox chkUseGPS;
        private CheckBox chkDoNotUseOldReadings;
        private CheckBox chkGPSDiagnostic;
        private CheckBox mTouchEnabledTextBox;
        private CheckBox chkSyncResults;
        private GroupBox grpSync;
        private CheckBox chkAutoSync;
        private ComboBox cmbSyncInterval;
        private CheckBox chkSendInterviewerPosition;
        private FolderBrowserDialog folderBrowserDialog1;
        [System.Runtime.InteropServices.DllImport("Coredll.dll")]
        private static extern int KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, IntPtr lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

        /// <summary>
        /// Builds the layout and then hides some of it. The two combo boxes are taken off the
        /// connection tab, leaving the text boxes as the only address inputs. The time-zone tab is
        /// removed from the tab strip, but its control still exists, is still saved by Update, and
        /// can still enable Update through TimeZoneIsDirty.
        /// </summary>
        public OptionsFormV2()
        {
            InitializeComponent();
            Icon = Properties.Resources.icoSTG;
            systemTimeEditCtrl1.TimeZoneIsDirty += EnableUpdateButton;
            mLoadFailedSubjects.Visible = false;
            tabPageConnection.Controls.Remove(comboAddress);
            tabPageConnection.Controls.Remove(comboURL);
            tabControl1.TabPages.Remove(tabTimeZones);
        }

        #region ISTGForm Members
        public bool GoBackReached()
        {
            return false;
        }

        #endregion

        #region Private Instance Methods
        /// <summary>
        /// Lazily creates the shared instance and runs Init on each request, so callers get the
        /// same form object on every call.
        /// </summary>
        public static OptionsFormV2 Form()
        {
            if (sThis == null)
            {
                sThis = new OptionsFormV2();
            }

            sThis.Init();
            return sThis;
        }

        protected void Init()
        {
            InitCert();
        }

        protected void InitCert()
        {
            
        }
        #endregion

        #region Windows Forms Entry
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager( typeof( OptionsFormV2 ) );
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonUpdate = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.buttonCancel = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.txtURL = new System.Windows.Forms.TextBox();
            this.btnTestConn = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.label3 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageConnection = new System.Windows.Forms.TabPage();
            this.btnAdvancedNet = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.label2 = new System.Windows.Forms.Label();
            this.comboURL = new System.Windows.Forms.ComboBox();
            this.comboAddress = new System.Windows.Forms.ComboBox();
            this.tabPageSync = new System.Windows.Forms.TabPage();
            this.grpSync = new System.Windows.Forms.GroupBox();
            this.cmbSyncInterval = new System.Windows.Forms.ComboBox();
            this.checkSyncSurvey = new System.Windows.Forms.CheckBox();
            this.checkSyncVersion = new System.Windows.Forms.CheckBox();
            this.chkSyncResults = new System.Windows.Forms.CheckBox();
            this.chkAutoSync = new System.Windows.Forms.CheckBox();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.btnCamera = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.chkCompatability = new System.Windows.Forms.CheckBox();
            this.chkAddSTGShortcutOnDesktop = new System.Windows.Forms.CheckBox();
            this.chkStartSurveyToGoOnStartUp = new System.Windows.Forms.CheckBox();
            this.mLoadFailedSubjects = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnViewAttachments = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.lblServerCheckDefaultActive = new System.Windows.Forms.Label();
            this.chkNoServerCheck = new System.Windows.Forms.CheckBox();
            this.btnDeviceStatus = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.txtBackDir = new System.Windows.Forms.TextBox();
            this.chkAlertConnection = new System.Windows.Forms.CheckBox();
            this.lblMinutes = new System.Windows.Forms.Label();
            this.updownMinutes = new System.Windows.Forms.NumericUpDown();
            this.lblAutoSave = new System.Windows.Forms.Label();
            this.chkAutoSave = new System.Windows.Forms.CheckBox();
            this.chkBackpData = new System.Windows.Forms.CheckBox();
            this.btnOpenFolderDialog = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.chkLogEvents = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tabArchive = new System.Windows.Forms.TabPage();
            this.btnShowArchive = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnClearArchive = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.label6 = new System.Windows.Forms.Label();
            this.numArchiveDays = new System.Windows.Forms.NumericUpDown();
            this.chkCleanOldArchive = new System.Windows.Forms.CheckBox();
            this.chkArchiveUploadedResults = new System.Windows.Forms.CheckBox();
            this.tabKeyboard = new System.Windows.Forms.TabPage();
            this.mTouchEnabledTextBox = new System.Windows.Forms.CheckBox();
            this.chkAutoPopupKeyboard = new System.Windows.Forms.CheckBox();
            this.chkShowkeyboard = new System.Windows.Forms.CheckBox();
            this.tabTimeZones = new System.Windows.Forms.TabPage();
            this.systemTimeEditCtrl1 = new SurveyToGo.Utils.SystemTimeEditCtrl();
            this.tabSupport = new System.Windows.Forms.TabPage();
            this.btnGetDataPath = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnGetConfigPath = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnSendLog = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.tabLocation = new System.Windows.Forms.TabPage();
            this.chkSendInterviewerPosition = new System.Windows.Forms.CheckBox();
            this.chkGPSDiagnostic = new System.Windows.Forms.CheckBox();
            this.chkDoNotUseOldReadings = new System.Windows.Forms.CheckBox();
            this.cmbGpsStaleTimeout = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbSampleFrequency = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.chkConstantSampling = new System.Windows.Forms.CheckBox();
            this.chkAlwaysAttempt = new System.Windows.Forms.CheckBox();
            this.chkUseGPS = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnAdmin = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageConnection.SuspendLayout();
            this.tabPageSync.SuspendLayout();
            this.grpSync.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updownMinutes)).BeginInit();
            this.tabArchive.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numArchiveDays)).BeginInit();
            this.tabKeyboard.SuspendLayout();
            this.tabTimeZones.SuspendLayout();
            this.tabSupport.SuspendLayout();
            this.tabLocation.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.btnAdmin);
            this.pBaseForm.Controls.Add(this.buttonUpdate);
            this.pBaseForm.Controls.Add(this.buttonCancel);
            this.pBaseForm.Controls.Add(this.panel1);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // txtAddress
            // 
            resources.ApplyResources(this.txtAddress, "txtAddress");
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.TextChanged += new System.EventHandler(this.settings_Changed);
            this.txtAddress.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonUpdate
            // 
            resources.ApplyResources(this.buttonUpdate, "buttonUpdate");
            this.buttonUpdate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.buttonUpdate.Checked = false;
            this.buttonUpdate.CornerRadius = 15;
            this.buttonUpdate.ForeColor = System.Drawing.Color.White;
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.buttonCancel.Checked = false;
            this.buttonCancel.CornerRadius = 15;
            this.buttonCancel.ForeColor = System.Drawing.Color.White;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // txtURL
            // 
            resources.ApplyResources(this.txtURL, "txtURL");
            this.txtURL.Name = "txtURL";
            this.txtURL.TextChanged += new System.EventHandler(this.settings_Changed);
            // 
            // btnTestConn
            // 
            this.btnTestConn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnTestConn.Checked = false;
            this.btnTestConn.CornerRadius = 15;
            resources.ApplyResources(this.btnTestConn, "btnTestConn");
            this.btnTestConn.ForeColor = System.Drawing.Color.White;
            this.btnTestConn.Name = "btnTestConn";
            this.btnTestConn.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnTestConn.Click += new System.EventHandler(this.btnTestConn_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageConnection);
            this.tabControl1.Controls.Add(this.tabPageSync);
            this.tabControl1.Controls.Add(this.tabPageGeneral);
            this.tabControl1.Controls.Add(this.tabArchive);
            this.tabControl1.Controls.Add(this.tabKeyboard);
            this.tabControl1.Controls.Add(this.tabTimeZones);
            this.tabControl1.Controls.Add(this.tabSupport);
            this.tabControl1.Controls.Add(this.tabLocation);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageConnection
            // 
            this.tabPageConnection.BackColor = System.Drawing.Color.White;
            this.tabPageConnection.Controls.Add(this.btnAdvancedNet);
            this.tabPageConnection.Controls.Add(this.btnTestConn);
            this.tabPageConnection.Controls.Add(this.label2);
            this.tabPageConnection.Controls.Add(this.label1);
            this.tabPageConnection.Controls.Add(this.comboURL);
            this.tabPageConnection.Controls.Add(this.comboAddress);
            this.tabPageConnection.Controls.Add(this.txtAddress);
            this.tabPageConnection.Controls.Add(this.txtURL);
            resources.ApplyResources(this.tabPageConnection, "tabPageConnection");
            this.tabPageConnection.Name = "tabPageConnection";
            this.tabPageConnection.UseVisualStyleBackColor = true;
            // 
            // btnAdvancedNet
            // 
            this.btnAdvancedNet.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnAdvancedNet.Checked = false;
            this.btnAdvancedNet.CornerRadius = 15;
            resources.ApplyResources(this.btnAdvancedNet, "btnAdvancedNet");
            this.btnAdvancedNet.ForeColor = System.Drawing.Color.White;
            this.btnAdvancedNet.Name = "btnAdvancedNet";
            this.btnAdvancedNet.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnAdvancedNet.Click += new System.EventHandler(this.btnAdvancedNet_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboURL
            // 
            resources.ApplyResources(this.comboURL, "comboURL");
            this.comboURL.Name = "comboURL";
            this.comboURL.SelectedIndexChanged += new System.EventHandler(this.settings_Changed);
            // 
            // comboAddress
            // 
            resources.ApplyResources(this.comboAddress, "comboAddress");
            this.comboAddress.Name = "comboAddress";
            this.comboAddress.SelectedIndexChanged += new System.EventHandler(this.settings_Changed);
            // 
            // tabPageSync
            // 
            this.tabPageSync.BackColor = System.Drawing.Color.White;
            this.tabPageSync.Controls.Add(this.grpSync);
            this.tabPageSync.Controls.Add(this.chkAutoSync);
            resources.ApplyResources(this.tabPageSync, "tabPageSync");
            this.tabPageSync.Name = "tabPageSync";
            this.tabPageSync.UseVisualStyleBackColor = true;
            // 
            // grpSync
            // 
            this.grpSync.Controls.Add(this.cmbSyncInterval);
            this.grpSync.Controls.Add(this.checkSyncSurvey);
            this.grpSync.Controls.Add(this.checkSyncVersion);
            this.grpSync.Controls.Add(this.chkSyncResults);
            this.grpSync.Controls.Add(this.label3);
            resources.ApplyResources(this.grpSync, "grpSync");
            this.grpSync.Name = "grpSync";
            this.grpSync.TabStop = false;
            // 
            // cmbSyncInterval
            // 
            this.cmbSyncInterval.FormattingEnabled = true;
            resources.ApplyResources(this.cmbSyncInterval, "cmbSyncInterval");
            this.cmbSyncInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSyncInterval.Name = "cmbSyncInterval";
            this.cmbSyncInterval.SelectedIndexChanged += new System.EventHandler(this.settings_Changed);
            // 
            // checkSyncSurvey
            // 
            resources.ApplyResources(this.checkSyncSurvey, "checkSyncSurvey");
            this.checkSyncSurvey.Name = "checkSyncSurvey";
            this.checkSyncSurvey.CheckStateChanged += new System.EventHandler(this.settings_Changed);
            // 
            // checkSyncVersion
            // 
            resources.ApplyResources(this.checkSyncVersion, "checkSyncVersion");
            this.checkSyncVersion.Name = "checkSyncVersion";
            this.checkSyncVersion.CheckStateChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkSyncResults
            // 
            resources.ApplyResources(this.chkSyncResults, "chkSyncResults");
            this.chkSyncResults.Name = "chkSyncResults";
            this.chkSyncResults.CheckStateChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkAutoSync
            // 
            resources.ApplyResources(this.chkAutoSync, "chkAutoSync");
            this.chkAutoSync.Name = "chkAutoSync";
            this.chkAutoSync.CheckedChanged += new System.EventHandler(this.chkAutoSync_CheckedChanged);
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.BackColor = System.Drawing.Color.White;
            this.tabPageGeneral.Controls.Add(this.btnCamera);
            this.tabPageGeneral.Controls.Add(this.chkCompatability);
            this.tabPageGeneral.Controls.Add(this.chkAddSTGShortcutOnDesktop);
            this.tabPageGeneral.Controls.Add(this.chkStartSurveyToGoOnStartUp);
            this.tabPageGeneral.Controls.Add(this.mLoadFailedSubjects);
            this.tabPageGeneral.Controls.Add(this.btnViewAttachments);
            this.tabPageGeneral.Controls.Add(this.lblServerCheckDefaultActive);
            this.tabPageGeneral.Controls.Add(this.chkNoServerCheck);
            this.tabPageGeneral.Controls.Add(this.btnDeviceStatus);
            this.tabPageGeneral.Controls.Add(this.txtBackDir);
            this.tabPageGeneral.Controls.Add(this.chkAlertConnection);
            this.tabPageGeneral.Controls.Add(this.lblMinutes);
            this.tabPageGeneral.Controls.Add(this.updownMinutes);
            this.tabPageGeneral.Controls.Add(this.lblAutoSave);
            this.tabPageGeneral.Controls.Add(this.chkAutoSave);
            this.tabPageGeneral.Controls.Add(this.chkBackpData);
            this.tabPageGeneral.Controls.Add(this.btnOpenFolderDialog);
            this.tabPageGeneral.Controls.Add(this.chkLogEvents);
            this.tabPageGeneral.Controls.Add(this.label7);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // btnCamera
            // 
            this.btnCamera.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnCamera.Checked = false;
            this.btnCamera.CornerRadius = 15;
            resources.ApplyResources(this.btnCamera, "btnCamera");
            this.btnCamera.ForeColor = System.Drawing.Color.White;
            this.btnCamera.Name = "btnCamera";
            this.btnCamera.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnCamera.Click += new System.EventHandler(this.btnCamera_Click);
            // 
            // chkCompatability
            // 
            resources.ApplyResources(this.chkCompatability, "chkCompatability");
            this.chkCompatability.Name = "chkCompatability";
            this.chkCompatability.UseVisualStyleBackColor = true;
            this.chkCompatability.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkAddSTGShortcutOnDesktop
            // 
            resources.ApplyResources(this.chkAddSTGShortcutOnDesktop, "chkAddSTGShortcutOnDesktop");
            this.chkAddSTGShortcutOnDesktop.Name = "chkAddSTGShortcutOnDesktop";
            this.chkAddSTGShortcutOnDesktop.UseVisualStyleBackColor = true;
            this.chkAddSTGShortcutOnDesktop.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkStartSurveyToGoOnStartUp
            // 
            resources.ApplyResources(this.chkStartSurveyToGoOnStartUp, "chkStartSurveyToGoOnStartUp");
            this.chkStartSurveyToGoOnStartUp.Name = "chkStartSurveyToGoOnStartUp";
            this.chkStartSurveyToGoOnStartUp.UseVisualStyleBackColor = true;
            this.chkStartSurveyToGoOnStartUp.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // mLoadFailedSubjects
            // 
            this.mLoadFailedSubjects.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.mLoadFailedSubjects.Checked = false;
            this.mLoadFailedSubjects.CornerRadius = 15;
            resources.ApplyResources(this.mLoadFailedSubjects, "mLoadFailedSubjects");
            this.mLoadFailedSubjects.ForeColor = System.Drawing.Color.White;
            this.mLoadFailedSubjects.Name = "mLoadFailedSubjects";
            this.mLoadFailedSubjects.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.mLoadFailedSubjects.Click += new System.EventHandler(this.mLoadFailedSubjects_Click);
            // 
            // btnViewAttachments
            // 
            this.btnViewAttachments.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnViewAttachments.Checked = false;
            this.btnViewAttachments.CornerRadius = 15;
            resources.ApplyResources(this.btnViewAttachments, "btnViewAttachments");
            this.btnViewAttachments.ForeColor = System.Drawing.Color.White;
            this.btnViewAttachments.Name = "btnViewAttachments";
            this.btnViewAttachments.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnViewAttachments.Click += new System.EventHandler(this.btnViewAttachments_Click);
            // 
            // lblServerCheckDefaultActive
            // 
            resources.ApplyResources(this.lblServerCheckDefaultActive, "lblServerCheckDefaultActive");
            this.lblServerCheckDefaultActive.Name = "lblServerCheckDefaultActive";
            // 
            // chkNoServerCheck
            // 
            resources.ApplyResources(this.chkNoServerCheck, "chkNoServerCheck");
            this.chkNoServerCheck.Name = "chkNoServerCheck";
            this.chkNoServerCheck.ThreeState = true;
            this.chkNoServerCheck.UseVisualStyleBackColor = true;
            this.chkNoServerCheck.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // btnDeviceStatus
            // 
            this.btnDeviceStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnDeviceStatus.Checked = false;
            this.btnDeviceStatus.CornerRadius = 15;
            resources.ApplyResources(this.btnDeviceStatus, "btnDeviceStatus");
            this.btnDeviceStatus.ForeColor = System.Drawing.Color.White;
            this.btnDeviceStatus.Name = "btnDeviceStatus";
            this.btnDeviceStatus.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnDeviceStatus.Click += new System.EventHandler(this.btnDeviceStatus_Click);
            // 
            // txtBackDir
            // 
            resources.ApplyResources(this.txtBackDir, "txtBackDir");
            this.txtBackDir.Name = "txtBackDir";
            this.txtBackDir.TextChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkAlertConnection
            // 
            resources.ApplyResources(this.chkAlertConnection, "chkAlertConnection");
            this.chkAlertConnection.Name = "chkAlertConnection";
            this.chkAlertConnection.UseVisualStyleBackColor = true;
            this.chkAlertConnection.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // lblMinutes
            // 
            resources.ApplyResources(this.lblMinutes, "lblMinutes");
            this.lblMinutes.Name = "lblMinutes";
            // 
            // updownMinutes
            // 
            resources.ApplyResources(this.updownMinutes, "updownMinutes");
            this.updownMinutes.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.updownMinutes.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.updownMinutes.Name = "updownMinutes";
            this.updownMinutes.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.updownMinutes.ValueChanged += new System.EventHandler(this.settings_Changed);
            // 
            // lblAutoSave
            // 
            resources.ApplyResources(this.lblAutoSave, "lblAutoSave");
            this.lblAutoSave.Name = "lblAutoSave";
            // 
            // chkAutoSave
            // 
            resources.ApplyResources(this.chkAutoSave, "chkAutoSave");
            this.chkAutoSave.Name = "chkAutoSave";
            this.chkAutoSave.CheckedChanged += new System.EventHandler(this.chkAutoSave_CheckedChanged);
            // 
            // chkBackpData
            // 
            resources.ApplyResources(this.chkBackpData, "chkBackpData");
            this.chkBackpData.Name = "chkBackpData";
            this.chkBackpData.CheckedChanged += new System.EventHandler(this.chkBackpData_CheckedChanged);
            // 
            // btnOpenFolderDialog
            // 
            this.btnOpenFolderDialog.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnOpenFolderDialog.Checked = false;
            this.btnOpenFolderDialog.CornerRadius = 15;
            resources.ApplyResources(this.btnOpenFolderDialog, "btnOpenFolderDialog");
            this.btnOpenFolderDialog.ForeColor = System.Drawing.Color.White;
            this.btnOpenFolderDialog.Name = "btnOpenFolderDialog";
            this.btnOpenFolderDialog.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnOpenFolderDialog.Click += new System.EventHandler(this.btnOpenFolderDialog_Click);
            // 
            // chkLogEvents
            // 
            resources.ApplyResources(this.chkLogEvents, "chkLogEvents");
            this.chkLogEvents.Name = "chkLogEvents";
            this.chkLogEvents.UseVisualStyleBackColor = true;
            this.chkLogEvents.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // tabArchive
            // 
            this.tabArchive.BackColor = System.Drawing.Color.White;
            this.tabArchive.Controls.Add(this.btnShowArchive);
            this.tabArchive.Controls.Add(this.btnClearArchive);
            this.tabArchive.Controls.Add(this.label6);
            this.tabArchive.Controls.Add(this.numArchiveDays);
            this.tabArchive.Controls.Add(this.chkCleanOldArchive);
            this.tabArchive.Controls.Add(this.chkArchiveUploadedResults);
            resources.ApplyResources(this.tabArchive, "tabArchive");
            this.tabArchive.Name = "tabArchive";
            this.tabArchive.UseVisualStyleBackColor = true;
            // 
            // btnShowArchive
            // 
            this.btnShowArchive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnShowArchive.Checked = false;
            this.btnShowArchive.CornerRadius = 15;
            resources.ApplyResources(this.btnShowArchive, "btnShowArchive");
            this.btnShowArchive.ForeColor = System.Drawing.Color.White;
            this.btnShowArchive.Name = "btnShowArchive";
            this.btnShowArchive.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnShowArchive.Click += new System.EventHandler(this.btnShowArchive_Click);
            // 
            // btnClearArchive
            // 
            this.btnClearArchive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnClearArchive.Checked = false;
            this.btnClearArchive.CornerRadius = 15;
            resources.ApplyResources(this.btnClearArchive, "btnClearArchive");
            this.btnClearArchive.ForeColor = System.Drawing.Color.White;
            this.btnClearArchive.Name = "btnClearArchive";
            this.btnClearArchive.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnClearArchive.Click += new System.EventHandler(this.btnClearArchive_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // numArchiveDays
            // 
            resources.ApplyResources(this.numArchiveDays, "numArchiveDays");
            this.numArchiveDays.Name = "numArchiveDays";
            this.numArchiveDays.ValueChanged += new System.EventHandler(this.numArchiveDays_ValueChanged);
            // 
            // chkCleanOldArchive
            // 
            resources.ApplyResources(this.chkCleanOldArchive, "chkCleanOldArchive");
            this.chkCleanOldArchive.Name = "chkCleanOldArchive";
            this.chkCleanOldArchive.UseVisualStyleBackColor = true;
            this.chkCleanOldArchive.CheckedChanged += new System.EventHandler(this.chkCleanOldArchive_CheckedChanged);
            // 
            // chkArchiveUploadedResults
            // 
            resources.ApplyResources(this.chkArchiveUploadedResults, "chkArchiveUploadedResults");
            this.chkArchiveUploadedResults.Name = "chkArchiveUploadedResults";
            this.chkArchiveUploadedResults.UseVisualStyleBackColor = true;
            this.chkArchiveUploadedResults.CheckedChanged += new System.EventHandler(this.chkArchiveUploadedResults_CheckedChanged);
            // 
            // tabKeyboard
            // 
            this.tabKeyboard.BackColor = System.Drawing.Color.White;
            this.tabKeyboard.Controls.Add(this.mTouchEnabledTextBox);
            this.tabKeyboard.Controls.Add(this.chkAutoPopupKeyboard);
            this.tabKeyboard.Controls.Add(this.chkShowkeyboard);
            resources.ApplyResources(this.tabKeyboard, "tabKeyboard");
            this.tabKeyboard.Name = "tabKeyboard";
            this.tabKeyboard.UseVisualStyleBackColor = true;
            // 
            // mTouchEnabledTextBox
            // 
            resources.ApplyResources(this.mTouchEnabledTextBox, "mTouchEnabledTextBox");
            this.mTouchEnabledTextBox.Name = "mTouchEnabledTextBox";
            this.mTouchEnabledTextBox.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkAutoPopupKeyboard
            // 
            resources.ApplyResources(this.chkAutoPopupKeyboard, "chkAutoPopupKeyboard");
            this.chkAutoPopupKeyboard.Name = "chkAutoPopupKeyboard";
            this.chkAutoPopupKeyboard.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkShowkeyboard
            // 
            resources.ApplyResources(this.chkShowkeyboard, "chkShowkeyboard");
            this.chkShowkeyboard.Name = "chkShowkeyboard";
            this.chkShowkeyboard.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // tabTimeZones
            // 
            this.tabTimeZones.BackColor = System.Drawing.Color.White;
            this.tabTimeZones.Controls.Add(this.systemTimeEditCtrl1);
            resources.ApplyResources(this.tabTimeZones, "tabTimeZones");
            this.tabTimeZones.Name = "tabTimeZones";
            this.tabTimeZones.UseVisualStyleBackColor = true;
            // 
            // systemTimeEditCtrl1
            // 
            resources.ApplyResources(this.systemTimeEditCtrl1, "systemTimeEditCtrl1");
            this.systemTimeEditCtrl1.Name = "systemTimeEditCtrl1";
            // 
            // tabSupport
            // 
            this.tabSupport.BackColor = System.Drawing.Color.White;
            this.tabSupport.Controls.Add(this.btnGetDataPath);
            this.tabSupport.Controls.Add(this.btnGetConfigPath);
            this.tabSupport.Controls.Add(this.btnSendLog);
            resources.ApplyResources(this.tabSupport, "tabSupport");
            this.tabSupport.Name = "tabSupport";
            this.tabSupport.UseVisualStyleBackColor = true;
            // 
            // btnGetDataPath
            // 
            this.btnGetDataPath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnGetDataPath.Checked = false;
            this.btnGetDataPath.CornerRadius = 15;
            resources.ApplyResources(this.btnGetDataPath, "btnGetDataPath");
            this.btnGetDataPath.ForeColor = System.Drawing.Color.White;
            this.btnGetDataPath.Name = "btnGetDataPath";
            this.btnGetDataPath.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnGetDataPath.Click += new System.EventHandler(this.btnGetDataPath_Click);
            // 
            // btnGetConfigPath
            // 
            this.btnGetConfigPath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnGetConfigPath.Checked = false;
            this.btnGetConfigPath.CornerRadius = 15;
            resources.ApplyResources(this.btnGetConfigPath, "btnGetConfigPath");
            this.btnGetConfigPath.ForeColor = System.Drawing.Color.White;
            this.btnGetConfigPath.Name = "btnGetConfigPath";
            this.btnGetConfigPath.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnGetConfigPath.Click += new System.EventHandler(this.btnGetConfigPath_Click);
            // 
            // btnSendLog
            // 
            this.btnSendLog.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnSendLog.Checked = false;
            this.btnSendLog.CornerRadius = 15;
            resources.ApplyResources(this.btnSendLog, "btnSendLog");
            this.btnSendLog.ForeColor = System.Drawing.Color.White;
            this.btnSendLog.Name = "btnSendLog";
            this.btnSendLog.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnSendLog.Click += new System.EventHandler(this.btnSendLog_Click);
            // 
            // tabLocation
            // 
            this.tabLocation.BackColor = System.Drawing.Color.White;
            this.tabLocation.Controls.Add(this.chkSendInterviewerPosition);
            this.tabLocation.Controls.Add(this.chkGPSDiagnostic);
            this.tabLocation.Controls.Add(this.chkDoNotUseOldReadings);
            this.tabLocation.Controls.Add(this.cmbGpsStaleTimeout);
            this.tabLocation.Controls.Add(this.label9);
            this.tabLocation.Controls.Add(this.cmbSampleFrequency);
            this.tabLocation.Controls.Add(this.label8);
            this.tabLocation.Controls.Add(this.chkConstantSampling);
            this.tabLocation.Controls.Add(this.chkAlwaysAttempt);
            this.tabLocation.Controls.Add(this.chkUseGPS);
            resources.ApplyResources(this.tabLocation, "tabLocation");
            this.tabLocation.Name = "tabLocation";
            this.tabLocation.UseVisualStyleBackColor = true;
            // 
            // chkSendInterviewerPosition
            // 
            resources.ApplyResources(this.chkSendInterviewerPosition, "chkSendInterviewerPosition");
            this.chkSendInterviewerPosition.Name = "chkSendInterviewerPosition";
            this.chkSendInterviewerPosition.UseVisualStyleBackColor = true;
            this.chkSendInterviewerPosition.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkGPSDiagnostic
            // 
            resources.ApplyResources(this.chkGPSDiagnostic, "chkGPSDiagnostic");
            this.chkGPSDiagnostic.Name = "chkGPSDiagnostic";
            this.chkGPSDiagnostic.UseVisualStyleBackColor = true;
            this.chkGPSDiagnostic.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkDoNotUseOldReadings
            // 
            resources.ApplyResources(this.chkDoNotUseOldReadings, "chkDoNotUseOldReadings");
            this.chkDoNotUseOldReadings.Name = "chkDoNotUseOldReadings";
            this.chkDoNotUseOldReadings.UseVisualStyleBackColor = true;
            this.chkDoNotUseOldReadings.CheckedChanged += new System.EventHandler(this.ChkDoNotUseOldReadings_CheckedChanged);
            // 
            // cmbGpsStaleTimeout
            // 
            this.cmbGpsStaleTimeout.FormattingEnabled = true;
            resources.ApplyResources(this.cmbGpsStaleTimeout, "cmbGpsStaleTimeout");
            this.cmbGpsStaleTimeout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGpsStaleTimeout.Name = "cmbGpsStaleTimeout";
            this.cmbGpsStaleTimeout.SelectedIndexChanged += new System.EventHandler(this.settings_Changed);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // cmbSampleFrequency
            // 
            this.cmbSampleFrequency.FormattingEnabled = true;
            this.cmbSampleFrequency.Items.AddRange(new object[] {
            resources.GetString("cmbSampleFrequency.Items"),
            resources.GetString("cmbSampleFrequency.Items1"),
            resources.GetString("cmbSampleFrequency.Items2"),
            resources.GetString("cmbSampleFrequency.Items3"),
            resources.GetString("cmbSampleFrequency.Items4"),
            resources.GetString("cmbSampleFrequency.Items5"),
            resources.GetString("cmbSampleFrequency.Items6")});
            resources.ApplyResources(this.cmbSampleFrequency, "cmbSampleFrequency");
            this.cmbSampleFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSampleFrequency.Name = "cmbSampleFrequency";
            this.cmbSampleFrequency.SelectedIndexChanged += new System.EventHandler(this.settings_Changed);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // chkConstantSampling
            // 
            resources.ApplyResources(this.chkConstantSampling, "chkConstantSampling");
            this.chkConstantSampling.Name = "chkConstantSampling";
            this.chkConstantSampling.UseVisualStyleBackColor = true;
            this.chkConstantSampling.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkAlwaysAttempt
            // 
            resources.ApplyResources(this.chkAlwaysAttempt, "chkAlwaysAttempt");
            this.chkAlwaysAttempt.Name = "chkAlwaysAttempt";
            this.chkAlwaysAttempt.UseVisualStyleBackColor = true;
            this.chkAlwaysAttempt.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // chkUseGPS
            // 
            resources.ApplyResources(this.chkUseGPS, "chkUseGPS");
            this.chkUseGPS.Name = "chkUseGPS";
            this.chkUseGPS.UseVisualStyleBackColor = true;
            this.chkUseGPS.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Name = "panel1";
            // 
            // btnAdmin
            // 
            resources.ApplyResources(this.btnAdmin, "btnAdmin");
            this.btnAdmin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnAdmin.Checked = false;
            this.btnAdmin.CornerRadius = 15;
            this.btnAdmin.ForeColor = System.Drawing.Color.White;
            this.btnAdmin.Name = "btnAdmin";
            this.btnAdmin.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnAdmin.Click += new System.EventHandler(this.btnAdmin_Click);
            // 
            // OptionsFormV2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "OptionsFormV2";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OptionsForm_Closing);
            this.Load += new System.EventHandler(this.OptionsForm_Load);
            this.pBaseForm.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageConnection.ResumeLayout(false);
            this.tabPageConnection.PerformLayout();
            this.tabPageSync.ResumeLayout(false);
            this.tabPageSync.PerformLayout();
            this.grpSync.ResumeLayout(false);
            this.grpSync.PerformLayout();
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updownMinutes)).EndInit();
            this.tabArchive.ResumeLayout(false);
            this.tabArchive.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numArchiveDays)).EndInit();
            this.tabKeyboard.ResumeLayout(false);
            this.tabKeyboard.PerformLayout();
            this.tabTimeZones.ResumeLayout(false);
            this.tabSupport.ResumeLayout(false);
            this.tabLocation.ResumeLayout(false);
            this.tabLocation.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Events - Entry
        /// <summary>
        /// Besides marking the form dirty, the stale-timeout choice is enabled only while old
        /// readings are to be ignored; UpdateSettings likewise stores the timeout only in that
        /// case.
        /// </summary>
        private void ChkDoNotUseOldReadings_CheckedChanged( object sender, EventArgs e )
        {
            cmbGpsStaleTimeout.Enabled = chkDoNotUseOldReadings.Checked;

            if ( mNoticeSettingChange )
            {
                DlgUtil.ResetIdleTime( );
                buttonUpdate.Enabled = true;
            }
        }

        /// <summary>
        /// A failure while saving the time-zone control is shown in a message box and does not stop
        /// the dialog from closing with OK. The settings themselves are written by the Closing
        /// handler, not here.
        /// </summary>
        private void buttonUpdate_Click( object sender, EventArgs e )
        {
            try { systemTimeEditCtrl1.Save( ); }
            catch ( Exception ex ) { DBLMessageBox.Show(this, ex.Message, Resources.ResMgr.AppTitle); }

            DlgUtil.ResetIdleTime();

            DialogResult = DialogResult.OK;
            Close( );
        }

        private void buttonCancel_Click( object sender, EventArgs e )
        {
            DlgUtil.ResetIdleTime();

            // Cancel makes OptionsForm_Closing skip UpdateSettings, so edits are discarded.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void textBox_GotFocus(object sender, EventArgs e)
        {
            InputPanelDI.Visible = true;
        }

        /// <summary>
        /// Saves only when the result is not Cancel and Update is enabled. Closing by other means,
        /// where DialogResult stays None as set in Load, therefore also saves pending edits.
        /// Disabling Update afterwards keeps a second Closing from writing the settings again.
        /// </summary>
        private void OptionsForm_Closing(Object sender, CancelEventArgs e)
        {
            if (DialogResult != DialogResult.Cancel)
                if (buttonUpdate.Enabled)
                {
                    UpdateSettings();
                    buttonUpdate.Enabled = false;
                }
        }

        /// <summary>
        /// Handler for the time-zone control's dirty event. Unlike settings_Changed, it ignores
        /// mNoticeSettingChange.
        /// </summary>
        private void EnableUpdateButton()
        {
            buttonUpdate.Enabled = true;
        }

        /// <summary>
        /// Shared change handler for most controls. It treats the edit as user activity and enables
        /// Update, which is the dirty flag read at closing.
        /// </summary>
        private void settings_Changed( object sender, EventArgs e )
        {
            if ( mNoticeSettingChange )
            {
                DlgUtil.ResetIdleTime( );
                buttonUpdate.Enabled = true;
            }
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.None;
            // The archive and attachment buttons are usable only while a user is logged in, judged
            // at load time.
            btnShowArchive.Enabled = btnClearArchive.Enabled = btnViewAttachments.Enabled = UILogic.IsLoggedin;

            // The admin button appears only if Shift and Control are both held at the moment the
            // form loads.
            if ( ( ModifierKeys & Keys.Shift ) == Keys.Shift && ( ModifierKeys & Keys.Control ) == Keys.Control )
                btnAdmin.Visible = true;
            else
                btnAdmin.Visible = false;

            // Fill up stale timeout combo box
            cmbGpsStaleTimeout.DataSource = new BindingSource( new Dictionary< int, string >
               {
                  { 1,  Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_1Min ) },
                  { 2,  Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_2Min ) },
                  { 5,  Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_5Min ) },
                  { 10, Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_10Min ) },
                  { 30, Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_30Min ) },
                  { 60, Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_60Min ) }
               }, null );

            // Items of the bound dictionary are key/value pairs: Value is the localized label and
            // Key is the number of minutes, so SelectedValue is an int such as 10 for the
            // ten-minute entry.
            cmbGpsStaleTimeout.DisplayMember = "Value";
            cmbGpsStaleTimeout.ValueMember = "Key";

            // Fill up sampling frequency combo box
            cmbSampleFrequency.DataSource = new BindingSource( new Dictionary< uint, string >
               {
                  { 1,   Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_1Min ) },
                  { 2,   Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_2Min ) },
                  { 5,   Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_5Min ) },
                  { 30,  Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_30Min ) },
                  { 60,  Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_60Min ) },
                  { 360, Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_360Min ) },
                  { 720, Resources.ResMgr.GetString( UILogic.eResStringOptionsForm.OptionsForm_v2_720Min ) }
               }, null );

            // Same layout as the stale-timeout list, but the keys are uint. That is why
            // UpdateSettings parses the selected value from its text instead of casting it to int.
            cmbSampleFrequency.DisplayMember = "Value";
            cmbSampleFrequency.ValueMember = "Key";

            //Fill interval combo box with intervals
            cmbSyncInterval.DataSource = new List<KeyValuePair<string, int>>() { new KeyValuePair<string,int>( "5 minutes", 300 ),
            new KeyValuePair<string, int>("30 minutes", 1800),
            new KeyValuePair<string, int>("1 hour", 3600),
            new KeyValuePair<string, int>("6 hours", 21600),
            new KeyValuePair<string, int>("12 hours", 43200)
            };
            // Here the pair is reversed: Key is the display text and Value is the interval in
            // seconds, for example "30 minutes" gives 30 × 60 = 1800.
            cmbSyncInterval.DisplayMember = "Key";
            cmbSyncInterval.ValueMember = "Value";
            // Index 0 (300 seconds) is preselected before LoadSettings replaces it with the stored
            // interval. Any dirty marking this causes is cleared when LoadSettings disables Update
            // at its end.
            cmbSyncInterval.SelectedIndex = 0;
            LoadSettings();



            pHeader.SetWelcomeMessage( this.Text );
            pHeader.SetUserName( "" );
            FooterVisible = true;
            SurveyNameVisible = false;
            ShowKeyboard = GenInfo.FinalShowKeyboard;
            // When surveyors may not edit options, a password is required. The form closes with
            // Cancel unless the dialog returns OK and one of the accepted conditions holds.
            if( GenInfo.SurveyorsCannotEditOptions )
            {
                bool bok = false;
                InputPasswordMsgBoxV2 pwdBox = new InputPasswordMsgBoxV2( );
                if( pwdBox.ShowDialog( this ) == DialogResult.OK )
                {
                    bool useAdmin = ( ( ModifierKeys & Keys.Shift ) == Keys.Shift && ( ModifierKeys & Keys.Control ) == Keys.Control );
                    // Three ways to accept: a non-empty entry matching a fixed default string
                    // (case-insensitive) while no organization password is set; a match against
                    // the organization password using the comparer chosen by
                    // EffectiveUseAlternativeEncryption; or, with Shift+Control held, a match with
                    // a fixed support string (case-insensitive).
                    if( ( !string.IsNullOrEmpty( pwdBox.InputText ) && SurveyToGo.Pocket.ExtraTools.LoginMgr.Manager.OrgPassword.Length == 0 && String.Compare( pwdBox.InputText, "<DEFAULT_OPTIONS_PASSWORD>", true ) == 0 ) ||
                        ( ( GenInfo.EffectiveUseAlternativeEncryption ? SurveyToGo.Pocket.ExtraTools.LoginMgr.Manager.ComparePasswordsAlt( pwdBox.InputText, SurveyToGo.Pocket.ExtraTools.LoginMgr.Manager.OrgPassword ) : SurveyToGo.Pocket.ExtraTools.LoginMgr.Manager.ComparePasswords( pwdBox.InputText, SurveyToGo.Pocket.ExtraTools.LoginMgr.Manager.OrgPassword ) ) ||
                        ( useAdmin && String.Compare( pwdBox.InputText, "<SUPPORT_OPTIONS_PASSWORD>", true ) == 0 ) ) )
                        bok = true;
                }
                if( !bok )
                {
                    DlgUtil.ResetIdleTime( );
                    // Closing with Cancel here also bypasses UpdateSettings in the Closing
                    // handler.
                    DialogResult = DialogResult.Cancel;
                    Close( );
                }
            }
        }

        /// <summary>
        /// Copies every stored setting into its control and sets the dependent Enabled states to
        /// match. Tracking is off for the whole body. The checkbox handlers that enable Update as
        /// they fire are undone by the final Update.Enabled = false before tracking is turned back
        /// on.
        /// </summary>
        protected void LoadSettings( )
        {
            mNoticeSettingChange = false;

            txtAddress.Text = GenInfo.ServerAddress;
            txtURL.Text = GenInfo.URL;
            chkAddSTGShortcutOnDesktop.Checked = GenInfo.AddSTGDesktopIcon;
            chkStartSurveyToGoOnStartUp.Checked = GenInfo.RunSTGOnStartUp;
            chkCompatability.Checked = GenInfo.CompatabilityTextRendering;

            // The Enabled state of the group is set directly because chkAutoSync_CheckedChanged
            // only runs when the value actually changes. With tracking off, that handler also
            // leaves the stored sub-options untouched.
            chkAutoSync.Checked = GenInfo.AutoSync;
            grpSync.Enabled = chkAutoSync.Checked;
            checkSyncVersion.Checked = GenInfo.AutoSyncVersion;
            checkSyncSurvey.Checked = GenInfo.AutoSyncSurveys;
            chkSyncResults.Checked = GenInfo.AutoSyncSubjects;
            try
            {
                // If assigning the stored interval throws, the first list entry, 300 seconds, is
                // used instead.
                cmbSyncInterval.SelectedValue = GenInfo.AutoSyncInterval;
            }
            catch(Exception e)
            {
                e.ToString();
                cmbSyncInterval.SelectedValue = 300;
            }

            chkLogEvents.Checked = !GenInfo.DisableLog;
            chkAlertConnection.Checked = GenInfo.CheckInetAfterSurvey;
            LoadSDCards();
            txtBackDir.Text = GenInfo.BackupPlace;
            chkBackpData.Checked = GenInfo.ShouldBackup;
            txtBackDir.Enabled = GenInfo.ShouldBackup;
            btnOpenFolderDialog.Enabled = GenInfo.ShouldBackup;
            chkAutoSave.Checked = GenInfo.AutoSave;
            updownMinutes.Enabled = GenInfo.AutoSave;
            updownMinutes.Value = GenInfo.AutoSaveInterval;
            chkShowkeyboard.Checked = GenInfo.OptionsShowKeyboard;
            chkAutoPopupKeyboard.Checked = GenInfo.OptionsAutoPopUpKeyboard;
            mTouchEnabledTextBox.Checked = GenInfo.TouchEnabledTextBox;
            // The checkbox is three-state and holds the user's choice. The label beside it shows
            // the default as "(+)" when the default is on and "(-)" when it is off.
            chkNoServerCheck.CheckState = GenInfo.ToCheckState( GenInfo.UserDoNotCheckServerConnectivity );
            lblServerCheckDefaultActive.Text = GenInfo.DefaultDoNotCheckServerConnectivity ? @"(+)" : @"(-)";
            chkUseGPS.Checked = GenInfo.UseGPS;
            chkAlwaysAttempt.Checked = GenInfo.AlwaysUpdateGPSonNewInterviews;
            chkConstantSampling.Checked = GenInfo.ConstantGPSDataForPosition;
            chkDoNotUseOldReadings.Checked = GenInfo.UseStaleTimeout;
            cmbSampleFrequency.SelectedValue = GenInfo.SampleGPSDataForPositionTimeIntervalRaw;
            cmbGpsStaleTimeout.SelectedValue = GenInfo.GPSStaleTimeOutRaw;
            chkGPSDiagnostic.Checked = GenInfo.UseGPSDiagnostics;
            chkSendInterviewerPosition.Checked = GenInfo.SampleGPSDataForPosition;
            chkArchiveUploadedResults.Checked = GenInfo.HasArchive;
            // An archive-deletion age above zero means cleaning is on. Zero or a negative value
            // (UpdateSettings writes -1 when cleaning is off) leaves the clean box unchecked and
            // the day count disabled.
            if( GenInfo.HasArchive )
            {
                chkCleanOldArchive.Enabled = true;
                if( GenInfo.DaysToDeleteArchive > 0 )
                {
                    numArchiveDays.Enabled = true;
                    chkCleanOldArchive.Checked = true;
                    numArchiveDays.Value = GenInfo.DaysToDeleteArchive;
                }
                else
                {
                    chkCleanOldArchive.Checked = false;
                    numArchiveDays.Enabled = false;
                }
            }
            else
            {
                chkCleanOldArchive.Checked = false;
                chkCleanOldArchive.Enabled = false;
                numArchiveDays.Enabled = false;
            }
            buttonUpdate.Enabled = false;
            mNoticeSettingChange = true;
        }

        /// <summary>
        /// Writes every control back into GenInfo. It runs only from the Closing handler, and only
        /// when the form is dirty.
        /// </summary>
        protected void UpdateSettings()
        {
            // NUL characters are stripped from the address and path before they are stored.
            GenInfo.ServerAddress = txtAddress.Text.Replace("\0", "");
            GenInfo.URL = txtURL.Text.Replace("\0", "");
            GenInfo.AddSTGDesktopIcon = chkAddSTGShortcutOnDesktop.Checked;
            GenInfo.RunSTGOnStartUp = chkStartSurveyToGoOnStartUp.Checked;
            // Both shortcut calls run on each save and receive the current flag together with
            // their target special folder (desktop or startup).
            Shortcuts.AddStartupShortcut(GenInfo.AddSTGDesktopIcon, Environment.SpecialFolder.Desktop);
            Shortcuts.AddStartupShortcut(GenInfo.RunSTGOnStartUp, Environment.SpecialFolder.Startup);
            GenInfo.CompatabilityTextRendering = chkCompatability.Checked;

            GenInfo.AutoSync = chkAutoSync.Checked;
            GenInfo.AutoSyncSurveys = checkSyncSurvey.Checked;
            GenInfo.AutoSyncSubjects = chkSyncResults.Checked;
            GenInfo.AutoSyncVersion = checkSyncVersion.Checked;
            // The sync interval is only stored when an item is selected. The value is an int
            // number of seconds taken from the bound pairs.
            if (cmbSyncInterval.SelectedValue != null)
                GenInfo.AutoSyncInterval = (int)cmbSyncInterval.SelectedValue;

            GenInfo.DisableLog = !chkLogEvents.Checked;
            GenInfo.CheckInetAfterSurvey = chkAlertConnection.Checked;
            GenInfo.BackupPlace = txtBackDir.Text;
            GenInfo.ShouldBackup = chkBackpData.Checked;
            GenInfo.AutoSave = chkAutoSave.Checked;
            GenInfo.AutoSaveInterval = (int)updownMinutes.Value;
            GenInfo.HasArchive = chkArchiveUploadedResults.Checked;
            // Example: clean checked with 30 days stores 30; unchecked stores -1, which
            // LoadSettings reads back as off.
            GenInfo.DaysToDeleteArchive = chkCleanOldArchive.Checked ? Decimal.ToInt32( numArchiveDays.Value ) : -1;
            GenInfo.OptionsShowKeyboard = chkShowkeyboard.Checked;
            GenInfo.OptionsAutoPopUpKeyboard = chkAutoPopupKeyboard.Checked;
            GenInfo.TouchEnabledTextBox = mTouchEnabledTextBox.Checked;
            GenInfo.UserDoNotCheckServerConnectivity = GenInfo.ToTriState( chkNoServerCheck.CheckState );
            GenInfo.UseGPS = chkUseGPS.Checked;
            GenInfo.AlwaysUpdateGPSonNewInterviews = chkAlwaysAttempt.Checked;
            GenInfo.ConstantGPSDataForPosition = chkConstantSampling.Checked;
            GenInfo.UseStaleTimeout = chkDoNotUseOldReadings.Checked;
            GenInfo.UseGPSDiagnostics = chkGPSDiagnostic.Checked;
            GenInfo.SampleGPSDataForPosition = chkSendInterviewerPosition.Checked;
            if( GenInfo.UseStaleTimeout )
                GenInfo.GPSStaleTimeOutRaw = (int)cmbGpsStaleTimeout.SelectedValue;
            if( cmbSampleFrequency.SelectedValue != null )
                GenInfo.SampleGPSDataForPositionTimeIntervalRaw = uint.Parse( cmbSampleFrequency.SelectedValue.ToString( ) );
            // Runs last, after the new server address and path have been written.
            WebServices.Clients.UpdateUrl( );
        }

        /// <summary>
        /// The address is trimmed and NUL characters are removed, as in UpdateSettings.
        /// </summary>
        private string GetAddress()
        {
            return txtAddress.Text.Trim().Replace("\0", "");
        }

        private string GetURL()
        {
            string url = txtURL.Text.Trim().Replace("\0", "");
            // Adds a trailing slash when one is missing: "stg" becomes "stg/" and "stg/" stays as
            // it is. For an empty path, LastIndexOf returns -1, which equals Length - 1, so "" is
            // returned without a slash.
            if (url.LastIndexOf("/") != url.Length - 1)
                url = String.Format("{0}/", url);
            return url;
        }

        /// <summary>
        /// Tests the address and path typed on the form, not the saved ones.
        /// </summary>
        private void btnTestConn_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            string url = GetAddress();
            string urlPath = GetURL();
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Good or bad URL - if can get the version, all is well

                string wsServiceURL = GenInfo.GetURLPrefix() + url + "/" + urlPath + "WSClients.asmx";
                // Builds a fresh service client with proxy defaults, then points it at prefix +
                // address + "/" + path + "WSClients.asmx". For example, with address "host" and
                // path "svc/" the URL ends in "host/svc/WSClients.asmx".
                WebServices.Services.Clients.WSClients wsc = WebServices.Clients.CreateService();
                WebServices.Clients.SetProxyDefaults(wsc);
                wsc.Url = wsServiceURL;

                // The connection is reported as verified only if this call returns without
                // throwing.
                wsc.GetVersion();

                DBLMessageBox.Show(this, Resources.ResMgr.GetString(eResStringsOptions.msg_OptionsForm_ConnectionVerified), Resources.ResMgr.AppTitle);
            }
            catch (System.Net.WebException ex)
            {
                // When an HTTP response is present, its status is shown as "Name(code)", such as
                // "Unauthorized(401)", along with its description. A 401 uses the authentication
                // message; every other status uses the general web message.
                var httpResponse = ex.Response as System.Net.HttpWebResponse;
                if (httpResponse != null)
                {
                    if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        DBLMessageBox.Show(this, string.Format(Resources.ResMgr.GetString(eResStringsOptions.msg_OptionsForm_ConnectionFailedAuth), string.Format("{0}({1})", httpResponse.StatusCode, (int)httpResponse.StatusCode), httpResponse.StatusDescription), Resources.ResMgr.AppTitle);
                    else
                        DBLMessageBox.Show(this, string.Format(Resources.ResMgr.GetString(eResStringsOptions.msg_OptionsForm_ConnectionFailedWeb), string.Format("{0}({1})", httpResponse.StatusCode, (int)httpResponse.StatusCode), httpResponse.StatusDescription), Resources.ResMgr.AppTitle);
                }
                else
                    DBLMessageBox.Show(this, Resources.ResMgr.GetString(eResStringsOptions.msg_OptionsForm_ConnectionFailed) + "\r\n" + ex.ToString(), Resources.ResMgr.AppTitle);
            }
            catch (Exception ex)
            {
                DBLMessageBox.Show(this, Resources.ResMgr.GetString(eResStringsOptions.msg_OptionsForm_ConnectionFailed) + "\r\n" + ex.ToString(), Resources.ResMgr.AppTitle);
            }

            // The wait cursor is reset after both success and a caught failure.
            Cursor.Current = Cursors.Default;
        }

        private void btnRefreshSD_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            LoadSDCards();
        }

        private void LoadSDCards()
        {

        }
        #endregion

        #region ISTGForm - Members
        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }

        public bool ReadyToReLaunch()
        {
            return true;
        }

        /// <summary>
        /// Sets Cancel so that a close from here does not save edits, and returns false.
        /// </summary>
        public bool AppReLaunched()
        {
            DialogResult = DialogResult.Cancel;
            return false;
        }

        Form ISTGForm.Form
        {
            get { return this; }
        }

        /// <summary>
        /// Cancels the dialog when the idle time runs out, so pending edits are not saved, and
        /// returns true.
        /// </summary>
        public bool IdleTimeReached()
        {
            DialogResult = DialogResult.Cancel;
            return true;
        }
        #endregion

        /// <summary>
        /// Opens the advanced network dialog modally. On OK it marks this form dirty so that
        /// closing goes through UpdateSettings.
        /// </summary>
        private void btnAdvancedNet_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();

            OptNetAdvV2 opt = new OptNetAdvV2();

            if (DlgUtil.DoModal(this, opt, true) == DialogResult.OK)
            {
                settings_Changed(sender, e);
            }
        }

      private void btnOpenFolderDialog_Click(object sender, EventArgs e)
      {
         // The folder is only copied into the text box, and from there into settings on save, when
         // the dialog returns OK.
         if(folderBrowserDialog1.ShowDialog() == DialogResult.OK)
         {
            txtBackDir.Text = folderBrowserDialog1.SelectedPath;
         }

      }

      /// <summary>
      /// The backup folder box and browse button are enabled only while backup is on.
      /// </summary>
      private void chkBackpData_CheckedChanged(object sender, EventArgs e)
      {
         txtBackDir.Enabled = chkBackpData.Checked;
         btnOpenFolderDialog.Enabled = chkBackpData.Checked;
         buttonUpdate.Enabled = true;
         settings_Changed( sender, e );
      }

      private void chkAutoSave_CheckedChanged(object sender, EventArgs e)
      {
         updownMinutes.Enabled = chkAutoSave.Checked;
         buttonUpdate.Enabled = true;
         settings_Changed( sender, e );
      }

      /// <summary>
      /// Turning archiving off also clears and disables the clean option and the day count, so
      /// UpdateSettings stores -1 for the deletion age.
      /// </summary>
      private void chkArchiveUploadedResults_CheckedChanged(object sender, EventArgs e)
      {
         if (chkArchiveUploadedResults.Checked)
         {
            chkCleanOldArchive.Enabled = true;
         }
         else
         {
            chkCleanOldArchive.Checked = false;
            chkCleanOldArchive.Enabled = false;
            numArchiveDays.Enabled = false;
         }
         buttonUpdate.Enabled = true;
         settings_Changed( sender, e );
      }
      private void btnShowArchive_Click(object sender, EventArgs e)
      {
         DBLMessageBox.Show(this, UILogic.Instance.GetArchiveContentsString(), Resources.ResMgr.AppTitle);
      }

      private void btnClearArchive_Click(object sender, EventArgs e)
      {
         // The archive is cleared at once, outside the Update/Cancel flow, and only after a Yes
         // answer.
         if (DBLMessageBox.Show(this, Resources.ResMgr.GetString(eResStringsOptions.msg_OptionsForm_ClearArchive), Resources.ResMgr.AppTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
         {
            ResultsDAL.DAL.ClearArchive();
         }
      }

      private void chkCleanOldArchive_CheckedChanged(object sender, EventArgs e)
      {
         numArchiveDays.Enabled = chkCleanOldArchive.Checked;
         buttonUpdate.Enabled = true;
         settings_Changed( sender, e );
      }

      private void numArchiveDays_ValueChanged(object sender, EventArgs e)
      {
         buttonUpdate.Enabled = true;
         settings_Changed( sender, e );
      }

      private void btnDeviceStatus_Click(object sender, EventArgs e)
      {
            string status;
            // The message shown depends on the returned success flag; on failure the out text is
            // appended to a fixed prefix.
            bool isSuccess = UILogic.GetDeviceStatus(out status);
            if (isSuccess)
                DBLMessageBox.Show(this, status, Resources.ResMgr.AppTitle);
            else
                DBLMessageBox.Show(this, "Could not retrieve device status: " + status, Resources.ResMgr.AppTitle);
        }

      private void btnViewAttachments_Click(object sender, EventArgs e)
      {
         Guid sysSurveyor;
         // The surveyor ID obtained here is passed on to the attachments viewer.
         UILogic.Instance.GetSurveyorID(out sysSurveyor);

         ViewDeviceAttachments.ShowDeviceAttach(this, sysSurveyor);
      }

      /// <summary>
      /// Opens the admin form with the current unsaved address and path text, only after
      /// AskForAdminPassword accepts.
      /// </summary>
      private void btnAdmin_Click( object sender, EventArgs e )
      {
         bool bAdmin = AskForAdminPassword( );
         
         if( bAdmin )
            AdminForm.DoAdminForm( this, txtAddress.Text, txtURL.Text );
      }

      private bool AskForAdminPassword( )
      {
         bool bAdmin = false;
         InputPasswordMsgBoxV2 pwdBox = new InputPasswordMsgBoxV2( );
         if( pwdBox.ShowDialog( this ) == DialogResult.OK )
         {
            // The entry is compared with GetAdminPassword case-insensitively; any other entry, or
            // closing the dialog without OK, gives false.
            if( String.Compare( pwdBox.InputText, GetAdminPassword( ), true ) == 0 )
               bAdmin = true;
         }
         return bAdmin;
      }

      private string GetAdminPassword( )
      {
         return "<ADMIN_PASSWORD>";
      }

        private void btnCamera_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();

            // Opens the media options dialog modally; on OK it marks this form dirty, in the same
            // way as the network dialog.
            MediaOptionsFormV2 opt = new MediaOptionsFormV2();

            if (DlgUtil.DoModal(this, opt, true) == DialogResult.OK)
            {
                settings_Changed(sender, e);
            }
        }

        private void btnSendLog_Click(object sender, EventArgs e)
        {
            // Sends the logs using the address and path currently typed on the form and shows the
            // returned text.
            string result = LogSender.SendLogs(this, GetAddress(), GetURL());

            DBLMessageBox.Show(this, result);

        }

        private void btnGetConfigPath_Click(object sender, EventArgs e)
        {
            // Shows the config file path and also copies it to the clipboard.
            MessageBox.Show("The config file name is: " + ConfigMgr.ConfigFilePath);
            Clipboard.SetText(ConfigMgr.ConfigFilePath);
        }

        private void btnGetDataPath_Click(object sender, EventArgs e)
        {
            // Shows the data directory path and also copies it to the clipboard.
            MessageBox.Show("The data file path is: " + GenInfo.LorbenixDirPath);
            Clipboard.SetText(GenInfo.LorbenixDirPath);
        }

        private void mLoadFailedSubjects_Click(object sender, EventArgs e)
        {
            UploadFiledSubjects.DoUploadFailed(this);
        }

        /// <summary>
        /// The sync options group follows the auto-sync box. When the user turns auto-sync on, all
        /// three sync options are checked. While LoadSettings runs, mNoticeSettingChange is false,
        /// so the stored sub-options are left as they are.
        /// </summary>
        private void chkAutoSync_CheckedChanged(object sender, EventArgs e)
        {
            settings_Changed(sender, e);

            grpSync.Enabled = chkAutoSync.Checked;
            if (chkAutoSync.Checked && mNoticeSettingChange)
            {
                checkSyncVersion.Checked = checkSyncSurvey.Checked = chkSyncResults.Checked = true;
            }
        }
    }
}
