/*
 * Keeps a client-side cache of survey assignments and quota buckets in XML files under
 * GenInfo.FilesFullPath, and unpacks a downloaded package into the login, assignment, bucket and
 * survey stores. AssigningMgr and BucketMgr are singletons created on first read of Manager. Each
 * loads its cache file lazily on first access and reloads after writing it. AssigningMgr splits
 * web-surveyor assignments into their own list and builds two lookup dictionaries for the current
 * user. BucketMgr guards its in-memory bucket list with a mutex and passes per-subject bucket
 * counts to ResultsDAL. Utils.ExtractPackage calls the managers in a fixed order and then deletes
 * the package file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.SqlServerCe;
using System.Xml;
using System.Threading;
using SurveyToGo.Logic;
using SurveyToGo.ServerClientEnums;
using SurveyToGo.WebServices;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Pocket.ExtraTools
{
    /// <summary>
    /// Holds assignments in two lists: mCAWIAssignings for entries whose SubjStoreID equals
    /// STGWebSurveyor, and mAssignings for all the rest. Both lists are null until first loaded,
    /// and become null again after ClearAssignments or Reload(true), which makes the next access
    /// reread the file.
    /// </summary>
    public class AssigningMgr
    {
        /// <summary>
        /// Created by the first read of Manager and kept for the life of the process.
        /// </summary>
        private static AssigningMgr sThis = null;
        public const string kAssigningCacheFileName = "Assignings.dat";

        protected Assignings mAssignings;
        protected Assignings mCAWIAssignings;

        /// <summary>
        /// Maps SurveyID to InstanceID (mSurveyorSurveys) and InstanceID to SurveyID
        /// (mSurveyorInstances). Both hold only the current user's executable assignments, are
        /// filled by BuildAssigningList, and are dropped by any Reload.
        /// </summary>
        protected Dictionary<Guid, decimal> mSurveyorSurveys = null;
        protected Dictionary<decimal, Guid> mSurveyorInstances = null;

        #region Construction
        private AssigningMgr()
        {
        }
        #endregion

        public static AssigningMgr Manager
        {
            get
            {
                if (sThis == null)
                    sThis = new AssigningMgr();

                return sThis;
            }
        }

        /// <summary>
        /// With true, keeps only entries whose UserID equals Clients.UserID. With false, returns
        /// every entry in mAssignings. Neither form includes web-surveyor assignments.
        /// </summary>
        public Assigning[] GetAssignings(bool inForSurveyor)
        {
            Assigning[] aAssignings;

            if (inForSurveyor)
            {
                List<Assigning> aAssigningList = new List<Assigning>();

                foreach (Assigning aAssigning in Assignings)
                {
                    if (aAssigning.UserID == Clients.UserID)
                    {
                        aAssigningList.Add(aAssigning);
                    }
                }

                aAssignings = aAssigningList.ToArray();
            }
            else
            {
                aAssignings = (Assigning[])Assignings.ToArray();
            }

            return aAssignings;
        }

        public void ClearAssignments()
        {
            this.mAssignings = null;
            this.mCAWIAssignings = null;
        }

        /// <summary>
        /// Reading this loads the file if needed. Loading also rebuilds both lookup dictionaries,
        /// because LoadSurveyorInstances calls BuildAssigningList.
        /// </summary>
        private Assignings Assignings
        {
            get
            {
                if (mAssignings == null)
                {
                    LoadSurveyorInstances();
                }
                return mAssignings;
            }
        }

        /// <summary>
        /// Returns the first web-surveyor assignment whose SurveyID matches, or null when none
        /// does. A null list triggers the same full load as the Assignings property.
        /// </summary>
        public Assigning GetCAWIAssigning(Guid inSurveyID)
        {
            if (this.mCAWIAssignings == null)
            {
                LoadSurveyorInstances();
            }

            Assigning aAssigning = null;

            foreach (Assigning assigning in this.mCAWIAssignings)
            {
                if (assigning.SurveyID == inSurveyID)
                {
                    aAssigning = assigning;
                    break;
                }
            }

            return aAssigning;
        }

        /// <summary>
        /// Built on demand. BuildAssigningList reads through Assignings, so this can also trigger
        /// the file load.
        /// </summary>
        protected Dictionary<decimal, Guid> SurveyorInstances
        {
            get
            {
                if (mSurveyorInstances == null)
                {
                    BuildAssigningList();
                }

                return mSurveyorInstances;
            }
        }

        protected Dictionary<Guid, decimal> SurveyorSurveys
        {
            get
            {
                if (mSurveyorSurveys == null)
                {
                    BuildAssigningList();
                }

                return mSurveyorSurveys;
            }
        }

        /// <summary>
        /// The file must be read first, because BuildAssigningList iterates mAssignings. At that
        /// point the Assignings property finds the list already set and does not load again.
        /// </summary>
        protected void LoadSurveyorInstances()
        {
            LoadAssigningFromFile();

            BuildAssigningList();
        }

        /// <summary>
        /// Both lists are replaced with fresh empty ones before reading, so a missing file leaves
        /// empty lists rather than null.
        /// </summary>
        protected void LoadAssigningFromFile()
        {
            string assigningFileName = Path.Combine(GenInfo.FilesFullPath, kAssigningCacheFileName);
            mAssignings = new Assignings();
            mCAWIAssignings = new Assignings();

            if (File.Exists(assigningFileName))
            {
                DataSet aAssigningsDS = new DataSet();
                XmlTextReader tr = null;

                try
                {
                    tr = new XmlTextReader(assigningFileName);
                    // With a null resolver, the reader does not fetch external DTDs or entities
                    // that the file refers to.
                    tr.XmlResolver = null;
                    aAssigningsDS.ReadXml(tr, XmlReadMode.Auto);

                    mAssignings.LoadFromDataSet(aAssigningsDS, true);
                }
                catch (XmlException xmlExc)
                {
                    // On malformed XML the reader is closed first, so the file is no longer held
                    // open when it is copied and deleted below. The method then continues with the
                    // empty lists.
                    try
                    {
                        if (tr != null)
                        {
                            tr.Close();
                            tr = null;
                        }
                    }
                    catch
                    {
                        // yep - I'll say it when it's needed
                    }

                    Logger.AddEntry(eLogEntry.PPCTRACE, "Corrupt Assigning file: " + xmlExc.ToString());
                    try
                    {
                        // File.Copy without an overwrite flag throws when the ".bad" file already
                        // exists. The empty catch swallows that, so only the first corrupt copy is
                        // kept.
                        File.Copy(assigningFileName, assigningFileName + ".bad");
                    }
                    catch
                    {
                        // yep - I'll say it when it's needed
                    }
                    // Deleting the file makes later loads start from empty lists. An exception
                    // here is thrown from inside a catch block, so it leaves the method instead of
                    // reaching the general handler below.
                    File.Delete(assigningFileName);
                }
                catch (Exception exc)
                {
                    // Any other failure leaves mAssignings null, so the next access retries the
                    // load. The exception is rethrown to the caller.
                    mAssignings = null;
                    Logger.AddEntry(eLogEntry.PPCTRACE, exc.ToString());
                    throw;
                }
                finally
                {
                    if (tr != null)
                    {
                        tr.Close();
                    }
                }
            }
            
            // Walks backwards so RemoveAt(x) does not shift the entries still to be visited. As a
            // result, web-surveyor entries land in mCAWIAssignings in reverse file order: file
            // order A(web), B, C(web) gives CAWI list C, A.
            for (int x = mAssignings.Count - 1; x >= 0; x--)
            {
                if (mAssignings[x].SubjStoreID == eSpeicalSubjStoreID.STGWebSurveyor.ToString())
                {
                    mCAWIAssignings.Add(mAssignings[x]);
                    mAssignings.RemoveAt(x);
                }
            }
        }

        protected void BuildAssigningList()
        {
            // Only entries that match the logged-in Clients user and org and have CanExecute set
            // are indexed. For each InstanceID and each SurveyID, only the first entry in list
            // order is kept. So if a survey has instances 10 then 12, GetInstanceIdBySurveyId
            // returns 10.
            mSurveyorInstances = new Dictionary<decimal, Guid>(Assignings.Count);
            mSurveyorSurveys = new Dictionary<Guid, decimal>(Assignings.Count);
            foreach (Assigning aAssigning in Assignings)
            {
                if (aAssigning.UserID == Clients.UserID &&
                    aAssigning.OrgID == Clients.OrgID &&
                    aAssigning.CanExecute)
                {
                    if (!mSurveyorInstances.ContainsKey(aAssigning.InstanceID))
                        mSurveyorInstances.Add(aAssigning.InstanceID, aAssigning.SurveyID);
                    if (!mSurveyorSurveys.ContainsKey(aAssigning.SurveyID))
                        mSurveyorSurveys.Add(aAssigning.SurveyID, aAssigning.InstanceID);
                }
            }
        }

        /// <summary>
        /// Returns Guid.Empty when the instance is not among the current user's executable
        /// assignments.
        /// </summary>
        public Guid GetSurveyIdByInstanceId(decimal inInstanceID)
        {
            Guid instanceSurveyID = Guid.Empty;

            if (SurveyorInstances.ContainsKey(inInstanceID))
            {
                instanceSurveyID = SurveyorInstances[inInstanceID];
            }

            return instanceSurveyID;
        }


        /// <summary>
        /// Returns -1 when the survey is not assigned to the current user.
        /// </summary>
        public decimal GetInstanceIdBySurveyId(Guid inSurveyID)
        {
            decimal surveyInstanceID = -1;
            if (SurveyorSurveys.ContainsKey(inSurveyID))
            {
                surveyInstanceID = SurveyorSurveys[inSurveyID];
            }

            return surveyInstanceID;
        }

        public bool IsSurveyAssigned(Guid inSurveyID)
        {
            return SurveyorSurveys.ContainsKey(inSurveyID);
        }

        /// <summary>
        /// Nothing is loaded here. With false, only the dictionaries are dropped, and they are
        /// rebuilt from the in-memory lists on the next lookup. With true, the lists are dropped as
        /// well, so the next access rereads the file.
        /// </summary>
        public void Reload(bool inFromFile)
        {
            mSurveyorInstances = null;
            mSurveyorSurveys = null;
            if (inFromFile)
            {
                mCAWIAssignings = null;
                mAssignings = null;
            }
        }
        
        /// <summary>
        /// Two modes. With a package, the server table is adjusted by local completed counts and
        /// becomes the new cache file. With null, the current in-memory list is rewritten to the
        /// file. In both cases the file is written and Reload is called.
        /// </summary>
        public void Update(DataSet inPackageDS)
        {
            bool fromServer = false;
            DataSet aSurveyorsInstancesSubjects = new DataSet();

            if (inPackageDS != null)
            {
                //load from PackageMgr
                DataTable dtSI = inPackageDS.Tables["SurveyorsInstancesSubjects"];
                // A DataTable can belong to only one DataSet, so the table is detached from the
                // package before being added to the new set. This also removes it from the
                // caller's package.
                inPackageDS.Tables.Remove(dtSI);

                aSurveyorsInstancesSubjects = new DataSet();
                aSurveyorsInstancesSubjects.Tables.Add(dtSI);
                fromServer = true;

                // If loading, adjusting or saving throws, the empty catch keeps whatever
                // aSurveyorsInstancesSubjects holds at that moment. That is either the raw server
                // table or a fresh set that is empty or only partly filled, and it is written out
                // regardless.
                try
                {
                    Assignings serverAssignings = new Assignings();
                    serverAssignings.LoadFromDataSet(aSurveyorsInstancesSubjects);
                    aSurveyorsInstancesSubjects = new DataSet();
                    this.FixAssignments(serverAssignings);
                    serverAssignings.SaveToDataSet(ref aSurveyorsInstancesSubjects);
                }
                catch
                {

                }
            }
            else //passes when Subjects has been completed or abondend, and when login from replace/from previews package download
            {
                // Saving from this.Assignings writes only the entries kept in mAssignings. The
                // web-surveyor entries were moved to mCAWIAssignings at load time.
                this.Assignings.SaveToDataSet(ref aSurveyorsInstancesSubjects);
            }

            if (fromServer || inPackageDS == null)
            {
                // The en-US locale is stored in the schema written below, so the file is read back
                // with the same culture on any device setting.
                aSurveyorsInstancesSubjects.Locale = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                string assigningFileName = Path.Combine(GenInfo.FilesFullPath, kAssigningCacheFileName);
                if (!File.Exists(assigningFileName))
                    File.Create(assigningFileName).Close();

                // Writes UTF-16, indented XML with the schema embedded, so ReadXml in Auto mode
                // can restore column types when loading.
                XmlTextWriter tw = new XmlTextWriter(assigningFileName, System.Text.Encoding.Unicode);
                // Disposing BaseStream closes the file even when WriteXml throws before tw.Close
                // runs.
                using (tw.BaseStream)
                {
                    tw.Formatting = Formatting.Indented;
                    aSurveyorsInstancesSubjects.WriteXml(tw, XmlWriteMode.WriteSchema);
                    tw.Close();
                }

                // After a server update, the lists are dropped and reread from the new file. After
                // a local save, only the dictionaries are rebuilt from the lists already in
                // memory.
                Reload(fromServer);
            }
        }

        /// <summary>
        /// For each assignment whose SubSubjStoreID is not STGFree, adds the number of subjects
        /// already completed in the local database to the server's Executings. For example, 3 from
        /// the server plus 2 completed locally gives 5. An exception stops the loop silently,
        /// leaving earlier entries adjusted and later ones untouched.
        /// </summary>
        private void FixAssignments(Assignings inAssigning)
        {
            try
            {
               foreach (Assigning aAssigning in inAssigning)
               {
                  if (aAssigning.SubSubjStoreID != eSpeicalSubjStoreID.STGFree.ToString())
                  {
                     int completedCount = ResultsDAL.DAL.GetCompletedSubjectsCountByAssigning(UILogic.Instance.Surveyor.ID, aAssigning.InstanceID, 
                                                                                       aAssigning.SubjStoreID, aAssigning.SubSubjStoreID, aAssigning.UserUnique);
                     aAssigning.Executings = aAssigning.Executings + completedCount;
                  }
               }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Wraps one subject in a list for the list overload.
        /// </summary>
        public void IncreaseExecutings(SubjectHeader inSubject)
        {
            List<SubjectHeader> subjects = new List<SubjectHeader>();
            subjects.Add(inSubject);
            this.IncreaseExecutings(subjects);
        }

        /// <summary>
        /// Applies the subjects to every assignment of LoginMgr.UserID. Update(null) then rewrites
        /// the whole cache file and rebuilds the dictionaries, so every call costs one file write.
        /// </summary>
        public void IncreaseExecutings(List<SubjectHeader> inSubjects)
        {
            foreach (Assigning aAssigning in this.Assignings)
            {
                if (aAssigning.UserID.Equals(LoginMgr.UserID))
                {
                    aAssigning.IncreaseExecutings(inSubjects);
                }
            }
            this.Update(null);
        }

        public void DecreaseExecutings(SubjectHeader inSubject)
        {
            List<SubjectHeader> subjects = new List<SubjectHeader>();
            subjects.Add(inSubject);
            this.DecreaseExecutings(subjects);
        }

        /// <summary>
        /// Mirrors IncreaseExecutings: each of the user's assignments is adjusted, then the file is
        /// rewritten.
        /// </summary>
        public void DecreaseExecutings(List<SubjectHeader> inSubjects)
        {
            foreach (Assigning aAssigning in this.Assignings)
            {
                if (aAssigning.UserID.Equals(LoginMgr.UserID))
                {
                    aAssigning.DecreaseExecutings(inSubjects);
                }
            }
            this.Update(null);
        }
    }

    /// <summary>
    /// Caches quota buckets from Buckets.dat. Loading the file and reading the in-memory list are
    /// serialized by mBucketLock. Per-subject bucket membership and counts live in the database and
    /// are reached through ResultsDAL.
    /// </summary>
    public class BucketMgr
    {
        private static BucketMgr sThis = null;
        public const string kBucketCacheFileName = "Buckets.dat";

        protected Buckets mBuckets;

        /// <summary>
        /// A Mutex can be acquired again by the thread that already owns it. That lets
        /// GetSurveyBuckets and DeleteSubjectsBuckets hold the lock while _Buckets calls
        /// LoadBucketFromFile, which locks again. Each WaitOne is paired with a ReleaseMutex in a
        /// finally block.
        /// </summary>
        private Mutex mBucketLock = new Mutex();

        private BucketMgr()
        {
        }

        public static BucketMgr Manager
        {
            get
            {
                if (sThis == null)
                    sThis = new BucketMgr();

                return sThis;
            }
        }

        /// <summary>
        /// Returns the list produced by the survey's FixBucketNames from the cached buckets. The
        /// lock is held for the whole call, including any file load it triggers.
        /// </summary>
        public Bucket[] GetSurveyBuckets(Survey inSurvey)
        {
            List<Bucket> bucketList = new List<Bucket>();
            //the BucketNames should be set before loading the QDE in case we have names to to show
            //and by loading the survey we also re-set the local DB bucket count to how many subjects are loaded client side
            mBucketLock.WaitOne();
            try
            {
                Buckets aBuckets = _Buckets;

                bucketList = inSurvey.FixBucketNames(aBuckets);
            }
            finally
            {
                mBucketLock.ReleaseMutex();
            }
            return bucketList.ToArray();
        }

        /// <summary>
        /// Used to do the slow write once only
        /// </summary>
        /// <returns>if all succeeded</returns>
        public bool MoveToDAL()
        {
            // Moves entries from BucketSubjects.dat into the database once. The file is deleted
            // only if WriteAllSubjectBuckets reports success. The method returns true when there
            // is no file or the move succeeded, and false when the write fails or an exception is
            // caught.
            bool allDone = false;
            try
            {
                string fileName = Path.Combine(GenInfo.FilesFullPath, "BucketSubjects.dat");
                if (File.Exists(fileName))
                {
                    //open the existing file to see what it's all about
                    BucketSubjects myBucket = new BucketSubjects();
                    DataSet mySubjectsQuotasDS = new DataSet();
                    XmlTextReader tr = null;
                    try
                    {
                        tr = new XmlTextReader(fileName);
                        tr.XmlResolver = null;
                        mySubjectsQuotasDS.ReadXml(tr, XmlReadMode.Auto);
                        myBucket.LoadFromDataSet(mySubjectsQuotasDS, true);
                    }
                    catch (Exception exc)
                    {
                        // A parse failure is only logged, so the list written below may be empty.
                        // The file is still deleted if that write reports success.
                        Logger.AddExceptionTraceHard("MoveToDAL::Could not LoadBucketSubjectsFromFile - reseting file...", exc);
                    }
                    finally
                    {
                        if (tr != null) tr.Close();
                    }

                    //make a single list of all in one file
                    List<BucketSubject> asList = new List<BucketSubject>();
                    foreach (BucketSubject bs in myBucket)
                    {
                        asList.Add(bs);
                    }

                    //attempt to put into DB
                    if (ResultsDAL.DAL.WriteAllSubjectBuckets(asList.ToArray()))
                    {
                        allDone = true;
                        //only if it moved so did we delete it
                        File.Delete(fileName);
                    }
                }
                else
                {
                    allDone = true;
                }
            }
            catch (Exception exc)
            {
                Logger.AddExceptionTraceHard("MoveToDAL", exc);
            }

            return allDone;
        }

        /// <summary>
        /// Lazily loads on first read. It takes no lock itself; the callers in this class lock
        /// before reading it.
        /// </summary>
        private Buckets _Buckets
        {
            get
            {
                if (mBuckets == null)
                {
                    LoadBucketFromFile();
                }
                return mBuckets;
            }
        }


        public event EventHandler BucketsReloaded;

        /// <summary>
        /// Reload(false) does nothing. Reload(true) rereads the file at once and then raises
        /// BucketsReloaded.
        /// </summary>
        public void Reload(bool inFromFile)
        {
            if (inFromFile)
            {
                LoadBucketFromFile();
                //delegate this to anybody concerned
                if (BucketsReloaded != null)
                {
                    try
                    {
                        // Each handler is invoked on its own, with its exceptions swallowed, so
                        // one failing subscriber does not stop the ones after it.
                        Delegate[] delegates = BucketsReloaded.GetInvocationList();
                        foreach (EventHandler singleCast in delegates)
                        {
                            try
                            {
                                singleCast.Invoke(this, EventArgs.Empty); // Invoke the targets
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                        // please don't let bums crash us
                    }
                }
            }
        }

      /// <summary>
      /// Gets the BucketsDataTable object for the specified inSubjectIDs using just one Database lookup
      /// Used in other more efficient mass deletion of subjects and quotas (i.e. opposite of ReleaseQuota)
      /// </summary>
      /// <param name="inSubjectIDs">the subject ids for in Bucket table</param>
      /// <returns>null in case of an exception</returns>
      public DataTable GetBucketsDataTableForSubjects(int[] inSubjectIDs)
      {
         return ResultsDAL.DAL.GetBucketsDataTableForSubjects(inSubjectIDs);
      }

      /// <summary>
      /// Removes the bucket membership in the DB for specified subjectIds
      /// Used in other more efficient mass deletion of subjects and quotas (i.e. opposite of ReleaseQuota)
      /// </summary>
      /// <param name="inSubjectIds">the subjects whcih are about to be deleted from SubjectUnit table</param>
      /// <param name="increaseTempBucketCount">default false - if you want to increase Bucket.CountTemp</param>
      public void DeleteSubjectsBuckets(int[] inSubjectIds, bool increaseTempBucketCount)
      {
          // Order matters here: cached counts are adjusted first, database membership is deleted
          // next, then the file is written and reloaded.
          bool fileNeedsUpdate = false;
          //add to bucket count in file: if it fails just forgets (will be replaced by the quota numOfSubj in next sync)
          if (increaseTempBucketCount)
          {
              ResultsDAL.BucketInfo[] buckets = null;
              string errMsg;
              if (ResultsDAL.DAL.GetBucketInfo(inSubjectIds, out buckets, out errMsg))
              {
                  mBucketLock.WaitOne();
                  try
                  {
                      // For each cached bucket, the first BucketInfo with the same BucketID and
                      // SurveyID adds its Count to CountCurr. The break leaves only the inner loop
                      // over BucketInfo, so the outer loop still visits every bucket. For example,
                      // bucket 7 in survey S with infos (7,S,2),(7,S,3) gains only 2.
                      foreach (Bucket bucket in _Buckets)
                      {
                          foreach (ResultsDAL.BucketInfo bi in buckets)
                          {
                              //must be same survey and same quota/bucket
                              if (bucket.BucketID == bi.BucketID && bucket.SurveyID == bi.SurveyID)
                              {
                                  bucket.CountCurr += bi.Count;
                                  fileNeedsUpdate = true;
                                  break; //out of foreach Buckets
                              }
                          }
                      }
                  }
                  finally
                  {
                      mBucketLock.ReleaseMutex();
                  }
              }
          }

         //remove from DB (must be ahead of file write in case this fails)
         if (!(inSubjectIds == null || inSubjectIds.Length == 0)) //only if something is in the list
         {
            int deleted;
            ResultsDAL.DAL.DeleteSubjectsBuckets(inSubjectIds, null, out deleted);
         }

          if (fileNeedsUpdate) //write the updated Bucket file
          {
              DataSet bucketDS = new DataSet();
              // mBuckets is set here because _Buckets was read before fileNeedsUpdate could become
              // true. The save runs after the lock has been released.
              mBuckets.SaveToDataSet(ref bucketDS);
              SaveDSToFile(bucketDS, kBucketCacheFileName);
          }
          // Runs even when nothing changed, so subscribers are always notified after a deletion.
          Reload(true); //>>> reloads from file <<<
      }

        /// <summary>
        /// Replaces the cached buckets with the server's table. If the package has no bucket table,
        /// nothing is saved or reloaded.
        /// </summary>
        public void UpdateBucketsFromServerDS(DataSet inDataSet, Guid inSurveyID)
        {
            DataSet aBucketDS = null;
            if (inDataSet != null)
            {
                //load from PackageMgr
                DataTable dtBuckets = inDataSet.Tables[SurveyToGo.Logic.Buckets.sTableName];

                if (dtBuckets != null)
                {
                    inDataSet.Tables.Remove(dtBuckets);
                    aBucketDS = new DataSet();
                    aBucketDS.Tables.Add(dtBuckets);
                    if (!dtBuckets.Columns.Contains("UserID"))
                    {
                        // These three columns are added only when UserID is missing. The ordinals
                        // are applied in this order, so each position counts the columns inserted
                        // before it.
                        dtBuckets.Columns.Add("UserID", Type.GetType("System.String")).SetOrdinal(2);
                        dtBuckets.Columns.Add("CountExceedUnits", Type.GetType("System.Int32")).SetOrdinal(6);
                        dtBuckets.Columns.Add("BucketName", Type.GetType("System.String")).SetOrdinal(8);
                    }

                    // For a specific survey, the other surveys' rows from the existing file are
                    // merged in, so only that survey's buckets come from the server. With
                    // Guid.Empty, the file is replaced wholesale.
                    if (inSurveyID != Guid.Empty)
                    {
                        try
                        {
                            string bucketFile = Path.Combine(GenInfo.FilesFullPath, kBucketCacheFileName);
                            if (File.Exists(bucketFile))
                            {
                                DataSet myBucketsDS = new DataSet();
                                XmlTextReader tr = null;
                                try
                                {
                                    tr = new XmlTextReader(bucketFile);
                                    tr.XmlResolver = null;
                                    myBucketsDS.ReadXml(tr, XmlReadMode.Auto);
                                    DataTable myDT = myBucketsDS.Tables[0];
                                    // Select returns an array, so removing rows inside the loop
                                    // does not disturb the iteration. The filter text uses the
                                    // Guid's default hyphenated format.
                                    foreach (DataRow myRow in myDT.Select("SurveyID = '" + inSurveyID + "'"))
                                    {
                                        myBucketsDS.Tables[0].Rows.Remove(myRow);
                                    }
                                    // MissingSchemaAction.Ignore drops any file columns the server
                                    // table lacks, instead of adding them.
                                    dtBuckets.Merge(myBucketsDS.Tables[0], false, MissingSchemaAction.Ignore);
                                }
                                catch (Exception exc) { exc.ToString(); }
                                // Reached on both paths, because the catch above handles every
                                // exception.
                                if (tr != null)
                                    tr.Close();
                            }
                        }
                        catch (Exception exc)
                        {
                            Logger.AddExceptionTraceHard("BucketMgr::UpdateBucketsFromServerDS", exc);
                        }
                    }
                    SaveDSToFile(aBucketDS, kBucketCacheFileName);
                    try
                    {
                        // A failure to log does not stop the reload below.
                        SubjectLogManager.AddLog(eSubjectLogAction.QuotasInserted, inSurveyID, string.Empty, string.Empty, string.Format("Added Buckets, Count[{0}]", dtBuckets.Rows.Count));
                    }
                    catch
                    {

                    }
                    
                    Reload(true);
                }
            }
        }

        /// <summary>
        /// Writes the same format as the assignment cache: en-US locale, UTF-16, indented, with the
        /// schema embedded. It overwrites any existing file.
        /// </summary>
        private static void SaveDSToFile(DataSet myBucketDS, string fileName)
        {
            myBucketDS.Locale = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            string bucketFileName = Path.Combine(GenInfo.FilesFullPath, fileName);
            if (!File.Exists(bucketFileName))
                File.Create(bucketFileName).Close();

            XmlTextWriter tw = new XmlTextWriter(bucketFileName, System.Text.Encoding.Unicode);
            using (tw.BaseStream)
            {
                tw.Formatting = Formatting.Indented;
                myBucketDS.WriteXml(tw, XmlWriteMode.WriteSchema);
                tw.Close();
            }
        }

        public int GetBucketCount(int inBucketId, Guid inSurveyId, string inUserID, int inIgnoreMeSubjectID, bool inExcludeIncompleteSubjects)
        {
            // Passes straight through to ResultsDAL.
            return ResultsDAL.DAL.GetBucketCount(inBucketId, inSurveyId, inUserID, inIgnoreMeSubjectID, inExcludeIncompleteSubjects);
        }

        public Dictionary<int, int> GetBucketCounts(Guid inSurveyId, string inUserID, bool inExcludeIncompleteSubjects)
        {
            return ResultsDAL.DAL.GetBucketCounts(inSurveyId, inUserID, inExcludeIncompleteSubjects);
        }

        /// <summary>
        /// Sets the buckets for a subject to the array of BucketSubject elements
        /// </summary>
        /// <param name="subjectBuckets">the desired counts aka subject bucket membership</param>
        /// <param name="inSubjectId">existing subject id</param>
        /// <returns>true if all OK</returns>
        public bool UpdateBucketsForSubject(SqlCeTransaction inTrans, BucketSubject[] subjectBuckets, int inSubjectId, out int outDeletedCount)
        {
            // Passes the caller's transaction through to ResultsDAL, together with the out count.
            return ResultsDAL.DAL.SetBucketsForSubject(inTrans, subjectBuckets, inSubjectId, out outDeletedCount); 
        }

        /// <summary>
        /// Under the lock, mBuckets is replaced with an empty list before reading, so a missing
        /// file gives an empty list. A corrupt file is logged and also gives an empty list, but the
        /// file is left on disk, unlike the assignment cache.
        /// </summary>
        protected  void LoadBucketFromFile()
        {
            mBucketLock.WaitOne();
            try
            {
                mBuckets = new Buckets();
                
                string fileName = Path.Combine(GenInfo.FilesFullPath, kBucketCacheFileName);
                if (File.Exists(fileName))
                {
                    DataSet aBucketDS = new DataSet();
                    XmlTextReader tr = null;
                    try
                    {
                        tr = new XmlTextReader(fileName);
                        tr.XmlResolver = null;
                        aBucketDS.ReadXml(tr, XmlReadMode.Auto);
                        mBuckets.LoadFromDataSet(aBucketDS, true);
                    }
                    catch (Exception exc)
                    {
                        Logger.AddExceptionTraceHard("Could not LoadBucketFromFile - reseting file...", exc);
                        mBuckets = new Buckets();
                    }
                    if (tr != null)
                        tr.Close();
                }
            }
            finally
            {
                mBucketLock.ReleaseMutex();
            }
        }
    }

    public class Utils
    {
        public const string kPackageFileName = "Package.dat";

        public static bool ExistPackage()
        {
            return File.Exists(Path.Combine(GenInfo.FilesFullPath, kPackageFileName));
        }

        /// <summary>
        /// Each manager's Update removes its own table from myPackageDS, so later steps see a
        /// smaller set. Package.dat is deleted only after every step returns. If any step throws,
        /// the file stays and ExistPackage keeps returning true.
        /// </summary>
        public static void ExtractPackage()
        {
            if (ExistPackage())
            {
                DataSet myPackageDS = new DataSet();
                XmlTextReader tr = new XmlTextReader(Path.Combine(GenInfo.FilesFullPath, kPackageFileName));
                try
                {
                    tr.XmlResolver = null;
                    myPackageDS.ReadXml(tr, XmlReadMode.Auto);
                }
                finally
                {
                    tr.Close();
                }

                if (myPackageDS != null)
                {
                    LoginMgr.Manager.Update(myPackageDS);
                    // Moves the assignment table out of the package, adds local completed counts,
                    // writes the assignment file and reloads it.
                    AssigningMgr.Manager.Update(myPackageDS); //has been fixed, and then updated to DB
                    //must be done before extract surveys since content comes from the Bucket table (even for CAPI!)
                    BucketMgr.Manager.UpdateBucketsFromServerDS(myPackageDS, Guid.Empty); //save the downloaded bucket info to our file
                    // All stored surveys are deleted before extraction, so only the package's
                    // surveys remain afterwards.
                    UILogic.Instance.GetStoreFolder().DeleteAllSurveys();
                    PPCPackageMgr.ExtractSurveysFromPackage(myPackageDS); //always write updated version of survey onto DB
                }

                File.Delete(Path.Combine(GenInfo.FilesFullPath, kPackageFileName));
            }
        }

        /// <summary>
        /// Deletes only files at the top level of the folder, not subfolders. A file that fails to
        /// delete is skipped so the rest are still removed. The managers' in-memory caches are not
        /// cleared here.
        /// </summary>
        public static void RemoveAllFiles()
        {
            foreach (string file in Directory.GetFiles(GenInfo.FilesFullPath))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception exc)
                {
                    exc.ToString();
                }
            }
        }
    }
}
