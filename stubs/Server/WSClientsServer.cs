// Stand-in for the survey server's web methods of WSClients.asmx. Each method has the name and
// parameters of the proxy's method (016 WSClients) and does its work on the data folder
// (DataStore); SoapHost calls it by name. A method the client never calls is left out and answered
// with empty values.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using SurveyToGo.Logic;
using SurveyToGo.ServerClientEnums;
using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo.Server
{
	public class WSClientsServer
	{
		#region Constants
		/// <summary>
		/// Size of one part of a compiled survey sent through GetBlock.
		/// </summary>
		private const int kPartSize = 64 * 1024;
		/// <summary>
		/// AppendResultAttachment's position for an attachment the server no longer has.
		/// </summary>
		private const int kDeletedPos = -999;
		private const string kBuckets = "InstanceBuckets";
		/// <summary>
		/// Calls answered without a login: the options' "Test connection" asks the version first.
		/// </summary>
		public static readonly string[] kOpenMethods = { "GetVersion" };
		#endregion

		#region Privates
		/// <summary>
		/// Package blocks of the GetSurveyorPackageByVerBlocks calls whose sync is not completed, by cookie.
		/// </summary>
		private static readonly Dictionary<string, TransferBlock[]> sCookies = new Dictionary<string, TransferBlock[]>();
		/// <summary>
		/// The cookie of each user's latest package: a newer package drops the older one's blocks, since
		/// the client confirms a sync only when it asked for URLs or asynchronous blocks.
		/// </summary>
		private static readonly Dictionary<string, string> sUserCookies = new Dictionary<string, string>();

		private readonly DataStore mStore;
		private readonly UserLoginInfoHeader mHeader;
		private DataRow mUser;
		private AuthInfoHeader mAuth = new AuthInfoHeader();
		#endregion

		#region Constructor
		public WSClientsServer(DataStore inStore, UserLoginInfoHeader inHeader)
		{
			mStore = inStore;
			mHeader = inHeader;
		}
		#endregion

		#region Authentication
		/// <summary>
		/// The header returned with the reply.
		/// </summary>
		public AuthInfoHeader Auth
		{
			get { return mAuth; }
		}

		/// <summary>
		/// Finds the user of the login header (organisation and user name, case-insensitive) and
		/// checks the password; on failure the reply header carries the error.
		/// </summary>
		public bool Authenticate()
		{
			mAuth.ServerVersion = GetVersion();
			DataTable lUsers = mStore.ReadUsers();
			if (mHeader != null && lUsers != null)
				foreach (DataRow lRow in lUsers.Rows)
					if (string.Equals(lRow["Organization"].ToString(), mHeader.Organization, StringComparison.OrdinalIgnoreCase)
						&& string.Equals(lRow["UserName"].ToString(), mHeader.UserName, StringComparison.OrdinalIgnoreCase))
					{
						if (lRow["Password"].ToString() != (mHeader.Password ?? string.Empty))
						{
							mAuth.LoginError = eLoginError.ERROR_INVALID_PASSWORD;
							mAuth.ErrorMessage = "Wrong password for user " + mHeader.UserName;
							return false;
						}
						mUser = lRow;
						mAuth.HasPendingMessages = File.Exists(MessagesFile);
						return true;
					}
			mAuth.LoginError = eLoginError.NoLogin;
			mAuth.NotLoggedin = true;
			mAuth.ErrorMessage = "Unknown organization or user name";
			return false;
		}

		private string UserID
		{
			get { return mUser["UserID"].ToString(); }
		}

		private string MessagesFile
		{
			get { return Path.Combine(mStore.Dir("messages"), mUser["UserName"] + ".xml"); }
		}

		/// <summary>
		/// The surveys assigned to the user ("*" for all of them).
		/// </summary>
		private bool IsAssigned(Guid inSurveyID)
		{
			string lList = mUser.Table.Columns.Contains("Surveys") ? mUser["Surveys"].ToString() : string.Empty;
			if (lList.Trim() == "*")
				return true;
			foreach (string lID in lList.Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
				if (new Guid(lID) == inSurveyID)
					return true;
			return false;
		}
		#endregion

		#region Login and version
		public bool Login(out User outUser)
		{
			outUser = new User();
			outUser.UserID = UserID;
			outUser.OrgID = mUser["OrgID"].ToString();
			outUser.OrgEnglishName = mUser["Organization"].ToString();
			outUser.UserName = mUser["UserName"].ToString();
			outUser.FirstName = mUser["FirstName"].ToString();
			outUser.LastName = mUser["LastName"].ToString();
			outUser.DeviceID = mHeader.DeviceID;
			outUser.IsActive = true;
			outUser.IsSurveyor = true;
			return true;
		}

		public int GenerateSID()
		{
			return mStore.NextCounter("SID");
		}

		public int GenerateDeviceID()
		{
			return mStore.NextCounter("DeviceID");
		}

		/// <summary>
		/// The version in version.txt of the data folder, else that of the client library whose
		/// wire classes the server speaks.
		/// </summary>
		public string GetVersion()
		{
			string lFile = Path.Combine(mStore.Root, "version.txt");
			return File.Exists(lFile) ? File.ReadAllText(lFile).Trim() : typeof(WSClients).Assembly.GetName().Version.ToString();
		}
		#endregion

		#region Package
		/// <summary>
		/// The package of the user: the users of the organisation, the survey tables of each
		/// assigned survey the client lacks or holds in an older version (compiled surveys go in
		/// blocks), the quotas of all assigned surveys, and the rows of the package folder's tables
		/// for them; surveys the client holds that are gone or no longer assigned are to be removed.
		/// </summary>
		public DataSet GetSurveyorPackageByVerBlocks(ItemVerInfo[] inClientSurveys, ref string ioLogicVer, int inRetry, int inPlatform, bool inSupportsPartialQuotas, DateTime? inProfileVersion, ref bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool inBreakServerSubjectsToFiles, ref bool refGetSubjectAnswersAsURL, ref bool refGetBlocksASync, out ItemRemovingInfo[] outSurveysToRemove, out string outCookie, out int outNumOfBlocks, out int outNumOfItems, out DateTime? outServerProfileVersion)
		{
			refGetAttachmentsAsURL = false;
			refGetSubjectAnswersAsURL = false;
			refGetBlocksASync = false;
			outServerProfileVersion = null;

			Dictionary<Guid, int> lClientVersions = new Dictionary<Guid, int>();
			foreach (ItemVerInfo lItem in inClientSurveys ?? new ItemVerInfo[0])
				if (lItem.Type == eItemType.SurveyItem)
					lClientVersions[lItem.ItemID] = lItem.Version;

			DataSet lPackage = new DataSet("Package");
			lPackage.Tables.Add(UsersTable());
			List<TransferBlock> lBlocks = new List<TransferBlock>();
			HashSet<Guid> lAssigned = new HashSet<Guid>();
			List<DataStore.SurveyFile> lAssignedSurveys = new List<DataStore.SurveyFile>();
			outNumOfItems = 0;
			foreach (DataStore.SurveyFile lSurvey in mStore.ReadSurveys())
			{
				if (!IsAssigned(lSurvey.ID))
					continue;
				lAssigned.Add(lSurvey.ID);
				lAssignedSurveys.Add(lSurvey);
				if (lSurvey.Data != null)
					lPackage.Merge(BucketsTable(lSurvey, !inDoNotTakeExtraBucketsColumns));
				int lClientVersion;
				if (lClientVersions.TryGetValue(lSurvey.ID, out lClientVersion) && lClientVersion >= lSurvey.Version)
					continue;
				if (lSurvey.Data != null)
					lPackage.Merge(lSurvey.Data);
				else
				{
					TransferBlock lBlock = SurveyBlock(lSurvey, lBlocks.Count);
					outNumOfItems += lBlock.Parts.Length;
					lBlocks.Add(lBlock);
				}
			}
			if (!lPackage.Tables.Contains(kBuckets))
				lPackage.Tables.Add(BucketsTable(null, !inDoNotTakeExtraBucketsColumns));
			lPackage.Merge(AssigningsTable(lAssignedSurveys));
			AddPackageTables(lPackage, lAssigned);

			List<ItemRemovingInfo> lRemove = new List<ItemRemovingInfo>();
			foreach (Guid lID in lClientVersions.Keys)
				if (!lAssigned.Contains(lID))
					lRemove.Add(new ItemRemovingInfo { ItemID = lID, Type = eItemType.SurveyItem });
			outSurveysToRemove = lRemove.ToArray();

			string lOldCookie;
			if (sUserCookies.TryGetValue(UserID, out lOldCookie))
				sCookies.Remove(lOldCookie);
			outCookie = Guid.NewGuid().ToString();
			outNumOfBlocks = lBlocks.Count;
			sCookies[outCookie] = lBlocks.ToArray();
			sUserCookies[UserID] = outCookie;
			return lPackage;
		}

		public TransferBlock GetBlock(string inCookie, int inBlockIdx, bool inGetAttachmentsAsURL, bool inGetSubjectAnswersAsURL, bool inGetBlocksASync, out bool outNoUnit)
		{
			TransferBlock[] lBlocks = null;
			outNoUnit = inCookie == null || !sCookies.TryGetValue(inCookie, out lBlocks) || inBlockIdx < 0 || inBlockIdx >= lBlocks.Length;
			return outNoUnit ? null : lBlocks[inBlockIdx];
		}

		public bool UpdateSurveyorsSyncCompleted(string inCookie, out string outError)
		{
			outError = null;
			if (inCookie == null || !sCookies.Remove(inCookie))
			{
				outError = "Unknown cookie " + inCookie;
				return false;
			}
			File.AppendAllText(Path.Combine(mStore.Dir("logs"), "syncs.log"), string.Format(CultureInfo.InvariantCulture, "{0:s}\t{1}\t{2}\n", DateTime.UtcNow, mUser["UserName"], inCookie));
			return true;
		}

		/// <summary>
		/// The organisation's users in the client's Users table (columns named by eExtraColNames): the
		/// password as the SHA-1 of its UTF-16 text, as the client checks it for an offline login.
		/// </summary>
		private DataTable UsersTable()
		{
			DataTable lTable = new DataTable("Users");
			lTable.Columns.Add(eExtraColNames.Users_UserID.ToString(), typeof(string));
			lTable.Columns.Add(eExtraColNames.Users_UserName.ToString(), typeof(string));
			lTable.Columns.Add(eExtraColNames.Users_OrgName.ToString(), typeof(string));
			lTable.Columns.Add(eExtraColNames.Users_OrgID.ToString(), typeof(string));
			lTable.Columns.Add(eExtraColNames.Users_HashedPassword.ToString(), typeof(byte[]));
			lTable.Columns.Add(eExtraColNames.Users_FirstName.ToString(), typeof(string));
			lTable.Columns.Add(eExtraColNames.Users_LastName.ToString(), typeof(string));
			using (SHA1 lSha = SHA1.Create())
				foreach (DataRow lRow in mUser.Table.Rows)
					if (string.Equals(lRow["Organization"].ToString(), mUser["Organization"].ToString(), StringComparison.OrdinalIgnoreCase))
						lTable.Rows.Add(lRow["UserID"], lRow["UserName"], lRow["Organization"], lRow["OrgID"],
							lSha.ComputeHash(Encoding.Unicode.GetBytes(lRow["Password"].ToString())), lRow["FirstName"], lRow["LastName"]);
			return lTable;
		}

		/// <summary>
		/// The user's assignings (the client's SurveyorsInstancesSubjects table): each assigned survey
		/// on its instance, free surveying without a quota.
		/// </summary>
		private DataSet AssigningsTable(List<DataStore.SurveyFile> inSurveys)
		{
			Assignings lAssignings = new Assignings();
			foreach (DataStore.SurveyFile lSurvey in inSurveys)
			{
				Assigning lAssigning = new Assigning();
				lAssigning.InstanceID = mStore.InstanceID(lSurvey.ID);
				lAssigning.UserID = UserID;
				lAssigning.OrgID = mUser["OrgID"].ToString();
				lAssigning.IsUser = true;
				lAssigning.UserUnique = string.Empty;
				lAssigning.SubjStoreID = lAssigning.SubSubjStoreID = eSpeicalSubjStoreID.STGFree.ToString();
				lAssigning.Quata = -1;
				lAssigning.SurveyID = lSurvey.ID;
				lAssigning.Version = lSurvey.Version;
				lAssignings.Add(lAssigning);
			}
			DataSet lSet = new DataSet();
			lAssignings.SaveToDataSet(ref lSet);
			return lSet;
		}

		/// <summary>
		/// A compiled survey as one block of parts.
		/// </summary>
		private static TransferBlock SurveyBlock(DataStore.SurveyFile inSurvey, int inIdx)
		{
			List<TransferItemPart> lParts = new List<TransferItemPart>();
			int lCount = (inSurvey.Compiled.Length + kPartSize - 1) / kPartSize;
			for (int i = 0; i < lCount; i++)
			{
				byte[] lData = new byte[Math.Min(kPartSize, inSurvey.Compiled.Length - i * kPartSize)];
				Array.Copy(inSurvey.Compiled, i * kPartSize, lData, 0, lData.Length);
				lParts.Add(new TransferItemPart { ItemID = inSurvey.ID, PartIdx = i, ItemPartCount = lCount, PartData = lData, Type = eTransferItemType.SurveyItem, Version = inSurvey.Version });
			}
			return new TransferBlock { Idx = inIdx, Count = lCount, Size = inSurvey.Compiled.Length, Parts = lParts.ToArray() };
		}

		/// <summary>
		/// The tables of package/*.xml: rows of a table with a SurveyID column go when the survey is
		/// assigned, rows with a UserID column when they are the user's.
		/// </summary>
		private void AddPackageTables(DataSet ioPackage, HashSet<Guid> inAssigned)
		{
			foreach (string lFile in Directory.GetFiles(mStore.Dir("package"), "*.xml"))
				foreach (DataTable lTable in DataStore.ReadDataSet(lFile).Tables)
				{
					DataTable lRows = lTable.Clone();
					foreach (DataRow lRow in lTable.Rows)
						if ((!lTable.Columns.Contains("SurveyID") || inAssigned.Contains(new Guid(lRow["SurveyID"].ToString())))
							&& (!lTable.Columns.Contains("UserID") || lRow["UserID"].ToString() == UserID))
							lRows.ImportRow(lRow);
					ioPackage.Merge(lRows);
				}
		}
		#endregion

		#region Quotas
		/// <summary>
		/// The quotas of a survey: one row per bucket of its MetaBuckets table (target DefaultQuota)
		/// or of its stored results, counting the stored subjects in each bucket. Without inExtraColumns
		/// the table lacks UserID, CountExceedUnits and BucketName, which the client then adds.
		/// </summary>
		private DataTable BucketsTable(DataStore.SurveyFile inSurvey, bool inExtraColumns)
		{
			DataTable lTable = new DataTable(kBuckets);
			lTable.Columns.Add("InstanceID", typeof(decimal));
			lTable.Columns.Add("SurveyID", typeof(Guid));
			lTable.Columns.Add("BucketID", typeof(int));
			lTable.Columns.Add("CountCurr", typeof(int));
			lTable.Columns.Add("CountTarget", typeof(int));
			lTable.Columns.Add("CountExceed", typeof(int));
			lTable.Columns.Add("ExceedAction", typeof(int));
			if (inExtraColumns)
			{
				lTable.Columns.Add("UserID", typeof(string)).SetOrdinal(2);
				lTable.Columns.Add("CountExceedUnits", typeof(int));
				lTable.Columns.Add("BucketName", typeof(string));
			}
			if (inSurvey == null)
				return lTable;

			SortedDictionary<int, int> lCounts = CountBuckets(inSurvey.ID);
			Dictionary<int, DataRow> lMeta = new Dictionary<int, DataRow>();
			if (inSurvey.Data.Tables.Contains("MetaBuckets"))
				foreach (DataRow lRow in inSurvey.Data.Tables["MetaBuckets"].Select("BucketID <> 0")) // 0: the root, holding the others
				{
					lMeta[Convert.ToInt32(lRow["BucketID"], CultureInfo.InvariantCulture)] = lRow;
					if (!lCounts.ContainsKey(Convert.ToInt32(lRow["BucketID"], CultureInfo.InvariantCulture)))
						lCounts[Convert.ToInt32(lRow["BucketID"], CultureInfo.InvariantCulture)] = 0;
				}
			foreach (KeyValuePair<int, int> lCount in lCounts)
			{
				DataRow lMetaRow;
				lMeta.TryGetValue(lCount.Key, out lMetaRow);
				int lTarget = lMetaRow != null && lMetaRow.Table.Columns.Contains("DefaultQuota") ? Convert.ToInt32(lMetaRow["DefaultQuota"], CultureInfo.InvariantCulture) : -1;
				DataRow lRow = lTable.NewRow();
				lRow["InstanceID"] = mStore.InstanceID(inSurvey.ID);
				lRow["SurveyID"] = inSurvey.ID;
				lRow["BucketID"] = lCount.Key;
				lRow["CountCurr"] = lCount.Value;
				lRow["CountTarget"] = lTarget;
				lRow["CountExceed"] = lTarget >= 0 ? Math.Max(0, lCount.Value - lTarget) : 0;
				lRow["ExceedAction"] = 0;
				if (inExtraColumns)
				{
					lRow["UserID"] = UserID;
					lRow["CountExceedUnits"] = lRow["CountExceed"];
					lRow["BucketName"] = lMetaRow != null && lMetaRow.Table.Columns.Contains("BucketName") ? lMetaRow["BucketName"] : string.Empty;
				}
				lTable.Rows.Add(lRow);
			}
			return lTable;
		}

		/// <summary>
		/// Subjects per bucket among the stored results of a survey: the rows of their tables that
		/// carry both BucketID and SubjectID.
		/// </summary>
		private SortedDictionary<int, int> CountBuckets(Guid inSurveyID)
		{
			SortedDictionary<int, int> lCounts = new SortedDictionary<int, int>();
			foreach (string lFile in Directory.GetFiles(mStore.Dir("results", inSurveyID.ToString()), "*.xml"))
				foreach (DataTable lTable in DataStore.ReadDataSet(lFile).Tables)
					if (lTable.Columns.Contains("BucketID") && lTable.Columns.Contains("SubjectID"))
						foreach (DataRow lRow in lTable.Rows)
						{
							int lID = Convert.ToInt32(lRow["BucketID"], CultureInfo.InvariantCulture);
							int lCount;
							lCounts.TryGetValue(lID, out lCount);
							lCounts[lID] = lCount + 1;
						}
			return lCounts;
		}

		public DataSet GetBucketData(Guid inSurveyID, bool inAsInfo, bool inSupportsPartialQuotas, bool inDoNotTakeExtraBucketsColumns)
		{
			foreach (DataStore.SurveyFile lSurvey in mStore.ReadSurveys())
				if (lSurvey.ID == inSurveyID && lSurvey.Data != null && IsAssigned(inSurveyID))
				{
					DataSet lSet = new DataSet();
					lSet.Tables.Add(BucketsTable(lSurvey, inAsInfo || !inDoNotTakeExtraBucketsColumns));
					return lSet;
				}
			mAuth.DeletedSurvey = true;
			mAuth.ErrorMessage = "No survey " + inSurveyID + " for this user";
			return null;
		}
		#endregion

		#region Results
		/// <summary>
		/// Stores each subject of the Subjects table with its rows of the other tables (those with
		/// the same SubjectID) as results/SurveyID/ServerID.xml. A subject that comes back with the
		/// server ID of a stored one replaces it in a new version.
		/// </summary>
		public int[] AddResultsDataPDA(DataSet inResults, string inOtherSurveyorUserID, out string outServerVer, out SubjectReturnWire[] outSubjectReturn)
		{
			outServerVer = GetVersion();
			DataTable lSubjects = inResults != null ? inResults.Tables["Subjects"] : null;
			List<int> lIDs = new List<int>();
			List<SubjectReturnWire> lReturns = new List<SubjectReturnWire>();
			if (lSubjects != null)
				foreach (DataRow lSubject in lSubjects.Rows)
				{
					string lFolder = mStore.Dir("results", new Guid(lSubject["SurveyID"].ToString()).ToString());
					int lServerID = lSubjects.Columns.Contains("ServerID") && lSubject["ServerID"] != DBNull.Value ? Convert.ToInt32(lSubject["ServerID"], CultureInfo.InvariantCulture) : 0;
					int lVersion = 1;
					string lFile = Path.Combine(lFolder, lServerID + ".xml");
					if (lServerID > 0 && File.Exists(lFile))
						lVersion = Convert.ToInt32(DataStore.ReadDataSet(lFile).ExtendedProperties["ServerVersion"], CultureInfo.InvariantCulture) + 1;
					else
					{
						lServerID = mStore.NextCounter("Subject");
						lFile = Path.Combine(lFolder, lServerID + ".xml");
					}

					DataSet lOne = inResults.Clone();
					lOne.EnforceConstraints = false;
					foreach (DataTable lTable in inResults.Tables)
						if (lTable.Columns.Contains("SubjectID"))
							foreach (DataRow lRow in lTable.Rows)
								if (lRow["SubjectID"].Equals(lSubject["SubjectID"]))
									lOne.Tables[lTable.TableName].ImportRow(lRow);
					lOne.ExtendedProperties["ServerID"] = lServerID.ToString(CultureInfo.InvariantCulture);
					lOne.ExtendedProperties["ServerVersion"] = lVersion.ToString(CultureInfo.InvariantCulture);
					lOne.ExtendedProperties["UserID"] = string.IsNullOrEmpty(inOtherSurveyorUserID) ? UserID : inOtherSurveyorUserID;
					DataStore.WriteDataSet(lOne, lFile);

					lIDs.Add(lServerID);
					lReturns.Add(new SubjectReturnWire { SubjectID = lServerID, Version = lVersion });
				}
			outSubjectReturn = lReturns.ToArray();
			return lIDs.ToArray();
		}
		#endregion

		#region Attachments
		private string AttachmentFile(int inAttachID, string inExt)
		{
			return Path.Combine(mStore.Dir("attachments"), inAttachID.ToString(CultureInfo.InvariantCulture) + inExt);
		}

		/// <summary>
		/// Keeps each attachment's header (attachments/ID.xml) and the data it brings (ID.dat).
		/// </summary>
		public int[] AddResultsAttachments(ResultAttachmentWire[] inAttachments)
		{
			List<int> lIDs = new List<int>();
			foreach (ResultAttachmentWire lWire in inAttachments ?? new ResultAttachmentWire[0])
			{
				int lID = mStore.NextCounter("Attachment");
				byte[] lData = lWire.Data ?? new byte[0];
				lWire.Data = null;
				lWire.AttachID = lID;
				using (FileStream lOut = File.Create(AttachmentFile(lID, ".xml")))
					new XmlSerializer(typeof(ResultAttachmentWire)).Serialize(lOut, lWire);
				File.WriteAllBytes(AttachmentFile(lID, ".dat"), lData);
				lIDs.Add(lID);
			}
			return lIDs.ToArray();
		}

		/// <summary>
		/// Appends a chunk at the position the client knows. A deleted attachment answers -999; a
		/// position that differs from the stored length answers the stored length to resume from.
		/// </summary>
		public bool AppendResultAttachment(int inAttachID, Guid inSurveyID, int inKnownPos, bool inLast, byte[] inData, out int outKnowPos)
		{
			string lData = AttachmentFile(inAttachID, ".dat");
			if (!File.Exists(AttachmentFile(inAttachID, ".xml")))
			{
				outKnowPos = kDeletedPos;
				return false;
			}
			outKnowPos = (int)new FileInfo(lData).Length;
			if (outKnowPos != inKnownPos)
				return false;
			using (FileStream lOut = new FileStream(lData, FileMode.Append))
				if (inData != null)
					lOut.Write(inData, 0, inData.Length);
			outKnowPos = (int)new FileInfo(lData).Length;
			if (inLast)
				File.WriteAllText(AttachmentFile(inAttachID, ".done"), DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture));
			return true;
		}

		public bool DeleteResultAttachment(int inAttachID, Guid inSurveyID, int inSubjectID, string inReason)
		{
			bool lExisted = File.Exists(AttachmentFile(inAttachID, ".xml"));
			foreach (string lExt in new string[] { ".xml", ".dat", ".done" })
				File.Delete(AttachmentFile(inAttachID, lExt));
			File.AppendAllText(Path.Combine(mStore.Dir("attachments"), "deleted.log"), string.Format(CultureInfo.InvariantCulture, "{0:s}\t{1}\t{2}\t{3}\t{4}\n", DateTime.UtcNow, inAttachID, inSurveyID, inSubjectID, inReason));
			return lExisted;
		}
		#endregion

		#region Uploaded data
		/// <summary>
		/// Adds a chunk to uploads/ticket: a database copy comes as base64 chunks and is kept as
		/// bytes (Database.dat), the other kinds as text (Kind.txt).
		/// </summary>
		private static void AppendChunk(string inFolder, eDataType inType, string inData, bool inIsCompleted)
		{
			if (inType == eDataType.Database)
				using (FileStream lOut = new FileStream(Path.Combine(inFolder, inType + ".dat"), FileMode.Append))
				{
					byte[] lBytes = Convert.FromBase64String(inData ?? string.Empty);
					lOut.Write(lBytes, 0, lBytes.Length);
				}
			else
				File.AppendAllText(Path.Combine(inFolder, inType + ".txt"), inData ?? string.Empty);
			if (inIsCompleted)
				File.WriteAllText(Path.Combine(inFolder, "completed"), DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture));
		}

		public bool UploadDataInitiateChunks(int inSID, eDataType inType, string inData, bool inIsCompleted, out Guid outTicket)
		{
			outTicket = Guid.NewGuid();
			string lFolder = mStore.Dir("uploads", outTicket.ToString());
			File.WriteAllText(Path.Combine(lFolder, "info.txt"), string.Format(CultureInfo.InvariantCulture, "User={0}\nSID={1}\nType={2}\nStarted={3:s}\n", mUser["UserName"], inSID, inType, DateTime.UtcNow));
			AppendChunk(lFolder, inType, inData, inIsCompleted);
			return true;
		}

		public bool UploadDataChunks(eDataType inType, Guid inTicket, string inData, bool inIsCompleted)
		{
			string lFolder = Path.Combine(mStore.Dir("uploads"), inTicket.ToString());
			if (!Directory.Exists(lFolder) || File.Exists(Path.Combine(lFolder, "completed")))
				return false;
			AppendChunk(lFolder, inType, inData, inIsCompleted);
			return true;
		}

		public void UploadData(int inSID, eDataType inType, string inData)
		{
			Guid lTicket;
			UploadDataInitiateChunks(inSID, inType, inData, true, out lTicket);
		}

		/// <summary>
		/// Appends the subject action log of a device installation (uploads/actionlog/ID.log); the
		/// device info and SIDs come once (ID.info), after which outNewServer tells the client to
		/// leave them out.
		/// </summary>
		public bool UploadLogDataFileChunks(string inData, Guid inUniqueDeviceInstallID, string inDeviceInfo, int[] inSIDs, bool inIsNotInitial, out bool outNewServer, out bool outBlockUpload)
		{
			string lBase = Path.Combine(mStore.Dir("uploads", "actionlog"), inUniqueDeviceInstallID.ToString());
			if (inDeviceInfo != null)
				File.WriteAllText(lBase + ".info", string.Format(CultureInfo.InvariantCulture, "User={0}\nSIDs={1}\n{2}\n", mUser["UserName"], string.Join(",", Array.ConvertAll(inSIDs ?? new int[0], i => i.ToString(CultureInfo.InvariantCulture))), inDeviceInfo));
			File.AppendAllText(lBase + ".log", inData ?? string.Empty);
			outNewServer = File.Exists(lBase + ".info");
			outBlockUpload = false;
			return true;
		}

		public int InsServerLogs(ServerLogWire[] inWires)
		{
			return mStore.StoreRows("ServerLogs", inWires);
		}

		public int InsMapLocations(UserLocationWire[] inWires)
		{
			return mStore.StoreRows("MapLocations", inWires);
		}

		public int UploadSubjectProgressReport(CAPISubjectProgressReportWire[] inWires)
		{
			return mStore.StoreRows("SubjectProgressReports", inWires);
		}
		#endregion

		#region Survey attachments and the client package
		/// <summary>
		/// The files of a survey attachment, survey-attachments/Type/AttachmentID.Version, with its
		/// type: the name (or number) of its folder as an eSurveyAttachmentType.
		/// </summary>
		private string[] SurveyAttachmentFiles(Guid inAttachmentID, out eSurveyAttachmentType outType)
		{
			foreach (string lDir in Directory.GetDirectories(mStore.Dir("survey-attachments")))
			{
				string[] lFiles = Directory.GetFiles(lDir, inAttachmentID + ".*");
				if (lFiles.Length > 0 && Enum.TryParse(Path.GetFileName(lDir), true, out outType))
					return lFiles;
			}
			outType = eSurveyAttachmentType.Unknown;
			return new string[0];
		}

		/// <summary>
		/// The data of the attachment's newest version, when that version is at least inMinVersion;
		/// outMaxVersion is the newest version (0 for an unknown attachment).
		/// </summary>
		public byte[] GetSurveyAttachmentWithVersion(Guid inAttachment, int inPlatform, int inMinVersion, out int outMaxVersion)
		{
			eSurveyAttachmentType lType;
			string lNewest = null;
			outMaxVersion = 0;
			foreach (string lFile in SurveyAttachmentFiles(inAttachment, out lType))
			{
				int lVersion;
				if (int.TryParse(Path.GetExtension(lFile).TrimStart('.'), NumberStyles.None, CultureInfo.InvariantCulture, out lVersion) && lVersion >= outMaxVersion)
				{
					outMaxVersion = lVersion;
					lNewest = lFile;
				}
			}
			return lNewest != null && outMaxVersion >= inMinVersion ? File.ReadAllBytes(lNewest) : null;
		}

		/// <summary>
		/// The attachment's eSurveyAttachmentType (Unknown when there is no such attachment).
		/// </summary>
		public int GetAttachmentTypeByID(Guid inAttachmentID)
		{
			eSurveyAttachmentType lType;
			SurveyAttachmentFiles(inAttachmentID, out lType);
			return (int)lType;
		}

		/// <summary>
		/// The client package of the platform (an eClientPlatform) and version type:
		/// cab/Platform.cab, or cab/Platform.VersionType.cab for a version type; none (null, with
		/// the reason in the reply header) when the folder lacks it.
		/// </summary>
		public byte[] GetPPCcabNoComp(string inVersionType, int inPlatform)
		{
			string lName = ((eClientPlatform)inPlatform) + (string.IsNullOrEmpty(inVersionType) ? string.Empty : "." + inVersionType) + ".cab";
			string lFile = Path.Combine(mStore.Dir("cab"), lName);
			if (File.Exists(lFile))
				return File.ReadAllBytes(lFile);
			mAuth.ErrorMessage = "No client package " + lName + " on the server";
			return null;
		}
		#endregion

		#region E-mail
		/// <summary>
		/// Keeps the e-mail as mail/Ticket.eml (its headers, a blank line, the message) instead of
		/// sending it; an e-mail without a recipient is refused.
		/// </summary>
		public bool SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML, Guid inSurveyID, out string outError)
		{
			if (string.IsNullOrEmpty(inTo) && string.IsNullOrEmpty(inCC) && string.IsNullOrEmpty(inBCC))
			{
				outError = "The e-mail has no recipient";
				return false;
			}
			Guid lTicket = Guid.NewGuid();
			StringBuilder lMail = new StringBuilder();
			lMail.AppendFormat(CultureInfo.InvariantCulture, "Date: {0:R}\r\nFrom: {1}\r\nTo: {2}\r\n", DateTime.UtcNow, inFrom, inTo);
			if (!string.IsNullOrEmpty(inCC))
				lMail.AppendFormat("Cc: {0}\r\n", inCC);
			if (!string.IsNullOrEmpty(inBCC))
				lMail.AppendFormat("Bcc: {0}\r\n", inBCC);
			lMail.AppendFormat("Subject: {0}\r\nMessage-ID: <{1}@stand-in>\r\nX-Provider: {2}\r\nX-Survey: {3}\r\nX-User: {4}\r\n", inSubject, lTicket, inProviderName, inSurveyID, mUser["UserName"]);
			lMail.AppendFormat("Content-Type: text/{0}; charset=utf-8\r\n\r\n{1}", inIsMessageHTML ? "html" : "plain", inMessage);
			File.WriteAllText(Path.Combine(mStore.Dir("mail"), lTicket + ".eml"), lMail.ToString());
			outError = null;
			return true;
		}
		#endregion

		#region Messages
		/// <summary>
		/// Hands over the messages waiting in messages/UserName.xml and moves them to messages/delivered.
		/// </summary>
		public UserPendingMessagesWire[] GetUserPendingMessages()
		{
			if (!File.Exists(MessagesFile))
				return new UserPendingMessagesWire[0];
			UserPendingMessagesWire[] lMessages;
			using (FileStream lIn = File.OpenRead(MessagesFile))
				lMessages = (UserPendingMessagesWire[])new XmlSerializer(typeof(UserPendingMessagesWire[])).Deserialize(lIn);
			File.Move(MessagesFile, Path.Combine(mStore.Dir("messages", "delivered"), mUser["UserName"] + "." + mStore.NextCounter("Message") + ".xml"));
			mAuth.HasPendingMessages = false;
			return lMessages;
		}
		#endregion
	}
}
