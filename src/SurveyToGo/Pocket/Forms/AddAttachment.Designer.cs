namespace SurveyToGo.Pocket.Forms
{
    partial class AddAttachment
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddAttachment));
            this.gridSuyrveys = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFileType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFileSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFullPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelExHelp = new System.Windows.Forms.Label();
            this.btnOK = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnRemove = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnAdd = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.recordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.attachFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.takePictureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CaptureVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.myImages = new System.Windows.Forms.ImageList(this.components);
            this.btnView = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSuyrveys)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.btnView);
            this.pBaseForm.Controls.Add(this.labelExHelp);
            this.pBaseForm.Controls.Add(this.btnOK);
            this.pBaseForm.Controls.Add(this.btnRemove);
            this.pBaseForm.Controls.Add(this.btnAdd);
            this.pBaseForm.Controls.Add(this.gridSuyrveys);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // gridSuyrveys
            // 
            this.gridSuyrveys.AllowUserToAddRows = false;
            this.gridSuyrveys.AllowUserToDeleteRows = false;
            this.gridSuyrveys.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(228, 255, 253);
            this.gridSuyrveys.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.gridSuyrveys, "gridSuyrveys");
            this.gridSuyrveys.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridSuyrveys.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridSuyrveys.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridSuyrveys.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSuyrveys.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.gridSuyrveys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridSuyrveys.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colFileType,
            this.colTime,
            this.colFileSize,
            this.colFullPath});
            this.gridSuyrveys.EnableHeadersVisualStyles = false;
            this.gridSuyrveys.GridColor = System.Drawing.Color.FromArgb(195, 195, 195);
            this.gridSuyrveys.MultiSelect = false;
            this.gridSuyrveys.Name = "gridSuyrveys";
            this.gridSuyrveys.ReadOnly = true;
            this.gridSuyrveys.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSuyrveys.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridSuyrveys.RowHeadersVisible = false;
            this.gridSuyrveys.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridSuyrveys.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.gridSuyrveys.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridSuyrveys.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridSuyrveys_CellMouseDoubleClick);
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "AttachName";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.colName.DefaultCellStyle = dataGridViewCellStyle5;
            this.colName.DividerWidth = 1;
            this.colName.FillWeight = 25F;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colFileType
            // 
            this.colFileType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFileType.DataPropertyName = "Type";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.colFileType.DefaultCellStyle = dataGridViewCellStyle6;
            this.colFileType.DividerWidth = 1;
            this.colFileType.FillWeight = 10F;
            resources.ApplyResources(this.colFileType, "colFileType");
            this.colFileType.Name = "colFileType";
            this.colFileType.ReadOnly = true;
            // 
            // colTime
            // 
            this.colTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colTime.DataPropertyName = "Modified";
            this.colTime.DividerWidth = 1;
            this.colTime.FillWeight = 10F;
            resources.ApplyResources(this.colTime, "colTime");
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            // 
            // colFileSize
            // 
            this.colFileSize.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFileSize.DataPropertyName = "Size";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.colFileSize.DefaultCellStyle = dataGridViewCellStyle7;
            this.colFileSize.DividerWidth = 1;
            this.colFileSize.FillWeight = 10F;
            resources.ApplyResources(this.colFileSize, "colFileSize");
            this.colFileSize.Name = "colFileSize";
            this.colFileSize.ReadOnly = true;
            // 
            // colFullPath
            // 
            this.colFullPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFullPath.DataPropertyName = "colPath";
            this.colFullPath.DividerWidth = 1;
            this.colFullPath.FillWeight = 45F;
            resources.ApplyResources(this.colFullPath, "colFullPath");
            this.colFullPath.Name = "colFullPath";
            this.colFullPath.ReadOnly = true;
            // 
            // labelExHelp
            // 
            resources.ApplyResources(this.labelExHelp, "labelExHelp");
            this.labelExHelp.Name = "labelExHelp";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnOK.Checked = false;
            this.btnOK.CornerRadius = 15;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOK.Name = "btnOK";
            this.btnOK.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnRemove.Checked = false;
            this.btnRemove.CornerRadius = 15;
            this.btnRemove.ForeColor = System.Drawing.Color.White;
            this.btnRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnAdd.Checked = false;
            this.btnAdd.ContextMenuStrip = this.contextMenuStrip1;
            this.btnAdd.CornerRadius = 15;
            this.btnAdd.ForeColor = System.Drawing.Color.White;
            this.btnAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAdd.ImageIndex = 0;
            this.btnAdd.ImageList = this.myImages;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.recordToolStripMenuItem,
            this.attachFileToolStripMenuItem,
            this.takePictureToolStripMenuItem,
            this.CaptureVideoToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // recordToolStripMenuItem
            // 
            this.recordToolStripMenuItem.Name = "recordToolStripMenuItem";
            resources.ApplyResources(this.recordToolStripMenuItem, "recordToolStripMenuItem");
            this.recordToolStripMenuItem.Click += new System.EventHandler(this.recordToolStripMenuItem_Click);
            // 
            // attachFileToolStripMenuItem
            // 
            this.attachFileToolStripMenuItem.Name = "attachFileToolStripMenuItem";
            resources.ApplyResources(this.attachFileToolStripMenuItem, "attachFileToolStripMenuItem");
            this.attachFileToolStripMenuItem.Click += new System.EventHandler(this.attachFileToolStripMenuItem_Click);
            // 
            // takePictureToolStripMenuItem
            // 
            this.takePictureToolStripMenuItem.Name = "takePictureToolStripMenuItem";
            resources.ApplyResources(this.takePictureToolStripMenuItem, "takePictureToolStripMenuItem");
            this.takePictureToolStripMenuItem.Click += new System.EventHandler(this.takePictureToolStripMenuItem_Click);
            // 
            // CaptureVideoToolStripMenuItem
            // 
            this.CaptureVideoToolStripMenuItem.Name = "CaptureVideoToolStripMenuItem";
            resources.ApplyResources(this.CaptureVideoToolStripMenuItem, "CaptureVideoToolStripMenuItem");
            this.CaptureVideoToolStripMenuItem.Click += new System.EventHandler(this.CaptureVideoToolStripMenuItem_Click);
            // 
            // myImages
            // 
            this.myImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("myImages.ImageStream")));
            this.myImages.TransparentColor = System.Drawing.Color.Transparent;
            this.myImages.Images.SetKeyName(0, "expand.gif");
            // 
            // btnView
            // 
            resources.ApplyResources(this.btnView, "btnView");
            this.btnView.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnView.Checked = false;
            this.btnView.CornerRadius = 15;
            this.btnView.ForeColor = System.Drawing.Color.White;
            this.btnView.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnView.Name = "btnView";
            this.btnView.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // AddAttachment
            // 
            resources.ApplyResources(this, "$this");
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "AddAttachment";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridSuyrveys)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView gridSuyrveys;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnRemove;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnOK;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnAdd;
        private System.Windows.Forms.Label labelExHelp;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFileType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFileSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFullPath;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem recordToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem attachFileToolStripMenuItem;
        private System.Windows.Forms.ImageList myImages;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnView;
        private System.Windows.Forms.ToolStripMenuItem takePictureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CaptureVideoToolStripMenuItem;
    }
}
