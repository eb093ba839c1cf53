/*
 * Maps a five-column row of instance, survey, user, bucket and subject IDs onto typed fields.
 * GetColumnData boxes the property for a column index. SetColumnData type-tests each incoming
 * value before storing it. sNames and sTypes give the name and type for the same index. Clone
 * builds a separate object and hands it to CopyFields from the base class.
 */
using System;


namespace SurveyToGo.Logic
{
	/// <summary>
	/// Summary description for BucketSubject.
	/// </summary>
    public class BucketSubject : SurveyObject
    {
        #region SurveyObject Members

        /// <summary>
        /// Column order is InstanceID, SurveyID, UserID, BucketID, SubjectID; the switch cases in
        /// both accessors follow that order.
        /// </summary>
        private static Type[] sTypes = new Type[] {	typeof(decimal),
														typeof(Guid),
														typeof(string),
														typeof(int),
														typeof(int)};

        /// <summary>
        /// Entry i is the column name for index i. GetNumOfCols takes its count from this array, so
        /// sTypes needs at least as many entries.
        /// </summary>
        private static string[] sNames = new string[] {	"InstanceID",
													"SurveyID",
													"UserID",
													"BucketID",
													"SubjectID"};

        public decimal InstanceID
        {
            get { return mInstanceID; }
            set { mInstanceID = value; }
        }

        [CodeGenSurveyIDAttribute()]
        public Guid SurveyID
        {
            get { return mSurveyID; }
            set { mSurveyID = value; }
        }

        public string UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        public int BucketID
        {
            get { return mBucketID; }
            set { mBucketID = value; }
        }

        public int SubjectID
        {
            get { return mSubjectID; }
            set { mSubjectID = value; }
        }

        /// <summary>
        /// Index 0 returns InstanceID boxed as a decimal, so a new subject yields -1m there. An
        /// index outside 0..4 matches no case and returns null.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object colData = null;
            switch (inIdx)
            {
                case 0:
                    colData = InstanceID;
                    break;
                case 1:
                    colData = SurveyID;
                    break;
                case 2:
                    colData = UserID;
                    break;
                case 3:
                    colData = BucketID;
                    break;
                case 4:
                    colData = SubjectID;
                    break;
            }

            return colData;
        }

        /// <summary>
        /// A value of the wrong type leaves the field unchanged and still returns true; only an
        /// index outside 0..4 returns false.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool retBool = true;
            switch (inIdx)
            {
                case 0:
                    // Only a boxed decimal passes this test. An instance ID that arrives as an int
                    // or a long is skipped, and the field keeps its previous value, -1 on a new
                    // object.
                    if (inData is decimal)
                    {
                        this.InstanceID = (decimal)inData;
                    }

                    break;
                case 1:
                    if (inData is Guid)
                    {
                        this.SurveyID = (Guid)inData;
                    }

                    break;
                // A null reference fails the is string test, so a null user ID never replaces the
                // current value.
                case 2:
                    if (inData is string)
                    {
                        this.UserID = (string)inData;
                    }

                    break;
                case 3:
                    if (inData is int)
                    {
                        this.BucketID = (int)inData;
                    }

                    break;
                case 4:
                    if (inData is int)
                    {
                        this.SubjectID = (int)inData;
                    }

                    break;
                default:
                    retBool = false;
                    break;
            }

            return retBool;
        }

        /// <summary>
        /// The count comes from sNames. A name added without a matching sTypes entry makes
        /// GetColumnType throw IndexOutOfRangeException for the new index.
        /// </summary>
        internal override int GetNumOfCols()
        {
            return sNames.Length;
        }

        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }
        #endregion

        /// <summary>
        /// Copies every column into a fresh BucketSubject through CopyFields.
        /// </summary>
        public BucketSubject Clone()
        {
            // The copy starts with the -1, empty Guid and empty text defaults until CopyFields
            // writes to it.
            BucketSubject retVal = new BucketSubject();

            CopyFields(retVal);

            return retVal;
        }

        /// <summary>
        /// -1 and the empty Guid mark fields not yet loaded.
        /// </summary>
        private decimal mInstanceID = -1;
        private Guid mSurveyID = Guid.Empty;
        /// <summary>
        /// UserID starts as empty text rather than null. Index 2 of GetColumnData returns null only
        /// after a caller sets null through the UserID property.
        /// </summary>
        private string mUserID = string.Empty;
        private int mBucketID = -1;
        private int mSubjectID = -1;
    }
}
