// Stand-in for the survey server's database: the data folder of the stand-in server.
// Layout (every file plain XML or text, made by hand or by the server):
//   users.xml             DataSet XML, table Users: UserID, OrgID, Organization, UserName, Password,
//                         FirstName, LastName, Surveys (IDs of the assigned surveys, ';'-separated, or *)
//   surveys/*.srv|*.xml   one survey each, as the client's survey store writes it: the DataSet XML of
//                         the Survey class (tables Surveys, Chapters, Questions, MetaBuckets...), or
//                         a compiled survey DLL named <SurveyID>.srv
//   package/*.xml         further package tables (PCInstanceProps, WebInstanceProps, LocationProps,
//                         Subjects...) as DataSet XML; rows go to the users assigned to their SurveyID
//   messages/<user>.xml   pending messages of a user (UserPendingMessagesWire[] as XML)
//   survey-attachments/<Type>/<AttachmentID>.<Version>   survey attachments, Type an eSurveyAttachmentType
//   cab/<Platform>[.<VersionType>].cab                    the client package of a platform (eClientPlatform)
//   counters/, instances/<SurveyID>, results/<SurveyID>/<ServerID>.xml, attachments/, uploads/<ticket>/, mail/<ticket>.eml, logs/: kept by the server
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace SurveyToGo.Server
{
	public class DataStore
	{
		#region Survey files
		/// <summary>
		/// A survey of the surveys folder: its DataSet, or the bytes of a compiled survey.
		/// </summary>
		public class SurveyFile
		{
			public Guid ID;
			public int Version;
			public DataSet Data;
			public byte[] Compiled;
		}
		#endregion

		#region Privates
		private readonly string mRoot;
		#endregion

		#region Constructor
		public DataStore(string inRoot)
		{
			mRoot = Path.GetFullPath(inRoot);
			Directory.CreateDirectory(mRoot);
		}
		#endregion

		#region Paths
		public string Root
		{
			get { return mRoot; }
		}

		/// <summary>
		/// The folder inParts under the root, created when missing.
		/// </summary>
		public string Dir(params string[] inParts)
		{
			string lPath = Path.Combine(mRoot, Path.Combine(inParts));
			Directory.CreateDirectory(lPath);
			return lPath;
		}
		#endregion

		#region Counters
		/// <summary>
		/// The next value (from 1) of the counter inName, kept in counters/inName.
		/// </summary>
		public int NextCounter(string inName)
		{
			string lFile = Path.Combine(Dir("counters"), inName);
			int lValue = File.Exists(lFile) ? int.Parse(File.ReadAllText(lFile).Trim(), CultureInfo.InvariantCulture) : 0;
			lValue++;
			File.WriteAllText(lFile, lValue.ToString(CultureInfo.InvariantCulture));
			return lValue;
		}

		/// <summary>
		/// The instance of a survey (its assignings and quotas): a number given once from the
		/// counter InstanceID and kept in instances/SurveyID.
		/// </summary>
		public decimal InstanceID(Guid inSurveyID)
		{
			string lFile = Path.Combine(Dir("instances"), inSurveyID.ToString());
			if (!File.Exists(lFile))
				File.WriteAllText(lFile, NextCounter("InstanceID").ToString(CultureInfo.InvariantCulture));
			return decimal.Parse(File.ReadAllText(lFile).Trim(), CultureInfo.InvariantCulture);
		}
		#endregion

		#region Reading
		public DataTable ReadUsers()
		{
			DataSet lSet = ReadDataSet(Path.Combine(mRoot, "users.xml"));
			return lSet != null && lSet.Tables.Contains("Users") ? lSet.Tables["Users"] : null;
		}

		public static DataSet ReadDataSet(string inFile)
		{
			if (!File.Exists(inFile))
				return null;
			DataSet lSet = new DataSet();
			lSet.Locale = CultureInfo.InvariantCulture;
			lSet.ReadXml(inFile, XmlReadMode.Auto);
			return lSet;
		}

		public static void WriteDataSet(DataSet inSet, string inFile)
		{
			inSet.WriteXml(inFile, XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// The surveys of the surveys folder: a DataSet file gives its ID and version from its
		/// Surveys row, a compiled one (starting with "MZ") its ID from the file name.
		/// </summary>
		public List<SurveyFile> ReadSurveys()
		{
			List<SurveyFile> lSurveys = new List<SurveyFile>();
			foreach (string lFile in Directory.GetFiles(Dir("surveys")))
			{
				string lExt = Path.GetExtension(lFile).ToLowerInvariant();
				if (lExt != ".srv" && lExt != ".xml")
					continue;
				byte[] lBytes = File.ReadAllBytes(lFile);
				SurveyFile lSurvey = new SurveyFile();
				if (lBytes.Length > 1 && lBytes[0] == 'M' && lBytes[1] == 'Z')
				{
					lSurvey.ID = new Guid(Path.GetFileNameWithoutExtension(lFile));
					lSurvey.Compiled = lBytes;
				}
				else
				{
					lSurvey.Data = ReadDataSet(lFile);
					DataRow lRow = lSurvey.Data.Tables["Surveys"].Rows[0];
					lSurvey.ID = new Guid(lRow["SurveyID"].ToString());
					lSurvey.Version = Convert.ToInt32(lRow["Version"], CultureInfo.InvariantCulture);
				}
				lSurveys.Add(lSurvey);
			}
			return lSurveys;
		}
		#endregion

		#region Writing lists
		/// <summary>
		/// Keeps a batch of wire rows under logs/inKind as one XML file; returns its row count.
		/// </summary>
		public int StoreRows<T>(string inKind, T[] inRows)
		{
			if (inRows == null)
				return 0;
			string lFile = Path.Combine(Dir("logs", inKind), NextCounter(inKind).ToString(CultureInfo.InvariantCulture) + ".xml");
			using (FileStream lOut = File.Create(lFile))
				new XmlSerializer(typeof(T[])).Serialize(lOut, inRows);
			return inRows.Length;
		}
		#endregion
	}
}
