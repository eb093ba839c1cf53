
/*
 * Collects BucketSubject records for the BucketSubject table. GetSelectStatment returns null
 * rather than a filter expression. The second constructor stores an instance ID in mInstanceID,
 * and items are appended one at a time or through AddRange.
 */
namespace SurveyToGo.Logic
{
	/// <summary>
	/// Summary description for BucketSubjects.
	/// </summary>
    public class BucketSubjects : SurveyObjectCollection
    {
        public static string sTableName = "BucketSubject";

        private decimal mInstanceID = -1;
        public BucketSubjects()
            : base()
        {
        }

        public BucketSubjects( decimal inInstaceID )
            : base()
        {
            mInstanceID = inInstaceID;
        }

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new BucketSubject();
        }

        protected override string GetSelectStatment()
        {
            return null;
        }

        public BucketSubject this[int index]
        {
            get
            {
                return (BucketSubject)this.List[index];
            }

        }

        public void Add( BucketSubject inBucketSubject )
        {
            List.Add( inBucketSubject );
        }

        /// <summary>
        /// Appends the array's items in their array order after any existing items.
        /// </summary>
        public void AddRange( BucketSubject[] bucketSubjects )
        {
            foreach( BucketSubject item in bucketSubjects )
            {
                List.Add(item);
            }
        }
    }
}
