/*
 * Keeps one shared, in-memory list of multimedia attachment files for the interview being
 * collected. The list is filled from a FileSystemWatcher on the application files folder and from
 * explicit AddToCollection calls, and is written to the results database as attachment rows of a
 * subject. The expected order is: the MultiMedia property builds the single instance and migrates
 * any leftover Pictures.xml, Init supplies the empty table that SaveCollection fills,
 * StartCollecting loads or resets the list and starts the watcher, and SaveCollection,
 * CancelCollecting or StopCollecting ends the round. The mCollecting flag gates adds and the
 * count, while mSurvey and mDeviceIndex feed the subject log and the device check done before
 * files are deleted. Further methods, several under lock(this), read stored attachment rows, drop
 * rows whose files are gone, and delete files together with their rows.
 */
namespace SurveyToGo.Pocket
{
	using System;
    using System.Collections.Generic;
	using System.Data;
	using System.Windows.Forms;
	using System.Xml;
    using System.IO;
    using Microsoft.VisualBasic;
    using WMPLib;
    using SurveyToGo.Logic;


	// MuMe Holder
	// A place that represents multimedia blob objects
	public sealed class MuMeHolder
	{
		/// <summary>
		/// Signature for Changed: the first argument is the new path and the second the old one, as
		/// OnChanged passes them.
		/// </summary>
		public delegate void CollectionModifiedChangedHandler(string inPath, string inOldPath);
		/// <summary>
		/// Signature for Added and Removed, which pass only the file path of the affected item.
		/// </summary>
		public delegate void CollectionModifiedHandler(string inPath);

		/// <summary>
		/// Raised by OnAdded only for new items that pass the size check; items flagged
		/// IsLorbenixRandom and updates of paths already collected raise nothing.
		/// </summary>
		public event CollectionModifiedHandler Added;
		/// <summary>
		/// Raised after an item's file has been deleted and the item taken out of mCurrCollection
		/// by RemoveFromCollection.
		/// </summary>
		public event CollectionModifiedHandler Removed;
		/// <summary>
		/// Raised when the watcher reports a rename of a file already in the collection, after its
		/// ItemPath has been updated.
		/// </summary>
		public event CollectionModifiedChangedHandler Changed;

        /// <summary>
        /// Keys handed to Resources.ResMgr.GetString by FormatAttachCount to fetch display text.
        /// </summary>
        private enum eMumeStrings
        {
            mume_attach_data_na = 0,
            mume_attach_data_fmt = 1,
            mume_attach_nodata = 2,
            mume_attach_data_fmt_short = 3,
        }

        /// <summary>
        /// Watches mAppPath for created and renamed files; built by StartCollecting and disposed by
        /// StopCollecting, CancelCollecting, or SaveCollection when it is not kept running.
        /// </summary>
        private FileSystemWatcher mWatcher;

        /// <summary>
        /// The leading backslash lets these names be appended straight to mAppPath; the constructor
        /// migrates this file's rows and then deletes it.
        /// </summary>
        private const string kPicturesFileName = "\\Pictures.xml";
        /// <summary>
        /// Backup name; if only this copy exists at start-up, the constructor renames it to
        /// kPicturesFileName before migrating.
        /// </summary>
        private const string kPicturesBackFileName = "\\Pictures.bac";

        /// <summary>
        /// Items of the interview being collected. Start, load and clear assign a new list rather
        /// than emptying this one, so a reference taken earlier from CurrCollection no longer
        /// follows later changes.
        /// </summary>
        private List<CollectionItem> mCurrCollection = new List<CollectionItem>(); // Pictures mCurrCollection
        /// <summary>
        /// Full paths of files the watcher saw created with an extension ShouldCollect rejected; a
        /// later rename of such a path to an accepted extension moves it into the collection.
        /// </summary>
        private List<string> mTempCollection = new List<string>();

        /// <summary>
        /// Gate for AddToCollection, both watcher handlers and GetCollectionCount; set by
        /// StartCollecting and cleared by stop, cancel and, unless kept running, save.
        /// </summary>
        private bool mCollecting;
        /// <summary>
        /// Empty attachment table obtained by Init, cleared and refilled on every SaveCollection.
        /// </summary>
        private System.Data.DataTable mPicTable;
        /// <summary>
        /// Single instance behind MultiMedia; the static VerifyItem also reaches the current survey
        /// through it.
        /// </summary>
        private static MuMeHolder sPics = null;
        /// <summary>
        /// Value of mCollecting saved by PauseCollecting and put back by ResumeCollecting.
        /// </summary>
        private bool mOldCollect;

        /// <summary>
        /// Survey of the current round, used for subject log entries and emulator messages; null
        /// between rounds.
        /// </summary>
        private PocketSurvey mSurvey = null;
        /// <summary>
        /// Device index of the current round; CancelCollecting and RemoveUnsavedFiles delete files
        /// only when their argument matches it.
        /// </summary>
        private string mDeviceIndex = null;

        public string DeviceIndex { get { return mDeviceIndex; } }
        public List<CollectionItem> CurrCollection { get { return mCurrCollection; } }

        /// <summary>
        /// 150 * 1024 = 153,600 bytes; GetAllMarkedPicutres passes it as the size cap, which
        /// GetMarkedPictures then ignores because inNoMax is true.
        /// </summary>
        public const int kMaxPicsSize = 150 * 1024; // this is the max size (in bytes) for a "small" picture 

        /// <summary>
        /// Folder the watcher observes and where the migration files live, taken from
        /// GenInfo.FilesFullPath in the constructor.
        /// </summary>
        string mAppPath = String.Empty;
		
		/// <summary>
		/// One collected file with the question and iteration it belongs to; IsSaved tells whether
		/// it is already stored for a subject, and Flags holds eFileFlags bits read by the Is...
		/// properties.
		/// </summary>
		public class CollectionItem
		{
			private bool mIsSaved;
			private string mItemPath; // full path...
			private int mFlags;
			private string mName;
            private int mIterationIdx;
            private string mIterationValue;
            private int mQuestionID;
			private string mDescription;
            private ServerClientEnums.eAttachmentType? mType;

            public bool IsSaved { get { return mIsSaved; } set { mIsSaved = value; } }
            public string ItemPath { get { return mItemPath; } set { mItemPath = value; } }
            public int Flags { get { return mFlags; } set { mFlags = value; } }
            public string Name { get { return mName; } set { mName = value; } }
            public int IterationIdx { get { return mIterationIdx; } set { mIterationIdx = value; } }
            public string IterationValue { get { return mIterationValue; } set { mIterationValue = value; } }
            public int QuestionID { get { return mQuestionID; } set { mQuestionID = value; } }
            public string Description { get { return mDescription; } set { mDescription = value; } }
            public ServerClientEnums.eAttachmentType? Type { get { return mType; } set { mType = value; } }
            /// <summary>
            /// Returns the stored Type, or infers one from the file extension when none is stored;
            /// errors from that inference are not caught here.
            /// </summary>
            public ServerClientEnums.eAttachmentType GetAttachType()
            {
                if (!Type.HasValue)
                { // try to understand the type if we can't look it up in the table
                    return AttachmentTypeHandler.GetAttachemntType(Path.GetExtension(this.ItemPath));
                }

                return Type.Value;
            }

            /// <summary>
            /// Last write time of the file, or default(DateTime) for links and missing files,
            /// because links are never read from disk.
            /// </summary>
            public DateTime GetFileDate()
			{
                DateTime lRetVal = new DateTime();

                if (Exists && !IsLink)
				{
                    lRetVal = File.GetLastWriteTime(ItemPath);
				}

				return lRetVal;
			}

            // we don't know for links so we return zero
            public long GetFileSize()
            {
                // Byte length from FileInfo; stays 0 for links and missing files, and FileSizeIsOK
                // treats 0 as acceptable.
                long lRetVal = 0;

                if (Exists && !IsLink)
                {
                    FileInfo lInfo = new FileInfo(this.ItemPath);
                    lRetVal = lInfo.Length;
                }

                return lRetVal;
            }

			/// <summary>
			/// Duration of a Sound item in whole seconds, truncated from the player's double value
			/// (12.7 s gives 12). Returns -1 for links, missing files, other types or a player
			/// failure; outError is set only for the wrong type.
			/// </summary>
			public int GetRecordingLength(out string outError)
			{
				int lRetVal = -1;
				outError = string.Empty;

				WindowsMediaPlayer lVCR = null;
                if (Exists && !IsLink)
                {
                    // Checks the stored Type rather than GetAttachType, so an item whose type
                    // could not be inferred is reported as not a recording.
                    if (Type == ServerClientEnums.eAttachmentType.Sound)
                    {
                        try
                        {
                            // A player instance is created for each call and closed in finally,
                            // even when newMedia throws.
                            lVCR = new WindowsMediaPlayer();
                            WMPLib.IWMPMedia lMedia = lVCR.newMedia(this.ItemPath);
                            lRetVal = (int)lMedia.duration;
                        }
                        catch 
                        { 
                        }
                        finally
                        {
                            if (lVCR != null)
                            {
                                lVCR.close();
                            }
                        }
                    }
                    else
                    {
                        outError = "File is not a recording";
                    }
				}

                return lRetVal;
			}
			
			/// <summary>
			/// Flag bits are tested with a mask, so several can be set at once; Link items count as
			/// existing without a disk check and report zero size and no date.
			/// </summary>
			private bool IsLink { get { return (mFlags & (int)ServerClientEnums.eFileFlags.Link) != 0; } }
			public bool IsSilentRecording { get { return (mFlags & (int)ServerClientEnums.eFileFlags.SilentRecording) != 0; } }
            public bool IsLorbenixRandom { get { return (mFlags & (int)ServerClientEnums.eFileFlags.LorbenixRandom) != 0; } }

			/// <summary>
			/// Links always count as existing; other items exist only when File.Exists finds
			/// ItemPath.
			/// </summary>
			public bool Exists { get { return (IsLink || File.Exists(ItemPath)); } }

            // the types of multimedia Add types must be fixed if we load from the Attachment list
            public void FixType()
            {
                // Only fills a missing Type; if inference throws, Type stays null and
                // GetAttachType will try inference again on each later call.
                if (!this.Type.HasValue)
                {
                    try
                    {
                        this.Type = GetAttachType();
                    }
                    catch
                    {
                    }
                }
            }

			// c'tor
            public CollectionItem(string inPath, int inQuestionID, string inName, string inDescription, ServerClientEnums.eAttachmentType? inType, int inFlags, int inIterationIdx, string inIterationValue, bool inIsSaved)
			{
				// Values are stored as given, and a missing Type is then derived from the path's
				// extension.
				mItemPath = inPath;
                mQuestionID = inQuestionID;
				mName = inName;
				mDescription = inDescription;
				mType = inType;
				mFlags = inFlags;
                mIterationIdx = inIterationIdx;
                mIterationValue = inIterationValue;
				mIsSaved = inIsSaved;

                this.FixType(); // migrations / crapiness

			}

			/// <summary>
			/// A string argument matches when it equals ItemPath exactly (case-sensitive, unlike
			/// the path lookups in FindInCollection); anything else falls back to reference
			/// equality.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj is string)
				{
					return object.Equals(obj, this.ItemPath);
				}
				else
				{
					return base.Equals(obj);
				}
			}
		}

		/// <summary>
		/// Runs once, from MultiMedia, and moves attachments left in an old Pictures.xml into the
		/// database through ResultsDAL.DAL.AddAttachments. Every exception is swallowed, so
		/// building the instance does not fail here.
		/// </summary>
		private MuMeHolder()
		{
			try
			{
				DataSet ds = new DataSet();
				// collected items folder
				mAppPath = GenInfo.FilesFullPath;

                // Restores the main name when only the .bac copy survived, so its rows are
                // migrated like the main file.
                if (!File.Exists(mAppPath + kPicturesFileName) && File.Exists(mAppPath + kPicturesBackFileName))
                {
                    System.IO.File.Move(mAppPath + kPicturesBackFileName, mAppPath + kPicturesFileName);
                }

                // check to see if we have picture info left in the XML and try to migrate it
                if (File.Exists(mAppPath + kPicturesFileName))
                {
                    XmlTextReader reader = null;
                    try
                    {
                        // The file is read as UTF-16 with its inline schema; ds.Tables[0] throws
                        // when the file holds no table, which lands in the outer catch.
                        reader = new XmlTextReader(new StreamReader(mAppPath + kPicturesFileName, System.Text.Encoding.Unicode));
                        ds.ReadXml(reader, XmlReadMode.ReadSchema);
                        DataTable dt = ds.Tables[0];

                        // we have the old attachments in the file, we need e move em over
                        if (dt.Rows.Count > 0)
                        {
                            // Adds the extra eMultimediaFilePropsEx columns, with empty cells,
                            // before the table is handed to AddAttachments.
                            dt.Columns.Add(eMultimediaFilePropsEx.Description.ToString(), typeof(string));
                            dt.Columns.Add(eMultimediaFilePropsEx.ByteTransfered.ToString(), typeof(int));
                            dt.Columns.Add(eMultimediaFilePropsEx.Flags.ToString(), typeof(int));
                            dt.Columns.Add(eMultimediaFilePropsEx.ServerID.ToString(), typeof(int));
                            dt.Columns.Add(eMultimediaFilePropsEx.SurveyorID.ToString(), typeof(Guid));
                            dt.Columns.Add(eMultimediaFilePropsEx.IterationIdx.ToString(), typeof(int));
                            dt.Columns.Add(eMultimediaFilePropsEx.IterationValue.ToString(), typeof(string));

                            ResultsDAL.DAL.AddAttachments(dt, null);
                        }
                    }
                    finally
                    {
                        // Closes the reader so the file is no longer held open when File.Delete
                        // runs.
                        if (reader != null)
                        {
                            reader.Close();
                        }
                    }

                    // Reached only when reading and migrating did not throw; after a failure the
                    // file stays and is tried again on the next start. A table with no rows also
                    // ends with the file deleted.
                    File.Delete(mAppPath + kPicturesFileName);
                }
				
			}
			catch (Exception e)
			{
                e.ToString();
			}
		}

        /// <summary>
        /// SaveCollection adds rows to this table; while it is still null, the first row throws and
        /// that save ends in its exception log.
        /// </summary>
        public void Init()
        {
            mPicTable = ResultsDAL.DAL.GetEmptyAttachTable();
        }

        /// <summary>
        /// Creates the instance on first access, which also runs the Pictures.xml migration; every
        /// later access returns the same object.
        /// </summary>
        public static MuMeHolder MultiMedia
		{
			get
			{
                if (sPics == null)
                {
                    sPics = new MuMeHolder();
                }

				return sPics;
			}
		}

        // temporarilly pause the collection of attachments
        public void PauseCollecting()
        {
            // Pauses do not nest: a second PauseCollecting saves false, so the matching
            // ResumeCollecting leaves collecting off.
            mOldCollect = mCollecting;
            mCollecting = false;
        }

        public void ResumeCollecting()
        {
            // Pending window messages are processed while collecting is still off, so nothing they
            // trigger is collected; only then is the saved state restored.
            Application.DoEvents();
            mCollecting = mOldCollect;
        }

        /// <summary>
        /// Begins a round. A positive subject ID reloads that subject's stored attachments, marked
        /// as saved; any other value starts an empty list and clears the temp paths. The watcher is
        /// then rebuilt on mAppPath.
        /// </summary>
        public void StartCollecting(int inSubjectID, PocketSurvey inPS, string inDeviceIndex)
        {
            mSurvey = inPS;
            mDeviceIndex = inDeviceIndex;
            if (inSubjectID > 0)
            {
                LoadCollection(inSubjectID);
            }
            else
            {
                // A new list rather than Clear, so a list handed out earlier through
                // CurrCollection keeps its contents.
                mCurrCollection = new List<CollectionItem>();
                mTempCollection.Clear();
            }
            mCollecting = true;
            Logger.AddTrace("Pictures::StartCollecting");

            try
            {
                // The previous watcher is disposed first so its events stop before the new one
                // starts.
                if (mWatcher != null)
                {
                    mWatcher.Dispose();
                }
                // Default settings watch every file name directly in mAppPath, not its subfolders;
                // an empty or bad path throws and is logged, leaving collection without a watcher.
                mWatcher = new FileSystemWatcher();
                mWatcher.Path = mAppPath;
                mWatcher.Created += new FileSystemEventHandler(mWatcher_Created);
                mWatcher.Renamed += new RenamedEventHandler(mWatcher_Renamed);
                mWatcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("Pictures::StartCollecting::Create Watcher Exception", ex);
            }
            catch
            {
                Logger.AddTrace("Pictures::StartCollecting::Create Watcher Exception - General");
            }
        }

        /// <summary>
        /// Deletes the files and entries of one question, filtered by type when inType is given and
        /// by iteration using the same rule as GetFromCollection. Any exception ends the loop
        /// silently, leaving unvisited matches in place.
        /// </summary>
        public void RemoveFromCollectionByQuestionID(int inQuestionID, int? inIterationIdx, string inIterationValue, ServerClientEnums.eAttachmentType? inType, string inExtraInfo)
        {
            try
            {
                if (mCurrCollection != null)
                {
                    // When a type is requested, items with no Type or a different Type are
                    // skipped.
                    bool specific = (inType.HasValue && inType.HasValue);
                    // Walks backwards so RemoveAt does not shift items that are still to be
                    // visited.
                    for (int i = mCurrCollection.Count - 1; i >= 0; i--)
                    {
                        CollectionItem ci = mCurrCollection[i];
                        if (ci != null && ci.QuestionID == inQuestionID)
                        {
                            if (specific)
                            {
                                if (!ci.Type.HasValue)
                                {
                                    continue;
                                }
                                else if (ci.Type.HasValue && 
                                         ci.Type.Value != inType.Value)
                                {
                                    continue;
                                }
                            }

                            // Items without an iteration value match when no index is given or the
                            // index equals theirs; items with a value match only an equal
                            // inIterationValue. Example: an item with IterationIdx 2 and no value
                            // matches inIterationIdx 2 or null, but not 3.
                            if ((String.IsNullOrEmpty(mCurrCollection[i].IterationValue) &&
                                (!inIterationIdx.HasValue || !inIterationIdx.HasValue || inIterationIdx.Value == ci.IterationIdx)) ||
                                (!String.IsNullOrEmpty(mCurrCollection[i].IterationValue) &&
                                inIterationValue == ci.IterationValue))
                            {
                                this.RemoveFromCollection(i, inExtraInfo);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns a new array, empty and never null when nothing matches, of this question's items
        /// whose iteration matches; the list itself is not changed.
        /// </summary>
        public MuMeHolder.CollectionItem[] GetFromCollection(ExecuteEngines.ExecuteQuestion inQuestion, int? inIterationIdx, string inIterationValue)
        {
            List<CollectionItem> lRetVal = new List<CollectionItem>();

            // With no iteration given at all, the question's PreSetIterationValue is used so that
            // items keyed by value can still match.
            if (inIterationIdx == null && inIterationValue == null)
            {
                inIterationValue = inQuestion.PreSetIterationValue;
            }
            for (int i = 0; this.mCurrCollection != null && (i < this.mCurrCollection.Count); i++)
            {
                if (this.mCurrCollection[i].QuestionID == inQuestion.ID)
                {
                    // Same iteration rule as RemoveFromCollectionByQuestionID: an index compare
                    // for items without a value, an exact string compare for items with one.
                    if ((String.IsNullOrEmpty(this.mCurrCollection[i].IterationValue) &&
                        (!inIterationIdx.HasValue || !inIterationIdx.HasValue || inIterationIdx.Value == this.mCurrCollection[i].IterationIdx)) ||
                        (!String.IsNullOrEmpty(this.mCurrCollection[i].IterationValue) &&
                        inIterationValue == this.mCurrCollection[i].IterationValue))
                    {
                        lRetVal.Add(mCurrCollection[i]);
                    }
                }
            }
            return lRetVal.ToArray();
        }

        /// <summary>
        /// Logs the removal, deletes the file, drops the entry and raises Removed, in that order;
        /// the entry is dropped even when the file was already gone. An index of -1 or past the end
        /// does nothing.
        /// </summary>
        public void RemoveFromCollection(int inIdx, string inExtraInfo)
        {
            if (inIdx != -1 && inIdx < mCurrCollection.Count)
            {
                CollectionItem item = this.mCurrCollection[inIdx];
                try
                {
                    ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentRemoved,
                                                            this.mSurvey,
                                                            this.mDeviceIndex,
                                                            String.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}] ExtraInfo: [{4}]",
                                                                           item.Name, item.QuestionID, item.IterationIdx, item.ItemPath, inExtraInfo)
                                                            );
                }
                catch
                {
                }
                string path = item.ItemPath;
                // A deletion log entry is written unless the item is IsLorbenixRandom; with no
                // survey set, Guid.Empty is logged as the survey ID.
                this.DeleteFileSafe(path, !item.IsLorbenixRandom, (this.mSurvey != null) ? this.mSurvey.Survey.ID : Guid.Empty, this.mDeviceIndex, inExtraInfo);

                this.mCurrCollection.RemoveAt(inIdx);
                this.OnRemoved(path);
            }
        }

        /// <summary>
        /// Listener exceptions are swallowed so a throwing handler cannot interrupt a removal.
        /// </summary>
        private void OnRemoved(string inPath)
        {
            if (this.Removed != null)
            {
                try
                {
                    this.Removed(inPath);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns the first item of the question whose iteration matches, with its index in outIdx
        /// (-1 when none).
        /// </summary>
        private CollectionItem FindInCollection(int inQuestionID, int? inIterationIdx, string inIterationValue, out int outIdx)
        {
            CollectionItem lRetVal = null;
            outIdx = -1;

            // The loop stops at the first match because lRetVal is then no longer null.
            for (int i = 0; this.mCurrCollection != null && (lRetVal == null && i < this.mCurrCollection.Count); i++)
            {
                if (this.mCurrCollection[i].QuestionID == inQuestionID &&
                    ((String.IsNullOrEmpty(this.mCurrCollection[i].IterationValue) &&
                    (!inIterationIdx.HasValue || !inIterationIdx.HasValue || inIterationIdx.Value == this.mCurrCollection[i].IterationIdx)) ||
                    (!String.IsNullOrEmpty(this.mCurrCollection[i].IterationValue) &&
                    inIterationValue == this.mCurrCollection[i].IterationValue)))
                {
                    outIdx = i;
                    lRetVal = this.mCurrCollection[i];
                }
            }
            return lRetVal;
        }

		/// <summary>
		/// Trimmed, non-blank ItemPath values of the whole current collection.
		/// </summary>
		public string[] GetCollectionPaths()
		{
			return this.GetCollectionPaths(null);
		}

        /// <summary>
        /// A null inItems means mCurrCollection; entries with null or blank paths are left out, so
        /// the result can be shorter than the input.
        /// </summary>
        public string[] GetCollectionPaths(IEnumerable<MuMeHolder.CollectionItem> inItems)
		{
			List<string> lRetVal = new List<string>();

            if (inItems == null)
            {
                inItems = mCurrCollection;
            }
            foreach (CollectionItem ci in inItems)
            {
                if (ci.ItemPath != null && ci.ItemPath.Trim() != string.Empty)
                {
                    lRetVal.Add(ci.ItemPath.Trim());
				}
			}

			return lRetVal.ToArray();
		}

		/// <summary>
		/// Trimmed, non-blank Names of the current collection.
		/// </summary>
		public string[] GetCollectionNames()
		{
			return this.GetCollectionNames(null);
		}

        /// <summary>
        /// Same rules as GetCollectionPaths, applied to Name, so items added without a name are not
        /// listed.
        /// </summary>
        public string[] GetCollectionNames(IEnumerable<MuMeHolder.CollectionItem> inItems)
		{
			List<string> lRetVal = new List<string>();

            if (inItems == null)
            {
                inItems = mCurrCollection;
            }
            foreach (CollectionItem ci in inItems)
            {
                if (ci.Name != null && ci.Name.Trim() != string.Empty)
                {
					lRetVal.Add(ci.Name.Trim());
				}
			}

			return lRetVal.ToArray();
		}

		/// <summary>
		/// Sets the description of the item whose path matches case-insensitively; returns false
		/// and changes nothing when no item has that path.
		/// </summary>
		public bool SetDescription(string inFilePath, string inDescription)
		{
			int indx = -1;
			CollectionItem found = FindInCollection(inFilePath, out indx);
            if (found != null)
            {
                found.Description = inDescription;
            }

            return (found != null);
		}

        /// <summary>
        /// Case-insensitive path lookup; returns the first match and its index, or null and -1.
        /// </summary>
        private CollectionItem FindInCollection(string inFilePath, out int outIdx)
		{
			CollectionItem lRetVal = null;
            outIdx = -1;
            
            for (int i = 0; this.mCurrCollection != null && (lRetVal == null && i < this.mCurrCollection.Count); i++)
            {
                if (string.Compare(this.mCurrCollection[i].ItemPath, inFilePath, true) == 0)
                {
                    outIdx = i;
                    lRetVal = this.mCurrCollection[i];
                }
            }

			return lRetVal;
		}

        /// <summary>
        /// Case-insensitive name lookup with no trimming of inName; FindPathByName trims before
        /// calling it.
        /// </summary>
        private CollectionItem FindInCollectionByName(string inName, out int outIdx)
        {
            CollectionItem lRetVal = null;
            outIdx = -1;

            for (int i = 0; this.mCurrCollection != null && (lRetVal == null && i < this.mCurrCollection.Count); i++)
            {
                if (string.Compare(this.mCurrCollection[i].Name, inName, true) == 0)
                {
                    outIdx = i;
                    lRetVal = this.mCurrCollection[i];
                }
            }

            return lRetVal;
        }

        /// <summary>
        /// Adds a file for whatever question and iteration the UI shows at this moment, with the
        /// survey's default attachment flags, an empty name and description, and a type left for
        /// the item to infer from the extension.
        /// </summary>
        public bool AddToCollection(string inFilePath, string inExtraInfo, out string outError)
        {
            int lQuestionID = UILogic.Instance.GetCurrentSurveyQuestionID();
            int lIterationIdx = UILogic.Instance.GetCurrentSurveyIterationIdx();
            string lIterationValue = UILogic.Instance.GetCurrentSurveyIterationValue();
            int lFlags = UILogic.Instance.GetCurrentSurveyDefaultAttachmentFlags();

            return AddToCollection(inFilePath, string.Empty, string.Empty, lQuestionID, null, lFlags, lIterationIdx, lIterationValue, inExtraInfo, out outError);
        }

        /// <summary>
        /// Adds or updates an entry, but only while collecting. Returns false with an empty
        /// outError when collecting is off, and false with a message when a new file that is not
        /// IsLorbenixRandom is too big.
        /// </summary>
        public bool AddToCollection(string inFilePath, string inName, string inDescription, int inQuestionID, ServerClientEnums.eAttachmentType? inType, int inFlags, int inIterationIdx, string inIterationValue, string inExtraInfo, out string outError)
		{
            bool lRetVal = false;
            outError = string.Empty;

            if (this.mCollecting && this.mCurrCollection != null)
			{
				int indx = -1;
				// A path already in the collection (compared case-insensitively) is updated in
				// place rather than added twice.
				CollectionItem found = FindInCollection(inFilePath, out indx);
				if (found == null)
				{
                    // WAS consolidated
                    found = new CollectionItem(inFilePath, inQuestionID, inName, inDescription, inType, inFlags, inIterationIdx, inIterationValue, false);
                    // IsLorbenixRandom items skip the size check, the subject log and the Added
                    // event.
                    if (!found.IsLorbenixRandom)
                    {
                        // A missing file reports size 0, which FileSizeIsOK accepts, so a path can
                        // be added before its file exists.
                        if (FileSizeIsOK(found.GetFileSize()))
                        {
                            try
                            {
                                ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentAdded,
                                                                        this.mSurvey,
                                                                        this.mDeviceIndex,
                                                                        String.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] IterationValue[{3}] Path: [{4}]",
                                                                        inName, inQuestionID, inIterationIdx, inIterationValue, inFilePath)
                                                                        );
                            }
                            catch
                            {
                            }

                            this.mCurrCollection.Add(found);
                            this.OnAdded(inFilePath);
                            lRetVal = true;
                        }
                        else
                        {
                            outError = String.Format("File is too big. Max File Size: {0} Current file size: {1}",
                                                     GenInfo.MaxFileSize,
                                                     Logic.Utils.GetFileSizeString(found.GetFileSize()));
                        }
                    }
                    else
                    {
                        this.mCurrCollection.Add(found);
                        lRetVal = true;
                    }
				}
				else
				{
					// Every field is overwritten, Type included, and a null Type is then inferred
					// again from the extension. An update writes no log entry and raises no event.
					found.Description = inDescription;
					found.Name = inName;
                    found.QuestionID = inQuestionID;
					found.Type = inType;
					found.Flags = inFlags;
                    found.IterationIdx = inIterationIdx;
                    found.IterationValue = inIterationValue;
                    found.FixType();
					lRetVal = true;
				}
			}
			return lRetVal;
		}

        /// <summary>
        /// Listener exceptions are swallowed, so the add still reports success.
        /// </summary>
        private void OnAdded(string inFilePath)
        {
            if (this.Added != null)
            {
                try
                {
                    this.Added(inFilePath);
                }
                catch
                {
                }
            }
        }

		/// <summary>
		/// Returns the ItemPath of the item whose trimmed name matches case-insensitively, or an
		/// empty string for a blank name or when nothing matches.
		/// </summary>
		public string FindPathByName(string inName)
		{
			CollectionItem found = null;
			if (inName != null && inName.Trim() != string.Empty)
			{
				inName = inName.Trim();
				int indx;
				found = this.FindInCollectionByName(inName, out indx);
			}
			if (found == null)
			{
				return string.Empty;
			}
			return found.ItemPath;
		}

		/// <summary>
		/// Removes the item with this path (compared case-insensitively) through
		/// RemoveFromCollection; returns false when the path is not collected.
		/// </summary>
		public bool RemoveByPath(string inPath, string inExtraInfo)
		{
			bool lRetVal = false;
			int indx;
            if (this.FindInCollection(inPath, out indx) != null)
            {
                this.RemoveFromCollection(indx, inExtraInfo);
                lRetVal = true;
            }

			return lRetVal;
		}

		/// <summary>
		/// Size rounded up to whole kilobytes, e.g. 1,500 bytes gives 2; 0 for links or missing
		/// files, and -1 when no item has that name.
		/// </summary>
		public int GetAttachmentSizeInKBByName(string inName)
		{
			int lRetVal = -1;

			int indx;
			CollectionItem found = this.FindInCollectionByName(inName, out indx);
			if (found != null)
			{
				lRetVal = (int)Math.Ceiling(found.GetFileSize() / 1024.0);
			}

			return lRetVal;
		}

		/// <summary>
		/// Recording length in seconds, looked up by item name; -1 when the name is unknown or
		/// GetRecordingLength fails, with error filled only in the second case.
		/// </summary>
		public int GetAttachmentLengthByName(string inName, out string error)
		{
			int lRetVal = -1;
			error = string.Empty;

			int indx;
			CollectionItem found = this.FindInCollectionByName(inName, out indx);
			if (found != null)
			{
				lRetVal = found.GetRecordingLength(out error);
			}

			return lRetVal;
		}
		
		/// <summary>
		/// Reports 0 whenever collecting is off, even if the list still holds items.
		/// </summary>
		public int GetCollectionCount()
		{
			int lRetVal = 0;
			if (mCollecting)
			{
				lRetVal = mCurrCollection.Count;
			}
			return lRetVal;
		}

        /// <summary>
        /// Ends a round by stopping the watcher and, only when inDeviceIndex matches the current
        /// index case-insensitively, deleting the file of every item, saved or not. The list is not
        /// cleared, and the survey, device index and collecting flag are reset in every case.
        /// </summary>
        public void CancelCollecting(Guid inSurveyID, string inDeviceIndex)
        {
            try
            {
                try
                {
                    if (mWatcher != null)
                    {
                        // Only Created is detached; disposing the watcher ends its Renamed events
                        // as well.
                        mWatcher.Created -= new FileSystemEventHandler(mWatcher_Created);
                        mWatcher.Dispose();
                        mWatcher = null;
                    }
                }
                catch
                {
                }

                // String.Compare returns 0 for two nulls, so a null request matches when no round
                // is active.
                if (String.Compare(inDeviceIndex, mDeviceIndex, true) == 0)
                {
                    foreach (CollectionItem ci in mCurrCollection)
                    {
                        DeleteFileSafe(ci.ItemPath, !ci.IsLorbenixRandom, inSurveyID, inDeviceIndex, "Cancel Collecting");
                    }
                }
                else
                {
                    // On a mismatch nothing is deleted, and the refusal is written to the subject
                    // log instead.
                    try
                    {
                        ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentCollectionDeleteIgnored,
                                                                inSurveyID,
                                                                String.Empty,
                                                                inDeviceIndex,
                                                                string.Format("CancelCollecting DeviceIndex mismatch! Requested[{0}], Current[{1}]", inDeviceIndex, mDeviceIndex));
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("Pictures::CancelCollecting::Exception", ex);
            }
            catch
            {
                Logger.AddTrace("Pictures::CancelCollecting::Exception - General");
            }

            mSurvey = null;
            mDeviceIndex = null;
            mCollecting = false;
        }

        /// <summary>
        /// Deletes the files of items not yet saved to a subject, under the same device-index check
        /// as CancelCollecting; the list and the collecting state are left unchanged.
        /// </summary>
        public void RemoveUnsavedFiles(Guid inSurveyID, string inDeviceIndex)
        {
            try
            {
                if (String.Compare(inDeviceIndex, mDeviceIndex, true) == 0)
                {
                    foreach (CollectionItem ci in mCurrCollection)
                    {
                        if (!ci.IsSaved)
                        {
                            DeleteFileSafe(ci.ItemPath, !ci.IsLorbenixRandom, inSurveyID, inDeviceIndex, "Unsaved File");
                        }
                    }
                }
                else
                {
                    try
                    {
                        ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentCollectionDeleteIgnored,
                                                                inSurveyID,
                                                                String.Empty,
                                                                inDeviceIndex,
                                                                string.Format("RemoveUnsavedFiles DeviceIndex mismatch! Requested[{0}], Current[{1}]", inDeviceIndex, mDeviceIndex));
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("Pictures::CancelCollecting::Exception", ex);
            }
        }

        /// <summary>
        /// Stops the watcher and collecting and clears the survey, but keeps the list and
        /// mDeviceIndex, so a later CancelCollecting for the same device can still delete the
        /// files.
        /// </summary>
        public void StopCollecting()
        {
            try
            {
                mSurvey = null;
                try
                {
                    if (mWatcher != null)
                    {
                        mWatcher.Created -= new FileSystemEventHandler(mWatcher_Created);
                        mWatcher.Dispose();
                        mWatcher = null;
                    }
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("Pictures::CancelCollecting::Exception", ex);
            }
            catch
            {
                Logger.AddTrace("Pictures::CancelCollecting::Exception - General");
            }
            mCollecting = false;
        }


        /// <summary>
        /// Deletes a file after clearing its read-only attribute, which would otherwise make the
        /// delete throw. Returns true only when the file existed and was deleted; a missing file or
        /// any error gives false.
        /// </summary>
        public bool DeleteFileSafe(string inPath, bool inAddLog, Guid inSurveyID, string inDeviceIndex, string inReason)
        {
            bool lRetVal = false;

            try
            {
                if (File.Exists(inPath))
                {
                    try
                    {
                        // The log entry is written before deleting, so it appears even if the
                        // delete then fails.
                        if (inAddLog)
                        {
                            ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentFileDeleted, 
                                                                    inSurveyID,
                                                                    string.Empty,
                                                                    inDeviceIndex,
                                                                    string.Format("FilePath[{0}], Reason[{1}]", inPath, inReason));

                        }
                    }
                    catch
                    {
                    }

                    FileInfo info = new FileInfo(inPath);
                    info.Attributes = info.Attributes & ~FileAttributes.ReadOnly;
                    info.Delete();
                    lRetVal = true;
                }
            }
            catch
            {
            }

            return lRetVal;
        }

        /// <summary>
        /// Formats ticks as hh:mm:ss with hours taken from TotalHours, so they do not wrap at a
        /// day: 36,610,000,000 ticks (3,661 s) give 01:01:01, and 25 hours, 1 minute and 1 second
        /// give 25:01:01.
        /// </summary>
        public static string GetDuration(long inTicks)
        {
            TimeSpan t = new TimeSpan(inTicks);

            return String.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
        }

        /// <summary>
        /// GenInfo.MaxFileSize is in megabytes; a negative value means no limit, and a size of 0 or
        /// less always passes. With MaxFileSize 5 the limit is 5,242,880 bytes, and a file of
        /// exactly that size fails because the test is strict; MaxFileSize 0 rejects every
        /// non-empty file.
        /// </summary>
        public static bool FileSizeIsOK(long inFileSize)
        {
            bool lRetVal = true;

            if (GenInfo.MaxFileSize >= 0)
            {
                if (inFileSize > 0)
                {
                    long lMaxFileSize = GenInfo.MaxFileSize * 1024 * 1024;
                    lRetVal = (inFileSize < lMaxFileSize);
                }
            }

            return lRetVal;
        }

        // passing in a -1 or 0 will result in the media going unassigned from the Subject.
        // It is not considered part of the survey result until it is claimed by SaveCollection
        // after the survey result is added to the database.
        public void SaveCollection(int inSubjectID, Guid inSurveyID, bool inKeepRunning)
        {
            // Replaces the subject's stored attachment rows with the verified items of the
            // collection, then either reloads the list and keeps collecting or ends the round.
            try
            {
                try
                {
                    // With inKeepRunning the watcher stays alive, so collection goes on after the
                    // save.
                    if (!inKeepRunning && (mWatcher != null))
                    {
                        mWatcher.Created -= new FileSystemEventHandler(mWatcher_Created);
                        mWatcher.Dispose();
                        mWatcher = null;
                    }
                }
                catch
                {
                }

                Logger.AddTrace("Pictures::SaveCollection::Start subject = {0} Survey = {1}", inSubjectID, inSurveyID);

                #region LOG
                try
                {
                    ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentCollectionSaving,
                                                            this.mSurvey,
                                                            this.mDeviceIndex,
                                                            String.Format("Count[{0}]",
                                                                           (mCurrCollection != null) ? mCurrCollection.Count.ToString() : "NULL"));
                }
                catch
                {
                }
                #endregion

                // Clears rows from the previous save so only this collection is written.
                if (mPicTable != null)
                {
                    mPicTable.Clear();
                }

                if (mCurrCollection != null)
                {
                    DataRow lRow = null;
                    int cntr = 0;
                    foreach (CollectionItem item in mCurrCollection)
                    {
                        // Needs mSurvey set by StartCollecting; if it is null this throws and the
                        // save ends in the exception log. VerifyItem also marks each accepted item
                        // IsSaved.
                        MultimediaItem lMedia = VerifyItem(item, inSubjectID, inSurveyID, mDeviceIndex, mSurvey.Survey.mName, cntr, false);
                        if (lMedia != null)
                        {
                            // cntr counts only accepted items, so stored indexes stay consecutive:
                            // for items A, missing B and C, the indexes passed in are 0, 1 and 1,
                            // and A and C are stored as 0 and 1.
                            cntr++;

                            lRow = mPicTable.NewRow();
                            
                            lMedia.ToRow(lRow, false);
                            
                            mPicTable.Rows.Add(lRow);
                        }
                    }
                }

                #region LOG
                // DeleteAndAddAttachements replaces the subject's rows with mPicTable; items
                // rejected by VerifyItem get no row, but their files are not deleted here.
                if (ResultsDAL.DAL.DeleteAndAddAttachements(inSubjectID, mPicTable))
                {
                    try
                    {
                        ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentCollectionSaved,
                                                                this.mSurvey,
                                                                this.mDeviceIndex,
                                                                String.Format("Count[{0}/{1}]",
                                                                               mPicTable.Rows.Count,
                                                                               (mCurrCollection != null) ? mCurrCollection.Count.ToString() : "NULL"));

                        // Uses the singleton's survey; if that is null, the exception is swallowed
                        // after the log entry has been written.
                        sPics.mSurvey.DoEmulatorMessage(String.Format("Attachments Collection Saved, Count[{0}/{1}]",
                                                                       mPicTable.Rows.Count,
                                                                       (mCurrCollection != null) ? mCurrCollection.Count.ToString() : "NULL"));
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentSavedFailedFULL,
                                                                this.mSurvey, 
                                                                this.mDeviceIndex, 
                                                                "failed to write all");
                    }
                    catch (Exception)
                    {
                    }
                }

                #endregion
                // Reloading rebuilds the list from what was stored, so items rejected by
                // VerifyItem drop out of memory and the rest come back marked as saved.
                if (inKeepRunning)
                {
                    LoadCollection(inSubjectID);
                }
                Logger.AddTrace("Pictures::SaveCollection::End subject = {0} Survey = {1}", inSubjectID, inSurveyID);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("Pictures::SaveCollection::Exception", ex);
            }
            catch
            {
                Logger.AddTrace("Pictures::SaveCollection::Exception - General");
            }
            // Also runs after an exception, so a failed save still ends the round unless
            // inKeepRunning is set.
            mCollecting = inKeepRunning;
            if (!mCollecting)
            {
                mSurvey = null;
                mDeviceIndex = null;
            }
        }

        /// <summary>
        /// Starts an empty list without touching files, temp paths or the collecting flag.
        /// </summary>
        public void ClearCollection()
        {
            mCurrCollection = new List<CollectionItem>();
        }

		// This function loads up an in-memory collection of objects
        private bool LoadCollection(int inSubjectID)
        {
            // A failed read in GetPictures yields null and thus an empty list; entries are created
            // with IsSaved true because they are already stored, and the temp paths are cleared.
            bool lRetVal = false;

            try
            {
                MultimediaItem[] media = GetPictures(inSubjectID);
                this.mCurrCollection = new List<CollectionItem>();
                mTempCollection.Clear();
                if (media != null)
                {
                    foreach (MultimediaItem item in media)
                    {
                        this.mCurrCollection.Add(new CollectionItem(item.FullPath, item.QuestionID, item.Name, item.Description, item.Type, item.Flags, item.IterationIdx, item.IterationValue, true));
                    }
                }
                lRetVal = true;
            }
            catch
            {
            }
            return lRetVal;
        }

        /// <summary>
        /// Moves attachment rows from old subject IDs to new ones, paired by position. Arrays of
        /// different length change nothing and return false, as does any exception.
        /// </summary>
        public bool ChangeSubjectIDsAndMark(int[] inOldSubjectIDs, int[] inSubjectIDs)
        {
            bool lRetVal = false;

            try
            {
                Logger.AddTrace("Pictures::ChangeSubjectIDsAndMark - Start");
                if (inOldSubjectIDs.Length == inSubjectIDs.Length)
                {
                    ResultsDAL.DAL.ChangeSubjectIDAndMark(inOldSubjectIDs, inSubjectIDs);

                    lRetVal = true;
                }
                Logger.AddTrace("Pictures::ChangeSubjectIDsAndMark - End. Success[{0}], Old Count[{1}], New Count[{2}]", lRetVal, inOldSubjectIDs.Length, inSubjectIDs.Length);
            }
            catch
            {
                Logger.AddTrace("Pictures::ChangeSubjectIDsAndMark - FAIL!!!!");
                lRetVal = false;
            }

            return lRetVal;
        }

		/// <summary>
		/// Deletes each subject's files first and then all their rows in one DAL call; an exception
		/// part-way leaves the files already deleted, keeps the rows, and returns false.
		/// </summary>
		public bool RemoveSubjectIDs(int[] inSubjectIDs)
		{
            bool lRetVal = false;

            try
            {
                Logger.AddTrace("Pictures::RemoveSubjectIDs - Start");
                foreach (int id in inSubjectIDs)
                {
                    MultimediaItem[] lItems = GetPictures(id);
                    if (lItems != null)
                    {
                        foreach (MultimediaItem item in lItems)
                        {
                            DeleteFileSafe(item.FullPath, !item.IsLorbenixRandom, item.SurveyID, item.DeviceIndex, "Removing Subject");
                        }
                    }
                }

                // remove all the results. Not any servers since they are all related to one survey
                ResultsDAL.DAL.DeleteAttachmentsBySubjectIDs(inSubjectIDs, null);
				
                lRetVal = true;
                Logger.AddTrace("Pictures::RemoveSubjectIDs - End");
            }
            catch
            {
                Logger.AddTrace("Pictures::RemoveSubjectIDs - FAIL!!!!");
                lRetVal = false;
            }
            return lRetVal;
		}

		// This function retrieves a media object for a subject
		public MultimediaItem[] GetPictures(int inSubjectID)
		{
			// Returns null when the read fails, otherwise one item per stored row, possibly none.
			// lock(this) keeps this and the other locked readers and RemovePictures from running
			// at the same time on this instance.
			MultimediaItem[] lRetVal = null;
			
			lock(this)
			{
				try
				{
					int cntr = 0; // array index
                    System.Data.DataTable table = ResultsDAL.DAL.GetSubjectAttachments(inSubjectID);

					lRetVal = new MultimediaItem[table.Rows.Count];
					for(int i = 0; i < table.Rows.Count; i++)
                    {
                        lRetVal[cntr] = new MultimediaItem(this, table.Rows[i]);
                        // move to the next slot...
                        cntr++;
                    }
				}
				catch(Exception e)
				{
					// Something bad happend I don't know what
					e.ToString();
				}
			}
			return lRetVal;
		}

        /// <summary>
        /// inNoMax is true and both size filters are off, so every marked row whose file exists is
        /// returned.
        /// </summary>
        public MultimediaItem[] GetAllMarkedPicutres()
        {
            return GetMarkedPictures(MuMeHolder.kMaxPicsSize, false, false, true);
        }

        // This function retrieves the marked media of the current surveyor
        private MultimediaItem[] GetMarkedPictures(int inMaxSize, bool inOnlySmall, bool inOnlyBig, bool inNoMax)
        {
            // Builds items from the current surveyor's marked rows, optionally keeping only files
            // below inMaxSize or only those at or above it, and deletes rows whose files are gone.
            // Returns null on failure.
            MultimediaItem[] lRetVal = null;

            lock (this)
            {
                try
                {
                    Logger.AddTrace("Pictures::GetMarkedPictures - START");
                    System.Data.DataTable table = ResultsDAL.DAL.GetMarkedAttachments(UILogic.Instance.Surveyor.ID);

                    List<MultimediaItem> lList = new List<MultimediaItem>();

                    MultimediaItem lItem;
                    int cntr = 0; // array index
                    // cntr sums the sizes of accepted items; without inNoMax the loop stops once
                    // that sum reaches inMaxSize, and the item that crosses the cap is still
                    // returned. With a cap of 153,600, items of 100,000 and 80,000 bytes are both
                    // returned and the loop then stops.
                    for (int i = 0; (inNoMax || cntr < inMaxSize) && i < table.Rows.Count; i++)
                    {
                        lItem = new MultimediaItem(this, table.Rows[i]);
                        
                        if (lItem.Exists)
                        {
                            if ((!inOnlySmall || lItem.Size < inMaxSize) &&
                                (!inOnlyBig || lItem.Size >= inMaxSize))
                            {
                                cntr += lItem.Size;
                                lList.Add(lItem);
                            }
                        }
                        else
                        {
                            // A row whose file is missing is deleted by the value in its first
                            // column, and the deletion is logged unless the item is
                            // IsLorbenixRandom.
                            ResultsDAL.DAL.DeleteAttachments(new int[] { (int)table.Rows[i][0] });
                            try
                            {
                                if (!lItem.IsLorbenixRandom)
                                {
                                    ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentDeleted,
                                                                            lItem.SurveyID,
                                                                            lItem.SurveyName,
                                                                            lItem.DeviceIndex,
                                                                            String.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]",
                                                                           lItem.Name, lItem.QuestionID, lItem.IterationIdx, lItem.FullPath));
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    lRetVal = lList.ToArray();
                    Logger.AddTrace("Pictures::GetMarkedPictures - END");
                }
                catch (Exception ex)
                {
                    ex.ToString();
                    Logger.AddTrace("Pictures::GetMarkedPictures - FAIL!!! {0}", ex.ToString());
                }
                finally
                {
                }
            }

            return lRetVal;
        }

        // This function retrieves the media of the current surveyor that is known to the server
        public MultimediaItem[] GetServerPictures()
        {
            // Like GetMarkedPictures without size limits, over the rows known to the server; for a
            // missing file the row is deleted and the server is asked to delete its copy too.
            MultimediaItem[] lRetVal = null;

            lock (this)
            {
                try
                {
                    Logger.AddTrace("Pictures::GetServerPictures - START. Surveyor[{0}]", UILogic.Instance?.Surveyor?.ID);
                    System.Data.DataTable table = ResultsDAL.DAL.GetServerAttachments(UILogic.Instance.Surveyor.ID);

                    List<MultimediaItem> lList = new List<MultimediaItem>();

                    MultimediaItem lItem;
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        lItem = new MultimediaItem(this, table.Rows[i]);
                        if (lItem.Exists)
                        {
                            lList.Add(lItem);
                        }
                        else
                        {
                            ResultsDAL.DAL.DeleteAttachments(new int[] { (int)table.Rows[i][0] });
                            try
                            {
                                ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentDeleted,
                                                                        lItem.SurveyID,
                                                                        lItem.SurveyName,
                                                                        lItem.DeviceIndex,
                                                                        String.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]",
                                                                       lItem.Name, lItem.QuestionID, lItem.IterationIdx, lItem.FullPath));
                            }
                            catch
                            {
                            }
                            // This call has no try of its own, so an exception here abandons the
                            // loop and the method returns null.
                            WebServices.Clients.Service.DeleteResultAttachment(lItem.ServerID,
                                                                               lItem.SurveyID,
                                                                               lItem.SubjectID,
                                                                               String.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]",
                                                                               lItem.Name, lItem.QuestionID, lItem.IterationIdx, lItem.FullPath));
                        }
                    }

                    lRetVal = lList.ToArray();
                    Logger.AddTrace("Pictures::GetServerPictures - END. Count[{0}/{1}]", lRetVal?.Length, table?.Rows?.Count??0);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                    Logger.AddTrace("Pictures::GetServerPictures - FAIL!!! {0}", ex.ToString());
                }
                finally
                {
                }
            }

            return lRetVal;
        }


        // This function retrieves all the media
        public MultimediaItem[] GetPictures()
        {
            // Every stored attachment row as an item, with no check that the file exists; null
            // when the read fails.
            MultimediaItem[] lRetVal = null;

            lock (this)
            {
                try
                {
                    int cntr = 0; // array index

                    System.Data.DataTable table = ResultsDAL.DAL.GetAttachments();
                    lRetVal = new MultimediaItem[table.Rows.Count];
                    foreach (DataRow row in table.Rows)
                    {
                        lRetVal[cntr] = new MultimediaItem(this, row);
                        // move to the next slot...
                        cntr++;
                    }
                }
                catch (Exception e)
                {
                    // Something bad happend I don't know what
                    e.ToString();
                }
            }

            return lRetVal;
        }

        // This function removes a media object based on the ItemId
		public bool RemovePicture(MultimediaItem inPic)
        {
            // Single-item form of RemovePictures.
            return RemovePictures(new MultimediaItem[] { inPic });
        }

        /// <summary>
        /// Deletes each file, then all rows by ID in one DAL call, and returns that call's result.
        /// A failed file deletion does not stop the row deletion; a null array or any other
        /// exception gives false.
        /// </summary>
        public bool RemovePictures(MultimediaItem[] inPics)
        {
            bool lRetVal = false;

            lock (this)
            {
                try
                {
                    Logger.AddTrace("Pictures::RemovePictures - START");
                    List<int> idList = new List<int>();
                    foreach (MultimediaItem lPic in inPics)
                    {
                        DeleteFileSafe(lPic.FullPath, !lPic.IsLorbenixRandom, lPic.SurveyID, lPic.DeviceIndex, "Remove Pictures");
                        idList.Add(lPic.ID);
                    }
                    lRetVal = ResultsDAL.DAL.DeleteAttachments(idList.ToArray());
                    Logger.AddTrace("Pictures::RemovePictures - END. Success[{0}], Count[{1}/{2}]", lRetVal, idList.Count, inPics.Length);
                }
                catch(Exception e)
                {
                    e.ToString();
                    Logger.AddTrace("Pictures::RemovePictures - FAIL");
                }
                finally
                {
                }
            }
            return lRetVal;
        }

        /// <summary>
        /// Short formatted count of attachments for this survey and surveyor, or the no-data text
        /// when the count is negative or the lookup throws.
        /// </summary>
        public string FormatAttachCount(Guid inSurveyID, Guid inSurveyorID)
        {
            string lRetVal = null;
            try
            {
                int lCount = ResultsDAL.DAL.GetAttachmentsCount(inSurveyID, inSurveyorID);
                if (lCount >= 0)
                {
                    lRetVal = String.Format(Resources.ResMgr.GetString(eMumeStrings.mume_attach_data_fmt_short), lCount);
                }
            }
            catch (Exception)
            {
            }

            if (lRetVal != null)
            {
                return lRetVal;
            }

            return Resources.ResMgr.GetString(eMumeStrings.mume_attach_nodata);
        }

		/// <summary>
		/// Runs on a worker thread, since no SynchronizingObject is set. A new file whose extension
		/// ShouldCollect accepts is added to the current question through AddToCollection; any
		/// other new file is remembered in mTempCollection in case it is renamed later.
		/// </summary>
		private void mWatcher_Created(object sender, FileSystemEventArgs e)
		{
            try
            {
                Logger.AddTrace("Pictures::mWatcher_Created - {0}", e.Name);
                if (mCollecting)
                {
                    if (AttachmentTypeHandler.ShouldCollect(Path.GetExtension(e.Name)))
                    {
                        string lError;
                        if (this.AddToCollection(e.FullPath, "Created From Watcher", out lError))
                        {
                            Logger.AddTrace("Pictures::mWatcher_Created::Added to collection - {0}", e.Name);
                        }
                        else
                        {
                            Logger.AddTrace("Pictures::mWatcher_Created::NOT Added to collection - {0}. Error: {1}", e.Name, lError);
                        }
                    }
                    else
                    {
                        Logger.AddTrace("Pictures::mWatcher_Created::Save To Temp - {0}", e.Name);
                        mTempCollection.Add(e.FullPath);
                    }
                }
                else
                {
                    Logger.AddTrace("Pictures::mWatcher_Created - !mCollecting - ignoring...{0}", e.Name);
                }
            }
            catch (Exception ex)
            {
                Logger.AddTrace("Pictures::mWatcher_Created::Exception - {0}", ex.ToString());
            }
            catch
            {
                Logger.AddTrace("Pictures::mWatcher_Created::Exception - General");
            }
        }

        /// <summary>
        /// A rename of a collected file updates its path and raises Changed; a rename of a path
        /// held in mTempCollection to an accepted extension adds the file under its new path. All
        /// other renames are ignored.
        /// </summary>
        void mWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                Logger.AddTrace("Pictures::mWatcher_Renamed - new {0} old {1}", e.Name, e.OldName);
                if (mCollecting && AttachmentTypeHandler.ShouldCollect(Path.GetExtension(e.Name)))
                {
                    int idx = -1;
                    string lOld = e.OldFullPath;
                    // The lookup compares paths case-insensitively, while mTempCollection.Contains
                    // below compares them exactly.
                    CollectionItem found = this.FindInCollection(lOld, out idx);
                    // worst case this path is lowered, no big deal
                    if (found != null)
                    {
                        // rename it in the collection if we have it in the Collection
                        // the survey should be saving at this point too, dooh 
                        found.ItemPath = e.FullPath;
                        OnChanged(lOld, e.FullPath);
                        Logger.AddTrace("Pictures::mWatcher_Renamed::Change collection - new {0} old {1}", e.Name, e.OldName);
                    }
                    else if (mTempCollection.Contains(e.OldFullPath))
                    {
                        if (AttachmentTypeHandler.ShouldCollect(Path.GetExtension(e.Name)))
                        {
                            string lError;
                            // AddToCollection attaches the file to whatever question the UI shows
                            // at rename time, not at creation time.
                            if (this.AddToCollection(e.FullPath, "Renamed From Watcher", out lError))
                            {
                                Logger.AddTrace("Pictures::mWatcher_Renamed - Add From Temp Collection - new {0} old {1}", e.Name, e.OldName);
                            }
                            else
                            {
                                Logger.AddTrace("Pictures::mWatcher_Renamed - NOT Add From Temp Collection - new {0} old {1}. Error: {2}", e.Name, e.OldName, lError);
                            }
                        }
                        else
                        {
                            Logger.AddTrace("Pictures::mWatcher_Created::Save To Temp - {0}", e.Name);
                            mTempCollection.Add(e.FullPath);
                        }

                        // always remove from the other collection, if theme doesn't do it automatically
                        mTempCollection.Remove(e.OldFullPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddTrace("Pictures::mWatcher_Created::Exception - {0}", ex.ToString());
            }
            catch
            {
                Logger.AddTrace("Pictures::mWatcher_Created::Exception - General");
            }
        }

        /// <summary>
        /// Changed receives the new path first and the old one second, the reverse of this method's
        /// parameters; listener exceptions are swallowed.
        /// </summary>
        private void OnChanged(string inOldName, string inPath)
        {
            if (Changed != null)
            {
                try
                {
                    this.Changed(inPath, inOldName);
                }
                catch
                {
                }
            }
        }

        #region Server Transfer Helpers
        /// <summary>
        /// Stores transfer progress through the DAL; returns true unless the call throws.
        /// </summary>
        public bool UpdateTranseferBytes(MultimediaItem[] inPics)
        {
            bool lRetVal = false;
            try
            {
                Logger.AddTrace("Pictures::UpdateTranseferBytes - Start");
                ResultsDAL.DAL.UpdateAttachmentBytesTransfered(inPics);

                lRetVal = true;
                Logger.AddTrace("Pictures::UpdateTranseferBytes - End");
            }
            catch
            {
                Logger.AddTrace("Pictures::UpdateTranseferBytes - FAIL!!!!");
                lRetVal = false;
            }
            return lRetVal;
        }

        /// <summary>
        /// Stores server IDs through the DAL; returns false only when an exception is thrown.
        /// </summary>
        public bool UpdateServerIDs(List<MultimediaItem> inPics)
        {
            bool lRetVal = false;

            try
            {
                Logger.AddTrace("Pictures::UpdateServerIDs - Start");
                ResultsDAL.DAL.UpdateAttachmentServerID(inPics);

                lRetVal = true;
                Logger.AddTrace("Pictures::UpdateServerIDs - End. Count[{0}]", inPics.Count);
            }
            catch
            {
                Logger.AddTrace("Pictures::UpdateServerIDs - FAIL!!!!");
                lRetVal = false;
            }            
            return lRetVal;
        }

        #endregion

        /// <summary>
        /// Turns a collection item into a MultimediaItem for saving, or returns null when the file
        /// is too big or cannot be found. Accepted items are marked IsSaved and, when inAfterCancel
        /// is set, get the CollectOnCancel flag added.
        /// </summary>
        public static MultimediaItem VerifyItem(CollectionItem inItem, int inSubjectID, Guid inSurveyID, string inDisplayDeviceIndex, string inSurveyName, int inIndex, bool inAfterCancel)
        {
            MultimediaItem lRetVal = null;

            // tests for file being there and not being used ...
            int i = 0;
            // Up to five back-to-back checks with no wait between them; the loop repeats only
            // while the item does not exist.
            for (; i < 5; i++)
            {
                if (inItem.Exists)
                {
                    if (FileSizeIsOK(inItem.GetFileSize()))
                    {
                        // The saved log entry is written only the first time an item is saved, not
                        // on later saves of the same item.
                        if (!inItem.IsSaved)
                        {
                            try
                            {
                                ExecuteEngines.SubjectLogManager.AddLog(inAfterCancel? eSubjectLogAction.AttachmentCollectionSavedCanceled : eSubjectLogAction.AttachmentSaved,
                                                                        inSurveyID,
                                                                        inSurveyName,
                                                                        inDisplayDeviceIndex,
                                                                        String.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]",
                                                                       inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.ItemPath));
                            }
                            catch
                            {
                            }
                        }
                        inItem.IsSaved = true; // mark as ours now, not temp
                        if (inAfterCancel)
                        {
                            inItem.Flags |= (int)ServerClientEnums.eFileFlags.CollectOnCancel;
                        }

                        Logger.AddTrace("Pictures::VerifyItem::Add to subject, path = {0}", inItem.ItemPath);
                        // The result gets -1 as its first argument, the given subject, survey and
                        // index, and a fresh Guid on every call.
                        lRetVal = new MultimediaItem(-1, inItem.ItemPath, inSubjectID, inSurveyID, inIndex, inItem.QuestionID, inItem.Name, inItem.Description, inItem.Type, inItem.Flags, inItem.IterationIdx, inItem.IterationValue, inDisplayDeviceIndex, inSurveyName, Guid.NewGuid());
                        break;
                    }
                    else
                    {
                        try
                        {
                            ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentNotSavedTooBig,
                                                                    inSurveyID,
                                                                    inSurveyName,
                                                                    inDisplayDeviceIndex,
                                                                    String.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]",
                                                                   inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.ItemPath));
                        }
                        catch
                        {
                        }

                        if (sPics != null && sPics.mSurvey != null)
                        {
                            sPics.mSurvey.DoEmulatorMessage(String.Format("Pictures::VerifyItem::Not Adding path = {0} - file size too big. Max File Size {1} Current File Size: {2}",
                                                                           inItem.ItemPath,
                                                                           GenInfo.MaxFileSize,
                                                                           SurveyToGo.Logic.Utils.GetFileSizeString(inItem.GetFileSize())));
                        }
                        else
                        {
                            Logger.AddTrace("Pictures::VerifyItem::Not Adding path = {0} - file size too big. Max File Size {1} Current File Size: {2}",
                                                                           inItem.ItemPath,
                                                                           GenInfo.MaxFileSize,
                                                                           SurveyToGo.Logic.Utils.GetFileSizeString(inItem.GetFileSize()));
                        }
                        // Leaving here keeps i below 5, so a file that is too big is not also
                        // logged as not found.
                        break;
                    }
                }
            }

            // i reaches 5 only when all five checks found no file.
            if (i == 5)
            {
                try
                {
                    ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.AttachmentNotSavedNotFound, 
                                                            inSurveyID, 
                                                            inSurveyName, 
                                                            inDisplayDeviceIndex, 
                                                            String.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]",
                                                                           inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.ItemPath));
                }
                catch
                {
                }

                if (sPics != null && sPics.mSurvey != null)
                {
                    sPics.mSurvey.DoEmulatorMessage(String.Format("Pictures::VerifyItem::Not Adding path = {0} - no file", 
                                                                   inItem.ItemPath));
                }
                else
                {
                    Logger.AddTrace("Pictures::VerifyItem::Not Adding path = {0} - no file", 
                                                                   inItem.ItemPath);
                }
            }

            return lRetVal;
        }
		
	}
}
