/*
 * Shows the current user's survey tasks in a filterable grid and opens a reusable task dialog for
 * the selected row. RefreshList fills the survey and status combos with mLoading set, then
 * LoadTasks pulls tasks for the chosen survey, filters them, sorts TaskUIWrapper objects and binds
 * them through GetTasksTable into filterableDataGridView1. mDicTasks maps each bound TaskID back
 * to its wrapper, and mLocationPropsKnown records extra location columns; ShowTask and
 * btnFind_Click read both. Changing the status or survey combo reloads from TaskMgr, while the
 * hide-future checkbox only rebuilds the table from the cached list. The task dialog's Next and
 * Prev requests move the grid selection, and ShowTask keeps reopening the dialog on the selected
 * row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using SurveyToGo.Resources;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.Forms;
using System.Collections.Generic;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Storing;
using SurveyToGo.Storing.FileSystem;
using System.Data;

namespace SurveyToGo.Pocket.ControlsV2
{
    public class TaskListShower : UserControl
    {
        /// <summary>
        /// Each member's name doubles as a DataTable column name, so renaming one renames the
        /// column. TaskID's ordinal, 8, is also used as a column index in DataRowView lookups and
        /// only works because TaskID is the ninth column GetTasksTable adds. LocationStoreID's
        /// ordinal, 10, does not match its position (added last), so that column may only be looked
        /// up by name.
        /// </summary>
        public enum eTasksColumn
        {
            StatusIcon,
            LocationName,
            TaskName,
            DueDate,
            SurveyName,
            Comments,
            Status,
            StartDate,
            TaskID,
            LocationID,
            LocationStoreID,
            AdditionalInfo,
            TaskAdditionalInfo,
        }

        #region    members

        /// <summary>
        /// Status combo index chosen by the user, copied in ddlStatus_SelectedIndexChanged and
        /// written back into the combo by RefreshList; 0 turns the status filter off in LoadTasks.
        /// </summary>
        private int mSelectedStatus;
        /// <summary>
        /// True while RefreshList sets the combos and checkbox, so their change handlers skip
        /// reloading and LoadTasks runs once at the end instead of once per control.
        /// </summary>
        private bool mLoading = false;
        /// <summary>
        /// Sorted wrappers from the last LoadTasks, before the hide-future filter is applied;
        /// chkHideFutureTasks_CheckedChanged rebuilds the grid from it. Null until the first load.
        /// </summary>
        private List<TaskUIWrapper> lst;
        private ImageList mImageList;
        /// <summary>
        /// Filled as an out value by AddLocationPropColumns in GetTasksTable and passed on to the
        /// task dialog and to the location query in btnFind_Click, so it describes the table
        /// currently bound.
        /// </summary>
        private Dictionary<ePropKnownType, int> mLocationPropsKnown;

        /// <summary>
        /// One dialog instance is created here and reused for every task shown; its Next and Prev
        /// events are hooked once in the constructor.
        /// </summary>
        private SurveyToGo.Pocket.FormsV2.MainTaskForm mTaskDlg = new SurveyToGo.Pocket.FormsV2.MainTaskForm();
        /// <summary>
        /// Maps TaskID to wrapper for the tasks added in the last LoadTasks; a duplicate TaskID
        /// keeps the first wrapper only, although lst keeps both.
        /// </summary>
        private Dictionary<int, TaskUIWrapper> mDicTasks = new Dictionary<int, TaskUIWrapper>();
        #endregion

        #region    designer members

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblSurvey;
        private System.Windows.Forms.ComboBox ddlSurveys;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ComboBox ddlStatus;
        private SurveyToGo.Controls.Pocket.TwoLineListControl tllcTasks;
        private System.Windows.Forms.ImageList imgListView;
        private System.Windows.Forms.Label labelExHelp;
        private TaskFilterGridView filterableDataGridView1;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnExport;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnCancelFilter;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnFind;
        private System.Windows.Forms.Label lblBuddyGroup;
        private System.Windows.Forms.CheckBox chkHideFutureTasks;
        #endregion

        public delegate void HasResultChangeDelegate(bool HasResults);
        /// <summary>
        /// Raised at the end of each LoadTasks with whether any task of the selected survey has
        /// moved past New; not raised when only the hide-future checkbox rebuilds the grid.
        /// </summary>
        public event HasResultChangeDelegate HasResultChange;

        public TaskListShower()
        {
            // The grid is the visible list and the two-line list control stays hidden;
            // CancelFilters and Export only act while the grid is visible.
            InitializeComponent();
            this.filterableDataGridView1.Visible = true;
            this.tllcTasks.Visible = false; 

            this.SetGridViewStyle();

            this.filterableDataGridView1.View.CellDoubleClick += new DataGridViewCellEventHandler(View_CellDoubleClick);
            //Status icons
            imgListView.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_InProgress16x16.png")));
            imgListView.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_16x16.PNG")));
            imgListView.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_Canceled16x16.png")));
            imgListView.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_Completed16x16.png")));
            imgListView.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_Returned.png")));
            // mImageList is the list handed to every TaskUIWrapper; its order new, canceled,
            // in-progress, completed, returned must match the indexes 0 to 4 used in
            // TaskUIWrapper.StatusIcon.
            mImageList = new ImageList();
            Bitmap bitmap = null;
            bitmap = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_16x16.PNG"));
            // MakeTransparent with no argument takes the bitmap's lower-left pixel colour as the
            // transparent colour.
            bitmap.MakeTransparent();
            mImageList.Images.Add(bitmap);
            bitmap = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_Canceled16x16.png"));
            bitmap.MakeTransparent();
            mImageList.Images.Add(bitmap);
            bitmap = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_InProgress16x16.png"));
            bitmap.MakeTransparent();
            mImageList.Images.Add(bitmap);
            bitmap = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_Completed16x16.png"));
            bitmap.MakeTransparent();
            mImageList.Images.Add(bitmap);
            bitmap = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.Task_Returned.png"));
            bitmap.MakeTransparent();
            mImageList.Images.Add(bitmap);
            tllcTasks.ImageList = imgListView; 
            // These handlers move the grid selection while the dialog is in use; ShowTask's loop
            // then reads the new selection.
            mTaskDlg.NextTaskRequest += new EventHandler(dlg_NextTaskRequest);
            mTaskDlg.PrevTaskRequest += new EventHandler(dlg_PrevTaskRequest);
        }

        /// <summary>
        /// Opens the task under the selection on double-click; clicks on a header have a row or
        /// column index of -1 and are ignored. Errors are logged rather than allowed to reach the
        /// grid.
        /// </summary>
        private void View_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
                {
                    ShowTask();
                }
            }
            catch (Exception exc)
            {
                Logger.AddExceptionTraceHard("View_CellDoubleClick", exc);
            }
        }

        /// <summary>
        /// Applies the grid's look in code: read-only, single full-row selection, no row headers,
        /// fixed header height and alternating row colour. Single selection matters because every
        /// handler reads only SelectedRows[0].
        /// </summary>
        private void SetGridViewStyle()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.filterableDataGridView1.View.AllowUserToAddRows = false;
            this.filterableDataGridView1.View.AllowUserToDeleteRows = false;
            this.filterableDataGridView1.View.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(255)), ((System.Byte)(253)));
            this.filterableDataGridView1.View.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.filterableDataGridView1.View.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            this.filterableDataGridView1.View.BackgroundColor = System.Drawing.SystemColors.Window;
            this.filterableDataGridView1.View.BorderStyle = BorderStyle.Fixed3D;
            this.filterableDataGridView1.View.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.filterableDataGridView1.View.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;

            // Headers and data rows both use 12-point bold Tahoma, through style 4 for headers and
            // style 3 for rows.
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;


            this.filterableDataGridView1.View.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.filterableDataGridView1.View.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.filterableDataGridView1.View.EnableHeadersVisualStyles = false;
            this.filterableDataGridView1.View.GridColor = System.Drawing.Color.FromArgb(((System.Byte)(195)), ((System.Byte)(195)), ((System.Byte)(195)));
            this.filterableDataGridView1.View.MultiSelect = false;
            this.filterableDataGridView1.View.Name = "filterableDataGridView1.View";
            this.filterableDataGridView1.View.ReadOnly = true;
            this.filterableDataGridView1.View.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;

            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = DataGridViewTriState.True;
            this.filterableDataGridView1.View.RowHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.filterableDataGridView1.View.RowHeadersVisible = false;
            this.filterableDataGridView1.View.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.filterableDataGridView1.View.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.filterableDataGridView1.View.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.filterableDataGridView1.View.ColumnHeadersHeight = 40;


        }

        #region Form events
        //*****************************************************************************
        private void dlg_PrevTaskRequest(object sender, EventArgs e)
        {
            // Assumes a row is selected, which holds while ShowTask's dialog is open because the
            // loop only runs with a selection; with none, SelectedRows[0] throws. At row 0 nothing
            // changes.
            int currentrow = filterableDataGridView1.View.SelectedRows[0].Index;

            if (currentrow > 0)
            {
                // The current row is deselected first so that only one row stays selected for the
                // next pass of ShowTask.
                filterableDataGridView1.View.Rows[currentrow].Selected = false;
                filterableDataGridView1.View.Rows[currentrow - 1].Selected = true;
            }
        }

        //*****************************************************************************
        private void dlg_NextTaskRequest(object sender, EventArgs e)
        {
            int currentrow = filterableDataGridView1.View.SelectedRows[0].Index;

            // Stops at the last row: with 5 rows and row 4 selected, 4 < 4 is false and the
            // selection stays put.
            if (currentrow < filterableDataGridView1.View.RowCount - 1)
            {
                filterableDataGridView1.View.Rows[currentrow].Selected = false;
                filterableDataGridView1.View.Rows[currentrow + 1].Selected = true;
            }

        }
        #endregion

        /// <summary>
        /// Rebuilds combos and grid from the profile and the stores. mLoading is held true around
        /// the combo and checkbox writes so that their change handlers do not each trigger a load.
        /// </summary>
        public void RefreshList()
        {
            mLoading = true;
            this.ddlStatus.SelectedIndex = mSelectedStatus;
            // The hide-future setting is read from the profile on each refresh; toggling the
            // checkbox is not written back in this class.
            this.chkHideFutureTasks.Checked = ProfileDataMgr.Manager.Profile.GetBool(ePCProfileProps.Tasks_HideFutureTasks, false);
            LoadSurveys();
            LoadTasks();
            mLoading = false;
            lblBuddyGroup.Visible = LoginMgr.IsLoggedInAsCachedUser; //Do not hide if another buddy is going to be logged in after the cached one.
        }

        public bool ShowAllStatuses
        {
            // Index 0 of the status combo means no status filter.
            get { return (mSelectedStatus == 0); }
        }
        //*****************************************************************************
        public eTaskStatus GetSelectedStatus()
        {
            // Indexes 1 to 6 map to a status; index 0 (all) or -1 (no selection) falls back to
            // New, which LoadTasks ignores because it checks mSelectedStatus == 0 first.
            eTaskStatus eStatus = eTaskStatus.New;

            switch (this.ddlStatus.SelectedIndex)
            {
                case 1:
                    eStatus = eTaskStatus.New;
                    break;
                case 2:
                    eStatus = eTaskStatus.Completed;
                    break;
                case 3:
                    eStatus = eTaskStatus.InProgress;
                    break;
                case 4:
                    eStatus = eTaskStatus.Canceled;
                    break;
                case 5:
                    eStatus = eTaskStatus.ReturnToSurveyor;
                    break;
                case 6:
                    eStatus = eTaskStatus.CanceledBySubject;
                    break;
            }

            return eStatus;
        }

        //*****************************************************************************
        public decimal GetSelectedInstace()
        {
            // Stays -1 when the selected item is not a SurveyComboItem, as with the "all" text
            // entry LoadSurveys puts at index 0; that -1 is passed to TaskMgr.GetTasks as it is.
            decimal instanceID = -1;

            SurveyComboItem sci = this.ddlSurveys.SelectedItem as SurveyComboItem;
            if (sci != null)
            {
                instanceID = UILogic.GetInstanceIdBySurveyId(sci.Survey.ID);
            }

            return instanceID;
        }

        //*****************************************************************************
        enum eTaskListShowerTexts
        {
            /// <summary>
            /// Passed to ResMgr.GetString to get the text of the "all surveys" entry.
            /// </summary>
            TaskListShower_All
        }

        //*****************************************************************************
        private void LoadSurveys()
        {
            // BeginUpdate/EndUpdate hold back repainting while the list is rebuilt; the finally
            // makes sure EndUpdate runs even if loading throws.
            ddlSurveys.BeginUpdate();
            try
            {
                ddlSurveys.Items.Clear();
                List<SurveyComboItem> lst = new List<SurveyComboItem>(UILogic.Instance.StoreSurveys.Length);

                foreach (ISurveyStoreSurvey ss in UILogic.Instance.StoreSurveys)
                {
                    // Every store survey is cast to the file-system type; a survey of any other
                    // type would throw InvalidCastException here.
                    FSStoreSurvey surveyFS = (FSStoreSurvey)ss;
                    //Show only assigned surveys
                    if (AssigningMgr.Manager.IsSurveyAssigned(surveyFS.ID))
                    {
                        lst.Add(new SurveyComboItem(surveyFS));
                    }
                }


                if (lst.Count > 0)
                {
                    // Sorting uses SurveyComboItem's own comparison; the "all" entry is inserted
                    // afterwards so it stays first whatever the sort order.
                    lst.Sort();
                    foreach (SurveyComboItem sci in lst)
                        ddlSurveys.Items.Add(sci);
                }

                ddlSurveys.Items.Insert(0, ResMgr.GetString(eTaskListShowerTexts.TaskListShower_All));
                // Selecting index 0 fires ddlSurveys_SelectedIndexChanged, which does nothing here
                // because RefreshList has mLoading set.
                ddlSurveys.SelectedIndex = 0;
            }
            finally
            {
                ddlSurveys.EndUpdate();
            }
        }

        //*****************************************************************************
        //*****************************************************************************
        private DataTable GetTasksTable(List<TaskUIWrapper> inTasksList)
        {
            // Builds a fresh table each call, so the grid's columns are regenerated and
            // SetColumnsStyles must run after every SetData.
            DataTable dt = new DataTable();

            dt.Columns.Add(eTasksColumn.StatusIcon.ToString(), typeof(System.Drawing.Image)).Caption = string.Empty;
            // Header captions come from resources keyed by "taskColHeader" plus the column name,
            // for example "taskColHeaderDueDate".
            dt.Columns.Add(eTasksColumn.LocationName.ToString(), typeof(string)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.LocationName.ToString());
            dt.Columns.Add(eTasksColumn.TaskName.ToString(), typeof(string)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.TaskName.ToString());
            dt.Columns.Add(eTasksColumn.DueDate.ToString(), typeof(DateTime)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.DueDate.ToString());
            dt.Columns.Add(eTasksColumn.SurveyName.ToString(), typeof(string)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.SurveyName.ToString());
            dt.Columns.Add(eTasksColumn.Comments.ToString(), typeof(string)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.Comments.ToString());
            dt.Columns.Add(eTasksColumn.Status.ToString(), typeof(string)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.Status.ToString());
            dt.Columns.Add(eTasksColumn.StartDate.ToString(), typeof(System.DateTime)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.StartDate.ToString());
            dt.Columns.Add(eTasksColumn.TaskID.ToString(), typeof(int)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.TaskID.ToString());
            dt.Columns.Add(eTasksColumn.LocationID.ToString(), typeof(int)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.LocationID.ToString());
            dt.Columns.Add(eTasksColumn.AdditionalInfo.ToString(), typeof(string)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.AdditionalInfo.ToString());
            dt.Columns.Add(eTasksColumn.TaskAdditionalInfo.ToString(), typeof(string)).Caption = ResMgr.GetString("taskColHeader" + eTasksColumn.TaskAdditionalInfo.ToString());

            //Not visible
            dt.Columns.Add(eTasksColumn.LocationStoreID.ToString(), typeof(int)).Caption = "none";

            foreach (TaskUIWrapper w in inTasksList)
            {
                // The hide-future filter is applied here, not in LoadTasks, so the checkbox can
                // re-filter the cached list without reloading tasks.
                if (this.ShouldAddTask(w))
                {
                    DataRow dr = dt.NewRow();
                    dr[eTasksColumn.StatusIcon.ToString()] = w.StatusIcon;
                    dr[eTasksColumn.LocationName.ToString()] = w.LocationName;
                    dr[eTasksColumn.TaskName.ToString()] = w.TaskName;
                    dr[eTasksColumn.DueDate.ToString()] = w.DueDate;
                    dr[eTasksColumn.SurveyName.ToString()] = w.SurveyName;
                    dr[eTasksColumn.Comments.ToString()] = w.Comment;
                    dr[eTasksColumn.Status.ToString()] = w.Status;
                    dr[eTasksColumn.StartDate.ToString()] = w.StartDate;
                    dr[eTasksColumn.TaskID.ToString()] = w.TaskID;
                    dr[eTasksColumn.LocationID.ToString()] = w.LocationID;
                    dr[eTasksColumn.LocationStoreID.ToString()] = w.LocationStoreID;
                    dr[eTasksColumn.AdditionalInfo.ToString()] = w.SubjectData;
                    dr[eTasksColumn.TaskAdditionalInfo.ToString()] = w.TaskData;

                    dt.Rows.Add(dr);
                }
            }


            // Appends one column per location property, keyed on the store and location ID columns
            // already filled, and returns in mLocationPropsKnown which known property types were
            // added.
            LocationPropsMgr.Manager.AddLocationPropColumns(dt, eTasksColumn.LocationStoreID.ToString(), eTasksColumn.LocationID.ToString(), out mLocationPropsKnown);

            return dt;
        }

        //*****************************************************************************
        private bool ShouldAddTask(TaskUIWrapper inTask)
        {
            // Only the hide-future checkbox can drop a task here; with it cleared every task
            // passes.
            bool shouldAddTask = true;

            if (this.chkHideFutureTasks.Checked)
            {
                // Compares dates without times: at 10:00 on a given day, a task starting 18:00 the
                // same day is kept, while one starting 00:30 the next day is hidden.
                DateTime taskStart = inTask.StartDate.Date;
                if (taskStart.CompareTo(DateTime.Now.Date) > 0)
                {
                    shouldAddTask = false;
                }
            }

            return shouldAddTask;
        }

        //*****************************************************************************
        private void SelectRowByTaskID(int inTaskID)
        {
            // Clears the selection first, so -1 or an ID not in the grid leaves no row selected.
            // Every row with a matching TaskID is selected. Any exception is swallowed.
            try
            {
                filterableDataGridView1.View.ClearSelection();
                if (inTaskID != -1)
                {
                    foreach (DataGridViewRow row in filterableDataGridView1.View.Rows)
                    {
                        DataRowView drv = row.DataBoundItem as DataRowView;
                        if (drv != null)
                        {
                            // Reads the TaskID by column index 8, which is TaskID's enum ordinal
                            // and its position in GetTasksTable.
                            int current = (int)drv[(int)eTasksColumn.TaskID];
                            if (inTaskID == current)
                            {
                                row.Selected = true;
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the TaskID of the first selected row, or -1 when nothing is selected or the
        /// lookup throws.
        /// </summary>
        private int GetSelectedTaskID()
        {
            int taskID = -1;
            try
            {
                if (filterableDataGridView1.View.SelectedRows != null && filterableDataGridView1.View.SelectedRows.Count > 0)
                {
                    DataRowView drv = filterableDataGridView1.View.SelectedRows[0].DataBoundItem as DataRowView;
                    if (drv != null)
                    {
                        taskID = (int)drv[(int)eTasksColumn.TaskID];
                    }
                }
            }
            catch { }
            return taskID;
        }

        //*****************************************************************************
        private void LoadTasks()
        {
            // Set if any task returned for the survey has a status other than New, whatever the
            // status filter, so HasResultChange reports the whole survey and not just the visible
            // rows.
            bool hasResults = false;
            decimal instanceID = GetSelectedInstace();
            Tasks tasks = TaskMgr.Manager.GetTasks(instanceID);
            eTaskStatus eStatus = GetSelectedStatus();

            btnExport.Visible = !ProfileDataMgr.Manager.Profile.GetBool(ePCProfileProps.Tasks_DoNotShowExportButton, false);

            // The selected TaskID is captured before ClearAll so the same task can be reselected
            // after the rebuild, even if it moved in the new sort order.
            int selectedTaskID = GetSelectedTaskID();

            filterableDataGridView1.ClearAll();
            // lst and mDicTasks are replaced rather than cleared, so they always describe only
            // this load.
            lst = new List<TaskUIWrapper>();
            mDicTasks = new Dictionary<int, TaskUIWrapper>();
            // Subject data is fetched once for all tasks and looked up by TaskID; a task with no
            // entry gets an empty string.
            Dictionary<int, string> dicSubjectData = TaskMgr.Manager.GetTasksSubjectData(tasks);

            foreach (Task vTask in tasks)
            {
                // Marks a result as soon as a task has any of the five non-New statuses checked
                // here.
                if ((vTask.Status == eTaskStatus.InProgress) || (vTask.Status == eTaskStatus.Completed) || (vTask.Status == eTaskStatus.Canceled) || (vTask.Status == eTaskStatus.ReturnToSurveyor) || (vTask.Status == eTaskStatus.CanceledBySubject))
                {
                    hasResults = true;
                }

                // With the status filter at index 0 every task passes; otherwise only tasks equal
                // to the status from GetSelectedStatus.
                if ((this.mSelectedStatus == 0) || (vTask.Status == eStatus))
                {
                    Guid currentSurveyID = UILogic.Instance.GetSurveyIDByInstanceID(vTask.InstanceID);
                    //could be that there is a task for a removed survey
                    if (currentSurveyID != Guid.Empty)
                    {
                        //could be that the survey for this task is ended already and we removed it from the phone, and the task is here still
                        if (vTask.SurveyID == currentSurveyID)
                        {
                            string name = UILogic.Instance.GetSurveyName(currentSurveyID);
                            //name could be empty, if the survey is removed
                            if (!string.IsNullOrEmpty(name))
                            {
                                string taskData;
                                TaskUIWrapper wr = new TaskUIWrapper(vTask, mImageList, name, currentSurveyID, dicSubjectData.TryGetValue(vTask.TaskID, out taskData) ? taskData : string.Empty);
                                lst.Add(wr);
                                // The wrapper is always added to lst but only the first one per
                                // TaskID goes into the dictionary, which ShowTask and
                                // btnFind_Click use to find a row's task.
                                if (!this.mDicTasks.ContainsKey(wr.TaskID))
                                {
                                    this.mDicTasks.Add(wr.TaskID, wr);
                                }
                            }
                        }
                    }
                }
            }


            // Sorts by TaskUIWrapper.CompareTo: status rank, then due date, day order and location
            // text.
            lst.Sort();
            DataTable dt = GetTasksTable(lst);

            filterableDataGridView1.SetData(dt);

            // Must follow SetData, because the columns it styles by name only exist once the new
            // table is bound.
            SetColumnsStyles();
            SelectRowByTaskID(selectedTaskID);

            if (this.HasResultChange != null)
            {
                this.HasResultChange(hasResults);
            }

            // Cursor.Current is set back to the default arrow at the end of every load.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Sets widths and visibility by column name; the Comments and LocationStoreID columns stay
        /// in the table but are hidden. A missing column name would make the indexer return null
        /// and throw.
        /// </summary>
        void SetColumnsStyles()
        {
            this.filterableDataGridView1.View.Columns[eTasksColumn.StatusIcon.ToString()].MinimumWidth = 10;
            this.filterableDataGridView1.View.Columns[eTasksColumn.StatusIcon.ToString()].Width = 20;
            this.filterableDataGridView1.View.Columns[eTasksColumn.LocationName.ToString()].Width = 360;
            this.filterableDataGridView1.View.Columns[eTasksColumn.TaskName.ToString()].Width = 225;
            this.filterableDataGridView1.View.Columns[eTasksColumn.DueDate.ToString()].Width = 150;
            this.filterableDataGridView1.View.Columns[eTasksColumn.SurveyName.ToString()].Width = 300;
            this.filterableDataGridView1.View.Columns[eTasksColumn.Comments.ToString()].Width = 300;
            this.filterableDataGridView1.View.Columns[eTasksColumn.Comments.ToString()].Visible = false;
            this.filterableDataGridView1.View.Columns[eTasksColumn.Status.ToString()].Width = 105;
            this.filterableDataGridView1.View.Columns[eTasksColumn.StartDate.ToString()].Width = 150;
            this.filterableDataGridView1.View.Columns[eTasksColumn.TaskID.ToString()].Width = 150;
            this.filterableDataGridView1.View.Columns[eTasksColumn.TaskID.ToString()].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.filterableDataGridView1.View.Columns[eTasksColumn.LocationID.ToString()].Width = 150;
            this.filterableDataGridView1.View.Columns[eTasksColumn.LocationID.ToString()].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.filterableDataGridView1.View.Columns[eTasksColumn.LocationStoreID.ToString()].Visible = false;
            this.filterableDataGridView1.View.Columns[eTasksColumn.AdditionalInfo.ToString()].Width = 150;
            this.filterableDataGridView1.View.Columns[eTasksColumn.TaskAdditionalInfo.ToString()].Width = 200;
        }

        //*****************************************************************************
        private void FixTaskFormArrows()
        {
            // Enables both arrows and then disables Prev on the first row and Next on the last.
            // Example: 3 rows with row 2 selected gives 2 >= 2, so Next is off; a single row
            // disables both.
            if (this.mTaskDlg != null)
            {
                if (filterableDataGridView1.View.SelectedRows != null && filterableDataGridView1.View.SelectedRows.Count > 0)
                {
                    this.mTaskDlg.PrevButtonEnabled = true;
                    this.mTaskDlg.NextButtonEnabled = true;

                    if (filterableDataGridView1.View.SelectedRows != null && filterableDataGridView1.View.SelectedRows.Count == 1)
                    {
                        if (filterableDataGridView1.View.SelectedRows[0].Index == 0)
                        {
                            this.mTaskDlg.PrevButtonEnabled = false;
                        }

                    }


                    if (filterableDataGridView1.View.SelectedRows != null && filterableDataGridView1.View.SelectedRows.Count == 1)
                    {
                        if (filterableDataGridView1.View.SelectedRows[0].Index >= (filterableDataGridView1.View.RowCount - 1))
                        {
                            this.mTaskDlg.NextButtonEnabled = false;
                        }
                    }
                }
            }
        }

        //*****************************************************************************
        public void ShowTask()
        {
            // Resets the idle timer before checking whether the survey can be shown; when
            // PrepareToShowSurvey fails, only the sync wait message is shown.
            DlgUtil.ResetIdleTime();

            if (!UILogic.Instance.PrepareToShowSurvey())
            {
                UILogic.Instance.ShowSyncWaitMsg();
            }
            else
            {
                DialogResult dlgres = DialogResult.Ignore;

                if (GenInfo.AutoSync)
                {
                    // While the dialog loop runs the form idle timer is set to AutoSyncInterval
                    // multiplied by 1000; it is set back to -1 after the loop.
                    DlgUtil.SetFormIdleTimer(GenInfo.AutoSyncInterval * 1000);
                }

                bool needToRefreshTasks = false;
                // Reopens the dialog while a row is selected and the dialog returns Ignore. Each
                // pass reads the first selected row again, so a selection moved by the Next/Prev
                // handlers is used on the next pass; any other result or an empty selection ends
                // the loop.
                while (filterableDataGridView1.View.SelectedRows != null && filterableDataGridView1.View.SelectedRows.Count > 0 && (dlgres == DialogResult.Ignore))
                {
                    DlgUtil.ResetIdleTime();

                    if (filterableDataGridView1.View.SelectedRows != null && filterableDataGridView1.View.SelectedRows.Count > 0)
                    {
                        DataRowView drv = filterableDataGridView1.View.SelectedRows[0].DataBoundItem as DataRowView;
                        if (drv != null)
                        {
                            //(int)dr[8] is taskID
                            int taskID = (int)drv[(int)eTasksColumn.TaskID];
                            TaskUIWrapper wrapper = null;
                            // When the row's TaskID is not in mDicTasks the dialog is not
                            // re-initialised and shows whatever task it held before.
                            if (this.mDicTasks.TryGetValue(taskID, out wrapper))
                            {
                                this.mTaskDlg.InitTask(wrapper.Task, wrapper.SurveyName, wrapper.SurveyID, drv.Row, this.mLocationPropsKnown);
                            }
                        }
                    }
                    FixTaskFormArrows();

                    // The dialog is shown modally over the parent form, which is cast to ISTGForm;
                    // a parent of any other type would throw here.
                    dlgres = DlgUtil.DoModal((ISTGForm)this.ParentForm, mTaskDlg, true, true);

                    // Any change made in the dialog marks the list for one reload after the loop
                    // instead of reloading on every pass.
                    if (this.mTaskDlg.TaskHasChanges)
                    {
                        UILogic.Instance.ToggleSyncTimer();
                        needToRefreshTasks = true;
                    }
                }

                if (needToRefreshTasks)
                {
                    LoadTasks();
                }

                if (GenInfo.AutoSync)
                {
                    DlgUtil.SetFormIdleTimer(-1);
                }
            }

            // Runs on both branches, including when the survey could not be prepared.
            UILogic.Instance.PreventSynchronizing(false);
        }

        #region ***** Private wrapper class for TaskUIWrapper *****
        /// <summary>
        /// Read-only view of one Task for the grid, carrying the survey name and ID resolved in
        /// LoadTasks, the shared icon list and the subject data text. Most properties pass straight
        /// through to the Task; CompareTo defines the list order.
        /// </summary>
        private class TaskUIWrapper : System.IComparable
        {
            private Task mTask;
            private string mSurveyName;
            private Guid mSurveyID;
            private ImageList mList;
            private string mSubjectData;

            //*****************************************************************************
            public TaskUIWrapper(Task inTask, ImageList inList, string inSurveyName, Guid inSurveyID, string inSubjectData)
            {
                mTask = inTask;
                mList = inList;
                this.mSurveyID = inSurveyID;
                mSurveyName = inSurveyName;
                this.mSubjectData = inSubjectData;
            }

            //*****************************************************************************
            public Task Task
            {
                get
                {
                    return mTask;
                }
            }
            //*****************************************************************************
            public DateTime DueDate
            {
                get
                {
                    return mTask.DueDate;
                }
            }
            //*****************************************************************************
            public DateTime StartDate
            {
                get
                {
                    return mTask.StartDate;
                }
            }

            //*****************************************************************************
            public string TaskName
            {
                get
                {
                    return mTask.Name;
                }
            }
            //*****************************************************************************
            public string LocationName
            {
                get { return mTask.LocationText; }
            }
            //*****************************************************************************
            public System.Drawing.Image StatusIcon
            {
                get
                {
                    // Picks by position in the list passed to the constructor, which must be
                    // ordered as mImageList is built; a status not listed here returns null and
                    // the cell is left without an icon.
                    Image img = null;
                    switch (mTask.Status)
                    {
                        case eTaskStatus.New:
                            img = mList.Images[0];
                            break;
                        case eTaskStatus.CanceledBySubject:
                        case eTaskStatus.Canceled:
                            img = mList.Images[1];
                            break;
                        case eTaskStatus.InProgress:
                            img = mList.Images[2];
                            break;
                        case eTaskStatus.Completed:
                            img = mList.Images[3];
                            break;
                        case eTaskStatus.ReturnToSurveyor:
                            img = mList.Images[4];
                            break;
                    }
                    return img;
                }
            }

            public string SubjectData
            {
                get { return mSubjectData; }
            }

            public string TaskData
            {
                get { return mTask.TaskData; }
            }

            //*****************************************************************************
            public string SurveyName
            {
                get
                {
                    return mSurveyName;
                }
            }

            public Guid SurveyID
            {
                get { return mSurveyID; }
            }

            //*****************************************************************************
            public string Status
            {
                get
                {
                    // The status text comes from Task with a flag saying whether the resources are
                    // Hebrew.
                    return Task.GetTaskStatusText(ResMgr.IsResourceHebrew, mTask.Status);
                }
            }
            //*****************************************************************************
            public string Comment
            {
                get
                {
                    return mTask.GetTaskCommentsText();
                }
            }
            //*****************************************************************************
            public int TaskID
            {
                get
                {
                    return mTask.TaskID;
                }
            }

            //*****************************************************************************
            public int LocationID
            {
                get
                {
                    return mTask.LocationID;
                }
            }
            //*****************************************************************************
            public int LocationStoreID
            {
                get
                {
                    return mTask.LocationStoreID;
                }
            }
            //*****************************************************************************
            readonly static private int[] kStatusOrder = { 99, 1, 2, 3, 4, 99, 0, 7, 2 }; // a detached task sorts with the accepted ones
            /// <summary>
            /// Ranks by status first: the status value is cast to int and used as an index into
            /// kStatusOrder, so a status whose value is 9 or more would throw. A lower rank sorts
            /// earlier; equal ranks fall through to due date, then DayOrder, then location text.
            /// obj must be a TaskUIWrapper, since wr is used without a null check.
            /// </summary>
            public int CompareTo(object obj)
            {
                TaskUIWrapper wr = obj as TaskUIWrapper;

                int iRet = 0;
                //STATUS
                iRet = TaskUIWrapper.kStatusOrder[(int)this.Task.Status].CompareTo(TaskUIWrapper.kStatusOrder[(int)wr.Task.Status]);

                if (iRet == 0)
                {
                    //DATE
                    iRet = this.Task.DueDate.CompareTo(wr.Task.DueDate);

                    if (iRet == 0)
                    {
                        iRet = this.Task.DayOrder.CompareTo(wr.Task.DayOrder);

                        if (iRet == 0)
                        {
                            //LOCATION
                            iRet = this.Task.LocationText.CompareTo(wr.Task.LocationText);
                        }
                    }

                }

                return iRet;
            }
        }
        #endregion
        //*****************************************************************************
        private void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Copies the new index into mSelectedStatus before reloading, so LoadTasks' filter and
            // later RefreshList calls use it.
            if (!mLoading)
            {
                this.mSelectedStatus = ddlStatus.SelectedIndex;
                LoadTasks();
            }
        }

        //*****************************************************************************
        private void ddlSurveys_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads tasks for the newly chosen survey; the status filter stays as it was.
            if (!mLoading)
            {
                LoadTasks();
            }
        }

        private void tllcTasks_DoubleClick(object sender, EventArgs e)
        {
            // Opens the selected grid row, not the two-line list's item, because ShowTask reads
            // only the grid.
            ShowTask();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            Export();
        }

        public void CancelFilters()
        {
            // Clears the grid's own column filters; the survey, status and hide-future filters are
            // not affected.
            if(this.filterableDataGridView1.Visible)
            {
                filterableDataGridView1.ClearFilter();
            }
        }

        public void Export()
        {
            if(this.filterableDataGridView1.Visible)
            {
                // Exports the rows that pass the grid's current filter.
                filterableDataGridView1.DoExportFiltered();
            }
        }

        private void btnCancelFilter_Click(object sender, EventArgs e)
        {
            CancelFilters();
        }

        /// <summary>
        /// Builds a location query from the selected row's task, its row data and the known
        /// location properties, and opens it in an external browser when the result is not empty.
        /// Any failure is logged.
        /// </summary>
        private void btnFind_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.filterableDataGridView1.View.SelectedRows != null && this.filterableDataGridView1.View.SelectedRows.Count > 0)
                {
                    DataRowView drv = this.filterableDataGridView1.View.SelectedRows[0].DataBoundItem as DataRowView;
                    if (drv != null)
                    {
                        int taskID = (int)drv[(int)eTasksColumn.TaskID];
                        TaskUIWrapper wrapper = null;
                        if (this.mDicTasks.TryGetValue(taskID, out wrapper))
                        {
                            string link = UILogic.Instance.GetTaskLocationQuery(this.mLocationPropsKnown, wrapper.Task, drv.Row);
                            if (!string.IsNullOrEmpty(link))
                            {
                                UILogic.Instance.OpenExternalBrowser(link);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.AddExceptionTraceHard("btnFind_Click", exc);
            }
        }

        /// <summary>
        /// Re-filters the cached list rather than reloading it, so task data stays as of the last
        /// LoadTasks and HasResultChange is not raised. Nothing happens before the first load, when
        /// lst is null.
        /// </summary>
        private void chkHideFutureTasks_CheckedChanged(object sender, EventArgs e)
        {
            if (!mLoading)
            {
                try
                {
                    if (this.lst != null)
                    {
                        //if tasks were loaded just filter view
                        int selected = GetSelectedTaskID();
                        DataTable dt = GetTasksTable(this.lst);
                        this.filterableDataGridView1.SetData(dt);
                        SetColumnsStyles();
                        SelectRowByTaskID(selected);
                    }
                }
                catch (Exception exc)
                {
                    Logger.AddExceptionTraceHard("chkHideFutureTasks_CheckedChanged", exc);
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container along with the control; the image lists and task dialog
        /// built in the constructor are not added to components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout and event wiring. The status combo gets six resource entries, so
        /// its indexes run from 0 to 5.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskListShower));
            this.lblSurvey = new System.Windows.Forms.Label();
            this.ddlSurveys = new System.Windows.Forms.ComboBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.ddlStatus = new System.Windows.Forms.ComboBox();
            this.imgListView = new System.Windows.Forms.ImageList(this.components);
            this.labelExHelp = new System.Windows.Forms.Label();
            this.tllcTasks = new SurveyToGo.Controls.Pocket.TwoLineListControl();
            this.btnExport = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnCancelFilter = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnFind = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.lblBuddyGroup = new System.Windows.Forms.Label();
            this.chkHideFutureTasks = new System.Windows.Forms.CheckBox();
            this.filterableDataGridView1 = new TaskFilterGridView();
            this.SuspendLayout();
            // 
            // lblSurvey
            // 
            resources.ApplyResources(this.lblSurvey, "lblSurvey");
            this.lblSurvey.Name = "lblSurvey";
            // 
            // ddlSurveys
            // 
            resources.ApplyResources(this.ddlSurveys, "ddlSurveys");
            this.ddlSurveys.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlSurveys.Name = "ddlSurveys";
            this.ddlSurveys.SelectedIndexChanged += new System.EventHandler(this.ddlSurveys_SelectedIndexChanged);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // ddlStatus
            // 
            this.ddlStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ddlStatus, "ddlStatus");
            this.ddlStatus.Items.AddRange(new object[] {
            resources.GetString("ddlStatus.Items"),
            resources.GetString("ddlStatus.Items1"),
            resources.GetString("ddlStatus.Items2"),
            resources.GetString("ddlStatus.Items3"),
            resources.GetString("ddlStatus.Items4"),
            resources.GetString("ddlStatus.Items5")});
            this.ddlStatus.Name = "ddlStatus";
            this.ddlStatus.SelectedIndexChanged += new System.EventHandler(this.ddlStatus_SelectedIndexChanged);
            // 
            // imgListView
            // 
            this.imgListView.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imgListView, "imgListView");
            this.imgListView.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelExHelp
            // 
            resources.ApplyResources(this.labelExHelp, "labelExHelp");
            this.labelExHelp.Name = "labelExHelp";
            // 
            // tllcTasks
            // 
            resources.ApplyResources(this.tllcTasks, "tllcTasks");
            this.tllcTasks.ImageList = null;
            this.tllcTasks.ItemBGColor = System.Drawing.Color.White;
            this.tllcTasks.ItemContextMenu = null;
            this.tllcTasks.ItemTextColor = System.Drawing.Color.Black;
            this.tllcTasks.Name = "tllcTasks";
            this.tllcTasks.RegularContextMenu = null;
            this.tllcTasks.SelectedIndex = -1;
            this.tllcTasks.SelectedItem = null;
            this.tllcTasks.SelectedItemBGColor = System.Drawing.Color.Blue;
            this.tllcTasks.SelectedItemTextColor = System.Drawing.Color.White;
            this.tllcTasks.DoubleClick += new System.EventHandler(this.tllcTasks_DoubleClick);
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnExport.Checked = false;
            this.btnExport.CornerRadius = 15;
            this.btnExport.ForeColor = System.Drawing.Color.White;
            this.btnExport.Name = "btnExport";
            this.btnExport.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancelFilter
            // 
            resources.ApplyResources(this.btnCancelFilter, "btnCancelFilter");
            this.btnCancelFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnCancelFilter.Checked = false;
            this.btnCancelFilter.CornerRadius = 15;
            this.btnCancelFilter.ForeColor = System.Drawing.Color.White;
            this.btnCancelFilter.Name = "btnCancelFilter";
            this.btnCancelFilter.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnCancelFilter.Click += new System.EventHandler(this.btnCancelFilter_Click);
            // 
            // btnFind
            // 
            resources.ApplyResources(this.btnFind, "btnFind");
            this.btnFind.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnFind.Checked = false;
            this.btnFind.CornerRadius = 15;
            this.btnFind.ForeColor = System.Drawing.Color.White;
            this.btnFind.Name = "btnFind";
            this.btnFind.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // lblBuddyGroup
            // 
            resources.ApplyResources(this.lblBuddyGroup, "lblBuddyGroup");
            this.lblBuddyGroup.Name = "lblBuddyGroup";
            // 
            // chkHideFutureTasks
            // 
            resources.ApplyResources(this.chkHideFutureTasks, "chkHideFutureTasks");
            this.chkHideFutureTasks.Name = "chkHideFutureTasks";
            this.chkHideFutureTasks.UseVisualStyleBackColor = true;
            this.chkHideFutureTasks.CheckedChanged += new System.EventHandler(this.chkHideFutureTasks_CheckedChanged);
            // 
            // filterableDataGridView1
            // 
            this.filterableDataGridView1.AllowUserToAddRows = false;
            this.filterableDataGridView1.AllowUserToDeleteRows = false;
            this.filterableDataGridView1.AllowUserToOrderColumns = false;
            resources.ApplyResources(this.filterableDataGridView1, "filterableDataGridView1");
            this.filterableDataGridView1.Name = "filterableDataGridView1";
            this.filterableDataGridView1.ReadOnly = false;
            this.filterableDataGridView1.UseExtandedCaptionFormat = false;
            // 
            // TaskListShower
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.chkHideFutureTasks);
            this.Controls.Add(this.lblBuddyGroup);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnCancelFilter);
            this.Controls.Add(this.filterableDataGridView1);
            this.Controls.Add(this.labelExHelp);
            this.Controls.Add(this.lblSurvey);
            this.Controls.Add(this.ddlSurveys);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.ddlStatus);
            this.Controls.Add(this.tllcTasks);
            this.Name = "TaskListShower";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
