/*
 * Holds one survey interview record and moves it between in-memory objects, indexed storage
 * columns and XML. The storage layer reads and writes the scalar values by column number through
 * GetNumOfCols, GetColumnName, GetColumnType, GetColumnData and SetColumnData, so sNames, sTypes
 * and both switch statements must stay aligned at positions 0 to 74. Many boolean properties are
 * single bits in the two flag words mFlags and mFlags2, and a further group of values lives inside
 * mCustomColumns, which is persisted as the one text column CustomColumnsAsString. The answer,
 * score and location collections are loaded lazily: LoadNestedCollections keeps the DataSet, and
 * the first getter that finds its loaded flag false runs Load, which fills all three collections
 * and then drops the DataSet. Static helpers turn status codes, termination flags and device
 * indices into display text, and pivot a subject's scores into a score-by-category table.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// a class that stands for a unified subject argument in the relation of Survey, Scenario, Task and Subject
	/// </summary>
	public class Subject : SurveyObject
	{
		/// <summary>
		/// Names of the three nested XML elements. LoadNestedCollectionsFromXml reads them in this
		/// order and SaveNestedCollectionsToXml writes them in this order, so XML input must
		/// present Answers, then Scores, then Locations. GetNestedElements returns this same shared
		/// array instance rather than a copy.
		/// </summary>
		static readonly private String[] sNested = { "Answers", "Scores", "Locations" };

		public Subject()
		{}

		/// <summary>
		/// Assigns through the ID setter rather than mID. At construction no child collection or
		/// DataSet exists yet, so nothing is passed on to children, and the surveyor stays
		/// Guid.Empty.
		/// </summary>
		public Subject(int inSubjectID, Guid inSurveyID)
		{
			ID = inSubjectID;
			mSurveyID = inSurveyID;
		}

		public Subject(int inSubjectID, Guid inSurveyID, Guid inSurveyorID)
		{
			ID = inSubjectID;
			mSurveyID = inSurveyID;
			mSurveyorID = inSurveyorID;
		}
		
		public void SetSurveyID( Guid inSurveyID ) { mSurveyID = inSurveyID; }
		public void SetSurveyorID( Guid inSurveyorID ) { mSurveyorID = inSurveyorID; }
		
		[CodeGen]
		public eSubjectClientUIState UIState
		{
			// Filtering takes priority over completion. A subject with FilteredOut of 0 or more
			// reports Filtered even when Completed is true. Otherwise an incomplete subject is
			// Partial and every other subject is Completed.
			get
			{
				eSubjectClientUIState lState = eSubjectClientUIState.Completed;

				if ( WasFilteredOut )
					lState = eSubjectClientUIState.Filtered;
				else if ( ! this.Completed )
					lState = eSubjectClientUIState.Partial;

				return lState;
			}
		}

		/// <summary>
		/// Filled only from a "__SurveyorName" element in LoadFromSpecialXmlElement. It is not one
		/// of the indexed columns, so GetColumnData and SetColumnData never touch it. The same
		/// holds for SurveyorUserID, LocationName and ReviewerName below.
		/// </summary>
		private string mSurveyorName;
		[CodeGen]
		public string SurveyorName
		{
			get { return mSurveyorName; }
		}

		[CodeGen]
		public string SurveyorUserID { get; private set; }

		private string mReviewerName;
		[CodeGen]
		public string ReviewerName
		{
			get { return mReviewerName; }
			set { mReviewerName = value; }
		}

		private string mLocationName;
		[CodeGen]
		public string LocationName
		{
			get { return mLocationName; }
		}

		private string mOriginalUserName;
		[CodeGen]
		public string OriginalUserName
		{
			get { return mOriginalUserName; }
			set { mOriginalUserName = value; }
		}
		
		private bool mSavedByUser;
		/// <summary>
		/// Kept in memory only. No entry in sNames or sTypes refers to it, so the column interface
		/// neither saves nor restores it.
		/// </summary>
		public bool NODBSavedByUser
		{
			get { return mSavedByUser; }
			set { mSavedByUser = value; }
		}


		/// <summary>
		/// Column types for positions 0 to 74, matching sNames entry by entry and the case numbers
		/// in GetColumnData and SetColumnData. GetNumOfCols returns this array's length of 75, so a
		/// new column has to be added at the same position in all four places. Deleted is Int32
		/// here although the property is bool, and Status is Int32 although the property is an
		/// enum.
		/// </summary>
		static System.Type[] sTypes = {
			typeof(System.Int32),		// SubjectID,
			typeof(System.String),		// Name,
			typeof(System.DateTime),	// TimeStamp,
			typeof(System.Guid),		// SurveyID,
			typeof(System.Guid),		// SurveyorID,
			typeof(System.Int32),		// Deleted,
			typeof(System.Boolean),		// Updated,
			typeof(System.Boolean),		// Completed,
			typeof(System.Int32),		// LastVisitedQuesIdx,
			typeof(System.Decimal),		// InstanceID,
			typeof(System.String),		// UserUnique,
			typeof(System.String),		// SubsubjStoreID,
			typeof(System.String),		// SubjStoreID,
			typeof(System.DateTime),	// SubmitTime,
			typeof(System.Int32),		// FilteredOut
			typeof(System.String),		// SelectedAnswers
			typeof(System.Boolean),		// ExtraBool1
			typeof(System.Boolean),		// ExtraBool2
			typeof(System.Int32),		// ExtraInt1
			typeof(System.Int32),		// ExtraInt2
			typeof(System.String),		// QuestionIDsByOrder
			typeof(System.DateTime),	// UploadTime
			typeof(System.Int32),		// Flags
			typeof(System.String),		// SubjectData
			typeof(System.Int32),		// SurveyVersion
			typeof(System.String),		// ClientSTGVersion
			typeof(System.String),		// SurveyorComment
			typeof(System.String),		// ReviewerComment
			typeof(System.Int32),		// Status
			typeof(System.DateTime),	// ReviewTime
			typeof(System.Int32),		// LocationID
			typeof(System.Int32),		// LocationStoreID
			typeof(System.Int32),		// ParentSubjectID
			typeof(System.Int32),		// RoundID
			typeof(System.String),		// SerBag
			typeof(System.Int32),		// Version
			typeof(System.DateTime),	// VisitStart
			typeof(System.DateTime),	// VisitEnd
			typeof(System.String),		// ExtRefNum
			typeof(System.Int32),		// ScenarioID
			typeof(System.Boolean),		// Test
			typeof(System.Double),		// QAScore
			typeof(System.Double),		// Latitude
			typeof(System.Double),		// Longitude
			typeof(System.Int16),		// OrigUTCMins
			typeof(System.String),		// FreeScenarioName
			typeof(System.Int32),		// SubjectState
			typeof(System.Int32),		// SID
			typeof(System.Guid),		// UniqueNum
			typeof(bool),				// InProgress
			typeof(bool),				// WaitingForParent
			typeof(System.Int32),		// ServerID
			typeof(System.String),		// InternalComment
			typeof(int),				// RunningIndex
			typeof(int),				// DeviceIndex
			typeof(int),				// SurveyDeviceIndex
			typeof(int),				// TaskID
			typeof(System.String),		// ReviewerUserID
			typeof(int),				// DeviceID
			typeof(int),				// ClientDuration
			typeof(string),				// DeviceIMEI
			typeof(int),				// QualityControlFlag
			typeof(string),				// QualityControlComment
			typeof(DateTime),			// LastModifiedTime,
			typeof(string),				// LastModifiedUserID,
			typeof(Guid),				// SyncKey
			typeof(int),				// SupervisorState
			typeof(string),				// SupervisorComment
			typeof(string),				// CustomColumnsAsString
			typeof(DateTime),			// LastModifiedMediaTime,
			typeof(DateTime),			// MediaUploadedTime,
			typeof(long),				// Flags2,
			typeof(int),				// CanceledOut,
			typeof(int),				// ExceededQuota
			typeof(int)					// LastVisitedQuesID
		};

		/// <summary>
		/// Stored as an int because column 5 is Int32. The Deleted property converts: any nonzero
		/// value reads as true, and setting true stores 1 while false stores 0.
		/// GetTerminationActionString tests for exactly 1.
		/// </summary>
		internal int mDeleted;
		protected bool mUpdated;
		protected bool mCompleted;

		/// <summary>
		/// Per-instance counter used only by WriteToFile. It starts at 1 and rises by one after
		/// each call, and both lines written in one call share the same number.
		/// </summary>
		protected int lineNum = 1;

		/// <summary>
		/// Stays -1 until an ID is assigned. Assign it through the ID property so the loaded child
		/// records receive the new value too.
		/// </summary>
		protected int mID = -1;
		public String mName = "";
		public DateTime mTimeStamp = DateTime.Now;
		public Guid mSurveyID = Guid.Empty;
		public Guid mSurveyorID = Guid.Empty;
		/// <summary>
		/// -1 means no server ID. IDForClient passes it through unchanged, and IDForClientText then
		/// shows "-".
		/// </summary>
		protected int mServerID = -1;

		protected int mLastVisitedQuesIdx = -1;
		public int LastVisitedQuesIdx { get { return mLastVisitedQuesIdx; } set { mLastVisitedQuesIdx = value; } }
		/// <summary>
		/// Both instance overloads pass the stored index, the stored question ID and the stored
		/// survey version, with inAsUserIndex false. The result is therefore a zero-based question
		/// index.
		/// </summary>
		public int EffectiveLastVisitedQuesIdx(Survey inSurvey)
		{
			Question lUnused;
			return EffectiveLastVisitedQuesIdx(inSurvey, mLastVisitedQuesIdx, mLastVisitedQuesID, mSurveyVersion, false, out lUnused);
		}
		public int EffectiveLastVisitedQuesIdx(Survey inSurvey, out Question outAccurateQuestion)
		{
			return EffectiveLastVisitedQuesIdx(inSurvey, mLastVisitedQuesIdx, mLastVisitedQuesID, mSurveyVersion, false, out outAccurateQuestion);
		}
		/// <summary>
		/// Starts from the stored index. When a survey is given, the index is within Questions and
		/// the subject's survey version equals Survey.Version, the question at that index becomes
		/// outAccurateQuestion. Example: index 4, a survey with 10 questions, version 3 on both
		/// sides and ID lookup disabled returns 4, or 5 when inAsUserIndex is set.
		/// </summary>
		public static int EffectiveLastVisitedQuesIdx(Survey inSurvey, int inLastVisitedQuesIdx, int inLastVisitedQuesID, int inSurveyVersion, bool inAsUserIndex, out Question outAccurateQuestion)
		{
			int lReturn = inLastVisitedQuesIdx;
			outAccurateQuestion = null;
			if (inSurvey != null && inLastVisitedQuesIdx > -1 && inLastVisitedQuesIdx < inSurvey.Questions.Count
					&& inSurveyVersion == inSurvey.Version)
				outAccurateQuestion = inSurvey.Questions[inLastVisitedQuesIdx];
			// When a question ID was recorded and the survey enables UseLastVisitedQuesID, the ID
			// wins over the index, and this branch skips the version check. The question at the
			// index is kept only if its ID matches; otherwise the question is looked up by ID and
			// its mIdx becomes the result. Example: index 4 holds ID 17, but ID 42 was stored and
			// sits at mIdx 7, so the result is 7. A null lookup keeps the index, and an exception
			// is swallowed, returning whatever was set so far.
			if (inLastVisitedQuesID != -1 && inSurvey != null && inSurvey.UseLastVisitedQuesID)
			{
				try
				{
					if (outAccurateQuestion == null && inLastVisitedQuesIdx > -1 && inLastVisitedQuesIdx < inSurvey.Questions.Count)
						outAccurateQuestion = inSurvey.Questions[inLastVisitedQuesIdx];
					if (outAccurateQuestion == null || outAccurateQuestion.ID != inLastVisitedQuesID)
						outAccurateQuestion = inSurvey.Questions.GetQuestionByID(inLastVisitedQuesID);
					if (outAccurateQuestion != null)
						lReturn = outAccurateQuestion.mIdx;
				}
				catch
				{
				}
			}
			// A -1 result is never shifted, so the "no question" value stays -1 even when a
			// one-based user index is requested.
			return !inAsUserIndex || lReturn == -1 ? lReturn : lReturn + 1;
		}

		/// <summary>
		/// Defaults to -1 and is a decimal to match the Decimal type of column 9.
		/// </summary>
		protected decimal mInstanceID = -1;
		public decimal InstanceID { get { return mInstanceID; } set { mInstanceID = value; } }

		protected string mUserUnique = String.Empty;
		public string UserUnique { get { return mUserUnique; } set { mUserUnique = value; } }
		
		protected string mSubSubjStoreID = String.Empty;
		public string SubSubjStoreID { get { return mSubSubjStoreID; } set { mSubSubjStoreID = value; } }
		
		protected string mSubjStoreID = String.Empty;
		public string SubjStoreID { get { return mSubjStoreID; } set { mSubjStoreID = value; } }
		
		/// <summary>
		/// MaxValue means not submitted. Unlike UploadTime and ReviewTime, GetColumnData writes
		/// this value out as it is rather than as DBNull. VisitEndOrSubmit falls back to it.
		/// </summary>
		protected DateTime mSubmitTime = DateTime.MaxValue;
		public DateTime SubmitTime { get { return mSubmitTime; } set { mSubmitTime = value; } }

		/// <summary>
		/// -1 means not filtered. WasFilteredOut is true for any value of 0 or more, including 0.
		/// WasCanceledOut reads mCanceledOut, which is declared further down, the same way.
		/// </summary>
		protected int mFilteredOut = -1;
		public int FilteredOut { get { return mFilteredOut; } set { mFilteredOut = value; } }

		public bool WasFilteredOut { get { return mFilteredOut >= 0; } }
		public bool WasCanceledOut { get { return mCanceledOut >= 0; } }

		/// <summary>
		/// The backing fields mCanceledOut, mExceededQuota and mLastVisitedQuesID are declared
		/// further down. They start at -1, which matches the declared default value.
		/// </summary>
		[CodeGenDefaultValue(-1)]
		public int CanceledOut { get { return mCanceledOut; } set { mCanceledOut = value; } }
		[CodeGenDefaultValue(-1)]
		public int ExceededQuota { get { return mExceededQuota; } set { mExceededQuota = value; } }

		[CodeGenDefaultValue(-1)]
		public int LastVisitedQuesID { get { return mLastVisitedQuesID; } set { mLastVisitedQuesID = value; } }
		
		protected string mQuestionIDsByOrder = string.Empty;
		public string QuestionIDsByOrder { get { return mQuestionIDsByOrder; } set { mQuestionIDsByOrder = value; } }

		protected string mSelectedAnswers = string.Empty;
		public String SelectedAnswers { get { return mSelectedAnswers; } set { mSelectedAnswers = value; } }
		
		protected bool mExtraBool1 = false;
		public bool ExtraBool1 { get { return mExtraBool1; } set { mExtraBool1 = value; } }
		
		protected bool mExtraBool2 = false;
		public bool ExtraBool2 { get { return mExtraBool2; } set { mExtraBool2 = value; } }
		
		/// <summary>
		/// Unlike ExtraInt2, which starts at -1, this one starts at 0.
		/// </summary>
		protected int mExtraInt1;
		public int ExtraInt1 { get { return mExtraInt1; } set { mExtraInt1 = value; } }
		
		protected int mExtraInt2 = -1;
		public int ExtraInt2 { get { return mExtraInt2; } set { mExtraInt2 = value; } }

		/// <summary>
		/// MaxValue stands for "no upload time". GetColumnData emits DBNull for it, and
		/// SetColumnData turns any input that Utils.IsValidDateTime rejects back into MaxValue.
		/// </summary>
		protected DateTime mUploadTime = DateTime.MaxValue;
		public DateTime UploadTime { get { return mUploadTime; } set { mUploadTime = value; } }

		protected string mSubjectData;
		public string SubjectData
		{
			get { return mSubjectData; }
			// Values longer than 64 characters are cut to their first 64, so a 70-character string
			// keeps characters 0 to 63. Null passes through unchanged. SetColumnData column 23
			// goes through this setter, so values read from storage are cut as well.
			set
			{
				if (value != null && value.Length > 64)
				{
					value = value.Substring(0, 64);
				}
				mSubjectData = value;
			}
		}

		// NOTE THIS FIELD IS TRUNCATED TO 128 chars!, BE CAREFULL
		protected string mFreeScenarioName = string.Empty;
		public String FreeScenarioName
		{
			get { return mFreeScenarioName; }
			// Null passes through unchanged. GetInfoFromTask and SetColumnData column 45 assign
			// mFreeScenarioName directly, so the cut applies only to assignments made through this
			// property.
			set
			{
				if (value != null && value.Length > 128)
				{
					value = value.Substring(0, 128);
				}
				mFreeScenarioName = value;
			}
		}

		protected int mSubjectState = -1;
		public int SubjectState { get { return mSubjectState; } set { mSubjectState = value; } }
		
		/// <summary>
		/// -1 by default. GetDisplayDeviceIndex and GetSurveyDisplayDeviceIndex produce text only
		/// when SID is greater than 0.
		/// </summary>
		protected int mSID = -1;
		public int SID { get { return mSID; } set { mSID = value; } }

		protected Guid mUniqueNum = Guid.Empty;
		public Guid UniqueNum { get { return mUniqueNum; } set { mUniqueNum = value; } }

		private string mInternalComment = null;
		public string InternalComment
		{
			get { return mInternalComment; }
			set { mInternalComment = value; }
		}

		private int mRunningIndex = -1;
		public int RunningIndex
		{
			get { return mRunningIndex; }
			set { mRunningIndex = value; }
		}

		/// <summary>
		/// -1 means no device index. GetDisplayDeviceIndex then returns an empty string whatever
		/// SID holds, and SurveyDeviceIndex below behaves the same way for
		/// GetSurveyDisplayDeviceIndex.
		/// </summary>
		private int mDeviceIndex = -1;
		public int DeviceIndex
		{
			get { return mDeviceIndex; }
			set { mDeviceIndex = value; }
		}

		private int mSurveyDeviceIndex = -1;
		public int SurveyDeviceIndex
		{
			get { return mSurveyDeviceIndex; }
			set { mSurveyDeviceIndex = value; }
		}

		private int mTaskID = -1;
		public int TaskID
		{
			get { return mTaskID; }
			set { mTaskID = value; }
		}

		/// <summary>
		/// Bit word persisted as column 22. Every bool property that names an eSubjectFlags value
		/// reads or writes one bit here through Utils.IsFlagSet and Utils.UpdateFlags. Assigning
		/// Flags, or loading column 22, therefore replaces all of those properties at once.
		/// </summary>
		protected int mFlags = 0;
		public int Flags { get { return mFlags; } set { mFlags = value; } }

		/// <summary>
		/// Separate from SurveyVersion at column 24. Only SurveyVersion takes part in the version
		/// comparison inside EffectiveLastVisitedQuesIdx.
		/// </summary>
		protected int mVersion = -1;
		public int Version { get { return mVersion; } set { mVersion = value; } }

		public int ServerID { get { return mServerID; } set { mServerID = value; } }

		/// <summary>
		/// Starts empty. SetColumnData resets it to empty, not null, when column 57 holds anything
		/// other than a string, such as DBNull.
		/// </summary>
		private string mReviewerUserID = string.Empty;
		public string ReviewerUserID
		{
			get { return mReviewerUserID; }
			set { mReviewerUserID = value; }
		}

		private int mDeviceID = -1;
		public int DeviceID
		{
			get { return mDeviceID; }
			set { mDeviceID = value; }
		}

		protected int mSurveyVersion = -1;
		public int SurveyVersion { get { return mSurveyVersion; } set { mSurveyVersion = value; } }
		protected string mClientSTGVersion = string.Empty;
		public string ClientSTGVersion { get { return mClientSTGVersion; } set { mClientSTGVersion = value; } }

		/// <summary>
		/// Keeps the text before the first space, so "5.2.1 beta" becomes "5.2.1". A value with no
		/// space, a null or an empty string is returned unchanged, and a value that starts with a
		/// space yields an empty string.
		/// </summary>
		public static string GetClientSTGVersionNumeric(string inVersion)
		{
			string lReturn = inVersion;
			if (!String.IsNullOrEmpty(inVersion) && inVersion.Contains(" "))
				lReturn = inVersion.Substring(0, inVersion.IndexOf(" "));
			return lReturn;
		}

		public string ClientSTGVersionNumeric
		{
			get { return GetClientSTGVersionNumeric(mClientSTGVersion); }
		}

		/// <summary>
		/// SetLocation copies the current value into mLocationCaptureDuration, which records how
		/// far along the run the position was captured.
		/// </summary>
		private int mClientDuration;
		public int ClientDuration
		{
			get { return mClientDuration; }
			set { mClientDuration = value; }
		}

		private string mDeviceIMEI = "";
		public string DeviceIMEI
		{
			get { return mDeviceIMEI; }
			// Null is stored as an empty string, so the getter never returns null.
			set { mDeviceIMEI = value ?? ""; }
		}

		/// <summary>
		/// Has no column of its own. It is kept in mCustomColumns under an extra-field key, so it
		/// is saved and restored only inside CustomColumnsAsString at column 68.
		/// </summary>
		public string SimID
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eInterviewExtraField.SimID, string.Empty); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eInterviewExtraField.SimID, value, string.Empty); }
		}

		/// <summary>
		/// Written to column 61 as an int. SetColumnData casts any int read back to the enum,
		/// including values that are not defined members.
		/// </summary>
		private eQualityControlFlag mQualityControlFlag = eQualityControlFlag.NotFlagged;
		public eQualityControlFlag QualityControlFlag
		{
			get { return mQualityControlFlag; }
			set { mQualityControlFlag = value; }
		}

		private string mQualityControlComment = null;
		public string QualityControlComment
		{
			get { return mQualityControlComment; }
			set { mQualityControlComment = value; }
		}

		private string mLastModifiedUserID = null;
		public string LastModifiedUserID
		{
			get { return mLastModifiedUserID; }
			set { mLastModifiedUserID = value; }
		}

		private string mLastModifiedUserName = null;
		[CodeGen]
		public string LastModifiedUserName
		{
			get { return mLastModifiedUserName; }
			set { mLastModifiedUserName = value; }
		}

		/// <summary>
		/// SetColumnData fills this, LastModifiedUserID, LastModifiedMediaTime and
		/// MediaUploadedTime from columns 63, 64, 69 and 70. GetColumnData returns null for those
		/// four positions whatever these properties hold.
		/// </summary>
		private DateTime mLastModifiedTime;
		public DateTime LastModifiedTime
		{
			get { return mLastModifiedTime; }
			set { mLastModifiedTime = value; }
		}

		private DateTime mLastModifiedMediaTime;
		public DateTime LastModifiedMediaTime
		{
			get { return mLastModifiedMediaTime; }
			set { mLastModifiedMediaTime = value; }
		}

		private DateTime mMediaUploadedTime;
		public DateTime MediaUploadedTime
		{
			get { return mMediaUploadedTime; }
			set { mMediaUploadedTime = value; }
		}

		/// <summary>
		/// Starts as Guid.Empty and is replaced only when column 65 arrives as a Guid; a DBNull
		/// leaves it unchanged.
		/// </summary>
		private Guid mSyncKey = Guid.Empty;
		public Guid SyncKey
		{
			get { return mSyncKey; }
			set { mSyncKey = value; }
		}

		private int mSupervisorState = 0;
		public int SupervisorState
		{
			get { return mSupervisorState; }
			set { mSupervisorState = value; }
		}

		private string mSupervisorComment;
		public string SupervisorComment
		{
			get { return mSupervisorComment; }
			set { mSupervisorComment = value; }
		}

		protected string mSurveyorComment = String.Empty;
		public string SurveyorComment { get { return mSurveyorComment; } set { mSurveyorComment = value; } }
		protected string mReviewerComment = String.Empty;
		public string ReviewerComment { get { return mReviewerComment; } set { mReviewerComment = value; } }

		/// <summary>
		/// Column 28 accepts either a boxed int or a boxed eSubjectStatus and casts both to the
		/// enum. GetSubjectStatusTextEng maps the numeric value to English text.
		/// </summary>
		protected eSubjectStatus mStatus = eSubjectStatus.None;
		public eSubjectStatus Status { get { return mStatus; } set { mStatus = value; } }

		protected DateTime mReviewTime = DateTime.MaxValue;
		public DateTime ReviewTime { get { return mReviewTime; } set { mReviewTime = value; } }

		protected int mLocationID = -1;
		public int LocationID { get { return mLocationID; } set { mLocationID = value; } }

		protected int mLocationStoreID = -1;
		public int LocationStoreID { get { return mLocationStoreID; } set { mLocationStoreID = value; } }

		protected int mParentSubjectID = -1;
		public int ParentSubjectID { get { return mParentSubjectID; } set { mParentSubjectID = value; } }

		protected int mRoundID = -1;
		public int RoundID { get { return mRoundID; } set { mRoundID = value; } }

		/// <summary>
		/// GetColumnData writes both null and an empty SerBag as null. SetColumnData sets it to
		/// null for any input that is not a string.
		/// </summary>
		protected string mSerBag;
		public string SerBag { get { return mSerBag; } set { mSerBag = value; } }

		protected DateTime mVisitStart = DateTime.MinValue;
		public DateTime VisitStart { get { return mVisitStart; } set { mVisitStart = value; } }
		/// <summary>
		/// Uses VisitStart only when it is later than Utils.MinSQLTime. The default MinValue
		/// therefore falls back to TimeStamp. VisitEndOrSubmit does the same with SubmitTime, which
		/// may itself still be MaxValue.
		/// </summary>
		[CodeGen]
		public DateTime VisitStartOrTimeStamp { get { return mVisitStart > Utils.MinSQLTime ? mVisitStart : mTimeStamp; } }
		[CodeGen]
		public DateTime VisitEndOrSubmit { get { return mVisitEnd > Utils.MinSQLTime ? mVisitEnd : SubmitTime; } }

		protected DateTime mVisitEnd = DateTime.MinValue;
		public DateTime VisitEnd { get { return mVisitEnd; } set { mVisitEnd = value; } }
		public DateTime TimeStamp { get { return mTimeStamp; } set { mTimeStamp = value; } }

		protected string mExtRefNum = string.Empty;
		public string ExtRefNum { get { return mExtRefNum; } set { mExtRefNum = value; } }

		protected int mScenarioID = -1;
		public int ScenarioID { get { return mScenarioID; } set { mScenarioID = value; } }

		protected bool mTest = false;
		public bool Test { get { return mTest; } set { mTest = value; } }

		/// <summary>
		/// -1 means no score. GetColumnData writes NaN or any negative value as DBNull, and
		/// SetColumnData restores -1 for input that is neither double nor decimal.
		/// </summary>
		protected double mQAScore = -1;
		public double QAScore { get { return mQAScore; } set { mQAScore = value; } }

		/// <summary>
		/// NaN means no position. HasPosition needs both coordinates to be numbers; mLongitude is
		/// declared further down with the same NaN default.
		/// </summary>
		protected double mLatitude = double.NaN;
		public bool HasPosition
		{
			get
			{
				return !double.IsNaN( mLongitude ) && !double.IsNaN( mLatitude );
			}
		}

		/// <summary>
		/// A provider equal to "GPS", ignoring case, sets the hardware bit and clears the software
		/// bit. Any other non-null provider, such as "network", does the opposite, and a null
		/// provider clears both. The PII bit in mFlags2 is set from inIsPII in every case.
		/// </summary>
		public void SetGpsLocationFlags(string inProvider, bool inIsPII)
		{
			if (inProvider != null)
			{
				bool lIsHardware = String.Equals(inProvider, "GPS", StringComparison.InvariantCultureIgnoreCase);
				GpsLocationHardware = lIsHardware;
				GpsLocationSoftware = !lIsHardware;
			}
			else
			{
				GpsLocationHardware = false;
				GpsLocationSoftware = false;
			}
			LocationIsPII = inIsPII;
		}

		public void ClearSubjectGPSLocation()
		{
			// Both coordinates become NaN, so HasPosition turns false and columns 42 and 43 are
			// saved as DBNull. SetLocation still overwrites LocationCaptureDuration with the
			// current ClientDuration.
			SetLocation(double.NaN, double.NaN);
		}

		/// <summary>
		/// The arguments are longitude first, then latitude. The current ClientDuration is copied
		/// at the same moment, so a ClientDuration of 95 at capture leaves LocationCaptureDuration
		/// at 95 even after the duration grows.
		/// </summary>
		public void SetLocation(double inLongitude, double inLatitude)
		{
			Longitude = inLongitude;
			Latitude = inLatitude;
			mLocationCaptureDuration = mClientDuration;
		}

		protected int mLocationCaptureDuration = 0;
		public int LocationCaptureDuration
		{
			get { return mLocationCaptureDuration; }
		}

		protected double mLongitude = double.NaN;
		public double Longitude { get { return mLongitude; } set { mLongitude = value; } }

		public double Latitude { get { return mLatitude; } set { mLatitude = value; } }

		/// <summary>
		/// Int16.MaxValue means unset. SetColumnData accepts only a boxed short for column 44, so a
		/// boxed int leaves the field unchanged.
		/// </summary>
		protected short mOrigUTCMins = Int16.MaxValue;
		public short OrigUTCMins { get { return mOrigUTCMins; } set { mOrigUTCMins = value; } }

		[CodeGen]
		public bool HasPendingAttachments
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.HasPendingAttachments); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.HasPendingAttachments, value); }
		}

		/// <summary>
		/// Snapshot of the two edit bits taken by SetEditing and restored by ClearEditing. Both
		/// default to false.
		/// </summary>
		private bool oldWasEditedOnClient;
		private bool oldWasModifiedOnClient;

		/// <summary>
		/// Always records the current edited and modified bits before any change, so ClearEditing
		/// can undo it. With inEdit true, a completed subject gets WasEditedOnClient and an
		/// incomplete one gets WasModifiedOnClient; with false, it only takes the snapshot. Calling
		/// it twice before ClearEditing overwrites the snapshot with the already-changed bits.
		/// </summary>
		public void SetEditing(bool inEdit)
		{
			try
			{
				oldWasEditedOnClient = this.WasEditedOnClient;
				oldWasModifiedOnClient = this.WasModifiedOnClient;

				if (inEdit)
				{
					if (this.Completed)
						this.WasEditedOnClient = true;
					else
						this.WasModifiedOnClient = true;
				}
			}
			catch { }
		}

		/// <summary>
		/// Restores the bits saved by the last SetEditing call. Called without a prior SetEditing,
		/// it writes the default false into both bits.
		/// </summary>
		public void ClearEditing()
		{
			try
			{
				this.WasEditedOnClient = oldWasEditedOnClient;
				this.WasModifiedOnClient = oldWasModifiedOnClient;
			}
			catch { }
		}

		[CodeGen]
		public bool IsDummyGenerated
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.IsDummyGenerated); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.IsDummyGenerated, value); }
		}

		[CodeGen]
		public bool IsReturned
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.IsReturned); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.IsReturned, value); }
		}

		[CodeGen]
		public bool FirstTimeOpenedAfterReturned
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.FirstTimeOpenedAfterReturned); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.FirstTimeOpenedAfterReturned, value); }
		}

		[CodeGen]
		public bool KeepTest
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.KeepTest); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.KeepTest, value); }
		}

		[CodeGen]
		public bool SavedForSurveyor
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.SavedForSurveyor); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.SavedForSurveyor, value); }
		}

		[CodeGen]
		public bool QAManualCalc
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.QAManualCalc); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.QAManualCalc, value); }
		}

		[CodeGen]
		public bool WasManuallyCompletedOnClient
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.WasManuallyCompletedOnClient); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.WasManuallyCompletedOnClient, value); }
		}

		[CodeGen]
		public bool WasImported
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.WasImported); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.WasImported, value); }
		}

		[CodeGen]
		public bool WasUploadedByOtherSurveyor
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.WasUploadedByOtherSurveyor); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.WasUploadedByOtherSurveyor, value); }
		}

		[CodeGen]
		public bool WasEditedOnClient
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.WasEditedOnClient); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.WasEditedOnClient, value); }
		}

		[CodeGen]
		public bool WasModifiedOnClient
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.WasModifiedOnClient); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.WasModifiedOnClient, value); }
		}

		[CodeGen]
		public bool VersionChange
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.VersionChange); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.VersionChange, value); }
		}

		[CodeGen]
		public bool ShowVersionChange
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.ShowVersionChange); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.ShowVersionChange, value); }
		}

		[CodeGen]
		public bool GpsLocationHardware
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.GpsLocationHardware); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.GpsLocationHardware, value); }
		}

		[CodeGen]
		public bool GpsLocationSoftware
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.GpsLocationSoftware); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.GpsLocationSoftware, value); }
		}

		/// <summary>
		/// Combines the two GPS bits into three states: true when the hardware bit is set, false
		/// when only the software bit is set, and null when neither is set. If both bits are set by
		/// direct assignment, hardware wins.
		/// </summary>
		public bool? IsGpsLocationHardware
		{
			get
			{
				bool? lReturn;
				if (GpsLocationHardware)
					lReturn = true;
				else if (GpsLocationSoftware)
					lReturn = false;
				else
					lReturn = default(bool?);
				return lReturn;
			}
		}

		[CodeGen]
		public bool DisableAutomaticGPSUpdates
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.DisableAutomaticGPSUpdates); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.DisableAutomaticGPSUpdates, value); }
		}

		[CodeGen]
		public bool WasStoppedWithoutSave
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.WasStoppedWithoutSave); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.WasStoppedWithoutSave, value); }
		}

		[CodeGen]
		public bool WasRunAsDimensions
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.WasRunAsDimensions); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.WasRunAsDimensions, value); }
		}

		[CodeGen]
		public long QualityControlFlagNew
		{
			// Kept in mCustomColumns rather than in a flag word. A missing entry reads as 0, and
			// assigning 0 removes the entry, so 0 is never stored explicitly.
			get { return mCustomColumns.GetLong(SubjectCustomColumns.eColumns.QualityControlFlagNew) ?? 0; }
			set
			{
				if (value == 0)
					mCustomColumns.Clear(SubjectCustomColumns.eColumns.QualityControlFlagNew);
				else
					mCustomColumns.SetLong(SubjectCustomColumns.eColumns.QualityControlFlagNew, value);
			}
		}

		[CodeGen]
		public string FlaggedByScriptComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByScriptComment); }
			// Both null and empty strings remove the entry, so the getter then returns whatever
			// GetString yields for a missing key.
			set
			{
				if (String.IsNullOrEmpty(value))
					mCustomColumns.Clear(SubjectCustomColumns.eColumns.FlaggedByScriptComment);
				else
					mCustomColumns.SetString(SubjectCustomColumns.eColumns.FlaggedByScriptComment, value);
			}
		}

		[CodeGen]
		public string FlaggedByRuntimeScriptErrorComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByRuntimeScriptErrorComment); }
			set
			{
				if (String.IsNullOrEmpty(value))
					mCustomColumns.Clear(SubjectCustomColumns.eColumns.FlaggedByRuntimeScriptErrorComment);
				else
					mCustomColumns.SetString(SubjectCustomColumns.eColumns.FlaggedByRuntimeScriptErrorComment, value);
			}
		}

		[CodeGen]
		public string FlaggedByClockChangeComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByClockChangedComment); }
			// These flagged-comment properties use SetStringOrClear with string.Empty as the third
			// argument. The ShortOpenEnded and StraightLining properties below pass null instead.
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByClockChangedComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByDeviceRootedComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByDeviceRootedComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByDeviceRootedComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByBacktrackingComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByBacktrackingComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByBacktrackingComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByGPSCapturedAtEndComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByGPSCapturedAtEndComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByGPSCapturedAtEndComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByPartialRacingComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByPartialRacingComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByPartialRacingComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByQuestionTakingTooLongComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByQuestionTakingTooLongComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByQuestionTakingTooLongComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByGPSTimeDifferenceDateComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByGPSTimeDifferenceDateComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByGPSTimeDifferenceDateComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByGPSAccuracyComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByGPSAccuracyComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByGPSAccuracyComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByGPSTimeDifferenceStaleComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByGPSTimeDifferenceStaleComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByGPSTimeDifferenceStaleComment, value, string.Empty); }
		}
		[CodeGen]
		public string FlaggedByFakeGPSComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByFakeGPSComment); }
			// Only null removes the entry here. An empty string is stored as a value, unlike
			// FlaggedByScriptComment.
			set 
			{ 
				if (value == null)
					mCustomColumns.Clear(SubjectCustomColumns.eColumns.FlaggedByFakeGPSComment);
				else
					mCustomColumns.SetString(SubjectCustomColumns.eColumns.FlaggedByFakeGPSComment, value); 
			}
		}
		[CodeGen]
		public string FlaggedByShortOpenEnededAnswerComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByShortOpenEnededAnswerComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByShortOpenEnededAnswerComment, value, null); }
		}
		[CodeGen]
		public string FlaggedByStaightLiningComment
		{
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.FlaggedByStaightLiningComment); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.FlaggedByStaightLiningComment, value, null); }
		}
		[CodeGen]
		public int? CurrentSurveyLanguage
		{
			get { return mCustomColumns.GetInt(SubjectCustomColumns.eColumns.CurrentSurveyLanguage); }
			// Null removes the entry, and any number, including 0, is stored.
			set
			{
				if (value.HasValue)
					mCustomColumns.SetInt(SubjectCustomColumns.eColumns.CurrentSurveyLanguage, value.Value);
				else
					mCustomColumns.Clear(SubjectCustomColumns.eColumns.CurrentSurveyLanguage);
			}
		}

		[CodeGen]
		public bool HasFakeGPS
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.FakeGPS); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.FakeGPS, value); }
		}

		[CodeGen]
		public bool ClockChangedMidRun
		{
			// Read with a default of false, and written through SetBoolOrClear with false as the
			// third argument.
			get { return mCustomColumns.GetBool( SubjectCustomColumns.eColumns.ClockChangedMidRun, false ); }
			set { mCustomColumns.SetBoolOrClear(SubjectCustomColumns.eColumns.ClockChangedMidRun, value, false); }
		}

		[CodeGen]
		public bool FilteredByQuota
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.FilteredByQuota); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.FilteredByQuota, value); }
		}

		[CodeGen]
		public string MDDEndQuestion
		{
			// Stored under the ePrivateValues key group of mCustomColumns rather than eColumns. A
			// null or empty value removes the entry.
			get { return mCustomColumns.GetString(SubjectCustomColumns.ePrivateValues.MDDEndQuestion); }
			set
			{
				if (!String.IsNullOrEmpty(value))
					mCustomColumns.SetString(SubjectCustomColumns.ePrivateValues.MDDEndQuestion, value);
				else
					mCustomColumns.Clear(SubjectCustomColumns.ePrivateValues.MDDEndQuestion);
			}
		}

		[CodeGen]
		public int? MDDTerminatSignal
		{
			// Backed by the MDDStopSignal key. Null removes the entry.
			get { return mCustomColumns.GetInt(SubjectCustomColumns.ePrivateValues.MDDStopSignal); }
			set
			{
				if (value.HasValue)
					mCustomColumns.SetInt(SubjectCustomColumns.ePrivateValues.MDDStopSignal, value.Value);
				else
					mCustomColumns.Clear(SubjectCustomColumns.ePrivateValues.MDDStopSignal);
			}
		}
		
		[CodeGen]
		public int? MetersFromLastInterview
		{
			// The distance and seconds values below follow the same rule: null removes the entry,
			// and any other value is stored.
			get { return mCustomColumns.GetInt(SubjectCustomColumns.ePrivateValues.MetersFromLastInterview); }
			set
			{
				if( value.HasValue )
					mCustomColumns.SetInt(SubjectCustomColumns.ePrivateValues.MetersFromLastInterview, value.Value);
				else
					mCustomColumns.Clear(SubjectCustomColumns.ePrivateValues.MetersFromLastInterview);
			}
		}

		[CodeGen]
		public int? SecondsFromLastInterview
		{
			get { return mCustomColumns.GetInt(SubjectCustomColumns.ePrivateValues.SecondsFromLastInterview); }
			set
			{
				if( value.HasValue )
					mCustomColumns.SetInt(SubjectCustomColumns.ePrivateValues.SecondsFromLastInterview, value.Value);
				else
					mCustomColumns.Clear(SubjectCustomColumns.ePrivateValues.SecondsFromLastInterview);
			}
		}

		[CodeGen]
		public string OriginalUserID
		{
			// Kept in mCustomColumns, so it persists only through CustomColumnsAsString. It is
			// separate from the OriginalUserName property, which is in memory only.
			get { return mCustomColumns.GetString(SubjectCustomColumns.eColumns.OriginalUserID); }
			set { mCustomColumns.SetStringOrClear(SubjectCustomColumns.eColumns.OriginalUserID, value, String.Empty); }
		}

		[CodeGen]
		public bool HasFollowupChild
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.HasFollowupChild); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.HasFollowupChild, value); }
		}

		[CodeGen]
		public bool NotOriginalSurveyor
		{
			get { return Utils.IsFlagSet(mFlags, (int)eSubjectFlags.NotOriginalSurveyor); }
			set { Utils.UpdateFlags(ref mFlags, (int)eSubjectFlags.NotOriginalSurveyor, value); }
		}

		[CodeGen]
		public bool IsUploadAfterStopped
		{
			// From here on, the flags live in the 64-bit word mFlags2 at column 71, read and
			// written through the same Utils helpers as mFlags.
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.IsUploadAfterStopped); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.IsUploadAfterStopped, value); }
		}

		[CodeGen]
		public bool IsUploadAfterStoppedBilled
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.IsUploadAfterStoppedBilled); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.IsUploadAfterStoppedBilled, value); }
		}

		[CodeGen]
		public bool FirstTimeOpenedAfterReturnedWasCompleted
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.FirstTimeOpenedAfterReturnedWasCompleted); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.FirstTimeOpenedAfterReturnedWasCompleted, value); }
		}

		[CodeGen]
		public bool ContinueNetDurationCounting
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.ContinueNetDurationCounting); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.ContinueNetDurationCounting, value); }
		}

		[CodeGen]
		public bool AttachmentsFullyUploaded
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.AttachmentsFullyUploaded); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.AttachmentsFullyUploaded, value); }
		}

		[CodeGen]
		public eSubjectFinishedBy FinishBy
		{
			// When several finish bits are set, the first match in this order wins: script, rule,
			// quota, then user.
			get
			{
				if (Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.FinishByScript))
					return eSubjectFinishedBy.FinishByScript;
				if (Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.FinishByRule))
					return eSubjectFinishedBy.FinishByRule;
				if (Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.FinishByQuota))
					return eSubjectFinishedBy.FinishByQuota;
				if( Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.FinishByUser ) )
					return eSubjectFinishedBy.FinishByUser;
				return eSubjectFinishedBy.None;
			}
			set
			{
				// Clears all four finish bits before setting one, so at most one is set through
				// this setter. None, or any other value, leaves all four cleared.
				Utils.UpdateFlags(ref mFlags2, (int)(eSubjectFlags2.FinishByScript | eSubjectFlags2.FinishByQuota | eSubjectFlags2.FinishByRule | eSubjectFlags2.FinishByUser), false);

				switch (value)
				{
					case eSubjectFinishedBy.FinishByScript:
						Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.FinishByScript, true);
						break;
					case eSubjectFinishedBy.FinishByQuota:
						Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.FinishByQuota, true);
						break;
					case eSubjectFinishedBy.FinishByRule:
						Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.FinishByRule, true);
						break;
					case eSubjectFinishedBy.FinishByUser:
						Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.FinishByUser, true);
						break;
				}
			}
		}

		/// <summary>
		/// Checks the bits in a different order from the FinishBy getter: quota, rule, script, then
		/// user. With both the script and quota bits set through a direct Flags2 assignment,
		/// FinishBy returns FinishByScript while this returns "By Over Quota". It returns an empty
		/// string when no finish bit is set.
		/// </summary>
		public static string GetTerminationReasonString(long inFlags2)
		{
			if (Utils.IsFlagSet(inFlags2, (int)eSubjectFlags2.FinishByQuota))
				return "By Over Quota";
			if (Utils.IsFlagSet(inFlags2, (int)eSubjectFlags2.FinishByRule))
				return "By Rule";
			if (Utils.IsFlagSet(inFlags2, (int)eSubjectFlags2.FinishByScript))
				return "By Script";
			if (Utils.IsFlagSet(inFlags2, (int)eSubjectFlags2.FinishByUser))
				return "User Action";
			return String.Empty;
		}

		/// <summary>
		/// Takes raw column values so callers can label rows without building a Subject. The first
		/// match wins: a filtered value other than -1 gives "Filtered", then a canceled value gives
		/// "Canceled", then a completed subject gives "Set As Complete" if manually completed, else
		/// "Submit".
		/// </summary>
		public static string GetTerminationActionString(int inFiltered, int inCanceled, bool inCompleted, int inFlags, int inDeleted, long inFlags2)
		{
			if (inFiltered != -1)
				return "Filtered";
			else if (inCanceled != -1)
				return "Canceled";
			else if (inCompleted)
				return Utils.IsFlagSet(inFlags, (int)eSubjectFlags.WasManuallyCompletedOnClient) ? "Set As Complete" : "Submit";

			// An incomplete record is labeled "Cleared" only when it is deleted with exactly 1 and
			// was finished by the user; otherwise the result is empty.
			return inDeleted == 1 && Utils.IsFlagSet(inFlags2, (int)eSubjectFlags2.FinishByUser) ? "Cleared" : String.Empty;
		}

		[CodeGen]
		public bool IsDirty
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.IsDirty); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.IsDirty, value); }
		}

		[CodeGen]
		public bool WasCanceled
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.WasCanceled); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.WasCanceled, value); }
		}


		[CodeGen]
		public bool LocationIsPII
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.LocationIsPII); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.LocationIsPII, value); }
		}

		[CodeGen]
		public bool SurveySyncedWhileSubjectInProgress
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.SurveySyncedWhileSubjectInProgress); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.SurveySyncedWhileSubjectInProgress, value); }
		}

		[CodeGen]
		public bool MarkedForAutoBackcheck
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.MarkedForAutoBackcheck); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.MarkedForAutoBackcheck, value); }
		}

		[CodeGen]
		public bool PlatformAndroid
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.Android); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.Android, value); }
		}

		[CodeGen]
		public bool PlatformPC
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.PC); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.PC, value); }
		}

		[CodeGen]
		public bool PlatformEmulator
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.Emulator); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.Emulator, value); }
		}

		[CodeGen]
		public bool PlatformWeb
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.Web); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.Web, value); }
		}

		[CodeGen]
		public bool PlatformIOS
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.IOS); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.IOS, value); }
		}

		[CodeGen]
		public bool PlatformXamarin
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.Xamarin); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.Xamarin, value); }
		}

		[CodeGen]
		public bool PlatformMAUI
		{
			get { return Utils.IsFlagSet(mFlags2, (int)eSubjectFlags2.MAUI); }
			set { Utils.UpdateFlags(ref mFlags2, (int)eSubjectFlags2.MAUI, value); }
		}

		/// <summary>
		/// Persisted as column 71. SetColumnData reads a stored -1 as 0, meaning no flags.
		/// </summary>
		private long mFlags2 = 0;

		[CodeGenDefaultValue(0)]
		public long Flags2
		{
			get { return mFlags2; }
			set { mFlags2 = value; }
		}
		public int IDForClient
		{
			// Passes ServerID through unchanged, including -1. The ID in mID is never shown here.
			get { return this.ServerID == -1 ? -1 : this.ServerID; }
		}
		public String IDForClientText
		{
			get
			{
				// Shows "-" instead of -1 when no server ID is known, so server ID 250 displays as
				// "250".
				if ( IDForClient != -1 )
					return IDForClient.ToString();

				return "-";
			}
		}

		/// <summary>
		/// Passes the new ID to each child record. The test runs when a collection exists or a
		/// DataSet is still pending, and then the getters are used; a pending DataSet is loaded by
		/// Load first. Load uses the new mID, so children built from the DataSet get it as well.
		/// With no collections and no DataSet, only mID changes.
		/// </summary>
		public int ID { get { return mID; } set
			{ 
				mID = value; 
				if ( mSubjectAnswers != null || mDataSet != null )
					foreach ( SubjectAnswer i in SubjectAnswers )
						i.mSubjectID = mID;

				if ( mSubjectScores != null || mDataSet != null )
					foreach ( SubjectScore i in SubjectScores )
						i.SubjectID = mID;

				if (mSubjectLocations != null || mDataSet != null)
					foreach (SubjectLocation i in SubjectLocations)
						i.SubjectID = mID;
			} 
		}

		public bool Deleted
		{
			// Reads any nonzero mDeleted as true. Setting stores 1 or 0, so a stored 2 becomes 1
			// after a read and write back.
			get { return Convert.ToBoolean(mDeleted); }
			set { mDeleted = Convert.ToInt16(value); }
		}

		public bool Updated { get { return mUpdated; } set { mUpdated = value; } }

		public bool Completed { get { return mCompleted; } set { mCompleted = value; } }
		[CodeGen]
		public Guid SurveyID { get { return mSurveyID; } }

		/// <summary>
		/// Each Init method returns true, so all three run. Each discards the current collection
		/// and leaves an empty, loaded one.
		/// </summary>
		public bool InitAll()
		{
			return ( InitSubjectAnswers() && 
				InitSubjectScores() &&
				InitSubjectLocation() );
		}

		private int mCanceledOut = -1;
		private int mExceededQuota = -1;
		private int mLastVisitedQuesID = -1;

		#region Delay loading

		public bool SubjectAnswersLoaded
		{
			// Tests only for a non-null collection. LoadNestedCollections assigns one before any
			// load, so this can be true while the getter would still run Load.
			get { return mSubjectAnswers != null; }
		}

		/// <summary>
		/// Replaces any current answers with an empty collection and marks it loaded, so the
		/// answers getter no longer calls Load. Load, when triggered by the scores or locations
		/// getter, still rebuilds answers as well.
		/// </summary>
		public bool InitSubjectAnswers()
		{
			mSubjectAnswers = new SubjectAnswers(mID);
			mAnswersLoaded = true;

			return true;
		}

		/// <summary>
		/// Uses the supplied collection as it is and marks answers loaded; its records keep their
		/// own subject IDs until the ID setter runs. A later Load triggered by another getter
		/// replaces it.
		/// </summary>
		public void SetSubjectAnswers(SubjectAnswers inSubjectAnswers)
		{
			mSubjectAnswers = inSubjectAnswers;
			mAnswersLoaded = true;
		}

		public void SetSubjectScores(SubjectScores inSubjectScores)
		{
			mSubjectScores = inSubjectScores;
			mScoresLoaded = true;
		}

		public bool InitSubjectScores()
		{
			mSubjectScores = new SubjectScores(mID);
			mScoresLoaded = true;

			return true;
		}

		public bool InitSubjectLocation()
		{
			mSubjectLocations = new SubjectLocations(mID);
			mLocationsLoaded = true;

			return true;
		}

		/// <summary>
		/// The three child collections. Null or stale contents are possible until the matching
		/// loaded flag is true.
		/// </summary>
		private SubjectAnswers mSubjectAnswers = null;
		private SubjectScores mSubjectScores = null;
		private SubjectLocations mSubjectLocations = null;

		/// <summary>
		/// These flags, not the null checks, decide whether a getter calls Load. They are set by
		/// Load, the Init and Set methods and XML loading, and cleared only by
		/// DisconnectFromAnswers.
		/// </summary>
		private bool mAnswersLoaded = false;
		private bool mScoresLoaded = false;
		private bool mLocationsLoaded = false;

		/// <summary>
		/// DataSet kept by LoadNestedCollections for delayed loading; Load reads it once and then
		/// sets it to null.
		/// </summary>
		private DataSet mDataSet;

		/// <summary>
		/// Creates the answer collection only if it is not loaded yet, then appends inCount blank
		/// answers with AddNew. Existing answers stay, so calling with 3 on a subject that has 2
		/// leaves 5. Zero or a negative count adds nothing.
		/// </summary>
		public void InitSubjectAnswers(int inCount)
		{
			if (!mAnswersLoaded)
				InitSubjectAnswers();
			for (int i = 0; i < inCount; ++i)
				SubjectAnswers.AddNew();
		}

		public SubjectAnswers SubjectAnswers
		{
			get
			{
				// Any getter whose flag is false runs the full Load, which rebuilds all three
				// collections and drops any answers, scores or locations set earlier.
				if (!mAnswersLoaded)
					Load();
				return mSubjectAnswers;
			}
		}
		public SubjectScores SubjectScores
		{
			get
			{
				if (!mScoresLoaded)
					Load();
				return mSubjectScores;
			}
		}

		public SubjectLocations SubjectLocations
		{
			get
			{
				if (!mLocationsLoaded)
					Load();
				return mSubjectLocations;
			}
		}

		protected void Load()
		{
			Load(false);
		}

		/// <summary>
		/// Builds a fresh collection for each child type with the current mID. It fills each one
		/// from the pending DataSet when there is one, and otherwise leaves them empty. A failed
		/// DataSet read throws, leaving earlier collections loaded and the DataSet still pending.
		/// inFullLoad is passed through to each LoadFromDataSet call.
		/// </summary>
		protected void Load(bool inFullLoad)
		{
			mSubjectAnswers = new SubjectAnswers(mID);
			if (mDataSet != null)
				if (!mSubjectAnswers.LoadFromDataSet(mDataSet, inFullLoad))
					throw new Exception("Delay Load failed on SubjectAnswers");
			mAnswersLoaded = true;

			mSubjectScores = new SubjectScores(mID);
			if (mDataSet != null)
				if (!mSubjectScores.LoadFromDataSet(mDataSet, inFullLoad))
					throw new Exception("Delay Load failed on SubjectScores");
			mScoresLoaded = true;

			mSubjectLocations = new SubjectLocations(mID);
			if (mDataSet != null)
				if (!mSubjectLocations.LoadFromDataSet(mDataSet, inFullLoad))
					throw new Exception("Delay Load failed on SubjectLocations");
			mLocationsLoaded = true;

			// Dropping the DataSet means any later Load, for example after DisconnectFromAnswers,
			// produces empty collections instead of re-reading the data.
			mDataSet = null;
		}

		/// <summary>
		/// Releases the three collections and clears the loaded flags. The next getter access runs
		/// Load, which reads a DataSet only if one is still pending and otherwise yields empty
		/// collections.
		/// </summary>
		public void DisconnectFromAnswers()
		{
			mSubjectAnswers = null;
			mSubjectScores = null;
			mSubjectLocations = null;
			mAnswersLoaded = false;
			mLocationsLoaded = false;
			mScoresLoaded = false;
		}

		#endregion

		/// <summary>
		/// Appends two lines to "&lt;ID&gt;.txt" in the process's current directory, creating the
		/// file if needed. With ID 12 on the first call, both lines start with "(1)". The submit
		/// line still prints when SubmitTime is the MaxValue default.
		/// </summary>
		public void WriteToFile( bool inSubmitted )
		{
			StreamWriter lSW = null;
			string lFileName = mID.ToString() + ".txt";
			string lTime = mTimeStamp.ToLongTimeString();
			string lSubmited = SubmitTime.ToLongTimeString();
			string lStr = string.Format( "({0})  {1}: {2}", lineNum.ToString(), "TimeStamp", lTime );
			string lStr2 = string.Format( "({0})  {1}: {2}", lineNum.ToString(), "SubmitTime", lSubmited );

			using ( lSW = File.AppendText( lFileName ) )
			{
				lSW.WriteLine( lStr );
				lSW.WriteLine( lStr2 );
				lSW.Close();
			}
			lineNum++;
		}
		public override string ToString()
		{
			// Reads the ID through the property, so the text shows -1 for a subject that has none.
			return String.Format("Name: {0} ; ID: {1} ; Update: {2} ; Completed: {3} ; UserUnique: {4}",
				mName, ID, Updated, Completed , UserUnique );
		}

		/// <summary>
		/// Copies six values from the assignment, overwriting the subject's survey ID. A null
		/// assignment leaves everything unchanged.
		/// </summary>
		public void GetInfoFromAssigning( Assigning inAssigning )
		{
			if( inAssigning != null )
			{
				mName = inAssigning.SubjectName;
				mInstanceID = inAssigning.InstanceID;
				mSubjStoreID = inAssigning.SubjStoreID;
				mSubSubjStoreID = inAssigning.SubSubjStoreID;
				mSurveyID = inAssigning.SurveyID;
				mUserUnique = inAssigning.UserUnique;
			}
		}

		/// <summary>
		/// Copies the location, scenario, round and task identifiers. It assigns mFreeScenarioName
		/// directly, so a name over 128 characters is kept whole. A null task is ignored.
		/// </summary>
		public void GetInfoFromTask( Task inTask )
		{
			if( inTask != null )
			{
				mLocationStoreID = inTask.LocationStoreID;
				mLocationID = inTask.LocationID;
				mScenarioID = inTask.ScenarioID;
				mFreeScenarioName = inTask.FreeScenarioName;
				mRoundID = inTask.RoundID;
				mTaskID = inTask.TaskID;
			}
		}

		public string GetDisplayDeviceIndex()
		{
			return GetDisplayDeviceIndex(mSID, mDeviceIndex);
		}

		public string GetSurveyDisplayDeviceIndex()
		{
			return GetSurveyDisplayDeviceIndex(mSID, mSurveyDeviceIndex);
		}

		/// <summary>
		/// Returns "D" + SID + "-" + index, so SID 7 with index 15 gives "D7-15". It returns an
		/// empty string when SID is 0 or below, or the index is -1.
		/// </summary>
		public static string GetDisplayDeviceIndex(int inSID, int inDeviceIndex)
		{
			string lReturn = String.Empty;
			if(inSID > 0 && inDeviceIndex != -1)
			{
				lReturn = "D" + inSID.ToString() + "-" + inDeviceIndex.ToString();
			}

			return lReturn;
		}

		/// <summary>
		/// Same rule as GetDisplayDeviceIndex but without the "D" prefix, so SID 7 with survey
		/// index 3 gives "7-3".
		/// </summary>
		public static string GetSurveyDisplayDeviceIndex(int inSID, int inSurveyDeviceIndex)
		{
			string lReturn = String.Empty;
			if( inSID > 0 && inSurveyDeviceIndex != -1 )
			{
				lReturn = inSID.ToString() + "-" + inSurveyDeviceIndex.ToString();
			}

			return lReturn;
		}

		#region Data handling stuff

		/// <summary>
		/// Column names in storage order. GetColumnName indexes this array directly, and the
		/// position in the trailing comments must match sTypes and both switch statements.
		/// </summary>
		static String[] sNames = {
			  "SubjectID"				// 0 
			, "Name"					// 1
			, "TimeStamp"				// 2
			, "SurveyID"				// 3
			, "SurveyorID"				// 4
			, "Deleted"					// 5
			, "Updated"					// 6
			, "Completed"				// 7
			, "LastVisitedQuesIdx"		// 8
			, "InstanceID"				// 9
			, "UserUnique"				// 10
			, "SubSubjStoreID"			// 11
			, "SubjStoreID"				// 12
			, "SubmitTime"				// 13
			, "FilteredOut"				// 14
			, "SelectedAnswers"			// 15
			, "ExtraBool1"				// 16
			, "ExtraBool2"				// 17
			, "ExtraInt1"				// 18
			, "ExtraInt2"				// 19	
			, "QuestionIDsByOrder"		// 20
			, "UploadTime"				// 21
			, "Flags"					// 22
			, "SubjectData"				// 23
			, "SurveyVersion"			// 24
			, "ClientSTGVersion"		// 25
			, "SurveyorComment"			// 26
			, "ReviewerComment"			// 27
			, "Status"					// 28
			, "ReviewTime"				// 29
			, "LocationID"				// 30
			, "LocationStoreID"			// 31
			, "ParentSubjectID"			// 32
			, "RoundID"					// 33
			, "SerBag"					// 34
			, "Version"					// 35
			, "VisitStart"				// 36
			, "VisitEnd"				// 37
			, "ExtRefNum"				// 38
			, "ScenarioID"				// 39
			, "Test"					// 40
			, "QAScore"					// 41
			, "Latitude"				// 42
			, "Longitude"				// 43
			, "OrigUTCMins"				// 44
			, "FreeScenarioName"		// 45
			, "SubjectState"			// 46
			, "SID"						// 47
			, "UniqueNum"				// 48
			, "InProgress", 			// 49
			  "WaitingForParent",		// 50
			  "ServerID"				// 51
			, "InternalComment"			// 52
			, "RunningIndex"			// 53
			, "DeviceIndex"				// 54
			, "SurveyDeviceIndex"		// 55
			, "TaskID"					// 56	
			, "ReviewerUserID"			// 57
			, "DeviceID"				// 58
			, "ClientDuration"			// 59
			, "DeviceIMEI"				// 60
			, "QualityControlFlag"		// 61
			, "QualityControlComment"	// 62
			, "LastModifiedTime"		// 63
			, "LastModifiedUserID"		// 64
			, "SyncKey"					// 65
			, "SupervisorState"			// 66
			, "SupervisorComment"		// 67
			, "CustomColumnsAsString"	// 68
			, "LastModifiedMediaTime"	// 69
			, "MediaUploadedTime"		// 70
			, "Flags2"					// 71
			, "CanceledOut"				// 72
			, "ExceededQuota"			// 73
			, "LastVisitedQuesID"		// 74
		};

		/// <summary>
		/// English status labels indexed by the numeric status value, from 0, an empty label, to
		/// 25, "Pending Completion". Read through GetSubjectStatusTextEng, which guards the bounds.
		/// </summary>
		public static string[] SubjectStatusTextEng = 
		{	
			""
			, "Approved"
			, "Internal Process"
			, "Internal Process"
			, "Visible In Reports"
			, "Requires Approval"
			, "In Progress (Other)"
			, "Canceled"
			, "In progress (Office)"
			, "Returned To Surveyor"
			, "Expired"
			, "Initially Approved"
			, "Surveyor Handling"
			, "Unassigned Surveyor"
			, "Custom RO 1"
			, "Custom RO 2"
			, "Custom RO 3"
			, "Custom RO 4"
			, "Custom RO 5"
			, "Custom RW 1"
			, "Custom RW 2"
			, "Custom RW 3"
			, "Custom RW 4"
			, "Custom RW 5"
			, "In progress (Client)"
			, "Pending Completion"
		};

		/// <summary>
		/// Both the column names and the ordinals of the table built by GetSubjectScoresRawData;
		/// the row assignments there index columns by these same positions.
		/// </summary>
		public enum eScoresDetailsColumns : int
		{
			subjectid = 0,
			SurveyID = 1,
			ScoreName = 2,
			Score = 3,
			IsValid = 4,
			QuestionID = 5,
			ChapterID = 6,
			Deleted = 7,
			ScoreID = 8,
			CategoryName = 9,
			CategoryReportName = 10,
			IsRoot = 11
		}

		/// <summary>
		/// Builds one row per score record, adding the definition's name, report name and root flag
		/// from the survey. Several fields land in string-typed columns, so later sorts and filters
		/// on them compare text. Any exception, such as a score ID with no definition, makes the
		/// result null rather than a partial table.
		/// </summary>
		static public DataTable GetSubjectScoresRawData(Survey inSurvey, Subject inSubject)
		{
			DataTable lReturn = null;
			try
			{
				lReturn = new DataTable();
				lReturn.Columns.Add(eScoresDetailsColumns.subjectid.ToString(), typeof(int));
				lReturn.Columns.Add(eScoresDetailsColumns.SurveyID.ToString(), typeof(Guid));
				lReturn.Columns.Add(eScoresDetailsColumns.ScoreName.ToString(), typeof(string));
				lReturn.Columns.Add(eScoresDetailsColumns.Score.ToString(), typeof(decimal));
				lReturn.Columns.Add(eScoresDetailsColumns.IsValid.ToString(), typeof(bool));
				lReturn.Columns.Add(eScoresDetailsColumns.QuestionID.ToString(), typeof(string));
				lReturn.Columns.Add(eScoresDetailsColumns.ChapterID.ToString(), typeof(string));
				lReturn.Columns.Add(eScoresDetailsColumns.Deleted.ToString(), typeof(string));
				lReturn.Columns.Add(eScoresDetailsColumns.ScoreID.ToString(), typeof(string));
				lReturn.Columns.Add(eScoresDetailsColumns.CategoryName.ToString(), typeof(string));
				lReturn.Columns.Add(eScoresDetailsColumns.CategoryReportName.ToString(), typeof(string));
				lReturn.Columns.Add(eScoresDetailsColumns.IsRoot.ToString(), typeof(string));

				DataRow lRow;
				foreach (SubjectScore i in inSubject.SubjectScores)
				{
					lRow = lReturn.NewRow();
					lRow[0] = inSubject.ID;
					lRow[1] = inSubject.mSurveyID;
					lRow[2] = i.ScoreName;
					lRow[3] = i.Score;
					lRow[4] = i.IsValid;
					lRow[5] = i.QuestionID;
					lRow[6] = i.ChapterID;
					lRow[7] = i.Deleted;
					lRow[8] = i.ScoreID;
					// A null result here throws on the next line and sends the method to the catch
					// block, so one unknown score ID discards the whole table.
					Score lScore = inSurvey.Scores.GetScoreByID(i.ScoreID);
					lRow[9] = lScore.Name;
					lRow[10] = lScore.ReportName;
					lRow[11] = lScore.IsRoot;
					lReturn.Rows.Add(lRow);
				}
			}
			catch (Exception)
			{
				lReturn = null;
			}
			return lReturn;
		}

		/// <summary>
		/// Pivots the raw scores into a table with one "Scores" column plus one column per
		/// category. Returns null when the raw table is null or has no rows. Chapter-level scores,
		/// those with ChapterID not -1, become one row per score name, and the ChapterID -1 scores
		/// become one last unlabeled row.
		/// </summary>
		static public DataTable GetScoresAsMatrix(Survey inSurvey, Subject inSubject )
		{
			DataTable lReturn = null;
			DataTable lRawScores = GetSubjectScoresRawData( inSurvey, inSubject );
			if (lRawScores != null && lRawScores.Rows.Count > 0)
			{
				lReturn = new DataTable();
				Utils.FixDataTableTurkishLocal( lRawScores );

				DataView lView = lRawScores.DefaultView;
				int lScoreNameCol = lRawScores.Columns[ eScoresDetailsColumns.ScoreName.ToString() ].Ordinal;
				int lCategoryNameCol = lRawScores.Columns[eScoresDetailsColumns.CategoryName.ToString()].Ordinal;
                int lScoreCol = lRawScores.Columns[eScoresDetailsColumns.Score.ToString()].Ordinal;
                int lIsValidCol = lRawScores.Columns[eScoresDetailsColumns.IsValid.ToString()].Ordinal;

				lReturn.Columns.Add(new DataColumn("Scores"));

				lView.RowFilter = string.Empty;
				// The order in which category columns appear follows this sort by IsRoot, then
				// ScoreID.
				lView.Sort = string.Format("{0}, {1}", eScoresDetailsColumns.IsRoot.ToString(), eScoresDetailsColumns.ScoreID.ToString() );

				if (lView.Count > 0)
				{
					try
					{
						string lCatName = lView[0][lCategoryNameCol].ToString();
						lReturn.Columns.Add(new DataColumn(lCatName));
						Utils.FixDataTableTurkishLocal(lReturn);

						foreach (DataRowView i in lView)
						{
							// A new column is added only where the category differs from the
							// previous row's. A name already present is retried as name_1, name_2
							// and so on up to name_19; if all are taken, nothing is added.
							// Example: categories in order A, B, A give columns Scores, A, B and
							// A_1. Errors in this pass are swallowed.
							if (String.Compare(lCatName, i[lCategoryNameCol].ToString()) != 0)
							{
								string lNextCatName = i[lCategoryNameCol].ToString();
								for (int count = 1; count < 20; count++)
								{
									if (!lReturn.Columns.Contains(lNextCatName))
									{
										lReturn.Columns.Add(lNextCatName);
										lCatName = i[lCategoryNameCol].ToString();
										break;
									}
									else
									{
										lNextCatName = i[lCategoryNameCol].ToString() + "_" + count.ToString();
									}
								}
							}
						}
					}
		            catch { }
				}

				// Chapter-level scores sorted by name. One output row is built per run of equal
				// ScoreName values and added when the name changes, with the last one added after
				// the loop.
				lView.RowFilter = string.Format( "{0} <> -1 ", eScoresDetailsColumns.ChapterID.ToString() );
				lView.Sort = eScoresDetailsColumns.ScoreName.ToString();

				if( lView.Count > 0 )
				{
					string lScoreName = lView[0][ lScoreNameCol ].ToString();
					DataRow lRow = lReturn.NewRow();
					lRow["Scores"] = lScoreName;
					for( int i = 0; i < lView.Count; i++ )
					{
						if( String.Compare( lScoreName, lView[i][ lScoreNameCol ].ToString() ) != 0 )
						{
							lReturn.Rows.Add( lRow );
							lRow = lReturn.NewRow();
							lScoreName = lView[i][lScoreNameCol].ToString();
							lRow["Scores"] = lScoreName;
						}
                        // An invalid score leaves an empty string in its category cell; a valid
                        // one copies the decimal. For score name "Q1" with Service 80 valid and
                        // Speed invalid, the row is Scores="Q1", Service=80, Speed="".
                        if ((bool)lView[i][lIsValidCol])
                        {
                            lRow[lView[i][lCategoryNameCol].ToString()] = lView[i][lScoreCol];
                        }
                        else
                        {
							lRow[lView[i][lCategoryNameCol].ToString()] = string.Empty;
                        }
					}
					lReturn.Rows.Add( lRow );
				}

				// The ScoreName sort stays in force. All ChapterID -1 scores go into one row
				// without a "Scores" label, and a later entry for the same category overwrites an
				// earlier one.
				lView.RowFilter = string.Format("{0} = -1 ", eScoresDetailsColumns.ChapterID.ToString());

				if (lView.Count > 0)
				{
					DataRow lRow = lReturn.NewRow();
					for (int i = 0; i < lView.Count; i++)
					{
                        if ((bool)lView[i][lIsValidCol])
                        {
                            lRow[lView[i][lCategoryNameCol].ToString()] = lView[i][lScoreCol];
                        }
                        else
                        {
							lRow[lView[i][lCategoryNameCol].ToString()] = string.Empty;
                        }
					}
					lReturn.Rows.Add(lRow);
				}
			}
			return lReturn;
		}

		public static bool IsStatusEverShown(eSubjectStatus inStatus, bool inIncludePartial = false)
		{
			// True when the status is not in the never-shown list. With inIncludePartial, Partial
			// also counts as shown; PendingCompletion always returns false.
			return (inIncludePartial && inStatus == eSubjectStatus.Partial) || Array.IndexOf(kStatusesThatAreNeverShown, inStatus) == -1;
		}

		public static bool IsStatusEverMovedTo(eSubjectStatus inStatus)
		{
			// ObserverInProgress appears only in the never-moved-to list, so a subject can leave
			// that status but never be moved into it.
			return Array.IndexOf(kStatusesThatAreNeverMovedTo, inStatus) == -1;
		}

		public static bool IsStatusEverMovedFrom(eSubjectStatus inStatus)
		{
			return Array.IndexOf(kStatusesThatAreNeverMovedFrom, inStatus) == -1;
		}

		/// <summary>
		/// These arrays are public static and readonly only as references, so their elements can
		/// still be changed by any caller.
		/// </summary>
		public static readonly eSubjectStatus[] kStatusesThatAreNeverShown = new eSubjectStatus[]
		{
			eSubjectStatus.InternalProcess1, eSubjectStatus.InternalProcess2, eSubjectStatus.PendingCompletion, eSubjectStatus.Partial
		};

		public static readonly eSubjectStatus[] kStatusesThatAreNeverMovedTo = new eSubjectStatus[]
		{
			eSubjectStatus.InternalProcess1, eSubjectStatus.InternalProcess2, eSubjectStatus.PendingCompletion, eSubjectStatus.ObserverInProgress, eSubjectStatus.Partial
		};

		public static readonly eSubjectStatus[] kStatusesThatAreNeverMovedFrom = new eSubjectStatus[]
		{
			eSubjectStatus.InternalProcess1, eSubjectStatus.InternalProcess2, eSubjectStatus.PendingCompletion, eSubjectStatus.Partial
		};

		#endregion

		/// <summary>
		/// Discards current answers, then adds each list item as it is, without rewriting its
		/// subject ID. A null list throws.
		/// </summary>
		public void LoadAnswersFromList( List<SubjectAnswer> arrayList )
		{
			InitSubjectAnswers();
			foreach ( SubjectAnswer i in arrayList )
				mSubjectAnswers.Add( i );
		}

		/// <summary>
		/// Same as LoadAnswersFromList for scores: existing scores are replaced, and items keep
		/// their own subject IDs.
		/// </summary>
		public void LoadScoresFromList( List<SubjectScore> arrayList )
		{
			InitSubjectScores();
			foreach ( SubjectScore i in arrayList )
				mSubjectScores.Add( i );
		}

		[CodeGenDefaultValue("")]
		public string CustomColumnsAsString
		{
			// Returns null, not an empty string, when no custom value is set, so column 68 is
			// written as null in that case. The setter parses the text into a new collection and
			// drops every custom value set earlier through SimID, the flagged comments and the
			// other properties backed by it.
			get { return mCustomColumns.Count > 0 ? mCustomColumns.ToString() : null; }
			set { mCustomColumns = new SubjectCustomColumns(value); }
		}

		/// <summary>
		/// Single store behind every property that reads mCustomColumns; it is persisted only as
		/// the text of CustomColumnsAsString at column 68.
		/// </summary>
		SubjectCustomColumns mCustomColumns = new SubjectCustomColumns(string.Empty);
		[CodeGen]
		public SubjectCustomColumns CustomColumns
		{
			get { return mCustomColumns; }
		}

		protected override bool SanitizeRTL
		{
			get
			{
				return true;
			}
		}
		protected override string DisplayName
		{
			get
			{
				// Appends the ID to the base name, so ID 5 adds " ID[5]".
				return base.DisplayName + String.Format(" ID[{0}]", ID);
			}
		}

		#region Loading

		/// <summary>
		/// Creates empty collections and keeps the DataSet for later; only inFullLoad reads it at
		/// once. The loaded flags are not changed here, so the getters run Load only while their
		/// flag is still false. Always returns true.
		/// </summary>
		public override bool LoadNestedCollections(DataSet inSet, bool inFullLoad, bool inIgnoreInactives)
		{
			mSubjectAnswers = new SubjectAnswers(mID);
			mSubjectScores = new SubjectScores(mID);
			mSubjectLocations = new SubjectLocations(mID);
			mDataSet = inSet;
			if (inFullLoad)
				Load(true);
			return true;
		}
		internal override void LoadNestedElementFromNestedXmlReader(XmlReader inReader, string inElementName)
		{
			// All three flags are set before the switch, so a collection not named in this call
			// keeps whatever it had, possibly null, and its getter will not call Load.
			mAnswersLoaded = true;
			mScoresLoaded = true;
			mLocationsLoaded = true;

			switch (inElementName)
			{
				case "Answers":
					mSubjectAnswers = new SubjectAnswers(mID);
					mSubjectAnswers.LoadFromNestedXmlReader(inReader, true, false, null);
					break;
				case "Scores":
					mSubjectScores = new SubjectScores(mID);
					mSubjectScores.LoadFromNestedXmlReader(inReader, true, false, null);
					break;
				case "Locations":
					mSubjectLocations = new SubjectLocations(mID);
					mSubjectLocations.LoadFromNestedXmlReader(inReader, true, false, null);
					break;
			}
		}

		internal override String[] GetNestedElements()
		{
			return sNested;
		}

		public override void LoadNestedCollectionsFromXml(XmlReader inReader)
		{
			// Calls the element loader once per name in sNested order on the same reader. Each
			// call replaces the named collection, so the reader has to deliver the elements in
			// that order.
			foreach (string i in sNested)
				LoadNestedElementFromNestedXmlReader(inReader, i);
		}
		#endregion
		#region SAVE
		public override void SaveNestedCollectionsToXml(XmlWriter inWriter)
		{
			// Uses the getters, so a pending DataSet is loaded first. Each collection is written
			// with its own item element name: "Answer", "Score" and "SubjectLocation".
			foreach (String i in sNested)
				switch (i)
				{
					case "Answers":
						SubjectAnswers.SaveToXmlWriter(inWriter, "Answer");
						break;
					case "Scores":
						SubjectScores.SaveToXmlWriter(inWriter, "Score");
						break;
					case "Locations":
						SubjectLocations.SaveToXmlWriter(inWriter, "SubjectLocation");
						break;
				}
		}
		public override bool SaveNestedCollections(ref DataSet ioSet)
		{
			// Stops at the first collection whose save returns false, leaving the later ones
			// unsaved in ioSet.
			return SubjectAnswers.SaveToDataSet(ref ioSet)
				&& SubjectScores.SaveToDataSet(ref ioSet)
				&& SubjectLocations.SaveToDataSet(ref ioSet);
		}
		#endregion

		/// <summary>
		/// Reads child elements after the current one until an "Answers" or "Scores" element or the
		/// end of input. A "Subject" element is stepped into rather than read whole. Four "__"
		/// names fill display-only fields, and every other element is passed to SetFieldData. Any
		/// exception ends reading silently, keeping what was set so far.
		/// </summary>
		public void LoadFromSpecialXmlElement( XmlReader inXmlReader )
		{
			try
			{
				// skip the current element
				inXmlReader.Read();

				int count = 0;
				while (!inXmlReader.EOF)
				{
					if (inXmlReader.NodeType == XmlNodeType.Element)
					{
						string lName = inXmlReader.Name;
						// The reader is left on the Answers or Scores element, so a caller can
						// continue reading the nested collections from there.
						if (lName == "Answers" || lName == "Scores")
							break;
						else if (lName == "Subject")
							inXmlReader.Read();
						else
						{
							// Reading the content also moves the reader past the element, so the
							// loop advances without a separate Read.
							string val = inXmlReader.ReadElementContentAsString();
							if (lName == "__SurveyorName")
								mSurveyorName = val;
							else if (lName == "__SurveyorUserID")
								SurveyorUserID = val;
							else if (lName == "__LocationName")
								mLocationName = val;
							else if (lName == "__ReviewerName")
								mReviewerName = val;
							else
							{
								try
								{
									// The count rises before SetFieldData runs, so it counts
									// attempted fields, including ones that throw. Errors on a
									// single field are swallowed.
									SetFieldData(count++, lName, val);
								}
								catch (Exception)
								{
									;
								}
							}
						}
					}
					else
						inXmlReader.Read();
				}
			}
			catch (Exception)
			{
			}
		}

		#region DeepCopy
		public Subject Clone()
		{
			return Clone( null );
		}
		public Subject Clone( Subject myCopy)
		{
			return Clone( myCopy, true );
		}
		/// <summary>
		/// Without a target it creates a subject with the same ID, survey and surveyor. CopyFields
		/// copies the scalar values. Nested copying replaces any collections the target already has
		/// with clones of this subject's records; reading them may run Load on this subject first.
		/// </summary>
		public Subject Clone( Subject myCopy, bool inWithNested )
		{
			if ( myCopy == null )
				myCopy = new Subject( mID, mSurveyID, mSurveyorID );

			CopyFields( myCopy );

			if ( inWithNested )
			{
				myCopy.InitSubjectAnswers();
				foreach ( SubjectAnswer i in SubjectAnswers )
					myCopy.SubjectAnswers.Add( i.Clone() );
			
				myCopy.InitSubjectScores();
				foreach ( SubjectScore i in SubjectScores )
					myCopy.SubjectScores.Add( i.Clone() );

				myCopy.InitSubjectLocation();
				foreach ( SubjectLocation i in SubjectLocations )
					myCopy.SubjectLocations.Add( i.Clone() );
			}

			return myCopy;
		}
		#endregion

		#region Data Interface implementation
		/// <summary>
		/// Returns each value boxed for its column. Unset times, meaning MaxValue or at most
		/// Utils.MinSQLTime, become DBNull, as do NaN coordinates and a negative or NaN QAScore. An
		/// empty SerBag or InternalComment becomes null. An index outside 0 to 74 returns null.
		/// </summary>
		internal override object GetColumnData( int inIdx )
		{
			object lReturn = null;
			switch( inIdx )
			{
				case 0: lReturn = ID; break;
				case 1: lReturn = mName; break;
				case 2: lReturn = mTimeStamp; break;
				case 3: lReturn = mSurveyID; break;
				case 4: lReturn = mSurveyorID; break;
				case 5: lReturn = mDeleted; break;
				case 6: lReturn = Updated; break;
				case 7: lReturn = Completed; break;
				case 8: lReturn = LastVisitedQuesIdx; break;
				case 9: lReturn = InstanceID; break;
				case 10: lReturn = UserUnique; break;
				case 11: lReturn = SubSubjStoreID; break;
				case 12: lReturn = SubjStoreID; break;
				case 13: lReturn = SubmitTime; break;
				case 14: lReturn = FilteredOut; break;
				case 15: lReturn = SelectedAnswers; break;
				case 16: lReturn = ExtraBool1; break;
				case 17: lReturn = ExtraBool2; break;
				case 18: lReturn = ExtraInt1; break;
				case 19: lReturn = ExtraInt2; break;
				case 20: lReturn = QuestionIDsByOrder; break;
				case 21: lReturn = ( UploadTime == DateTime.MaxValue ) ? (object)DBNull.Value : UploadTime; break;
				case 22: lReturn = Flags; break;
				case 23: lReturn = SubjectData; break;
				case 24: lReturn = SurveyVersion; break;
				case 25: lReturn = ClientSTGVersion; break;
				case 26: lReturn = SurveyorComment; break;
				case 27: lReturn = ReviewerComment; break;
				case 28: lReturn = Status; break;
				case 29: lReturn = ( ReviewTime == DateTime.MaxValue ) ? (object)DBNull.Value : ReviewTime; break;
				case 30: lReturn = LocationID; break;
				case 31: lReturn = LocationStoreID; break;
				case 32: lReturn = mParentSubjectID; break;
				case 33: lReturn = mRoundID; break;
				case 34: lReturn = ( mSerBag == null ) || ( mSerBag ==string.Empty ) ? null : mSerBag; break;
				case 35: lReturn = mVersion; break;
				case 36: lReturn = ( mVisitStart <= Utils.MinSQLTime ) ? (object)DBNull.Value : mVisitStart; break;
				case 37: lReturn = ( mVisitEnd <= Utils.MinSQLTime ) ? (object)DBNull.Value : mVisitEnd; break;
				case 38: lReturn = mExtRefNum; break;
				case 39: lReturn = mScenarioID; break;
				case 40: lReturn = mTest; break;
				case 41: lReturn = double.IsNaN(mQAScore) || mQAScore < 0 ? (object)System.DBNull.Value : mQAScore; break;
				case 42: lReturn = double.IsNaN( mLatitude ) ? (object)System.DBNull.Value : mLatitude; break;
				case 43: lReturn = double.IsNaN( mLongitude ) ? (object)System.DBNull.Value : mLongitude; break;
				case 44: lReturn = mOrigUTCMins; break;
				case 45: lReturn = mFreeScenarioName; break;
				case 46: lReturn = SubjectState; break;
				case 47: lReturn = SID; break;
				case 48: lReturn = UniqueNum; break;
				case 49:  break;			// always false
				case 50:  break;			// always false
				case 51: lReturn = ServerID; break;
				case 52: if (InternalComment != null && InternalComment.Length > 0) lReturn = InternalComment; else lReturn = null; break;
				case 53: lReturn = RunningIndex; break;
				case 54: lReturn = DeviceIndex; break;
				case 55: lReturn = SurveyDeviceIndex; break;
				case 56: lReturn = TaskID; break;
				case 57: lReturn = ReviewerUserID; break;
				case 58: lReturn = DeviceID; break;
				case 59: lReturn = ClientDuration; break;
				case 60: lReturn = DeviceIMEI; break;
				case 61: lReturn = (int)QualityControlFlag; break;
				case 62: lReturn = QualityControlComment; break;
				// These four positions always return null here, as do 69 and 70 below, although
				// SetColumnData reads into the matching properties.
				case 63: lReturn = null; break;
				case 64: lReturn = null; break;
				case 65: lReturn = SyncKey; break;
				case 66: lReturn = SupervisorState; break;
				case 67: lReturn = SupervisorComment; break;
				case 68: lReturn = CustomColumnsAsString; break;
				case 69: lReturn = null; break;
				case 70: lReturn = null; break;
				case 71: lReturn = mFlags2; break;
				case 72: lReturn = mCanceledOut; break;
				case 73: lReturn = mExceededQuota; break;
				case 74: lReturn = mLastVisitedQuesID; break;
				default:
					break;
			}
			return lReturn;
		}

		/// <summary>
		/// Converts one stored value back into the subject and returns false only for an index
		/// outside 0 to 74. Columns 0 to 14 are cast without a type check, so a DBNull or wrongly
		/// typed value there throws InvalidCastException. Most later columns ignore a wrong type,
		/// while a few reset to null, empty or a sentinel value.
		/// </summary>
		internal override bool SetColumnData( int inIdx, object inData )
		{
			bool lReturn = true;
			switch ( inIdx )
			{
				// Goes through the ID setter, so already-loaded children, or a pending DataSet,
				// pick up the new ID.
				case 0: ID = (int)inData; break;
				case 1: mName = (string)inData; break;
				case 2: mTimeStamp = (System.DateTime)inData; break;
				case 3: mSurveyID = (Guid)inData; break;
				case 4: mSurveyorID = (Guid)inData; break;
				case 5: mDeleted = (int)inData; break;
				case 6: Updated = (bool)inData; break;
				case 7: Completed = (bool)inData; break;
				case 8: LastVisitedQuesIdx = (int)inData; break;
				case 9: InstanceID = (decimal)inData; break;
				case 10: UserUnique = (string)inData; break;
				case 11: SubSubjStoreID = (string)inData; break;
				case 12: SubjStoreID = (string)inData; break;
				case 13: SubmitTime = (System.DateTime)inData; break;
				case 14: FilteredOut = (int)inData; break;
				case 15: if ( inData is string ) { SelectedAnswers = (string)inData; } break;
				case 16: if ( inData is bool ) { ExtraBool1 = (bool)inData; } break;
				case 17: if ( inData is bool ) { ExtraBool2 = (bool)inData; } break;
				case 18: if ( inData is int ) { ExtraInt1 = (int)inData; } break;
				case 19: if ( inData is int ) { ExtraInt2 = (int)inData; } break;
				case 20: if ( inData is string ) { QuestionIDsByOrder = (string)inData; } break;
				// Any value that Utils.IsValidDateTime rejects, DBNull included, becomes MaxValue,
				// the value GetColumnData turns back into DBNull.
				case 21: UploadTime = Utils.IsValidDateTime( inData ) ? (System.DateTime)inData : DateTime.MaxValue; break;
				case 22: if ( inData is int ) { Flags = (int)inData; } break;
				case 23: if ( inData is string ) SubjectData = (string)inData; else SubjectData = null; break;
				case 24: if ( inData is int ) { SurveyVersion = (int)inData; } break;
				case 25: if ( inData is string ) { ClientSTGVersion = (string)inData; } break;
				case 26: if ( inData is string ) SurveyorComment = (string)inData; else SurveyorComment = null; break;
				case 27: if ( inData is string ) ReviewerComment = (string)inData; else ReviewerComment = null; break;
				case 28: if ( inData is int || inData is eSubjectStatus ) { Status = (eSubjectStatus)inData; } break;
				case 29: ReviewTime = Utils.IsValidDateTime( inData ) ? (System.DateTime)inData : DateTime.MaxValue; break;
				case 30: if ( inData is int ) { LocationID = (int)inData; } break;
				case 31: if ( inData is int ) { LocationStoreID = (int)inData; } break;
				case 32: if ( inData is int ) { mParentSubjectID = (int)inData; } break;
				case 33: if ( inData is int ) { mRoundID = (int)inData; } break;
				case 34: if ( inData is string ) mSerBag = (string)inData; else mSerBag = null; break;
				case 35: if ( inData is int ) { mVersion = (int)inData; } break;
				case 36: mVisitStart = ( inData is DateTime ) ? (DateTime)inData : DateTime.MinValue; break;
				case 37: mVisitEnd = ( inData is DateTime ) ? (DateTime)inData : DateTime.MinValue; break;
				case 38: if ( inData is string ) { mExtRefNum = (string)inData; } break;
				case 39: if ( inData is int ) { mScenarioID = (int)inData; } break;
				case 40: if ( inData is bool ) { mTest = (bool)inData; } break;
				// Accepts double or decimal; anything else, such as DBNull, restores the -1 or NaN
				// value meaning none. The same applies to the latitude and longitude below.
				case 41: if ( inData is double ) { mQAScore = (double)inData; } else if ( inData is decimal ) { mQAScore = (double)(decimal)inData; } else { mQAScore = -1; } break;
				case 42: if ( inData is double ) { mLatitude = (double)inData; } else if ( inData is decimal ) { mLatitude = (double)(decimal)inData; } else { mLatitude = double.NaN; } break;
				case 43: if ( inData is double ) { mLongitude = (double)inData; } else if ( inData is decimal ) { mLongitude = (double)(decimal)inData; } else { mLongitude = double.NaN; } break;
				case 44: if ( inData is short ) { mOrigUTCMins = (short)inData; } break;
				case 45: if ( inData is string ) { mFreeScenarioName = (string)inData; } break;
				case 46: if ( inData is int ) { SubjectState = (int)inData; } break;
				case 47: if ( inData is int ) { SID = (int)inData; } break;
				case 48: if ( inData is System.Guid) { UniqueNum = (System.Guid)inData; } break;
				case 49: break;		// always false
				case 50: break;		// always false
				case 51: if ( inData is int ) { ServerID = (int)inData; } break;
				case 52: if ( inData is string ) InternalComment = (string)inData; else InternalComment = null; break;
				case 53: if ( inData is int ) { RunningIndex = (int)inData; } break;
				case 54: if ( inData is int ) { DeviceIndex = (int)inData; } break;
				case 55: if ( inData is int ) { SurveyDeviceIndex = (int)inData; } break;
				case 56: if ( inData is int ) { TaskID = (int)inData; } break;
				case 57: if ( inData is string ) { ReviewerUserID = (string)inData; } else { ReviewerUserID = string.Empty; } break;
				case 58: if ( inData is int ) { DeviceID = (int)inData; } break;
				case 59: if ( inData is int ) { ClientDuration = (int)inData; } break;
				case 60: if ( inData is string ) { DeviceIMEI = (string)inData; } break;
				case 61: if ( inData is int ) { QualityControlFlag = (eQualityControlFlag)( (int)inData ); } break;
				case 62: if ( inData is string ) { QualityControlComment = (string)inData; } break;
				case 63: LastModifiedTime = Utils.IsValidDateTime(inData) ? (System.DateTime)inData : DateTime.MaxValue; break;
				case 64: if ( inData is string ) { LastModifiedUserID = (string)inData; } break;
				case 65: if ( inData is Guid ) { SyncKey = (Guid)inData; } break;
				case 66: if ( inData is int ) { SupervisorState = (int)inData; } break;
				case 67: if ( inData is string ) { SupervisorComment = (string)inData; } break;
				case 68: if ( inData is string ) { CustomColumnsAsString = (string)inData; } break;
				case 69: LastModifiedMediaTime = Utils.IsValidDateTime( inData ) ? (System.DateTime)inData : DateTime.MaxValue; break;
				case 70: MediaUploadedTime = Utils.IsValidDateTime( inData ) ? (System.DateTime)inData : DateTime.MaxValue; break;
				// Accepts long or ulong only, and a stored -1 becomes 0. A ulong above
				// long.MaxValue makes Convert.ToInt64 throw OverflowException.
				case 71: if ( inData is long || inData is ulong ) { long lVal = Convert.ToInt64( inData ); if ( lVal == -1 ) mFlags2 = 0; else mFlags2 = Convert.ToInt64( inData ); } break;
				case 72: if ( inData is int ) { mCanceledOut = (int)inData; } break;
				case 73: if ( inData is int ) { mExceededQuota = (int)inData; } break;
				case 74: if ( inData is int ) { mLastVisitedQuesID = (int)inData; } break;
				default:
					lReturn = false;
					break;
			}
			return lReturn;
		}
		#region Number of columns in update
		internal override int GetNumOfCols()
		{
			// Always 75, the length of sTypes, which also bounds the indices the storage layer
			// passes to the other column methods.
			return sTypes.Length;
		}
		#endregion
		#region Name for each column
		internal override string GetColumnName( int inIdx )
		{
			// No bounds check, so an index outside 0 to 74 throws IndexOutOfRangeException;
			// GetColumnType behaves the same way.
			return sNames[inIdx];
		}
		#endregion
		#region Type for each column
		internal override System.Type GetColumnType( int inIdx )
		{
			return sTypes[inIdx];
		}
		#endregion
		#endregion

		public static string GetSubjectStatusTextEng( int inStatus )
		{
			// Returns "Unknown" for negative values and anything from 26 up. Example: 9 gives
			// "Returned To Surveyor", and 0 gives an empty string.
			string lReturn = "Unknown";
			if( inStatus >= 0 && inStatus < SubjectStatusTextEng.Length )
				lReturn = SubjectStatusTextEng[inStatus];

			return lReturn;
		}

	}
}
