/*
 * Manages survey tasks held in two local stores through DAL: server-delivered tasks and user
 * tasks. A changed task is written to the user-task store, either by updating an existing entry or
 * by moving the task there from the task store. Update applies a server package: it removes
 * batches listed for removal, adds or updates the rest, then drops tasks already present as user
 * tasks. SubjectsDeleted detaches or deletes user tasks tied to deleted subjects and returns
 * detached assigned ones to the task store. Access goes through the lazily created Manager
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SurveyToGo.Logic;
using static SurveyToGo.Pocket.ResultsDAL;

namespace SurveyToGo.Pocket.ExtraTools
{
    public class TaskMgr
    {
        //---------------------------------------
        //fields
        //---------------------------------------
        private static TaskMgr sThis = null;

        //---------------------------------------
        //ctors
        //---------------------------------------
        private TaskMgr()
        {
        }

        //---------------------------------------
        //properties
        //---------------------------------------
        public static TaskMgr Manager
        {
            get
            {
                // The first access creates the instance, and later accesses return the same one.
                return (sThis == null) ? sThis = new TaskMgr() : sThis;
            }
        }

        public bool HasUncompletedTasks
        {
            get
            {
                TaskFilter filter = new TaskFilter();
                // Tasks in progress, assigned, detached from their subject or new count as
                // uncompleted. Completed and Canceled tasks are not counted.
                filter.Status = new int[] { (int)eTaskStatus.InProgress, (int)eTaskStatus.Assigned, (int)eTaskStatus.SubjectDetached, (int)eTaskStatus.New };
                return DAL.GetTasksCount(filter) > 0;
            }
        }

        //gets tasks and user tasks, joint in list
        public Tasks GetTasks(TaskFilter inTaskFilter)
        {
            // Task-store results come first and user-task results follow. A null from either store
            // is skipped, so the returned list is never null.
            Tasks rslt = new Tasks();
            Tasks tasks = DAL.GetTasks(inTaskFilter);
            if (tasks != null) rslt.Add(tasks);
            Tasks userTasks = DAL.GetUserTasks(inTaskFilter);
            if (userTasks != null) rslt.Add(userTasks);
            return rslt;
        }

        //gets tasks and user tasks, joint in list
        public Tasks GetTasks(decimal inInstanceID)
        {
            TaskFilter filter = new TaskFilter();
            // Zero or a negative ID leaves the filter's InstanceID at its default.
            if (inInstanceID > 0)
            {
                filter.InstanceID = inInstanceID;
            }
            return GetTasks(filter);
        }

        //gets data for subjects for tasks
        public Dictionary<int/*taskID*/, string/*subject data*/> GetTasksSubjectData(Tasks inTasks)
        {
            Dictionary<int, string> rslt = new Dictionary<int, string>();
            if (inTasks != null)
            {
                List<int> subjectIDs = new List<int>();
                foreach (Task t in inTasks)
                {
                    // Task IDs are the lookup keys, matching the taskID keys of the returned
                    // dictionary. Null or empty input returns an empty dictionary without calling
                    // DAL.
                    subjectIDs.Add(t.TaskID);
                }
                if (subjectIDs.Count > 0)
                {
                    rslt = DAL.GetTasksSubjectData(subjectIDs.ToArray());
                }
            }
            return rslt;
        }

        public Tasks GetTasks(DateTime inUpToDate)
        {
            return DAL.GetTasks(inUpToDate);
        }

        public void SubjectCanceledTask(Task ioTask)
        {
            // Status is set on the caller's object before storing, so the caller also sees
            // Canceled.
            ioTask.Status = eTaskStatus.Canceled;
            if (IsTaskIsInUserTask(ioTask.TaskID))
            {
                DAL.UpdateUserTask(ioTask);
            }
            else
            {
                DAL.MoveTaskToUserTask(ioTask);
            }
        }

        /// <summary>
        /// True when at least one user-task row has this task ID. This decides between updating in
        /// place and moving the task.
        /// </summary>
        private bool IsTaskIsInUserTask(int inTaskID)
        {
            bool rslt = false;
            TaskFilter filter = new TaskFilter();
            filter.TaskIDs = new int[] { inTaskID };
            if (DAL.GetUserTaskCount(filter) > 0)
            {
                rslt = true;
            }
            return rslt;
        }

        public int GetUserTaskCount(TaskFilter inFilter)
        {
            return DAL.GetUserTaskCount(inFilter);
        }

        public WebServices.Services.Clients.ItemVerInfo[] GetBatchInfos()
        {
            List<WebServices.Services.Clients.ItemVerInfo> rslt = new List<WebServices.Services.Clients.ItemVerInfo>();
            TaskIDVersionForUser[] fileInfos = DAL.GetTaskBatchesVersions();
            if (fileInfos != null)
            {
                foreach (TaskIDVersionForUser fi in fileInfos)
                {
                    WebServices.Services.Clients.ItemVerInfo verInfo = new WebServices.Services.Clients.ItemVerInfo();
                    verInfo.Type = WebServices.Services.Clients.eItemType.TaskBatch;
                    // Batches not marked ForUser report version -1 instead of their stored
                    // version.
                    verInfo.Version = fi.ForUser ? fi.Version : -1;
                    verInfo.ItemIDInt = fi.ID;
                    rslt.Add(verInfo);
                }
            }
            return rslt.ToArray();
        }

        public void Update(DataSet inPackageDS, WebServices.Services.Clients.ItemRemovingInfo[] inRemoveInfos)
        {
            //deleting removed ones
            List<int> taskBatchIDsToRemove = new List<int>();
            // inRemoveInfos must not be null, because foreach throws on a null array. Only
            // TaskBatch entries are collected.
            foreach (WebServices.Services.Clients.ItemRemovingInfo removingInfo in inRemoveInfos)
            {
                if (removingInfo.Type == WebServices.Services.Clients.eItemType.TaskBatch)
                {
                    taskBatchIDsToRemove.Add(removingInfo.ItemIDInt);
                }
            }

            if (taskBatchIDsToRemove.Count > 0)
            {
                int[] removedTaskBatchIDs = taskBatchIDsToRemove.ToArray();
                // The same batch-ID array is handed to all three deletions.
                DAL.DeleteTaskBatches(removedTaskBatchIDs, null);
                DAL.DeleteTasks(removedTaskBatchIDs, null);
                DeleteUserTasks(removedTaskBatchIDs);
            }

            //add did not removed ones (will be updated if exist id db)
            DAL.AddTaskBatches(inPackageDS, null);
            DAL.AddTasks(inPackageDS, null);

            //deleting all tasks that are already in UserTasks
            DAL.DeleteTasksWhenAlreadyInUserTasks(null);
        }

        public void SubjectsDeleted(int[] inSubjects)
        {
            // One filter is reused across three calls, and each step resets the fields it must not
            // inherit. Step one detaches completed or assigned Assigned/Alternative tasks of the
            // given subjects and clears their subject. Step two sets Status to null to delete
            // UserInitiated tasks of those subjects in any status. Step three sets SubjectIDs to
            // null to move every detached Assigned user task back, including those detached in
            // step one.
            TaskFilter commonFilter = new TaskFilter();
            commonFilter.SubjectIDs = inSubjects;
            commonFilter.Status = new int[] { (int)eTaskStatus.Completed, (int)eTaskStatus.Assigned };
            commonFilter.Type = new int[] { (int)eTaskType.Assigned, (int)eTaskType.Alternative };
            DAL.SetUserTasksStatusAndClearSubjectID(commonFilter, (int)eTaskStatus.SubjectDetached, null, false);

            commonFilter.Status = null;
            commonFilter.Type = new int[] { (int)eTaskType.UserInitiated };
            DAL.DeleteUserTasks(commonFilter, null, false);

            commonFilter.SubjectIDs = null;
            commonFilter.Type = new int[] { (int)eTaskType.Assigned };
            commonFilter.Status = new int[] { (int)eTaskStatus.SubjectDetached };
            DAL.MoveUserTasksToTasks(commonFilter, null, false);
        }

        public void SubjectCompletedTask(Task ioTask, int inSubjectID, bool inCompleted, bool inManuallySet)
        {
            // false sets Assigned. WasSetAsComplete is only ever set to true here, never cleared.
            ioTask.Status = inCompleted ? eTaskStatus.Completed : eTaskStatus.Assigned;
            ioTask.SubjectID = inSubjectID;
            if (inCompleted && inManuallySet)
            {
                ioTask.WasSetAsComplete = true;
            }

            if (IsTaskIsInUserTask(ioTask.TaskID))
            {
                DAL.UpdateUserTask(ioTask);
            }
            else
            {
                DAL.MoveTaskToUserTask(ioTask);
            }
        }

        public void ClearTaskSubjectAndStatus(Task ioTask, string inSubjectDeviceIndex)
        {
            TaskFilter filter = new TaskFilter();
            filter.TaskIDs = new int[] { ioTask.TaskID };
            // The comment is added only when the status change reports success. Any failure while
            // building or saving the comment is swallowed, and the status change stands.
            if (DAL.SetUserTasksStatusAndClearSubjectID(filter, (int)eTaskStatus.SubjectDetached, null, false))
            {
                try
                {
                    TaskCommentElemt commentElemt = new TaskCommentElemt();
                    commentElemt.DateUTC = DateTime.UtcNow;
                    commentElemt.UserName = UILogic.Instance.Surveyor.mName;
                    commentElemt.Origin = (int)eTaskCommentType.adhoc;
                    commentElemt.CommentText = string.Format("Subject {0} was filtered and was not assigned to task", inSubjectDeviceIndex);
                    ioTask.AddNewUserComment(commentElemt);
                    // The task now exists as a user task, so UpdateTask takes its update branch.
                    UpdateTask(ioTask);
                }
                catch { }
            }
        }

        public void UpdateTask(Task inTask)
        {
            if (IsTaskIsInUserTask(inTask.TaskID))
            {
                DAL.UpdateUserTask(inTask);
            }
            else
            {
                DAL.MoveTaskToUserTask(inTask);
            }
        }

        public void DeleteUserTasks(int[] inTaskIDs)
        {
            TaskFilter filter = new TaskFilter();
            filter.TaskIDs = inTaskIDs;
            DAL.DeleteUserTasks(filter, null, true);
        }

        public Task GetTaskForSubject(int inSubjectID)
        {
            Task rslt = null;
            // Only user tasks are searched, so a task still held only in the task store gives
            // null. When several match, the first is returned.
            TaskFilter filter = new TaskFilter(new int[] { inSubjectID });
            Tasks tasks = DAL.GetUserTasks(filter);
            if (tasks != null && tasks.Count > 0)
            {
                rslt = tasks[0];
            }
            return rslt;
        }

        public int GetSubjectIDForTask(Task inTask, System.Guid inSurveyorID)
        {
            // Matches the task by survey, task ID and surveyor.
            return DAL.GetSubjectIDByTaksID(inTask.SurveyID, inTask.TaskID, inSurveyorID);
        }

        public int GetSubjectServerIDBySubject(Guid inSurveyID, int inSubjectID)
        {
            return DAL.GetSubjectServerIDBySubjectID(inSurveyID, inSubjectID);
        }
    }
}
