/*
 * Assigning holds one record's values and moves them in and out of the SurveyObject column
 * interface by position: the AssisgnignCols enum, sTypes and sNames share one index order, and
 * SetColumnData and GetColumnData switch on that same index. A quota of -1 means unlimited,
 * CanExecute compares the execution count against it, and IncreaseExecutings and
 * DecreaseExecutings change that count once for each matching subject header. Equality and hashing
 * both go through ToString, so two instances are equal exactly when their seven formatted fields
 * match.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	public class Assigning : SurveyObject
	{
		/// <summary>
		/// QuataToString returns this text instead of a number when the quota is -1.
		/// </summary>
		protected const string kUnlimitedQuataString = "Unlimited";		

		protected decimal mInstanceID;		
		protected string mUserID;
		protected string mOrgID;
		protected bool mIsUser;
		protected string mUserUnique;
		protected string mSubSubjStoreID;
		protected string mSubjStoreID;
		/// <summary>
		/// -1 means no limit; the constructor starts every instance at -1, and CanExecute and
		/// QuataToString both test for it.
		/// </summary>
		protected int mQuata;
		/// <summary>
		/// Changed by IncreaseExecutings and DecreaseExecutings, and loaded from column data
		/// straight into the field.
		/// </summary>
		protected int mExecutings;
		protected string mExtraText1;
		protected bool mExtraBool1;
		protected bool mExtraBool2;
		protected int mExtraInt1;
		protected int mExtraInt2;
		protected Guid mSurveyID;
		protected string mSubjectName;
        protected string mTicket;
        protected byte mMode;
        protected string mSurveyName;
        protected int mFlags;
        protected int mVersion;


        /// <summary>
        /// Column indices, in the order of sTypes and sNames.
        /// </summary>
        private enum AssisgnignCols
        {
            InstanceID,
            UserID,
            OrgID,
            IsUser,
            UserUnique,
            SubSubjStoreID,
            SubjStoreID,
            Quata,
            Executings,
            ExtraText1,
            ExtraBool1,
            ExtraBool2,
            ExtraInt1,
            ExtraInt2,
            SurveyID,
            SubjectName,
            Ticket,
            Mode,
            /// <summary>
            /// Version sits before SurveyName and Flags here, and sTypes and sNames must follow the
            /// same order, because every lookup is by position.
            /// </summary>
            Version,
            SurveyName,
            Flags
        }

        /// <summary>
        /// GetNumOfCols returns this array's length. A new column therefore needs an enum member, a
        /// type here, a name in sNames and a case in both switches, all at the same position.
        /// </summary>
        private static Type[] sTypes =
		{
			typeof(decimal),		// InstanceID
			typeof(string),		// UserID
			typeof(string),		// OrgId
			typeof(bool),			// IsUser
			typeof(string),		// UserUnique
			typeof(string),		// SubSubjStoreID
			typeof(string),		// SubjStoreID
			typeof(int),			// Quata
			typeof(int),			// Executings
			typeof(string),		// ExtraText1
			typeof(bool),		// ExtraBool1
			typeof(bool),		// ExtraBool2
			typeof(int),			// ExtraInt1
			typeof(int),			// ExtraInt2
			typeof(Guid),		// SurveyID
			typeof(string),		// SubjectName
            typeof(string),		// Ticket
            typeof(byte),		// Mode
			typeof(int),		// Version
            typeof(string),		// SurveyName
			typeof(int)			// Flags
		};

        /// <summary>
        /// Index 1 is "GroupID", so the UserID field is read and written under that column name.
        /// OrgID's column is spelled "OrgId".
        /// </summary>
        private static string[] sNames = { "InstanceID", "GroupID", "OrgId", "IsUser", "UserUnique", 
											"SubSubjStoreID", "SubjStoreID", "Quata", "Executings", "ExtraText1", 
											"ExtraBool1", "ExtraBool2", "ExtraInt1", 
											"ExtraInt2", "SurveyID", "SubjectName", "Ticket", "Mode",
											"Version", "SurveyName", "Flags"
        };

		public decimal InstanceID
		{
			get { return mInstanceID; }
			set { mInstanceID = value; }
		}

		public string UserID
		{
			get { return mUserID; }
			set { mUserID = value; }
		}

		public string OrgID
		{
			get { return mOrgID; }
			set { mOrgID = value; }
		}

		public bool IsUser
		{
			get { return mIsUser; }
			set { mIsUser = value; }
		}

		public string UserUnique
		{
			get { return mUserUnique; }
			set { mUserUnique = value; }
		}

		public string SubSubjStoreID
		{
			get { return mSubSubjStoreID; }
			set { mSubSubjStoreID = value; }
		}

        public string SurveyName
        {
            get { return mSurveyName; }
            set { mSurveyName = value; }
        }

        public int Flags
        {
            get { return mFlags; }
            set { mFlags = value; }
        }

        public int Version
        {
            get { return mVersion; }
            set { mVersion = value; }
        }

        public string SubjStoreID
		{
			get { return mSubjStoreID; }
			set { mSubjStoreID = value; }
		}

		public int Quata
		{
			get { return mQuata; }
			set { mQuata = value; }
		}

        public byte Mode
        {
            get { return mMode; }
            set { mMode = value; }
        }

		public int Executings
		{
			get { return mExecutings; }
			set { mExecutings = value; }
		}

		public string ExtraText1
		{
			get { return mExtraText1; }
			set { mExtraText1 = value; }
		}

		public bool ExtraBool1
		{
			get { return mExtraBool1; }
			set { mExtraBool1 = value; }
		}

		public bool ExtraBool2
		{
			get { return mExtraBool2; }
			set { mExtraBool2 = value; }
		}

		public int ExtraInt1
		{
			get { return mExtraInt1; }
			set { mExtraInt1 = value; }
		}

		public int ExtraInt2
		{
			get { return mExtraInt2; }
			set { mExtraInt2 = value; }
		}

		public string Ticket
		{
			get { return mTicket; }
			set { mTicket = value; }
		}

		public Guid SurveyID
		{
			get { return mSurveyID; }
			set { mSurveyID = value; }
		}

		public string SubjectName
		{
			get { return mSubjectName; }
			set { mSubjectName = value; }
		}

		/// <summary>
		/// For example, with a quota of 5, an execution count of 4 gives true and a count of 5
		/// gives false. With a quota of -1, the result is true whatever the count.
		/// </summary>
		public bool CanExecute
		{
			get { return this.mQuata == -1 || this.mExecutings < this.mQuata; }
		}

		/// <summary>
		/// The hash is derived from the same string that Equals compares, so equal instances always
		/// hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Only the string forms are compared, so fields left out of ToString (InstanceID,
			// quota, execution count, ticket and the rest) never affect equality.
			return obj != null && this.ToString() == obj.ToString();
		}

		public override string ToString()
		{
			// Joins seven fields with underscores; the bool formats as "True" or "False".
			return string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}", this.mOrgID, this.mUserID, this.mIsUser, this.mUserUnique, this.mSubjStoreID, this.mSubSubjStoreID, this.mSurveyID);
		}

        public string QuataToString()
        {
            if (this.mQuata != -1)
                return this.mQuata.ToString();
            else return kUnlimitedQuataString;
        }

		/// <summary>
		/// Adds one for every matching header, so a list holding two matching headers adds 2. The
		/// quota is not checked here, so the count can pass it, after which CanExecute returns
		/// false. Returns true if at least one header matched.
		/// </summary>
		public bool IncreaseExecutings(List<SubjectHeader> inSubjects)
		{
			bool retval = false;
			foreach(SubjectHeader subj in inSubjects)
			{
				if(this.RefersToSubject(subj))
				{
					this.mExecutings ++;
					retval = true;
				}
			}
			return retval;
		}
		
		/// <summary>
		/// Mirrors IncreaseExecutings: subtracts one for every matching header and returns whether
		/// any matched.
		/// </summary>
		public bool DecreaseExecutings(List<SubjectHeader> inSubjects)
		{
			bool retval = false;
			foreach (SubjectHeader subj in inSubjects)
			{
				if (this.RefersToSubject(subj))
				{
					this.mExecutings--;
					retval = true;
				}
			}
			return retval;
		}

		/// <summary>
		/// Matches on InstanceID, both store IDs, SurveyID and UserUnique; the strings compare by
		/// value. OrgID, UserID and IsUser, which take part in ToString, are not compared here.
		/// </summary>
		protected bool RefersToSubject(SubjectHeader inSubject)
		{
			return 
				this.mInstanceID == inSubject.InstanceID && 
				this.mSubSubjStoreID == inSubject.SubSubjStoreID && 
				this.mSubjStoreID == inSubject.SubjStoreID && 
				this.mSurveyID == inSubject.SurveyID && 
				this.mUserUnique == inSubject.UserUnique;
		}
		#region SurveyObject
		/// <summary>
		/// Each case assigns only when the boxed value has exactly the expected type. DBNull, or an
		/// int offered for the decimal InstanceID, leaves the field unchanged and still returns
		/// true. False comes back only for an index outside the enum.
		/// </summary>
		internal override bool SetColumnData(int inIdx, object inData)
		{
			bool dataSaved = true;
			switch (inIdx)
			{
				case (int)AssisgnignCols.InstanceID:
                    if (inData is decimal) this.InstanceID = (decimal)inData;
					break;
				case (int)AssisgnignCols.UserID:
                    if (inData is string) this.UserID = (string)inData;
					break;
				case (int)AssisgnignCols.OrgID:
                    if (inData is string) this.OrgID = (string)inData;
					break;
				case (int)AssisgnignCols.IsUser:
                    if (inData is bool) this.IsUser = (bool)inData;
					break;
				case (int)AssisgnignCols.UserUnique:
                    if (inData is string) this.UserUnique = (string)inData;
					break;
				case (int)AssisgnignCols.SubSubjStoreID:
                    if (inData is string) this.SubSubjStoreID = (string)inData;
					break;
				case (int)AssisgnignCols.SubjStoreID:
                    if (inData is string) this.SubjStoreID = (string)inData;
					break;
				case (int)AssisgnignCols.Quata:
                    if (inData is int) this.Quata = (int)inData;
					break;
				case (int)AssisgnignCols.Executings:
                    if (inData is int) this.mExecutings = (int)inData;
					break;
				case (int)AssisgnignCols.ExtraText1:
                    if (inData is string) this.ExtraText1 = (string)inData;
					break;
				case (int)AssisgnignCols.ExtraBool1:
                    if (inData is bool) this.ExtraBool1 = (bool)inData;
					break;
				case (int)AssisgnignCols.ExtraBool2:
                    if (inData is bool) this.ExtraBool2 = (bool)inData;
					break;
				case (int)AssisgnignCols.ExtraInt1:
                    if (inData is int) this.ExtraInt1 = (int)inData;
					break;
				case (int)AssisgnignCols.ExtraInt2:
                    if (inData is int) this.ExtraInt2 = (int)inData;
					break;
				case (int)AssisgnignCols.SurveyID:
                    if (inData is Guid) this.SurveyID = (Guid)inData;
					break;
				case (int)AssisgnignCols.SubjectName:
					if (inData is string) this.SubjectName = (string)inData;
					break;
				case (int)AssisgnignCols.Ticket:
					if (inData is string) this.Ticket = (string)inData;
					break;
				case (int)AssisgnignCols.Mode:
					if (inData is byte) this.Mode = (byte)inData;
					break;
				case (int)AssisgnignCols.Version:
					if(inData is int) this.Version = (int)inData;
					break;
                case (int)AssisgnignCols.SurveyName:
                    if (inData is string) this.SurveyName = (string)inData;
                    break;
                case (int)AssisgnignCols.Flags:
                    if (inData is int) this.Flags = (int)inData;
                    break;
                default:
					dataSaved = false;
					break;
			}
			return dataSaved;
		}

		/// <summary>
		/// Returns null for an unknown index; value-type fields come back boxed.
		/// </summary>
		internal override object GetColumnData(int inIdx)
		{
			object retVal = null;
			switch (inIdx)
			{
				case (int)AssisgnignCols.InstanceID:
					retVal = this.InstanceID;
					break;
				case (int)AssisgnignCols.UserID:
					retVal = this.UserID;
					break;
				case (int)AssisgnignCols.OrgID:
					retVal = this.OrgID;
					break;
				case (int)AssisgnignCols.IsUser:
					retVal = this.IsUser;
					break;
				case (int)AssisgnignCols.UserUnique:
					retVal = this.UserUnique;
					break;
				case (int)AssisgnignCols.SubSubjStoreID:
					retVal = this.SubSubjStoreID;
					break;
				case (int)AssisgnignCols.SubjStoreID:
					retVal = this.SubjStoreID;
					break;
				case (int)AssisgnignCols.Quata:
					retVal = this.Quata;
					break;
				case (int)AssisgnignCols.Executings:
					retVal = this.Executings;
					break;
				case (int)AssisgnignCols.ExtraText1:
					retVal = this.ExtraText1;
					break;
				case (int)AssisgnignCols.ExtraBool1:
					retVal = this.ExtraBool1;
					break;
				case (int)AssisgnignCols.ExtraBool2:
					retVal = this.ExtraBool2;
					break;
				case (int)AssisgnignCols.ExtraInt1:
					retVal = this.ExtraInt1;
					break;
				case (int)AssisgnignCols.ExtraInt2:
					retVal = this.ExtraInt2;
					break;
				case (int)AssisgnignCols.SurveyID:
					retVal = this.SurveyID;
					break;
				case (int)AssisgnignCols.SubjectName:
					retVal = this.SubjectName;
					break;
				case (int)AssisgnignCols.Ticket:
					retVal = this.Ticket;
					break;
				case (int)AssisgnignCols.Mode:
					retVal = this.Mode;
					break;
				case (int)AssisgnignCols.Version:
					retVal = this.Version;
					break;
                case (int)AssisgnignCols.SurveyName:
                    retVal = this.SurveyName;
                    break;
                case (int)AssisgnignCols.Flags:
                    retVal = this.Flags;
                    break;
            }
			return retVal;
		}

		internal override int GetNumOfCols()
		{
			return sTypes.Length;
		}

		/// <summary>
		/// Unlike the two switches, this and GetColumnType index the arrays directly, so an
		/// out-of-range index throws.
		/// </summary>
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
		/// Non-default starting values: InstanceID -1, OrgID the string form of Guid.Empty, IsUser
		/// true, quota -1 (unlimited), ExtraBool2 true, ExtraInt2 -1, Mode 255 and Version -1.
		/// Executings, Flags, ExtraBool1 and ExtraInt1 keep their zero or false defaults.
		/// </summary>
		public Assigning()
			: base()
		{
			this.mInstanceID = decimal.MinusOne;			
			this.mUserID = string.Empty;
			this.mOrgID = Guid.Empty.ToString();
			this.mIsUser = true;
			this.mUserUnique = string.Empty;
			this.mSubSubjStoreID = string.Empty;
			this.mSubjStoreID = string.Empty;
			this.mQuata = -1;
			this.mExtraText1 = string.Empty;
			this.mExtraBool2 = true;
			this.mExtraInt2 = -1;
			this.mSurveyID = Guid.Empty;
			this.mSubjectName = string.Empty;
			this.mTicket = string.Empty;
			this.mMode = byte.MaxValue;
            this.mSurveyName = string.Empty;
			this.mVersion = -1;
        }
	}
}
