using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Reflection;
using System.Globalization;

using SurveyToGo;
using SurveyToGo.Logic;
using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.Storing.FileSystem {

	/// <summary>
	/// A survey in the file system store.
	/// </summary>
	public class FSStoreSurvey : ISurveyStoreSurvey, ISurveyStoreItem
	{
		/// <summary>
		/// Extension.
		/// </summary>
		protected const string mFILE_EXTENTION = ".srv";
		/// <summary>
		/// Deleted extension.
		/// </summary>
		protected const string kDelExtention = ".old";
		/// <summary>
		/// The user logic file name suffix.
		/// </summary>
		protected const string kUserLogicFileSuffix = "_Logic.dll";

		/// <summary>
		/// Culture.
		/// </summary>
		protected System.Globalization.CultureInfo mCultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

		protected string mUserComment = string.Empty;
		
		/// <summary>
		/// The directory that contains the files of the survey.
		/// </summary>
		protected string mPath = null;
		/// <summary>
		/// The file name of the survey.
		/// </summary>
		protected string mFileName = null;
		/// <summary>
		/// The full path of the file.
		/// </summary>
		protected string mFullPath = null;
		/// <summary>
		/// The survey data.
		/// </summary>
		protected DataSet mData = new DataSet("Survey");
		/// <summary>
		/// filled when creating the survey - if set, will be accessed for properties.
		/// </summary>
		protected SurveyInfoRow mQuickInfo = null;
		/// <summary>
		/// Folder that contains the survey.
		/// </summary>
		protected FSStoreFolder mParent = null;

		/// <summary>
		/// Indicates if the survey physical file was created.
		/// </summary>
		protected bool mCreated = false;
		/// <summary>
		/// Inidcates if the survey object is loaded.
		/// </summary>
		protected bool mLoaded = false;

		/// <summary>
		/// The survey object if already loaded.
		/// </summary>
		protected Survey mSurvey = null;
		/// <summary>
		/// Indicates if Survey object is currently loaded with all references and values.
		/// </summary>
		protected bool mSurveyFullyLoaded = false;
		/// <summary>
		/// Compiled cached survey bytes.
		/// </summary>
		protected byte[] mCompiledSurveyBytes = null;

		/// <summary>
		/// The intenral cached survey results lazy object.
		/// </summary>
		protected ISurveyStoreResult mCachedResults = null;

		/// <summary>
		/// Temporary file name for the assembly that was dynamically loaded.
		/// Used during sync.
		/// </summary>
		protected string mTempULPath = null;
		/// <summary>
		/// Temporary file name for the assembly that was dynamically loaded.
		/// Used in preview etc...
		/// </summary>
		protected string mTempPath = null;

		/// <summary>
		/// Indicates if we should remove Extended Answer topic text
		/// </summary>
		protected bool mRemoveExtendedAnswerTopicTexts = false;

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="inName">Name of the survey.</param>
		/// <param name="inParent">The folder that contains the survey.</param>
		public FSStoreSurvey(string inName, FSStoreFolder inParent)
		{
			mPath = inParent.FullPath;
			mParent = inParent;
			mQuickInfo = new SurveyInfoRow();
			mQuickInfo.ID = Guid.NewGuid();
			mFileName = GetFileName(mQuickInfo.ID);
			mFullPath = Path.Combine(mPath, mFileName);
			mQuickInfo.mName = inName;
		}

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="inQuickInfo">Quick info to initialize the survey.</param>
		/// <param name="inParent">The folder that contains the survey.</param>
		public FSStoreSurvey(SurveyInfoRow inQuickInfo, FSStoreFolder inParent)
		{
			mQuickInfo = inQuickInfo;
			mPath = inParent.FullPath;
			mParent = inParent;
			mFileName = GetFileName(inQuickInfo.ID);
			if (mQuickInfo.Deleted) mFileName += kDelExtention;
			mFullPath = Path.Combine(mPath, mFileName);
			mCreated = true;
		}

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="inQuickInfo">Quick info to initialize the survey.</param>
		public FSStoreSurvey(SurveyInfoRow inQuickInfo)
		{
			mQuickInfo = inQuickInfo;
			mFileName = GetFileName(inQuickInfo.ID);
		}

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="inID">The id of the survey, cannot be changed afterwards.</param>
		/// <param name="inParent">The folder that contains the survey.</param>
		public FSStoreSurvey(Guid inID, FSStoreFolder inParent)
		{
			mPath = inParent.FullPath;
			mParent = inParent;
			mQuickInfo = new SurveyInfoRow();
			mQuickInfo.ID = inID;
			mFileName = GetFileName(mQuickInfo.ID);
			if (mQuickInfo.Deleted)
				mFileName += kDelExtention;
			mFullPath = Path.Combine(mPath, mFileName);
			mQuickInfo.mCompiled = this.IsDLL();
			mCreated = true;
		}

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="inSurvey">The Survey object from which the DataSet should be created.</param>
		/// <param name="inParent">The folder that contains the survey.</param>
		public FSStoreSurvey(Survey inSurvey, FSStoreFolder inParent)
		{
			mQuickInfo = inSurvey.NewSurveyInfoRow();
			mPath = inParent.FullPath;
			mParent = inParent;
			mFileName = GetFileName(mQuickInfo.ID);
			if (mQuickInfo.Deleted) mFileName += kDelExtention;
			mFullPath = Path.Combine(mPath, mFileName);
			Surveys sur = new Surveys();
			sur.Add(inSurvey);
			sur.SaveToDataSet(ref mData);
			Create(false);
			CommitToFile();
		}

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="inSurveyID">The id of the catManager survey.</param>
		/// <param name="inSurveyTempFile">The temporary file containing the compiled survey (paramters) .dll ready to be moved.</param>
		/// <param name="inParent">The parent store folder (category).</param>
		public FSStoreSurvey(Guid inSurveyID, string inSurveyTempFile, FSStoreFolder inParent)
		{
			mPath = inParent.FullPath;
			mParent = inParent;
			mQuickInfo = new SurveyInfoRow();
			mQuickInfo.ID = inSurveyID;
			mFileName = GetFileName(inSurveyID);
			mFullPath = Path.Combine(mPath, mFileName);
			this.Create(false, false);
			File.Delete(mFullPath);
			File.Move(inSurveyTempFile, mFullPath);
			try
			{
				string tempAssemblyFile = GetTempAssemblyFile(false);
				Assembly a = Assembly.LoadFrom(tempAssemblyFile);
				ISurveyData surveyData = (ISurveyData)a.CreateInstance("SurveyToGo.Logic.Generated.SurveyData");
				mSurvey = surveyData.Load(false);
			}
			catch (InvalidProgramException ipEx)
			{
				ipEx.ToString();
				this.Delete(true, true);
				throw;
			}
			catch (Exception ex)
			{
				throw new Exception("Could not load survey.\n" + ex.ToString());
			}

			// update quick info.
			mQuickInfo = Survey.NewSurveyInfoRow();
			mQuickInfo.mCompiled = true;
			mSurvey = null;
			mParent.UpdateIndex(this, false);
		}

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="inSurveyID">The id of the catManager survey.</param>
		/// <param name="inCompiledSurveyBytes">The raw bytes (of a .dll file).</param>
		public FSStoreSurvey(Guid inSurveyID, byte[] inCompiledSurveyBytes, FSStoreFolder inParent)
		{
			mPath = inParent.FullPath;
			mParent = inParent;
			mQuickInfo = new SurveyInfoRow();
			mQuickInfo.ID = inSurveyID;
			mFileName = GetFileName(inSurveyID);
			mFullPath = Path.Combine(mPath, mFileName);
			this.Create(false, false);
			this.CommitToFile(inCompiledSurveyBytes);
			try
			{
				Assembly a = Assembly.LoadFrom(GetTempAssemblyFile(false));
				ISurveyData surveyData = (ISurveyData)a.CreateInstance("SurveyToGo.Logic.Generated.SurveyData");
				mSurvey = surveyData.Load(false);
			}
			catch (InvalidProgramException ipEx)
			{
				ipEx.ToString();
				this.Delete(true, true);
				throw;
			}
			catch (Exception ex)
			{
				throw new Exception("Could not load survey.\n" + ex.ToString());
			}

			// update quick info.
			mQuickInfo = Survey.NewSurveyInfoRow();
			mQuickInfo.mCompiled = true;
			mSurvey = null;
			mParent.UpdateIndex(this, false);
		}

		/// <summary>
		/// SERVER - ignored.
		/// </summary>
		public string OrgID
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// Generates the index row (must be loaded).
		/// </summary>
		public SurveyInfoRow GenerateIndexRow()
		{
			this.LoadContent(false);
			Survey s;
			if (!this.Compiled)
			{
				Surveys surveys = new Surveys();
				surveys.LoadFromDataSet(mData);
				s = surveys[0];
			}
			else
			{
				s = mSurvey;
			}
			SurveyInfoRow ret = new SurveyInfoRow(s);
			ret.mResultsCount = Result.RealCount;
			ret.mCompiled = this.Compiled;

			return ret;
		}

		/// <summary>
		/// Ignored here.
		/// </summary>
		public eSurveyParts SurveyParts
		{
			get
			{
				return eSurveyParts.All;
			}
			set { }
		}

		/// <summary>
		/// The parent folder of the survey.
		/// </summary>
		public FSStoreFolder Parent
		{
			get { return mParent; }
			set 
			{ 				
				mParent = value;
				mPath = Parent.FullPath;
				mFullPath = Path.Combine(mPath, mFileName);
			}
		}

		/// <summary>
		/// Returns the file name by id.
		/// </summary>
		public static string GetFileName(Guid inID)
		{
			return inID.ToString() + mFILE_EXTENTION;
		}

		/// <summary>
		/// Returns the user logic file name by id.
		/// </summary>
		public static string GetUserLogicFileName(Guid inID)
		{
			return inID.ToString() + kUserLogicFileSuffix;
		}

		/// <summary>
		/// Returns the survey id with the given file name.
		/// </summary>
		public static Guid GetIdByFileName(string inFileName)
		{
			try
			{
				return new Guid(Path.GetFileNameWithoutExtension(inFileName));
			}
			catch
			{
				throw new Exception("Lorbenix - Illegal file name or file not found");
			}
		}

		/// <summary>
		/// The file extention for survey logic dlls.
		/// </summary>
		public static string Extention
		{
			get { return mFILE_EXTENTION; }
		}

		/// <summary>
		/// The file extention for deleted survey logic dlls.
		/// </summary>
		public static string OldExtention
		{
			get { return kDelExtention; }
		}

		/// <summary>
		/// The full path of the survey file.
		/// </summary>
		public string FullPath
		{
			get { return mFullPath; }
		}

		/// <summary>
		/// The file name of the survey file.
		/// </summary>
		public string FileName
		{
			get { return mFileName; }
		}

		/// <summary>
		/// Index quick info row.
		/// </summary>
		public SurveyInfoRow QuickInfo
		{
			get { return mQuickInfo; }
			set { mQuickInfo = value; }
		}

		/// <summary>
		/// Indicates if the compiled survey has instance UDFs.
		/// </summary>
		public bool HasInstanceUDFs
		{
			get { return mQuickInfo.mHasInstanceUDFS; }
		}

		/// <summary>
		/// The name of the survey.
		/// </summary>
		public string Name
		{
			get
			{
				return mQuickInfo.mName;
			}
			set
			{
				if (!mLoaded)
					LoadContent();
				mQuickInfo.mName = value;
			}
		}

		/// <summary>
		/// If set to true, Extended Answer Topic Texts will be removed
		/// </summary>
		public bool RemoveExtendedAnswerTopicTexts
		{
			get { return mRemoveExtendedAnswerTopicTexts; }
			set { mRemoveExtendedAnswerTopicTexts = value; }
		}

		/// <summary>
		/// Comments by users in the Win Bridge.
		/// </summary>
		public string UserComment
		{
			get { return mUserComment; }
			set { mUserComment = value; }
		}

		/// <summary>
		/// The description of the survey.
		/// </summary>
		public string Description
		{
			get
			{
				return mQuickInfo.mDescription;
			}
		}

		/// <summary>
		/// The version of the survey.
		/// </summary>
		public int Version
		{
			get
			{
				return mQuickInfo.Version;
			}
		}

		/// <summary>
		/// Indicates survey is compiled (is a dll) or xml form.
		/// </summary>
		public bool Compiled
		{
			get
			{
				return mQuickInfo.mCompiled;
			}
		}

		/// <summary>
		/// Indicates the survey is deployed.
		/// </summary>
		public bool Deployed
		{
			get { return SurveyMode == eSurveyMode.Production || SurveyMode == eSurveyMode.Closed; }
		}

		/// <summary>
		/// Indicates survey is deleted.
		/// </summary>
		public bool Deleted
		{
			get
			{
				return mQuickInfo.Deleted;
			}
		}

		/// <summary>
		/// Indicates the survey mode.
		/// </summary>
		public eSurveyMode SurveyMode
		{
			get
			{
				return mQuickInfo.SurveyMode;
			}
		}

		/// <summary>
		/// Update the subject count.
		/// </summary>
		public int SubjectsCount
		{
			get { return mQuickInfo.mResultsCount; }
			set
			{
				mQuickInfo.mResultsCount = value;
				mParent.UpdateIndex(null);
			}
		}

		/// <summary>
		/// The survey id.
		/// </summary>
		public Guid ID
		{
			get { return mQuickInfo.ID; }
		}

		/// <summary>
		/// Returns the dataset containing the survey data.
		/// </summary>
		public DataSet Data
		{
			get
			{
				if (!mLoaded)
				{
					LoadContent();
					if (Compiled)
					{
						mData = new DataSet("Survey");
						Surveys surveys = new Surveys();
						surveys.Add(mSurvey);
						surveys.SaveToDataSet(ref mData);
					}
				}
				return mData;
			}

			set
			{
				mData = value;
				SaveContent();
			}
		}

		/// <summary>
		/// Returns the result store object for the given survey.
		/// </summary>
		public ISurveyStoreResult Result
		{
			get
			{
				string noExtension = System.IO.Path.ChangeExtension(GetFileName(this.ID), null);
				return mCachedResults = new FSStoreResult(this, mPath, noExtension);
			}
		}

		/// <summary>
		/// Returns result store object for the given survey, but from the INTERNAL lazy cache.
		/// </summary>
		public ISurveyStoreResult CachedResult
		{
			get
			{
				if (mCachedResults == null)
				{
					mCachedResults = Result;
				}
				return mCachedResults;
			}
		}

		/// <summary>
		/// Deletes the survey and all the reuslts as well, one can specify to delete permanently or just mark the survey as deleted.
		/// </summary>
		public void Delete(bool inPermanently)
		{
			this.Delete(inPermanently, true);
		}

		public void Delete(bool inPermanently, bool inUpdateIndex)
		{
			if (!inPermanently)
			{
				Delete();
				return;
			}

			// permanently.
			// delete results only if the quickinfo is set (which was set because survey was in the folder - is not a lazy deletion
			// that is done when moving a survey for example).
			if (mQuickInfo != null)
				Result.Delete(inPermanently);

			File.Delete(mFullPath);
			// remove user logic dll (if any).
			string sFullUserLogicPath = System.IO.Path.Combine(mPath, this.UserLogicFileName);
			if (File.Exists(sFullUserLogicPath))
			{
				File.Delete(sFullUserLogicPath);
			}
			mCreated = false;
			mParent.RemoveSurvey(this, inUpdateIndex);
		}

		/// <summary>
		/// Deletes the survey (marks the survey as delete)m doesn't span to results.
		/// </summary>
		public void Delete()
		{
			if (!mLoaded)
				LoadContent();
			mQuickInfo.Deleted = true;
			if (Compiled)
				mParent.UpdateIndex(null);
			else
				SaveContent();
			String fileName = this.FileName + kDelExtention;
			String fullPath = Path.Combine(mPath, fileName);
			File.Delete(fullPath);
			File.Move(mFullPath, fullPath);
			mFileName = fileName;
			mFullPath = fullPath;
		}

		/// <summary>
		/// Restore the survey.
		/// </summary>
		public void Restore()
		{
			if (!mLoaded)
				LoadContent();
			mQuickInfo.Deleted = false;
			if (Compiled)
				mParent.UpdateIndex(null);
			else
				SaveContent();
			String fileName = mFileName.Remove(mFileName.Length - kDelExtention.Length, kDelExtention.Length);
			String fullPath = Path.Combine(mPath, fileName);
			File.Move(mFullPath, fullPath);
			mFileName = fileName;
			mFullPath = fullPath;

		}

		/// <summary>
		/// SERVER - Ignored
		/// </summary>
		public void Seal(bool inSeal)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Moves the survey - if survey has results, results will be moved as well.
		/// </summary>
		public ISurveyStoreItem Move(int inFolderID)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Moves the survey - if survey has results, results will be moved as well.
		/// </summary>
		public ISurveyStoreItem Move(ISurveyStoreFolder inDestFolder)
		{
			string destPath = ((FSStoreFolder)inDestFolder).FullPath;
			string destFile = Path.Combine(destPath, mFileName);
			File.Move(mFullPath, destFile);
			if (mQuickInfo.mResultsCount != 0)
			{
				((FSStoreResult)Result).Move(destPath);
			}
			string userLogicPath = Path.Combine(mPath, this.UserLogicFileName);
			if (File.Exists(userLogicPath))
				File.Move(userLogicPath, Path.Combine(destPath, this.UserLogicFileName));
			ISurveyStoreSurvey newSurvey = inDestFolder.CreateNewSurvey(mQuickInfo);
			Delete(true);
			mParent = (FSStoreFolder)inDestFolder;
			mPath = mParent.FullPath;
			mFullPath = destFile;
			return newSurvey;
		}

		/// <summary>
		/// Create the survey file in the store.
		/// </summary>
		protected void Create(bool inSaveIndexFile)
		{
			Create(inSaveIndexFile, true);
		}

		/// <summary>
		/// Create the survey file in the store.
		/// </summary>
		protected void Create(bool inSaveIndexFile, bool inUpdateParent)
		{
			try
			{
				File.Create(mFullPath).Close();
				mLoaded = true;
				mCreated = true;
				if (inUpdateParent)
					mParent.UpdateIndex(this, inSaveIndexFile);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Unload.
		/// </summary>
		public void Unload()
		{
			try
			{
				if (mSurvey != null)
				{
					mSurvey = null;					
					mLoaded = false;
				}
			}
			catch { }			
		}

		/// <summary>
		/// Loads the survey content.
		/// </summary>
		protected void LoadContent()
		{
			LoadContent(true);
		}

		/// <summary>
		/// DO NOT USE
		/// </summary>
		public void RELOADCONTENTBAD()
		{
		}

		protected void LoadContent(bool inFullLoad)
		{
			try
			{
				//if has logic, use LOGIC (SLOW) otherwise load as a dataset (FAST).
				if (this.Compiled)
				{					
					string tempAssemblyFile = GetTempAssemblyFile(false);					
					Assembly a = Assembly.LoadFrom(tempAssemblyFile);
					ISurveyData surveyData = (ISurveyData)a.CreateInstance("SurveyToGo.Logic.Generated.SurveyData");
					mSurvey = surveyData.Load(inFullLoad);
					mSurveyFullyLoaded = inFullLoad;
				}
				else
				{
					mData = new DataSet("Survey");
					XmlTextReader reader = new XmlTextReader(FullPath);
					try
					{
						reader.XmlResolver = null;
						mData.ReadXml(reader, XmlReadMode.Auto);
					}
					finally
					{
						reader.Close();
					}
				}
				mLoaded = true;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Loads only survey attachments (lighter than the otherwise survey loading...)
		/// </summary>
		public Attachments LoadAttachments()
		{
			// a survey kept as a DataSet (from a package's survey tables) has no assembly
			if (!this.Compiled)
				return this.Survey.Attachments;
			Assembly a = Assembly.LoadFrom(GetTempAssemblyFile(false));
			object loadDataObject = a.CreateInstance("SurveyToGo.Logic.Generated.SurveyData");
			Survey survey = new Survey();
			survey.InitAttachments();
			MethodInfo miLoadAttachments = loadDataObject.GetType().GetMethod("AddSurveysAttachments", BindingFlags.NonPublic | BindingFlags.Static);
			if (miLoadAttachments != null)
				miLoadAttachments.Invoke(loadDataObject, new object[] { survey });
			return survey.Attachments;
		}

		/// <summary>
		/// Indciates if ther survey file is a managed dll.
		/// </summary>
		protected bool IsDLL()
		{
			FileStream fileStreamLogic = new FileStream(FullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
			byte[] mz = new Byte[2];
			fileStreamLogic.Read(mz, 0, 2);
			fileStreamLogic.Close();
			return ((mz[0] == 'M') && (mz[1] == 'Z'));
		}

		public string GetTempAssemblyFile(bool inUserLogic)
		{
			string fname = null;

			if (inUserLogic && (mTempULPath != null))
			{
				fname = mTempULPath;
			}
			else if (!inUserLogic && (mTempPath != null))
			{
				fname = mTempPath;
			}
			else
			{
				fname = mPath;
				int newFileNumber = mParent.LastTempFileIdx;
				while (true)
				{
					newFileNumber++;
					fname = String.Format("{0}\\{1}.{2}", mPath, newFileNumber, FSStoreFolder.kTempFileExtention);
					if (!File.Exists(fname))
					{
						break; // create the file later, available!
					}
				}
				if (!inUserLogic)
				{
					File.Copy(mFullPath, fname);
				}
				mParent.LastTempFileIdx = newFileNumber;
				if (inUserLogic)
				{
					mTempULPath = fname;
				}
				else
				{
					mTempPath = fname;
				}
			}
			return fname;
		}

		/// <summary>
		/// Save the survey content to the file.
		/// </summary>
		protected void SaveContent()
		{
			if (!mCreated)
				Create(true);
			UpdateData();
			CommitToFile();
			mLoaded = true;
		}

		protected void CommitToFile()
		{
			this.CommitToFile(null);
		}

		protected void CommitToFile(byte[] inCompiledSurveyBytes)
		{
			if (inCompiledSurveyBytes != null)
			{
				//compilef file was provided.
				FileStream fileStreamLogic = new FileStream(mFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
				fileStreamLogic.Write(inCompiledSurveyBytes, 0, inCompiledSurveyBytes.Length);
				fileStreamLogic.Close();
				return;
			}
			mData.Locale = mCultureInfo;
			XmlTextWriter xw = new XmlTextWriter(mFullPath, System.Text.Encoding.Unicode);
			using (xw)
			{
				try
				{
					xw.Formatting = System.Xml.Formatting.Indented;
					mData.WriteXml(xw, System.Data.XmlWriteMode.WriteSchema);
				}
				catch (Exception e)
				{
					try
					{
						xw.Close();
					}
					catch{}
					throw e;
				}
			}
			xw.Close();
		}

		protected void UpdateData()
		{
			Surveys survs = new Surveys();
			survs.LoadFromDataSet(mData, true);
			if (survs[0] != null)
			{
				survs[0].ID = mQuickInfo.ID;
				survs[0].Deleted = mQuickInfo.Deleted;
				mData = new DataSet("Surveys");
				survs.SaveToDataSet(ref mData);
				mQuickInfo.mDescription = survs[0].mDescription;
				mParent.UpdateIndex(null);
			}
		}

		/// <summary>
		/// SERVER - Ignored
		/// </summary>
		public bool NoUserLogic
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// SERVER - Ignored
		/// </summary>
		public int? SpecVersion
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Saves the survey content to the given file.
		/// </summary>
		/// <param name="inFullPath"></param>
		public void SaveToFile(string inFullPath)
		{
			if (!mCreated)
				Create(true);
			if (!mLoaded)
				LoadContent();
			File.Create(inFullPath).Close();
			string oldPath = mFullPath;
			mFullPath = inFullPath;
			SaveContent();
			mFullPath = oldPath;
		}

		/// <summary>
		/// Returns the user logic file name.
		/// </summary>
		public string UserLogicFileName
		{
			get
			{
				return GetUserLogicFileName(this.ID);
			}
		}

		/// <summary>
		/// Returns the actual Survey object.
		/// </summary>
		public Survey Survey
		{
			get
			{
				if (!mLoaded)
				{
					if (this.Compiled)
					{
						LoadContent();
					}
					else
					{
						// XML DataSet.
						Surveys sr = new Surveys();
						sr.LoadFromDataSet(this.Data);
						if (sr.Count > 0)
							mSurvey = sr[0];
						mLoaded = true;
					}
				}
				return mSurvey;
			}
		}

		/// <summary>
		/// Parent folder.
		/// </summary>
		public ISurveyStoreFolder ParentFolder
		{
			get { return mParent; }
		}

		/// <summary>
		/// // Control survey instance selection (INTERNAL).
		/// </summary>
		public decimal SelectedInstanceID
		{
			get { return -1; }
			set { }
		}


		/// <summary>
		/// // Client data (INTERNAL).
		/// </summary>
		public string ClientData
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// // Creates a new instance (server side only).
		/// </summary>
		public ISurveyStoreInstance CreateNewInstance(InstanceHeader inHeader)
		{
			return null;
		}

		ISurveyStoreInstance ISurveyStoreSurvey.CreateNewInstance(string inName)
		{
			return null;
		}

		public IResultSearchFilter CreateResultSearchFilter()
		{
			return null;
		}

		public ISurveyStoreResult GetFilterResults(IResultSearchFilter inFilter, bool inOnlyHeaders)
		{
			return null;
		}

		public bool SetSurveyMode(eSurveyMode inSurveyMode, DateTime? inAutoCloseDateUTC)
		{
			return false;
		}

		public bool IsSurveyModeAllowed(eSurveyMode inSurveyMode, out bool outIsUDF, out string outError)
		{
			outIsUDF = false;
			outError = String.Empty;
			return true;
		}

		public DateTime? AutoCloseDateUTC
		{
			get { return null; }
		}

		public ISurveyStoreInstance[] Instances
		{
			get { return null; }
		}

		public ISurveyStoreInstance GetInstanceByID(decimal inInstanceID)
		{
			return null;
		}

		public ISurveyStoreInstance GetInstance()
		{
			return null;
		}

		/// <summary>
		/// SERVER - Ignored
		/// </summary>
		public eExternalSystems ExternalSystem
		{
			get { return eExternalSystems.None; }
		}

		/// <summary>
		/// // Get the type of the item.
		/// </summary>
		public eFolderItemType FolderItemType
		{
			get { return eFolderItemType.Survey; }
		}

		/// <summary>
		/// SERVER - Ignored
		/// </summary>
		public int ExternalType
		{
			get { throw new Exception("Not Supported!"); }
		}

		/// <summary>
		/// Create a copy of the given survey in the given destination.
		/// </summary>
		/// <param name="inCopyName"></param>
		/// <param name="inNewPlace"></param>
		/// <param name="inUnlinkAttachments"></param>
		/// <param name="outError"></param>
		public ISurveyStoreSurvey CreateCopyIn(string inCopyName, ISurveyStoreFolder inNewPlace, bool inUnlinkAttachments, out string outError)
		{
			outError = string.Empty;
			FSStoreSurvey copySurvey = (FSStoreSurvey)inNewPlace.CreateNewSurvey(inCopyName, new Guid?());
			if (copySurvey != null)
			{
				copySurvey.Data = this.Data;
			}
			return copySurvey;
		}

		public bool SetSurveyCreator(string inCreator)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// False!
		/// </summary>
		public bool HasParentFolder { get { return false; } }

		/// <summary>
		/// Return the parent folder object.
		/// </summary>
		public ISurveyStoreFolder GetSimpleParent()
		{
			return null;
		}

		public Survey SurveyData
		{
			get { throw new Exception("The method or operation is not implemented."); }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		public DateTime TimeCreated
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public DateTime TimeModified
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public ISurveyStoreResult EmptyResult
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public int ParentFolderID
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public ISurveyStore Store
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public string GetXmlResults(IExportProgressViewer inProgressViewer, IResultSearchFilter inFilter, int inRequestBlockSize, bool inIgnoreNulls, bool inDONOTIncludeSerBag, bool inIncludeScores,
			ISubjectAnswerDataRetriever ioSADataRet, out int[] outSubjectIDs, out bool outFullSubjectAnswerFormat, out string outError)
		{
			throw new NotImplementedException();
		}

		public bool GetXmlResultsToFile(IExportProgressViewer inProgressViewer, IResultSearchFilter inFilter, int inRequestBlockSize, bool inIgnoreNulls, string inFilePath,
			bool inDONOTIncludeSerBag, bool inIncludeScores, ISubjectAnswerDataRetriever ioSADataRet, bool inDONOTJoinUsers, bool inNoData, out int[] outSubjectIDs, out bool outFullSubjectAnswerFormat, out string outError)
		{
			throw new NotImplementedException();
		}

		public ISubjectAnswerDataRetriever CreateDataRetriever(IExportProgressViewer inEPV, bool inNeverRedirect, string inPath)
		{
			throw new NotImplementedException();
		}

		#region ISurveyStoreSurvey Members


		public bool GetUserIDToInfo(out IUserInfos outUserIDToInfo, out string outError)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
