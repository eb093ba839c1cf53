/*
 * Shows a surveyor's attachments stored on the device in a read-only grid as a modal form, and
 * lets the user open or delete them. ShowDeviceAttach builds the form and shows it modally; the
 * constructor binds the grid by calling LoadAttachments. Remove deletes the selected rows'
 * database records by their "ID". Only if that delete succeeds does it pass each row's FullPath to
 * the multimedia holder, and then it reloads the grid. The View button and a grid double-click
 * share ViewAttachment, which picks a viewer from the row's stored type or, when that is negative,
 * from the file extension.
 */
namespace SurveyToGo.Pocket.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;
    using SurveyToGo.ControlLib.Pocket;
    using SurveyToGo.Logic;
    using SurveyToGo.Resources;

    /// <summary>
    /// View device attachments
    /// </summary>
    public class ViewDeviceAttachments : SurveyToGo.Pocket.FormsV2.BaseForm, ISTGForm
    {
        /// <summary>
        /// surveyor ID
        /// </summary>
        private Guid mSurveyorID;

        /// <summary>
        /// PC instance properties
        /// </summary>
        private PCInstanceProp mPCProps;

        #region Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Release the resouces
        /// </summary>
        /// <param name="disposing">true or false</param>
        protected override void Dispose(bool disposing)
        {
            // The container owns the image list, which was created with it, so the image list is
            // released here only on explicit disposal; the base call must still run to release the
            // form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewDeviceAttachments));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gridSuyrveys = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSubID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colServerID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUploaded = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFullPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelExHelp = new System.Windows.Forms.Label();
            this.btnOK = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnRemove = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.myImages = new System.Windows.Forms.ImageList(this.components);
            this.btnView = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSuyrveys)).BeginInit();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.AccessibleDescription = null;
            this.pBaseForm.AccessibleName = null;
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            this.pBaseForm.BackgroundImage = null;
            this.pBaseForm.Controls.Add(this.btnView);
            this.pBaseForm.Controls.Add(this.labelExHelp);
            this.pBaseForm.Controls.Add(this.btnOK);
            this.pBaseForm.Controls.Add(this.btnRemove);
            this.pBaseForm.Controls.Add(this.gridSuyrveys);
            this.pBaseForm.Font = null;
            // 
            // gridSuyrveys
            // 
            this.gridSuyrveys.AccessibleDescription = null;
            this.gridSuyrveys.AccessibleName = null;
            this.gridSuyrveys.AllowUserToAddRows = false;
            this.gridSuyrveys.AllowUserToDeleteRows = false;
            this.gridSuyrveys.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(255)))), ((int)(((byte)(253)))));
            this.gridSuyrveys.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.gridSuyrveys, "gridSuyrveys");
            this.gridSuyrveys.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridSuyrveys.BackgroundImage = null;
            this.gridSuyrveys.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridSuyrveys.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridSuyrveys.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSuyrveys.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.gridSuyrveys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridSuyrveys.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colSubID,
            this.colServerID,
            this.colUploaded,
            this.colFullPath});
            this.gridSuyrveys.EnableHeadersVisualStyles = false;
            this.gridSuyrveys.Font = null;
            this.gridSuyrveys.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.gridSuyrveys.Name = "gridSuyrveys";
            this.gridSuyrveys.ReadOnly = true;
            this.gridSuyrveys.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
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
            this.gridSuyrveys.SelectionChanged += new System.EventHandler(this.gridSuyrveys_SelectionChanged);
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "Name";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.colName.DefaultCellStyle = dataGridViewCellStyle5;
            this.colName.DividerWidth = 1;
            this.colName.FillWeight = 25F;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colSubID
            // 
            this.colSubID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colSubID.DataPropertyName = "SubjectID";
            this.colSubID.DividerWidth = 1;
            resources.ApplyResources(this.colSubID, "colSubID");
            this.colSubID.Name = "colSubID";
            this.colSubID.ReadOnly = true;
            // 
            // colServerID
            // 
            this.colServerID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colServerID.DataPropertyName = "ServerID";
            this.colServerID.DividerWidth = 1;
            resources.ApplyResources(this.colServerID, "colServerID");
            this.colServerID.Name = "colServerID";
            this.colServerID.ReadOnly = true;
            // 
            // colUploaded
            // 
            this.colUploaded.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colUploaded.DataPropertyName = "Uploaded";
            this.colUploaded.DividerWidth = 1;
            resources.ApplyResources(this.colUploaded, "colUploaded");
            this.colUploaded.Name = "colUploaded";
            this.colUploaded.ReadOnly = true;
            // 
            // colFullPath
            // 
            this.colFullPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFullPath.DataPropertyName = "FullPath";
            this.colFullPath.DividerWidth = 1;
            this.colFullPath.FillWeight = 45F;
            resources.ApplyResources(this.colFullPath, "colFullPath");
            this.colFullPath.Name = "colFullPath";
            this.colFullPath.ReadOnly = true;
            // 
            // labelExHelp
            // 
            this.labelExHelp.AccessibleDescription = null;
            this.labelExHelp.AccessibleName = null;
            resources.ApplyResources(this.labelExHelp, "labelExHelp");
            this.labelExHelp.Name = "labelExHelp";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnOK.BackgroundImage = null;
            this.btnOK.Checked = false;
            this.btnOK.CornerRadius = 15;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOK.Name = "btnOK";
            this.btnOK.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleDescription = null;
            this.btnRemove.AccessibleName = null;
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnRemove.BackgroundImage = null;
            this.btnRemove.Checked = false;
            this.btnRemove.CornerRadius = 15;
            this.btnRemove.ForeColor = System.Drawing.Color.White;
            this.btnRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // myImages
            // 
            this.myImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("myImages.ImageStream")));
            this.myImages.TransparentColor = System.Drawing.Color.Transparent;
            this.myImages.Images.SetKeyName(0, "expand.gif");
            // 
            // btnView
            // 
            this.btnView.AccessibleDescription = null;
            this.btnView.AccessibleName = null;
            resources.ApplyResources(this.btnView, "btnView");
            this.btnView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnView.BackgroundImage = null;
            this.btnView.Checked = false;
            this.btnView.CornerRadius = 15;
            this.btnView.ForeColor = System.Drawing.Color.White;
            this.btnView.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnView.Name = "btnView";
            this.btnView.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // ViewDeviceAttachments
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "ViewDeviceAttachments";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridSuyrveys)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Attachment grid
        /// </summary>
        private DataGridView gridSuyrveys;
        /// <summary>
        /// Remove button
        /// </summary>
        private LorbenixButton btnRemove;
        /// <summary>
        /// OK button
        /// </summary>
        private LorbenixButton btnOK;
        /// <summary>
        /// Label
        /// </summary>
        private Label labelExHelp;
        /// <summary>
        /// Images
        /// </summary>
        private ImageList myImages;
        /// <summary>
        /// Name column
        /// </summary>
        private DataGridViewTextBoxColumn colName;
        /// <summary>
        /// Subject ID column
        /// </summary>
        private DataGridViewTextBoxColumn colSubID;
        /// <summary>
        /// Server ID column
        /// </summary>
        private DataGridViewTextBoxColumn colServerID;
        /// <summary>
        /// Uploaded column
        /// </summary>
        private DataGridViewTextBoxColumn colUploaded;
        /// <summary>
        /// Full path column
        /// </summary>
        private DataGridViewTextBoxColumn colFullPath;
        /// <summary>
        /// View button; the selection-changed handler enables it only while exactly one row is
        /// selected.
        /// </summary>
        private LorbenixButton btnView;
        #endregion

        /// <summary>
        /// Show the device attachments of a surveyor
        /// </summary>
        /// <param name="inParent">ISTForm</param>
        /// <param name="inSurveyorID">Surveyor ID</param>
        public static void ShowDeviceAttach(ISTGForm inParent, Guid inSurveyorID)
        {
            // Exceptions from construction, including the first data load, or from the modal show
            // are logged and swallowed, so the caller gets no sign of failure.
            try
            {
                ViewDeviceAttachments mySubjects = new ViewDeviceAttachments(inSurveyorID);
                DlgUtil.DoModal(inParent, mySubjects, true, false);
            }
            catch (Exception e)
            {
                Logger.AddExceptionTraceHard("ViewDeviceAttachments", e);
            }
        }


        #region CRT

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="inSurveyorID">surveyor ID</param>
        private ViewDeviceAttachments(Guid inSurveyorID)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            // Must be set before LoadAttachments runs below, because that query filters by this
            // ID.
            mSurveyorID = inSurveyorID;

            // The header shows the form's title text with an empty user name.
            this.pHeader.SetWelcomeMessage(this.Text);
            this.pHeader.SetUserName("");

            // Hides the footer that InitializeComponent turned on.
            this.FooterVisible = false;

            // Replaces the designer's 8.25 pt header font with 12 pt bold Tahoma.
            this.gridSuyrveys.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold);
            this.LoadAttachments();
        }
        #endregion

        #region Private

        /// <summary>
        /// Load the attachments of the surveyor into the grid
        /// </summary>
        public void LoadAttachments()
        {
            DataTable dt = ResultsDAL.DAL.GetAttachmentsBySurveyorID(this.mSurveyorID, true, true);

            // With auto-generation off, only the five designer columns appear, bound by
            // DataPropertyName to Name, SubjectID, ServerID, Uploaded and FullPath. Other table
            // columns such as ID and Type stay hidden but remain readable through each row's
            // DataRowView.
            this.gridSuyrveys.AutoGenerateColumns = false;
            this.gridSuyrveys.DataSource = dt;
        }

        #endregion

        #region ISTGForm

        /// <summary>
        /// Bring this form to the front.
        /// </summary>
        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }
        /// <summary>
        /// Querry if ready to re-launch when idle timer was up.
        /// </summary>
        public bool ReadyToReLaunch()
        {
            // The form never blocks a relaunch after the idle timer.
            return true; //because this form always return true
        }
        /// <summary>
        /// Re-Launch form after ideal time.
        /// </summary>
        public bool AppReLaunched()
        {
            // Reports that it does not handle a relaunch itself.
            return false;
        }
        /// <summary>
        /// When reach ideal time, the app will ask this fucntion to take action.
        /// </summary>
        public bool IdleTimeReached()
        {
            // Always answers true when the idle time is reached.
            return true;
        }
        /// <summary>
        /// if it returns true, it will go back to parent form
        /// </summary>
        public bool GoBackReached()
        {
            // Never asks to go back to the parent form.
            return false;
        }

        /// <summary>
        ///  Form Property
        /// </summary>
        public Form Form
        {
            get { return this; }
        }

        #endregion

        #region Events
        /// <summary>
        /// event for remove button
        /// </summary>
        /// <param name="sender">the object</param>
        /// <param name="e">event </param>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // With no selection, nothing happens and the grid is not reloaded.
            if (this.gridSuyrveys.SelectedRows.Count > 0)
            {
                if (DBLMessageBox.Show(this, ResMgr.GetString(eUIPartsSubType.QuestionMultimediaSureClear), "SurveyToGo", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    List<int> pkList = new List<int>();
                    List<string> pathList = new List<string>();

                    // Both lists are filled in the same row order; "ID" is unboxed straight to
                    // int, so that column must hold Int32 values.
                    foreach (DataGridViewRow row in this.gridSuyrveys.SelectedRows)
                    {
                        pkList.Add((int)((System.Data.DataRowView)(row.DataBoundItem))["ID"]);
                        pathList.Add(((System.Data.DataRowView)(row.DataBoundItem))["FullPath"].ToString());
                    }

                    // Files are removed from the multimedia holder only after the database delete
                    // returns true; if it returns false, both records and files stay.
                    if (ResultsDAL.DAL.DeleteAttachments(pkList.ToArray()) == true)
                    {
                        foreach (string path in pathList)
                        {
                            MuMeHolder.MultiMedia.RemoveByPath(path, "User removed Attachment");
                        }
                    }
                }
                // Reloads whether the user answered Yes or No, so the grid is rebuilt from the
                // database either way.
                this.LoadAttachments();
            }
        }

        /// <summary>
        /// View button clicked
        /// </summary>
        /// <param name="sender">the object</param>
        /// <param name="e">event</param>
        private void btnView_Click(object sender, EventArgs e)
        {
            ViewAttachment();
        }

        #endregion


        #region Methods
        private void ViewAttachment()
        {
            // Skips an empty grid, no selection or an unbound row; only the first selected row is
            // opened, even when several are selected.
            if (gridSuyrveys.RowCount > 0 && this.gridSuyrveys.SelectedRows.Count > 0 && this.gridSuyrveys.SelectedRows[0].DataBoundItem != null)
            {
                string theFilePath = ((System.Data.DataRowView)(this.gridSuyrveys.SelectedRows[0].DataBoundItem))["FullPath"].ToString();

                // A negative Type means no type was stored. For example, with -1 and path
                // "clip.jpg", the ".jpg" extension is handed to the type handler instead.
                int storedType = (int)((System.Data.DataRowView)(this.gridSuyrveys.SelectedRows[0].DataBoundItem))["Type"];
                ServerClientEnums.eAttachmentType theEnumType = default(ServerClientEnums.eAttachmentType);
                if (storedType > -1)
                {
                    //great we have a stored type
                    theEnumType = (ServerClientEnums.eAttachmentType)storedType;
                }
                else
                {
                    //oh well just go on extension guessing
                    theEnumType = AttachmentTypeHandler.GetAttachemntType(System.IO.Path.GetExtension(theFilePath));
                }

                // The viewer kind is derived from the attachment type, whichever way that type was
                // obtained.
                eViewerType theViewType = AttachmentTypeHandler.GetViewerType(theEnumType);

                string nameStr = ((System.Data.DataRowView)(this.gridSuyrveys.SelectedRows[0].DataBoundItem))["Name"].ToString();

                // The row's Name is passed along with the path for the viewer to show.
                AttachmentViewerV2.ShowDeviceAttachments(this, theFilePath, theViewType, nameStr);
            }
        }
        #endregion

        /// <summary>
        /// Acts on the current selection rather than on the clicked cell's indices; with full-row
        /// select, clicking a cell selects its row first.
        /// </summary>
        private void gridSuyrveys_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            ViewAttachment();
        }

        private void gridSuyrveys_SelectionChanged(object sender, EventArgs e)
        {
            // Several selected rows disable View, while Remove still handles all of them.
            this.btnView.Enabled = gridSuyrveys.SelectedRows.Count == 1;
        }
    }
}
