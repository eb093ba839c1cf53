/*
 * Shows one survey task and lets the surveyor accept, start, cancel, comment on, reset, mark
 * complete, locate, or step to a neighbouring task. The owner calls InitTask before showing the
 * form; InitTaskUI fills the labels and applies the profile's visibility flags, and RefreshUI then
 * works out the status text and button states. Every action that changes the task saves it through
 * TaskMgr.Manager.UpdateTask and sets mTaskHasChanges, which the owner reads through
 * TaskHasChanges. The form closes by setting DialogResult: OK after a start, back or manual
 * completion, Cancel after a cancellation, Ignore after a prev/next request, and Abort on idle
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using SurveyToGo.Resources;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;

using SurveyToGo.ControlLib.Pocket;

using SurveyToGo.Pocket.ExtraTools;


namespace SurveyToGo.Pocket.FormsV2
{
    public partial class MainTaskForm : BaseForm, ISTGForm
    {
        /// <summary>
        /// The designer setup runs first because it creates the controls. Several of its settings
        /// are then overridden: the keyboard follows GenInfo.FinalShowKeyboard, and the survey name
        /// is hidden even though the designer turns it on.
        /// </summary>
        public MainTaskForm()
        {
            InitializeComponent();

            this.FooterVisible = true;
            this.ShowKeyboard = GenInfo.FinalShowKeyboard;
            this.SurveyNameVisible = false;

            // The form's Text was set by ApplyResources in InitializeComponent, so the header
            // shows the localized form title and a blank user name.
            this.pHeader.SetWelcomeMessage(this.Text);
            this.pHeader.SetUserName("");
            this.Icon = SurveyToGo.Pocket.Properties.Resources.icoSTG;
        }

        /// <summary>
        /// Members are passed to ResMgr.GetString to fetch the localized start-button captions and
        /// the task ID format used by SetStatusText.
        /// </summary>
        private enum eTaskFormTexts
        {
            TaskForm_StartButtonText,
            TaskFrom_CompleteButtonText,
            TaskForm_EditButtonText,
            TaskForm_TaskIDFormat, // TaskID made unique across surveys
        }

        /// <summary>
        /// Stays null until InitTask runs, and every other method dereferences it, so no handler
        /// may run before InitTask.
        /// </summary>
        private Task mTask = null;
        private string mSurveyName = string.Empty;
        private Guid mSurveyID = Guid.Empty;
        /// <summary>
        /// mRow and mLocationPropsKnown are stored only to be handed to GetTaskLocationQuery when
        /// the find-location button is pressed.
        /// </summary>
        private DataRow mRow = null;
        private Dictionary<ePropKnownType, int> mLocationPropsKnown = null;
        private bool mTaskHasChanges = false;
        /// <summary>
        /// Set by SetButtonText and read by SetSetAsCompletedButton and the complete-button click,
        /// so SetButtonText has to run before either of them.
        /// </summary>
        private bool mAllowSetAsCompleted = false;

        /// <summary>
        /// The navigation buttons raise these with a null sender, and the form closes only if a
        /// handler is attached.
        /// </summary>
        public event EventHandler PrevTaskRequest = null;
        public event EventHandler NextTaskRequest = null;

        #region --- Public Properties ---
        /// <summary>
        /// These only toggle Enabled; if the profile hides the buttons in InitTaskUI, enabling them
        /// does not make them visible.
        /// </summary>
        public bool PrevButtonEnabled { get { return this.btnPrevTask.Enabled; } set { btnPrevTask.Enabled = value; } }
        public bool NextButtonEnabled { get { return this.btnNextTask.Enabled; } set { btnNextTask.Enabled = value; } }
        #endregion

        #region --- Public Methods ---
        /// <summary>
        /// Can be called again to reuse the form for another task. It resets the change flag and
        /// clears any unsent comment, so the owner has to read TaskHasChanges before switching
        /// tasks.
        /// </summary>
        public void InitTask(Task inTask, string inSurveyName, Guid inSurveyID, DataRow inTaskRow, Dictionary<ePropKnownType, int> inLocationPropsKnown)
        {
            mRow = inTaskRow;
            mLocationPropsKnown = inLocationPropsKnown;

            mTask = inTask;
            mTaskHasChanges = false;
            mSurveyName = inSurveyName;
            mSurveyID = inSurveyID;

            this.txtNewComment.Text = string.Empty;

            this.InitTaskUI();
        }

        private void InitTaskUI()
        {
            // For example, Name "Store 12" with LocationText "Main St" shows as two lines, "Store
            // 12" then "Main St"; an empty name shows only the location.
            string namePlusLocationText = !string.IsNullOrEmpty(mTask.Name) ? mTask.Name + "\r\n" : string.Empty;
            this.lblLocationName.Text = namePlusLocationText + mTask.LocationText;
            this.lblSurveyName.Text = mSurveyName;
            
            // Display the value of Additional Info in Task Form. 
            int subjectID = TaskMgr.Manager.GetSubjectIDForTask(mTask, UILogic.Instance.Surveyor.ID);
            // The subject ID found here is passed on to RefreshUI, where it decides whether the
            // set-as-complete button appears.
            string additionalInfo = UILogic.Instance.GetSubjectData(mTask.SurveyID, subjectID);

            if (!string.IsNullOrEmpty(additionalInfo))
            {
                this.lblAdditionalInfo.Text = "Additional Info: " + additionalInfo;
                this.lblAdditionalInfo.Visible = true;
            }
            else
            {
                this.lblAdditionalInfo.Visible = false;
            }

            // The profile flags forbid actions, so each button's visibility is the inverse of its
            // flag. The first three default to false, so those buttons are shown when the setting
            // is absent; reset defaults to true, so its button is hidden unless the profile
            // explicitly allows it.
            btnAddComment.Visible = txtNewComment.Visible = !ProfileDataMgr.Manager.Profile.GetBool(ePCProfileProps.Tasks_DoNotAllowAddingComments, false);
            btnNextTask.Visible = btnPrevTask.Visible = !ProfileDataMgr.Manager.Profile.GetBool(ePCProfileProps.Tasks_DoNotAllowMovingBetweenTasks, false);
            btnCancelTask.Visible = !ProfileDataMgr.Manager.Profile.GetBool(ePCProfileProps.Tasks_DoNotAllowSendingCancelRequests, false);
            btnResetSubject.Visible = !ProfileDataMgr.Manager.Profile.GetBool(ePCProfileProps.Tasks_DoNotAllowReset, true);
            if (!string.IsNullOrEmpty(mTask.TaskData))
            {
                this.lblTaskData.Text = "Task Additional Info: " + (!string.IsNullOrEmpty(mTask.TaskData) ? mTask.TaskData : string.Empty );
                this.lblTaskData.Visible = true;
            }
            else
            {
                this.lblTaskData.Visible = false;
            }

            this.RefreshTaskComment();

            RefreshUI(subjectID);
        }

        /// <summary>
        /// Order matters: SetButtonText computes mAllowSetAsCompleted before
        /// SetSetAsCompletedButton reads it.
        /// </summary>
        private void RefreshUI(int inSubjectID)
        {
            SetStatusText();
            SetButtonText();
            SetResetButton();
            SetSetAsCompletedButton(inSubjectID);
        }
        #endregion

        #region --- Private Methods ---
        private void SetStatusText()
        {
            // The resource format receives the task ID as argument 0 and the status text as
            // argument 1, with the status localized in Hebrew or not by ResMgr.IsResourceHebrew.
            this.lblTaskID.Text = string.Format(         // TaskID made unique across surveys
                ResMgr.GetString(eTaskFormTexts.TaskForm_TaskIDFormat),
                mTask.TaskID,
                Task.GetTaskStatusText(ResMgr.IsResourceHebrew, mTask.Status));
            // A positive external reference is appended; for example, ExtRefID 1234 adds " - 1234"
            // to the formatted text.
            if (mTask.ExtRefID > 0) { this.lblTaskID.Text += " - " + mTask.ExtRefID; }
        }

        private void SetButtonText()
        {
            // A task without a subject (ID 0) is always editable; otherwise UILogic decides for
            // that subject and survey.
            bool subjectEditable = mTask.SubjectID == 0 || UILogic.Instance.CanEditTaskSubject(mTask.SubjectID, mTask.SurveyID);

            mAllowSetAsCompleted = UILogic.Instance.CanSetTaskAsCompleted(mTask.SurveyID);

            string resStartButtonText = ResMgr.GetString(eTaskFormTexts.TaskForm_StartButtonText);
            this.btnAcceptTask.Visible = false;
            // Start is usable only once the start date has passed, the subject is editable, and
            // the task is not canceled.
            btnStartTask.Enabled = (mTask.StartDate <= DateTime.Now) && subjectEditable && (mTask.Status != eTaskStatus.Canceled);
            // New tasks keep the start caption and also show the accept button. Assigned tasks get
            // the complete caption and Completed tasks the edit caption, while any other status
            // keeps the start caption.
            switch (mTask.Status)
            {
                case eTaskStatus.New:
                    btnAcceptTask.Visible = true;
                    break;
                case eTaskStatus.Assigned:
                    resStartButtonText = ResMgr.GetString(eTaskFormTexts.TaskFrom_CompleteButtonText);
                    break;
                case eTaskStatus.Completed:
                    resStartButtonText = ResMgr.GetString(eTaskFormTexts.TaskForm_EditButtonText);
                    break;
                default:
                    break;
            }

            btnStartTask.Text = resStartButtonText;
        }

        /// <summary>
        /// A blank or whitespace-only comment is dropped. A real comment is stored trimmed with
        /// Origin 1 and the current UTC time, and adding one to a New task also moves it to
        /// Assigned before saving. The input box is cleared and the history redrawn either way,
        /// even if AddNewUserComment refuses the item.
        /// </summary>
        private void DoAddComment()
        {
            DlgUtil.ResetIdleTime();

            if (!string.IsNullOrEmpty(this.txtNewComment.Text.Trim ()))
            {
                TaskCommentElemt commItem = new TaskCommentElemt();
                commItem.DateUTC = DateTime.UtcNow;
                commItem.UserName = UILogic.Instance.Surveyor.mName;
                commItem.Origin = 1;
                commItem.CommentText = this.txtNewComment.Text.Trim();
                if (mTask.AddNewUserComment(commItem))
                {
                    if (mTask.Status == eTaskStatus.New )
                    {
                        mTask.Status = eTaskStatus.Assigned;
                    }
                    TaskMgr.Manager.UpdateTask(mTask);
                    mTaskHasChanges = true;
                }
            }

            this.txtNewComment.Text = string.Empty;
            this.RefreshTaskComment();
        }

        public bool TaskHasChanges
        {
            get { return mTaskHasChanges; }
        }
        
        /// <summary>
        /// Appended comments are listed before regular ones, one per line as "[local time][user
        /// name]: text", and a null array contributes nothing.
        /// </summary>
        private void RefreshTaskComment()
        {
            TaskCommentElemt[] tceItems = mTask.GetCommentItems();
            TaskCommentElemt[] tceAppendItems = mTask.GetAppendCommentItems();

            StringBuilder comment = new StringBuilder();

            if (tceAppendItems != null)
            {
                foreach (TaskCommentElemt mItem in tceAppendItems)
                {
                    comment.AppendFormat("[{0}][{1}]: {2}\r\n", mItem.DateUTC.ToLocalTime().ToString(), mItem.UserName, mItem.CommentText);
                }
            }

            if (tceItems != null)
            {
                foreach (TaskCommentElemt mItem in tceItems)
                {
                    comment.AppendFormat("[{0}][{1}]: {2}\r\n", mItem.DateUTC.ToLocalTime().ToString(), mItem.UserName, mItem.CommentText);
                }
            }
            

            this.txtCommentsHistory.Text = comment.ToString();        
        }

        /// <summary>
        /// Returns false and changes nothing if the surveyor dismisses the reason dialog. Otherwise
        /// CancelText is replaced, not added to, by a single local-time entry in the same bracket
        /// format as the comment history.
        /// </summary>
        private bool DoCancelTask()
        {
            bool retval = false;

            DlgUtil.ResetIdleTime();
            string reason;

            if (CancelReasonForm.AskCancelReason(this, out reason))
            {
                mTask.Status = eTaskStatus.Canceled;
                mTask.CancelText = string.Format("[{0}][{1}]: {2}\r\n",
                    DateTime.Now,
                    UILogic.Instance.Surveyor.mName,
                    reason);

                TaskMgr.Manager.UpdateTask(mTask);
                mTaskHasChanges = true;

                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Sets the task's survey as current before any other UILogic call. A subject ID of -1
        /// means the task has no subject yet, and only in that case is free quota checked; an
        /// existing subject is locked for edit, and bIfEditResp is true only if that lock succeeds.
        /// bReadyResponse is never set, and the out values of StartQuestionForm are not used here.
        /// </summary>
        private bool DoStartTask()
        {
            bool retval = false;

            bool bIfEditResp = false;
            bool bReadyResponse = false;

            UILogic.Instance.SetCurrentSurvey(this.mTask.SurveyID);

            int subjectID = TaskMgr.Manager.GetSubjectIDForTask(mTask, UILogic.Instance.Surveyor.ID);
            if (subjectID != -1)
            {
                if (UILogic.Instance.LockSubjectOfCurrentSurveyForEdit(mTask.SurveyID, subjectID))
                {
                    bIfEditResp = true;
                }
            }
            bool quotaFull = subjectID == -1 && !UILogic.Instance.HasFreeQuotaToConductSurvey(); 
            // This check is skipped when the quota is full, so the quota message wins over the
            // concurrency message.
            bool intConcInterview = !quotaFull && UILogic.Instance.CheckLimitConcurrentInterviews(subjectID); 
            if (!quotaFull && !intConcInterview)
            {


                DlgUtil.ResetIdleTime();
                bool isNewSubject;
                bool survey_completed;
                Subject subject;
                bool need_location_logging;
                IVariables variablesAndFunctions;
                if (UILogic.Instance.StartQuestionForm(this, bIfEditResp, bReadyResponse, null, this.mTask,
                                                       out isNewSubject, out survey_completed, out subject,
                                                       out need_location_logging,
                                                       out variablesAndFunctions))
                {
                    retval = true;
                    mTaskHasChanges = true;
                }
                else
                {
                    string msg = ResMgr.GetString(UILogic.eResStringsSelectSurvey.msg_err_SelectSurveyForm_LoadFailed);
                    DBLMessageBox.Show(this, msg, ResMgr.AppTitle);
                }

            }
            else if (quotaFull)
            {
                string msg = ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_QuotaFull);
                DBLMessageBox.Show(this, msg, ResMgr.AppTitle);
            }
            else
            {
                // The message shows the configured concurrent-interview limit of the current
                // survey.
                string msg = string.Format(
                       ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_ConcurrentLimit), UILogic.Instance.PocketSurvey.Survey.LimitConcurrentInterviewsCount);
                DBLMessageBox.Show(this, msg, ResMgr.AppTitle);
            }

            return retval;
        }
        #endregion

        #region --- Event Handlers - Controls ---
        /// <summary>
        /// On failure an error has already been shown and the form stays open for another try.
        /// </summary>
        private void btnStartTask_Click(object sender, EventArgs e)
        {
            if (DoStartTask())
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void btnCancelTask_Click(object sender, EventArgs e)
        {
            if (DoCancelTask())
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Ignore tells the owner the form closed for navigation rather than for an action on this
        /// task.
        /// </summary>
        private void btnPrevTask_Click(object sender, EventArgs e)
        {
            if (this.PrevTaskRequest != null)
            {
                PrevTaskRequest(null, EventArgs.Empty);
                DialogResult = DialogResult.Ignore;
            }
        }

        private void btnNextTask_Click(object sender, EventArgs e)
        {
            if (this.NextTaskRequest != null)
            {
                NextTaskRequest(null, EventArgs.Empty);
                DialogResult = DialogResult.Ignore;
            }
        }

        private void btnAddComment_Click(object sender, EventArgs e)
        {
            this.DoAddComment();
        }
        #endregion
 
        #region --- ISTGForm ---
        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }

        public bool ReadyToReLaunch()
        {
            return true;
        }

        public bool AppReLaunched()
        {
            return false;
        }

        public Form Form
        {
            get { return this; }
        }
      
        /// <summary>
        /// An idle timeout closes the form with Abort, which is distinct from every button result.
        /// </summary>
        public bool IdleTimeReached()
        {
            DialogResult = DialogResult.Abort;
            return true;
        }

        public bool GoBackReached()
        {
            return false;
        }

        #endregion
        /// <summary>
        /// Back also returns OK without touching the task, so OK alone does not mean the task
        /// changed; TaskHasChanges does.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// After a confirmed deletion the task loses its subject (-1) and goes back to New. The
        /// refresh with -1 then hides the set-as-complete button and shows accept again. The out
        /// flag from DeleteSubject is ignored.
        /// </summary>
        private void btnResetSubject_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();

            if (DBLMessageBox.Show(this, ResMgr.GetString(UILogic.eResStringsMainForm.ques_MainForm_RemoveResult), ResMgr.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                bool dummy = false;
                int subjectID = TaskMgr.Manager.GetSubjectIDForTask(mTask, UILogic.Instance.Surveyor.ID);
                if (UILogic.Instance.DeleteSubject(subjectID, mTask.SurveyID, out dummy))
                {
                    mTask.SubjectID = -1;
                    mTask.Status = eTaskStatus.New;


                    TaskMgr.Manager.UpdateTask(mTask);
                    mTaskHasChanges = true;

                    RefreshUI(mTask.SubjectID);
                }
            }
        }

        /// <summary>
        /// Reset is enabled only for a local subject that has no server ID. For example, subject 5
        /// with server ID -1 can be reset, while a subject whose server ID is 88 cannot.
        /// </summary>
        private void SetResetButton()
        {
            int subjectID = TaskMgr.Manager.GetSubjectIDForTask(mTask, UILogic.Instance.Surveyor.ID);

            int subjServerID = (subjectID == -1)
                             ? -1
                             : TaskMgr.Manager.GetSubjectServerIDBySubject(mTask.SurveyID, subjectID);

            this.btnResetSubject.Enabled = subjectID != -1 && subjServerID == -1;
        }

        /// <summary>
        /// Visible needs a real subject, the permission, and a task that is not yet completed.
        /// Enabled just mirrors the permission, so it is true whenever the button is visible.
        /// </summary>
        private void SetSetAsCompletedButton(int inSubjectID)
        {
            this.btnSetAsComplete.Visible = inSubjectID > 0 && this.mAllowSetAsCompleted 
                                                    && mTask.Status != eTaskStatus.Completed;
            this.btnSetAsComplete.Enabled = this.mAllowSetAsCompleted;
        }

        /// <summary>
        /// Only a New task is promoted. The refresh then hides the accept button and switches the
        /// start caption to the complete text.
        /// </summary>
        private void btnAcceptTask_Click(object sender, EventArgs e)
        {
            if (mTask.Status == eTaskStatus.New)
            {
                mTask.Status = eTaskStatus.Assigned;
                TaskMgr.Manager.UpdateTask(mTask);
                mTaskHasChanges = true;

                RefreshUI(mTask.SubjectID);
            }
        }

        /// <summary>
        /// The query is built from the known location properties, the task and its row; an empty
        /// result opens nothing.
        /// </summary>
        private void btnFindLoc_Click(object sender, EventArgs e)
        {
            string query = UILogic.Instance.GetTaskLocationQuery(mLocationPropsKnown, mTask, mRow);
            if (!string.IsNullOrEmpty(query))
            {
                UILogic.Instance.OpenExternalBrowser(query);
            }
        }

        /// <summary>
        /// The conditions are checked again at click time and the confirmation defaults to No. If
        /// no subject header is found, nothing changes and the form stays open. mTask is passed by
        /// ref, so the call may replace the task object.
        /// </summary>
        private void btnSetAsCompleted_Click(object sender, EventArgs e)
        {
            if (mAllowSetAsCompleted && mTask.Status != eTaskStatus.Completed)
            {
                int subjectID = TaskMgr.Manager.GetSubjectIDForTask(mTask, UILogic.Instance.Surveyor.ID);
                if (subjectID > 0)
                {
                    if (DBLMessageBox.Show(this, ResMgr.GetString(UILogic.eResStringsMainForm.ques_TaskMainForm_MarkAsComlpeted),
                        ResMgr.AppTitle, MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {

                        SubjectHeader header =
                            ResultsDAL.DAL.GetSubjectHeader(mTask.SurveyID,
                                                                         UILogic.Instance.Surveyor.ID,
                                                                         subjectID,
                                                                         false);
                        if (header != null)
                        {
                            UILogic.Instance.SetSubjectOfCurrentSurveyCompletedManually(header, true, mTask.SurveyID, ref mTask);
                            mTaskHasChanges = true;
                            DialogResult = DialogResult.OK;
                        }
                    }
                }
            }
        }

    }
}
