/*
 * A quota bucket: current, target and exceed counts for one BucketID of a survey instance and
 * user, plus an exceed action and an exceed state. The record maps to nine columns through the
 * parallel arrays sTypes and sNames, whose indexes 0 to 8 match the cases in SetColumnData and
 * GetColumnData; GetNumOfCols, GetColumnName and GetColumnType read straight from those arrays.
 * Equality and hashing identify a bucket by BucketID, InstanceID, SurveyID and case-insensitive
 * UserID only, so counts and name can change without changing identity. The exceed state has no
 * column and lives in memory only.
 */
using System;

namespace SurveyToGo.Logic
{
    public class Bucket : SurveyObject, IBucketRO
    {
        #region ExceedActionType enum

        public enum ExceedActionType
        {
            None = 0,   // Not Defined
            Cancel = 1, // Cancel and keep old value
            Filter = 2  // Filter the same in the search (Only combo group)
        }

        #endregion

        #region ExceedType enum

        public enum ExceedType
        {
            None = 0,         // no exceed
            ExceedTarget = 1, // exceed target only
            ExceedExceed = 2  // exceed exceed 
        }

        #endregion

        /// <summary>
        /// The order here must match sNames and both switch statements; adding a column means
        /// extending both arrays and both switches at the same index.
        /// </summary>
        private static Type[] sTypes = new Type[] {	typeof(decimal),
														typeof(Guid),
														typeof(string),
														typeof(int),
														typeof(int),
														typeof(int),
														typeof(int),
														typeof(int),
                                                        typeof(string) };

        private static string[] sNames = new string[] {	"InstanceID",
													"SurveyID",
													"UserID",
													"BucketID",
													"CountCurr",
													"CountTarget",
													"CountExceed",
													"ExceedAction",
                                                    "BucketName"};

        protected decimal mInstanceID = -1;
        // Instance ID of owner
        protected Guid mSurveyID = Guid.Empty;
        // Instance ID of Survey
        protected string mUserID = String.Empty;
        // UserID,inherits from the instance
        protected int mBucketID = -1;
        // BucketID
        protected int mCountCurr = -1;
        // Current Number
        // Target
        protected int mCountTarget = -1;
        /// <summary>
        /// This field has no initializer, so a new Bucket starts with CountExceed 0, while
        /// ClearObject resets it to -1.
        /// </summary>
        protected int mCountExceed;
        // Target Exceeded number
        protected ExceedActionType mExceedAction;
        // Exceed Action    
        protected string mName;
        /// <summary>
        /// Not one of the nine columns, so the column methods neither load nor save it.
        /// </summary>
        protected ExceedType mExceedType;

        /// <summary>
        /// Returns true when the two actions are equal, when the second is None, or when the first
        /// is Cancel and the second is Filter. So (Cancel, Filter) is true, (Filter, Cancel) is
        /// false, (Filter, None) is true and (None, Filter) is false.
        /// </summary>
        public static bool IsMoreImportant(ExceedActionType inFirst, ExceedActionType inSecond)
        {
            return (inFirst == inSecond || inSecond == ExceedActionType.None ||
                   (inFirst == ExceedActionType.Cancel && inSecond == ExceedActionType.Filter));
        }

        #region SrvBucket Members

        #region properties

        public decimal InstanceID
        {
            get
            {
                return mInstanceID;
            }
            set
            {
                mInstanceID = value;
            }
        }

        [CodeGenSurveyIDAttribute()]
        public Guid SurveyID
        {
            get
            {
                return mSurveyID;
            }
            set
            {
                mSurveyID = value;
            }
        }

        public string UserID
        {
            get
            {
                return mUserID;
            }
            set
            {
                mUserID = value;
            }
        }

        public int BucketID
        {
            get
            {
                return mBucketID;
            }
            set
            {
                mBucketID = value;
            }
        }

        public int CountCurr
        {
            get
            {
                return mCountCurr;
            }
            set
            {
                mCountCurr = value;
            }
        }

        public int CountTarget
        {
            get
            {
                return mCountTarget;
            }
            set
            {
                mCountTarget = value;
            }
        }

        public int CountExceed
        {
            get
            {
                return mCountExceed;
            }
            set
            {
                mCountExceed = value;
            }
        }

        public ExceedActionType ExceedAction
        {
            get
            {
                return mExceedAction;
            }
            set
            {
                mExceedAction = value;
            }
        }

        /// <summary>
        /// The hash uses the same identity as Equals: bucket, instance, survey and a
        /// case-insensitive user ID; the counts are not included.
        /// </summary>
        public override int GetHashCode()
        {
            // The culture-aware case-insensitive hash agrees with the ignore-case compare in
            // Equals, so "ABC" and "abc" hash the same; a null UserID contributes 0. The four
            // parts are combined with XOR.
            int userHash = mUserID == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(mUserID);
            return mBucketID.GetHashCode() ^ mInstanceID.GetHashCode() ^ mSurveyID.GetHashCode() ^ userHash;
        }

        public override bool Equals(object obj)
        {
            bool retBool = false;
            Bucket Src = obj as Bucket;
            if (Src != null)
            {
                // A null argument or a non-Bucket argument gives false; String.Compare treats two
                // null user IDs as equal.
                retBool = ((mBucketID == Src.mBucketID &&
                            mInstanceID == Src.mInstanceID &&
                            mSurveyID == Src.mSurveyID &&
                            String.Compare(mUserID, Src.mUserID, true) == 0));
            }
            return retBool;
        }

        public override string ToString()
        {
            // Joins the fields with underscores, omitting CountCurr and Name; ExceedAction prints
            // as its enum name, for example Cancel.
            return string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}",InstanceID,SurveyID,UserID,BucketID,CountTarget,CountExceed,ExceedAction);
        }

        #endregion

        /// <summary>
        /// Increase and Decrease change CountCurr by exactly one without checking it against the
        /// target; one Increase from the default of -1 gives 0.
        /// </summary>
        public void Increase()
        {
            this.CountCurr++;
        }

        public void Decrease()
        {
            this.CountCurr--;
        }

        #endregion

        /// <summary>
        /// Each case assigns only when inData has the expected runtime type. Otherwise the field
        /// keeps its value and the method still returns true: a DBNull at index 2 leaves UserID
        /// unchanged. Only an index outside 0 to 8 returns false.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool retBool = true;
            switch (inIdx)
            {
                case 0:
                    if (inData is decimal)
                    {
                        InstanceID = (decimal)inData;
                    }
                    break;
                case 1:
                    if (inData is Guid)
                    {
                        SurveyID = (Guid)inData;
                    }
                    break;
                case 2:
                    if (inData is string)
                    {
                        UserID = (string)inData;
                    }
                    break;
                case 3:
                    if (inData is int)
                    {
                        BucketID = (int)inData;
                    }
                    break;
                case 4:
                    if (inData is int)
                    {
                        CountCurr = (int)inData;
                    }
                    break;
                case 5:
                    if (inData is int)
                    {
                        CountTarget = (int)inData;
                    }
                    break;
                case 6:
                    if (inData is int)
                    {
                        CountExceed = (int)inData;
                    }
                    break;
                case 7:
                    if (inData is int)
                    {
                        // Any int is accepted and cast to the enum without checking the value.
                        ExceedAction = (ExceedActionType)inData;
                    }
                    break;
                case 8:
                    if (inData is string)
                    {
                        this.mName = (string)inData;
                    }
                    break;
                default:
                    retBool = false;
                    break;
            }
            return retBool;
        }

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
                    colData = CountCurr;
                    break;
                case 5:
                    colData = CountTarget;
                    break;
                case 6:
                    colData = CountExceed;
                    break;
                case 7:
                    // The action is written as an int, matching typeof(int) at index 7 and the
                    // cast read back in SetColumnData.
                    colData = (int)ExceedAction;
                    break;
                case 8:
                    // A null name is written out as an empty string, so saving and reloading turns
                    // null into "".
                    colData = this.mName == null ? string.Empty : this.mName;
                    break;
            }
            return colData;
        }

        internal override int GetNumOfCols()
        {
            return sNames.Length;
        }

        /// <summary>
        /// There is no bounds check; an index past 8 throws from the array access.
        /// </summary>
        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public ExceedType Exceed
        {
            get
            {
                return mExceedType;
            }
            set
            {
                mExceedType = value;
            }
        }

        /// <summary>
        /// Resets every field, including the in-memory exceed state, to the same values the
        /// initializers use, except that CountExceed becomes -1 and Name becomes null.
        /// </summary>
        public override void ClearObject()
        {
            mInstanceID = -1;
            mSurveyID = Guid.Empty;
            mUserID = "";
            mBucketID = -1;
            mCountCurr = -1;
            mCountTarget = -1;
            mCountExceed = -1;
            mExceedAction = ExceedActionType.None;
            mName = null;
            mExceedType = ExceedType.None;
        }
    }
}
