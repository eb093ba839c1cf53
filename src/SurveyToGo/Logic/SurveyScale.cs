/*
 * Models a survey scale: a named set of answers with a counter for handing out answer IDs, flag
 * bits, and column accessors that map nine persisted fields to and from DataSet rows. Answers load
 * lazily: LoadNestedCollections keeps the DataSet, and the first read of Answers builds the
 * collection from it and then drops the reference. Setting ScaleID or SurveyID pushes the new
 * value into every answer, and ID helpers detect and repair answers whose IDs repeat or collide
 * with the next ID to issue. SurveyScales holds the scales of one survey and attaches each added
 * scale to it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Text;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Summary description for SurveyScale.
	/// </summary>
	public class SurveyScale : SurveyObject, ISurveyScaleRO
	{
		#region Members

		/// <summary>
		/// Owning survey; the Survey setter keeps mSurveyID in step with it.
		/// </summary>
		protected Survey mSurvey = null;
		private Guid mSurveyID = Guid.Empty;
		private int mScaleID = -1;
		private string mName = String.Empty;
		private string mDescription = String.Empty;
		private bool mIsActive = true;
		private int mFlags = 0;
		/// <summary>
		/// Stored as an int for the Deleted column and exposed as a bool by Deleted, where any
		/// nonzero value reads as true.
		/// </summary>
		internal int mDeleted = 0;
		/// <summary>
		/// Next answer ID to issue; GetNextAnswerID hands it out and advances it.
		/// </summary>
		private int mNextAnswerID = 0;
		protected string mDimensionsUUID = String.Empty;

		/// <summary>
		/// mLoaded false with mDataSet set means the answers still wait in the DataSet for the
		/// first read of Answers.
		/// </summary>
		protected bool mLoaded = false;
		protected DataSet mDataSet = null;
		protected Answers mAnswers = null;

		#endregion Members

		#region Properties

		/// <summary>
		/// Get read-only survey object.
		/// </summary>
		public ISurveyRO SurveyRO
		{
			get
			{
				return Survey;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		[CodeGen]
		public Survey Survey
		{
			get { return mSurvey; }
			set 
			{
				// A new survey is taken only when it differs, and SurveyID is set only when the ID
				// differs, so the push of the ID into every answer runs only when needed.
				if(mSurvey != value)
				{
					mSurvey = value;
					if(mSurvey != null && SurveyID != mSurvey.ID)
					{
						SurveyID = mSurvey.ID;
					}
				}
			}
		}

		[CodeGenDefaultValue(true)]
		public bool IsActive
		{
			get { return mIsActive; }
			set { mIsActive = value; }
		}

		[CodeGen]
		public int NextAnswerID
		{
			get	{ return mNextAnswerID; }
			set { mNextAnswerID = value; }
		}

		[CodeGen]
		public string DimensionsUUID
		{
			get	{ return mDimensionsUUID; }
			set { mDimensionsUUID = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[CodeGenDefaultValue(false)]
		public bool Deleted
		{
			get { return Convert.ToBoolean(mDeleted); }
			set { mDeleted = Convert.ToInt32(value); }
		}

		/// <summary>
		/// 
		/// </summary>
		public int Flags 
		{
			get { return mFlags; }
			set { mFlags = value; }
		}

		public string Description
		{
			get { return mDescription; }
			set { mDescription = value;	}
		}

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public int ScaleID
		{
			get { return mScaleID; }
			set 
			{ 
				mScaleID = value;
				// Reading Answers here may trigger the delayed load from mDataSet, so answers
				// still held in a DataSet also receive the new ID; with neither set there is
				// nothing to update.
				if(mAnswers != null || mDataSet != null)
				{
					foreach(Answer answer in Answers)
					{
						answer.QuestionID = mScaleID;;
					}
				}
			}
		}

		[CodeGenSurveyID]
		public Guid SurveyID
		{
			get { return mSurveyID; }
			set { 
				// Answers are updated before the field is stored; reading Answers may first load
				// them from mDataSet.
				if(mAnswers != null || mDataSet != null)
				{
					foreach(Answer answer in Answers)
					{
						answer.SurveyID = value;
					}
				}
				mSurveyID = value;
			}
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// 
		/// </summary>
		public SurveyScale() : this((Survey)null)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="inSurvey"></param>
		public SurveyScale(Survey inSurvey)
		{
			// A null survey leaves mSurveyID empty until Survey or SurveyID is set.
			if(inSurvey != null)
			{
				mSurvey = inSurvey;
				mSurveyID = inSurvey.ID;
			}
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Clone all translated text.
		/// </summary>
		/// <param name="inDestinationSurvey"></param>
		/// <param name="inNewScaleID"></param>
		/// <returns></returns>
		public bool CloneAllTranslations(Survey inDestinationSurvey, int inNewScaleID)
		{
			bool bRC = false;

			// Each answer is passed its own unchanged ID together with inNewScaleID.
			foreach(Answer answer in Answers)
			{
				answer.CloneAllTranslations(inDestinationSurvey, answer.ID, inNewScaleID, eSurveyTextItemType.Answers);
			}

			return bRC;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format("[{0}] - {1}", mScaleID, mName);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public SurveyScale Clone()
		{
			return Clone(null, true);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="myCopy"></param>
		/// <returns></returns>
		public SurveyScale Clone(SurveyScale myCopy)
		{
			return Clone(myCopy, true);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="myCopy"></param>
		/// <param name="inWithNested"></param>
		/// <returns></returns>
		public SurveyScale Clone(SurveyScale myCopy, bool inWithNested)
		{
			if(myCopy == null)
				myCopy = new SurveyScale();

			// save values
			int iScaleID = myCopy.ScaleID;
			Guid iSurveyID = myCopy.SurveyID;

			// The destination's ScaleID and SurveyID were read before CopyFields so they can be
			// put back afterwards; a freshly created copy therefore keeps ScaleID -1 and an empty
			// SurveyID.
			CopyFields(myCopy);

			// reset identity values
			myCopy.SurveyID = iSurveyID;
			myCopy.ScaleID = iScaleID;

			if(inWithNested)
			{
				// InitAnswers replaces whatever answers the destination had with an empty, loaded
				// collection before the clones are added.
				myCopy.InitAnswers();
				foreach(Answer answer in Answers)
				{
					myCopy.Answers.Add(answer.Clone());
				}
			}

			return myCopy;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="inNext"></param>
		public void SpecialSetNextAnswerID(int inNext)
		{
			// Sets the counter without looking at existing answer IDs; FixNextAnswerID derives it
			// from them instead.
			mNextAnswerID = inNext;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public int GetNextAnswerID()
		{
			// Post-increment: with mNextAnswerID at 5 this returns 5 and leaves 6, so successive
			// calls do not repeat an ID unless the counter is set again.
			return mNextAnswerID++;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool InitAnswers()
		{
			mAnswers = new Answers(this);
			mLoaded = true;

			return true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private int CalcMaxAnswerID()
		{
			// Starting at 0 means an empty scale, or one whose IDs are all negative, yields 0.
			int max = 0;

			foreach(Answer answer in Answers)
			{
				max = Math.Max(answer.ID, max);
			}

			return max;
		}

		public void FixNextAnswerID()
		{
			// Answer IDs 1, 3 and 7 give 8; a scale with no answers gives 1.
			mNextAnswerID = CalcMaxAnswerID() + 1;
		}

		/// <summary>
		/// Reports two kinds of conflict: an answer already using mNextAnswerID, and two answers
		/// sharing an ID. isOnlyCarrier is true when the first kind was seen, and the flag in the
		/// message is true only for the second. IDs 1, 2, 2 with next ID 3 return true,
		/// isOnlyCarrier false and Duplicates[True]; with next ID 2, isOnlyCarrier is true as well.
		/// outError stays null when nothing is found.
		/// </summary>
		public bool GetHasDuplicateAnswerID(out bool isOnlyCarrier, out string outError)
		{
			bool foundDup = false;
			bool foundAsCarrier = false;
			outError = null;
			bool createError = false;
			HashSet20<int> allIDs = new HashSet20<int>();
			foreach(Answer answer in Answers)
			{
				if(answer.ID == mNextAnswerID)
				{
					foundDup = true;
					foundAsCarrier = true;
				}

				if(allIDs.Contains(answer.ID))
				{
					foundDup = true;
					createError = true;
				}
				else
				{
					allIDs.Add(answer.ID);
				}
			}

			isOnlyCarrier = false;
			if(foundDup)
			{
				isOnlyCarrier = foundAsCarrier;
			}

			if(foundDup)
			{
				outError = string.Format("Scale[{0}] Duplicates[{1}]", mName, createError);
			}

			return foundDup;
		}

		/// <summary>
		/// The first answer with a given ID keeps it; each later one gets the next number above the
		/// current maximum, logged to inSB when one is given. IDs 1, 4, 4, 4 become 1, 4, 5, 6 and
		/// leave mNextAnswerID at 7. New IDs start above every existing ID, so they cannot clash
		/// with answers not yet visited and need no entry in allIDs.
		/// </summary>
		public void REIDANSWERS(StringBuilder inSB)
		{
			int newMax = CalcMaxAnswerID() + 1;

			List<int> allIDs = new List<int>();

			foreach(Answer answer in Answers)
			{
				if(allIDs.Contains(answer.ID))
				{
					if(inSB != null)
					{
						inSB.AppendLine(string.Format("ANSWER: old id={0} new id={1} coding={2} text=[{3}]",
							answer.ID, newMax, answer.Coding, answer.Text));
					}
					answer.ID = newMax++;
				}
				else
				{
					allIDs.Add(answer.ID);
				}
			}

			mNextAnswerID = newMax;
		}

		public IAnswersRO AnswersRO
		{
			get { return Answers; }
		}

		public Answers Answers 
		{
			get
			{
				// The first read builds the collection, from mDataSet when one was stored,
				// otherwise empty.
				if(!mLoaded)
				{
					Load();
				}
				return mAnswers;
			}
		}

		protected void Load()
		{
			Load(false);
		}
		protected void Load(bool inFullLoad)
		{
			// A fresh collection replaces the one LoadNestedCollections created; without a DataSet
			// it stays empty.
			mAnswers = new Answers(this);

			// A failed load throws before mLoaded is set, so the next read of Answers tries again.
			if(mDataSet != null && !mAnswers.LoadFromDataSet(mDataSet, inFullLoad))
				throw new Exception("Delay Load failed on Answers");

			mLoaded = true;
			mDataSet = null; // data set don't hold the data anymore, don't waste mem.
		}

		#endregion Methods

		#region Override

		public override bool LoadNestedCollections(DataSet inSet, bool inFullLoad, bool inIgnoreInactives)
		{
			// Only the DataSet reference is kept; answers are read from it on the first read of
			// Answers unless inFullLoad loads them now.
			mAnswers = new Answers(this);
			mDataSet = inSet;
			if(inFullLoad)
			{
				Load(true);
			}
			return true;
		}

		#region Flags

		/// <summary>
		/// 
		/// </summary>
		[CodeGen]
		public bool DesignerLocked
		{
			// Bit 1 of mFlags; LockAnswerAutomaticCoding and
			// OverrideSurveyLockAnswerAutomaticCoding use bits 2 and 4.
			get {return Utils.IsFlagSet(mFlags, 1); }
			set {Utils.UpdateFlags(ref mFlags, 1, value); }
		}

		[CodeGen]
		public bool EffectiveLockAnswerAutomaticCoding
		{
			// The scale's own lock applies only when its override bit is set; otherwise the
			// survey's setting is read, which needs mSurvey to be set.
			get { return OverrideSurveyLockAnswerAutomaticCoding?
				LockAnswerAutomaticCoding : mSurvey.LockAnswerAutomaticCoding; }
		}

		[CodeGen]
		public bool EffectiveAllowCodingToBeSetAsMinusOne
		{
			// Taken from the survey alone, so mSurvey must be set.
			get { return mSurvey.AllowCodingToBeSetAsMinusOne; }
		}

		[CodeGen]
		public bool LockAnswerAutomaticCoding
		{
			get {return Utils.IsFlagSet(mFlags, 2); }
			set {Utils.UpdateFlags(ref mFlags, 2, value); }
		}

		[CodeGen]
		public bool OverrideSurveyLockAnswerAutomaticCoding
		{
			get {return Utils.IsFlagSet(mFlags, 4); }
			set {Utils.UpdateFlags(ref mFlags, 4, value); }
		}
		#endregion

		public override bool SaveNestedCollections(ref DataSet ioSet)
		{
			bool bRC = false;

			if(Answers.SaveToDataSet(ref ioSet))
			{
				bRC = true;
			}

			return bRC;
		}

		internal override object GetColumnData(int inIdx)
		{
			object rcData = null;

			// Indexes follow the order of sNames and sTypes; an unknown index yields null.
			switch(inIdx)
			{
				case 0:
					rcData = mSurveyID;
					break;
				case 1:
					rcData = mScaleID;
					break;
				case 2:
					rcData = mName;
					break;
				case 3:
					rcData = mDescription;
					break;
				case 4:
					rcData = mFlags;
					break;
				case 5:
					rcData = mDeleted;
					break;
				case 6:
					rcData = this.IsActive;
					break;
				case 7:
					rcData = this.NextAnswerID;
					break;
				case 8:
					rcData = this.DimensionsUUID;
					break;
			}

			return rcData;
		}

		internal override bool SetColumnData(int inIdx, object inData)
		{
			bool bRC = true;

			// Writes fields directly, so unlike the SurveyID and ScaleID setters nothing is pushed
			// into answers. A value of the wrong type is ignored yet still returns true; only an
			// index outside 0 to 8 returns false.
			switch(inIdx)
			{
				case 0:
					if(inData is Guid)
						mSurveyID = (Guid)inData;
					break;
				case 1:
					if(inData is int)
						mScaleID = (int)inData;
					break;
				case 2:
					if(inData is string)
						mName = (string)inData;
					break;
				case 3:
					if(inData is string)
						mDescription = (string)inData;
					break;
				case 4:
					if(inData is int)
						mFlags = (int)inData;
					break;
				case 5:
					if(inData is int)
						mDeleted = (int)inData;
					break;
				case 6:
					if(inData is bool)
						this.IsActive = (bool)inData;
					break;
				case 7:
					if(inData is int)
						this.mNextAnswerID = (int)inData;
					break;
				case 8:
					if(inData is string)
						this.mDimensionsUUID = (string)inData;
					break;
				default:
					bRC = false;
					break;
			}

			return bRC;
		}

		internal override int GetNumOfCols()
		{
			return sTypes.Length;
		}
		internal override string GetColumnName(int inIdx)
		{
			// An index past the end of the arrays throws IndexOutOfRangeException.
			return sNames[inIdx];
		}
		internal override Type GetColumnType(int inIdx)
		{
			return sTypes[inIdx];
		}

		/// <summary>
		/// Column types in persisted order; each entry must line up with sNames and the cases of
		/// GetColumnData and SetColumnData, and the array length sets the column count.
		/// </summary>
		private static Type[] sTypes = new Type[]{
			typeof(Guid),
			typeof(int),
			typeof(string),
			typeof(string),
			typeof(int),
			typeof(int),
			typeof(bool),
			typeof(int),
			typeof(string),
			};
		private static string[] sNames = new string[]{
			"SurveyID",
			"ScaleID",
			"Name",
			"Description",
			"Flags",
			"Deleted",
			"IsActive",
			"NextAnswerID",
			"DimensionsUUID"
		};
		#endregion

		internal void SetNonDefaultAll()
		{
			foreach(Answer answer in Answers)
			{
				answer.SetNonDefaultAll();
			}
		}

		public bool IsUniqueCoding(IAnswer inOwner, decimal inCoding)
		{
			bool bRC = true;

			// With a null survey the check still runs; a survey running as dimensions skips it and
			// accepts any coding. The answer passed as inOwner is excluded so it is not compared
			// with itself.
			if (mSurvey == null || !mSurvey.RunAsDimensions)
			{
				foreach (Answer answer in Answers) //No duplication of codings within a specific scale.
				{
					if (answer != inOwner && answer.Coding == inCoding)
					{
						bRC = false;
						break;
					}
				}
			}
			return bRC;
		}
	}

	/// <summary>
	/// Summary description for SurveyScales.
	/// </summary>
	public class SurveyScales : SurveyObjectCollection, ISurveyScalesRO
	{
		#region consts

		public static string sTableName = "SurveyScales";

		#endregion consts

		#region Members

		private Survey mSurvey = null;

		#endregion Members

		public SurveyScales(Survey inSurvey)
		{
			mSurvey = inSurvey;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="inScale"></param>
		public void Add(SurveyScale inScale)
		{
			// Setting Survey after adding also copies the survey's ID into the scale and its
			// answers.
			this.List.Add(inScale);
			inScale.Survey = mSurvey;
		}
		
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public SurveyScale AddNew()
		{
			// The constructor already takes the survey and its ID, so nothing more is needed to
			// attach the scale.
			SurveyScale newScale = new SurveyScale(mSurvey);
			this.List.Add(newScale);
			return newScale;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected override string GetTableName()
		{
			return sTableName;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected override SurveyObject CreateNewObject()
		{
			return new SurveyScale(mSurvey);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected override string GetSelectStatment()
		{
			// Filter on this survey's ID, quoted as a string.
			return String.Format("SurveyID = '{0}'", mSurvey.ID);
		}

		/// <summary>
		/// 
		/// </summary>
		public SurveyScale this[int index]
		{
			get
			{
				return (SurveyScale)this.List[index];
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="inScaleID"></param>
		/// <returns></returns>
		public SurveyScale GetScaleByID(int inScaleID)
		{
			SurveyScale scale = null;
			// Returns the first scale with the ID, or null when none has it.
			foreach (SurveyScale item in List)
			{
				if (item.ScaleID == inScaleID)
				{
					scale = item;
					break;
				}
			}
			return scale;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="inScaleName"></param>
		/// <returns></returns>
		public SurveyScale GetScaleByName(string inScaleName)
		{
			SurveyScale scale = null;
			foreach (SurveyScale item in List)
			{
				// Case-insensitive match; the first match is returned, or null.
				if (String.Compare(item.Name, inScaleName,true) == 0)
				{
					scale = item;
					break;
				}
			}
			return scale;
		}

		public ISurveyScaleRO GetScale(int index)
		{
			return this[index];
		}

		public ISurveyScaleRO GetScaleROByID(int inScaleID)
		{
			return GetScaleByID(inScaleID);
		}

		public ISurveyScaleRO GetScaleROByName(string inScaleName)
		{
			return GetScaleByName(inScaleName);
		}
	}
}
