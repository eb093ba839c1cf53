namespace SurveyToGo.Pocket
{
	#region using
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlServerCe;
	using System.IO;
	using SurveyToGo.Logic;
	using SurveyToGo.Pocket.ClientCommon;
	using SurveyToGo.Pocket.ExtraTools;
	using SurveyToGo.WebServices.Services.Clients;
	#endregion

	// Subjects: save, read, count, complete, delete, archive and the upload chunks.
	public sealed partial class ResultsDAL
	{
		#region save / read
		/// <summary>
		/// Writes the subject with its answers, scores and locations. A new subject (ID -1) gets its
		/// local ID here; an existing one is replaced. The surveyor, when given, is remembered for the
		/// device-wide lists. A saved subject has changed on the device and is due for upload.
		/// </summary>
		public bool SaveSubject(Subject ioSubject, Surveyor inSurveyor, SqlCeTransaction inTrans)
		{
			ioSubject.Updated = true;
			Subjects subjects = new Subjects();
			subjects.Add(ioSubject);
			DataSet ds = new DataSet();
			subjects.SaveToDataSet(ref ds);
			return Run(inTrans, true, (c, t) =>
			{
				DataRow row = ds.Tables[kSubjectsTable].Rows[0];
				int oldID = ioSubject.ID;
				if (oldID > 0 && Convert.ToInt32(Scalar(c, t, "SELECT COUNT(*) FROM Subjects WHERE SubjectID = ?", oldID)) > 0)
				{
					Exec(c, t, "DELETE FROM Subjects WHERE SubjectID = ?", oldID);
					InsertRow(c, t, "Subjects", row);
				}
				else
				{
					InsertRow(c, t, "Subjects", row, "SubjectID");
					ioSubject.ID = LastIdentity(c, t);
				}
				foreach (string table in sSubjectTables)
				{
					Exec(c, t, "DELETE FROM " + table + " WHERE SubjectID = ?", ioSubject.ID);
					if (oldID != ioSubject.ID)
						Exec(c, t, "DELETE FROM " + table + " WHERE SubjectID = ?", oldID);
					if (ds.Tables.Contains(table))
					{
						foreach (DataRow nested in ds.Tables[table].Rows)
						{
							nested["SubjectID"] = ioSubject.ID;
							InsertRow(c, t, table, nested);
						}
					}
				}
				if (inSurveyor != null)
					RegisterSurveyor(c, t, inSurveyor);
				return true;
			});
		}

		private static void RegisterSurveyor(SqlCeConnection inConnection, SqlCeTransaction inTrans, Surveyor inSurveyor)
		{
			Exec(inConnection, inTrans, "DELETE FROM Surveyors WHERE SurveyorID = ?", inSurveyor.ID);
			Exec(inConnection, inTrans, "INSERT INTO Surveyors (SurveyorID, UserID, Name, OrgID) VALUES (?, ?, ?, ?)",
				inSurveyor.ID, inSurveyor.mUserID, inSurveyor.mName, inSurveyor.mOrganizationID);
		}

		/// <summary>The subjects' rows with their answers, scores and locations, as one data set.</summary>
		private static DataSet ReadSubjectsSet(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inWhere, object[] inValues, bool inWithNested)
		{
			DataSet ds = new DataSet();
			DataTable subjects = Fill(inConnection, inTrans, kSubjectsTable, "SELECT * FROM Subjects WHERE " + inWhere + " ORDER BY SubjectID", inValues);
			ds.Tables.Add(subjects);
			if (inWithNested)
			{
				foreach (string table in sSubjectTables)
					ds.Tables.Add(Fill(inConnection, inTrans, table, "SELECT * FROM " + table + " WHERE SubjectID IN (SELECT SubjectID FROM Subjects WHERE " + inWhere + ")", inValues));
			}
			return ds;
		}

		private static Subjects LoadSubjects(string inWhere, object[] inValues, bool inWithNested)
		{
			DataSet ds = Run(null, false, (c, t) => ReadSubjectsSet(c, t, inWhere, inValues, inWithNested));
			Subjects subjects = new Subjects();
			subjects.LoadFromDataSet(ds, inWithNested);
			return subjects;
		}

		private static string SubjectWhere(Guid inSurveyID, Guid inSurveyorID, bool inIncludeDeleted, List<object> ioValues)
		{
			string where = "1 = 1";
			if (inSurveyID != Guid.Empty)
			{
				where += " AND SurveyID = ?";
				ioValues.Add(inSurveyID);
			}
			if (inSurveyorID != Guid.Empty)
			{
				where += " AND SurveyorID = ?";
				ioValues.Add(inSurveyorID);
			}
			if (!inIncludeDeleted)
				where += " AND Deleted = 0";
			return where;
		}

		public Subject GetSubject(Guid inSurveyID, Guid inSurveyorID, int inSubjectID, bool inIncludeDeleted)
		{
			List<object> values = new List<object>();
			string where = SubjectWhere(inSurveyID, inSurveyorID, inIncludeDeleted, values) + " AND SubjectID = ?";
			values.Add(inSubjectID);
			Subjects subjects = LoadSubjects(where, values.ToArray(), true);
			return subjects.Count > 0 ? subjects[0] : null;
		}

		public SubjectHeader GetSubjectHeader(Guid inSurveyID, Guid inSurveyorID, int inSubjectID, bool inIncludeDeleted)
		{
			List<object> values = new List<object>();
			string where = SubjectWhere(inSurveyID, inSurveyorID, inIncludeDeleted, values) + " AND SubjectID = ?";
			values.Add(inSubjectID);
			Subjects subjects = LoadSubjects(where, values.ToArray(), false);
			return subjects.Count > 0 ? SubjectHeader.FromSubject(subjects[0]) : null;
		}

		/// <summary>The headers of a survey's subjects kept for the surveyor, oldest first.</summary>
		public List<SubjectHeader> GetSubjectHeaders(Guid inSurveyID, Guid inSurveyorID)
		{
			List<object> values = new List<object>();
			string where = SubjectWhere(inSurveyID, inSurveyorID, false, values);
			return ToHeaders(LoadSubjects(where, values.ToArray(), false));
		}

		private static List<SubjectHeader> ToHeaders(Subjects inSubjects)
		{
			List<SubjectHeader> retVal = new List<SubjectHeader>();
			for (int i = 0; i < inSubjects.Count; i++)
				retVal.Add(SubjectHeader.FromSubject(inSubjects[i]));
			return retVal;
		}

		public SubjectHeader GetSubjectHeaderForDeletedSurvey(int inSubjectID)
		{
			Subjects subjects = LoadSubjects("SubjectID = ?", new object[] { inSubjectID }, false);
			return subjects.Count > 0 ? SubjectHeader.FromSubject(subjects[0]) : null;
		}

		public List<SubjectHeader> GetChildSubjectsHeaders(int inParentSubjectID, bool inIncludeDeleted)
		{
			return ToHeaders(LoadSubjects("ParentSubjectID = ?" + (inIncludeDeleted ? string.Empty : " AND Deleted = 0"), new object[] { inParentSubjectID }, false));
		}

		public SubjectHeader GetChildSubjectsHeader(int inParentSubjectID, int inChildSubjectID, bool inIncludeDeleted)
		{
			List<SubjectHeader> headers = ToHeaders(LoadSubjects("ParentSubjectID = ? AND SubjectID = ?" + (inIncludeDeleted ? string.Empty : " AND Deleted = 0"),
				new object[] { inParentSubjectID, inChildSubjectID }, false));
			return headers.Count > 0 ? headers[0] : null;
		}

		public SubjectInfo[] GetSubjectInfos(Guid inSurveyID, Guid inSurveyorID, bool inIncludeCompleted, int[] inSubjectIDs, int[] inExcludeSubjectIDs, string inUserUnique, int inFromSubjectID, int inMaxCount)
		{
			List<object> values = new List<object>();
			string where = SubjectWhere(inSurveyID, inSurveyorID, false, values);
			if (!inIncludeCompleted)
				where += " AND Completed = 0";
			if (inSubjectIDs != null)
				where += " AND SubjectID IN " + (inSubjectIDs.Length > 0 ? InList(inSubjectIDs, values) : "(-1)");
			if (!IsEmpty(inExcludeSubjectIDs))
				where += " AND SubjectID NOT IN " + InList(inExcludeSubjectIDs, values);
			if (inUserUnique != null)
			{
				where += " AND UserUnique = ?";
				values.Add(inUserUnique);
			}
			if (inFromSubjectID != -1)
			{
				where += " AND SubjectID > ?";
				values.Add(inFromSubjectID);
			}
			string top = inMaxCount > 0 ? "TOP (?) " : string.Empty;
			if (inMaxCount > 0)
				values.Insert(0, inMaxCount);
			DataTable table = Fill("Subjects", "SELECT " + top + "SubjectID, SurveyID, SID, DeviceIndex, Completed FROM Subjects WHERE " + where + " ORDER BY SubjectID", values.ToArray());
			List<SubjectInfo> retVal = new List<SubjectInfo>();
			foreach (DataRow row in table.Rows)
			{
				SubjectInfo info = new SubjectInfo();
				info.SubjectID = Convert.ToInt32(row["SubjectID"]);
				info.SurveyID = (Guid)row["SurveyID"];
				info.SID = row["SID"] is DBNull ? 0 : Convert.ToInt32(row["SID"]);
				info.DeviceIndex = row["DeviceIndex"] is DBNull ? -1 : Convert.ToInt32(row["DeviceIndex"]);
				info.Completed = Convert.ToBoolean(row["Completed"]);
				retVal.Add(info);
			}
			return retVal.ToArray();
		}
		#endregion

		#region counts
		/// <summary>
		/// Counts the kept subjects: only changed (not yet uploaded) ones when inUpdatedOnly, of one
		/// survey unless Guid.Empty, only completed ones when inCompletedOnly, leaving out the given
		/// IDs, and leaving out the subjects excluded from upload when inSkipExcluded.
		/// </summary>
		public int GetSubjectsCount(bool inUpdatedOnly, Guid inSurveyID, Guid inSurveyorID, bool inCompletedOnly, int[] inIgnoreSubjectIDs, bool inSkipExcluded)
		{
			List<object> values = new List<object>();
			string where = SubjectWhere(inSurveyID, inSurveyorID, false, values);
			if (inUpdatedOnly)
				where += " AND Updated = 1";
			if (inCompletedOnly)
				where += " AND Completed = 1";
			if (!IsEmpty(inIgnoreSubjectIDs))
				where += " AND SubjectID NOT IN " + InList(inIgnoreSubjectIDs, values);
			if (inSkipExcluded)
				where += " AND (Excluded IS NULL OR Excluded = 0)";
			return ScalarInt("SELECT COUNT(*) FROM Subjects WHERE " + where, values.ToArray());
		}

		/// <summary>Interviews of the survey still in progress for the surveyor.</summary>
		public int GetResultCountConcurrent(Guid inSurveyID, Guid inSurveyorID, int inSubjectIDToIgnore)
		{
			return ScalarInt("SELECT COUNT(*) FROM Subjects WHERE SurveyID = ? AND SurveyorID = ? AND Deleted = 0 AND Completed = 0 AND SubjectID <> ?",
				inSurveyID, inSurveyorID, inSubjectIDToIgnore);
		}

		public int GetCompletedSubjectsCountByAssigning(Guid inSurveyorID, decimal inInstanceID, string inSubjStoreID, string inSubSubjStoreID, string inUserUnique)
		{
			return ScalarInt("SELECT COUNT(*) FROM Subjects WHERE SurveyorID = ? AND InstanceID = ? AND SubjStoreID = ? AND SubSubjStoreID = ? AND UserUnique = ? AND Completed = 1 AND Deleted = 0",
				inSurveyorID, inInstanceID, inSubjStoreID, inSubSubjStoreID, inUserUnique);
		}

		private static Dictionary<Guid, int> CountBySurvey(string inSql, params object[] inValues)
		{
			Dictionary<Guid, int> retVal = new Dictionary<Guid, int>();
			foreach (DataRow row in Fill("Counts", inSql, inValues).Rows)
				retVal[(Guid)row[0]] = Convert.ToInt32(row[1]);
			return retVal;
		}

		/// <summary>Results kept on the device per survey, for the surveyor.</summary>
		public bool ReadMainSurveyResultCount(Guid inSurveyorID, out Dictionary<Guid, int> outCounts)
		{
			outCounts = CountBySurvey("SELECT SurveyID, COUNT(*) FROM Subjects WHERE SurveyorID = ? AND Deleted = 0 GROUP BY SurveyID", inSurveyorID);
			return true;
		}

		/// <summary>Results uploaded and kept in the archive, per survey.</summary>
		public bool ReadArchiveSurveyResultCount(out Dictionary<Guid, int> outCounts)
		{
			outCounts = CountBySurvey("SELECT SurveyID, COUNT(*) FROM SubjectsArchive GROUP BY SurveyID");
			return true;
		}

		public bool GetDeviceSubjectsAllInfo(out DeviceSubjectInfo[] outInfos, out string outError)
		{
			outInfos = null;
			outError = string.Empty;
			try
			{
				DataTable table = Fill("Info", "SELECT s.SurveyID, s.SurveyorID, COUNT(*), SUM(CASE WHEN s.Completed = 1 THEN 1 ELSE 0 END), MAX(v.Name), MAX(v.UserID) " +
					"FROM Subjects s LEFT OUTER JOIN Surveyors v ON v.SurveyorID = s.SurveyorID WHERE s.Deleted = 0 GROUP BY s.SurveyID, s.SurveyorID");
				List<DeviceSubjectInfo> infos = new List<DeviceSubjectInfo>();
				foreach (DataRow row in table.Rows)
				{
					DeviceSubjectInfo info = new DeviceSubjectInfo();
					info.SurveyID = (Guid)row[0];
					info.SurveyorID = (Guid)row[1];
					info.SubjectCount = Convert.ToInt32(row[2]);
					info.CompletedCount = row[3] is DBNull ? 0 : Convert.ToInt32(row[3]);
					info.SurveyorName = GetString(row[4]);
					info.UserID = GetString(row[5]);
					infos.Add(info);
				}
				outInfos = infos.ToArray();
				return true;
			}
			catch (Exception ex)
			{
				outError = ex.Message;
				Logger.AddExceptionTrace("ResultsDAL::GetDeviceSubjectsAllInfo", ex);
				return false;
			}
		}
		#endregion

		#region surveyors
		public Guid? GetSurveyorID(string inOrgID, string inUserID)
		{
			object value = Run(null, false, (c, t) => Scalar(c, t, "SELECT SurveyorID FROM Surveyors WHERE OrgID = ? AND UserID = ?", inOrgID, inUserID));
			return value is Guid ? (Guid?)value : null;
		}

		/// <summary>The other surveyors of the organization whose data was kept on this device.</summary>
		public Surveyor[] GetAllOtherSurveyorsForOrganization(Guid inSurveyorID, string inOrgID)
		{
			List<Surveyor> retVal = new List<Surveyor>();
			foreach (DataRow row in Fill("Surveyors", "SELECT SurveyorID, UserID, Name, OrgID FROM Surveyors WHERE SurveyorID <> ? AND OrgID = ?", inSurveyorID, inOrgID).Rows)
			{
				Surveyor surveyor = new Surveyor(GetString(row["Name"]), GetString(row["OrgID"]), GetString(row["UserID"]));
				surveyor.ID = (Guid)row["SurveyorID"];
				retVal.Add(surveyor);
			}
			return retVal.ToArray();
		}

		/// <summary>
		/// One surveyor may have been kept under several IDs (user names cut short or cased
		/// differently): the results of each such user move to the first ID kept for it.
		/// </summary>
		public void FixLongUserNameIssue()
		{
			DataTable table = Fill("Surveyors", "SELECT SurveyorID, UserID, OrgID FROM Surveyors");
			Dictionary<string, Guid> firstIDs = new Dictionary<string, Guid>();
			List<KeyValuePair<Guid, Guid>> moves = new List<KeyValuePair<Guid, Guid>>();
			foreach (DataRow row in table.Rows)
			{
				string key = (GetString(row["OrgID"]) ?? string.Empty).Trim().ToLowerInvariant() + "\n" + (GetString(row["UserID"]) ?? string.Empty).Trim().ToLowerInvariant();
				Guid id = (Guid)row["SurveyorID"];
				Guid first;
				if (!firstIDs.TryGetValue(key, out first))
					firstIDs[key] = id;
				else if (first != id)
					moves.Add(new KeyValuePair<Guid, Guid>(id, first));
			}
			Run(null, true, (c, t) =>
			{
				foreach (KeyValuePair<Guid, Guid> move in moves)
				{
					Exec(c, t, "UPDATE Subjects SET SurveyorID = ? WHERE SurveyorID = ?", move.Value, move.Key);
					Exec(c, t, "UPDATE Attachments SET SurveyorID = ? WHERE SurveyorID = ?", move.Value, move.Key);
					Exec(c, t, "DELETE FROM Surveyors WHERE SurveyorID = ?", move.Key);
				}
				return true;
			});
			if (moves.Count > 0)
				ExecuteEngines.SubjectLogManager.AddLogGeneral(eSubjectLogAction.FixSurveyorLongUserName, string.Format("Surveyors merged[{0}]", moves.Count));
		}

		/// <summary>
		/// Each login gives the surveyor a new ID: the data kept under the user's earlier IDs (same
		/// organization and user) moves to it, and it is the one kept for the user.
		/// </summary>
		public void RegisterSurveyor(Surveyor inSurveyor)
		{
			Run(null, true, (c, t) =>
			{
				foreach (DataRow row in Fill(c, t, "Surveyors", "SELECT SurveyorID FROM Surveyors WHERE OrgID = ? AND UserID = ? AND SurveyorID <> ?",
					inSurveyor.mOrganizationID, inSurveyor.mUserID, inSurveyor.ID).Rows)
				{
					foreach (string table in new string[] { "Subjects", "Attachments", "SubjectsArchive", "MiscData" })
						Exec(c, t, "UPDATE " + table + " SET SurveyorID = ? WHERE SurveyorID = ?", inSurveyor.ID, row[0]);
					Exec(c, t, "DELETE FROM Surveyors WHERE SurveyorID = ?", row[0]);
				}
				RegisterSurveyor(c, t, inSurveyor);
				return true;
			});
		}
		#endregion

		#region state changes
		public bool AppendSubjectFlag(Subject inSubject, eSubjectFlags inFlag)
		{
			return Exec("UPDATE Subjects SET Flags = Flags | ? WHERE SubjectID = ?", (int)inFlag, inSubject.ID) > 0;
		}

		/// <summary>
		/// Marks the subject completed (or not), with the header's flags (a manual completion is
		/// flagged on it); the subject is due for upload again.
		/// </summary>
		public bool SetCompleted(SubjectHeader ioSubject, SqlCeTransaction inTrans, bool inKeepAllVisitedAnswers, bool inManually, bool inCompleted)
		{
			ioSubject.Completed = inCompleted;
			if (inManually && inCompleted)
				ioSubject.WasManuallyCompletedOnClient = true;
			return Run(inTrans, false, (c, t) =>
				Exec(c, t, "UPDATE Subjects SET Completed = ?, Flags = ?, Flags2 = ?, Updated = 1 WHERE SubjectID = ?", inCompleted, ioSubject.Flags, ioSubject.Flags2, ioSubject.ID) > 0);
		}

		public bool SetSubjectDeleted(int inSubjectID)
		{
			return Exec("UPDATE Subjects SET Deleted = 1 WHERE SubjectID = ?", inSubjectID) > 0;
		}

		/// <summary>Removes the subjects marked deleted, with their answers.</summary>
		public bool DeleteDeletedSubject()
		{
			return Run(null, true, (c, t) =>
			{
				foreach (string table in sSubjectTables)
					Exec(c, t, "DELETE FROM " + table + " WHERE SubjectID IN (SELECT SubjectID FROM Subjects WHERE Deleted <> 0)");
				Exec(c, t, "DELETE FROM Subjects WHERE Deleted <> 0");
				return true;
			});
		}

		/// <summary>An excluded subject stays on the device but is not uploaded.</summary>
		public bool SetSubjectExcluded(int inSubjectID, bool inExcluded)
		{
			return Exec("UPDATE Subjects SET Excluded = ? WHERE SubjectID = ?", inExcluded, inSubjectID) > 0;
		}

		private static void DeleteSubjects(SqlCeConnection inConnection, SqlCeTransaction inTrans, string inWhere, object[] inValues)
		{
			foreach (string table in sSubjectTables)
				Exec(inConnection, inTrans, "DELETE FROM " + table + " WHERE SubjectID IN (SELECT SubjectID FROM Subjects WHERE " + inWhere + ")", inValues);
			Exec(inConnection, inTrans, "DELETE FROM Subjects WHERE " + inWhere, inValues);
		}

		/// <summary>
		/// Deletes the survey's results of the surveyor: the given subjects, or all of them when
		/// inSubjectIDs is null; inWithArchive also clears the survey's archive.
		/// </summary>
		public bool DeleteSurveyResults(Guid inSurveyID, Guid inSurveyorID, bool inWithArchive, int[] inSubjectIDs)
		{
			return Run(null, true, (c, t) =>
			{
				List<object> values = new List<object>();
				values.Add(inSurveyID);
				values.Add(inSurveyorID);
				string where = "SurveyID = ? AND SurveyorID = ?" + (inSubjectIDs != null ? " AND SubjectID IN " + (inSubjectIDs.Length > 0 ? InList(inSubjectIDs, values) : "(-1)") : string.Empty);
				DeleteSubjects(c, t, where, values.ToArray());
				if (inWithArchive)
					Exec(c, t, "DELETE FROM SubjectsArchive WHERE SurveyID = ? AND SurveyorID = ?", inSurveyID, inSurveyorID);
				return true;
			});
		}

		public bool DeleteDeletedSurveyResults(Guid inSurveyID, int[] inSubjectIDs)
		{
			if (IsEmpty(inSubjectIDs))
				return false;
			return Run(null, true, (c, t) =>
			{
				List<object> values = new List<object>();
				values.Add(inSurveyID);
				string where = "SurveyID = ? AND SubjectID IN " + InList(inSubjectIDs, values);
				DeleteSubjects(c, t, where, values.ToArray());
				return true;
			});
		}

		public int GetSubjectIDByTaksID(Guid inSurveyID, int inTaskID, Guid inSurveyorID)
		{
			object value = Run(null, false, (c, t) => Scalar(c, t, "SELECT SubjectID FROM Subjects WHERE SurveyID = ? AND TaskID = ? AND SurveyorID = ? AND Deleted = 0", inSurveyID, inTaskID, inSurveyorID));
			return (value == null || value is DBNull) ? -1 : Convert.ToInt32(value);
		}

		public int GetSubjectServerIDBySubjectID(Guid inSurveyID, int inSubjectID)
		{
			object value = Run(null, false, (c, t) => Scalar(c, t, "SELECT ServerID FROM Subjects WHERE SurveyID = ? AND SubjectID = ?", inSurveyID, inSubjectID));
			return (value == null || value is DBNull) ? -1 : Convert.ToInt32(value);
		}

		/// <summary>The subject data of the subjects made for the given tasks, by task ID.</summary>
		public Dictionary<int, string> GetTasksSubjectData(int[] inTaskIDs)
		{
			Dictionary<int, string> retVal = new Dictionary<int, string>();
			if (IsEmpty(inTaskIDs))
				return retVal;
			List<object> values = new List<object>();
			string sql = "SELECT TaskID, SubjectData FROM Subjects WHERE Deleted = 0 AND TaskID IN " + InList(inTaskIDs, values);
			foreach (DataRow row in Fill("Subjects", sql, values.ToArray()).Rows)
				retVal[Convert.ToInt32(row[0])] = GetString(row[1]);
			return retVal;
		}
		#endregion

		#region server results
		/// <summary>Adds the versions of the subjects returned by the server that are kept here.</summary>
		public void ReadServerResultsVersions(Guid inSurveyorID, List<ItemVerInfo> ioVersions)
		{
			foreach (DataRow row in Fill("Subjects", "SELECT ServerID, Version, SurveyID FROM Subjects WHERE SurveyorID = ? AND ServerID > 0 AND Deleted = 0", inSurveyorID).Rows)
			{
				ItemVerInfo info = new ItemVerInfo();
				info.Type = eItemType.SubjectItem;
				info.ItemIDInt = Convert.ToInt32(row[0]);
				info.Version = Convert.ToInt32(row[1]);
				info.ItemID = (Guid)row[2];
				ioVersions.Add(info);
			}
		}

		public bool DeleteServerResults(int[] inServerIDs)
		{
			if (IsEmpty(inServerIDs))
				return true;
			return Run(null, true, (c, t) =>
			{
				List<object> values = new List<object>();
				string where = "ServerID IN " + InList(inServerIDs, values);
				DeleteSubjects(c, t, where, values.ToArray());
				return true;
			});
		}

		/// <summary>
		/// Keeps the subjects the server returned as local subjects: those of the package's tables
		/// and those read from the package's answer files (inSubjects, loaded by the caller from the
		/// files of inFilesTable). Their answers follow them to their new local IDs.
		/// </summary>
		public bool AddServerResults(DataSet inPackageDS, Subjects inSubjects, Dictionary<Guid, TransferItemInfo>[] inFilesTable)
		{
			List<DataSet> sets = new List<DataSet>();
			if (inPackageDS != null && inPackageDS.Tables.Contains(kSubjectsTable))
				sets.Add(inPackageDS);
			// one set per loaded subject: all its nested rows are its own
			for (int i = 0; inSubjects != null && i < inSubjects.Count; i++)
			{
				Subjects one = new Subjects();
				one.Add(inSubjects[i]);
				DataSet ds = new DataSet();
				one.SaveToDataSet(ref ds);
				sets.Add(ds);
			}
			return Run(null, true, (c, t) =>
			{
				foreach (DataSet ds in sets)
					AddServerSubjects(c, t, ds);
				return true;
			});
		}

		private static void AddServerSubjects(SqlCeConnection inConnection, SqlCeTransaction inTrans, DataSet inSet)
		{
			DataTable subjects = inSet.Tables[kSubjectsTable];
			DataTable kept = subjects.Clone();
			DataTable dbColumns = Fill(inConnection, inTrans, kSubjectsTable, "SELECT * FROM Subjects WHERE 1 = 0");
			foreach (DataColumn col in subjects.Columns)
				if (!dbColumns.Columns.Contains(col.ColumnName))
					kept.Columns.Remove(col.ColumnName);
			foreach (DataRow row in subjects.Rows)
			{
				int serverSubjectID = Convert.ToInt32(row["SubjectID"]);
				DataRow newRow = kept.NewRow();
				foreach (DataColumn col in kept.Columns)
					newRow[col.ColumnName] = row[col.ColumnName];
				kept.Rows.Add(newRow);
				InsertRow(inConnection, inTrans, "Subjects", newRow, "SubjectID");
				int localID = LastIdentity(inConnection, inTrans);
				Exec(inConnection, inTrans, "UPDATE Subjects SET Updated = 0 WHERE SubjectID = ?", localID);
				foreach (string table in sSubjectTables)
				{
					if (!inSet.Tables.Contains(table))
						continue;
					DataRow[] nestedRows = subjects.Rows.Count == 1 ? inSet.Tables[table].Select() : inSet.Tables[table].Select("SubjectID = " + serverSubjectID);
					foreach (DataRow nested in nestedRows)
					{
						DataRow nestedCopy = nested.Table.Clone().Rows.Add(nested.ItemArray);
						nestedCopy["SubjectID"] = localID;
						InsertRow(inConnection, inTrans, table, nestedCopy);
					}
				}
			}
		}

		/// <summary>Local subject IDs of the subjects with the given server IDs, by server ID.</summary>
		public bool SelSubjectIDServerID(int[] inServerIDs, out Dictionary<int, int> outHash)
		{
			outHash = new Dictionary<int, int>();
			if (IsEmpty(inServerIDs))
				return false;
			List<object> values = new List<object>();
			string sql = "SELECT ServerID, SubjectID FROM Subjects WHERE ServerID IN " + InList(inServerIDs, values);
			foreach (DataRow row in Fill("Subjects", sql, values.ToArray()).Rows)
				outHash[Convert.ToInt32(row[0])] = Convert.ToInt32(row[1]);
			return outHash.Count > 0;
		}

		/// <summary>Children that point at a parent's server ID point at its local ID instead.</summary>
		public bool UpdateChildSubjectsParentID(int[] inSubjectIDs, int[] inServerIDs)
		{
			return Run(null, true, (c, t) =>
			{
				for (int i = 0; i < inSubjectIDs.Length && i < inServerIDs.Length; i++)
					Exec(c, t, "UPDATE Subjects SET ParentSubjectID = ? WHERE ParentSubjectID = ? AND SubjectID <> ?", inSubjectIDs[i], inServerIDs[i], inSubjectIDs[i]);
				return true;
			});
		}

		/// <summary>
		/// After an upload the children of the uploaded subjects point at the server IDs of their
		/// parents and are due for upload again.
		/// </summary>
		public bool UpdateChildSubjectsParentIDAndMark(int[] inSubjectIDs, int[] inServerIDs)
		{
			if (inSubjectIDs == null || inServerIDs == null)
				return false;
			return Run(null, true, (c, t) =>
			{
				for (int i = 0; i < inSubjectIDs.Length && i < inServerIDs.Length; i++)
					Exec(c, t, "UPDATE Subjects SET ParentSubjectID = ?, Updated = 1 WHERE ParentSubjectID = ?", inServerIDs[i], inSubjectIDs[i]);
				return true;
			});
		}

		/// <summary>An uploaded subject still in progress keeps the server's ID and version.</summary>
		public bool UpdateSubjectFromServer(int inSubjectID, SubjectReturnWire inReturn, bool inMarkUpdated)
		{
			return Exec("UPDATE Subjects SET ServerID = ?, Version = ?, Updated = ? WHERE SubjectID = ?", inReturn.SubjectID, inReturn.Version, inMarkUpdated, inSubjectID) > 0;
		}
		#endregion

		#region upload chunks
		/// <summary>Starts an upload pass over the surveyor's changed subjects of the survey (of every survey for Guid.Empty).</summary>
		public object StartGetResults(Guid inSurveyID, Surveyor inSurveyor)
		{
			UploadKey key = new UploadKey();
			key.SurveyID = inSurveyID;
			key.SurveyorID = inSurveyor.ID;
			key.LastSubjectID = 0;
			return key;
		}

		/// <summary>
		/// The next chunk of subjects to upload (changed, not deleted, not excluded), with their
		/// answers, scores and locations; null when none is left. inFirst starts from the beginning.
		/// outDeletedIDs is always empty: deleted subjects are not uploaded.
		/// </summary>
		public DataSet ChunkStart(object inKey, bool inFirst, out int[] outSubjectIDs, out int[] outCompletedSubjectIDs, out int[] outDeletedIDs)
		{
			UploadKey key = (UploadKey)inKey;
			if (inFirst)
				key.LastSubjectID = 0;
			outDeletedIDs = new int[0];
			List<object> values = new List<object>();
			string where = "SubjectID IN (SELECT TOP " + kUploadChunkSize + " SubjectID FROM Subjects WHERE " + SubjectWhere(key.SurveyID, key.SurveyorID, false, values) + " AND SubjectID > ? AND Updated = 1 AND (Excluded IS NULL OR Excluded = 0) ORDER BY SubjectID)";
			values.Add(key.LastSubjectID);
			DataSet ds = Run(null, false, (c, t) => ReadSubjectsSet(c, t, where, values.ToArray(), true));
			DataTable subjects = ds.Tables[kSubjectsTable];
			List<int> ids = new List<int>();
			List<int> completed = new List<int>();
			foreach (DataRow row in subjects.Rows)
			{
				int id = Convert.ToInt32(row["SubjectID"]);
				ids.Add(id);
				if (Convert.ToBoolean(row["Completed"]))
					completed.Add(id);
			}
			subjects.Columns.Remove("Excluded");
			outSubjectIDs = ids.ToArray();
			outCompletedSubjectIDs = completed.ToArray();
			return ids.Count > 0 ? ds : null;
		}

		/// <summary>
		/// Ends a chunk: when it was uploaded, its completed subjects leave the device (the archive
		/// keeps them) and the others are no longer due; the next chunk starts after it.
		/// </summary>
		public bool ChunkEnd(object inKey, bool inUploaded, int[] inSubjectIDs, int[] inDeletedIDs)
		{
			UploadKey key = (UploadKey)inKey;
			if (IsEmpty(inSubjectIDs))
				return true;
			foreach (int id in inSubjectIDs)
				key.LastSubjectID = Math.Max(key.LastSubjectID, id);
			if (!inUploaded)
				return false;
			List<object> values = new List<object>();
			string ids = InList(inSubjectIDs, values);
			return Run(null, true, (c, t) =>
			{
				DeleteSubjects(c, t, "Completed = 1 AND SubjectID IN " + ids, values.ToArray());
				Exec(c, t, "UPDATE Subjects SET Updated = 0 WHERE SubjectID IN " + ids, values.ToArray());
				return true;
			});
		}
		#endregion

		#region archive
		/// <summary>Keeps the uploaded subjects of a chunk, under their server IDs, in the archive.</summary>
		public bool SaveToArchive(DataSet inChunk, int[] inServerSubjectIDs)
		{
			DataTable subjects = inChunk.Tables[kSubjectsTable];
			return Run(null, true, (c, t) =>
			{
				for (int i = 0; i < subjects.Rows.Count; i++)
				{
					DataRow row = subjects.Rows[i];
					int localID = Convert.ToInt32(row["SubjectID"]);
					DataSet one = inChunk.Clone();
					foreach (DataTable table in inChunk.Tables)
						if (table.Columns.Contains("SubjectID"))
							foreach (DataRow r in table.Select("SubjectID = " + localID))
								one.Tables[table.TableName].ImportRow(r);
					StringWriter writer = new StringWriter();
					one.WriteXml(writer, XmlWriteMode.WriteSchema);
					int archiveID = (inServerSubjectIDs != null && i < inServerSubjectIDs.Length) ? inServerSubjectIDs[i] : localID;
					Exec(c, t, "INSERT INTO SubjectsArchive (SubjectID, SurveyID, SurveyorID, Name, Completed, ArchiveDate, Data) VALUES (?, ?, ?, ?, ?, ?, ?)",
						archiveID, row["SurveyID"], row["SurveyorID"], GetString(row["Name"]), Convert.ToBoolean(row["Completed"]), DateTime.Now, writer.ToString());
				}
				return true;
			});
		}

		public bool ClearArchive()
		{
			Exec("DELETE FROM SubjectsArchive");
			return true;
		}

		/// <summary>Drops archived results older than the given number of days.</summary>
		public bool ClearArchive(int inDays)
		{
			Exec("DELETE FROM SubjectsArchive WHERE ArchiveDate < ?", DateTime.Now.AddDays(-inDays));
			return true;
		}
		#endregion
	}
}
