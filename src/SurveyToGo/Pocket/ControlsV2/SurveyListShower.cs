/*
 * A Windows Forms user control that lists the surveys assigned to the current surveyor in a grid
 * bound to an array of NewSurveyItem, showing version, result counts and attachment counts, and
 * starts a survey when a row is chosen. LoadSurveyList rebuilds that array from
 * UILogic.Instance.StoreSurveys, keeps only assigned surveys, adds placeholder rows from
 * AddBuddyGroupAssignments, sorts, rebinds, restores the previous selection and raises
 * SetStatusSyncBar. DoLoadSurveysList wraps it and raises HasResultChange. Opening a survey takes
 * two steps: DoLoadSurvey checks the selected row and enables timerLoadSurvey, and the tick
 * handler then calls LoadSurvey and PreventSynchronizing(false). Several methods cast the grid's
 * DataSource back to NewSurveyItem[], so the list must be loaded before they run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using SurveyToGo;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Resources;
using SurveyToGo.Storing;
using SurveyToGo.Storing.FileSystem;

using SurveyToGo.ControlLib.TouchTextBox;

namespace SurveyToGo.Pocket.ControlsV2
{
    /// <summary>
    /// The survey list shwower.
    /// </summary>
    public class SurveyListShower : System.Windows.Forms.UserControl
    {
        #region Static declarations

        /// <summary>
        /// Signature of HasResultChange; the flag is true when the surveyor has survey results or
        /// attachments ready to send, as computed by LoadSurveyList or UpdateSurveysList.
        /// </summary>
        public delegate void HasResultChangeDelegate(bool HasResults);

        /// <summary>
        /// Raised with a null sender by DoSetSyncBar at the end of every LoadSurveyList call.
        /// </summary>
        public event EventHandler SetStatusSyncBar;

        public event HasResultChangeDelegate HasResultChange;

        #endregion

        #region Data members

        /// <summary>
        /// Combonents container.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Bound to a NewSurveyItem[]; its columns are addressed by position (0 icon, 1 name, 2
        /// version, 3 results, 4 attachments) in the constructor and in LoadSurveyList, so the
        /// designer column order must stay as it is.
        /// </summary>
        private System.Windows.Forms.DataGridView gridSuyrveys;

        private System.Windows.Forms.Label labelExHelp;

        /// <summary>
        /// Interval is 50 ms; DoLoadSurvey and LoadSurvey enable it so the survey load runs on a
        /// later UI tick, after the wait cursor and loading text have been set.
        /// </summary>
        private System.Windows.Forms.Timer timerLoadSurvey;

        private Label labelAttachmentCount;

        private DataGridViewImageColumn icon;

        private DataGridViewTextBoxColumn colName;

        private DataGridViewTextBoxColumn Version;

        private DataGridViewTextBoxColumn colResults;

        private DataGridViewTextBoxColumn AttachmentsCount;

        #endregion

        public SurveyListShower()
        {
            // Must run first, because the lines below read the grid and columns it creates.
            InitializeComponent();
            gridSuyrveys.ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            // Only the designer columns, bound through their DataPropertyName, are shown; no extra
            // columns are generated from NewSurveyItem properties.
            gridSuyrveys.AutoGenerateColumns = false;
            // Column 0 is the icon column and gets no localized header.
            gridSuyrveys.Columns[1].HeaderText = ResMgr.GetString("colHeadName.Text");
            gridSuyrveys.Columns[2].HeaderText = ResMgr.GetString("colHeadVersion.Text");
            gridSuyrveys.Columns[3].HeaderText = ResMgr.GetString("colHeadResults.Text");
            gridSuyrveys.Columns[4].HeaderText = ResMgr.GetString("colHeadAttachments.Text");
            labelAttachmentCount.Text = string.Empty;
            this.gridSuyrveys.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
        }

        /// <summary>
        /// Refresh the datagrid after a survey is uploaded.
        /// </summary>
        public void ResultUploaded()
        {
            // Only repaints; the data source is not rebuilt, so the values drawn are whatever the
            // existing NewSurveyItem objects hold.
            this.gridSuyrveys.Invalidate();
        }

        /// <summary>
        /// Change the label above the survey list.
        /// </summary>
        /// <param name="inText">Text to put on the label.</param>
        public void SetListHeaderText(string inText)
        {
            labelExHelp.Text = inText;
        }

        /// <summary>
        /// Search thru all the surveys in the DataGridView and match by id, then
        /// trigger a DoLoadSurvey like someone double clicked a grid.
        /// </summary>
        /// <param name="inSurveyID">The Surveys ID</param>
        public void FindAndRunSurvey(Guid inSurveyID)
        {
            // Assumes LoadSurveyList has already bound an array; the array order matches the grid
            // rows.
            NewSurveyItem[] surveyHeaderInfos = (NewSurveyItem[])gridSuyrveys.DataSource;

            foreach (NewSurveyItem item in surveyHeaderInfos)
            {
                if (item.Survey.ID == inSurveyID)
                {
                    gridSuyrveys.ClearSelection();
                    // The array index equals the row index because the grid is bound directly to
                    // this array.
                    gridSuyrveys.Rows[Array.IndexOf(surveyHeaderInfos, item)].Selected = true;
                    // DoLoadSurvey reads SelectedRows, so the selection must be set before the
                    // call; the loop stops at the first matching ID.
                    DoLoadSurvey();
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes counts after a survey session without rebuilding the list. The out flag stays
        /// false when there is no active survey; otherwise it is true if the active survey's row
        /// has subjects or any attachments are ready to send.
        /// </summary>
        public void UpdateSurveysList(out bool outHasResults)
        {
            outHasResults = false;
            UpdateAttachmentCount();
            if (UILogic.Instance.HaveActiveSurvey)
            {
                NewSurveyItem[] surveyHeaderInfos = (NewSurveyItem[])gridSuyrveys.DataSource;
                foreach (NewSurveyItem item in surveyHeaderInfos)
                {
                    // Only the active survey's row gets its attachment count refreshed here;
                    // ResetSubjectCounts refreshes every row.
                    if (UILogic.Instance.PocketSurvey != null && item.Survey.ID == UILogic.Instance.PocketSurvey.Survey.ID && item.SubjectsCount > 0)
                    {
                        outHasResults = true;
                        item.AttachmentsCount = ResultsDAL.DAL.GetAttachmentsCount(item.Survey.ID, UILogic.Instance.Surveyor.ID);
                    }
                }
                this.SetListHeaderText(ResMgr.GetString(SurveyToGo.Pocket.Forms.eResStringsSelectSurvey.lbl_SelectSurveyForm_ToContinue));

                // There are no surveys, but there still might be attachments ready to send.
                if (outHasResults == false)
                {
                    // Example: the active survey has 0 subjects but 2 attachments are waiting, so
                    // the count is 2 > 0 and the flag becomes true.
                    outHasResults = ResultsDAL.DAL.GetReadyToSendAttachmentsCount(UILogic.Instance.Surveyor.ID) > 0;
                }
            }
        }

        /// <summary>
        /// Skips rows marked OnlyAssignment and does nothing with no selection; the actual load
        /// happens in timerLoadSurvey_Tick.
        /// </summary>
        public void DoLoadSurvey()
        {
            if (this.gridSuyrveys.SelectedRows.Count > 0 && ((NewSurveyItem)this.gridSuyrveys.SelectedRows[0].DataBoundItem).OnlyAssignment == false)
            {
                DlgUtil.ResetIdleTime();
                // On failure it shows the sync wait message and returns before the timer is
                // enabled, so no load follows.
                if (!UILogic.Instance.PrepareToShowSurvey())
                {
                    UILogic.Instance.ShowSyncWaitMsg();
                    return;
                }
                if (!((NewSurveyItem)this.gridSuyrveys.SelectedRows[0].DataBoundItem).IsValid)
                {
                    String sMsg = ResMgr.GetString(UILogic.eResStringsSelectSurvey.msg_err_SelectSurveyForm_InvalidSurvey);
                    DBLMessageBox.Show(this, sMsg, ResMgr.AppTitle);
                    // An invalid survey is never loaded, so synchronizing is allowed again here,
                    // the same call the tick handler makes after a load.
                    UILogic.Instance.PreventSynchronizing(false);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                this.SetListHeaderText(ResMgr.GetString(SurveyToGo.Pocket.Forms.eResStringsSelectSurvey.lbl_SelectSurveyForm_LoadingSurvey));
                // Continues in timerLoadSurvey_Tick about 50 ms later.
                timerLoadSurvey.Enabled = true;
            }
        }

        /// <summary>
        /// Load the list of surveys and figure out if we have any results to upload.
        /// </summary>
        /// <remarks>
        /// <para>Added reload parameter. This causes both the surveys and assignmeents to be reloaded, 
        /// which is important if we are resuming from the background and a background sync operation
        /// found new stuff. </para>
        /// </remarks>
        /// <param name="inReload">Do we need to reload all surveys and assignments.</param>
        public void DoLoadSurveysList(bool inReload)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.SetListHeaderText(ResMgr.GetString(SurveyToGo.Pocket.Forms.eResStringsSelectSurvey.lbl_SelectSurveyForm_LoadingList));
            bool hasResults;
            // This sets the header text and cursor itself as well; observers are notified only
            // after it returns.
            LoadSurveyList(inReload, out hasResults);
            Cursor.Current = Cursors.Default;
            // Notify our observers.
            if (HasResultChange != null)
            {
                HasResultChange(hasResults);
            }
        }

        /// <summary>
        /// Invalidate only schedules a repaint, so the attachment counts written in the loop below
        /// are what gets drawn. Like FindAndRunSurvey, this needs a bound array.
        /// </summary>
        public void ResetSubjectCounts()
        {
            gridSuyrveys.Invalidate();
            UpdateAttachmentCount();
            NewSurveyItem[] surveyHeaderInfos = (NewSurveyItem[])gridSuyrveys.DataSource;
            foreach (NewSurveyItem item in surveyHeaderInfos)
            {
                item.AttachmentsCount = ResultsDAL.DAL.GetAttachmentsCount(item.Survey.ID, UILogic.Instance.Surveyor.ID);
            }
        }

        /// <summary>
        /// Load the list of surveys and figure out if we have any results to upload.
        /// </summary>
        /// <remarks>
        /// <para>Added reload parameter. This causes both the surveys and assignmeents to be reloaded, 
        /// which is important if we are resuming from the background and a background sync operation
        /// found new stuff. </para>
        /// </remarks>
        /// <param name="inReload">Do we need to reload all surveys and assignments.</param>
        /// <param name="outHasResults">Will be true if any survey in the list has results for the Logged In user, or
        /// there are attachments in the 'waiting to send' state. Results already uploaded are not counted.</param>
        private void LoadSurveyList(bool inReload, out bool outHasResults)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.SetListHeaderText(ResMgr.GetString(SurveyToGo.Pocket.Forms.eResStringsSelectSurvey.lbl_SelectSurveyForm_LoadingList));
            outHasResults = false;
            UpdateAttachmentCount();
            // Guid.Empty stands for no previous selection; the ID is used to select the same
            // survey again after the grid is rebound.
            Guid selectedSurveyId = Guid.Empty;
            int newIndex = -1;
            try
            {
                if (this.gridSuyrveys.SelectedRows.Count == 1)
                {
                    selectedSurveyId = ((NewSurveyItem)this.gridSuyrveys.SelectedRows[0].DataBoundItem).Survey.ID;
                }
            }
            catch { }
            this.gridSuyrveys.SuspendLayout();
            // The grid is unbound while the list is rebuilt, so it never shows a half-built array.
            this.gridSuyrveys.DataSource = null;
            if (inReload)
            {
                // Surveys are reloaded before assignments and buckets; IsSurveyAssigned below
                // reads the reloaded assignment data.
                UILogic.Instance.ReloadSurveys();
                SurveyToGo.Pocket.ExtraTools.AssigningMgr.Manager.Reload(false);
                SurveyToGo.Pocket.ExtraTools.BucketMgr.Manager.Reload(false);
            }
            Boolean allValid = true;
            Cursor.Current = Cursors.WaitCursor;
            List<NewSurveyItem> surveyHeaderInfos = new List<NewSurveyItem>(UILogic.Instance.StoreSurveys.Length);
            foreach (ISurveyStoreSurvey istoreSurvey in UILogic.Instance.StoreSurveys)
            {
                FSStoreSurvey store = (FSStoreSurvey)istoreSurvey;
                // Unassigned surveys are left out entirely; surveys marked NotVisibleInList get no
                // row but still count toward outHasResults below.
                if (SurveyToGo.Pocket.ExtraTools.AssigningMgr.Manager.IsSurveyAssigned(store.ID))
                {
                    if (!store.QuickInfo.NotVisibleInList)
                    {
                        NewSurveyItem item = new NewSurveyItem(store, ResultsDAL.DAL.GetAttachmentsCount(store.ID, UILogic.Instance.Surveyor.ID));
                        // Stores each survey's validation result on the item and ANDs it into
                        // allValid; example: three surveys with one failing gives allValid false.
                        allValid &= (item.IsValid = SurveyToGo.Pocket.ExtraTools.AttachmentMgr.Manager.ValidateSurvey(store));
                        surveyHeaderInfos.Add(item);
                    }
                    if (UILogic.Instance.GetSurveyResultCount(store.ID) > 0)
                        outHasResults = true;
                }
            }
            // The icon column is shown only when at least one listed survey failed validation.
            gridSuyrveys.Columns[0].Visible = !allValid;

            // We will add assignments for Surveys we haven't locally tagged yet.
            // This could appen when a Xlogin (not an xuser as xlogin) has been assigned Survey
            // but doesn't have it yet on their pocket device.
            AddBuddyGroupAssignments(surveyHeaderInfos);

            // There are no surveys, but there still might be attachments ready to send.
            if (outHasResults == false)
            {
                // Same fallback as in UpdateSurveysList: with no survey results, ready-to-send
                // attachments alone make the flag true.
                outHasResults = ResultsDAL.DAL.GetReadyToSendAttachmentsCount(UILogic.Instance.Surveyor.ID) > 0;
            }
            if (surveyHeaderInfos.Count > 0)
            {
                // Sorting happens before binding, so the indices found below match grid rows.
                surveyHeaderInfos.Sort();
                gridSuyrveys.DataSource = surveyHeaderInfos.ToArray();
                // Finds the previously selected survey in the sorted list; newIndex stays -1 when
                // it is no longer listed.
                for (int loop = 0; loop < surveyHeaderInfos.Count; loop++)
                {
                    try
                    {
                        if (surveyHeaderInfos[loop].Survey.ID == selectedSurveyId)
                        {
                            newIndex = loop;
                        }
                    }
                    catch { }
                }
            }
            else
            {
                // An empty array is bound rather than null, so the later casts of DataSource to
                // NewSurveyItem[] still get an array.
                gridSuyrveys.DataSource = surveyHeaderInfos.ToArray();
            }
            if (newIndex != -1)
            {
                try
                {
                    gridSuyrveys.ClearSelection();
                    gridSuyrveys.Rows[newIndex].Selected = true;
                    // Scrolls so the reselected row is visible.
                    gridSuyrveys.FirstDisplayedScrollingRowIndex = newIndex;
                }
                catch { }
            }

            gridSuyrveys.ResumeLayout();
            this.SetListHeaderText(ResMgr.GetString(SurveyToGo.Pocket.Forms.eResStringsSelectSurvey.lbl_SelectSurveyForm_ToContinue));
            gridSuyrveys.Visible = true;
            // Observers update the sync bar only after the new list is bound.
            DoSetSyncBar();
            Cursor.Current = Cursors.Default;
            this.Refresh();

            // The flag is cleared before running the linked survey, so later reloads do not start
            // it again.
            if (Startup.StartupMode == eStartupMode.FromSurveyLink && Startup.NeedToLoadStartupLinkSurvey == true)
            {
                Startup.NeedToLoadStartupLinkSurvey = false;
                this.FindAndRunSurvey(Startup.SurveyLinkID);
            }
        }

        /// <summary>
        /// Add Surveys that we don't have locally (don't have assignments either) but we have
        /// assigned to our xlogins to our SurveyHeader list.
        /// </summary>
        /// <param name="surveyHeaderInfos"></param>
        protected void AddBuddyGroupAssignments(List<NewSurveyItem> surveyHeaderInfos)
        {
            try
            {
                // Placeholder rows are added only for a cached-user login; other logins leave the
                // list unchanged.
                if (SurveyToGo.Pocket.ExtraTools.LoginMgr.IsLoggedInAsCachedUser)
                {
                    Assigning[] assignings = SurveyToGo.Pocket.ExtraTools.AssigningMgr.Manager.GetAssignings(true);
                    foreach (Assigning assigning in assignings)
                    {
                        // First check if the survey is locally too.
                        Boolean foundSurvey = false;
                        // Skipped assignments and those that cannot execute are ignored; the ID
                        // search covers rows added earlier in this loop too, so two assignments
                        // for one survey give a single row.
                        if (!Logic.Utils.IsFlagSet(assigning.Flags, AssignmentFlags.SKIP) && assigning.CanExecute)
                        {
                            foreach (NewSurveyItem item in surveyHeaderInfos)
                            {
                                if (item.Survey.ID.CompareTo(assigning.SurveyID) == 0)
                                {
                                    foundSurvey = true;
                                    break;
                                }
                            }
                            if (!foundSurvey)
                            {
                                // Builds a survey object only from the assignment's flags, name,
                                // version and ID, with an attachment count of 0.
                                FSStoreSurvey assignedSurvey = new FSStoreSurvey(new SurveyInfoRow() { mFlags = (uint)assigning.Flags, mName = assigning.SurveyName, Version = assigning.Version, ID = assigning.SurveyID }); ;
                                NewSurveyItem item = new NewSurveyItem(assignedSurvey, 0, true);
                                surveyHeaderInfos.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception is logged; rows added before it stay in the list.
                Logger.AddEntry(eLogEntry.PPC0034E, err.ToString());
            }
        }

        /// <summary>
        /// Update the attachment viewer count text.
        /// </summary>
        /// <returns>Attachment count</returns>
        private int UpdateAttachmentCount()
        {
            int nAttachmentCount = 0;
            try
            {
                // Formats the label text for all surveys (Guid.Empty) for the current surveyor; if
                // this throws, the label is cleared.
                labelAttachmentCount.Text = MuMeHolder.MultiMedia.FormatAttachCount(Guid.Empty, UILogic.Instance.Surveyor.ID);
            }
            catch { labelAttachmentCount.Text = string.Empty; }
                
            return nAttachmentCount;
        }

        /// <summary>
        /// Load the selected survey.
        /// </summary>
        private void LoadSurvey(ISTGForm inParent)
        {

            // Requires exactly one selected row; the grid has MultiSelect off.
            if (this.gridSuyrveys.SelectedRows.Count == 1)
            {
                FSStoreSurvey film = ((NewSurveyItem)this.gridSuyrveys.SelectedRows[0].DataBoundItem).Survey;
                Boolean hidePbar;
                // Returns false when the survey could not be shown, and sets hidePbar.
                if (UILogic.Instance.ShowMainForm(inParent, film, out hidePbar))
                {
                    Boolean noResults;
                    // Refreshes only the counts; the grid is not rebound.
                    UpdateSurveysList(out noResults);
                    // Notify our observers.
                    if (HasResultChange != null)
                    {
                        HasResultChange(noResults);
                    }
                    Cursor.Current = Cursors.Default;
                    if (hidePbar)
                    {
                        // Re-enabling the timer makes the tick handler call LoadSurvey again for
                        // the same selected row.
                        timerLoadSurvey.Enabled = true;
                    }
                    else
                    {
                        gridSuyrveys.Invalidate();
                    }
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    String sMsg = ResMgr.GetString(SurveyToGo.Pocket.Forms.eResStringsSelectSurvey.msg_err_SelectSurveyForm_LoadFailed);
                    DBLMessageBox.Show(this, sMsg, ResMgr.AppTitle);
                }
            }
        }

        /// <summary>
        /// Notify main view that he can set the sync bar based on results
        /// </summary>
        private void DoSetSyncBar()
        {
            // Notify our observers.
            if (SetStatusSyncBar != null)
                SetStatusSyncBar(null, System.EventArgs.Empty);
        }

        /// <summary>
        /// Stop firing the timer, load the survey, reset the sync mode.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerLoadSurvey_Tick(object sender, EventArgs e)
        {
            // Disabled first so each enable yields a single tick.
            this.timerLoadSurvey.Enabled = false;
            this.LoadSurvey((ISTGForm)this.ParentForm);
            // Runs after LoadSurvey whether or not the survey was shown.
            UILogic.Instance.PreventSynchronizing(false);
        }

        private void gridSuyrveys_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.DoLoadSurvey();
        }

        /// <summary>
        /// Greys out assignment-only rows and makes them read-only. Rows created by a later rebind
        /// stay unstyled until visibility changes again.
        /// </summary>
        private void SurveyListShower_VisibleChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in gridSuyrveys.Rows)
            {
                if (((NewSurveyItem)row.DataBoundItem).OnlyAssignment == true)
                {
                    row.ReadOnly = true;
                    row.DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
                    row.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components container, which holds timerLoadSurvey.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SurveyListShower));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gridSuyrveys = new System.Windows.Forms.DataGridView();
            this.icon = new System.Windows.Forms.DataGridViewImageColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Version = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResults = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AttachmentsCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelExHelp = new System.Windows.Forms.Label();
            this.timerLoadSurvey = new System.Windows.Forms.Timer(this.components);
            this.labelAttachmentCount = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.gridSuyrveys)).BeginInit();
            this.SuspendLayout();
            // 
            // gridSuyrveys
            // 
            this.gridSuyrveys.AllowUserToAddRows = false;
            this.gridSuyrveys.AllowUserToDeleteRows = false;
            this.gridSuyrveys.AllowUserToResizeRows = false;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(255)))), ((int)(((byte)(253)))));
            this.gridSuyrveys.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.gridSuyrveys, "gridSuyrveys");
            this.gridSuyrveys.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridSuyrveys.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridSuyrveys.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridSuyrveys.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSuyrveys.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridSuyrveys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridSuyrveys.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.icon,
            this.colName,
            this.Version,
            this.colResults,
            this.AttachmentsCount});
            this.gridSuyrveys.EnableHeadersVisualStyles = false;
            this.gridSuyrveys.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.gridSuyrveys.MultiSelect = false;
            this.gridSuyrveys.Name = "gridSuyrveys";
            this.gridSuyrveys.ReadOnly = true;
            this.gridSuyrveys.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F);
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
            this.gridSuyrveys.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridSuyrveys_CellMouseDoubleClick);
            // 
            // icon
            // 
            this.icon.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.icon.DataPropertyName = "Icon";
            this.icon.FillWeight = 20F;
            resources.ApplyResources(this.icon, "icon");
            this.icon.Name = "icon";
            this.icon.ReadOnly = true;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "SurveyName";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colName.DefaultCellStyle = dataGridViewCellStyle5;
            this.colName.DividerWidth = 1;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // Version
            // 
            this.Version.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Version.DataPropertyName = "SurveyVersion";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Version.DefaultCellStyle = dataGridViewCellStyle7;
            this.Version.DividerWidth = 1;
            this.Version.FillWeight = 20F;
            resources.ApplyResources(this.Version, "Version");
            this.Version.Name = "Version";
            this.Version.ReadOnly = true;
            // 
            // colResults
            // 
            this.colResults.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colResults.DataPropertyName = "SubjectsCount";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.colResults.DefaultCellStyle = dataGridViewCellStyle8;
            this.colResults.DividerWidth = 1;
            this.colResults.FillWeight = 20F;
            resources.ApplyResources(this.colResults, "colResults");
            this.colResults.Name = "colResults";
            this.colResults.ReadOnly = true;
            // 
            // AttachmentsCount
            // 
            this.AttachmentsCount.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.AttachmentsCount.DataPropertyName = "AttachmentsCount";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.AttachmentsCount.DefaultCellStyle = dataGridViewCellStyle9;
            this.AttachmentsCount.FillWeight = 20F;
            resources.ApplyResources(this.AttachmentsCount, "AttachmentsCount");
            this.AttachmentsCount.Name = "AttachmentsCount";
            this.AttachmentsCount.ReadOnly = true;
            // 
            // labelExHelp
            // 
            resources.ApplyResources(this.labelExHelp, "labelExHelp");
            this.labelExHelp.Name = "labelExHelp";
            // 
            // timerLoadSurvey
            // 
            this.timerLoadSurvey.Interval = 50;
            this.timerLoadSurvey.Tick += new System.EventHandler(this.timerLoadSurvey_Tick);
            // 
            // labelAttachmentCount
            // 
            resources.ApplyResources(this.labelAttachmentCount, "labelAttachmentCount");
            this.labelAttachmentCount.Name = "labelAttachmentCount";
            // 
            // SurveyListShower
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelAttachmentCount);
            this.Controls.Add(this.gridSuyrveys);
            this.Controls.Add(this.labelExHelp);
            this.Name = "SurveyListShower";
            this.VisibleChanged += new System.EventHandler(this.SurveyListShower_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.gridSuyrveys)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

    }
}
