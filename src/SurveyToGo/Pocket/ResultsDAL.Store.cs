namespace SurveyToGo.Pocket
{
	#region using
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlServerCe;
	using System.IO;
	using System.Text;
	using SurveyToGo.Logic;
	using SurveyToGo.Pocket.ClientCommon;
	using SurveyToGo.Pocket.ExtraTools;
	#endregion

	// Tasks, attachments, quotas, globals, settings, action log, misc data, measurements and upkeep.
	public sealed partial class ResultsDAL
	{
		#region tasks
		private void EnsureTaskCommands(SqlCeConnection inConnection)
		{
			if (!mTaskCommandsCreated)
			{
				CreateTaskCommands(inConnection);
				mTaskCommandsCreated = true;
			}
		}

		private static string TaskWhere(TaskFilter inFilter, bool inAllUsers, List<object> ioValues)
		{
			string where = "1 = 1";
			string userID = inFilter != null ? inFilter.UserID : null;
			if (userID == null && !inAllUsers && !string.IsNullOrEmpty(WebServices.Clients.UserID))
				userID = WebServices.Clients.UserID;
			if (userID != null)
			{
				where += " AND UserID = ?";
				ioValues.Add(userID);
			}
			if (inFilter != null)
			{
				if (inFilter.Status != null)
					where += " AND Status IN " + InList(inFilter.Status, ioValues);
				if (inFilter.Type != null)
					where += " AND Type IN " + InList(inFilter.Type, ioValues);
				if (inFilter.SubjectIDs != null)
					where += " AND SubjectID IN " + InList(inFilter.SubjectIDs, ioValues);
				if (inFilter.TaskIDs != null)
					where += " AND TaskID IN " + InList(inFilter.TaskIDs, ioValues);
				if (inFilter.InstanceID > 0)
				{
					where += " AND InstanceID = ?";
					ioValues.Add(inFilter.InstanceID);
				}
			}
			return where.Replace("IN ()", "IN (-1)");
		}

		private static Tasks ToTasks(DataTable inTable)
		{
			inTable.TableName = "Tasks";
			// Task reads its text columns by casting, so an empty text comes back as "" rather than NULL
			foreach (DataRow row in inTable.Rows)
				foreach (DataColumn col in inTable.Columns)
					if (col.DataType == typeof(string) && row[col] is DBNull)
						row[col] = string.Empty;
			DataSet ds = new DataSet();
			ds.Tables.Add(inTable);
			Tasks tasks = new Tasks();
			tasks.LoadFromDataSet(ds);
			return tasks;
		}

		private static Tasks SelectTasks(string inTable, TaskFilter inFilter)
		{
			List<object> values = new List<object>();
			string where = TaskWhere(inFilter, true, values);
			return ToTasks(Fill(inTable, "SELECT * FROM " + inTable + " WHERE " + where, values.ToArray()));
		}

		private static int CountTasks(string inTable, TaskFilter inFilter)
		{
			List<object> values = new List<object>();
			string where = TaskWhere(inFilter, true, values);
			return ScalarInt("SELECT COUNT(*) FROM " + inTable + " WHERE " + where, values.ToArray());
		}

		public Tasks GetTasks(TaskFilter inFilter) { return SelectTasks("Tasks", inFilter); }
		public Tasks GetUserTasks(TaskFilter inFilter) { return SelectTasks("UserTasks", inFilter); }
		public int GetTasksCount(TaskFilter inFilter) { return CountTasks("Tasks", inFilter); }
		public int GetUserTaskCount(TaskFilter inFilter) { return CountTasks("UserTasks", inFilter); }

		/// <summary>Tasks and user tasks due up to the date.</summary>
		public Tasks GetTasks(DateTime inUpToDate)
		{
			return Run(null, false, (c, t) =>
			{
				EnsureTaskCommands(c);
				mCmdSelTaskToDue.Transaction = t;
				mCmdSelTaskToDue.Parameters[0].Value = inUpToDate;
				mCmdSelTaskToDue.Parameters[1].Value = inUpToDate;
				DataTable table = new DataTable("Tasks");
				using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(mCmdSelTaskToDue))
					DBConnection.Fill(adapter, table);
				return ToTasks(table);
			});
		}

		private static DataSet TaskSet(Task inTask, bool inModified)
		{
			Tasks tasks = new Tasks();
			tasks.Add(inTask);
			DataSet ds = new DataSet();
			if (inModified)
				tasks.SaveToDataSetModified(ref ds);
			else
				tasks.SaveToDataSet(ref ds);
			return ds;
		}

		private bool UpdateWithAdapter(SqlCeDataAdapter inAdapter, DataSet inSet, SqlCeTransaction inTrans, SqlCeConnection inConnection)
		{
			EnsureTaskCommands(inConnection);
			DBUtils.AttachTrans(inAdapter, inTrans);
			try
			{
				inAdapter.Update(inSet);
				return true;
			}
			finally
			{
				DBUtils.DetachTrans(inAdapter);
			}
		}

		public bool UpdateUserTask(Task inTask)
		{
			DataSet ds = TaskSet(inTask, true);
			Task kept = null;
			bool retVal = Run(null, true, (c, t) =>
			{
				kept = KeptTask(c, t, "UserTasks", inTask.TaskID);
				return UpdateWithAdapter(mDbaUserTasks, ds, t, c);
			});
			LogTaskChanges(inTask, kept);
			return retVal;
		}

		/// <summary>A task the user acted on moves from the received tasks to the user's tasks.</summary>
		public bool MoveTaskToUserTask(Task inTask)
		{
			DataSet ds = TaskSet(inTask, false);
			Task kept = null;
			bool retVal = Run(null, true, (c, t) =>
			{
				EnsureTaskCommands(c);
				kept = KeptTask(c, t, "Tasks", inTask.TaskID);
				Exec(c, t, "DELETE FROM UserTasks WHERE TaskID = ?", inTask.TaskID);
				UpdateWithAdapter(mDbaUserTasks, ds, t, c);
				mCmdDelTaskByID.Transaction = t;
				mCmdDelTaskByID.Parameters[0].Value = inTask.TaskID;
				DBConnection.ExecuteNonQuery(mCmdDelTaskByID);
				return true;
			});
			LogTask(eSubjectLogAction.Task_MovedToUserTasks, inTask, string.Empty);
			LogTaskChanges(inTask, kept);
			return retVal;
		}

		public TaskIDVersionForUser[] GetTaskBatchesVersions()
		{
			string userID = WebServices.Clients.UserID;
			List<TaskIDVersionForUser> retVal = new List<TaskIDVersionForUser>();
			foreach (DataRow row in Fill("TaskBatches", "SELECT b.BatchID, b.Version, (SELECT COUNT(*) FROM Tasks WHERE BatchID = b.BatchID AND UserID = ?) + (SELECT COUNT(*) FROM UserTasks WHERE BatchID = b.BatchID AND UserID = ?) FROM TaskBatches b", userID, userID).Rows)
			{
				TaskIDVersionForUser info = new TaskIDVersionForUser();
				info.ID = Convert.ToInt32(row[0]);
				info.Version = row[1] is DBNull ? -1 : Convert.ToInt32(row[1]);
				info.ForUser = Convert.ToInt32(row[2]) > 0;
				retVal.Add(info);
			}
			return retVal.ToArray();
		}

		public bool DeleteTaskBatches(int[] inBatchIDs, SqlCeTransaction inTrans)
		{
			if (IsEmpty(inBatchIDs))
				return true;
			List<object> values = new List<object>();
			string sql = "DELETE FROM TaskBatches WHERE BatchID IN " + InList(inBatchIDs, values);
			return Run(inTrans, true, (c, t) => Exec(c, t, sql, values.ToArray()) >= 0);
		}

		public bool DeleteTasks(int[] inBatchIDs, SqlCeTransaction inTrans)
		{
			if (IsEmpty(inBatchIDs))
				return true;
			List<object> values = new List<object>();
			string sql = "DELETE FROM Tasks WHERE BatchID IN " + InList(inBatchIDs, values);
			return Run(inTrans, true, (c, t) => Exec(c, t, sql, values.ToArray()) >= 0);
		}

		/// <summary>Adds the package's rows of the table, replacing the rows kept under the same key.</summary>
		private bool AddPackageRows(DataSet inPackageDS, string inTable, string inKey, SqlCeDataAdapter inAdapter, SqlCeTransaction inTrans)
		{
			if (inPackageDS == null || !inPackageDS.Tables.Contains(inTable))
				return true;
			DataTable rows = inPackageDS.Tables[inTable];
			return Run(inTrans, true, (c, t) =>
			{
				foreach (DataRow row in rows.Rows)
				{
					if (row.RowState == DataRowState.Deleted)
						continue;
					Exec(c, t, "DELETE FROM " + inTable + " WHERE " + inKey + " = ?", row[inKey]);
					if (row.RowState != DataRowState.Added)
					{
						row.AcceptChanges();
						row.SetAdded();
					}
				}
				DataSet one = new DataSet();
				one.Tables.Add(rows.Copy());
				return UpdateWithAdapter(inAdapter, one, t, c);
			});
		}

		public bool AddTaskBatches(DataSet inPackageDS, SqlCeTransaction inTrans)
		{
			return AddPackageRows(inPackageDS, "TaskBatches", "BatchID", mDbaTaskBatches, inTrans);
		}

		public bool AddTasks(DataSet inPackageDS, SqlCeTransaction inTrans)
		{
			bool retVal = AddPackageRows(inPackageDS, "Tasks", "TaskID", mDbaTasks, inTrans);
			if (retVal && inPackageDS != null && inPackageDS.Tables.Contains("Tasks"))
				foreach (DataRow row in inPackageDS.Tables["Tasks"].Rows)
					if (row.RowState != DataRowState.Deleted)
						LogTask(eSubjectLogAction.Task_Synced, Convert.ToInt32(row["TaskID"]), row["SurveyID"] is Guid ? (Guid)row["SurveyID"] : Guid.Empty, (eTaskStatus)Convert.ToInt32(row["Status"]), string.Empty);
			return retVal;
		}

		public bool DeleteTasksWhenAlreadyInUserTasks(SqlCeTransaction inTrans)
		{
			return Run(inTrans, false, (c, t) => Exec(c, t, "DELETE FROM Tasks WHERE TaskID IN (SELECT TaskID FROM UserTasks)") >= 0);
		}

		public bool SetUserTasksStatusAndClearSubjectID(TaskFilter inFilter, int inStatus, SqlCeTransaction inTrans, bool inAllUsers)
		{
			List<object> values = new List<object>();
			values.Add(inStatus);
			string where = TaskWhere(inFilter, inAllUsers, values);
			Tasks changed = null;
			bool retVal = Run(inTrans, false, (c, t) =>
			{
				changed = KeptTasks(c, t, where, values.GetRange(1, values.Count - 1));
				return Exec(c, t, "UPDATE UserTasks SET Status = ?, SubjectID = -1 WHERE " + where, values.ToArray()) > 0;
			});
			foreach (Task task in changed)
				LogTask(eSubjectLogAction.Task_ClearSubjectAndStatusAfterFilter, task.TaskID, task.SurveyID, (eTaskStatus)inStatus, string.Format(", SubjectID[{0}]", task.SubjectID));
			return retVal;
		}

		public bool DeleteUserTasks(TaskFilter inFilter, SqlCeTransaction inTrans, bool inAllUsers)
		{
			List<object> values = new List<object>();
			string where = TaskWhere(inFilter, inAllUsers, values);
			Tasks deleted = null;
			bool retVal = Run(inTrans, false, (c, t) =>
			{
				deleted = KeptTasks(c, t, where, values);
				return Exec(c, t, "DELETE FROM UserTasks WHERE " + where, values.ToArray()) >= 0;
			});
			foreach (Task task in deleted)
				LogTask(eSubjectLogAction.Task_Deleted, task, string.Empty);
			return retVal;
		}

		/// <summary>User tasks that match go back to the received tasks.</summary>
		public bool MoveUserTasksToTasks(TaskFilter inFilter, SqlCeTransaction inTrans, bool inAllUsers)
		{
			List<object> values = new List<object>();
			string where = TaskWhere(inFilter, inAllUsers, values);
			Tasks moved = null;
			bool retVal = Run(inTrans, true, (c, t) =>
			{
				moved = KeptTasks(c, t, where, values);
				Exec(c, t, "DELETE FROM Tasks WHERE TaskID IN (SELECT TaskID FROM UserTasks WHERE " + where + ")", values.ToArray());
				Exec(c, t, "INSERT INTO Tasks SELECT * FROM UserTasks WHERE " + where, values.ToArray());
				return Exec(c, t, "DELETE FROM UserTasks WHERE " + where, values.ToArray()) >= 0;
			});
			foreach (Task task in moved)
				LogTask(eSubjectLogAction.Task_Reset, task, string.Empty);
			return retVal;
		}
		#endregion

		#region task action log
		// the action log codes of the statuses a task change sets (back to New: a reset)
		private static readonly Dictionary<eTaskStatus, eSubjectLogAction> sTaskStatusActions = new Dictionary<eTaskStatus, eSubjectLogAction>
		{
			{ eTaskStatus.InProgress, eSubjectLogAction.Task_InProgress },
			{ eTaskStatus.Completed, eSubjectLogAction.Task_Completed },
			{ eTaskStatus.Canceled, eSubjectLogAction.Task_Canceled },
			{ eTaskStatus.CanceledBySubject, eSubjectLogAction.Task_CanceledBySubject },
			{ eTaskStatus.New, eSubjectLogAction.Task_Reset },
		};

		/// <summary>The task as the table keeps it before a change, or null.</summary>
		private static Task KeptTask(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inTable, int inTaskID)
		{
			Tasks tasks = ToTasks(Fill(inConnection, inTrans, inTable, "SELECT * FROM " + inTable + " WHERE TaskID = ?", inTaskID));
			return tasks.Count > 0 ? tasks[0] : null;
		}

		/// <summary>The user tasks a filtered change takes, read before it.</summary>
		private static Tasks KeptTasks(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inWhere, List<object> inValues)
		{
			return ToTasks(Fill(inConnection, inTrans, "UserTasks", "SELECT * FROM UserTasks WHERE " + inWhere, inValues.ToArray()));
		}

		/// <summary>
		/// Logs what a write changed in the task against the row kept before it: the status it took
		/// and a comment added (with its text), a cancel with its reason.
		/// </summary>
		private static void LogTaskChanges(Task inTask, Task inKept)
		{
			eSubjectLogAction action;
			if (inKept != null && inKept.Status != inTask.Status && sTaskStatusActions.TryGetValue(inTask.Status, out action))
				LogTask(action, inTask, inTask.Status == eTaskStatus.Canceled ? string.Format(", Reason[{0}]", (inTask.CancelText ?? string.Empty).Trim()) : string.Empty);
			TaskCommentElemt[] comments = inTask.GetAppendCommentItems();
			if (comments.Length > 0 && (inTask.AppendCommentText ?? string.Empty) != (inKept == null ? string.Empty : inKept.AppendCommentText ?? string.Empty))
				LogTask(eSubjectLogAction.Task_CommentAdded, inTask, string.Format(", Comment[{0}]", comments[0].CommentText));
		}

		private static void LogTask(eSubjectLogAction inAction, Task inTask, string inDetails)
		{
			LogTask(inAction, inTask.TaskID, inTask.SurveyID, inTask.Status, inDetails);
		}

		/// <summary>Logs a task change in the action log, which the results sync uploads to the server.</summary>
		private static void LogTask(eSubjectLogAction inAction, int inTaskID, Guid inSurveyID, eTaskStatus inStatus, string inDetails)
		{
			ExecuteEngines.SubjectLogManager.AddLog(inAction, inSurveyID, string.Empty, string.Empty, string.Format("TaskID[{0}], Status[{1}]{2}", inTaskID, inStatus, inDetails));
		}
		#endregion

		#region attachments
		static readonly Type[] sAttachTypes = { typeof(int), typeof(string), typeof(int), typeof(Guid), typeof(bool), typeof(int), typeof(int), typeof(string), typeof(string),
			typeof(int), typeof(int), typeof(int), typeof(int), typeof(Guid), typeof(int), typeof(string), typeof(string), typeof(Guid), typeof(string) };

		/// <summary>An empty attachments table, its columns in eMultimediaFilePropsEx order.</summary>
		public DataTable GetEmptyAttachTable()
		{
			DataTable table = new DataTable("Attachments");
			for (int i = 0; i < sAttachTypes.Length; i++)
				table.Columns.Add(((eMultimediaFilePropsEx)i).ToString(), sAttachTypes[i]);
			return table;
		}

		private static void InsertAttachments(SqlCeConnection inConnection, SqlCeTransaction inTrans, DataTable inTable, int inOnlySubjectID)
		{
			DataTable copy = inTable.Clone();
			foreach (DataColumn col in inTable.Columns)
				if (!Enum.IsDefined(typeof(eMultimediaFilePropsEx), col.ColumnName))
					copy.Columns.Remove(col.ColumnName);
			foreach (DataRow row in inTable.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				if (inOnlySubjectID != -1 && !(row[eMultimediaFilePropsEx.SubjectID.ToString()] is int && (int)row[eMultimediaFilePropsEx.SubjectID.ToString()] == inOnlySubjectID))
					continue;
				DataRow newRow = copy.NewRow();
				foreach (DataColumn col in copy.Columns)
					newRow[col.ColumnName] = row[col.ColumnName];
				InsertRow(inConnection, inTrans, "Attachments", newRow, eMultimediaFilePropsEx.ID.ToString());
			}
		}

		public bool AddAttachments(DataTable inTable, SqlCeTransaction inTrans)
		{
			return Run(inTrans, true, (c, t) => { InsertAttachments(c, t, inTable, -1); return true; });
		}

		public bool AddSingleAttachment(MultimediaItem inItem)
		{
			DataTable table = GetEmptyAttachTable();
			DataRow row = table.NewRow();
			inItem.ToRow(row, false);
			table.Rows.Add(row);
			return AddAttachments(table, null);
		}

		/// <summary>Replaces the subject's attachments with the table's rows of that subject.</summary>
		public bool DeleteAndAddAttachements(int inSubjectID, DataTable inTable)
		{
			return Run(null, true, (c, t) =>
			{
				Exec(c, t, "DELETE FROM Attachments WHERE SubjectID = ?", inSubjectID);
				InsertAttachments(c, t, inTable, inSubjectID);
				return true;
			});
		}

		/// <summary>Uploaded subjects' attachments follow them to their server IDs and are due for upload.</summary>
		public bool ChangeSubjectIDAndMark(int[] inOldSubjectIDs, int[] inSubjectIDs)
		{
			return Run(null, true, (c, t) =>
			{
				for (int i = 0; i < inOldSubjectIDs.Length && i < inSubjectIDs.Length; i++)
					Exec(c, t, "UPDATE Attachments SET SubjectID = ?, Uploaded = 1 WHERE SubjectID = ? AND Uploaded = 0", inSubjectIDs[i], inOldSubjectIDs[i]);
				return true;
			});
		}

		public bool DeleteAttachmentsBySubjectIDs(int[] inSubjectIDs, SqlCeTransaction inTrans)
		{
			if (IsEmpty(inSubjectIDs))
				return true;
			List<object> values = new List<object>();
			string sql = "DELETE FROM Attachments WHERE Uploaded = 0 AND SubjectID IN " + InList(inSubjectIDs, values);
			return Run(inTrans, false, (c, t) => Exec(c, t, sql, values.ToArray()) >= 0);
		}

		public bool DeleteAttachments(int[] inIDs)
		{
			if (IsEmpty(inIDs))
				return false;
			List<object> values = new List<object>();
			string sql = "DELETE FROM Attachments WHERE ID IN " + InList(inIDs, values);
			return Exec(sql, values.ToArray()) > 0;
		}

		private const string kSelAttach = "SELECT ID, FullPath, SubjectID, SurveyID, Uploaded, Idx, QuestionID, Name, Description, ByteTransfered, Flags, ServerID, Type, SurveyorID, IterationIdx, DeviceIndex, SurveyName, ClientAssignedID, IterationValue FROM Attachments";

		public DataTable GetSubjectAttachments(int inSubjectID) { return Fill("Attachments", kSelAttach + " WHERE SubjectID = ? AND Uploaded = 0 ORDER BY Idx", inSubjectID); }
		public DataTable GetMarkedAttachments(Guid inSurveyorID) { return Fill("Attachments", kSelAttach + " WHERE Uploaded = 1 AND SurveyorID = ? ORDER BY ID", inSurveyorID); }
		public DataTable GetServerAttachments(Guid inSurveyorID) { return Fill("Attachments", kSelAttach + " WHERE Uploaded = 1 AND ServerID > 0 AND SurveyorID = ? ORDER BY ID", inSurveyorID); }
		public DataTable GetAttachments() { return Fill("Attachments", kSelAttach + " ORDER BY ID"); }

		/// <summary>The surveyor's attachments, those due for upload and/or those still with their subjects.</summary>
		public DataTable GetAttachmentsBySurveyorID(Guid inSurveyorID, bool inMarked, bool inUnmarked)
		{
			string uploaded = inMarked && inUnmarked ? string.Empty : (inMarked ? " AND Uploaded = 1" : " AND Uploaded = 0");
			return Fill("Attachments", kSelAttach + " WHERE SurveyorID = ?" + uploaded + " ORDER BY ID", inSurveyorID);
		}

		public int GetAttachmentsCount(Guid inSurveyID, Guid inSurveyorID)
		{
			return ScalarInt("SELECT COUNT(*) FROM Attachments WHERE SurveyID = ? AND SurveyorID = ? AND Uploaded = 1", inSurveyID, inSurveyorID);
		}

		public int GetReadyToSendAttachmentsCount(Guid inSurveyorID)
		{
			return ScalarInt("SELECT COUNT(*) FROM Attachments WHERE SurveyorID = ? AND Uploaded = 1", inSurveyorID);
		}

		public int GetSubjectAttachmentsCountForQuestion(int inSubjectID, int inQuestionID, string inIterationValue)
		{
			if (inIterationValue == null)
				return ScalarInt("SELECT COUNT(*) FROM Attachments WHERE SubjectID = ? AND Uploaded = 0 AND QuestionID = ?", inSubjectID, inQuestionID);
			return ScalarInt("SELECT COUNT(*) FROM Attachments WHERE SubjectID = ? AND Uploaded = 0 AND QuestionID = ? AND IterationValue = ?", inSubjectID, inQuestionID, inIterationValue);
		}

		public void UpdateAttachmentBytesTransfered(MultimediaItem[] inItems)
		{
			Run(null, true, (c, t) =>
			{
				foreach (MultimediaItem item in inItems)
					Exec(c, t, "UPDATE Attachments SET ByteTransfered = ? WHERE ID = ?", item.BytesTransfered, item.ID);
				return true;
			});
		}

		public void UpdateAttachmentServerID(List<MultimediaItem> inItems)
		{
			Run(null, true, (c, t) =>
			{
				foreach (MultimediaItem item in inItems)
					Exec(c, t, "UPDATE Attachments SET ServerID = ? WHERE ID = ?", item.ServerID, item.ID);
				return true;
			});
		}

		/// <summary>Attachments the server lost are sent again from the start.</summary>
		public void RevertBackToLocals(int[] inServerIDs)
		{
			if (IsEmpty(inServerIDs))
				return;
			List<object> values = new List<object>();
			string sql = "UPDATE Attachments SET ServerID = 0, ByteTransfered = 0 WHERE ServerID IN " + InList(inServerIDs, values);
			Exec(sql, values.ToArray());
		}
		#endregion

		#region server attachment headers
		public SrvAttachHeaders GetSrvAttachHeaders()
		{
			DataSet ds = new DataSet();
			DataTable table = Fill(SrvAttachHeaders.sTableName, "SELECT * FROM SrvAttachHeaders");
			ds.Tables.Add(table);
			SrvAttachHeaders headers = new SrvAttachHeaders();
			headers.LoadFromDataSet(ds);
			return headers;
		}

		public bool WriteAllSrvAttachHeaders(SrvAttachHeaders inHeaders)
		{
			DataSet ds = new DataSet();
			inHeaders.SaveToDataSet(ref ds);
			return Run(null, true, (c, t) =>
			{
				Exec(c, t, "DELETE FROM SrvAttachHeaders");
				if (ds.Tables.Contains(SrvAttachHeaders.sTableName))
					foreach (DataRow row in ds.Tables[SrvAttachHeaders.sTableName].Rows)
						InsertRow(c, t, "SrvAttachHeaders", row);
				return true;
			});
		}

		public bool DeleteSrvAttachHeaders(Guid inAttachID)
		{
			return Exec("DELETE FROM SrvAttachHeaders WHERE AttachmentID = ?", inAttachID) > 0;
		}
		#endregion

		#region quotas
		private static void InsertBuckets(SqlCeConnection inConnection, SqlCeTransaction inTrans, BucketSubject[] inBuckets)
		{
			foreach (BucketSubject bs in inBuckets)
				Exec(inConnection, inTrans, "INSERT INTO SubjectBuckets (InstanceID, SurveyID, UserID, BucketID, SubjectID) VALUES (?, ?, ?, ?, ?)",
					bs.InstanceID, bs.SurveyID, bs.UserID, bs.BucketID, bs.SubjectID);
		}

		public bool WriteAllSubjectBuckets(BucketSubject[] inBuckets)
		{
			return Run(null, true, (c, t) =>
			{
				Exec(c, t, "DELETE FROM SubjectBuckets");
				InsertBuckets(c, t, inBuckets);
				return true;
			});
		}

		public bool SetBucketsForSubject(SqlCeTransaction inTrans, BucketSubject[] inBuckets, int inSubjectID, out int outDeletedCount)
		{
			outDeletedCount = Run(inTrans, true, (c, t) =>
			{
				int deleted = Exec(c, t, "DELETE FROM SubjectBuckets WHERE SubjectID = ?", inSubjectID);
				if (inBuckets != null)
					InsertBuckets(c, t, inBuckets);
				return deleted;
			});
			return true;
		}

		public bool DeleteSubjectsBuckets(int[] inSubjectIDs, SqlCeTransaction inTrans, out int outDeleted)
		{
			outDeleted = 0;
			if (IsEmpty(inSubjectIDs))
				return true;
			List<object> values = new List<object>();
			string sql = "DELETE FROM SubjectBuckets WHERE SubjectID IN " + InList(inSubjectIDs, values);
			outDeleted = Run(inTrans, false, (c, t) => Exec(c, t, sql, values.ToArray()));
			return true;
		}

		/// <summary>The subjects' quota memberships, as the table the server takes.</summary>
		public DataTable GetBucketsDataTableForSubjects(int[] inSubjectIDs)
		{
			List<object> values = new List<object>();
			string sql = "SELECT InstanceID, SurveyID, UserID, BucketID, SubjectID FROM SubjectBuckets WHERE SubjectID IN " + (IsEmpty(inSubjectIDs) ? "(-1)" : InList(inSubjectIDs, values));
			return Fill(BucketSubjects.sTableName, sql, values.ToArray());
		}

		public bool GetBucketInfo(int[] inSubjectIDs, out BucketInfo[] outBuckets, out string outError)
		{
			outBuckets = null;
			outError = string.Empty;
			try
			{
				List<BucketInfo> list = new List<BucketInfo>();
				List<object> values = new List<object>();
				string sql = "SELECT BucketID, SurveyID, COUNT(*) FROM SubjectBuckets WHERE SubjectID IN " + (IsEmpty(inSubjectIDs) ? "(-1)" : InList(inSubjectIDs, values)) + " GROUP BY BucketID, SurveyID";
				foreach (DataRow row in Fill("Buckets", sql, values.ToArray()).Rows)
				{
					BucketInfo info = new BucketInfo();
					info.BucketID = Convert.ToInt32(row[0]);
					info.SurveyID = (Guid)row[1];
					info.Count = Convert.ToInt32(row[2]);
					list.Add(info);
				}
				outBuckets = list.ToArray();
				return true;
			}
			catch (Exception ex)
			{
				outError = ex.Message;
				return false;
			}
		}

		private static string BucketSubjectsWhere(Guid inSurveyID, string inUserID, bool inExcludeIncompleteSubjects, List<object> ioValues)
		{
			string where = "b.SurveyID = ? AND b.UserID = ?";
			ioValues.Add(inSurveyID);
			ioValues.Add(inUserID);
			if (inExcludeIncompleteSubjects)
				where += " AND b.SubjectID IN (SELECT SubjectID FROM Subjects WHERE Completed = 1)";
			return where;
		}

		/// <summary>Kept subjects counting in the bucket, leaving one subject out.</summary>
		public int GetBucketCount(int inBucketID, Guid inSurveyID, string inUserID, int inIgnoreSubjectID, bool inExcludeIncompleteSubjects)
		{
			List<object> values = new List<object>();
			string where = BucketSubjectsWhere(inSurveyID, inUserID, inExcludeIncompleteSubjects, values) + " AND b.BucketID = ? AND b.SubjectID <> ?";
			values.Add(inBucketID);
			values.Add(inIgnoreSubjectID);
			return ScalarInt("SELECT COUNT(*) FROM SubjectBuckets b WHERE " + where, values.ToArray());
		}

		public Dictionary<int, int> GetBucketCounts(Guid inSurveyID, string inUserID, bool inExcludeIncompleteSubjects)
		{
			List<object> values = new List<object>();
			string where = BucketSubjectsWhere(inSurveyID, inUserID, inExcludeIncompleteSubjects, values);
			Dictionary<int, int> retVal = new Dictionary<int, int>();
			foreach (DataRow row in Fill("Buckets", "SELECT b.BucketID, COUNT(*) FROM SubjectBuckets b WHERE " + where + " GROUP BY b.BucketID", values.ToArray()).Rows)
				retVal[Convert.ToInt32(row[0])] = Convert.ToInt32(row[1]);
			return retVal;
		}
		#endregion

		#region globals
		// a global of no survey is kept under Guid.Empty
		public int GetGlobalsCount(Guid? inSurveyID, string inUserID)
		{
			return ScalarInt("SELECT COUNT(*) FROM Globals WHERE SurveyID = ? AND UserID = ?", inSurveyID ?? Guid.Empty, inUserID);
		}

		public List<string> GetGlobalKeys(Guid? inSurveyID, string inUserID)
		{
			List<string> retVal = new List<string>();
			foreach (DataRow row in Fill("Globals", "SELECT VarName FROM Globals WHERE SurveyID = ? AND UserID = ? ORDER BY VarName", inSurveyID ?? Guid.Empty, inUserID).Rows)
				retVal.Add(GetString(row[0]));
			return retVal;
		}

		public string GetGlobal(Guid? inSurveyID, string inUserID, string inName)
		{
			return GetString(Run(null, false, (c, t) => Scalar(c, t, "SELECT Value FROM Globals WHERE SurveyID = ? AND UserID = ? AND VarName = ?", inSurveyID ?? Guid.Empty, inUserID, inName)));
		}

		public void SetGlobal(Guid? inSurveyID, string inUserID, string inName, string inValue)
		{
			Run(null, true, (c, t) =>
			{
				Exec(c, t, "DELETE FROM Globals WHERE SurveyID = ? AND UserID = ? AND VarName = ?", inSurveyID ?? Guid.Empty, inUserID, inName);
				return Exec(c, t, "INSERT INTO Globals (SurveyID, UserID, VarName, Value) VALUES (?, ?, ?, ?)", inSurveyID ?? Guid.Empty, inUserID, inName, inValue);
			});
		}

		public void RemoveGlobal(Guid? inSurveyID, string inUserID, string inName)
		{
			Exec("DELETE FROM Globals WHERE SurveyID = ? AND UserID = ? AND VarName = ?", inSurveyID ?? Guid.Empty, inUserID, inName);
		}

		public bool IsGlobalDefined(Guid? inSurveyID, string inUserID, string inName)
		{
			return ScalarInt("SELECT COUNT(*) FROM Globals WHERE SurveyID = ? AND UserID = ? AND VarName = ?", inSurveyID ?? Guid.Empty, inUserID, inName) > 0;
		}
		#endregion

		#region device settings
		public bool InsDeviceSetting(int inType, string inUserID, string inValue)
		{
			return Run(null, true, (c, t) =>
			{
				Exec(c, t, "DELETE FROM DeviceSettings WHERE Type = ? AND UserID = ?", inType, inUserID ?? string.Empty);
				return Exec(c, t, "INSERT INTO DeviceSettings (Type, UserID, Value) VALUES (?, ?, ?)", inType, inUserID ?? string.Empty, inValue) > 0;
			});
		}

		/// <summary>Reads the setting: true when read, a setting never stored reading as null (DoCheckSID then asks for an SID).</summary>
		public bool GetDeviceSetting(int inType, string inUserID, out string outValue)
		{
			object value = Run(null, false, (c, t) => Scalar(c, t, "SELECT Value FROM DeviceSettings WHERE Type = ? AND UserID = ?", inType, inUserID ?? string.Empty));
			outValue = GetString(value);
			return true;
		}

		/// <summary>Reads the setting, first storing the default when it is not set.</summary>
		public bool GetDeviceSettingOrCreat(eDeviceSetting inType, string inUserID, string inDefault, out string outValue)
		{
			if (GetDeviceSetting((int)inType, inUserID, out outValue) && outValue != null)
				return true;
			outValue = inDefault;
			return InsDeviceSetting((int)inType, inUserID, inDefault);
		}

		/// <summary>The setting's values for every user.</summary>
		public string[] GetDeviceSettingAll(eDeviceSetting inType)
		{
			List<string> retVal = new List<string>();
			foreach (DataRow row in Fill("DeviceSettings", "SELECT Value FROM DeviceSettings WHERE Type = ?", (int)inType).Rows)
				if (!(row[0] is DBNull))
					retVal.Add(GetString(row[0]));
			return retVal.ToArray();
		}
		#endregion

		#region subject action log
		/// <summary>Keeps the action log to its newest lines.</summary>
		public void InitSubjectActionLog()
		{
			int last = (int)GetLastSubjectLogLineID();
			if (last > kMaxActionLogLines)
				Exec("DELETE FROM SubjectActionLog WHERE ID <= ?", last - kMaxActionLogLines);
		}

		public bool AddSubjectActionLog(SubjectActionLog inLog)
		{
			return Exec("INSERT INTO SubjectActionLog (LogDate, UserID, Action, SurveyID, SurveyName, DeviceIndex, Comment, StrDate) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
				inLog.Date, inLog.UserID ?? string.Empty, (int)inLog.Action, inLog.SurveyID, inLog.SurveyName ?? string.Empty, inLog.DeviceIndex ?? string.Empty, inLog.Comment ?? string.Empty, inLog.StrDate) > 0;
		}

		private static SubjectActionLogLines ReadActionLogLines(string inSql, params object[] inValues)
		{
			return Run(null, false, (c, t) =>
			{
				SubjectActionLogLines lines = new SubjectActionLogLines();
				using (SqlCeCommand cmd = MakeCommand(c, t, inSql, inValues))
				using (SqlCeDataReader reader = DBConnection.ExecuteReader(cmd))
				{
					while (reader.Read())
						lines.Add(new SubjectActionLogLine(reader));
				}
				return lines;
			});
		}

		private const string kSelActionLog = " ID, LogDate, UserID, Action, SurveyID, SurveyName, DeviceIndex, Comment, StrDate FROM SubjectActionLog";

		/// <summary>The newest lines of the action log, oldest first, as JSON.</summary>
		public string GetTopSubjectActionLogs()
		{
			SubjectActionLogLines lines = ReadActionLogLines("SELECT TOP " + kMaxActionLogLines + kSelActionLog + " ORDER BY ID DESC");
			lines.Reverse();
			return lines.ToJson();
		}

		/// <summary>
		/// Up to inChunkSize lines after ioFromLine, as JSON, or null when there are none;
		/// ioFromLine moves to the last line read.
		/// </summary>
		public string ReadSubjectActionLogLines(ref int ioFromLine, int inChunkSize)
		{
			SubjectActionLogLines lines = ReadActionLogLines("SELECT TOP (?)" + kSelActionLog + " WHERE ID > ? ORDER BY ID", inChunkSize, ioFromLine);
			if (lines.Count == 0)
				return null;
			ioFromLine = lines[lines.Count - 1].ID;
			return lines.ToJson();
		}

		public long GetLastSubjectLogLineID()
		{
			return ScalarInt("SELECT MAX(ID) FROM SubjectActionLog");
		}

		/// <summary>Per day: interviews started, canceled and uploaded in the survey by the user.</summary>
		public List<ExecuteEngines.SubjectLogManager.ActionLogHistory> GetSubjectLogHistoryForSurvey(Guid inSurveyID, string inUserID)
		{
			SortedDictionary<DateTime, int[]> days = new SortedDictionary<DateTime, int[]>();
			DataTable table = Fill("SubjectActionLog", "SELECT LogDate, Action FROM SubjectActionLog WHERE SurveyID = ? AND UserID = ? AND Action IN (?, ?, ?)",
				inSurveyID, inUserID, (int)eSubjectLogAction.Started, (int)eSubjectLogAction.Cancled, (int)eSubjectLogAction.Uploaded);
			foreach (DataRow row in table.Rows)
			{
				DateTime day = ((DateTime)row[0]).Date;
				eSubjectLogAction action = (eSubjectLogAction)Convert.ToInt32(row[1]);
				int[] counts;
				if (!days.TryGetValue(day, out counts))
					days[day] = counts = new int[3];
				counts[action == eSubjectLogAction.Started ? 0 : (action == eSubjectLogAction.Cancled ? 1 : 2)]++;
			}
			List<ExecuteEngines.SubjectLogManager.ActionLogHistory> retVal = new List<ExecuteEngines.SubjectLogManager.ActionLogHistory>();
			foreach (KeyValuePair<DateTime, int[]> day in days)
				retVal.Add(new ExecuteEngines.SubjectLogManager.ActionLogHistory(day.Value[0], day.Value[1], day.Value[2], day.Key));
			return retVal;
		}
		#endregion

		#region misc data
		public bool WriteMiscData(MiscDataMgr.BaseMiscData inData, Guid inSurveyorID)
		{
			return Exec("INSERT INTO MiscData (UserID, SurveyorID, DateInserted, Type, DataXML, Retry, Marked) VALUES (?, ?, ?, ?, ?, ?, ?)",
				inData.UserID, inSurveyorID, inData.DateInserted, inData.Type, inData.DataXML, inData.Retry, false) > 0;
		}

		private static string MiscWhere(int? inType, Guid inSurveyorID, List<object> ioValues)
		{
			ioValues.Add(inSurveyorID);
			if (inType == null)
				return "SurveyorID = ?";
			ioValues.Add(inType.Value);
			return "SurveyorID = ? AND Type = ?";
		}

		public int GetMiscDataCount(int? inType, Guid inSurveyorID)
		{
			List<object> values = new List<object>();
			return ScalarInt("SELECT COUNT(*) FROM MiscData WHERE " + MiscWhere(inType, inSurveyorID, values), values.ToArray());
		}

		/// <summary>IDs of the queued items not being sent, oldest first.</summary>
		public List<int> GetMiscDataRange(int? inType, Guid inSurveyorID)
		{
			List<object> values = new List<object>();
			List<int> retVal = new List<int>();
			foreach (DataRow row in Fill("MiscData", "SELECT ID FROM MiscData WHERE Marked = 0 AND " + MiscWhere(inType, inSurveyorID, values) + " ORDER BY ID", values.ToArray()).Rows)
				retVal.Add(Convert.ToInt32(row[0]));
			return retVal;
		}

		/// <summary>Reads the items and marks them as being sent.</summary>
		public MiscDataMgr.BaseMiscData[] GetMiscDataAndMark(int[] inIDs, Guid inSurveyorID)
		{
			if (IsEmpty(inIDs))
				return new MiscDataMgr.BaseMiscData[0];
			List<object> values = new List<object>();
			values.Add(inSurveyorID);
			string where = "SurveyorID = ? AND ID IN " + InList(inIDs, values);
			return Run(null, true, (c, t) =>
			{
				List<MiscDataMgr.BaseMiscData> retVal = new List<MiscDataMgr.BaseMiscData>();
				foreach (DataRow row in Fill(c, t, "MiscData", "SELECT ID, UserID, DateInserted, Type, DataXML, Retry FROM MiscData WHERE " + where + " ORDER BY ID", values.ToArray()).Rows)
				{
					MiscDataMgr.BaseMiscData data = new MiscDataMgr.BaseMiscData();
					data.ID = Convert.ToInt32(row[0]);
					data.UserID = GetString(row[1]);
					data.DateInserted = (DateTime)row[2];
					data.Type = Convert.ToInt32(row[3]);
					data.DataXML = GetString(row[4]);
					data.Retry = row[5] is DBNull ? 0 : Convert.ToInt32(row[5]);
					retVal.Add(data);
				}
				Exec(c, t, "UPDATE MiscData SET Marked = 1 WHERE " + where, values.ToArray());
				return retVal.ToArray();
			});
		}

		/// <summary>Items that failed to send wait for the next try.</summary>
		public void UnMarkMiscData(int[] inIDs, Guid inSurveyorID)
		{
			if (IsEmpty(inIDs))
				return;
			List<object> values = new List<object>();
			values.Add(inSurveyorID);
			string sql = "UPDATE MiscData SET Marked = 0, Retry = Retry + 1 WHERE SurveyorID = ? AND ID IN " + InList(inIDs, values);
			Exec(sql, values.ToArray());
		}

		public void DeleteMiscData(int[] inIDs, Guid inSurveyorID)
		{
			if (IsEmpty(inIDs))
				return;
			List<object> values = new List<object>();
			values.Add(inSurveyorID);
			string sql = "DELETE FROM MiscData WHERE SurveyorID = ? AND ID IN " + InList(inIDs, values);
			Exec(sql, values.ToArray());
		}
		#endregion

		#region surveyor measurements
		public bool GetSurveyorMeasurements(string inUserID, Guid inSurveyID, out SurveyorMeasurements outMeasurements)
		{
			outMeasurements = null;
			DataTable table = Fill("SurveyorMeasurements", "SELECT * FROM SurveyorMeasurements WHERE UserID = ? AND SurveyID = ?", inUserID, inSurveyID);
			if (table.Rows.Count > 0)
				outMeasurements = SurveyorMeasurements.FromRow(table.Rows[0]);
			return true;
		}

		public bool InsertSurveyorMeasurements(SurveyorMeasurements inSM)
		{
			return Exec("INSERT INTO SurveyorMeasurements (UserID, SurveyID, LastUniqueNum, DeviceTime, UpTime, CurrLatitude, CurrLongitude, CurrLocationTime, PrevLatitude, PrevLongitude, PrevLocationTime) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
				inSM.UserID, inSM.SurveyID, inSM.LastUniqueNum, inSM.DeviceTime, inSM.UpTime, inSM.CurrLatitude, inSM.CurrLongitude, inSM.CurrLocationTime, inSM.PrevLatitude, inSM.PrevLongitude, inSM.PrevLocationTime) > 0;
		}

		public bool UpdateSurveyorMeasurements(SurveyorMeasurements inSM)
		{
			return Exec("UPDATE SurveyorMeasurements SET LastUniqueNum = ?, DeviceTime = ?, UpTime = ?, CurrLatitude = ?, CurrLongitude = ?, CurrLocationTime = ?, PrevLatitude = ?, PrevLongitude = ?, PrevLocationTime = ? WHERE UserID = ? AND SurveyID = ?",
				inSM.LastUniqueNum, inSM.DeviceTime, inSM.UpTime, inSM.CurrLatitude, inSM.CurrLongitude, inSM.CurrLocationTime, inSM.PrevLatitude, inSM.PrevLongitude, inSM.PrevLocationTime, inSM.UserID, inSM.SurveyID) > 0;
		}
		#endregion

		#region database upkeep
		private static string ConnectionString(string inPath)
		{
			return "Data Source=" + inPath;
		}

		private static string DataSourcePath()
		{
			return Run(null, false, (c, t) => c.DataSource);
		}

		public void Compact()
		{
			string path = DataSourcePath();
			SqlCeConnection connection = DBConnection.OpenAndLockConnection();
			try
			{
				connection.Close();
				using (SqlCeEngine engine = new SqlCeEngine(ConnectionString(path)))
					engine.Compact(null);
			}
			finally
			{
				DBConnection.CloseAndUnlockConnection(connection);
			}
		}

		/// <summary>Writes a compacted copy of the database to the path, replacing a file there.</summary>
		public void CreateBackup(string inDestPath)
		{
			string path = DataSourcePath();
			if (File.Exists(inDestPath))
				File.Delete(inDestPath);
			SqlCeConnection connection = DBConnection.OpenAndLockConnection();
			try
			{
				connection.Close();
				using (SqlCeEngine engine = new SqlCeEngine(ConnectionString(path)))
					engine.Compact(ConnectionString(inDestPath));
			}
			finally
			{
				DBConnection.CloseAndUnlockConnection(connection);
			}
		}

		/// <summary>A copy of the whole database, opened for reading; outTempFile names the copy.</summary>
		public FileStream GetAllDBFile(out string outTempFile)
		{
			outTempFile = Path.Combine(Path.GetTempPath(), "MainDB_" + Guid.NewGuid().ToString("N") + ".sdf");
			CreateBackup(outTempFile);
			return new FileStream(outTempFile, FileMode.Open, FileAccess.Read);
		}
		#endregion
	}
}
