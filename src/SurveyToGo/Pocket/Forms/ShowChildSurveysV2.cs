/*
 * Lets the user pick one child survey from a list and hands back that survey's ID and subject ID.
 * SelectChildSurveys wraps each result in a ChildSurveyItem, binds the array to the grid and shows
 * the form modally. The Edit button, or a double-click on a row, runs DoAction, which stores the
 * bound row's result and sets DialogResult to OK. The static method reads that stored result after
 * the dialog closes and then disposes the form. The grid allows only one selected row, and Edit is
 * enabled only while a row is selected.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using SurveyToGo;
using SurveyToGo.Pocket;

namespace SurveyToGo.Pocket.Forms
{
    /// <summary>
    /// Show a list of child surveys.
    /// </summary>
    public class ShowChildSurveysV2 : SurveyToGo.Pocket.FormsV2.BaseForm
    {
        /// <summary>
        /// Set only by DoAction and read by SelectChildSurveys once the dialog has closed; it stays
        /// null when the user closes the dialog.
        /// </summary>
        private ChildSurveResult mSelectedItem = null;

        private ChildSurveyItemSorter mChildSurveySorter = new ChildSurveyItemSorter();

        #region [ Constructors ]

        /// <summary>
        /// Constructor
        /// </summary>
        public ShowChildSurveysV2()
        {
            // After the designer builds the columns, automatic column generation is turned off, so
            // only the four designer columns appear, each pulling the ChildSurveyItem property
            // named by its DataPropertyName.
            InitializeComponent();

            //初始化列表
            gridSuyrveys.AutoGenerateColumns = false;

            //创建头部功能条上的文字
            this.pHeader.SetWelcomeMessage(this.Text);
            this.pHeader.SetUserName("");
        }
        #endregion

        #region [ Methods ]

        /// <summary>
        /// Display the child survey selection dialog.
        /// </summary>
        /// <param name="inParent">The parent window.</param>
        /// <returns>true if sucessful, false otherwise.</returns>
        public static bool SelectChildSurveys( IWin32Window inParent, ChildSurveResult[] inResults, out Guid outSurveyID, out int outSubjectID)
        {
            // Assume failure.
            bool lRet = false;
            // The outputs are preset so that a cancelled or empty selection returns false with
            // Guid.Empty and -1.
            outSurveyID = Guid.Empty;
            outSubjectID = -1;

            // Create the dialog instance.
            ShowChildSurveysV2 lForm = new ShowChildSurveysV2();
            List<ChildSurveyItem> lItems = new List<ChildSurveyItem>();
            // A null inResults makes this loop throw; an empty array gives an empty grid, on which
            // Edit and double-click do nothing.
            foreach (ChildSurveResult lResult in inResults)
            {
                lItems.Add(new ChildSurveyItem(lResult));
            }
            // The items are bound as an array, so grid rows map one-to-one, in the same order, to
            // the entries of inResults.
            lForm.gridSuyrveys.DataSource = lItems.ToArray();

            // Display the dialog.
            if (lForm.ShowDialog(inParent) == DialogResult.OK)
            {
                // The outputs change only when the dialog closed with OK and an item was stored.
                if (lForm.mSelectedItem != null)
                {
                    outSubjectID = lForm.mSelectedItem.SubjectID;
                    outSurveyID = lForm.mSelectedItem.SurveyID;
                    lRet = true;
                }

            }
            // ShowDialog does not dispose the form when it closes, so it is disposed here after
            // the selection has been read.
            lForm.Dispose();

            // Return
            return lRet;
        }
        #endregion

        #region [ Event Handlers ]
        private void btnEdit_Click(object sender, EventArgs e)
        {
            DoAction();
        }
        private void gridSuyrveys_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the column header arrives with RowIndex -1 and is ignored.
            if (e.RowIndex >= 0)
            {
                DoAction();
            }
        }
        private void gridSuyrveys_SelectionChanged(object sender, EventArgs e)
        {
            // With MultiSelect off the count is 0 or 1, so Edit is enabled exactly while a row is
            // selected.
            this.btnEdit.Enabled = (this.gridSuyrveys.SelectedRows.Count == 1);
        }
        #endregion

        #region [ Actions ]

        /// <summary>
        /// Do the default action.
        /// </summary>
        private void DoAction()
        {
            // Cleared first so that a call which finds no single bound row leaves no stale
            // selection and keeps the dialog open.
            this.mSelectedItem = null;
            if (this.gridSuyrveys.SelectedRows.Count == 1)
            {
                // DataBoundItem is the ChildSurveyItem created for that row; the as cast yields
                // null for anything else, which skips setting OK.
                ChildSurveyItem lItem = this.gridSuyrveys.SelectedRows[0].DataBoundItem as ChildSurveyItem;
                if (lItem != null)
                {
                    this.mSelectedItem = lItem.Item;
                    this.DialogResult = DialogResult.OK;
                }
            }
        }
        #endregion

        #region [ Dispose ]
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region [ Design ]
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnClose;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnEdit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView gridSuyrveys;
        private System.Windows.Forms.DataGridViewTextBoxColumn collName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDeviceIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn collTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn collInfo;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowChildSurveysV2));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnClose = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnEdit = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.label1 = new System.Windows.Forms.Label();
            this.gridSuyrveys = new System.Windows.Forms.DataGridView();
            this.collName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDeviceIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.collTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.collInfo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pBaseForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSuyrveys)).BeginInit();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.gridSuyrveys);
            this.pBaseForm.Controls.Add(this.label1);
            this.pBaseForm.Controls.Add(this.btnEdit);
            this.pBaseForm.Controls.Add(this.btnClose);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnClose.Checked = false;
            this.btnClose.CornerRadius = 15;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.Name = "btnClose";
            this.btnClose.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnEdit.Checked = false;
            this.btnEdit.CornerRadius = 15;
            this.btnEdit.ForeColor = System.Drawing.Color.White;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // gridSuyrveys
            // 
            this.gridSuyrveys.AllowUserToAddRows = false;
            this.gridSuyrveys.AllowUserToDeleteRows = false;
            this.gridSuyrveys.AllowUserToResizeColumns = false;
            this.gridSuyrveys.AllowUserToResizeRows = false;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(255)))), ((int)(((byte)(253)))));
            this.gridSuyrveys.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.gridSuyrveys, "gridSuyrveys");
            this.gridSuyrveys.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridSuyrveys.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridSuyrveys.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridSuyrveys.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSuyrveys.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridSuyrveys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridSuyrveys.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.collName,
            this.colDeviceIndex,
            this.collTime,
            this.collInfo});
            this.gridSuyrveys.EnableHeadersVisualStyles = false;
            this.gridSuyrveys.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.gridSuyrveys.MultiSelect = false;
            this.gridSuyrveys.Name = "gridSuyrveys";
            this.gridSuyrveys.ReadOnly = true;
            this.gridSuyrveys.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSuyrveys.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.gridSuyrveys.RowHeadersVisible = false;
            this.gridSuyrveys.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridSuyrveys.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.gridSuyrveys.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridSuyrveys.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridSuyrveys_CellDoubleClick);
            this.gridSuyrveys.SelectionChanged += new System.EventHandler(this.gridSuyrveys_SelectionChanged);
            // 
            // collName
            // 
            this.collName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.collName.DataPropertyName = "SurveyName";
            this.collName.DividerWidth = 1;
            this.collName.FillWeight = 25F;
            resources.ApplyResources(this.collName, "collName");
            this.collName.Name = "collName";
            this.collName.ReadOnly = true;
            // 
            // colDeviceIndex
            // 
            this.colDeviceIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDeviceIndex.DataPropertyName = "SurveyDeviceIndex";
            this.colDeviceIndex.DividerWidth = 1;
            this.colDeviceIndex.FillWeight = 15F;
            resources.ApplyResources(this.colDeviceIndex, "colDeviceIndex");
            this.colDeviceIndex.Name = "colDeviceIndex";
            this.colDeviceIndex.ReadOnly = true;
            // 
            // collTime
            // 
            this.collTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.collTime.DataPropertyName = "Time";
            this.collTime.DividerWidth = 1;
            this.collTime.FillWeight = 25F;
            resources.ApplyResources(this.collTime, "collTime");
            this.collTime.Name = "collTime";
            this.collTime.ReadOnly = true;
            // 
            // collInfo
            // 
            this.collInfo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.collInfo.DataPropertyName = "SubjectData";
            this.collInfo.DividerWidth = 1;
            this.collInfo.FillWeight = 35F;
            resources.ApplyResources(this.collInfo, "collInfo");
            this.collInfo.Name = "collInfo";
            this.collInfo.ReadOnly = true;
            // 
            // ShowChildSurveysV2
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
            this.Name = "ShowChildSurveysV2";
            this.ShowInTaskbar = false;
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            this.pBaseForm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSuyrveys)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region [ Support Classes ]

        /// <summary>
        /// My derived item.
        /// </summary>
        private class ChildSurveyItem
        {
            /// <summary>
            /// Wrapped result; its public properties are what the grid columns bind to by name, so
            /// renaming one leaves its column empty.
            /// </summary>
            private ChildSurveResult mItem;

            public ChildSurveyItem(ChildSurveResult inResult)
            {
                this.mItem = inResult;
            }

            public string SurveyName
            {
                // Unfinished surveys get a leading asterisk: an incomplete survey named Visit
                // shows as "*Visit", and a completed one shows as "Visit".
                get { return (this.mItem.Completed ? string.Empty : "*") + this.mItem.SurveyName; }
            }

            public string Time
            {
                // Shows a 24-hour time with no date, for example 14:05:09.
                get { return this.mItem.TimeStamp.ToString("HH:mm:ss"); }
            }

            public string SubjectData
            {
                // A null subject text shows as an empty cell rather than failing the binding.
                get { return this.mItem.SubjectData == null ? string.Empty : this.mItem.SubjectData; }
            }

            /// <summary>
            /// Not bound to any column; DoAction reads it to recover the original result behind the
            /// selected row.
            /// </summary>
            public ChildSurveResult Item
            {
                get { return this.mItem; }
            }

            public string SurveyDeviceIndex
            {
                get { return this.mItem.SurveyDeviceIndex; }
            }
        }

        /// <summary>
        /// The list item sorter.
        /// </summary>
        private class ChildSurveyItemSorter : IComparer
        {
            private int ColumnToSort;
            private SortOrder OrderOfSort;
            private CaseInsensitiveComparer ObjectCompare;

            public ChildSurveyItemSorter()
            {
                ColumnToSort = 0;
                OrderOfSort = SortOrder.None;
                ObjectCompare = new CaseInsensitiveComparer();
            }

            public int Compare(object x, object y)
            {
                int compareResult;
                ListViewItem listviewX, listviewY;

                listviewX = (ListViewItem)x;
                listviewY = (ListViewItem)y;

                compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

                if (OrderOfSort == SortOrder.Ascending)
                {
                    // Do nothing.
                }
                else if (OrderOfSort == SortOrder.Descending)
                {
                    compareResult = (-compareResult);
                }
                else
                {
                    // Out of range.
                    compareResult = (0);
                }

                return compareResult;
            }

            public int SortColumn
            {
                set { ColumnToSort = value; }
                get { return ColumnToSort; }
            }

            public SortOrder Order
            {
                set { OrderOfSort = value; }
                get { return OrderOfSort; }
            }
        }
        #endregion
    }
}
