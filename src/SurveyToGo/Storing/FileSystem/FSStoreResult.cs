/*
 * Keeps one survey's results as an XML DataSet file with the .sbj extension, loaded into memory on
 * first use. mCreated tracks whether the file exists and mLoaded whether mData holds its contents;
 * every write goes through SaveContent, which rewrites the whole file with an embedded schema in
 * UTF-16. AddResults merges incoming surveyors and subjects into the stored set, matching
 * surveyors by name and renumbering the added subjects after the survey's current subject count.
 * Delete and Restore flip the Deleted flag on every subject and save the file again.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Xml;

using SurveyToGo.Logic;
using SurveyToGo.ServerClientEnums;
using SurveyToGo.GeneralUtils;

namespace SurveyToGo.Storing.FileSystem
{
	public class FSStoreResult : ISurveyStoreResult
	{
		/// <summary>
		/// Appended to the base name both in the constructor and in GetFileName.
		/// </summary>
		protected const string kFILE_EXTENTION = ".sbj";

		#region variables

		protected CultureInfo mCultureInfo = CultureInfo.CreateSpecificCulture("en-US");
        protected DataSet mData = new DataSet("Result");
		protected string mFullPath = null;
		protected string mFileName = null;
		protected FSStoreSurvey mSurvey = null;
		protected bool mLoaded = false;
		protected bool mCreated = false;
		#endregion

		#region Construction
		/// <summary>
		/// inFileName is given without the extension; mCreated reflects only whether the file
		/// existed at construction time.
		/// </summary>
		public FSStoreResult(FSStoreSurvey inSurvey, string inPath, string inFileName)
		{
			mFileName = inFileName + kFILE_EXTENTION;
			mFullPath = Path.Combine(inPath, mFileName);
			mSurvey = inSurvey;
			if (File.Exists(mFullPath))
				mCreated = true;
		}

		/// <summary>
		/// Returns the default filename based on the result's ID value
		/// </summary>
		/// <param name="inID">The ID of the result you wish to create file name for.</param>
		/// <returns></returns>
		static public string GetFileName(Guid inID)
		{
			return (inID.ToString() + kFILE_EXTENTION);
		}

		/// <summary>
		/// File extention for result file.
		/// </summary>
		static public string Extention
		{
			get{return kFILE_EXTENTION;}
		}
		#endregion

		#region Result properties

		public int Count
		{
			get
			{
				// Taken from the survey's quick info rather than from the file; RealCount counts
				// the file's subjects instead.
				return mSurvey.QuickInfo.mResultsCount;
			}
		}

		public int RealCount 
		{
			get
			{
				int result = 0;

				// Reads the file only once; after data is loaded the subjects are counted from the
				// loaded data.
				if (File.Exists(mFullPath) && !mLoaded)
				{
					ReadFile();
					mLoaded = true;
				}

				// If the file does not exist and nothing has been loaded, the count stays 0.
				if (mLoaded)
				{
					Subjects subjects = new Subjects();
					subjects.LoadFromDataSet(mData);
					result = subjects.Count;
				}
				
				return result;
			}
		}

		/// <summary>
		/// The getter loads lazily, and if the file is missing it creates an empty one; the setter
		/// replaces the data and writes it to disk at once.
		/// </summary>
		public DataSet DataDONOTUSEME
		{
			get
			{
				if (!mLoaded)
					LoadData();
				return mData;
			}
			set
			{
				mData = value;
				SaveContent();
			}
		}
		public ISurveyStoreSurvey Survey
		{
			get{return mSurvey;}
		}
		#endregion

		#region SaveToFile/LoadFromFile

		protected void LoadData()
		{
			// Without a file there is nothing to read, so Create makes an empty file and an empty
			// DataSet instead.
			if (mCreated)
			{
				ReadFile();
				mLoaded = true;
			}
			else
			{
				Create();
			}
		}

		private void ReadFile()
		{
			XmlTextReader textReader = new XmlTextReader(mFullPath);
			try
			{
				// With no resolver, external resources referenced by the XML are not fetched.
				textReader.XmlResolver = null;
				// Auto mode uses the inline schema that SaveContent writes, and infers one if it
				// is absent.
				mData.ReadXml(textReader, XmlReadMode.Auto);
			}
			finally
			{
				textReader.Close();
			}
		}

		protected void SaveContent()
		{
			if (!mCreated)
				Create();

			mData.Locale = mCultureInfo;
			// The constructor creates or overwrites the file at mFullPath and writes UTF-16.
			XmlTextWriter textWriter = new XmlTextWriter(mFullPath, System.Text.Encoding.Unicode);
			using (textWriter.BaseStream)
			{
				try
				{
					textWriter.Formatting = System.Xml.Formatting.Indented;
					mData.WriteXml(textWriter , XmlWriteMode.WriteSchema);
				}
				catch(Exception e)
				{
					// On failure the writer is closed and the exception rethrown, so mLoaded is
					// left unchanged.
					try
					{
						textWriter.Close();
					}
					catch
					{}
					throw e;
				}
			}
			textWriter.Close();

			mLoaded = true;
		}


		public void Create()
		{
			try
			{
				// File.Create truncates any existing file to zero length and is closed at once so
				// the file is not held open.
				File.Create(mFullPath).Close();

				mData = new DataSet("Subjects");

				// this will allways be blank
				// will only be in here if you copy the entire folder becaue a survey has no results.
				// this should not happen

				mLoaded = true;
				mCreated = true;
			}
			catch(Exception e)
			{
				throw e;
			}

		}

		#endregion

		#region IsDeleted/Delete/Undelete

		public void Delete()
		{
			SetDelete(true);
		}

		public void Restore()
		{
			SetDelete(false);
		}

		private void SetDelete(bool inDelete)
		{
			//load subjects
			Subjects subjects = new Subjects();
			// Reading through DataDONOTUSEME loads the file, or creates it, on first use.
			subjects.LoadFromDataSet(DataDONOTUSEME, true);

			//change all subjects to inDelete
			foreach(Subject subject in subjects)
			{
				subject.Deleted = inDelete;
			}

			//Save result to store
			mData.Clear();
			subjects.SaveToDataSet(ref mData);
			SaveContent();
		}

		public void Delete(bool inPermanently)
		{
			if (inPermanently)
			{
				// The file is removed and mCreated is reset, so the next LoadData creates a fresh
				// empty file; the non-permanent branch is a soft delete of every subject.
				File.Delete(mFullPath);
				mCreated = false;
			}
			else
				Delete();
		}
		#endregion

		public void Move(string inDestFolder)
		{
			string destFilePath = Path.Combine(inDestFolder, mFileName);
			// The file name is kept; File.Move throws if the destination already holds a file of
			// that name.
			File.Move(mFullPath, destFilePath);
			mFullPath = destFilePath;
		}

		public int[] AddResults(DataSet inNewResults)
		{
			bool surveyorFound = false;
			// New subject IDs continue from the survey's count; for example, with SubjectsCount 10
			// and three incoming subjects, they become 11, 12 and 13.
			int newMaxSubjID = mSurvey.SubjectsCount;

			//load surveyors
			Surveyors surveyorsToAdd = new Surveyors();
			Subjects  subjectsToAdd  = new Subjects();
			subjectsToAdd.LoadFromDataSet(inNewResults, true);

			Subjects  existSubjects = new Subjects();
			existSubjects.LoadFromDataSet(DataDONOTUSEME, true);
			Surveyors newSurveyors = new Surveyors();
			newSurveyors.LoadFromDataSet(inNewResults, true);
			
			Surveyors existSurveyors = new Surveyors();
			existSurveyors.LoadFromDataSet(DataDONOTUSEME, true);

			//Add current surveyors 
			foreach(Surveyor existSurveyor in existSurveyors)
			{
				surveyorsToAdd.Add(existSurveyor);
			}

			//Find new surveyor
			foreach(Surveyor newSurveyor in newSurveyors)
			{
				surveyorFound = false;
				foreach (Surveyor oldSurveyor in existSurveyors)
				{
					// The comparison ignores case via ToLower, and a matching surveyor's existing
					// ID replaces the incoming one on its subjects.
					if (oldSurveyor.mName.ToLower() == newSurveyor.mName.ToLower())
					{
						//replase all id in subjectsToAdd
						foreach(Subject subject in subjectsToAdd)
						{
							// Only subjects whose surveyor appears among the incoming surveyors
							// are renumbered; the others keep their original IDs.
							if (subject.mSurveyorID == newSurveyor.ID)
							{
								subject.mSurveyorID = oldSurveyor.ID;
								subject.ID = ++newMaxSubjID ;
							}
						}

						surveyorFound = true;
						break;
					}
				}
				if (!surveyorFound)
				{
					// An unmatched surveyor gets a fresh Guid, its subjects are repointed to it,
					// and it is added to the set that is saved.
					Guid newSurveyorID = Guid.NewGuid();
					//replase all id in subjectsToAdd
					foreach(Subject subject in subjectsToAdd)
					{
						if (subject.mSurveyorID == newSurveyor.ID)
						{
							subject.mSurveyorID = newSurveyorID;
							subject.ID = ++newMaxSubjID;
						}
					}
					//add newSurveyor
					newSurveyor.ID = newSurveyorID;
					surveyorsToAdd.Add(newSurveyor);
				}
			}

			//Save result to store
			DataSet dataSet = new DataSet("SurveyResult");
			surveyorsToAdd.SaveToDataSet(ref dataSet);
			existSubjects.SaveToDataSet(ref dataSet);
			subjectsToAdd.SaveToDataSet(ref dataSet);
			// The set is built from surveyors, then existing subjects, then the new ones, and
			// assigning it through the setter writes the file.
			DataDONOTUSEME = dataSet;
			mSurvey.SubjectsCount = existSubjects.Count + subjectsToAdd.Count;

			int[] newSubjIDs = new int[subjectsToAdd.Count];

			int sbjPos = 0;
			foreach (Subject newSubject in subjectsToAdd)
			{
				newSubjIDs[sbjPos++] = newSubject.ID;
			}
			return newSubjIDs;
		}

		public void SaveToFileDONOTUSEME(string inFullPath)
		{
			//when save as file make sure that XML result is loaded.
			if (!mCreated)
				Create();
			// Ensures the data is in memory before the path swap, so the copy contains the current
			// results.
			if (!mLoaded)
				LoadData();

			// Creates the target file, or truncates it if it already exists.
			File.Create(inFullPath).Close();

			//save to new file
			string oldPath = mFullPath;
			// The path is swapped only for the duration of the save so the object keeps pointing
			// at its own file; it is restored even if the save throws.
			mFullPath = inFullPath;
			try
			{
				SaveContent();
			}
			finally
			{
				mFullPath = oldPath;
			}
		}

		public ResultsSubjStore[] GetResultsSubjStores()
		{
			// No subject stores are kept by this provider, so the array is always empty.
			return new ResultsSubjStore[0];
		}

		public bool HasFilteredResults
		{
			get { return false; }
		}

		public DataSet FilteredData
		{
			get { return null; }
		}

		public int FilteredCount
		{
			get { return 0; }
		}

		public int[] FilteredSubjectIDs
		{
			// Any read of this property throws.
			get { throw new Exception("The method or operation is not implemented."); }
		}

        public bool UpdateResultsStatus(string inReason, int inNewStatus, out string outErrors)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool UpdateSubjectsData(string inReason, string inSubjectData, out string outErrors)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public System.Data.DataSet FilteredDataDONOTUSEME
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public string GetXMLData(int inRequestBlockSize, out string outError)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region not supported in this provider
        public string GetXMLData(bool inNeverRedirect, int inRequestBlockSize, out ISubjectAnswerDataRetriever outDataRet, out string outError)
        {
            // Any call throws NotSupportedException.
            throw new System.NotSupportedException();
        }
        #endregion
    }
} 
