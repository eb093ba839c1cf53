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
	using SurveyToGo.WebServices.Services.Clients;
	#endregion

	/// <summary>
	/// The local results store (MainDB.sdf): subjects and their answers, attachments, tasks, quotas,
	/// globals, device settings, the subject action log and queued misc data. One instance, reached
	/// through DAL; every call takes the shared connection from DBConnection.
	/// </summary>
	public sealed partial class ResultsDAL
	{
		#region consts
		const string kSqlCmdSelTasksToDate = "SELECT * FROM Tasks WHERE DueDate <= ? UNION ALL SELECT * FROM UserTasks WHERE DueDate <= ?";
		const string kSqlCmdDelTaskByID = "DELETE FROM Tasks WHERE TaskID = ?";

		// Subjects, answers, scores, locations, tasks, task batches, attachment headers and quota
		// memberships keep the columns of their Logic objects, in the same order, so rows load back
		// into the objects by position. Texts compared in queries are nvarchar, other texts ntext.
		static readonly string[] sSchema = new string[]
		{
			"CREATE TABLE Subjects ([SubjectID] int IDENTITY(1,1) PRIMARY KEY, [Name] ntext, [TimeStamp] datetime, [SurveyID] uniqueidentifier, [SurveyorID] uniqueidentifier, [Deleted] int, [Updated] bit, [Completed] bit, [LastVisitedQuesIdx] int, [InstanceID] numeric(18,0), [UserUnique] nvarchar(256), [SubSubjStoreID] nvarchar(256), [SubjStoreID] nvarchar(256), [SubmitTime] datetime, [FilteredOut] int, [SelectedAnswers] ntext, [ExtraBool1] bit, [ExtraBool2] bit, [ExtraInt1] int, [ExtraInt2] int, [QuestionIDsByOrder] ntext, [UploadTime] datetime, [Flags] int, [SubjectData] ntext, [SurveyVersion] int, [ClientSTGVersion] ntext, [SurveyorComment] ntext, [ReviewerComment] ntext, [Status] int, [ReviewTime] datetime, [LocationID] int, [LocationStoreID] int, [ParentSubjectID] int, [RoundID] int, [SerBag] ntext, [Version] int, [VisitStart] datetime, [VisitEnd] datetime, [ExtRefNum] ntext, [ScenarioID] int, [Test] bit, [QAScore] float, [Latitude] float, [Longitude] float, [OrigUTCMins] smallint, [FreeScenarioName] ntext, [SubjectState] int, [SID] int, [UniqueNum] uniqueidentifier, [InProgress] bit, [WaitingForParent] bit, [ServerID] int, [InternalComment] ntext, [RunningIndex] int, [DeviceIndex] int, [SurveyDeviceIndex] int, [TaskID] int, [ReviewerUserID] ntext, [DeviceID] int, [ClientDuration] int, [DeviceIMEI] ntext, [QualityControlFlag] int, [QualityControlComment] ntext, [LastModifiedTime] datetime, [LastModifiedUserID] ntext, [SyncKey] uniqueidentifier, [SupervisorState] int, [SupervisorComment] ntext, [CustomColumnsAsString] ntext, [LastModifiedMediaTime] datetime, [MediaUploadedTime] datetime, [Flags2] bigint, [CanceledOut] int, [ExceededQuota] int, [LastVisitedQuesID] int, [Excluded] bit)",
			"CREATE TABLE SubjectAnswers ([SubjectID] int, [AnswerIdx] int, [Data] ntext, [QuestionID] int, [IsNullAnswer] bit, [Deleted] int, [PrevQuesIdx] int, [Visited] bit, [AnswerType] int, [AdditionalText] ntext, [Flags] int, [TimeStamp] datetime, [OldData] ntext, [IterationIdx] int, [IterationID] int, [IterationValue] ntext, [IterationName] ntext, [AnswerComment] ntext, [TopicsOrder] ntext, [ScaleID] int, [TopicScaleID] int)",
			"CREATE TABLE SubjectScores ([SubjectID] int, [ScoreName] ntext, [Score] numeric(18,4), [IsValid] bit, [QuestionID] int, [ChapterID] int, [Deleted] int, [ScoreID] int)",
			"CREATE TABLE SubjectLocations ([SubjectID] int, [Name] ntext, [Deleted] bit, [Flags] tinyint, [ValueStr] ntext, [ValueInt] int, [ValueDec] numeric(18,4), [ValueText] ntext)",
			"CREATE TABLE Tasks ([TaskID] int, [BatchID] int, [UserID] nvarchar(256), [OrgID] nvarchar(256), [CompleteDate] datetime, [Status] int, [Name] ntext, [LocationText] ntext, [LocationStoreID] int, [LocationUnique] ntext, [InstanceID] int, [CancelInstanceID] int, [CancelCode] int, [CancelText] ntext, [DueDate] datetime, [DayOrder] int, [LinkedTaskID] int, [Type] int, [SearchPatternCollectionID] int, [Flags] int, [SubjectID] int, [RecordUpdateDate] datetime, [LocationID] int, [ScenarioID] int, [ExtRefNum] ntext, [FreeScenarioName] ntext, [StartDate] datetime, [RoundID] int, [SurveyID] uniqueidentifier, [CommentText] ntext, [AppendCommentText] ntext, [ExtRefID] int, [SyncKey] uniqueidentifier, [TaskData] ntext, [Props] ntext)",
			"CREATE TABLE UserTasks ([TaskID] int, [BatchID] int, [UserID] nvarchar(256), [OrgID] nvarchar(256), [CompleteDate] datetime, [Status] int, [Name] ntext, [LocationText] ntext, [LocationStoreID] int, [LocationUnique] ntext, [InstanceID] int, [CancelInstanceID] int, [CancelCode] int, [CancelText] ntext, [DueDate] datetime, [DayOrder] int, [LinkedTaskID] int, [Type] int, [SearchPatternCollectionID] int, [Flags] int, [SubjectID] int, [RecordUpdateDate] datetime, [LocationID] int, [ScenarioID] int, [ExtRefNum] ntext, [FreeScenarioName] ntext, [StartDate] datetime, [RoundID] int, [SurveyID] uniqueidentifier, [CommentText] ntext, [AppendCommentText] ntext, [ExtRefID] int, [SyncKey] uniqueidentifier, [TaskData] ntext, [Props] ntext)",
			"CREATE TABLE TaskBatches ([BatchID] int, [Assigner] ntext, [OrgID] ntext, [CreationDate] datetime, [Status] int, [Behavior] int, [Version] int, [Name] ntext, [Description] ntext, [UpdateDate] datetime, [CompleteDate] datetime, [Flags] int, [ExtRefID] ntext, [LocationStoreID] int, [Props] ntext, [RegionID] int)",
			"CREATE TABLE SrvAttachHeaders ([OrgID] ntext, [AttachmentID] uniqueidentifier, [Name] ntext, [Comments] ntext, [Type] int, [Flags] int, [ExtRefKey] int, [MimeType] ntext, [Version] int, [Length] bigint)",
			"CREATE TABLE SubjectBuckets ([InstanceID] numeric(18,4), [SurveyID] uniqueidentifier, [UserID] nvarchar(256), [BucketID] int, [SubjectID] int)",
			"CREATE TABLE SubjectsArchive ([SubjectID] int, [SurveyID] uniqueidentifier, [SurveyorID] uniqueidentifier, [Name] ntext, [Completed] bit, [ArchiveDate] datetime, [Data] ntext)",
			"CREATE TABLE Attachments ([ID] int IDENTITY(1,1) PRIMARY KEY, [FullPath] ntext, [SubjectID] int, [SurveyID] uniqueidentifier, [Uploaded] bit, [Idx] int, [QuestionID] int, [Name] ntext, [Description] ntext, [ByteTransfered] int, [Flags] int, [ServerID] int, [Type] int, [SurveyorID] uniqueidentifier, [IterationIdx] int, [DeviceIndex] ntext, [SurveyName] ntext, [ClientAssignedID] uniqueidentifier, [IterationValue] nvarchar(256))",
			"CREATE TABLE Surveyors ([SurveyorID] uniqueidentifier, [UserID] nvarchar(256), [Name] ntext, [OrgID] nvarchar(256))",
			"CREATE TABLE Globals ([SurveyID] uniqueidentifier, [UserID] nvarchar(256), [VarName] nvarchar(256), [Value] ntext)",
			"CREATE TABLE DeviceSettings ([Type] int, [UserID] nvarchar(256), [Value] ntext)",
			"CREATE TABLE SubjectActionLog ([ID] int IDENTITY(1,1) PRIMARY KEY, [LogDate] datetime, [UserID] nvarchar(256), [Action] int, [SurveyID] uniqueidentifier, [SurveyName] ntext, [DeviceIndex] nvarchar(64), [Comment] nvarchar(256), [StrDate] nvarchar(64))",
			"CREATE TABLE MiscData ([ID] int IDENTITY(1,1) PRIMARY KEY, [UserID] nvarchar(256), [SurveyorID] uniqueidentifier, [DateInserted] datetime, [Type] int, [DataXML] ntext, [Retry] int, [Marked] bit)",
			"CREATE TABLE SurveyorMeasurements ([UserID] nvarchar(256), [SurveyID] uniqueidentifier, [LastUniqueNum] uniqueidentifier, [DeviceTime] bigint, [UpTime] bigint, [CurrLatitude] float, [CurrLongitude] float, [CurrLocationTime] bigint, [PrevLatitude] float, [PrevLongitude] float, [PrevLocationTime] bigint)",
		};

		const string kSubjectsTable = "Subjects";
		static readonly string[] sSubjectTables = { "SubjectAnswers", "SubjectScores", "SubjectLocations" };
		const int kUploadChunkSize = 10;
		const int kMaxActionLogLines = 20000;
		#endregion

		#region nested types
		public enum DevSettingsLocationType
		{
			DevSettingInternet = 0,
			DevSettingLastLogin = 1
		}

		/// <summary>Which tasks a task query takes; a null member does not filter.</summary>
		public class TaskFilter
		{
			public string UserID;
			public int[] Status;
			public int[] Type;
			public int[] SubjectIDs;
			public int[] TaskIDs;
			public decimal InstanceID = -1;

			public TaskFilter() { }
			public TaskFilter(string inUserID) { UserID = inUserID; }
			public TaskFilter(int[] inSubjectIDs) { SubjectIDs = inSubjectIDs; }
		}

		public class TaskIDVersionForUser
		{
			public int ID;
			public int Version;
			public bool ForUser;
		}

		/// <summary>Subjects kept on the device for one survey and surveyor.</summary>
		public class DeviceSubjectInfo
		{
			public Guid SurveyID;
			public Guid SurveyorID;
			public string SurveyorName;
			public string UserID;
			public int SubjectCount;
			public int CompletedCount;

			public static string GetHeader()
			{
				return "SurveyID | SurveyorID | Surveyor | UserID | Subjects | Completed";
			}

			public override string ToString()
			{
				return string.Format("{0} | {1} | {2} | {3} | {4} | {5}", SurveyID, SurveyorID, SurveyorName, UserID, SubjectCount, CompletedCount);
			}
		}

		/// <summary>How many of a set of subjects count in one quota bucket.</summary>
		public class BucketInfo
		{
			public int BucketID;
			public Guid SurveyID;
			public int Count;
		}

		/// <summary>Where an upload pass stands: the survey, the surveyor and the last subject taken.</summary>
		class UploadKey
		{
			public Guid SurveyID;
			public Guid SurveyorID;
			public int LastSubjectID;
		}
		#endregion

		#region fields
		private static ResultsDAL sThis = null;
		private static readonly object sLock = new object();
		private SqlCeDataAdapter mDbaTasks = new SqlCeDataAdapter();
		private SqlCeDataAdapter mDbaUserTasks = new SqlCeDataAdapter();
		private SqlCeDataAdapter mDbaTaskBatches = new SqlCeDataAdapter();
		private SqlCeCommand mCmdSelTaskToDue;
		private SqlCeCommand mCmdDelTaskByID;
		private bool mTaskCommandsCreated = false;
		#endregion

		#region ctor / singleton
		private ResultsDAL() { }

		public static ResultsDAL DAL
		{
			get
			{
				if (sThis == null)
				{
					lock (sLock)
					{
						if (sThis == null)
							sThis = new ResultsDAL();
					}
				}
				return sThis;
			}
		}

		/// <summary>
		/// Makes the database file when it is missing, and in it every table it lacks (a file made
		/// by an older client gets the tables added since). True when anything was made.
		/// </summary>
		public static bool CreateDatabaseIfMissing(string inConnectionString)
		{
			bool retVal = false;
			string path = new SqlCeConnection(inConnectionString).DataSource;
			if (!File.Exists(path))
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(path));
				if (!Directory.Exists(dir))
					Directory.CreateDirectory(dir);
				using (SqlCeEngine engine = new SqlCeEngine(inConnectionString))
					engine.CreateDatabase();
				retVal = true;
			}
			using (SqlCeConnection connection = new SqlCeConnection(inConnectionString))
			{
				connection.Open();
				foreach (string sql in sSchema)
				{
					string table = sql.Split(' ')[2];
					if (!TableExists(connection, table))
					{
						using (SqlCeCommand cmd = connection.CreateCommand())
						{
							cmd.CommandText = sql;
							cmd.ExecuteNonQuery();
						}
						retVal = true;
					}
				}
			}
			return retVal;
		}

		private static bool TableExists(SqlCeConnection inConnection, string inTable)
		{
			try
			{
				using (SqlCeCommand cmd = inConnection.CreateCommand())
				{
					cmd.CommandText = "SELECT COUNT(*) FROM " + inTable + " WHERE 1 = 0";
					cmd.ExecuteScalar();
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static string GetSafeSurveyName(string inSurveyName)
		{
			if (inSurveyName == null)
				return string.Empty;
			return inSurveyName.Length > 255 ? inSurveyName.Substring(0, 255) : inSurveyName;
		}
		#endregion

		#region command helpers
		private delegate T DBWork<T>(SqlCeConnection inConnection, SqlCeTransaction inTrans);

		private static SqlCeCommand MakeCommand(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inSql, object[] inValues)
		{
			SqlCeCommand cmd = DBConnection.GetSqlCommand(inConnection);
			cmd.CommandText = inSql;
			cmd.Transaction = inTrans;
			if (inValues != null)
			{
				for (int i = 0; i < inValues.Length; i++)
					cmd.Parameters.Add(DBConnection.GetParameter("@p" + i, inValues[i]));
			}
			return cmd;
		}

		/// <summary>Runs the work on the shared connection, inside the given transaction or a new one.</summary>
		private static T Run<T>(SqlCeTransaction inTrans, bool inWithTrans, DBWork<T> inWork)
		{
			SqlCeConnection connection = DBConnection.OpenAndLockConnection();
			try
			{
				if (inTrans != null || !inWithTrans)
					return inWork(connection, inTrans);

				SqlCeTransaction trans = DBConnection.BeginTransaction(connection);
				bool commit = false;
				try
				{
					T retVal = inWork(connection, trans);
					commit = true;
					return retVal;
				}
				finally
				{
					DBConnection.CloseTransaction(trans, commit);
				}
			}
			finally
			{
				DBConnection.CloseAndUnlockConnection(connection);
			}
		}

		private static int Exec(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inSql, params object[] inValues)
		{
			using (SqlCeCommand cmd = MakeCommand(inConnection, inTrans, inSql, inValues))
				return DBConnection.ExecuteNonQuery(cmd);
		}

		private static int Exec(string inSql, params object[] inValues)
		{
			return Run(null, false, (c, t) => Exec(c, t, inSql, inValues));
		}

		private static object Scalar(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inSql, params object[] inValues)
		{
			using (SqlCeCommand cmd = MakeCommand(inConnection, inTrans, inSql, inValues))
				return DBConnection.ExecuteScalar(cmd);
		}

		private static int ScalarInt(string inSql, params object[] inValues)
		{
			object value = Run(null, false, (c, t) => Scalar(c, t, inSql, inValues));
			return (value == null || value is DBNull) ? 0 : Convert.ToInt32(value);
		}

		private static DataTable Fill(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inTableName, string inSql, params object[] inValues)
		{
			DataTable table = new DataTable(inTableName);
			using (SqlCeCommand cmd = MakeCommand(inConnection, inTrans, inSql, inValues))
			using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(cmd))
				DBConnection.Fill(adapter, table);
			return table;
		}

		private static DataTable Fill(string inTableName, string inSql, params object[] inValues)
		{
			return Run(null, false, (c, t) => Fill(c, t, inTableName, inSql, inValues));
		}

		/// <summary>Inserts a row into the table by its column names, skipping the named columns.</summary>
		private static int InsertRow(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inTable, DataRow inRow, params string[] inSkip)
		{
			StringBuilder cols = new StringBuilder();
			StringBuilder vals = new StringBuilder();
			List<object> values = new List<object>();
			foreach (DataColumn col in inRow.Table.Columns)
			{
				if (Array.IndexOf(inSkip, col.ColumnName) >= 0)
					continue;
				if (values.Count > 0)
				{
					cols.Append(", ");
					vals.Append(", ");
				}
				cols.Append('[').Append(col.ColumnName).Append(']');
				vals.Append('?');
				object value = inRow[col];
				values.Add(value is DBNull ? null : value);
			}
			return Exec(inConnection, inTrans, "INSERT INTO " + inTable + " (" + cols + ") VALUES (" + vals + ")", values.ToArray());
		}

		private static int LastIdentity(SqlCeConnection inConnection, SqlCeTransaction inTrans)
		{
			return Convert.ToInt32(Scalar(inConnection, inTrans, "SELECT @@IDENTITY"));
		}

		/// <summary>"(?, ?, ...)": one placeholder an ID, the IDs added to the values in order.</summary>
		private static string InList(int[] inIDs, List<object> ioValues)
		{
			string[] marks = new string[inIDs.Length];
			for (int i = 0; i < inIDs.Length; i++)
			{
				marks[i] = "?";
				ioValues.Add(inIDs[i]);
			}
			return "(" + string.Join(", ", marks) + ")";
		}

		private static bool IsEmpty(int[] inIDs)
		{
			return inIDs == null || inIDs.Length == 0;
		}

		private static string GetString(object inValue)
		{
			return (inValue == null || inValue is DBNull) ? null : Convert.ToString(inValue);
		}
		#endregion
	}
}
