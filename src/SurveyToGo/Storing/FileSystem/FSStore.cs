/*
 * Exposes a directory on disk as a survey store whose folders are the storing path's immediate
 * subdirectories, each wrapped in an FSStoreFolder and held in a SortedList keyed by directory
 * name. Reading Folders rescans the disk every time, and survey lookups walk those folders in
 * sorted name order, asking each one whether it holds the survey. Creating and copying folders
 * work on the list as last loaded and also check the disk. Many interface members return null,
 * false or nothing, or throw.
 */
using System;
using System.IO;
using System.Collections;
using System.Globalization;

using SurveyToGo.Logic;
using SurveyToGo.ServerClientEnums;


namespace SurveyToGo.Storing.FileSystem
{
	public class FSStore : ISurveyStore, ISurveyStoreFolder
	{

		protected CultureInfo mCultureInfo = CultureInfo.CreateSpecificCulture("en-US");
		/// <summary>
		/// Maps folder name to FSStoreFolder in sorted key order; LoadFolders replaces the whole
		/// list rather than updating it.
		/// </summary>
		protected SortedList mFolders = new SortedList();
		protected bool mLoaded = false;

		/// <summary>
		/// A relative path such as this default resolves against the process's current directory.
		/// </summary>
		protected string mFullPath = ".";
		public FSStore()
		{
		}
		public FSStore(string inStoringPath)
		{
			mFullPath = inStoringPath;
		}


		#region ISurveyStoreFolder Members
		public ISurveyStoreFolder[] Folders
		{
			get
			{
				// Rebuilding here means directories added or removed on disk since the last read
				// are picked up, and the array follows the list's sorted name order.
				LoadFolders();

				//Folders	
				ISurveyStoreFolder[] storeFolders = new FSStoreFolder[mFolders.Count];
				for(int i = 0; i < mFolders.Count; i++)
				{
					storeFolders[i] = (FSStoreFolder) mFolders.GetByIndex(i);
				}
				return storeFolders;
			}
		}

		//external Items
		public ISurveyStoreItem[] ExternalItems
		{
			get
			{
				return null;
			}
		}

		public void GetAllSurveysFolder(out Guid[] outSurveyIds)
		{
			outSurveyIds = null;
		}

		public ISurveyStoreItem AddItem(ISurveyStoreItem inItem)
		{
			//don't allow
			throw new Exception("Not Supported!");
		}
		#endregion
		#region Helper functions

		public string StoringPath
		{
			get
			{
				return mFullPath;
			}
			set
			{
				mFullPath = value;
			}
		}

		protected void LoadFolders()
		{
			mFolders = new SortedList();

			string folderName;
			// Only immediate subdirectories are listed; Directory.GetDirectories throws if the
			// storing path does not exist.
			foreach(string folder in Directory.GetDirectories(mFullPath))
			{
				folderName = Path.GetFileName(folder);
				mFolders.Add(folderName, new FSStoreFolder(folderName, mFullPath, false));
			}
		}

		#endregion

		#region ISurveyStoreFolder Members

		public ISurveyStoreFolder CreateNewFolder(string inName)
		{
			FSStoreFolder newFolder = null;
			// A name is refused when it is in the cached list or already exists on disk, so a
			// directory present but not yet loaded also blocks creation; the method then returns
			// null.
			if (!mFolders.ContainsKey(inName) && !Directory.Exists(Path.Combine(mFullPath, inName)))
			{
				newFolder = new FSStoreFolder(inName, mFullPath, false);
				// The folder is listed before it is created on disk and removed again if Create
				// throws, so the list never keeps a folder that failed; the exception is swallowed
				// and the caller gets null.
				mFolders.Add(inName, newFolder);
				try
				{
					newFolder.Create();
				}
				catch
				{
					mFolders.Remove(inName);
					newFolder = null;
				}
			}
			return newFolder;
		}

		public int ID
		{
			// -1 stands for the store root itself, so GetFolderByID(-1) returns this object.
			get{return -1;}
		}

		public ISurveyStoreFolder CreateCopy(string inSrcName, string inDestName, bool inUnlinkAttachments)
		{
			// The source is looked up in mFolders as last loaded, so it is only found if Folders
			// or LoadFolders has run; an unknown source returns null.
			int pos = mFolders.IndexOfKey(inSrcName);
			FSStoreFolder newFolder = null;
			if (pos != -1)
			{
				FSStoreFolder srcFolder = (FSStoreFolder)mFolders.GetByIndex(pos);
				// Null when the destination name is taken or creation failed, in which case no
				// surveys are copied.
				newFolder = (FSStoreFolder)CreateNewFolder(inDestName);
				if (newFolder != null)
				{
					srcFolder.CopySurveys(newFolder, inUnlinkAttachments);
				}
			}
			return newFolder;
		}



		public ISurveyStoreFolder LocateFolder(Guid inSurveyId)
		{
			return LocateFolder(inSurveyId, false);
		}

		public ISurveyStoreFolder LocateFolder(Guid inSurveyId, bool inIncludeDeleted)
		{
			ISurveyStoreFolder locatedFolder = null;

			// The first folder in sorted name order that holds the survey wins; if none does, null
			// is returned.
			foreach(ISurveyStoreFolder folder in Folders)
			{
				if (folder.ExistSurvey(inSurveyId, inIncludeDeleted))
				{
					locatedFolder = folder;
					break;
				}
			}

			return locatedFolder;
		}


		public ISurveyStoreSurvey GetSurveyByID(Guid inSurveyID)
		{
			return GetSurveyByID(inSurveyID, false, false);
		}


		public ISurveyStoreSurvey GetSurveyByID(Guid inSurveyID, bool inIncludeDeleted, bool inIncludeUDFs)
		{
			ISurveyStoreSurvey survey = null;

			ISurveyStoreFolder folder = null;
			
			folder = LocateFolder(inSurveyID, inIncludeDeleted);

			if (folder != null)
				survey = folder.GetSurveyByID(inSurveyID, inIncludeDeleted, inIncludeUDFs);
			
			return survey;
		}

		public ISurveyStoreSurvey GetSurveyByInstanceID(decimal inInstanceID)
		{
			return null;
		}

		public ISurveyStoreSurvey[] FindSurveys(ISurveySearchFilter inFilter, bool inDontJoinSurveyInfoRow = false, bool inIncludeModifyingUserID = false)
		{
			return null;
		}

		public ISurveyStoreItem[] FindItems(IFolderItemsSearchFilter inFilter)
		{
			return null;
		}

		public ISurveySearchFilter CreateSurveySearchFilter()
		{
			return null;
		}
		
		public IFolderItemsSearchFilter CreateItemSearchFilter()
		{
			return null;
		}

		public ISurveyStoreFolder GetFolderByID(int inID)
		{
			ISurveyStoreFolder folder = null;

			// An exception from the search is caught and null is returned, because folder is only
			// assigned after a call returns normally.
			try
			{
				if (ID == inID)
				{
					folder = this;
				}
				else
				{
					folder = GetFolderRecursive(this , inID);
				}
			}
			catch (Exception e)
			{
				e.ToString();
			}

			return folder;
		}

		/// <summary>
		/// Searches one level at a time before descending, so if both a direct child and a
		/// grandchild carry the ID, the direct child is returned.
		/// </summary>
		private ISurveyStoreFolder GetFolderRecursive(ISurveyStoreFolder inFolder, int inID)
		{
			ISurveyStoreFolder returnedFolder = null;

			bool isFound = false;

			ISurveyStoreFolder subFolder = null;

			int count = inFolder.Folders.Length;

			// Check Direct Nodes
			for(int i = 0 ; i < count && !isFound ; i++)
			{
				// Every read of Folders on this store rescans the directory, and for child folders
				// it calls their own Folders getter.
				subFolder = inFolder.Folders[i];

				if(subFolder != null)
				{
					if (subFolder.ID == inID)
					{
						returnedFolder = subFolder;
						isFound = true;
					}
				}
			}

			// Check Child Nodes ?
			for(int i = 0 ; i < count && !isFound ; i++)
			{
				subFolder = inFolder.Folders[i];

				if (subFolder != null)
				{
					// This is overwritten on each pass, and the loop condition stops at the first
					// non-null result.
					returnedFolder = GetFolderRecursive(subFolder , inID);
				}

				if (returnedFolder != null)
				{
					isFound = true;
				}
			}
			
			return returnedFolder;
		}

		public bool IsNewNameOK(string inName)
		{
			return true;
		}


		#region constructing a survey
		public ISurveyStoreSurvey CreateNewSurvey(SurveyInfoRow inInfoRow)
		{
			return null;
		}

		ISurveyStoreSurvey ISurveyStoreFolder.CreateNewSurvey(string inName, Guid? inSurveyID = default(Guid?))
		{
			return null;
		}

		public string Description
		{
			get{return null;}
			set{}
		}

		public string Name
		{
			get{return null;}
			set{}
		}

		public void Reload(bool inIncludeAll)
		{}

		public void Delete()
		{}

		ISurveyStoreSurvey ISurveyStoreFolder.CreateCopy(ISurveyStoreSurvey inSrcSurvey, string inDestName, bool inUnlinkAttachments, out string outError)
		{
			outError = null;
			return null;
		}

		#endregion

		public ISurveyStoreResult[] Results
		{
			get
			{
				return null;
			}
		}

		public bool ExistSurvey(Guid inSurveyID, bool inIncludeDeleted)
		{
			return false;
		}

		bool ISurveyStoreFolder.ExistSurvey(Guid inSurveyID)
		{
			return false;
		}

		public ISurveyStoreSurvey[] Surveys
		{
			get
			{
				return null;
			}
		}

		public ISurveyStoreFolder ParentFolder
		{
			get{return null;}
		}

		public void Move(ISurveyStoreFolder inDestFolder)
		{}

		public ISurveyStoreItem AddItem(Guid inID, eFolderItemType inType, eExternalSystems inSystem, int inExternalType)
		{
			return null;
		}

		public ISurveyStoreItem GetItemByID(Guid inItemID)
		{
			return null;
		}

		public ISurveyStoreFolder[] FindFolder(Guid inItemID)
		{
			return null;
		}

		public ISurveyStoreFolder[] FindFolder(string[] inName)
		{
			return null;
		}
		#endregion

		#region ISurveyStoreFolder Members

		public ISurveyStore Store
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}
		#endregion
	}
}
