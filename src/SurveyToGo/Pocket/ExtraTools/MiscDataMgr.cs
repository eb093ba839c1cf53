/*
 * Queues items of several types as serialized XML rows in the results store, scoped to the current
 * surveyor, and uploads them in batches through per-type handlers. RegisterMiscData must be called
 * for a type before AddMiscData, which serializes through the registered helper, stores the row
 * through AddData and toggles a UI timer. UploadData gets all pending IDs, fetches and marks up to
 * ten per round, groups them by type, deserializes each group and passes it to its handler. It
 * then deletes the IDs that succeeded and unmarks the rest so they stay queued. The singleton and
 * its type map are shared by every caller.
 */
using System;
using System.Collections.Generic;
using Lorbenix.GenericLib;
using SurveyToGo.Logic;

namespace SurveyToGo.Pocket.ExtraTools
{/// <summary>
 /// Store and upload different datatypes. Used instead of tons of fucntions in uilogic with the exact same functionality 
 /// </summary>
    public class MiscDataMgr
    {
        /// <summary>
        /// Returning false marks every item of that type in the current batch as bad.
        /// </summary>
        public delegate bool MiscDataUploadHandler<T>(T[] inData);
        

        /// <summary>
        /// Stored as the int Type column and cast back in SplitData, so the numeric values must
        /// stay stable for stored rows.
        /// </summary>
        public enum eMiscDataType
        {
            GPSLocation = 1,         
            ServerLog = 2,
            SubjectProgressReport = 3
        }
        /// <summary>
        /// One stored row. ID is not set by AddData and comes back with rows read from the store.
        /// Retry starts at 0.
        /// </summary>
        public class BaseMiscData 
        {
          public int ID;
          public string UserID;
          public DateTime DateInserted;
          public int Type;
          public string DataXML;
          public int Retry;

            public BaseMiscData()
            {
            }
        }
        /// <summary>
        /// A non-generic base lets one dictionary hold helpers for different T.
        /// </summary>
        abstract class TypeHelperBase
        {
            public abstract bool DoCallback(List<BaseMiscData> inData);
        }
        sealed class TypeHelper<T> : TypeHelperBase where T : class
        {

            MiscDataUploadHandler<T> mCallBack;

            public TypeHelper(MiscDataUploadHandler<T> inCallback)
            {
                mCallBack = inCallback;
            }
            /// <summary>
            /// Deserializes each row. Rows that give null are removed from inData, the caller's
            /// list, so UploadData can tell them apart. The array is compacted: 5 rows with 2
            /// failures gives lPos 3, and the array is resized to 3. Any exception, including one
            /// from the handler, yields false.
            /// </summary>
            public override bool DoCallback(List<BaseMiscData> inData)
            {
                bool lResult = false;
                try
                {
                    T[] lData = new T[inData.Count];
                    int lPos = 0;
                    List<BaseMiscData> lFailed = new List<BaseMiscData>();
                    foreach (BaseMiscData lDataLooper in inData)
                    {
                        T lObj = GetAsObject(lDataLooper.DataXML);
                        if( lObj != null )
                            lData[lPos++] = lObj;
                        else
                            lFailed.Add(lDataLooper);
                    }
                    foreach (BaseMiscData lFailedLooper in lFailed)
                        inData.Remove(lFailedLooper);
                    Array.Resize(ref lData, lPos);
                    lResult = mCallBack(lData);
                }
                catch (Exception ex)
                {
                }
                return lResult;
            }

            public T GetAsObject(string inXML)
            {
                T lObj;
                // For class T this is null, and it stays null when deserialization does not
                // produce an object.
                lObj = default(T);
                GenSerializer.DeSerializeObjectFromString(inXML, out lObj);
                return lObj;
            }

            public bool GetAsString(T inData, out string outXML)
            {
                return GenSerializer.SerializeObjectToString(inData, out outXML);
            }
        }
        

        /// <summary>
        /// One helper per type, filled by RegisterMiscData.
        /// </summary>
        Dictionary<eMiscDataType, TypeHelperBase> mTypes = new Dictionary<eMiscDataType, TypeHelperBase>();

        static MiscDataMgr sThis = null;
        /// <summary>
        /// The batch size per upload round.
        /// </summary>
        const int kMaxInRound = 10;
        private MiscDataMgr()
        {
        }
        static public MiscDataMgr Manager
        {
            get
            {
                if (sThis == null)
                {
                    sThis = new MiscDataMgr();
                }
                return sThis;
            }
        }

        /// <summary>
        /// The first registration for a type wins. Later ones are ignored but still return true.
        /// </summary>
        public bool RegisterMiscData<T>(eMiscDataType inType, MiscDataUploadHandler<T> inHandler) where T : class
        {
            TypeHelper<T> lHelper = new TypeHelper<T>(inHandler);
            if( ! mTypes.ContainsKey(inType))
                mTypes.Add(inType, lHelper);

            return true;
        }

        /// <summary>
        /// Builds a row stamped with the current surveyor's user ID and local time. Any exception
        /// makes it return false.
        /// </summary>
        private bool AddData(eMiscDataType inType, string inData)
        {
            bool lResult = false;
            try
            {
                BaseMiscData lMiscData = new BaseMiscData();
                lMiscData.DateInserted = DateTime.Now;
                lMiscData.DataXML = inData;
                lMiscData.Retry = 0;
                lMiscData.Type = (int)inType;
                lMiscData.UserID = UILogic.Instance.Surveyor.mUserID;
                lResult =ResultsDAL.DAL.WriteMiscData(lMiscData, UILogic.Instance.Surveyor.ID);
            }
            catch (Exception ex)
            {
            }
            return lResult;
        }

        public bool AddMiscData<T>(eMiscDataType inType, T inData) where T : class
        {
            string lXML;
            bool lResult = false;
            // The type must already be registered with the same T. An unregistered type throws
            // KeyNotFoundException, and a different T makes the cast null and throws. Neither is
            // caught here.
            if ((mTypes[inType] as TypeHelper<T>).GetAsString(inData, out lXML))
            {
                if (AddData(inType, lXML))
                {
                    // The timer is toggled only after the row is stored.
                    TriggerDataSending();
                    lResult = true;
                }
            }
            return lResult;
        }



        public bool HasData
        {
            get
            {
                return ResultsDAL.DAL.GetMiscDataCount(null, UILogic.Instance.Surveyor.ID) > 0;
            }
        }

        private List<int> GetDataRange()
        {
            return ResultsDAL.DAL.GetMiscDataRange(null, UILogic.Instance.Surveyor.ID);
        }

        private BaseMiscData[] GetDataAndMark(List<int> inIDs, int inStart, int inCount)
        {
            // Clips the last batch. With 23 IDs, start 20 and count 10, it takes 3.
            int lCountToTake = Math.Min(inIDs.Count - inStart, inCount);
            int[] lIDs = new int[lCountToTake];
            inIDs.CopyTo(inStart,lIDs,0, lCountToTake);
            return ResultsDAL.DAL.GetMiscDataAndMark(lIDs, UILogic.Instance.Surveyor.ID);
        }
        private void UnMarkData(List<int> inBadIDs)
        {
            if (inBadIDs != null && inBadIDs.Count > 0)
                ResultsDAL.DAL.UnMarkMiscData(inBadIDs.ToArray(), UILogic.Instance.Surveyor.ID);
        }
        private void DeleteData(List<int> inGoodIDs)
        {
            if (inGoodIDs != null && inGoodIDs.Count > 0)
                ResultsDAL.DAL.DeleteMiscData(inGoodIDs.ToArray(), UILogic.Instance.Surveyor.ID);
        }
        /// <summary>
        /// Uploads pending rows round by round. Each round deletes accepted rows and unmarks
        /// rejected ones.
        /// </summary>
        public void UploadData()
        {
            if (HasData)
            {
                List<int> lAllIDs = GetDataRange();
                if (lAllIDs.Count > 0)
                {
                    bool lHasMore = true;
                    int lPos = 0;
                    List<int> lGoodIDS = new List<int>();
                    List<int> lBadIDs = new List<int>();

                    // A round with any bad ID ends the loop, leaving later IDs for a future call.
                    while (lHasMore && lPos < lAllIDs.Count)
                    {
                        BaseMiscData[] lData = GetDataAndMark(lAllIDs, lPos, kMaxInRound);

                        //Upload
                        lBadIDs.Clear();
                        lGoodIDS.Clear();
                        lHasMore = UploadData(lData, lGoodIDS, lBadIDs);

                        //Update database
                        DeleteData(lGoodIDS);
                        UnMarkData(lBadIDs);
                        // Advances by the rows actually returned, which can be fewer than
                        // requested.
                        lPos += lData.Length;
                    }
                }
            }
        }

        private Dictionary<eMiscDataType, List<BaseMiscData>> SplitData(BaseMiscData[] inData)
        {
            Dictionary<eMiscDataType, List<BaseMiscData>> lResult = new Dictionary<eMiscDataType,List<BaseMiscData>>();
            foreach (BaseMiscData lData in inData)
            {
                List<BaseMiscData> lList;
                // Groups by the stored int cast to the enum. A value with no registered handler
                // ends up bad in UploadData.
                if(!lResult.TryGetValue((eMiscDataType)lData.Type, out lList) || lList == null )
                {
                    lList = new List<BaseMiscData>();
                    lResult.Add((eMiscDataType)lData.Type, lList);
                }
                lList.Add(lData);
            }
            return lResult;
        }
        private void AddIDsToList(List<BaseMiscData> inData, List<int> ioList )
        {
            foreach (BaseMiscData lDataLooper in inData)
            {
                ioList.Add(lDataLooper.ID);
            }
        }
        /// <summary>
        /// Fills ioGoodIDS and ioBadIDs for one batch and returns true only when nothing was bad.
        /// </summary>
        private bool UploadData(BaseMiscData[] inData, List<int> ioGoodIDS, List<int> ioBadIDs)
        {
            Dictionary<eMiscDataType, List<BaseMiscData>> lSplittedData = SplitData(inData);
            List<BaseMiscData> lData;
            foreach (eMiscDataType lType in lSplittedData.Keys)
            {
                lData = lSplittedData[lType];
                if (mTypes.ContainsKey(lType))
                {
                    // A copy is taken because DoCallback removes rows that fail to deserialize
                    // from lData.
                    List<BaseMiscData> lAllOfType = new List<BaseMiscData>(lData);
                    if (mTypes[lType].DoCallback(lData))
                        AddIDsToList(lData, ioGoodIDS);
                    else
                        AddIDsToList(lData, ioBadIDs);
                    // Rows dropped by DoCallback are in neither list, so they are added as bad and
                    // unmarked. For example, 4 rows, 1 undeserializable and the handler returns
                    // true gives 3 good and 1 bad.
                    foreach (BaseMiscData lItem in lAllOfType)
                    {
                        if (!lData.Contains(lItem) && !ioBadIDs.Contains(lItem.ID))
                            ioBadIDs.Add(lItem.ID);
                    }
                }
                else
                {
                    // Types with no registered handler are unmarked, not deleted, so they stay
                    // queued.
                    AddIDsToList(lData, ioBadIDs);
                }
            }
            return ioBadIDs.Count == 0;
        }

        protected void TriggerDataSending()
        {
            UILogic.Instance.ToggleMiscTimer();
        }
    
    }
}
