/*
 * Holds Bucket records for the InstanceBuckets table, with a bounds-checked Remove and a linear
 * lookup by BucketID.
 */
using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Summary description for SrvBuckets.
    /// </summary>
    public class Buckets : SurveyObjectCollection, IBucketsRO
    {
        public static string sTableName = "InstanceBuckets";

        protected override string GetTableName()
        {
            return sTableName;
        }

        /// <summary>
        /// Walks the list while counting positions, and returns the index of the first bucket with
        /// the BucketID, setting outBucket to it. When there is no match it returns -1 and
        /// outBucket stays null. Only BucketID is compared, so for IDs [4, 7, 7], FindByID(7)
        /// returns 1 even if the buckets belong to different instances or users.
        /// </summary>
        public int FindByID(int inID, out Bucket outBucket)
        {
            int found = -1;
            outBucket = null;
            int i = 0;
            
            foreach (Bucket bx in List)
            {
                if (bx.BucketID == inID)
                {
                    found = i;
                    outBucket = bx;
                    break;
                }
                i++;
            }

            return found;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new Bucket();
        }

        public void Add(Bucket inBucket)
        {
            List.Add(inBucket);
        }

        /// <summary>
        /// Valid indexes run from 0 to Count-1; anything else throws IndexOutOfRangeException
        /// before RemoveAt.
        /// </summary>
        public void Remove(int index)
        {
            // Check to see if the index requested is still within bounds
            if (index > Count - 1 || index < 0)
                throw new System.IndexOutOfRangeException("Bucket does not exist");

            List.RemoveAt(index);

        }

        public Bucket this[int index]
        {
            get
            {
                return (Bucket)List[index];
            }
        }
    }
}
