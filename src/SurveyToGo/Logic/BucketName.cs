/*
 * Names one quota bucket within a survey. The pair SurveyID and BucketID identifies it, alongside
 * a display name, a default quota that starts at 20 and a hash string. The constructor copies the
 * survey's ID, and column loading through SetColumnData can later overwrite it. Five columns are
 * exposed through the parallel arrays sTypes and sNames, indexed 0 to 4 the same way in both
 * switch statements. Equality and hashing both go through ToString, so two objects match whenever
 * survey and bucket ID match, whatever their name or quota.
 */
using System;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Summary description for BucketName.
	/// </summary>
    public class BucketName : SurveyObject, IBucketNameRO
	{
        protected Survey mSurvey;
        protected Guid mSurveyID = Guid.Empty;
        protected int mBucketID = -1;
        protected string mBucketName = String.Empty;
        private int mDefaultQuota = 20;
        protected string mHash = string.Empty;

        /// <summary>
        /// Reads inSurvey.ID at once, so the survey must be non-null; the survey reference itself
        /// is kept as well.
        /// </summary>
        public BucketName(Survey inSurvey)
        {
            this.mSurvey = inSurvey;
            this.mSurveyID = inSurvey.ID;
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
		
        public string Name
        {
            get
            {
                return mBucketName;
            }
            set
            {
                mBucketName = value;
            }
        }

        public int DefaultQuota
        {
            get { return mDefaultQuota; }
            set { mDefaultQuota = value; }
        }

        [CodeGenDefaultValueAttribute("")]
        public string Hash
        {
            get { return mHash; }
            set { mHash = value; }
        }

        /// <summary>
        /// Hashing the ToString text keeps the hash consistent with Equals, which compares the same
        /// text.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Compares ToString output, so any object, not only a BucketName, equals this one when its
        /// ToString yields the same SurveyID_BucketID text.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.ToString() == obj.ToString();
        }

        public override string ToString()
        {
            // For a survey ID g and bucket 3, the result is "g_3".
            return string.Format("{0}_{1}", SurveyID, BucketID);
        }

        #region SurveyObject Members

        private static Type[] sTypes = new Type[] {	typeof(Guid),
                                                    typeof(int),
                                                    typeof(string),
                                                    typeof(int),
                                                    typeof(string)};

        private static string[] sNames = new string[] {	"SurveyID",
                                                        "BucketID",
                                                        "BucketName",
                                                        "DefaultQuota",
                                                        "Hash"};

        /// <summary>
        /// The pattern matches Bucket: a value of the wrong runtime type is ignored and true is
        /// still returned, and only an index outside 0 to 4 returns false.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool retBool = true;
            switch (inIdx)
            {
                case 0:
                    if (inData is Guid)
                    {
                        this.SurveyID = (Guid)inData;
                    }
                    break;
                case 1:
                    if (inData is int)
                    {
                        this.BucketID = (int)inData;
                    }
                    break;
                case 2:
                    if (inData is string)
                    {
                        this.Name = (string)inData;
                    }
                    break;
                case 3:
                    if (inData is int)
                    {
                        this.DefaultQuota = (int)inData;
                    }
                    break;
                case 4:
                    if (inData is string)
                    {
                        this.Hash = (string)inData;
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
                    colData = this.SurveyID;
                    break;
                case 1:
                    colData = this.BucketID;
                    break;
                case 2:
                    colData = this.Name;
                    break;
                case 3:
                    colData = this.DefaultQuota;
                    break;
                case 4:
                    colData = this.Hash;
                    break;
            }
            return colData;
        }

        /// <summary>
        /// Counts from sTypes, so sTypes and sNames must stay the same length (five).
        /// </summary>
        internal override int GetNumOfCols()
        {
            return sTypes.Length;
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
    }
}
