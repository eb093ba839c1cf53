/*
 * Holds one survey's summary record as a flat row of 43 indexed columns and keeps a list of such
 * rows. GetColumnData and SetColumnData map each index 0–42 to a field, while sTypes and sNames
 * give that column's type and name at the same position, so all four must stay in step. Many
 * yes/no options are single bits packed into mFlags and mSurveyFlags2, 3 and 4, read and written
 * through Utils. Every constructor starts from the same defaults, then copies a Survey or applies
 * given values. SurveyIndex builds the list from a DataSet and updates per-row results counts.
 */
using System;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Summary description for SurveyInfoRow.
	/// </summary>
    public class SurveyInfoRow : SurveyObject
    {
        #region Members

        /// <summary>
        /// Survey key and column 0. It stays Guid.Empty until a constructor or SetColumnData
        /// assigns a Guid. SurveyIndex.UpdateResultsCount matches rows on it.
        /// </summary>
        protected Guid mID;
        /// <summary>
        /// Held as a string, not a Guid; new rows get the text form of Guid.Empty. Column 1 accepts
        /// only a string.
        /// </summary>
        public string mOrganizationID;
        public string mName;
        public string mDescription;
        /// <summary>
        /// Backs the obsolete Sealed property and column 4. Only the six-argument constructor and
        /// SetColumnData set it; the Survey-copy constructor leaves it false.
        /// </summary>
        protected bool mSealed;
        public string mCreatorName;
        /// <summary>
        /// The three timestamps default to DateTime.Now, so they hold local time until a Survey or
        /// columns 6–8 replace them.
        /// </summary>
        private DateTime mTimeCreated;
        private DateTime mTimeModified;
        private DateTime mTimeSealed;
        protected bool mRandomed;
	    protected bool mHalfRandomed;
        /// <summary>
        /// -1 until copied from a Survey or set through column 11, which accepts only an int.
        /// </summary>
        private int mNextQuestionID;
        protected bool mReadOnly;
        /// <summary>
        /// Stored as an int rather than a bool. The Deleted property converts it, while column 13
        /// reads and writes the raw number, so values other than 0 and 1 can arrive through
        /// SetColumnData.
        /// </summary>
        internal int mDeleted; // modified by OfflineModeController
        private bool mRestrictSPSS;
        /// <summary>
        /// ExtraText1 starts empty and ExtraInt1 starts at -1, while ExtraInt2 and both ExtraBools
        /// keep their 0 or false defaults.
        /// </summary>
        protected string mExtraText1;
        protected bool mExtraBool1;
        protected bool mExtraBool2;
        protected int mExtraInt1;
        protected int mExtraInt2;
        /// <summary>
        /// Placeholder text until a Survey or column 20 supplies the value.
        /// </summary>
        protected string mSTGVersion;
        /// <summary>
        /// Starts at -1, as does mVersion, until a Survey or columns 21 and 22 set them.
        /// </summary>
        protected int mNumOfQuestionsInPage;
        protected int mVersion;
        private int mNextChapterID; // only in survey redundancy
        private string mDefaultChapterDesc; // only in survey redundancy
        /// <summary>
        /// Bit set behind RunInLoop, NotVisibleInList, AcceptMultimedia, DontAllowEarlyCompletion,
        /// DisallowEarlyCompletion, Review, DontAllowEdit and AddShortcut. It starts at 0, so each
        /// of those reads false on a new row. Column 25 exposes it as a uint.
        /// </summary>
        public uint mFlags;
        /// <summary>
        /// -1 by default; it is copied from a Survey and exposed as column 26.
        /// </summary>
        private int mNextAnswerID; // not in db
        private string mClientData;
        private string mComment;
        /// <summary>
        /// -1 by default; column 29 accepts only an int.
        /// </summary>
        private int mExternalSystem;
        /// <summary>
        /// No constructor sets it, so it is 0 until column 30 or SurveyIndex.UpdateResultsCount
        /// writes it.
        /// </summary>
        public int mResultsCount;
        /// <summary>
        /// Like mResultsCount, it is 0 until column 31 sets it.
        /// </summary>
        public int mInstancesCount;
        /// <summary>
        /// Only the six-argument constructor and column 32 set it; the other constructors leave it
        /// false.
        /// </summary>
        public bool mCompiled;
        public string mLastModifyingUserID;
        public bool mHasInstanceUDFS;
        #endregion

        #region Property Declarations
        /// <summary>
        /// Defaults to eSurveyMode.Closed. Column 33 hands it out as the enum but accepts only a
        /// byte when written.
        /// </summary>
        protected eSurveyMode mSurveyMode;
        protected int mLocationStoreID;
        /// <summary>
        /// Second bit set, used by WasEverInProduction, DoNotModifyFiltered,
        /// ResultAttachmentStartAsDoNotReport and GlobalQuotas. New rows start with only the
        /// CountCompleted bit on.
        /// </summary>
        protected uint mSurveyFlags2;
        /// <summary>
        /// -1 by default. The Survey-copy constructor does not copy it, so only column 36 changes
        /// it.
        /// </summary>
        protected int mStartWithLangID;
        /// <summary>
        /// Written only through column 37 and not copied from a Survey, so it is 0 otherwise.
        /// </summary>
        protected int mReportFlags;
        /// <summary>
        /// Third bit set, which this class only reads, through KeepAllVisitedAnswers. It is filled
        /// by the Survey-copy constructor or column 38.
        /// </summary>
        protected uint mSurveyFlags3;
        /// <summary>
        /// Fourth bit set, held as a long rather than a uint; column 42 accepts only a long.
        /// </summary>
        protected long mSurveyFlags4;
        /// <summary>
        /// Defaults to eClientTypes.AllWindows and is not copied from a Survey. Column 39 accepts
        /// it as a byte.
        /// </summary>
        protected eClientTypes mClientTypes;
        /// <summary>
        /// null means no auto-close date. Column 41 never stores DateTime.MinValue, so a row loaded
        /// with that value keeps null.
        /// </summary>
        protected DateTime? mAutoCloseDateUTC;

        public Guid ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
            }
        }
        /// <summary>
        /// Marked obsolete, yet column 4 still reads and writes through it.
        /// </summary>
        [CodeGen]
        [Obsolete]
        public bool Sealed
        {
            get
            {
                return mSealed;
            }
            set
            {
                mSealed = value;
            }
        }
        public eSurveyMode SurveyMode
        {
            get
            {
                return mSurveyMode;
            }
            set
            {
                mSurveyMode = value;
            }
        }
        public bool ReadOnly
        {
            get
            {
                return mReadOnly;
            }
            set
            {
                mReadOnly = value;
            }
        }
        public bool Randomed
        {
            get
            {
                return mRandomed;
            }
            set
            {
                mRandomed = value;
            }
        }
        public bool HalfRandomed
        {
            get
            {
                return mHalfRandomed;
            }
            set
            {
                mHalfRandomed = value;
            }
        }
        public DateTime TimeCreated
        {
            get
            {
                return mTimeCreated;
            }
            set
            {
                mTimeCreated = value;
            }
        }
        public DateTime TimeModified
        {
            get
            {
                return mTimeModified;
            }
            set
            {
                mTimeModified = value;
            }
        }
        public DateTime TimeSealed
        {
            get
            {
                return mTimeSealed;
            }
            set
            {
                mTimeSealed = value;
            }
        }
        /// <summary>
        /// Maps the int mDeleted to a bool. Convert.ToBoolean gives true for any nonzero value, so
        /// a stored 2 reads as true. Setting stores 1 for true and 0 for false via Convert.ToInt16,
        /// widened back to int.
        /// </summary>
        public bool Deleted
        {
            get
            {
                return Convert.ToBoolean(mDeleted);
            }
            set
            {
                mDeleted = Convert.ToInt16(value);
            }
        }
        public string ExtraText1
        {
            get
            {
                return mExtraText1;
            }
            set
            {
                mExtraText1 = value;
            }
        }
        public bool ExtraBool1
        {
            get
            {
                return mExtraBool1;
            }
            set
            {
                mExtraBool1 = value;
            }
        }
        public bool ExtraBool2
        {
            get
            {
                return mExtraBool2;
            }
            set
            {
                mExtraBool2 = value;
            }
        }
        public int ExtraInt1
        {
            get
            {
                return mExtraInt1;
            }
            set
            {
                mExtraInt1 = value;
            }
        }
        public int ExtraInt2
        {
            get
            {
                return mExtraInt2;
            }
            set
            {
                mExtraInt2 = value;
            }
        }
        public int NumOfQuestionsInPage
        {
            get
            {
                return mNumOfQuestionsInPage;
            }
            set
            {
                mNumOfQuestionsInPage = value;
            }
        }
        public int Version
        {
            get
            {
                return mVersion;
            }
            set
            {
                mVersion = value;
            }
        }
        public string STGVersion
        {
            get
            {
                return mSTGVersion;
            }
            set
            {
                mSTGVersion = value;
            }
        }
        public string ClientData
        {
            get
            {
                return mClientData;
            }
            set
            {
                mClientData = value;
            }
        }
        public int ExternalSystem
        {
            get
            {
                return mExternalSystem;
            }
            set
            {
                mExternalSystem = value;
            }
        }
        public DateTime? AutoCloseDateUTC 
        { 
            get
            {
                return mAutoCloseDateUTC;
            } 
            set
            {
                mAutoCloseDateUTC = value; 
            } 
        }

        #endregion

        #region C/Tor
        /// <summary>
        /// Builds a blank survey row with placeholder or empty text, -1 for the ID counters and
        /// other unset numbers, and local-now timestamps. Randomed is on, the mode is Closed, only
        /// CountCompleted is set in mSurveyFlags2, and all Windows clients are allowed.
        /// SurveyIndex.CreateNewObject and AddNew use this constructor.
        /// </summary>
        public SurveyInfoRow()
        {
            // just defaults for creation
            mID = Guid.Empty;
            mOrganizationID = Guid.Empty.ToString();
            mName = "New Survey";
            mDescription = "[no description]";
            mCreatorName = string.Empty;
            // DateTime.Now is read separately for each of the three stamps, so they can differ by
            // a tick.
            mTimeCreated = DateTime.Now;
            mTimeModified = DateTime.Now;
            mTimeSealed = DateTime.Now;
            // Randomed starts on while HalfRandomed is left off.
            mRandomed = true;
            mNextQuestionID = -1;
            mExtraText1 = string.Empty;
            mExtraInt1 = -1;
            mSTGVersion = "[not defined yet]";
            mNumOfQuestionsInPage = -1;
            mVersion = -1;
            mNextChapterID = -1;
            mDefaultChapterDesc = string.Empty;
            mNextAnswerID = -1;
            mClientData = string.Empty;
            mComment = string.Empty;
            mExternalSystem = -1;
            mLastModifyingUserID = string.Empty;
            mSurveyMode = eSurveyMode.Closed;
            mLocationStoreID = -1; // not in use
            // Only CountCompleted is on; every other bit of mSurveyFlags2 starts off.
            mSurveyFlags2 = (uint)eSurveyFlags2.CountCompleted;
            mStartWithLangID = -1;
            mClientTypes = eClientTypes.AllWindows;
        }
        /// <summary>
        /// Applies the same defaults as the parameterless constructor, then overwrites them from
        /// inSurvey, which must not be null. Fields the copy skips keep their defaults: mSealed,
        /// mStartWithLangID, mReportFlags, mClientTypes, mLastModifyingUserID, both counts and
        /// mCompiled.
        /// </summary>
        public SurveyInfoRow(Survey inSurvey)
        {
            // just defaults for creation
            mID = Guid.Empty;
            mOrganizationID = Guid.Empty.ToString();
            mName = "New Survey";
            mDescription = "[no description]";
            mCreatorName = string.Empty;
            mTimeCreated = DateTime.Now;
            mTimeModified = DateTime.Now;
            mTimeSealed = DateTime.Now;
            mRandomed = true;
            mNextQuestionID = -1;
            mExtraText1 = string.Empty;
            mExtraInt1 = -1;
            mSTGVersion = "[not defined yet]";
            mNumOfQuestionsInPage = -1;
            mVersion = -1;
            mNextChapterID = -1;
            mDefaultChapterDesc = string.Empty;
            mNextAnswerID = -1;
            mClientData = string.Empty;
            mComment = string.Empty;
            mExternalSystem = -1;
            mLastModifyingUserID = string.Empty;
            mSurveyMode = eSurveyMode.Closed;
            mLocationStoreID = -1; // not in use
            mSurveyFlags2 = (uint)eSurveyFlags2.CountCompleted;
            mStartWithLangID = -1;
            mClientTypes = eClientTypes.AllWindows;

            // now copy it from the survey..
            mID = inSurvey.ID;
            mOrganizationID = inSurvey.mOrganizationID;
            mName = inSurvey.mName;
            mDescription = inSurvey.mDescription;
            mSurveyMode = inSurvey.SurveyMode;
            mCreatorName = inSurvey.mCreatorName;
            mTimeCreated = inSurvey.TimeCreated;
            mTimeModified = inSurvey.TimeModified;
            mTimeSealed = inSurvey.TimeSealed;
            mRandomed = inSurvey.Randomed;
	        mHalfRandomed = inSurvey.HalfRandomed;
            mNextQuestionID = inSurvey.NextQuestionID;
            mReadOnly = inSurvey.ReadOnly;
            // Goes through the Deleted property, so the survey's bool becomes 0 or 1 in mDeleted.
            Deleted = inSurvey.Deleted;
            mRestrictSPSS = inSurvey.RestrictSPSS;
            mExtraText1 = inSurvey.ExtraText1;
            mExtraBool1 = inSurvey.ExtraBool1;
            mExtraBool2 = inSurvey.ExtraBool2;
            mExtraInt1 = inSurvey.ExtraInt1;
            mExtraInt2 = inSurvey.ExtraInt2;
            mSTGVersion = inSurvey.STGVersion;
            mNumOfQuestionsInPage = inSurvey.NumOfQuestionsInPage;
            mVersion = inSurvey.Version;
            mNextChapterID = inSurvey.NextChapterID;
            mDefaultChapterDesc = inSurvey.DefaultChapterDesc;
            mFlags = inSurvey.Flags;
            mNextAnswerID = inSurvey.NextAnswerID;
            mClientData = inSurvey.ClientData;
            mComment = inSurvey.Comment;
            mExternalSystem = inSurvey.ExternalSystem;
            mLocationStoreID = inSurvey.LocationStoreID;
            mSurveyFlags2 = inSurvey.SurveyFlags2;
            mSurveyFlags3 = inSurvey.SurveyFlags3;
            mSurveyFlags4 = inSurvey.SurveyFlags4;
            mAutoCloseDateUTC = inSurvey.AutoCloseDateUTC;
        }
        /// <summary>
        /// Same as the six-argument form with inCompiled false.
        /// </summary>
        public SurveyInfoRow(Guid inID, string inDesc, string inName, bool inSealed, bool inDeleted)
            : this(inID, inDesc, inName, inSealed, inDeleted, false)
        {
        }
        /// <summary>
        /// Applies the full default set first, then overrides only the ID, description, name,
        /// sealed, deleted and compiled values passed in.
        /// </summary>
        public SurveyInfoRow(Guid inID, string inDesc, string inName, bool inSealed, bool inDeleted, bool inCompiled)
        {
            // just defaults for creation
            mID = Guid.Empty;
            mOrganizationID = Guid.Empty.ToString();
            mName = "New Survey";
            mDescription = "[no description]";
            mCreatorName = string.Empty;
            mTimeCreated = DateTime.Now;
            mTimeModified = DateTime.Now;
            mTimeSealed = DateTime.Now;
            mRandomed = true;
            mNextQuestionID = -1;
            mExtraText1 = string.Empty;
            mExtraInt1 = -1;
            mSTGVersion = "[not defined yet]";
            mNumOfQuestionsInPage = -1;
            mVersion = -1;
            mNextChapterID = -1;
            mDefaultChapterDesc = string.Empty;
            mNextAnswerID = -1;
            mClientData = string.Empty;
            mComment = string.Empty;
            mExternalSystem = -1;
            mLastModifyingUserID = string.Empty;
            mSurveyMode = eSurveyMode.Closed;
            mLocationStoreID = -1;
            mSurveyFlags2 = (uint)eSurveyFlags2.CountCompleted;
            mStartWithLangID = -1;
            mClientTypes = eClientTypes.AllWindows;

            ID = inID;
            mDescription = inDesc;
            mName = inName;
            mSealed = inSealed;
            this.Deleted = inDeleted;
            mCompiled = inCompiled;
        }

        #endregion

        #region SurveyFlags
        /// <summary>
        /// Stored inverted: a set DoNotShowCAPIToCAWILink bit means false. A new row has
        /// mSurveyFlags4 at 0, so this reads true; assigning false sets the bit.
        /// </summary>
        [CodeGen]
        public bool ShowCAPIToCAWILink
        {
            get
            {
                return !Utils.IsFlagSet(mSurveyFlags4, (long)eSurveyFlags4.DoNotShowCAPIToCAWILink);
            }
            set
            {
                Utils.UpdateFlags(ref mSurveyFlags4, (long)eSurveyFlags4.DoNotShowCAPIToCAWILink, !value);
            }
        }

        /// <summary>
        /// Each flag property here tests one bit with Utils.IsFlagSet and writes it with
        /// Utils.UpdateFlags, passing the assigned bool as the on/off switch. Which field holds the
        /// bit differs per property, so check the field before moving one.
        /// </summary>
        [CodeGen]
        public bool RunInLoop
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (uint)eSurveyFlags.RunInLoop);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (uint)eSurveyFlags.RunInLoop, value);
            }
        }
        [CodeGen]
        public bool NotVisibleInList
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (uint)eSurveyFlags.NotVisibleInList);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (uint)eSurveyFlags.NotVisibleInList, value);
            }
        }
        /// <summary>
        /// Lives in mSurveyFlags2, not mFlags.
        /// </summary>
        [CodeGen]
        public bool WasEverInProduction
        {
            get
            {
                return Utils.IsFlagSet(mSurveyFlags2, (uint)eSurveyFlags2.WasEverInProduction);
            }
            set
            {
                Utils.UpdateFlags(ref mSurveyFlags2, (uint)eSurveyFlags2.WasEverInProduction, value);
            }
        }
        /// <summary>LEGACY. Don't REMOVE EVER</summary>
        [CodeGen]
        public bool AcceptMultimedia
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (uint)eSurveyFlags.AcceptMultimedia);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (uint)eSurveyFlags.AcceptMultimedia, value);
            }
        }
        [CodeGen]
        public bool DontAllowEarlyCompletion
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (uint)eSurveyFlags.DontAllowEarlyCompletion);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (uint)eSurveyFlags.DontAllowEarlyCompletion, value);
            }
        }
        [CodeGen]
        public bool Review
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (uint)eSurveyFlags.Review);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (uint)eSurveyFlags.Review, value);
            }
        }
        [CodeGen]
        public bool DontAllowEdit
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (uint)eSurveyFlags.DontAllowEdit);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (uint)eSurveyFlags.DontAllowEdit, value);
            }
        }

        [CodeGen]
        public bool DoNotModifyFiltered
        {
            get
            {
                return Utils.IsFlagSet(mSurveyFlags2, (uint)eSurveyFlags2.DoNotModifyFiltered);
            }
            set
            {
                Utils.UpdateFlags(ref mSurveyFlags2, (uint)eSurveyFlags2.DoNotModifyFiltered, value);
            }
        }
        /// <summary>
        /// Read-only view of the same bit in mFlags that DontAllowEarlyCompletion reads and writes,
        /// so the two always agree.
        /// </summary>
        [CodeGen]
        public bool DisallowEarlyCompletion
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (uint)eSurveyFlags.DontAllowEarlyCompletion);
            }
        }
        /// <summary>
        /// Read-only. The bit changes only when mSurveyFlags3 is replaced as a whole, through
        /// column 38 or the Survey-copy constructor.
        /// </summary>
        [CodeGen]
        public bool KeepAllVisitedAnswers
        {
            get
            {
                return Utils.IsFlagSet(mSurveyFlags3, (uint)eSurveyFlags3.KeepAllVisitedAnswers);
            }
        }
        [CodeGen]
        public bool AddShortcut
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (uint)eSurveyFlags.AddShortcut);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (uint)eSurveyFlags.AddShortcut, value);
            }
        }
        /// <summary>
        /// Plain int, not a flag. It is -1 by default and is column 34.
        /// </summary>
        public int LocationStoreID
        {
            get
            {
                return mLocationStoreID;
            }
            set
            {
                mLocationStoreID = value;
            }
        }
        /// <summary>
        /// Also held in mSurveyFlags2, alongside WasEverInProduction and DoNotModifyFiltered.
        /// </summary>
        [CodeGen]
        public bool ResultAttachmentStartAsDoNotReport
        {
            get
            {
                return Utils.IsFlagSet(mSurveyFlags2, (uint)eSurveyFlags2.ResultAttachmentStartAsDoNotReport);
            }
            set
            {
                Utils.UpdateFlags(ref mSurveyFlags2, (uint)eSurveyFlags2.ResultAttachmentStartAsDoNotReport, value);
            }
        }

        [CodeGen]
        public bool GlobalQuotas
        {
            get
            {
                return Utils.IsFlagSet(mSurveyFlags2, (uint)eSurveyFlags2.GlobalQuotas);
            }
            set
            {
                Utils.UpdateFlags(ref mSurveyFlags2, (uint)eSurveyFlags2.GlobalQuotas, value);
            }
        }
        #endregion

        #region Piccolo methods

        /// <summary>
        /// Returns column inIdx as a boxed object, in the order of sNames and sTypes. An index
        /// outside 0–42 matches no case and yields null. Most cases read the field directly; the
        /// rest go through the matching property, which returns the same field.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object retObj = null;
            switch (inIdx)
            {
                case 0:
                    retObj = this.ID;
                    break;
                case 1:
                    retObj = this.mOrganizationID;
                    break;
                case 2:
                    retObj = this.mName;
                    break;
                case 3:
                    retObj = this.mDescription;
                    break;
                case 4:
                    retObj = this.Sealed;
                    break;
                case 5:
                    retObj = this.mCreatorName;
                    break;
                case 6:
                    retObj = this.TimeCreated;
                    break;
                case 7:
                    retObj = this.TimeModified;
                    break;
                case 8:
                    retObj = this.TimeSealed;
                    break;
                case 9:
                    retObj = this.Randomed;
                    break;
                case 10:
                    retObj = this.HalfRandomed;
                    break;
                case 11:
                    retObj = this.mNextQuestionID;
                    break;
                case 12:
                    retObj = this.ReadOnly;
                    break;
                case 13:
                    // Hands out the raw int, not the bool Deleted, matching the int entry in
                    // sTypes.
                    retObj = this.mDeleted;
                    break;
                case 14:
                    retObj = this.mRestrictSPSS;
                    break;
                case 15:
                    retObj = this.ExtraText1;
                    break;
                case 16:
                    retObj = this.ExtraBool1;
                    break;
                case 17:
                    retObj = this.ExtraBool2;
                    break;
                case 18:
                    retObj = this.ExtraInt1;
                    break;
                case 19:
                    retObj = this.ExtraInt2;
                    break;
                case 20:
                    retObj = this.STGVersion;
                    break;
                case 21:
                    retObj = this.NumOfQuestionsInPage;
                    break;
                case 22:
                    retObj = this.Version;
                    break;
                case 23:
                    retObj = this.mNextChapterID;
                    break;
                case 24:
                    retObj = this.mDefaultChapterDesc;
                    break;
                case 25:
                    // Boxed as a uint, matching sTypes at 25.
                    retObj = this.mFlags;
                    break;
                case 26:
                    retObj = this.mNextAnswerID;
                    break;
                case 27:
                    retObj = this.mClientData;
                    break;
                case 28:
                    retObj = this.mComment;
                    break;
                case 29:
                    retObj = this.mExternalSystem;
                    break;
                case 30:
                    retObj = this.mResultsCount;
                    break;
                case 31:
                    retObj = this.mInstancesCount;
                    break;
                case 32:
                    retObj = this.mCompiled;
                    break;
                case 33:
                    // Returned as the eSurveyMode value itself, while sTypes lists byte for this
                    // column.
                    retObj = this.mSurveyMode;
                    break;
                case 34:
                    retObj = this.mLocationStoreID;
                    break;
                case 35:
                    retObj = this.mSurveyFlags2;
                    break;
                case 36:
                    retObj = this.mStartWithLangID;
                    break;
                case 37:
                    retObj = this.mReportFlags;
                    break;
                case 38:
                    retObj = this.mSurveyFlags3;
                    break;
                case 39:
                    retObj = this.mClientTypes;
                    break;
                case 40:
                    retObj = this.mLastModifyingUserID;
                    break;
                case 41:
                    // A null date boxes to null, so callers get no value rather than a DateTime.
                    retObj = this.mAutoCloseDateUTC;
                    break;
                case 42:
                    retObj = this.mSurveyFlags4;
                    break;
            }
            return retObj;
        }
        /// <summary>
        /// Writes column inIdx from inData. A value is applied only when its runtime type passes
        /// the case's test; otherwise, and for an index with no case, the row is left unchanged.
        /// Conversion errors are caught, and the method returns true in every case. For example,
        /// passing an int for column 2 leaves mName as it was.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool retVal = true;
            try
            {
                switch (inIdx)
                {
                    case 0:
                        if (inData is Guid)
                        {
                            ID = (Guid)inData;
                        }
                        break;
                    case 1:
                        if (inData is string)
                        {
                            this.mOrganizationID = (string)inData;
                        }
                        break;
                    case 2:
                        if (inData is string)
                        {
                            this.mName = (string)inData;
                        }
                        break;
                    case 3:
                        if (inData is string)
                        {
                            this.mDescription = (string)inData;
                        }
                        break;
                    case 4:
                        if (inData is bool)
                        {
                            this.Sealed = (bool)inData;
                        }
                        break;
                    case 5:
                        if (inData is string)
                        {
                            this.mCreatorName = (string)inData;
                        }
                        break;
                    case 6:
                        if (inData is DateTime)
                        {
                            this.TimeCreated = (DateTime)inData;
                        }
                        break;
                    case 7:
                        if (inData is DateTime)
                        {
                            this.TimeModified = (DateTime)inData;
                        }
                        break;
                    case 8:
                        if (inData is DateTime)
                        {
                            this.TimeSealed = (DateTime)inData;
                        }
                        break;
                    case 9:
                        if (inData is bool)
                        {
                            this.Randomed = (bool)inData;
                        }
                        break;
                    case 10:
                        if (inData is bool)
                        {
                            this.HalfRandomed = (bool)inData;
                        }
                        break;
                    case 11:
                        if (inData is int)
                        {
                            this.mNextQuestionID = (int)inData;
                        }
                        break;
                    case 12:
                        if (inData is bool)
                        {
                            this.ReadOnly = (bool)inData;
                        }
                        break;
                    case 13:
                        if (inData is int)
                        {
                            this.mDeleted = (int)inData;
                        }
                        break;
                    case 14:
                        if (inData is bool)
                        {
                            this.mRestrictSPSS = (bool)inData;
                        }
                        break;
                    case 15:
                        if (inData is string)
                        {
                            this.ExtraText1 = (string)inData;
                        }
                        break;
                    case 16:
                        if (inData is bool)
                        {
                            this.ExtraBool1 = (bool)inData;
                        }
                        break;
                    case 17:
                        if (inData is bool)
                        {
                            this.ExtraBool2 = (bool)inData;
                        }
                        break;
                    case 18:
                        if (inData is int)
                        {
                            this.ExtraInt1 = (int)inData;
                        }
                        break;
                    case 19:
                        if (inData is int)
                        {
                            this.ExtraInt2 = (int)inData;
                        }
                        break;
                    case 20:
                        if (inData is string)
                        {
                            this.STGVersion = (string)inData;
                        }
                        break;
                    case 21:
                        if (inData is int)
                        {
                            this.NumOfQuestionsInPage = (int)inData;
                        }
                        break;
                    case 22:
                        if (inData is int)
                        {
                            this.Version = (int)inData;
                        }
                        break;
                    case 23:
                        if (inData is int)
                        {
                            this.mNextChapterID = (int)inData;
                        }
                        break;
                    case 24:
                        if (inData is string)
                        {
                            this.mDefaultChapterDesc = (string)inData;
                        }
                        break;
                    case 25:
                        // Accepts an int or a uint. Convert.ToUInt32 throws OverflowException for
                        // a negative int; the catch below absorbs it, so -1 leaves mFlags
                        // unchanged.
                        if (inData is int || inData is uint)
                        {
                            mFlags = Convert.ToUInt32(inData);
                        }
                        break;
                    case 26:
                        if (inData is int)
                        {
                            this.mNextAnswerID = (int)inData;
                        }
                        break;
                    case 27:
                        if (inData is string)
                        {
                            this.mClientData = (string)inData;
                        }
                        break;
                    case 28:
                        if (inData is string)
                        {
                            this.mComment = (string)inData;
                        }
                        break;
                    case 29:
                        if (inData is int)
                        {
                            this.mExternalSystem = (int)inData;
                        }
                        break;
                    case 30:
                        if (inData is int)
                        {
                            this.mResultsCount = (int)inData;
                        }
                        break;
                    case 31:
                        if (inData is int)
                        {
                            this.mInstancesCount = (int)inData;
                        }
                        break;
                    case 32:
                        if (inData is bool)
                        {
                            this.mCompiled = (bool)inData;
                        }
                        break;
                    case 33:
                        // Only a boxed byte is accepted, matching sTypes at 33, and it is unboxed
                        // straight into the enum.
                        if (inData is byte)
                        {
                            this.mSurveyMode = (eSurveyMode)inData;
                        }
                        break;
                    case 34:
                        if (inData is int)
                        {
                            this.mLocationStoreID = (int)inData;
                        }
                        break;
                    case 35:
                        // sTypes lists this column as int while the field is a uint, so both types
                        // are accepted. A negative int is skipped rather than converted: -1 leaves
                        // mSurveyFlags2 untouched, while 5 stores 5.
                        if (inData is int)
                        {
                            int retVal1 = (int)inData;
                            if (retVal1 > -1)
                            {
                                mSurveyFlags2 = Convert.ToUInt32(retVal1);
                            }
                        }
                        else if (inData is uint)
                        {
                            mSurveyFlags2 = Convert.ToUInt32(inData);
                        }
                        break;
                    case 36:
                        if (inData is int)
                        {
                            this.mStartWithLangID = (int)inData;
                        }
                        break;
                    case 37:
                        // Convert.ToInt32 of a uint above int.MaxValue throws OverflowException,
                        // which the catch absorbs, leaving mReportFlags as it was.
                        if (inData is int || inData is uint)
                        {
                            mReportFlags = Convert.ToInt32(inData);
                        }
                        break;
                    case 38:
                        // Same rule as column 35: negative ints are ignored and uints are stored
                        // as they are.
                        if (inData is int)
                        {
                            int retVal1 = (int)inData;
                            if (retVal1 > -1)
                            {
                                mSurveyFlags3 = Convert.ToUInt32(retVal1);
                            }
                        }
                        else if (inData is uint)
                        {
                            mSurveyFlags3 = Convert.ToUInt32(inData);
                        }
                        break;
                    case 39:
                        if (inData is byte)
                        {
                            // Needs a boxed byte; the value is unboxed to byte before the enum
                            // conversion.
                            this.mClientTypes = (eClientTypes)(byte)inData;
                        }
                        break;
                    case 40:
                        if (inData is string)
                        {
                            this.mLastModifyingUserID = (string)inData;
                        }
                        break;
                    case 41:
                        // DateTime.MinValue counts as no date and leaves the field as it was,
                        // which is null on a new row. Otherwise ToLocalTime followed by
                        // ToUniversalTime yields a UTC value. An unspecified-kind value is read as
                        // UTC and keeps its clock time, while a Local value is shifted to UTC.
                        if (inData is DateTime && (DateTime)inData != DateTime.MinValue)
                        {
                            this.mAutoCloseDateUTC = ((DateTime)inData).ToLocalTime().ToUniversalTime();
                        }
                        break;
                    case 42:
                        if (inData is long)
                        {
                            // Accepts only a long; an int is ignored even though it would fit.
                            mSurveyFlags4 = Convert.ToInt64(inData);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return retVal;
        }
        /// <summary>
        /// 43, the length of sTypes. sNames and the switch cases must cover the same count.
        /// </summary>
        internal override int GetNumOfCols()
        {
            return sTypes.Length;
        }
        /// <summary>
        /// Indexes sNames directly, so an index outside 0–42 throws IndexOutOfRangeException,
        /// unlike GetColumnData, which returns null.
        /// </summary>
        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }
        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }
        /// <summary>
        /// Column types by position. Columns 35 and 38 are listed as int though their fields are
        /// uint, and column 41 as DateTime though its field is nullable; SetColumnData handles
        /// both. A new column must be appended here, to sNames and to both switches at the same
        /// index.
        /// </summary>
        private static Type[] sTypes = new Type[]{
													   typeof(Guid), //0
													   typeof(string),
													   typeof(string),
													   typeof(string),
													   typeof(bool),
													   typeof(string), //5
													   typeof(DateTime),
													   typeof(DateTime),
													   typeof(DateTime),
													   typeof(bool),
													   typeof(bool), //10
													   typeof(int),
													   typeof(bool),
													   typeof(int),
                                                       typeof(bool), // RestrictSPSS
                                                       typeof(string), //15
													   typeof(bool), //ExtraBool1
													   typeof(bool),
													   typeof(int), //ExtraInt1
													   typeof(int),
													   typeof(string), //20
													   typeof(int), //NumOfQuestionsInPage
													   typeof(int),
													   typeof(int),
                                                       typeof(string),
                                                       typeof(uint), //25
													   typeof(int),
													   typeof(string),
													   typeof(string),
													   typeof(int), //ExternalSystem
                                                       typeof(int), //ResultCount
                                                       typeof(int),
                                                       typeof(bool),
													   typeof(byte), //SurveyMode
													   typeof(int),
													   typeof(int), //35
													   typeof(int),
													   typeof(int),
													   typeof(int),
													   typeof(byte),
													   typeof(string), //40
													   typeof(DateTime),
													   typeof(long) //SurveyFlags4
												   };
        /// <summary>
        /// Column names by position. GetColumnName reads them, and SurveyIndex receives them
        /// through GetObjectColumnNames.
        /// </summary>
        private static string[] sNames = new string[]{
														 "SurveyID",
														 "OrgId",
														 "SurveyName",
														 "Description",
														 "Sealed",
														 "Creator",
														 "TimeCreated",
														 "TimeModified",
														 "TimeSealed",
														 "Randomed",
														 "HalfRandomed",
														 "NextQuestionID",
														 "ReadOnly",
														 "Deleted",
														 "RestrictSPSS",
														 "ExtraText1",
														 "ExtraBool1",
														 "ExtraBool2",
														 "ExtraInt1",
														 "ExtraInt2",
														 "STGVersion",
														 "NumOfQuestionsInPage",
														 "Version",
                                                         "NextChapterID",
                                                         "DefaultChapterDesc",
                                                         "Flags",
                                                         "NextAnswerID",
                                                         "ClientData",
                                                         "Comment",
                                                         "ExternalSystem",
                                                         "ResultsCount",
                                                         "InstancesCount",
                                                         "Compiled",
                                                         "Mode",
                                                         "LocationStoreID",
                                                         "SurveyFlags2",
                                                         "StartWithLangID",
                                                         "ReportFlags",
                                                         "SurveyFlags3",
                                                         "ClientTypes",
                                                         "LastModifyingUserID",
                                                         "AutoCloseDateUTC",
                                                         "SurveyFlags4"
													 };
        /// <summary>
        /// Returns the shared static array itself, so a caller that changes an entry changes it for
        /// every row and for SurveyIndex.
        /// </summary>
        internal static string[] GetObjectColumnNames()
        {
            return sNames;
        }

        #endregion
    }

    public class SurveyIndex : SurveyObjectCollection
    {
        /// <summary>
        /// Finds the first row whose ID is inSurveyID and whose deleted state equals inDeleted read
        /// as a bool, sets its results count and stops. Any nonzero inDeleted selects a deleted
        /// row, and with no match nothing changes. For example, with a live and a deleted row
        /// sharing an ID, inDeleted 0 updates only the live one.
        /// </summary>
        public void UpdateResultsCount(Guid inSurveyID, int inDeleted, int inCount)
        {
            foreach (SurveyInfoRow item in List)
            {
                if (item.ID == inSurveyID && item.Deleted == Convert.ToBoolean(inDeleted))
                {
                    item.mResultsCount = inCount;
                    break;
                }
            }
        }
        #region Creation

        /// <summary>
        /// Creates an empty index and lets the base class's LoadFromDataSet fill it from inDS.
        /// </summary>
        public static SurveyIndex CreateFromDataSet(System.Data.DataSet inDS)
        {
            SurveyIndex retIndex = new SurveyIndex();
            retIndex.LoadFromDataSet(inDS);
            return retIndex;
        }

        /// <summary>
        /// Supplies SurveyInfoRow's names, so the index's columns follow that row's order.
        /// </summary>
        protected override string  [] GetObjectColumnNames()
        {
            return SurveyInfoRow.GetObjectColumnNames();
        }
      
        protected override bool VerifyNames
        {
            get
            {
                return true;
            }
        }   

        private string sTableName = "SurveyIndex";

        public SurveyIndex()
        {
        }

        protected override string GetTableName()
        {
            return sTableName;
        }

        /// <summary>
        /// Each new object is a SurveyInfoRow with the parameterless constructor's defaults.
        /// </summary>
        protected override SurveyObject CreateNewObject()
        {
            return new SurveyInfoRow();
        }

        #endregion Creation

        #region Collection Management

        public void Add(SurveyInfoRow inRow)
        {
            // Appends without checking for a row with the same ID, so duplicates can be added.
            this.List.Add(inRow);
        }

        /// <summary>
        /// Appends a default row and returns it so the caller can fill in its fields.
        /// </summary>
        public SurveyInfoRow AddNew()
        {
            SurveyInfoRow newRow = new SurveyInfoRow();
            Add(newRow);
            return newRow;
        }

        /// <summary>
        /// Checks the index first. With Count 3, an index of 3 or -1 throws
        /// IndexOutOfRangeException with a "Row does not exist" message before anything is removed.
        /// </summary>
        public void Remove(int inIndex)
        {
            if (inIndex > Count - 1 || inIndex < 0)
                throw new IndexOutOfRangeException("Row does not exist");

            this.List.RemoveAt(inIndex);
        }

        /// <summary>
        /// Read-only. It casts the stored item to SurveyInfoRow and has no bounds check of its own.
        /// </summary>
        public SurveyInfoRow this[int index]
        {
            get
            {
                return (SurveyInfoRow)this.List[index];
            }
        }

        #endregion Collection Management    
    }//end SurveyIndex
}
