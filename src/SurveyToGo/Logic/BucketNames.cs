/*
 * Holds the bucket names of one survey, filtered by that survey's ID. Two lookups from BucketID to
 * bucket name are built on first read and cached in mDic and mDicRO. Add, AddNew and Remove
 * discard both caches, so the next read rebuilds them from the current list. Each build uses
 * double-checked locking on mLoadLock so that concurrent first reads build a lookup only once. The
 * builds and GetBucketNameByID take their count from mSurvey.BucketNames rather than from this
 * collection, so they rely on this instance being that survey's BucketNames.
 */
using System;
using System.Collections.Generic;
using System.Collections;
namespace SurveyToGo.Logic
{
    public class BucketNames : SurveyObjectCollection, IBucketNamesRO
    {
        public static string sTableName = "SurveyBucketNames";

        /// <summary>
        /// Null means the cached lookup must be rebuilt on the next read.
        /// </summary>
        private Dictionary<int, BucketName> mDic;
        private Dictionary<int, IBucketNameRO> mDicRO;
        private Survey mSurvey;
        /// <summary>
        /// Shared by both lookup builders, so the two caches are never built at the same time.
        /// </summary>
        private Object mLoadLock = new Object();

        public BucketNames(Survey inSurvey)
        {
            mSurvey = inSurvey;
            mDic = null;
            mDicRO = null;
        }

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new BucketName(mSurvey);
        }

        public BucketName AddNew()
        {
            mDic = null;
            mDicRO = null;
            BucketName bucket = new BucketName( mSurvey );
            Add( bucket );
            return bucket;
        }

        protected override string GetSelectStatment()
        {
            return string.Format( "SurveyID = '{0}'", mSurvey.ID );
        }

        public void Add( BucketName inBucket )
        {
            mDic = null;
            mDicRO = null;
            List.Add( inBucket );
        }

        public void Remove( int index )
        {
            mDic = null;
            mDicRO = null;
            if (index > Count - 1 || index < 0)
            {
                throw new System.IndexOutOfRangeException( "BucketName does not exist" );
            }
            List.RemoveAt( index );
        }

        public BucketName this[int index]
        {
            get
            {
                return (BucketName)List[index];
            }
        }

        /// <summary>
        /// A linear scan that returns the first bucket name with the given ID, or null when there
        /// is none.
        /// </summary>
        public BucketName GetBucketNameByID(int inBucketID)
        {
            BucketName buketName = null;
            int numOfBuckets = mSurvey.BucketNames.Count;
            for (int i = 0; buketName == null && i < numOfBuckets; i++)
            {
                if (this[i].BucketID == inBucketID)
                {
                    buketName = this[i];
                }
            }
            return buketName;
        }

        public IBucketNameRO GetBucketNameROByID(int inBucketID)
        {
            return GetBucketNameByID(inBucketID);
        }

        #region IBucketNamesRO Members

        /// <summary>
        /// Yields each item as its read-only interface, in list order.
        /// </summary>
        public IEnumerator<IBucketNameRO> GetEnumerator()
        {
            foreach (BucketName itm in List)
            {
                yield return itm;
            }
        }

        public IBucketNameRO GetBucketName(int index)
        {
            return this[index];
        }

        public Dictionary<int, BucketName> BucketIDToBucketName
        {
            get
            {
                if (mDic == null)
                {
                    lock (mLoadLock)
                    {
                        // This second check stops a thread that waited on the lock from
                        // rebuilding. The field is assigned only after the dictionary is filled,
                        // so readers outside the lock never see a partial lookup.
                        if (mDic == null)
                        {
                            int numOfBucketNames = mSurvey.BucketNames.Count;
                            Dictionary<int, BucketName> dic = new Dictionary<int, BucketName>(numOfBucketNames);
                            for (int i = 0; i < numOfBucketNames; i++)
                            {
                                // The indexer assignment keeps the last item for a duplicate
                                // BucketID, while GetBucketNameByID returns the first. With ID 3
                                // at indexes 0 and 2, the lookup maps 3 to the item at index 2.
                                dic[this[i].BucketID] = this[i];
                            }
                            mDic = dic;
                        }
                    }
                }
                return mDic;
            }
        }

        public Dictionary<int, IBucketNameRO> BucketIDToBucketNameRO
        {
            get
            {
                if (mDicRO == null)
                {
                    lock (mLoadLock)
                    {
                        if (mDicRO == null)
                        {
                            int numOfBucketNames = mSurvey.BucketNames.Count;
                            Dictionary<int, IBucketNameRO> dicRO = new Dictionary<int, IBucketNameRO>(numOfBucketNames);
                            for (int i = 0; i < numOfBucketNames; i++)
                            {
                                // Same build as above, but the lookup holds the read-only
                                // interface.
                                dicRO[this[i].BucketID] = this[i];
                            }
                            mDicRO = dicRO;
                        }
                    }
                }
                return mDicRO;
            }
        }

        #endregion
    }
}
