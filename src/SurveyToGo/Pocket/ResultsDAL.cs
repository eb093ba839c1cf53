/*
 * Builds the SQL Server Compact commands that write task data on one connection. It creates an
 * insert for Tasks, an insert and an update for UserTasks, a select by due date, a delete by task
 * ID, and an insert for TaskBatches. Each command uses positional "?" markers, so its parameters
 * bind in the order they are added, and adapter parameters take their values from the DataRow
 * column named as the source column. The adapters must already exist before this runs, since every
 * one is dereferenced here.
 */
namespace SurveyToGo.Pocket
{
	#region using
	using System;
	using System.Data.SqlServerCe;
	#endregion
	
	public sealed partial class ResultsDAL
	{
        /// <summary>
        /// Attaches new commands from the given connection to the class's adapter and command
        /// fields, so all of them share that connection and its transaction state. Nothing is
        /// executed or opened here; the commands only run when an adapter updates or a caller
        /// executes them.
        /// </summary>
        private void CreateTaskCommands(SqlCeConnection connection)
        {
            // Maps the adapter's default source table name "Table" to a DataSet table named
            // "Tasks". During Update the adapter therefore reads rows from the DataTable called
            // "Tasks".
            mDbaTasks.TableMappings.Add("Table", "Tasks" );
			// The insert command receives one parameter per column, added below in the same order
			// as the column list. The Tasks table has 33 columns and the VALUES list has 33 "?"
			// markers.
			mDbaTasks.InsertCommand = connection.CreateCommand();
			// The tabs and commas inside these fragments are the only separators between SQL
			// tokens once the strings are joined. Dropping a leading "\t" would glue words
			// together; for example, "Tasks" + "(TaskID," still parses, but "Tasks" + "TaskID"
			// would not. Inserting a column here requires a matching "?" in VALUES and a parameter
			// added at the same position below.
			mDbaTasks.InsertCommand.CommandText = "INSERT INTO Tasks" +
				"\t(TaskID," +
				"\tBatchID," +
				"\tUserID," +
				"\tOrgID," +
				"\tCompleteDate," +
				"\tStatus" +
				", Name," +
				"\tLocationText," +
				"\tLocationStoreID," +
				"\tLocationUnique," +
				"\tInstanceID," +
				"\tCancelInstanceID," +
				"\tCancelCode" +
				", CancelText," +
				"\tDueDate," +
				"\tDayOrder," +
				"\tLinkedTaskID," +
				"\tType," +
				"\tSearchPatternCollectionID," +
				"\tFlags," +
				"\tSubjectID," +
				"\tRecordUpdateDate" +
				", LocationID" +
				", ScenarioID" +
				", ExtRefNum" +
				", FreeScenarioName" +
				", StartDate" +
				", RoundID" +
				", SurveyID" +
				", CommentText" +
				", ExtRefID" +
				", SyncKey" +
				", TaskData" + 
				")" +
				"VALUES" +
				"\t(?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t?," +
				"\t\t?," +
				"\t\t\t\t?," +
				"\t\t?," +
				"\t\t?," +
				"\t\t\t\t?," +
				"\t\t\t\t\t?," +
				"\t\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t\t?," +
				"\t\t?," +
				"\t\t\t\t\t\t\t?," +
				"\t\t?," +
				"\t\t\t?," +
				"\t\t\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
                "\t\t\t?" +
				")";

			// Positional binding means the "@" names are labels only; the first parameter fills
			// the first "?". Moving one Add call shifts every value after it into the wrong
			// column. The fourth argument names the DataRow column whose current value the adapter
			// sends for an inserted row.
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@TaskID", System.Data.SqlDbType.Int, 4, "TaskID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@BatchID", System.Data.SqlDbType.Int, 4, "BatchID"));
			// Text parameters pass size 0, so no fixed length is declared and the length is taken
			// from each value.
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@UserID", System.Data.SqlDbType.NVarChar, 0, "UserID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@OrgID", System.Data.SqlDbType.NVarChar, 0, "OrgID"));
			// Date columns use DateTime with a declared size of 8.
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CompleteDate", System.Data.SqlDbType.DateTime, 8, "CompleteDate"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@Status", System.Data.SqlDbType.Int, 4, "Status"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@Name", System.Data.SqlDbType.NVarChar, 0, "Name"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationText", System.Data.SqlDbType.NVarChar, 0, "LocationText"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationStoreID", System.Data.SqlDbType.Int, 4, "LocationStoreID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationUnique", System.Data.SqlDbType.NVarChar, 0, "LocationUnique"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@InstanceID", System.Data.SqlDbType.Int, 4, "InstanceID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CancelInstanceID", System.Data.SqlDbType.Int, 4, "CancelInstanceID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CancelCode", System.Data.SqlDbType.Int, 4, "CancelCode"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CancelText", System.Data.SqlDbType.NVarChar, 0, "CancelText"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@DueDate", System.Data.SqlDbType.DateTime, 8, "DueDate"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@DayOrder", System.Data.SqlDbType.Int, 4, "DayOrder"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LinkedTaskID", System.Data.SqlDbType.Int, 4, "LinkedTaskID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@Type", System.Data.SqlDbType.Int, 4, "Type"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@SearchPatternCollectionID", System.Data.SqlDbType.Int, 4, "SearchPatternCollectionID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@Flags", System.Data.SqlDbType.Int, 4, "Flags"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@SubjectID", System.Data.SqlDbType.Int, 4, "SubjectID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@RecordUpdateDate", System.Data.SqlDbType.DateTime, 8, "RecordUpdateDate"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationID", System.Data.SqlDbType.Int, 4, "LocationID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@ScenarioID", System.Data.SqlDbType.Int, 4, "ScenarioID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@ExtRefNum", System.Data.SqlDbType.NVarChar, 0, "ExtRefNum"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@FreeScenarioName", System.Data.SqlDbType.NVarChar, 0, "FreeScenarioName"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@StartDate", System.Data.SqlDbType.DateTime, 8, "StartDate"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@RoundID", System.Data.SqlDbType.Int, 4, "RoundID"));
			// SurveyID is sent as a GUID with size 0, while SyncKey further down declares 16, the
			// byte length of a GUID.
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@SurveyID", System.Data.SqlDbType.UniqueIdentifier, 0, "SurveyID"));
			// CommentText is NText rather than NVarChar, unlike the short text fields above.
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CommentText", System.Data.SqlDbType.NText, 0, "CommentText"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@ExtRefID", System.Data.SqlDbType.Int, 4, "ExtRefID"));
			mDbaTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@SyncKey", System.Data.SqlDbType.UniqueIdentifier, 16, "SyncKey"));
			// TaskData is the only text parameter in this command with a declared size: 256
			// instead of 0.
			mDbaTasks.InsertCommand.Parameters.Add( new SqlCeParameter( "@TaskData", System.Data.SqlDbType.NVarChar, 256, "TaskData" ) );
            
            // This adapter also maps "Table" to the DataSet table "Tasks", not "UserTasks". As a
            // result, a DataTable named "Tasks" is read whether rows go to Tasks or to UserTasks.
            // Its rows must also carry an AppendCommentText column, which only this adapter reads.
            mDbaUserTasks.TableMappings.Add("Table", "Tasks");
            mDbaUserTasks.InsertCommand = connection.CreateCommand();
            // Same column list as the Tasks insert, plus AppendCommentText after CommentText, for
            // 34 columns and 34 "?" markers. Any change to the shared columns must be made in both
            // inserts and in the update below to keep the two tables aligned.
            mDbaUserTasks.InsertCommand.CommandText = "INSERT INTO UserTasks" +
                "\t(TaskID," +
                "\tBatchID," +
                "\tUserID," +
                "\tOrgID," +
                "\tCompleteDate," +
                "\tStatus" +
                ", Name," +
                "\tLocationText," +
                "\tLocationStoreID," +
                "\tLocationUnique," +
                "\tInstanceID," +
                "\tCancelInstanceID," +
                "\tCancelCode" +
                ", CancelText," +
                "\tDueDate," +
                "\tDayOrder," +
                "\tLinkedTaskID," +
                "\tType," +
                "\tSearchPatternCollectionID," +
                "\tFlags," +
                "\tSubjectID," +
                "\tRecordUpdateDate" +
                ", LocationID" +
                ", ScenarioID" +
                ", ExtRefNum" +
                ", FreeScenarioName" +
                ", StartDate" +
                ", RoundID" +
                ", SurveyID" +
                ", CommentText" +
                ", AppendCommentText" +
                ", ExtRefID" +
                ", SyncKey" +
                ", TaskData" +
				")" +
				"VALUES" +
				"\t(?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t?," +
				"\t\t?," +
				"\t\t\t\t?," +
				"\t\t?," +
				"\t\t?," +
				"\t\t\t\t?," +
				"\t\t\t\t\t?," +
				"\t\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t\t?," +
				"\t\t?," +
				"\t\t\t\t\t\t\t?," +
				"\t\t?," +
				"\t\t\t?," +
				"\t\t\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t?," +
				"\t\t\t\t\t?," +
				"\t\t?," +
                "\t\t\t?," +
                "\t\t\t?," +
                "\t\t\t?," +
				"\t\t\t\t\t?," +
				"\t\t ?," +
				"\t\t\t?" +
				")";

				// Identical to the Tasks parameter list up to CommentText. AppendCommentText is
				// inserted next, so ExtRefID, SyncKey and TaskData each move one position later
				// than in the Tasks insert.
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@TaskID", System.Data.SqlDbType.Int, 4, "TaskID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@BatchID", System.Data.SqlDbType.Int, 4, "BatchID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@UserID", System.Data.SqlDbType.NVarChar, 0, "UserID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@OrgID", System.Data.SqlDbType.NVarChar, 0, "OrgID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CompleteDate", System.Data.SqlDbType.DateTime, 8, "CompleteDate"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@Status", System.Data.SqlDbType.Int, 4, "Status"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@Name", System.Data.SqlDbType.NVarChar, 0, "Name"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationText", System.Data.SqlDbType.NVarChar, 0, "LocationText"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationStoreID", System.Data.SqlDbType.Int, 4, "LocationStoreID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationUnique", System.Data.SqlDbType.NVarChar, 0, "LocationUnique"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@InstanceID", System.Data.SqlDbType.Int, 4, "InstanceID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CancelInstanceID", System.Data.SqlDbType.Int, 4, "CancelInstanceID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CancelCode", System.Data.SqlDbType.Int, 4, "CancelCode"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CancelText", System.Data.SqlDbType.NVarChar, 0, "CancelText"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@DueDate", System.Data.SqlDbType.DateTime, 8, "DueDate"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@DayOrder", System.Data.SqlDbType.Int, 4, "DayOrder"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LinkedTaskID", System.Data.SqlDbType.Int, 4, "LinkedTaskID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@Type", System.Data.SqlDbType.Int, 4, "Type"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@SearchPatternCollectionID", System.Data.SqlDbType.Int, 4, "SearchPatternCollectionID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@Flags", System.Data.SqlDbType.Int, 4, "Flags"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@SubjectID", System.Data.SqlDbType.Int, 4, "SubjectID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@RecordUpdateDate", System.Data.SqlDbType.DateTime, 8, "RecordUpdateDate"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationID", System.Data.SqlDbType.Int, 4, "LocationID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@ScenarioID", System.Data.SqlDbType.Int, 4, "ScenarioID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@ExtRefNum", System.Data.SqlDbType.NVarChar, 0, "ExtRefNum"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@FreeScenarioName", System.Data.SqlDbType.NVarChar, 0, "FreeScenarioName"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@StartDate", System.Data.SqlDbType.DateTime, 8, "StartDate"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@RoundID", System.Data.SqlDbType.Int, 4, "RoundID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@SurveyID", System.Data.SqlDbType.UniqueIdentifier, 0, "SurveyID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@CommentText", System.Data.SqlDbType.NText, 0, "CommentText"));
				// Added directly after CommentText to match the position of AppendCommentText in
				// the column list.
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@AppendCommentText", System.Data.SqlDbType.NText, 0, "AppendCommentText"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@ExtRefID", System.Data.SqlDbType.Int, 4, "ExtRefID"));
				mDbaUserTasks.InsertCommand.Parameters.Add(new SqlCeParameter("@SyncKey", System.Data.SqlDbType.UniqueIdentifier, 16, "SyncKey"));
				mDbaUserTasks.InsertCommand.Parameters.Add( new SqlCeParameter( "@TaskData", System.Data.SqlDbType.NVarChar, 256, "TaskData" ) );

				// The update lets the adapter write back modified UserTasks rows. Its WHERE clause
				// matches on TaskID only, so no other columns are checked for concurrent changes.
				mDbaUserTasks.UpdateCommand = connection.CreateCommand();
				// SET lists every column except TaskID in insert order, and TaskID's "?" comes
				// last in the WHERE clause. The parameters below follow that order, so the key
				// parameter must remain the final Add.
				mDbaUserTasks.UpdateCommand.CommandText = "Update UserTasks" +
					"\tSET BatchID = ?," +
					"\tUserID = ? ," +
					"\tOrgID = ?," +
					"\tCompleteDate = ?," +
					"\tStatus = ?" +
					", Name = ?," +
					"\tLocationText = ?," +
					"\tLocationStoreID = ?," +
					"\tLocationUnique = ?," +
					"\tInstanceID = ?," +
					"\tCancelInstanceID = ?" +
					", CancelCode = ?" +
					", CancelText = ?," +
					"\tDueDate = ?," +
					"\tDayOrder = ?," +
					"\tLinkedTaskID = ?," +
					"\tType = ?," +
					"\tSearchPatternCollectionID = ?" +
					", Flags = ?," +
					"\tSubjectID = ?," +
					"\tRecordUpdateDate = ?" +
					", LocationID = ?" +
					", ScenarioID = ?" +
					", ExtRefNum = ?" +
					", FreeScenarioName = ?" +
					", StartDate = ?" +
					", RoundID = ?" +
					", SurveyID = ?" +
					", CommentText = ?" +
					", AppendCommentText = ?" +
					", ExtRefID = ?" +
					", SyncKey = ?" +
					", TaskData = ?" +
					" where TaskID = ?";
					
				// BatchID leads here because TaskID is left out of the SET list. Every SET
				// parameter therefore sits one position earlier than in the UserTasks insert.
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@BatchID", System.Data.SqlDbType.Int, 4, "BatchID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@UserID", System.Data.SqlDbType.NVarChar, 0, "UserID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@OrgID", System.Data.SqlDbType.NVarChar, 0, "OrgID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@CompleteDate", System.Data.SqlDbType.DateTime, 8, "CompleteDate"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@Status", System.Data.SqlDbType.Int, 4, "Status"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@Name", System.Data.SqlDbType.NVarChar, 0, "Name"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@LocationText", System.Data.SqlDbType.NVarChar, 0, "LocationText"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@LocationStoreID", System.Data.SqlDbType.Int, 4, "LocationStoreID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@LocationUnique", System.Data.SqlDbType.NVarChar, 0, "LocationUnique"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@InstanceID", System.Data.SqlDbType.Int, 4, "InstanceID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@CancelInstanceID", System.Data.SqlDbType.Int, 4, "CancelInstanceID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@CancelCode", System.Data.SqlDbType.Int, 4, "CancelCode"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@CancelText", System.Data.SqlDbType.NVarChar, 0, "CancelText"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@DueDate", System.Data.SqlDbType.DateTime, 8, "DueDate"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@DayOrder", System.Data.SqlDbType.Int, 4, "DayOrder"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@LinkedTaskID", System.Data.SqlDbType.Int, 4, "LinkedTaskID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@Type", System.Data.SqlDbType.Int, 4, "Type"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@SearchPatternCollectionID", System.Data.SqlDbType.Int, 4, "SearchPatternCollectionID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@Flags", System.Data.SqlDbType.Int, 4, "Flags"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@SubjectID", System.Data.SqlDbType.Int, 4, "SubjectID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@RecordUpdateDate", System.Data.SqlDbType.DateTime, 8, "RecordUpdateDate"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@LocationID", System.Data.SqlDbType.Int, 4, "LocationID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@ScenarioID", System.Data.SqlDbType.Int, 4, "ScenarioID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@ExtRefNum", System.Data.SqlDbType.NVarChar, 0, "ExtRefNum"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@FreeScenarioName", System.Data.SqlDbType.NVarChar, 0, "FreeScenarioName"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@StartDate", System.Data.SqlDbType.DateTime, 8, "StartDate"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@RoundID", System.Data.SqlDbType.Int, 4, "RoundID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@SurveyID", System.Data.SqlDbType.UniqueIdentifier, 0, "SurveyID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@CommentText", System.Data.SqlDbType.NText, 0, "CommentText"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@AppendCommentText", System.Data.SqlDbType.NText, 0, "AppendCommentText"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@ExtRefID", System.Data.SqlDbType.Int, 4, "ExtRefID"));
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@SyncKey", System.Data.SqlDbType.UniqueIdentifier, 16, "SyncKey"));
				mDbaUserTasks.UpdateCommand.Parameters.Add( new SqlCeParameter( "@TaskData", System.Data.SqlDbType.NVarChar, 256, "TaskData" ) );
				// The key parameter reads TaskID's Original row version, not the current one. If
				// TaskID was changed in the DataSet, the WHERE clause still finds the stored row
				// by its old ID. The remaining arguments give size 4, not nullable, precision and
				// scale 0, and an initial value of 0.
				mDbaUserTasks.UpdateCommand.Parameters.Add(new SqlCeParameter("@TaskID", System.Data.SqlDbType.Int, 4, false, ((System.Byte)(0)), ((System.Byte)(0)), "TaskID", System.Data.DataRowVersion.Original, ((object)(0))));

				// Standalone command whose SQL text comes from a constant. It is not attached to
				// any adapter, so its parameters are bound to no row. The code that executes it
				// sets their values.
				mCmdSelTaskToDue = connection.CreateCommand();
                mCmdSelTaskToDue.CommandText = kSqlCmdSelTasksToDate;
                // Two separate date parameters are declared because the query takes two markers,
                // one for Tasks and one for UserTasks. Both must be given a value, and in this
                // order, since binding is positional.
                mCmdSelTaskToDue.Parameters.Add(new SqlCeParameter("@DueDateTasks", System.Data.SqlDbType.DateTime, 8, "DueDate"));
                mCmdSelTaskToDue.Parameters.Add(new SqlCeParameter("@DueDateUserTasks", System.Data.SqlDbType.DateTime, 8, "DueDate"));

				// Delete command built from a constant SQL text with a single TaskID parameter.
				// Like the due-date select, it is run directly rather than through an adapter.
				mCmdDelTaskByID = connection.CreateCommand();
				mCmdDelTaskByID.CommandText = kSqlCmdDelTaskByID;
				mCmdDelTaskByID.Parameters.Add(new SqlCeParameter("@TaskID", System.Data.SqlDbType.Int, 4, "TaskID"));

				// Maps "Table" to the DataSet table "TaskBatches", so this adapter reads batch
				// rows from that DataTable. It is separate from the "Tasks" table used by the two
				// task adapters.
				mDbaTaskBatches.TableMappings.Add("Table", "TaskBatches");
				mDbaTaskBatches.InsertCommand = connection.CreateCommand();
				// Insert only, with 14 columns and 14 "?" markers, relying on the same tab
				// separators as the task commands. This adapter gets no update command here.
				mDbaTaskBatches.InsertCommand.CommandText = "INSERT INTO TaskBatches" +
					"\t(BatchID," +
					"\tAssigner," +
					"\tOrgID," +
					"\tCreationDate," +
					"\tStatus" +
					", Behavior," +
					"\tVersion," +
					"\tName," +
					"\tDescription," +
					"\tUpdateDate," +
					"\tCompleteDate," +
					"\tFlags" +
					", ExtRefID" +
					", LocationStoreID" +
					")" +
					"VALUES" +
					"\t(?," +
					"\t\t\t?," +
					"\t\t\t?," +
					"\t\t?," +
					"\t\t\t\t?," +
					"\t\t?," +
					"\t\t\t?," +
					"\t\t\t?," +
					"\t\t?," +
					"\t\t\t\t?," +
					"\t\t\t?," +
					"\t\t\t\t?," +
					"\t\t\t?," +
					"\t\t\t?" +
					")";

					// Added in column-list order for the same positional binding; BatchID must
					// stay first to fill the first "?".
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@BatchID", System.Data.SqlDbType.Int, 4, "BatchID"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@Assigner", System.Data.SqlDbType.NVarChar, 0, "Assigner"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@OrgID", System.Data.SqlDbType.NVarChar, 0, "OrgID"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@CreationDate", System.Data.SqlDbType.DateTime, 8, "CreationDate"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@Status", System.Data.SqlDbType.Int, 4, "Status"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@Behavior", System.Data.SqlDbType.Int, 4, "Behavior"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@Version", System.Data.SqlDbType.Int, 4, "Version"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@Name", System.Data.SqlDbType.NVarChar, 0, "Name"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@Description", System.Data.SqlDbType.NVarChar, 0, "Description"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, "UpdateDate"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@CompleteDate", System.Data.SqlDbType.DateTime, 8, "CompleteDate"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@Flags", System.Data.SqlDbType.Int, 4, "Flags"));
					// In this table ExtRefID is sent as text with a declared size of 128. The task
					// commands send their ExtRefID as Int, so batch and task rows carry this
					// column as different types.
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@ExtRefID", System.Data.SqlDbType.NVarChar, 128, "ExtRefID"));
					mDbaTaskBatches.InsertCommand.Parameters.Add(new SqlCeParameter("@LocationStoreID", System.Data.SqlDbType.Int, 4, "LocationStoreID"));
        }
	}
}
