/*
 * Backs a survey folder with a directory on disk that holds survey files and an XML index file
 * with one row per survey (ID, name, description, result count, deleted flag). Most readers load
 * the index lazily through LoadIndexFile, which first rebuilds it from the survey files in the
 * directory if the index file is missing. AddSurveyToIndex, UpdateIndex, RemoveSurvey and the
 * Description setter change the in-memory rows and write them back through SaveIndexFile as a
 * DataSet with its schema, whose name carries the folder description. The constructor scans for
 * numbered temp files to seed a counter, optionally deleting them first. Members for subfolders,
 * external items and the parent store return null or throw.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Data;

using SurveyToGo.Logic;
using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.Storing.FileSystem
{
	public class FSStoreFolder: ISurveyStoreFolder
	{
		#region Members

		/// <summary>
		/// The index file sits directly inside the folder's directory and is also exposed through
		/// IndexFileName.
		/// </summary>
		protected const string mINDEX_FILE_NAME = "SurveysIndex.idx";

		/// <summary>
		/// A fixed en-US culture is assigned as the index DataSet's Locale on save, so it does not
		/// follow the current thread culture.
		/// </summary>
		protected CultureInfo mCultureInfo = CultureInfo.CreateSpecificCulture("en-US");

        protected ArrayList mResults = new ArrayList();
		
		// private members
		protected string mName = null;
		protected string mPath = null;
		protected string mFullPath = null;

		protected bool mLoaded = false;	// Flag to hold if data has been loaded into Folder (as oppose to
										// loading on demand

		protected bool mIndexLoaded = false;

		/// <summary>
		/// Placeholder until LoadIndexFile replaces it with the DataSet name read from the index.
		/// </summary>
		protected string mDescription = "[no description]";
		/// <summary>
		/// In-memory index rows. GenerateIndexFile replaces this object wholesale.
		/// </summary>
		protected SurveyIndex mSurveysIndex = new SurveyIndex();

		/// <summary>
		/// Highest numeric temp-file name found in the folder, set by InitTempFiles.
		/// </summary>
		protected int mLastTempFileIdx = 0;

		/// <summary>
		/// Stored without the leading dot; InitTempFiles prefixes "*." to build its search pattern.
		/// </summary>
		internal const string kTempFileExtention = "tmp";

		#endregion

		#region Constructor

		/// <summary>
		/// For example, name "Sales" and parent "C:\Store" give mFullPath "C:\Store\Sales". The
		/// paths must be set before InitTempFiles runs, because it reads mFullPath.
		/// </summary>
		public FSStoreFolder(string inName, string inParentPath, bool inDeleteTemp)
		{
            mName = inName;
            mFullPath = Path.Combine(inParentPath, inName);
            mPath = inParentPath;

			InitTempFiles(inDeleteTemp);
		}

		#endregion

		#region Interface
        public void GetAllSurveysFolder(out System.Guid[] outSurveyIds)
        {
            // Always yields null.
            outSurveyIds = null;

        }
        #endregion

		#region ISurveyStoreFolder Implementation

		/// <summary>
		/// returns the full path of the folder (excluding the store)
		/// </summary>
		public string FullPath
		{
			get{ return mFullPath; }
		}

		/// <summary>
		/// returns the SurveysIndex.idx  (only the file name no the full path).
		/// </summary>
		public static string IndexFileName
		{
			get{ return mINDEX_FILE_NAME; }
		}

		/// <summary>
		/// If survey changes to an illegal folder name or to an existing folder, the survey will 
		/// go to another folder. In order to create a new empty folder we need this hack.
		/// </summary>
		internal int LastTempFileIdx
		{
			get{ return mLastTempFileIdx; }
			set{ mLastTempFileIdx = value; }
		}

		public string Name
		{
			get
			{
				return mName;
			}
			set
			{
				try
				{
					// The rename moves the directory within the same parent. Any failure (existing
					// target, invalid name, missing source) surfaces as one generic exception, and
					// the fields stay unchanged.
					Directory.Move(mFullPath, Path.Combine(mPath, value));
				}
				catch(Exception ex)
				{
                    ex.ToString();
					throw new Exception("Folder name already exists or illegal name.");
				}

				// The fields are updated only after the move succeeded, so they keep matching the
				// disk.
				mName = value;
				mFullPath = Path.Combine(mPath, value);

				// Surveys builds fresh FSStoreSurvey objects from the index rows, and each one
				// gets its Parent reassigned after the path change.
				foreach(FSStoreSurvey survey in this.Surveys)
					survey.Parent = this;
			}
		}

        public ISurveyStoreSurvey[] Surveys
        {
            get
            {
                if (mIndexLoaded == false)
                    LoadIndexFile();

                int index = 0;
                // Sized by the full row count, so rows marked deleted are included too, unlike
                // ExistSurvey and GetSurveyByID, which filter on Deleted.
                ISurveyStoreSurvey[] surveys = new FSStoreSurvey[mSurveysIndex.Count];

                foreach (SurveyInfoRow surveyRow in mSurveysIndex)
                {
                    surveys[index] = new FSStoreSurvey(surveyRow, this);
                    index++;
                }

                return surveys;
            }
        }

        public ISurveyStoreItem[] ExternalItems
        {
            get
            {
                return null;
            }
        }

        public ISurveyStoreItem AddItem(ISurveyStoreItem inItem)
        {
            throw new Exception("Not Supported!");
        }

		public ISurveyStoreResult[] Results
		{
			get
			{
				if(mIndexLoaded == false)
					LoadIndexFile();

				ArrayList al = new ArrayList();
				FSStoreResult[] results;
				FSStoreSurvey survey;

				foreach(SurveyInfoRow row in this.mSurveysIndex)
				{
					// Only surveys whose index row records at least one result contribute, each
					// through its Result property.
					if(row.mResultsCount > 0)
					{
						survey = new FSStoreSurvey(row, this);
                        al.Add(survey.Result);
					}
				}

				// Copies the ArrayList into a typed array, which is empty when no row has results.
				results = new FSStoreResult[al.Count];
				for(int i = 0; i < al.Count; i++)
					results[i] = (FSStoreResult)al[i];

                return results;
            }
        }


        public int ID
        {
            get
            {
                // Folders in this store have no numeric ID.
                return -1;
            }
        }

        public string Description
        {
            get
            {
                if (mIndexLoaded == false)
                    LoadIndexFile();

                return mDescription;
            }
            set
            {
                // Refuses to save if the index cannot be loaded, since SaveIndexFile would
                // otherwise write whatever rows are in memory over the file.
                if (mIndexLoaded == false && !LoadIndexFile())
                    throw new Exception("Folder index could not be loaded.");

                mDescription = value;
                SaveIndexFile();
            }
        }

        /// <summary>
        /// Drops the loaded flags and rereads the index from disk, discarding in-memory index
        /// changes that were not saved.
        /// </summary>
        public void Reload(bool inIncludeAll = false)
        {
            mResults.Clear();
            mLoaded = false;

            this.mIndexLoaded = false;
            this.LoadIndexFile();
        }

		#endregion

		#region Folder Index

		/// <summary>
		/// Generates the idx file if it does not exist, then loads it
		/// </summary>
		protected bool LoadIndexFile()
		{
			// A missing index is regenerated and saved before it is read.
			if(!this.ExistIndexFile())
				GenerateIndexFile();

			bool success = true;
			DataSet dataset = new DataSet();
            string path = Path.Combine(mFullPath, mINDEX_FILE_NAME);
			XmlTextReader reader = new XmlTextReader(path);
			// With no resolver, external resources referenced by the file are not fetched.
			reader.XmlResolver = null;

			try
			{
				// Auto mode uses the inline schema that SaveIndexFile writes, so column types come
				// back as written.
				dataset.ReadXml(reader, XmlReadMode.Auto);
				// The folder description round-trips through DataSetName.
				this.mDescription = dataset.DataSetName;

				this.mSurveysIndex.LoadFromDataSet(dataset);
				// Set only after a successful parse. A failed load leaves it false, so the next
				// index reader tries again.
				this.mIndexLoaded = true;
			}
			catch(Exception ex)
			{
                // Any read or parse failure is reported only through the false return value.
                ex.ToString();
				success = false;
			}

			// Reached on both paths because the catch does not rethrow.
			reader.Close();

			return success;
		}

		protected bool SaveIndexFile()
		{
			DataSet dataset = new DataSet();

			this.mSurveysIndex.SaveToDataSet(ref dataset);
			dataset.DataSetName = this.mDescription;
			dataset.Locale = mCultureInfo; //the survey will contain all the folder's description and etc...

			try
			{
				// Writes UTF-16 and replaces any existing index file. Exceptions reach the caller.
				XmlTextWriter writer = new XmlTextWriter(System.IO.Path.Combine(this.mFullPath, FSStoreFolder.mINDEX_FILE_NAME), Encoding.Unicode);
				// Disposing the base stream closes the file once the write finishes.
				using (writer.BaseStream)
				{
					writer.Formatting = Formatting.Indented;
					dataset.WriteXml(writer, XmlWriteMode.WriteSchema);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return true;
		}

		public bool ExistIndexFile()
		{
			// Checks only that the file exists, not that it parses.
			return System.IO.File.Exists(Path.Combine(this.mFullPath, FSStoreFolder.mINDEX_FILE_NAME));
		}

		public void GenerateIndexFile()
		{
			// Rebuilds from scratch, discarding any in-memory rows.
			this.mSurveysIndex = new SurveyIndex();
			FSStoreSurvey ss;
			SurveyInfoRow row;
			Guid surveyId;

			try
			{
				// Creation failures are ignored here; GetFiles below throws if the directory is
				// still missing.
				if(!Directory.Exists(mFullPath))
					Directory.CreateDirectory(mFullPath);
			}
			catch(Exception ex)
			{
				ex.ToString();
			}

			string[] files = null;

			files = Directory.GetFiles(this.mFullPath);

			foreach(string file in files)
			{
				// Only current and old survey extensions count, compared as exact strings. The
				// index and temp files are skipped.
				if(Path.GetExtension(file) == FSStoreSurvey.Extention || Path.GetExtension(file) == FSStoreSurvey.OldExtention)
				{
					try
					{
						// The survey ID comes from the file name. A file whose name or content
						// cannot yield a row is skipped silently.
						surveyId = FSStoreSurvey.GetIdByFileName(file);

						ss = new FSStoreSurvey(surveyId, this);
						row = ss.GenerateIndexRow();

						this.mSurveysIndex.Add(row);
					}
					catch(Exception ex)
					{
                        ex.ToString();
					}
				}
			}

			// Saved even when no surveys were found, which leaves an empty index.
			this.SaveIndexFile();
		}

        public bool IsNewNameOK(string inName)
        {
            //for flat file store the new name is always ok
            return true;
        }

        public ISurveyStoreSurvey CreateNewSurvey(string inName, System.Nullable<System.Guid> inSurveyID = default(System.Nullable<System.Guid>))
            {
                // Builds a survey from the name alone; nothing is added to the index here.
                return new FSStoreSurvey(inName, this);
            }


		public ISurveyStoreSurvey CreateNewSurvey(SurveyInfoRow	inInfoRow)
		{
			FSStoreSurvey survey = new FSStoreSurvey(inInfoRow, this);

			// Passing false keeps the survey's SubjectsCount as the row's result count.
			return AddSurveyToIndex(survey, false);
		}

        public ISurveyStoreItem AddItem(Guid inID, eFolderItemType inType, eExternalSystems inSystem, int inExternalType)
        {
            return null;
        }
		public ISurveyStoreItem GetItemByID(Guid inItemID)
		{
			return null;
		}
		

		public ISurveyStoreSurvey AddSurveyToIndex(ISurveyStoreSurvey inNewSurvey, bool inResetResultCount)
		{
			if(mIndexLoaded == false)
				LoadIndexFile();

			// No check for an existing row with the same ID is made here.
			SurveyInfoRow siRow = mSurveysIndex.AddNew();

			siRow.ID = inNewSurvey.ID;
			siRow.mName = inNewSurvey.Name;
			siRow.mDescription = inNewSurvey.Description;
			// When inResetResultCount is true the count is 0, so the survey will not appear in
			// Results.
			siRow.mResultsCount = inResetResultCount? 0 : inNewSurvey.SubjectsCount;

			SaveIndexFile();

			return new FSStoreSurvey(siRow, this);
		}

		public void UpdateIndex()
		{
			this.UpdateIndex(null, true);
		}

		public void UpdateIndex(FSStoreSurvey inNewSurvey)
		{
			this.UpdateIndex(inNewSurvey, true);
		}

		/// <summary>
		/// Does not load the index first. Callers passing false must save later for the change to
		/// reach the file.
		/// </summary>
		public void UpdateIndex(FSStoreSurvey inNewSurvey, bool inSaveToFile)
		{
			if(inNewSurvey != null)
				this.mSurveysIndex.Add(inNewSurvey.QuickInfo);			

			if(inSaveToFile == true)
				this.SaveIndexFile();
		}

		public void DeleteAllSurveys()
		{
			// Each survey is deleted with Delete(true, false), then the index is saved once at the
			// end.
			foreach(FSStoreSurvey survey in this.Surveys)
				survey.Delete(true, false);

			this.UpdateIndex();
		}

		public void RemoveSurvey(FSStoreSurvey inSurvey)
		{
			this.RemoveSurvey(inSurvey, true);
		}

		public void RemoveSurvey(FSStoreSurvey inSurvey, bool inSaveIndexFile)
		{
			// Removes the survey's QuickInfo row from the in-memory index.
			this.mSurveysIndex.Remove(inSurvey.QuickInfo);

			if(inSaveIndexFile == true)
				this.SaveIndexFile();
		}

		public void Delete()
		{
			// A recursive delete removes the index, survey and temp files along with the
			// directory.
			System.IO.Directory.Delete(this.mFullPath, true);
		}

		public void Create()
		{
			try
			{
				System.IO.Directory.CreateDirectory(this.mFullPath);
				// Writes the current in-memory rows, usually none for a new folder.
				this.SaveIndexFile();
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public void CopySurveys(ISurveyStoreFolder inDestFolder, bool inUnlinkAttachments)
		{
			string error;
			// Copies keep their source names, and each copy's error text is discarded.
			foreach(FSStoreSurvey survey in this.Surveys)
				survey.CreateCopyIn(survey.Name, inDestFolder, inUnlinkAttachments, out error);
		}

		public bool ExistSurvey(Guid inSurveyID)
		{
			return this.ExistSurvey(inSurveyID, false);
		}

		public bool ExistSurvey(Guid inSurveyID, bool inIncludeDeleted)
		{
			bool exist = false;

			if(mIndexLoaded == false)
				LoadIndexFile();

			foreach(SurveyInfoRow row in this.mSurveysIndex)
			{
				// Deleted rows match only when inIncludeDeleted is true, and the first match ends
				// the scan.
				if(row.ID == inSurveyID && (!row.Deleted || inIncludeDeleted))
				{
					exist = true;
					break;
				}
			}

			return exist;
		}

		public ISurveyStoreSurvey GetSurveyByID(Guid inSurveyID)
		{
			return this.GetSurveyByID(inSurveyID, false, false);
		}

		/// <summary>
		/// Returns null when no row matches the ID under the same deleted-row rule as ExistSurvey.
		/// </summary>
		public ISurveyStoreSurvey GetSurveyByID(Guid inSurveyID, bool inIncludeDeleted, bool inIncludeUDFs)
		{
			ISurveyStoreSurvey survey = null;

			if(mIndexLoaded == false)
				LoadIndexFile();

			foreach(SurveyInfoRow row in this.mSurveysIndex)
			{
				if(row.ID == inSurveyID && (!row.Deleted || inIncludeDeleted))
				{
					survey = new FSStoreSurvey(row, this);
					break;
				}
			}

			return survey;
		}

		#endregion

		#region Temp Files

		/// <summary>
		/// This method sets the index counter of temp files and deletes them if they exist
		/// </summary>
		protected void InitTempFiles(bool inDelete)
		{
			this.mLastTempFileIdx = 0;

			// When the directory does not exist yet, the counter stays 0.
			if(Directory.Exists(this.mFullPath))
			{
				if(inDelete == true)
				{
					//delete all files
					foreach(string file in Directory.GetFiles(this.mFullPath, "*." + FSStoreFolder.kTempFileExtention))
					{
						try
						{
							File.Delete(file);
						}
						catch{} //remove files may cahse file IO error - i don't want to stop because of it
					}
				}

				//update the idx int
				foreach(string file in Directory.GetFiles(this.mFullPath, "*." + FSStoreFolder.kTempFileExtention))
				{
					try
					{
						// Temp files are named by integer, so "3.tmp" and "12.tmp" give 12.
						// Non-numeric names throw in int.Parse and are skipped. After a delete
						// pass, only files that failed to delete remain to be counted.
						this.mLastTempFileIdx = Math.Max(this.mLastTempFileIdx, int.Parse(Path.GetFileNameWithoutExtension(file)));
					}
					catch(Exception ex)
					{
                        ex.ToString();
					}
				}
			}
		}

		#endregion


        #region ISurveyStoreFolder Members


        public ISurveyStoreFolder CreateNewFolder(string inName)
        {
            return null;
        }

        public ISurveyStoreFolder ParentFolder
        {
            get
            {
                return null;
            }
        }

        public ISurveyStoreFolder[] Folders
        {
            get
            {
                return null;
            }
        }

        public ISurveyStoreFolder LocateFolder(Guid inSurveyId, bool inIncludeDeleted)
        {
            return null;
        }

        ISurveyStoreFolder ISurveyStoreFolder.LocateFolder(Guid inSurveyId)
        {
            return null;
		}

        public void Move(ISurveyStoreFolder inDestFolder)
        {
        }

        public ISurveyStoreSurvey CreateCopy(ISurveyStoreSurvey inSrcSurvey, string inDestName, bool inUnlinkAttachments, out string outError)
        {
            // Delegates to the source survey's CreateCopyIn with this folder as the destination.
            return inSrcSurvey.CreateCopyIn(inDestName, this, inUnlinkAttachments, out outError);
        }

        public ISurveyStore Store
        {
            // This folder does not expose its owning store and throws on access.
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public ISurveyStoreFolder[] FindFolder(string[] inPath)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
