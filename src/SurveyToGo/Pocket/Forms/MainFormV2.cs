/*
 * Shows one survey's main screen on the device and lets the user start, continue, edit, complete,
 * delete, view and upload interviews for that survey. One shared form instance is created through
 * Form() and re-pointed at another survey by Init. On Load it builds the assignments tab and then
 * calls UpdateView. UpdateView rebuilds the interview list, counters, history, quota rows and
 * language menu from mPocketSurvey. Interview work is handed to UILogic.Instance. mNextAction
 * controls whether the conduct button is enabled, and whether an upload notification refreshes the
 * screen at once.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.ExecuteEngines;

using SurveyToGo.Pocket.FormsV2;


namespace SurveyToGo.Pocket.Forms
{
    /// <summary>
    /// Also answers the ISTGForm callbacks. GoBackReached, IdleTimeReached and AppReLaunched close
    /// the dialog by setting DialogResult.
    /// </summary>
    public class MainFormV2 : BaseForm, ISTGForm
    {
        /// <summary>
        /// Read from the "txtSummary" resource in the constructor and shown in the date cell of the
        /// history summary row. It stays null if that lookup throws.
        /// </summary>
        private string txtSummaryText;
        /// <summary>
        /// The single shared form, created by the first call to Form() and returned by Instance. It
        /// is null until then.
        /// </summary>
        protected static MainFormV2 sThis;
        protected PocketSurvey mPocketSurvey;
        /// <summary>
        /// True when the form was opened with restored interview state. It is passed once to
        /// UILogic.StartQuestionForm and cleared right after that call returns.
        /// </summary>
        protected bool mPersistencyLoaded;
        private System.Windows.Forms.ToolStripMenuItem ctxtMitClear;
        private Label labelResultsGood;
        private Label labelResultsFiltered;
        private Label labelResultsPartial;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton buttonBackup;
        private TabPage tabPageBuckets;
        private TabPage tabPageHistory;
        private ImageList imgListSubjects;
        private ImageList imgListBuckets;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton buttonConduct;
        private Label labelSurvey;
        private Label labelResults;
        private ColumnHeader colHeadDate;
        private ColumnHeader colHeadSubject;
        private ColumnHeader colHeadSubjectData;
        private Label labelEmptyList;
        private ToolBar toolBar1;
        private ToolStripSeparator menuItem3;
        private Panel panelTabControl;
        private TabControl tabControl1;
        private TabPage tabPageAssigned;
        private TabPage tabPageConducted;
        private ColumnHeader colHeaderName;
        private ColumnHeader colHeaderQuata;
        private ColumnHeader colHeaderExecutings;
        protected EndSurveyForm mEndSurveyForm;
        /// <summary>
        /// Set when results are uploaded while mNextAction is not Done, instead of refreshing the
        /// view at that moment.
        /// </summary>
        protected bool mNeedRefresh;
        /// <summary>
        /// True when every assigning for this survey is anonymous with a Quata of zero or less, or
        /// when none match. In that case the Assigned tab is removed and SelectedAssigningItem
        /// ignores the grid selection.
        /// </summary>
        private bool mAnonymOnly;
        /// <summary>
        /// Rebuilt by UpdateView with one item per subject header. gridSubjects is bound to an
        /// array copy of this list, not to the list itself.
        /// </summary>
        private System.Collections.Generic.List<SubjectItemV2> mSubjects;
        /// <summary>
        /// Recomputed by UpdateView from each header's UIState. mCompleted is derived as the total
        /// minus the filtered and partial counts.
        /// </summary>
        private int mFiltered;
        private int mCompleted;
        private int mPartial;
        /// <summary>
        /// Backing rows for gridQuotas, which runs in virtual mode. Null while it is being rebuilt
        /// and while the quota tab is hidden.
        /// </summary>
        private System.Collections.Generic.List<BucketItemV2> mBucketItems;

        /// <summary>
        /// What the form is waiting on after an interview form closes. Only Done allows a new
        /// interview to be started.
        /// </summary>
        protected enum eNextAction
        {
            CondcutAnother,
            EditLast,
            Done
        }
        /// <summary>
        /// EditLast is set when persisted state is loaded or when a subject is locked for editing.
        /// StartQuestionForm resets it to Done when it returns.
        /// </summary>
        protected eNextAction mNextAction = eNextAction.Done;
        private ToolStripMenuItem ctxtMitModify;
        private ToolStripMenuItem ctxtMitContinue;
        private ToolStripMenuItem ctxtMitSetCompleted;
        private ContextMenuStrip ctxtMenuSubjects;
        #region UI variables
        private IContainer components;
        private Panel pMain;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnLanguages;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnTools;
        private ImageList myImages;
        private ContextMenuStrip menuTools;
        private ToolStripMenuItem menuUploadResults;
        private ToolStripMenuItem menuClearResults;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuOptions;
        private ContextMenuStrip menuLanguages;

        /// <summary>
        /// Column positions read by GridQuotas_CellValueNeeded. They must match the order the
        /// columns are added to gridQuotas: image, name, stats.
        /// </summary>
        private const int QUOTASCOL_IMAGE = 0;
        private const int QUOTASCOL_NAME = 1;
        private const int QUOTASCOL_COMPLETED = 2;

        /// <summary>
        /// Index of colHistoryDate, the first column added to gridHistory.
        /// </summary>
        private const int HISTORYCOL_DATE = 0;

        private System.Windows.Forms.DataGridView gridAssingings;
        private System.Windows.Forms.DataGridView gridSubjects;
        private System.Windows.Forms.DataGridView gridQuotas;
        private System.Windows.Forms.DataGridView gridHistory;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnBack;
        private System.Windows.Forms.DataGridViewImageColumn colSubjectsImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQuotas;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExecutions;
        private System.Windows.Forms.DataGridViewImageColumn colQuotasImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQuotaName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQuotaCompleted;
        private System.Windows.Forms.DataGridViewImageColumn colConductedImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDeviceIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSubject;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSubjectData;
        private ToolStripMenuItem ctxtMitView;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnPreview;
        private Label labelAttachmentCount;
        private DataGridViewTextBoxColumn colHistoryDate;
        private DataGridViewTextBoxColumn colHistoryCompleted;
        private DataGridViewTextBoxColumn colHistoryUploaded;
        private DataGridViewTextBoxColumn colHistoryCanceled;
        private ToolStripMenuItem menuAbout;
        private Label lblSID;

        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the context menus and image lists that were created with
            // this.components, so disposing it releases them too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control and applies sizes, positions and texts from the form's resource
        /// file through ApplyResources. It also wires all event handlers. gridQuotas runs in
        /// VirtualMode, so its cells come from GridQuotas_CellValueNeeded rather than from a data
        /// source. gridHistory uses dataGridViewCellStyle19 as its row style, which is the same
        /// object gridQuotas uses, so editing that style changes both grids.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFormV2));


            this.buttonConduct           = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.labelSurvey             = new System.Windows.Forms.Label();
            this.menuItem3               = new System.Windows.Forms.ToolStripSeparator();
            this.labelResults            = new System.Windows.Forms.Label();
            this.ctxtMenuSubjects        = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxtMitSetCompleted     = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxtMitContinue         = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxtMitModify           = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxtMitClear            = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxtMitView             = new System.Windows.Forms.ToolStripMenuItem();
            this.imgListSubjects         = new System.Windows.Forms.ImageList(this.components);
            this.colHeadDate             = new System.Windows.Forms.ColumnHeader();
            this.colHeadSubject          = new System.Windows.Forms.ColumnHeader();
            this.colHeadSubjectData      = new System.Windows.Forms.ColumnHeader();
            this.imgListBuckets          = new System.Windows.Forms.ImageList(this.components);
            this.labelEmptyList          = new System.Windows.Forms.Label();
            this.toolBar1                = new System.Windows.Forms.ToolBar();
            this.panelTabControl         = new System.Windows.Forms.Panel();
            this.tabControl1             = new System.Windows.Forms.TabControl();
            this.tabPageAssigned         = new System.Windows.Forms.TabPage();
            this.gridAssingings          = new System.Windows.Forms.DataGridView();
            this.colSubjectsImage        = new System.Windows.Forms.DataGridViewImageColumn();
            this.colName                 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQuotas               = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExecutions           = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPageConducted        = new System.Windows.Forms.TabPage();
            this.gridSubjects            = new System.Windows.Forms.DataGridView();
            this.colConductedImage       = new System.Windows.Forms.DataGridViewImageColumn();
            this.colDate                 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDeviceIndex          = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSubject              = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSubjectData          = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPageBuckets          = new System.Windows.Forms.TabPage();
            this.gridQuotas              = new System.Windows.Forms.DataGridView();
            this.colQuotasImage          = new System.Windows.Forms.DataGridViewImageColumn();
            this.colQuotaName            = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQuotaCompleted       = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPageHistory          = new System.Windows.Forms.TabPage();
            this.gridHistory             = new System.Windows.Forms.DataGridView();
            this.colHistoryDate          = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHistoryCompleted     = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHistoryUploaded      = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHistoryCanceled      = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.menuTools               = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuUploadResults       = new System.Windows.Forms.ToolStripMenuItem();
            this.menuClearResults        = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1     = new System.Windows.Forms.ToolStripSeparator();
            this.menuOptions             = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAbout               = new System.Windows.Forms.ToolStripMenuItem();
            this.colHeaderName           = new System.Windows.Forms.ColumnHeader();
            this.colHeaderQuata          = new System.Windows.Forms.ColumnHeader();
            this.colHeaderExecutings     = new System.Windows.Forms.ColumnHeader();
            this.labelResultsGood        = new System.Windows.Forms.Label();
            this.labelResultsFiltered    = new System.Windows.Forms.Label();
            this.labelResultsPartial     = new System.Windows.Forms.Label();
            this.buttonBackup            = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pMain                   = new System.Windows.Forms.Panel();
            this.labelAttachmentCount    = new System.Windows.Forms.Label();
            this.btnLanguages            = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.menuLanguages           = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.myImages                = new System.Windows.Forms.ImageList(this.components);
            this.btnTools                = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnBack                 = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnPreview              = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.lblSID                  = new System.Windows.Forms.Label();
            this.pBaseForm.SuspendLayout();
            this.ctxtMenuSubjects.SuspendLayout();
            this.panelTabControl.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageAssigned.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridAssingings)).BeginInit();
            this.tabPageConducted.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSubjects)).BeginInit();
            this.tabPageBuckets.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuotas)).BeginInit();
            this.tabPageHistory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridHistory)).BeginInit();
            this.menuTools.SuspendLayout();
            this.pMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            //
            this.pBaseForm.Controls.Add(this.btnPreview);
            this.pBaseForm.Controls.Add(this.btnBack);
            this.pBaseForm.Controls.Add(this.btnTools);
            this.pBaseForm.Controls.Add(this.btnLanguages);
            this.pBaseForm.Controls.Add(this.pMain);
            this.pBaseForm.Controls.Add(this.panelTabControl);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // buttonConduct
            // 
            resources.ApplyResources(this.buttonConduct, "buttonConduct");
            this.buttonConduct.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(129)))), ((int)(((byte)(51)))));
            this.buttonConduct.Checked = false;
            this.buttonConduct.CornerRadius = 15;
            this.buttonConduct.ForeColor = System.Drawing.Color.White;
            this.buttonConduct.Name = "buttonConduct";
            this.buttonConduct.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight))));
            this.buttonConduct.Click += new System.EventHandler(this.buttonConduct_Click);
            // 
            // labelSurvey
            // 
            resources.ApplyResources(this.labelSurvey, "labelSurvey");
            this.labelSurvey.Name = "labelSurvey";
            // 
            // menuItem3
            // 
            this.menuItem3.Name = "menuItem3";
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // labelResults
            // 
            resources.ApplyResources(this.labelResults, "labelResults");
            this.labelResults.Name = "labelResults";
            // 
            // ctxtMenuSubjects
            // 
            this.ctxtMenuSubjects.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxtMitSetCompleted,
            this.ctxtMitContinue,
            this.ctxtMitModify,
            this.ctxtMitClear,
            this.ctxtMitView});
            this.ctxtMenuSubjects.Name = "ctxtMenuSubjects";
            resources.ApplyResources(this.ctxtMenuSubjects, "ctxtMenuSubjects");
            this.ctxtMenuSubjects.Opening += new System.ComponentModel.CancelEventHandler(this.ctxtMenuSubjects_Opening);
            // 
            // ctxtMitSetCompleted
            // 
            resources.ApplyResources(this.ctxtMitSetCompleted, "ctxtMitSetCompleted");
            this.ctxtMitSetCompleted.Name = "ctxtMitSetCompleted";
            this.ctxtMitSetCompleted.Click += new System.EventHandler(this.ctxtMitSetCompleted_Click);
            // 
            // ctxtMitContinue
            // 
            resources.ApplyResources(this.ctxtMitContinue, "ctxtMitContinue");
            this.ctxtMitContinue.Name = "ctxtMitContinue";
            this.ctxtMitContinue.Click += new System.EventHandler(this.ctxtMitContinue_Click);
            // 
            // ctxtMitModify
            // 
            resources.ApplyResources(this.ctxtMitModify, "ctxtMitModify");
            this.ctxtMitModify.Name = "ctxtMitModify";
            this.ctxtMitModify.Click += new System.EventHandler(this.ctxtMitModify_Click);
            // 
            // ctxtMitClear
            // 
            resources.ApplyResources(this.ctxtMitClear, "ctxtMitClear");
            this.ctxtMitClear.Name = "ctxtMitClear";
            this.ctxtMitClear.Click += new System.EventHandler(this.ctxtMitClear_Click);
            // 
            // ctxtMitView
            // 
            resources.ApplyResources(this.ctxtMitView, "ctxtMitView");
            this.ctxtMitView.Name = "ctxtMitView";
            this.ctxtMitView.Click += new System.EventHandler(this.ctxtMitView_Click);
            // 
            // imgListSubjects
            // 
            this.imgListSubjects.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imgListSubjects, "imgListSubjects");
            this.imgListSubjects.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // colHeadDate
            // 
            resources.ApplyResources(this.colHeadDate, "colHeadDate");
            // 
            // colHeadSubject
            // 
            resources.ApplyResources(this.colHeadSubject, "colHeadSubject");
            // 
            // colHeadSubjectData
            //
            resources.ApplyResources(this.colHeadSubjectData, "colHeadSubjectData");
            // 
            // imgListBuckets
            // 
            this.imgListBuckets.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imgListBuckets, "imgListBuckets");
            this.imgListBuckets.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelEmptyList
            // 
            resources.ApplyResources(this.labelEmptyList, "labelEmptyList");
            this.labelEmptyList.BackColor = System.Drawing.Color.White;
            this.labelEmptyList.Name = "labelEmptyList";
            // 
            // toolBar1
            // 
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.Name = "toolBar1";
            // 
            // panelTabControl
            // 
            resources.ApplyResources(this.panelTabControl, "panelTabControl");
            this.panelTabControl.Controls.Add(this.tabControl1);
            this.panelTabControl.Name = "panelTabControl";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageAssigned);
            this.tabControl1.Controls.Add(this.tabPageConducted);
            this.tabControl1.Controls.Add(this.tabPageBuckets);
            this.tabControl1.Controls.Add(this.tabPageHistory);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageAssigned
            //
            this.tabPageAssigned.Controls.Add(this.gridAssingings);
            resources.ApplyResources(this.tabPageAssigned, "tabPageAssigned");
            this.tabPageAssigned.Name = "tabPageAssigned";
            this.tabPageAssigned.UseVisualStyleBackColor = true;
            // 
            // gridAssingings
            // 
            this.gridAssingings.AllowUserToAddRows = false;
            this.gridAssingings.AllowUserToDeleteRows = false;
            this.gridAssingings.AllowUserToResizeColumns = false;
            this.gridAssingings.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(228, 255, 253);
            this.gridAssingings.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.gridAssingings.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridAssingings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridAssingings.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridAssingings.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 12F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridAssingings.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.gridAssingings, "gridAssingings");
            this.gridAssingings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridAssingings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSubjectsImage,
            this.colName,
            this.colQuotas,
            this.colExecutions});
            this.gridAssingings.EnableHeadersVisualStyles = false;
            this.gridAssingings.GridColor = System.Drawing.Color.FromArgb(195, 195, 195);
            this.gridAssingings.MultiSelect = false;
            this.gridAssingings.Name = "gridAssingings";
            this.gridAssingings.ReadOnly = true;
            this.gridAssingings.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 12F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridAssingings.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridAssingings.RowHeadersVisible = false;
            this.gridAssingings.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridAssingings.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.gridAssingings.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridAssingings.SelectionChanged += new System.EventHandler(this.gridAssingings_SelectionChanged);
            // 
            // colSubjectsImage
            // 
            this.colSubjectsImage.DataPropertyName = "Image";
            this.colSubjectsImage.Frozen = true;
            resources.ApplyResources(this.colSubjectsImage, "colSubjectsImage");
            this.colSubjectsImage.Name = "colSubjectsImage";
            this.colSubjectsImage.ReadOnly = true;
            this.colSubjectsImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colName.DataPropertyName = "Name";
            this.colName.DividerWidth = 1;
            this.colName.FillWeight = 50F;
            this.colName.Frozen = true;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colQuotas
            // 
            this.colQuotas.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colQuotas.DataPropertyName = "Quota";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colQuotas.DefaultCellStyle = dataGridViewCellStyle5;
            this.colQuotas.DividerWidth = 1;
            this.colQuotas.FillWeight = 25F;
            resources.ApplyResources(this.colQuotas, "colQuotas");
            this.colQuotas.Name = "colQuotas";
            this.colQuotas.ReadOnly = true;
            // 
            // colExecutions
            // 
            this.colExecutions.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colExecutions.DataPropertyName = "Executions";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colExecutions.DefaultCellStyle = dataGridViewCellStyle6;
            this.colExecutions.FillWeight = 25F;
            resources.ApplyResources(this.colExecutions, "colExecutions");
            this.colExecutions.Name = "colExecutions";
            this.colExecutions.ReadOnly = true;
            // 
            // tabPageConducted
            // 
            this.tabPageConducted.Controls.Add(this.labelEmptyList);
            this.tabPageConducted.Controls.Add(this.gridSubjects);
            resources.ApplyResources(this.tabPageConducted, "tabPageConducted");
            this.tabPageConducted.Name = "tabPageConducted";
            this.tabPageConducted.UseVisualStyleBackColor = true;
            // 
            // gridSubjects
            // 
            this.gridSubjects.AllowUserToAddRows = false;
            this.gridSubjects.AllowUserToDeleteRows = false;
            this.gridSubjects.AllowUserToResizeRows = false;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(228, 255, 253);
            this.gridSubjects.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle7;
            this.gridSubjects.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridSubjects.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridSubjects.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridSubjects.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Tahoma", 12F);
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSubjects.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.gridSubjects, "gridSubjects");
            this.gridSubjects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridSubjects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colConductedImage,
            this.colDate,
            this.colDeviceIndex,
            this.colSubject,
            this.colSubjectData});
            this.gridSubjects.ContextMenuStrip = this.ctxtMenuSubjects;
            this.gridSubjects.EnableHeadersVisualStyles = false;
            this.gridSubjects.GridColor = System.Drawing.Color.FromArgb(195, 195, 195);
            this.gridSubjects.MultiSelect = false;
            this.gridSubjects.Name = "gridSubjects";
            this.gridSubjects.ReadOnly = true;
            this.gridSubjects.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Tahoma", 12F);
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSubjects.RowHeadersDefaultCellStyle = dataGridViewCellStyle9;
            this.gridSubjects.RowHeadersVisible = false;
            this.gridSubjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridSubjects.RowsDefaultCellStyle = dataGridViewCellStyle10;
            this.gridSubjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridSubjects.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridSubjects_CellMouseDown);
            // 
            // colConductedImage
            // 
            this.colConductedImage.DataPropertyName = "Image";
            this.colConductedImage.Frozen = true;
            resources.ApplyResources(this.colConductedImage, "colConductedImage");
            this.colConductedImage.Name = "colConductedImage";
            this.colConductedImage.ReadOnly = true;
            this.colConductedImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colDate
            // 
            this.colDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colDate.DataPropertyName = "Date";
            this.colDate.DividerWidth = 1;
            this.colDate.FillWeight = 30F;
            this.colDate.Frozen = true;
            resources.ApplyResources(this.colDate, "colDate");
            this.colDate.Name = "colDate";
            this.colDate.ReadOnly = true;
            // 
            // colDeviceIndex
            // 
            this.colDeviceIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDeviceIndex.DataPropertyName = "DeviceIndex";
            this.colDeviceIndex.DividerWidth = 1;
            this.colDeviceIndex.FillWeight = 15F;
            resources.ApplyResources(this.colDeviceIndex, "colDeviceIndex");
            this.colDeviceIndex.Name = "colDeviceIndex";
            this.colDeviceIndex.ReadOnly = true;
            // 
            // colSubject
            // 
            this.colSubject.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colSubject.DataPropertyName = "Name";
            this.colSubject.DividerWidth = 1;
            this.colSubject.FillWeight = 35F;
            resources.ApplyResources(this.colSubject, "colSubject");
            this.colSubject.Name = "colSubject";
            this.colSubject.ReadOnly = true;
            // 
            // colSubjectData
            // 
            this.colSubjectData.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colSubjectData.DataPropertyName = "Data";
            this.colSubjectData.FillWeight = 20F;
            resources.ApplyResources(this.colSubjectData, "colSubjectData");
            this.colSubjectData.Name = "colSubjectData";
            this.colSubjectData.ReadOnly = true;
            // 
            // tabPageBuckets
            // 
            this.tabPageBuckets.Controls.Add(this.gridQuotas);
            resources.ApplyResources(this.tabPageBuckets, "tabPageBuckets");
            this.tabPageBuckets.Name = "tabPageBuckets";
            this.tabPageBuckets.UseVisualStyleBackColor = true;
            // 
            // gridQuotas
            // 
            this.gridQuotas.AllowUserToAddRows = false;
            this.gridQuotas.AllowUserToDeleteRows = false;
            this.gridQuotas.AllowUserToResizeColumns = true;
            this.gridQuotas.AllowUserToResizeRows = false;
            this.gridQuotas.VirtualMode = true;
            dataGridViewCellStyle12.BackColor = System.Drawing.Color.FromArgb(228, 255, 253);
            this.gridQuotas.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle12;
            this.gridQuotas.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridQuotas.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridQuotas.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridQuotas.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle13.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle13.Font = new System.Drawing.Font("Tahoma", 12F);
            dataGridViewCellStyle13.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridQuotas.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle13;
            resources.ApplyResources(this.gridQuotas, "gridQuotas");
            this.gridQuotas.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridQuotas.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colQuotasImage,
            this.colQuotaName,
            this.colQuotaCompleted});
            this.gridQuotas.EnableHeadersVisualStyles = false;
            this.gridQuotas.GridColor = System.Drawing.Color.FromArgb(195, 195, 195);
            this.gridQuotas.MultiSelect = false;
            this.gridQuotas.Name = "gridQuotas";
            this.gridQuotas.ReadOnly = true;
            this.gridQuotas.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.gridQuotas.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            this.gridQuotas.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.gridQuotas.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle14.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle14.Font = new System.Drawing.Font("Tahoma", 12F);
            dataGridViewCellStyle14.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle14.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridQuotas.RowHeadersDefaultCellStyle = dataGridViewCellStyle14;
            this.gridQuotas.RowHeadersVisible = false;
            this.gridQuotas.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle19.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridQuotas.RowsDefaultCellStyle = dataGridViewCellStyle19;
            this.gridQuotas.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridQuotas.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.GridQuotas_CellFormatting);
            this.gridQuotas.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.GridQuotas_CellValueNeeded);
            // 
            // colQuotasImage
            // 
            this.colQuotasImage.DataPropertyName = "Image";
            this.colQuotasImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colQuotasImage.Frozen = true;
            resources.ApplyResources(this.colQuotasImage, "colQuotasImage");
            this.colQuotasImage.Name = "colQuotasImage";
            this.colQuotasImage.ReadOnly = true;
            // 
            // colQuotaName
            // 
            this.colQuotaName.DataPropertyName = "Name";
            this.colQuotaName.DividerWidth = 1;
            resources.ApplyResources(this.colQuotaName, "colQuotaName");
            this.colQuotaName.FillWeight = 70F;
            this.colQuotaName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colQuotaName.Name = "colQuotaName";
            this.colQuotaName.ReadOnly = true;
            // 
            // colQuotaCompleted
            // 
            this.colQuotaCompleted.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colQuotaCompleted.DataPropertyName = "Stats";
            dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colQuotaCompleted.DefaultCellStyle = dataGridViewCellStyle20;
            this.colQuotaCompleted.DividerWidth = 1;
            this.colQuotaCompleted.FillWeight = 20F;
            resources.ApplyResources(this.colQuotaCompleted, "colQuotaCompleted");
            this.colQuotaCompleted.Name = "colQuotaCompleted";
            this.colQuotaCompleted.ReadOnly = true;
            // 
            // tabPageHistory
            // 
            this.tabPageHistory.Controls.Add(this.gridHistory);
            resources.ApplyResources(this.tabPageHistory, "tabPageHistory");
            this.tabPageHistory.Name = "tabPageHistory";
            this.tabPageHistory.UseVisualStyleBackColor = true;
            // 
            // gridHistory
            // 
            this.gridHistory.AllowUserToAddRows = false;
            this.gridHistory.AllowUserToDeleteRows = false;
            this.gridHistory.AllowUserToResizeColumns = false;
            this.gridHistory.AllowUserToResizeRows = false;
            dataGridViewCellStyle21.BackColor = System.Drawing.Color.FromArgb(228, 255, 253);
            this.gridHistory.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle21;
            this.gridHistory.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridHistory.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridHistory.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridHistory.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle23.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle23.Font = new System.Drawing.Font("Tahoma", 12F);
            dataGridViewCellStyle23.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle23.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle23.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle23.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle23;
            resources.ApplyResources(this.gridHistory, "gridHistory");
            this.gridHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colHistoryDate,
            this.colHistoryCompleted,
            this.colHistoryUploaded,
            this.colHistoryCanceled});
            this.gridHistory.EnableHeadersVisualStyles = false;
            this.gridHistory.GridColor = System.Drawing.Color.FromArgb(195, 195, 195);
            this.gridHistory.MultiSelect = false;
            this.gridHistory.Name = "gridHistory";
            this.gridHistory.ReadOnly = true;
            this.gridHistory.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle24.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle24.Font = new System.Drawing.Font("Tahoma", 12F);
            dataGridViewCellStyle24.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle24.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle24.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle24.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridHistory.RowHeadersDefaultCellStyle = dataGridViewCellStyle24;
            this.gridHistory.RowHeadersVisible = false;
            this.gridHistory.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridHistory.RowsDefaultCellStyle = dataGridViewCellStyle19;
            this.gridHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridHistory.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.gridHistory_CellFormatting);
            // 
            // colHistoryDate
            // 
            this.colHistoryDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colHistoryDate.DataPropertyName = "Date";
            this.colHistoryDate.DividerWidth = 1;
            this.colHistoryDate.FillWeight = 30F;
            resources.ApplyResources(this.colHistoryDate, "colHistoryDate");
            this.colHistoryDate.Name = "colHistoryDate";
            this.colHistoryDate.ReadOnly = true;
            // 
            // colHistoryCompleted
            //
            this.colHistoryCompleted.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colHistoryCompleted.DataPropertyName = "Completed";
            this.colHistoryCompleted.DividerWidth = 1;
            this.colHistoryCompleted.FillWeight = 30F;
            resources.ApplyResources(this.colHistoryCompleted, "colHistoryCompleted");
            this.colHistoryCompleted.Name = "colHistoryCompleted";
            this.colHistoryCompleted.ReadOnly = true;
            // 
            // colHistoryUploaded
            // 
            this.colHistoryUploaded.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colHistoryUploaded.DataPropertyName = "Uploaded";
            this.colHistoryUploaded.DividerWidth = 1;
            this.colHistoryUploaded.FillWeight = 30F;
            resources.ApplyResources(this.colHistoryUploaded, "colHistoryUploaded");
            this.colHistoryUploaded.Name = "colHistoryUploaded";
            this.colHistoryUploaded.ReadOnly = true;
            // 
            // colHistoryCanceled
            // 
            this.colHistoryCanceled.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colHistoryCanceled.DataPropertyName = "Canceled";
            this.colHistoryCanceled.DividerWidth = 1;
            this.colHistoryCanceled.FillWeight = 30F;
            resources.ApplyResources(this.colHistoryCanceled, "colHistoryCanceled");
            this.colHistoryCanceled.Name = "colHistoryCanceled";
            this.colHistoryCanceled.ReadOnly = true;
            // 
            // menuTools
            // 
            this.menuTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuUploadResults,
            this.menuClearResults,
            this.toolStripSeparator1,
            this.menuOptions,
            this.menuAbout});
            this.menuTools.Name = "menuTools";
            resources.ApplyResources(this.menuTools, "menuTools");
            // 
            // menuUploadResults
            // 
            resources.ApplyResources(this.menuUploadResults, "menuUploadResults");
            this.menuUploadResults.Name = "menuUploadResults";
            this.menuUploadResults.Click += new System.EventHandler(this.menuUploadResults_Click);
            // 
            // menuClearResults
            // 
            resources.ApplyResources(this.menuClearResults, "menuClearResults");
            this.menuClearResults.Name = "menuClearResults";
            this.menuClearResults.Click += new System.EventHandler(this.menuClearResults_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // menuOptions
            // 
            resources.ApplyResources(this.menuOptions, "menuOptions");
            this.menuOptions.Name = "menuOptions";
            this.menuOptions.Click += new System.EventHandler(this.menuOptions_Click);
            // 
            // menuAbout
            // 
            resources.ApplyResources(this.menuAbout, "menuAbout");
            this.menuAbout.Name = "menuAbout";
            this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // colHeaderName
            // 
            resources.ApplyResources(this.colHeaderName, "colHeaderName");
            // 
            // colHeaderQuata
            // 
            resources.ApplyResources(this.colHeaderQuata, "colHeaderQuata");
            // 
            // colHeaderExecutings
            // 
            resources.ApplyResources(this.colHeaderExecutings, "colHeaderExecutings");
            // 
            // labelResultsGood
            // 
            resources.ApplyResources(this.labelResultsGood, "labelResultsGood");
            this.labelResultsGood.ForeColor = System.Drawing.Color.DarkGreen;
            this.labelResultsGood.Name = "labelResultsGood";
            // 
            // labelResultsFiltered
            // 
            resources.ApplyResources(this.labelResultsFiltered, "labelResultsFiltered");
            this.labelResultsFiltered.ForeColor = System.Drawing.Color.DarkGray;
            this.labelResultsFiltered.Name = "labelResultsFiltered";
            // 
            // labelResultsPartial
            // 
            resources.ApplyResources(this.labelResultsPartial, "labelResultsPartial");
            this.labelResultsPartial.ForeColor = System.Drawing.Color.DarkOrange;
            this.labelResultsPartial.Name = "labelResultsPartial";
            // 
            // buttonBackup
            // 
            resources.ApplyResources(this.buttonBackup, "buttonBackup");
            this.buttonBackup.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.buttonBackup.Checked = false;
            this.buttonBackup.CornerRadius = 15;
            this.buttonBackup.ForeColor = System.Drawing.Color.White;
            this.buttonBackup.Name = "buttonBackup";
            this.buttonBackup.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight))));

            this.buttonBackup.Click += new System.EventHandler(this.buttonBackup_Click);
            // 
            // pMain
            resources.ApplyResources(this.pMain, "pMain");
            this.pMain.Controls.Add(this.lblSID);
            this.pMain.Controls.Add(this.labelAttachmentCount);
            this.pMain.Controls.Add(this.labelSurvey);
            this.pMain.Controls.Add(this.buttonBackup);
            this.pMain.Controls.Add(this.labelResults);
            this.pMain.Controls.Add(this.buttonConduct);
            this.pMain.Controls.Add(this.labelResultsGood);
            this.pMain.Controls.Add(this.labelResultsPartial);
            this.pMain.Controls.Add(this.labelResultsFiltered);
            this.pMain.Name = "pMain";
            // 
            // labelAttachmentCount
            // 
            resources.ApplyResources(this.labelAttachmentCount, "labelAttachmentCount");
            this.labelAttachmentCount.Name = "labelAttachmentCount";
            // 
            // btnLanguages
            // 
            resources.ApplyResources(this.btnLanguages, "btnLanguages");
            this.btnLanguages.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnLanguages.Checked = false;
            this.btnLanguages.ContextMenuStrip = this.menuLanguages;
            this.btnLanguages.CornerRadius = 15;
            this.btnLanguages.ForeColor = System.Drawing.Color.White;
            this.btnLanguages.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnLanguages.ImageIndex = 0;
            this.btnLanguages.ImageList = this.myImages;
            this.btnLanguages.Name = "btnLanguages";
            this.btnLanguages.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight))));
            this.btnLanguages.Click += new System.EventHandler(this.btnLanguages_Click);
            // 
            // menuLanguages
            // 
            this.menuLanguages.Name = "menuLanguages";
            this.menuLanguages.ShowCheckMargin = true;
            this.menuLanguages.ShowImageMargin = false;
            resources.ApplyResources(this.menuLanguages, "menuLanguages");
            // 
            // myImages
            // 
            this.myImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("myImages.ImageStream")));
            this.myImages.TransparentColor = System.Drawing.Color.Transparent;
            this.myImages.Images.SetKeyName(0, "expand.gif");
            // 
            // btnTools
            // 
            resources.ApplyResources(this.btnTools, "btnTools");
            this.btnTools.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnTools.Checked = false;
            this.btnTools.ContextMenuStrip = this.menuTools;
            this.btnTools.CornerRadius = 15;
            this.btnTools.ForeColor = System.Drawing.Color.White;
            this.btnTools.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnTools.ImageIndex = 0;
            this.btnTools.ImageList = this.myImages;
            this.btnTools.Name = "btnTools";
            this.btnTools.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight))));
            this.btnTools.Click += new System.EventHandler(this.btnTools_Click);
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(9)))), ((int)(((byte)(14)))));
            this.btnBack.Checked = false;
            this.btnBack.CornerRadius = 15;
            this.btnBack.ForeColor = System.Drawing.Color.White;
            this.btnBack.Name = "btnBack";
            this.btnBack.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight))));
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnPreview
            // 
            resources.ApplyResources(this.btnPreview, "btnPreview");
            this.btnPreview.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnPreview.Checked = false;
            this.btnPreview.CornerRadius = 15;
            this.btnPreview.ForeColor = System.Drawing.Color.White;
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)(((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight))));
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // lblSID
            // 
            resources.ApplyResources(this.lblSID, "lblSID");
            this.lblSID.Name = "lblSID";
            // 
            // MainFormV2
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
            this.Name = "MainFormV2";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.pBaseForm.ResumeLayout(false);
            this.ctxtMenuSubjects.ResumeLayout(false);
            this.panelTabControl.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageAssigned.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridAssingings)).EndInit();
            this.tabPageConducted.ResumeLayout(false);
            this.tabPageConducted.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSubjects)).EndInit();
            this.tabPageBuckets.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridQuotas)).EndInit();
            this.tabPageHistory.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridHistory)).EndInit();
            this.menuTools.ResumeLayout(false);
            this.pMain.ResumeLayout(false);
            this.pMain.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Setting DialogResult to Retry ends the modal loop of this form. The method always
        /// reports that the request was handled.
        /// </summary>
        public bool GoBackReached()
        {
            DialogResult = DialogResult.Retry;
            return true;
        }

        /// <summary>
        /// Returns the shared instance without creating it, so it is null before Form() has been
        /// called.
        /// </summary>
        public static MainFormV2 Instance
        {
            get { return sThis; }
        }
        /// <summary>
        /// The first call runs the constructor, which builds the controls and image lists and then
        /// calls Init. Later calls keep the existing controls and only run Init with the new survey
        /// and persistence flag.
        /// </summary>
        public static MainFormV2 Form(PocketSurvey inPocketSurvey, bool inPersistencyLoaded)
        {
            if (sThis == null)
            {
                sThis = new MainFormV2(inPocketSurvey, inPersistencyLoaded);
            }
            else
            {
                sThis.Init(inPocketSurvey, inPersistencyLoaded);
            }

            return sThis;
        }
        /// <summary>
        /// Protected so that callers go through Form(), which keeps a single instance.
        /// </summary>
        protected MainFormV2(PocketSurvey inPocketSurvey, bool inPersistencyLoaded)
        {
            //
            // Required for Win Form Designer support
            //
            InitializeComponent();
			
			#region Custom code

			// A missing or unreadable resource is swallowed, which leaves txtSummaryText null for
			// the history summary cell.
			try
			{
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFormV2));
				txtSummaryText = resources.GetString("txtSummary");
			}
			catch {}
			
			// Replaces the regular-weight header fonts set in InitializeComponent with bold ones.
			gridAssingings.ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 12f, FontStyle.Bold);
			gridSubjects.ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 12f, FontStyle.Bold);
			gridQuotas.ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 12f, FontStyle.Bold);
			gridHistory.ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 12f, FontStyle.Bold);

			// Init;
			mSubjects = new System.Collections.Generic.List<SubjectItemV2>();
			// With auto-generation off, only the designer columns appear, and each is filled
			// through its DataPropertyName.
			gridSubjects.AutoGenerateColumns = false;
			gridAssingings.AutoGenerateColumns = false;
			gridQuotas.AutoGenerateColumns = false;
			gridHistory.AutoGenerateColumns = false;
			
			// The constructor runs once per shared instance, so this upload handler is attached
			// once.
			SelectSurveyFormV2.Form().ResultsUploaded += new EventHandler(MainForm_ResultsUploaded);
			
			pHeader.SetWelcomeMessage(this.Text);

    		// Shows the letter "D" followed by GenInfo.SID.
    		lblSID.Text = "D" + GenInfo.SID;
            pHeader.SetUserName("");
            FooterVisible = false;
			
			// The order in which images are added fixes their indexes 0 to 2.
			// GetBucketImageByIndex returns images by those indexes.
			imgListBuckets.Images.Add(
    			new System.Drawing.Bitmap(
    			System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
    			"SurveyToGo.Pocket.Graphics.icoOnQuota.bmp")));
			imgListBuckets.Images.Add(
				new System.Drawing.Bitmap(
				System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"SurveyToGo.Pocket.Graphics.icoUnderQuota.bmp")));
			imgListBuckets.Images.Add(
				new System.Drawing.Bitmap(
				System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"SurveyToGo.Pocket.Graphics.icoOverQuota.bmp")));

			// These five images take indexes 0 to 4 in the order added. GetSubjectImageByIndex
			// returns images by those indexes.
			imgListSubjects.Images.Add(
    			new System.Drawing.Bitmap(
    			System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
    			"SurveyToGo.Pocket.Graphics.icoResult16x16.bmp")));
			imgListSubjects.Images.Add(
				new System.Drawing.Bitmap(
				System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"SurveyToGo.Pocket.Graphics.icoSubjects16x16.bmp")));
			imgListSubjects.Images.Add(
				new System.Drawing.Bitmap(
				System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"SurveyToGo.Pocket.Graphics.icoAnonymous16x16.bmp")));
			imgListSubjects.Images.Add(
				new System.Drawing.Bitmap(
				System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"SurveyToGo.Pocket.Graphics.icoResult_half16x16.bmp")));
			imgListSubjects.Images.Add(
				new System.Drawing.Bitmap(
				System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"SurveyToGo.Pocket.Graphics.icoResult_filtered16x16.bmp")));

            Icon = SurveyToGo.Pocket.Properties.Resources.icoSTG;

			// Runs after the image lists are filled, so per-survey settings come last.
			Init(inPocketSurvey, inPersistencyLoaded);

			// Init does not touch buttonBackup, so these colors are the final ones for that
			// button.
			this.buttonBackup.BackColor = Color.Blue;
			this.buttonBackup.ForeColor = Color.White;
			
			#endregion
        }
		/// <summary>
		/// Resets the per-survey state. It is called from the constructor and again from Form()
		/// each time the shared instance is reused.
		/// </summary>
		protected void Init(PocketSurvey inPocketSurvey, bool inPersistencyLoaded)
        {
			mPersistencyLoaded = inPersistencyLoaded;
			// For example, restored state gives EditLast, which keeps the conduct button disabled
			// until StartQuestionForm sets Done again.
			mNextAction = mPersistencyLoaded ? eNextAction.EditLast : eNextAction.Done;
			mEndSurveyForm = null;
            mPocketSurvey = inPocketSurvey;
			//Set Language
            if (mPocketSurvey.Survey.StartWithLangID != -1)
            {
                // -1 is the value UpdateLanguages uses for the default language, so with -1 the
                // current language is left as it is.
                mPocketSurvey.Survey.SetCurrentLanguageByID(mPocketSurvey.Survey.StartWithLangID);
            }

			Cursor.Current = Cursors.Default;

			InitCert();
			InitNemala();

			// Apparently the panel changes the placement of buttons.
			// Fixed here.
			Point loc;
			try
			{
                // Re-applying the resources resets the button's resource-defined properties such
                // as its text. Saving and restoring loc keeps its current position. Any failure
                // here is ignored.
                loc = this.buttonConduct.Location;
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFormV2));
                resources.ApplyResources(this.buttonConduct, "buttonConduct");
                buttonConduct.Location = loc;
			}
			catch
			{
			}
			// Survey-specific button text replaces the resource text only when it is non-empty.
			if (!string.IsNullOrEmpty(UILogic.GetSurveyText(inPocketSurvey, Logic.eUIPartsSubType.InterviewStartPageRunButton)))
			{
				this.buttonConduct.Text = UILogic.GetSurveyText(inPocketSurvey, Logic.eUIPartsSubType.InterviewStartPageRunButton);
			}
			// The chained assignment shows or hides all six statistic labels together, based on
			// HideInterviewStatistics.
			this.labelAttachmentCount.Visible = this.labelSurvey.Visible = this.labelResults.Visible = this.labelResultsGood.Visible = this.labelResultsPartial.Visible = this.labelResultsFiltered.Visible = !inPocketSurvey.Survey.HideInterviewStatistics;

			//Set Survey's colors for RunSurvey button
			if (inPocketSurvey.Survey.RunButtonColorEnabled)
			{
				// FromHtml accepts HTML-style values such as "#RRGGBB" or a named color.
				this.buttonConduct.BackColor = ColorTranslator.FromHtml(inPocketSurvey.Survey.RunButtonColor);
				this.buttonConduct.ForeColor = ColorTranslator.FromHtml(inPocketSurvey.Survey.RunButtonTextColor);
			}
			else
			{
				this.buttonConduct.BackColor = Color.DarkGreen;
				this.buttonConduct.ForeColor = Color.White;
			}
            // Restarts the idle timer. When it runs out, IdleTimeReached closes the form. Most
            // handlers below call this first.
            DlgUtil.ResetIdleTime();
        }
        protected void InitNemala()
        {
        }
        protected void InitCert()
        {
        }
        protected delegate void UpdateViewHandler();
        /// <summary>
        /// Forces a garbage collection before the interview form is opened.
        /// </summary>
        private void buttonConduct_Click(object sender, System.EventArgs e)
        {
            DlgUtil.ResetIdleTime();
			System.GC.Collect();
			ConductNewSurvey();
		}
		/// <summary>
		/// Refuses to start when the survey has no questions (unless RunAsDimensions is set), when
		/// the quota is full, or when the concurrent-interview limit is reached, and shows the
		/// matching message. Otherwise it runs the interview and, if the finished subject has a
		/// follow-up child, opens that child through DoEnterSurvey.
		/// </summary>
		public void ConductNewSurvey()
		{
            //Cases when the user should not be able to conduct a survey
            if ((mPocketSurvey.QuestionsCount <= 0) && (!mPocketSurvey.Survey.RunAsDimensions))
            {
                // Shown when the survey has no questions and is not run through RunAsDimensions.
                ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_NoQuestions), Resources.ResMgr.AppTitle);
                return;
            }

            //Check if the user is over quota to proceed with the Survey execution
            bool quotaFull = !UILogic.Instance.HasFreeQuotaToConductSurvey();
            // The concurrency check runs only when quota is free. If quota is full,
            // concurrentLimitReached stays false so that only the quota message is shown. -1 is
            // passed here, where DoEnterSurvey passes an existing subject's ID.
            bool concurrentLimitReached;
            if (!quotaFull)
            {
                concurrentLimitReached = UILogic.Instance.CheckLimitConcurrentInterviews(-1);
            }
            else
            {
                concurrentLimitReached = false;
            }
            //Proceed to open the Run Questions form
            if (!quotaFull && !concurrentLimitReached)
            {
                //Start the new survey
                Cursor.Current = Cursors.WaitCursor;
                // Disabled during the run. UpdateButtons enables it again from mNextAction and the
                // selected assigning.
                buttonConduct.Enabled = false;

                Logger.AddTrace("New survey - {0}({1})", new object[] {
					mPocketSurvey.Survey.mName,
					mPocketSurvey.Survey.ID });

                Logic.Subject endSubject;
                UserLogic.Interfaces.IVariables outVars;
                // The private overload returns false when it has already called UpdateView and
                // true when it has not. That value is held in didSync here.
                bool didSync = StartQuestionForm(false, false, out endSubject, out outVars);

                if (didSync)
                {
                    // The ended subject is wrapped as a header. Its output variables are passed on
                    // as the external parameters of its follow-up child.
                    if (endSubject.HasFollowupChild)
                    {
                        UserLogic.Interfaces.IVariables childOutVars;
                        Logic.Subject newChild;
                        DoEnterSurvey(Logic.SubjectHeader.FromSubject(endSubject), outVars, out newChild, out childOutVars);
                    }

                    UpdateView();
                }
            }
            //Show the respective message depending on the quotaFull state
            else if (quotaFull)
            {
                ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_QuotaFull), Resources.ResMgr.AppTitle);
            }
            //Show the respective message depending on the concurrentLimitReached state
            else
            {
                // The resource text is a format string whose placeholder takes the survey's
                // concurrent-interview limit.
                string msg = String.Format(
            Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_ConcurrentLimit),
                    UILogic.Instance.PocketSurvey.Survey.LimitConcurrentInterviewsCount);
                ControlLib.Pocket.DBLMessageBox.Show(this, msg, Resources.ResMgr.AppTitle);
            }

        }
        /// <summary>
        /// Clearing DataSource first makes the grid rebind to a fresh array snapshot. Later changes
        /// to mSubjects do not reach the grid until this runs again.
        /// </summary>
        private void UpdateSubjectGrid()
        {
            gridSubjects.DataSource = null;
            if (mSubjects != null)
            {
                gridSubjects.DataSource = mSubjects.ToArray();
            }
        }
        /// <summary>
        /// Public entry that throws away the ended subject and output variables. It returns the
        /// same flag as the private overload.
        /// </summary>
        public bool StartQuestionForm(bool inRefreshAuto, bool isInEdit)
        {
            Logic.Subject endSubject;
            UserLogic.Interfaces.IVariables endOutputParams;
            return StartQuestionForm(inRefreshAuto, isInEdit, out endSubject, out endOutputParams);
        }
        /// <summary>
        /// Runs one interview through UILogic and then clears the persistence flag and sets
        /// mNextAction to Done. If a sync happened, a refresh was requested, or inRefreshAuto is
        /// set, it calls UpdateView and returns false. Otherwise it returns true.
        /// </summary>
        private bool StartQuestionForm(bool inRefreshAuto, bool isInEdit, out Logic.Subject outSubject, out UserLogic.Interfaces.IVariables outOutputParams)
        {
            bool result = true;
            bool needRefresh;
            bool needUpdateView = false;
            
            Cursor.Current = Cursors.WaitCursor;
            
            // The selected assigning, or null when none, limits which assignment the interview
            // runs under.
            AssigningItemV2 filterInfo = SelectedAssigningItem;
            // Removing before adding makes sure the handler is attached only once. It is removed
            // again after the call, so image clicks reach this form only while the interview runs.
            UILogic.Instance.PocketSurvey.DisplayImageClick -= new PocketSurvey.DisplayImageDelegate(mPocketSurvey_DisplayImageClick);
            UILogic.Instance.PocketSurvey.DisplayImageClick += new PocketSurvey.DisplayImageDelegate(mPocketSurvey_DisplayImageClick);

            bool didSync;
            // Blocks until the interview form closes, then reports through its out parameters
            // whether a refresh, a view update or a sync happened.
            UILogic.Instance.StartQuestionForm(this, isInEdit, mPersistencyLoaded, filterInfo != null ? filterInfo.Assigning : null, null, out needRefresh, out needUpdateView, out outSubject, out didSync, out outOutputParams);

            UILogic.Instance.PocketSurvey.DisplayImageClick -= new PocketSurvey.DisplayImageDelegate(mPocketSurvey_DisplayImageClick);
            // Restored state is used for one run only.
            mPersistencyLoaded = false;
			mNextAction = eNextAction.Done;

            // For example, DoEnterSurvey passes inRefreshAuto as true, so editing always ends with
            // a view refresh and a false result.
            if (didSync || inRefreshAuto || needRefresh)
            {
                needUpdateView = true;
            }

            if (needUpdateView)
            {
				UpdateView();
				result = false;
			}
			Cursor.Current = Cursors.Default;
			return result;
		}
		/// <summary>
		/// Opens the device attachment viewer for the clicked path and viewer type, with an empty
		/// last argument.
		/// </summary>
		private void mPocketSurvey_DisplayImageClick(string inImagePath, eViewerType inType)
		{
		    AttachmentViewerV2.ShowDeviceAttachments(this, inImagePath, inType, string.Empty);
		}
		/// <summary>
		/// Adapts UpdateView to the EventHandler signature.
		/// </summary>
		private void UpdateViewInvoked(object sender, EventArgs e)
		{
			UpdateView();
		}
		/// <summary>
		/// Full refresh of the screen. It clears the counters, sets the buttons, rebuilds mSubjects
		/// and counts filtered and partial headers, then rebuilds history, the subject grid,
		/// labels, quotas and languages. UpdateLabels reads the counters, so it has to run after
		/// the counting loop.
		/// </summary>
		private void UpdateView()
		{
			mBucketItems = null;
			mFiltered = 0;
			mCompleted = 0;
			mPartial = 0;

			btnPreview.Enabled = !mPocketSurvey.Survey.DisallowViewingSurveys;
			
			// Enable/disable buttons;
			UpdateButtons();

			mSubjects.Clear();
			bool showStopComment = mPocketSurvey.Survey.ShowStopCommentInInterviewList;
			// With no headers, all three counters stay at zero.
			if (mPocketSurvey.SubjectHeadersCount != 0)
			{
				foreach (Logic.SubjectHeader subjectHeader in mPocketSurvey.SubjectHeaders)
				{
					mSubjects.Add(new SubjectItemV2(subjectHeader, showStopComment));
					switch (subjectHeader.UIState)
					{
						case Logic.eSubjectClientUIState.Filtered:
							mFiltered+=1;
							break;
						case Logic.eSubjectClientUIState.Partial:
							mPartial+=1;
							break;
					}
				}

				// For example, 10 headers with 2 filtered and 3 partial give 10 - 2 - 3 = 5
				// completed.
				mCompleted = mPocketSurvey.SubjectHeadersCount - mFiltered - mPartial;
			}

			// Need to run this always because the 'continue', 'edit', and 'history' functions should
			// work, even when ther are no results.
			BuildHistoryTab();

			UpdateSubjectGrid();
            UpdateLabels();
			UpdateBuckets();
			UpdateLanguages();
		}
		
		/// <summary>
		/// Conduct needs mNextAction to be Done and a selected assigning that can execute. Upload
		/// is enabled when there are results or attachments ready to send, and the separator's
		/// visibility follows it. Clear-all needs results and a survey that allows deletion.
		/// </summary>
		private void UpdateButtons()
		{
			buttonConduct.Enabled = (mNextAction == eNextAction.Done) && (SelectedAssigningItem != null) && (SelectedAssigningItem.Assigning.CanExecute);
            menuUploadResults.Enabled = toolStripSeparator1.Visible = ((mPocketSurvey.SubjectHeadersCount != 0) || (ResultsDAL.DAL.GetReadyToSendAttachmentsCount(UILogic.Instance.Surveyor.ID) > 0));
			menuClearResults.Enabled = ( (!mPocketSurvey.Survey.DisallowDeleteSubjects) && (mPocketSurvey.SubjectHeadersCount != 0));
		}
		
		/// <summary>
		/// When the survey name is null, only the name, results and attachment labels are reset.
		/// The three breakdown labels keep whatever text they had before.
		/// </summary>
		private void UpdateLabels()
		{
			if (mPocketSurvey.Survey.mName == null)
			{
				labelSurvey.Text = Resources.ResMgr.GetString(UILogic.eResStringsMainForm.lbl_MainForm_SurveyNameErr);
                pFooter.SetSurveyName(string.Empty);
                labelResults.Text = String.Empty;
                labelAttachmentCount.Text = string.Empty;
			}
			else
			{
                labelAttachmentCount.Text = MuMeHolder.MultiMedia.FormatAttachCount(mPocketSurvey.Survey.ID, mPocketSurvey.Surveyor.ID);
				labelSurvey.Text = mPocketSurvey.Survey.mName;
				labelResults.Text = Resources.ResMgr.GetString(UILogic.eResStringsMainForm.lbl_MainForm_ResultsCount) + mPocketSurvey.SubjectHeadersCount;
				labelResultsFiltered.Text = Resources.ResMgr.GetString(UILogic.eResStringsMainForm.lbl_MainForm_ResultsCountFiltered) + mFiltered;
				labelResultsGood.Text = Resources.ResMgr.GetString(UILogic.eResStringsMainForm.lbl_MainForm_ResultsCountCompleted) + mCompleted;
				labelResultsPartial.Text = Resources.ResMgr.GetString(UILogic.eResStringsMainForm.lbl_MainForm_ResultsCountPartial) + mPartial;
				pFooter.SetSurveyName(mPocketSurvey.Survey.mName);
			}

            // The empty-list label lies over gridSubjects on the same tab, so BringToFront keeps
            // it on top.
            if (mPocketSurvey.SubjectHeadersCount == 0)
			{
				labelEmptyList.Visible = true;
				labelEmptyList.BringToFront();
			}
			else
			{
				labelEmptyList.Visible = false;
			}
		}
		/// <summary>
		/// Rebuilds the language menu each time it is called. The button is shown only when the
		/// survey has more than one language. A "(Default)" item tagged -1 is added when no survey
		/// language already uses -1. The item matching CurrentLanguageID starts checked.
		/// </summary>
		private void UpdateLanguages()
		{
			bool hasDefaultLanguage = false;
			menuLanguages.Items.Clear();
			if ((mPocketSurvey.Survey.SurveyLanguages != null) && (mPocketSurvey.Survey.SurveyLanguages.Count > 1))
			{
				this.btnLanguages.Visible = true;
				foreach (Logic.SurveyLanguage sl in mPocketSurvey.Survey.SurveyLanguages)
				{
					ToolStripMenuItem item = new ToolStripMenuItem();
					item.Text = sl.Name;
					item.Tag = sl.LangID;
					// CheckOnClick flips Checked before Click fires, so menuLanguage_Click sees
					// the new state.
					item.CheckOnClick = true;
					if (sl.LangID == -1)
					{
						hasDefaultLanguage = true;
					}
					if (sl.LangID == this.mPocketSurvey.Survey.CurrentLanguageID)
					{
						item.Checked = true;
					}
					item.Click += new EventHandler(menuLanguage_Click);
					menuLanguages.Items.Add(item);
				}
				if (!hasDefaultLanguage)
				{
					ToolStripMenuItem item = new ToolStripMenuItem();
					item.Text = "(Default)";
					item.Tag = -1;
					item.CheckOnClick = true;
					if (this.mPocketSurvey.Survey.CurrentLanguageID == -1)
					{
						item.Checked = true;
					}
					item.Click += new EventHandler(menuLanguage_Click);
					menuLanguages.Items.Add(item);
				}
			}
			else
			{
				this.btnLanguages.Visible = false;
			}
		}
		/// <summary>
		/// Makes the items behave like radio buttons. Clicking an unchecked item checks it,
		/// unchecks the others and switches the survey language. Clicking the checked item unchecks
		/// it through CheckOnClick, and the handler checks it again, so one item always stays
		/// checked.
		/// </summary>
		private void menuLanguage_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if (item != null)
			{
				if (item.Checked)
				{
					// The Tag holds the boxed int language ID set in UpdateLanguages.
					int langID = (int)item.Tag;
					this.UncheckAllLanguages(langID);
					this.mPocketSurvey.SetCurrentLanguage(langID);
				}
				else
				{
					//Re-check immediatelly if it is already unchecked
					item.Checked = true;
				}
			}
		}
		/// <summary>
		/// Unchecks every item except the one whose Tag equals inCurrLangID. The cast relies on
		/// every item added by UpdateLanguages carrying an int Tag.
		/// </summary>
		private void UncheckAllLanguages(int inCurrLangID)
		{
			foreach (ToolStripMenuItem item in menuLanguages.Items)
			{
				if ((int)item.Tag != inCurrLangID)
				{
					item.Checked = false;
				}
			}
		}
        /// <summary>
        /// Sets the tab titles from resources and fills the assignments grid with this survey's
        /// assignings. The tab order is rebuilt only when the Assigned tab is missing, for example
        /// after an earlier anonymous-only build removed it. The Buckets tab is then added only if
        /// the survey shows quotas.
        /// </summary>
        private void BuildAssigningsTab()
        {
            tabPageConducted.Text = SurveyToGo.Resources.ResMgr.GetString("tabPageConducted.Text");
            tabPageBuckets.Text = SurveyToGo.Resources.ResMgr.GetString("tabPageBuckets.Text");
            tabPageHistory.Text = SurveyToGo.Resources.ResMgr.GetString("tabPageHistory.Text");
            tabPageAssigned.Text = SurveyToGo.Resources.ResMgr.GetString("tabPageAssigned.Text");
            // On the first build the designer's four tabs are already there, so the quota tab
            // stays until UpdateBuckets removes it.
            if (!tabControl1.TabPages.Contains(tabPageAssigned))
            {
                tabControl1.TabPages.Clear();
                tabControl1.TabPages.Add(tabPageAssigned);
                tabControl1.TabPages.Add(tabPageConducted);
                if (!mPocketSurvey.Survey.DoNotShowQuotaTabOnDevice)
                    tabControl1.TabPages.Add(tabPageBuckets);
                tabControl1.TabPages.Add(tabPageHistory);
            }

            gridAssingings.DataSource = null;
            var items = new System.Collections.Generic.List<AssigningItemV2>();
            bool anonymOnly = true;
            mAnonymOnly = false;
            // Gets the assignings, sorts them with AssigningComparer and keeps only those for this
            // survey.
            SurveyToGo.Logic.Assigning[] assignings = SurveyToGo.Pocket.ExtraTools.AssigningMgr.Manager.GetAssignings(true);
            Array.Sort(assignings, 0, assignings.Length, new AssigningComparer());
            foreach (Logic.Assigning assign in assignings)
            {
                if (assign.SurveyID == this.mPocketSurvey.Survey.ID)
                {
                    AssigningItemV2 item = new AssigningItemV2(assign);
                    // Each anonymous item is inserted at the front. For example, anonymous A then
                    // B in sorted order end up as B, A, followed by the named items.
                    if (item.IsAnonymous)
                    {
                        items.Insert(0, item);
                        // A single anonymous assigning with a positive Quata, or any named one,
                        // turns anonymous-only mode off.
                        if (item.Assigning.Quata > 0)
                        {
                            anonymOnly = false;
                        }
                    }
                    else
                    {
                        items.Add(item);
                        anonymOnly = false;
                    }
                }
            }
            gridAssingings.DataSource = items.ToArray();
            // Selects the first row by default so the conduct button can be enabled. mAnonymOnly
            // was reset to false above, so this check reads the grid selection.
            if (SelectedAssigningItem == null && this.gridAssingings.Rows.Count > 0)
            {
                this.gridAssingings.ClearSelection();
                this.gridAssingings.Rows[0].Selected = true;
                this.gridAssingings.FirstDisplayedScrollingRowIndex = 0;
            }

            // Assigned only after the selection step, so that step did not take the anonymous-only
            // path of SelectedAssigningItem.
            mAnonymOnly = anonymOnly;
            //If the AnonyonlyMode is turned on then remove the "Assigned" tab. The first panel will be in anonym mode
            if (anonymOnly)
            {
                // Removes whichever page is first. After a rebuild that is the Assigned tab.
                tabControl1.TabPages.RemoveAt(0);
                tabControl1.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Fills the history grid with a summary row first, then one row per log entry. The summary
        /// row sums Conducted, Canceled and Synced over all entries and uses DateTime.MinValue as
        /// its date; gridHistory_CellFormatting swaps that date for the summary text. For example,
        /// entries with Synced 3 and 4 give an uploaded total of 7.
        /// </summary>
        private void BuildHistoryTab()
        {
            gridHistory.DataSource = null;
            var items = new System.Collections.Generic.List<HistoryItemV2>();
            System.Collections.Generic.List<SubjectLogManager.ActionLogHistory> history = SubjectLogManager.GetHistoryForSurvey(this.mPocketSurvey.Survey.ID, this.mPocketSurvey.Surveyor.mUserID);
            int uploaded = 0, canceled = 0, executed = 0;
            foreach (SubjectLogManager.ActionLogHistory hist in history)
            {
                uploaded += hist.Synced;
                executed += hist.Conducted;
                canceled += hist.Canceled;
            }

            // The constructor takes the totals in the order executed, canceled, uploaded, followed
            // by the date.
            items.Add(new HistoryItemV2(new SubjectLogManager.ActionLogHistory(executed, canceled, uploaded, DateTime.MinValue)));
            foreach (SubjectLogManager.ActionLogHistory hist in history)
            {
                items.Add(new HistoryItemV2(hist));
            }
            gridHistory.DataSource = items.ToArray();
        }
        /// <summary>
        /// Removes the quota tab when the survey hides quotas. Otherwise it builds one row per
        /// bucket with a positive CountTarget. The current count comes from GetBucketCounts, or is
        /// 0 when the bucket ID is missing.
        /// </summary>
        private void UpdateBuckets()
        {
            if (this.mPocketSurvey.Survey.DoNotShowQuotaTabOnDevice)
            {
                if (tabControl1.TabPages.Contains(tabPageBuckets))
                {
                    tabControl1.TabPages.Remove(tabPageBuckets);
                }
            }
            else
            {
                // Kept null during the rebuild, so CellValueNeeded returns without setting a
                // value.
                mBucketItems = null;
                var items = new System.Collections.Generic.List<BucketItemV2>();
                var bucketCounts = SurveyToGo.Pocket.ExtraTools.BucketMgr.Manager.GetBucketCounts(this.mPocketSurvey.UsableSurveyID, SurveyToGo.Pocket.ExtraTools.LoginMgr.UserID, this.mPocketSurvey.Survey.CapturedQuotasIgnoredForIncompleteInterviews);
                foreach (Logic.Bucket bucket in this.mPocketSurvey.Buckets)
                {
                    if (bucket.CountTarget > 0)
                    {
                        BucketItemV2 item = new BucketItemV2(bucket, this.mPocketSurvey.GetBucketName(bucket), bucketCounts.ContainsKey(bucket.BucketID) ? bucketCounts[bucket.BucketID] : 0);
                        items.Add(item);
                    }
                }
                mBucketItems = items;
                // Set after mBucketItems is assigned, because changing RowCount makes the virtual
                // grid ask for cell values from that list.
                gridQuotas.RowCount = items.Count;
            }
        }
        /// <summary>
        /// In anonymous-only mode this is the first row, whatever is selected. Otherwise it is the
        /// single selected row. It is null when neither applies.
        /// </summary>
        private AssigningItemV2 SelectedAssigningItem
        {
            get
            {
                AssigningItemV2 result = null;
                if (mAnonymOnly)
                {
                    if (gridAssingings.Rows.Count >= 1)
                    {
                        result = (AssigningItemV2)gridAssingings.Rows[0].DataBoundItem;
                    }
                }
                else
                {
                    if (gridAssingings.SelectedRows.Count == 1)
                    {
                        result = (AssigningItemV2)gridAssingings.SelectedRows[0].DataBoundItem;
                    }
                }
                return result;
            }
        }
		/// <summary>
		/// Starts a new interview the same way the conduct button does, but without the forced
		/// garbage collection.
		/// </summary>
		private void mitNew_Click(object sender, System.EventArgs e)
		{
            DlgUtil.ResetIdleTime();
			ConductNewSurvey();
		}
		private void mitPrint_Click(object sender, System.EventArgs e)
		{
		}
		private void mitPrintPreview_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// The confirmation defaults to No (Button2). On Yes, the selected subject is marked
		/// completed by UILogic and the view is refreshed.
		/// </summary>
		private void ctxtMitSetCompleted_Click(object sender, System.EventArgs e)
		{
            DlgUtil.ResetIdleTime();
            if (gridSubjects.SelectedRows.Count == 1 &&
				ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.ques_MainForm_MarkAsComlpeted),
					Resources.ResMgr.AppTitle,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				Cursor.Current = Cursors.WaitCursor;
                Logic.SubjectHeader subject = ((SubjectItemV2)gridSubjects.SelectedRows[0].DataBoundItem).Subject;
                UILogic.Instance.SetSubjectOfCurrentSurveyCompletedManually(subject, true);

				Cursor.Current = Cursors.Default;
				UpdateView();
			}
        }
		/// <summary>
		/// Resumes an interview through EnterSurvey. The flag only changes the trace text that gets
		/// logged.
		/// </summary>
		private void ctxtMitContinue_Click(object sender, System.EventArgs e)
		{
            DlgUtil.ResetIdleTime();
            EnterSurvey(true);
        }
		/// <summary>
		/// Edits an interview through EnterSurvey, logged as a modification.
		/// </summary>
		private void ctxtMitModify_Click(object sender, System.EventArgs e)
		{
            DlgUtil.ResetIdleTime();
            EnterSurvey(false);
        }
		/// <summary>
		/// Does nothing unless exactly one interview row is selected. It logs whether this is a
		/// continue or a modify and then opens the subject without external parameters.
		/// </summary>
		private void EnterSurvey(bool inContinue)
		{
            DlgUtil.ResetIdleTime();
            if (gridSubjects.SelectedRows.Count == 1)
            {
                Cursor.Current = Cursors.WaitCursor;
                Logic.SubjectHeader subject = ((SubjectItemV2)gridSubjects.SelectedRows[0].DataBoundItem).Subject;

				if (inContinue)
				{
                    Logger.AddTrace(
                        "Continueing Survey {0} ({1}) subject - {2}", new object[] {
						mPocketSurvey.Survey.mName,
						mPocketSurvey.Survey.ID,
						subject.ID });
				}
				else
				{
                    Logger.AddTrace(
                        "Modifiying Survey {0} ({1}) subject - {2}", new object[] {
						mPocketSurvey.Survey.mName,
						mPocketSurvey.Survey.ID,
						subject.ID});
				}
                
                Logic.Subject newChild;
                UserLogic.Interfaces.IVariables endOutputParams;
                DoEnterSurvey(subject, null, out newChild, out endOutputParams);
			}
        }
		/// <summary>
		/// Opens an existing subject for editing. A header with ID -1 is ignored and the out values
		/// stay null. The subject is locked only when the concurrency limit is not reached. A
		/// subject with a follow-up child opens the child survey instead of itself. Otherwise the
		/// subject is rerun through StartQuestionForm with refresh forced.
		/// </summary>
		private void DoEnterSurvey(Logic.SubjectHeader inSubject, UserLogic.Interfaces.IVariables inExternalParams, out Logic.Subject outNewChild, out UserLogic.Interfaces.IVariables outParams)
		{
			outNewChild = null;
            outParams = null;
			if (inSubject.ID != -1)
            {
                // The && short-circuits, so the lock is attempted only when the concurrency limit
                // allows it.
                bool limitConcurrentReached = UILogic.Instance.CheckLimitConcurrentInterviews(inSubject.ID);
                if (!limitConcurrentReached && UILogic.Instance.LockSubjectOfCurrentSurveyForEdit(inSubject))
				{
					mNextAction = eNextAction.EditLast;

					Cursor.Current = Cursors.Default;

					if (inSubject.HasFollowupChild)
					{
						int childSubjectID = -1;
                        // A missing follow-up survey ID becomes Guid.Empty, and then no child form
                        // is started.
                        Guid childSurveyId = inSubject.CustomColumns.GetGuid(Logic.SubjectCustomColumns.eColumns.FollowupSurveyID) ?? Guid.Empty;
						if (childSurveyId != Guid.Empty)
						{
							// The first result's SubjectID is reused. When there are no results it
							// stays -1.
							ChildSurveResult[] results = UILogic.Instance.GetChildSurveyResults(this.mPocketSurvey, childSurveyId, true, true);
							if (results!=null && results.Length>0)
							{
								childSubjectID = results[0].SubjectID;
							}
							// Set to Done before the child form runs, unlike the path that reruns
							// the parent.
							mNextAction = eNextAction.Done;

							bool needRefresh, didSync;
							Logic.Subject newChild;
                            if (UILogic.Instance.StartChildQuestionForm(childSurveyId, childSubjectID, this, false, this.mPocketSurvey, true, inExternalParams, out needRefresh, out didSync, out newChild, out outParams))
							{
								outNewChild = newChild;
								if (newChild != null)
								{
									//The Follow-up child could mark the parent as complete --> refect this in the UIState
									if (newChild.Completed != inSubject.Completed)
									{
										UILogic.Instance.SetSubjectOfCurrentSurveyCompletedManually(inSubject, newChild.Completed);
										this.mPocketSurvey.ReloadSubjects(null);
										this.UpdateView();
									}
								}
							}
						}
                        // Runs on the follow-up path whether or not the child form started. The
                        // method then returns without rerunning the parent.
                        ResultsDAL.DAL.SetSubjectExcluded(inSubject.ID, false);
						return;
					}

					//Run the Modified Survey
					StartQuestionForm(true, true);

				}
				else
				{
                    // If the limit was not reached, the lock failed, and that failure is reported
                    // with the results-being-uploaded message.
                    if (limitConcurrentReached)
                    {
                        Cursor.Current = Cursors.Default;
                        string msg = String.Format(
                    Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_ConcurrentLimit),
                            UILogic.Instance.PocketSurvey.Survey.LimitConcurrentInterviewsCount);
                        ControlLib.Pocket.DBLMessageBox.Show(this, msg, Resources.ResMgr.AppTitle);
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                        ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_MainForm_ResultsBeingUploaded), Resources.ResMgr.AppTitle);
                    }
				}
			}
		}
		/// <summary>
		/// The confirmation defaults to Yes. The row index and subject are read inside a try block,
		/// and any failure leaves them at -1 and null so nothing is deleted. On refusal,
		/// isUploading selects between the uploading message and the error message.
		/// </summary>
		private void ctxtMitClear_Click(object sender, System.EventArgs e)
		{
            DlgUtil.ResetIdleTime();
            if (gridSubjects.SelectedRows.Count == 1 &&
                ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.ques_MainForm_RemoveResult),
					Resources.ResMgr.AppTitle,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				Cursor.Current = Cursors.WaitCursor;

				int index = -1;
                Logic.SubjectHeader subject = null;
				try
				{
                    index = gridSubjects.SelectedRows[0].Index;
                    subject = ((SubjectItemV2)gridSubjects.SelectedRows[0].DataBoundItem).Subject;
				}
				catch { }
                if (index != -1 && subject != null)
				{
                    bool isUploading;
                    if (UILogic.Instance.DeleteSubjectOfCurrentSurvey(subject, false, out isUploading))
					{
						UpdateView();
					}
					else
					{
						Cursor.Current = Cursors.Default;
                        if (isUploading)
						{
							ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_MainForm_ResultBeingUploaded), Resources.ResMgr.AppTitle);
						}
						else
						{
                            ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_RemoveResult), Resources.ResMgr.AppTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
						}
					}
				}
			}
			// Runs on every path, including when the user declines, so the wait cursor never stays
			// on.
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Builds the assignments before UpdateView, because the conduct button's state depends on
		/// the selected assigning. When the app was started from a link to this survey, the
		/// interview starts at once.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			this.BuildAssigningsTab();
			UpdateView();
			Cursor.Current = Cursors.Default;
            if (Startup.StartupMode == eStartupMode.FromSurveyLink)
            {
                if (Startup.NeedToRunStartupLinkSurvey && mPocketSurvey.Survey.ID == Startup.SurveyLinkID)
                {
                    // The flag is cleared before the interview runs, so neither this handler nor
                    // AppReLaunched starts it a second time.
                    Startup.NeedToRunStartupLinkSurvey = false;
                    ConductNewSurvey();
                }
            }

        }
        /// <summary>
        /// Proceeds only if UILogic agrees to start synchronizing, and releases that state with
        /// StartSynchronizing(false, true) afterwards, whether the upload failed or succeeded. With
        /// no results nothing is uploaded. On success it resets the result count, reloads subjects,
        /// refreshes, makes a backup and then shows the confirmation.
        /// </summary>
        private void UploadResults()
        {
            if (UILogic.Instance.StartSynchronizing(true, true))
            {
                if (mPocketSurvey.SubjectHeadersCount > 0)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    string msg;
                    bool connCancl = false;
                    if (!UploadMgr.UploadDataToServer(this.mPocketSurvey.Survey.ID, this.mPocketSurvey.Surveyor, out connCancl, out msg))
                    {
                        Cursor.Current = Cursors.Default;
                        ControlLib.Pocket.DBLMessageBox.Show(this, msg, Resources.ResMgr.AppTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        UILogic.Instance.ClearResultCount();
                        mPocketSurvey.ReloadSubjects(null);
                        UpdateView();
                        UILogic.Instance.CreateBackup();
                        Cursor.Current = Cursors.Default;
                        ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_MainForm_ResultsUploaded), Resources.ResMgr.AppTitle);
                    }
                }
                UILogic.Instance.StartSynchronizing(false, true);
            }
            else
            {
                ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_Synchronizing), Resources.ResMgr.AppTitle);
            }
        }

		/// <summary>
		/// Starts with continue, modify and complete disabled, then enables each for the single
		/// selected interview according to its state and the survey's rules. Continue is for
		/// incomplete interviews only.
		/// </summary>
		private void ctxtMenuSubjects_Opening(object sender, CancelEventArgs e)
		{
			ctxtMitModify.Enabled = ctxtMitSetCompleted.Enabled = ctxtMitContinue.Enabled = false;
			if (gridSubjects.SelectedRows.Count == 1)
			{
                Logic.SubjectHeader sh = ((SubjectItemV2)gridSubjects.SelectedRows[0].DataBoundItem).Subject;
				ctxtMitContinue.Enabled = !sh.Completed;
                ctxtMitModify.Enabled = (sh.Completed && UILogic.Instance.CanModifySurvey(sh, mPocketSurvey.Survey));
				ctxtMitSetCompleted.Enabled = UILogic.Instance.CanCompleteSurvey(sh, mPocketSurvey.Survey);
				// For example, with AllowDeleteOfIncompleteInterviewsOnly set, a completed
				// interview cannot be deleted. Interviews flagged IsUploadAfterStopped can never
				// be deleted from here.
				ctxtMitClear.Enabled = (!mPocketSurvey.Survey.DisallowDeleteSubjects && !sh.IsUploadAfterStopped && (!mPocketSurvey.Survey.AllowDeleteOfIncompleteInterviewsOnly || !sh.Completed));
				ctxtMitView.Enabled = (!mPocketSurvey.Survey.DisallowViewingInterviews && (!mPocketSurvey.Survey.DisallowViewingIncompleteInterviews || sh.Completed));
			}
			else
			{
				ctxtMitClear.Enabled = false;
				ctxtMitView.Enabled = false;
			}
		}
		/// <summary>
		/// Refreshes at once only when nothing is pending. Otherwise it records the need in
		/// mNeedRefresh.
		/// </summary>
		private void MainForm_ResultsUploaded(object sender, EventArgs e)
		{
			if (mNextAction == eNextAction.Done)
			{
				UpdateView();
			}
			else
			{
				mNeedRefresh = true;
			}
		}
		private void buttonBackup_Click(object sender, System.EventArgs e)
		{
            DlgUtil.ResetIdleTime();
            UILogic.Instance.CreateBackup();
		}
		public void SetForground()
		{
			DlgUtil.BringToFront(this);
		}
		public bool ReadyToReLaunch()
		{
			return true;
		}
		/// <summary>
		/// Returns true only when it starts the survey the app was launched for from a link.
		/// Otherwise it sets DialogResult to Cancel to close the form and returns false.
		/// </summary>
		public bool AppReLaunched()
		{
			bool needRefresh = false;
            if (Startup.StartupMode == eStartupMode.FromSurveyLink && Startup.NeedToRunStartupLinkSurvey && mPocketSurvey.Survey.ID == Startup.SurveyLinkID)
            {
                Startup.NeedToRunStartupLinkSurvey = false;
                ConductNewSurvey();
                needRefresh = true;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
			return needRefresh;
		}
		/// <summary>
		/// Explicit interface member that exposes this form as a Form.
		/// </summary>
		Form ISTGForm.Form
		{
			get { return this; }
		}
		/// <summary>
		/// Closes the form by setting DialogResult to Cancel when the idle time runs out.
		/// </summary>
		public bool IdleTimeReached()
		{
			DialogResult = DialogResult.Cancel;
			return false;
		}
        /// <summary>
        /// Sorts a ListView by the clicked column and reverses the order on each click of the same
        /// column. The items are wrapped, sorted with SortWrapper.SortComparer, then removed and
        /// added back between BeginUpdate and EndUpdate so the list repaints once.
        /// </summary>
        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            DlgUtil.ResetIdleTime();
            ColHeader header = (ColHeader)((ListView)sender).Columns[e.Column];
            header.ascending = !header.ascending;
            int itemCount = ((ListView)sender).Items.Count;
            ((ListView)sender).BeginUpdate();
            ArrayList sortWrappers = new ArrayList();
            for (int i = 0; i < itemCount; i++)
            {
                sortWrappers.Add(new SortWrapper(((ListView)sender).Items[i], e.Column));
            }
            sortWrappers.Sort(0, sortWrappers.Count, new SortWrapper.SortComparer(header.ascending));
            ((ListView)sender).Items.Clear();
            for (int i = 0; i < itemCount; i++)
            {
                ((ListView)sender).Items.Add(((SortWrapper)sortWrappers[i]).sortItem);
            }
            ((ListView)sender).EndUpdate();
        }
		/// <summary>
		/// Opens the tools menu upward and to the right, anchored at the button's top-left corner.
		/// </summary>
		private void btnTools_Click(object sender, EventArgs e)
		{
			this.btnTools.ContextMenuStrip.Show(this.btnTools, new Point(0, 0), ToolStripDropDownDirection.AboveRight);
        }
        /// <summary>
        /// Asks for confirmation (defaulting to Yes) before uploading.
        /// </summary>
        private void menuUploadResults_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            if (ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.ques_MainForm_UploadSurveyResults), Resources.ResMgr.AppTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                UploadResults();
            }

        }
        /// <summary>
        /// After confirmation, deletes every result of the current survey. The view refreshes on
        /// success, and an error box is shown on failure.
        /// </summary>
        private void menuClearResults_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            if (ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.ques_MainForm_ClearSurveyResults), Resources.ResMgr.AppTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                if (UILogic.Instance.DeleteAllsSubjectsOfCurrentSurvey())
                {
                    UpdateView();
                }
                else
                {
                    ControlLib.Pocket.DBLMessageBox.Show(this, Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_ClearSurveyResults), Resources.ResMgr.AppTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
        }
        private void menuOptions_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            OptionsFormV2 optionsForm = OptionsFormV2.Form();
            DlgUtil.DoModal(this, optionsForm, true);
        }
        private void menuAbout_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            AboutFormV2 aboutForm = AboutFormV2.Form();
            DlgUtil.DoModal(this, aboutForm, true);
        }
		private void btnLanguages_Click(object sender, EventArgs e)
		{
			this.btnLanguages.ContextMenuStrip.Show(this.btnLanguages, new Point(0, 0), ToolStripDropDownDirection.AboveRight);
		}
		/// <summary>
		/// Indexes follow the order images were added in the constructor. An index outside 0 to 4
		/// makes the image collection throw.
		/// </summary>
		public System.Drawing.Image GetSubjectImageByIndex(int inIndex)
		{
			return this.imgListSubjects.Images[inIndex];
		}
		public System.Drawing.Image GetBucketImageByIndex(int inIndex)
		{
			return this.imgListBuckets.Images[inIndex];
		}
		/// <summary>
		/// Returning OK closes this modal form.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
            DlgUtil.ResetIdleTime();
            this.DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// A right-click on a cell that is not selected selects it and makes it current. With
		/// FullRowSelect this selects the whole row, so the context menu acts on the row under the
		/// pointer.
		/// </summary>
		private void gridSubjects_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.ColumnIndex>=0 && e.RowIndex>=0 && e.Button == MouseButtons.Right && !gridSubjects.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
			{
			    gridSubjects.CurrentCell = gridSubjects.Rows[e.RowIndex].Cells[e.ColumnIndex];
			    gridSubjects.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
			}
		}
		/// <summary>
		/// Opens the read-only result view for the single selected interview.
		/// </summary>
		private void ctxtMitView_Click(object sender, EventArgs e)
		{
            DlgUtil.ResetIdleTime();
            if (gridSubjects.SelectedRows.Count == 1)
            {
                Logic.SubjectHeader subject = ((SubjectItemV2)gridSubjects.SelectedRows[0].DataBoundItem).Subject;
                ViewResultForm.ViewResult(this, this.mPocketSurvey, null, subject);
            }
		}
		private void btnPreview_Click(object sender, EventArgs e)
		{
            DlgUtil.ResetIdleTime();
            ViewResultForm.ViewSurvey(this, this.mPocketSurvey);
		}

        /// <summary>
        /// Uses the same enable rule as UpdateButtons, so selecting an assigning that cannot
        /// execute disables conduct.
        /// </summary>
        private void gridAssingings_SelectionChanged(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            buttonConduct.Enabled = (mNextAction == eNextAction.Done) && (SelectedAssigningItem != null) && (SelectedAssigningItem.Assigning.CanExecute);
        }


		/// <summary>
		/// Row 0 is the summary row built in BuildHistoryTab, whose DateTime.MinValue date is
		/// replaced here.
		/// </summary>
		private void gridHistory_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			//The first row is the summary --> its date cell shows the summary text instead
			if (e.ColumnIndex == HISTORYCOL_DATE && e.RowIndex == 0)
			{
				e.Value = txtSummaryText;
			}
		}
		/// <summary>
		/// Supplies cell values for the virtual quota grid from mBucketItems by column index.
		/// Nothing is set while the list is null or empty.
		/// </summary>
		private void GridQuotas_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
            if ((mBucketItems == null) || (mBucketItems.Count == 0))
      			return;

            BucketItemV2 item = mBucketItems[e.RowIndex];

            switch (e.ColumnIndex)
			{
				case QUOTASCOL_IMAGE:
					e.Value = item.Image;
					break;
				case QUOTASCOL_NAME:
					e.Value = item.Name;
					break;
				case QUOTASCOL_COMPLETED:
					e.Value = item.Stats;
					break;
			}
		}
        /// <summary>
        /// Colors each row by its quota progress. Rows outside the current list are left as they
        /// are.
        /// </summary>
        private void GridQuotas_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            BucketItemV2 item = (mBucketItems != null && e.RowIndex >= 0 && e.RowIndex < mBucketItems.Count) ? mBucketItems[e.RowIndex] : null;
            if (item != null)
            {
                e.CellStyle.BackColor = GetColor(item.CountCurrent, item.CountTarget);
            }
        }
        /// <summary>
        /// Picks a row background from the current and target counts. Equal counts give light blue,
        /// or light gray when both are zero. A count above the target gives salmon. Below the
        /// target, the row shades from white toward green. Rows built by UpdateBuckets always have
        /// a target above zero.
        /// </summary>
        private static System.Drawing.Color GetColor(int inCurrent, int inTotal)
        {
            System.Drawing.Color result;
            if (inCurrent == inTotal)  //Case where the quota is complete (current==total); this also applies to all buckets with 0 target, including those with 0 currents
            {
                if (inTotal == 0)  //Because LightBlue on LightBlue didn't work
                    result = System.Drawing.Color.LightGray;
                else
                    result = System.Drawing.Color.LightBlue;
            }
            else if (inCurrent > inTotal)  //Case where the quota is reached (current > total) ==> OVER QUOTA
            {
                result = Color.Salmon;
            }
            else  //Case where the quota is not complete (current < total) ==> UNDER QUOTA = Green scale according to how under
            {
                if (inCurrent < 0) inCurrent = 0;
                // Integer arithmetic. For example, 50 of 100 gives 255 - 200 * 50 / 100 = 155,
                // which is the color (155, 255, 155). 0 of 100 gives 255, which is white.
                int gradient = 255 - 200 * inCurrent / inTotal;
                result = System.Drawing.Color.FromArgb(255, gradient, 255, gradient);
            }
            return result;
        }
	}
}
