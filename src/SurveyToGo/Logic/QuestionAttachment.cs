/*
 * Holds one topic of a question as a SurveyObject row of eight columns. GetColumnData and
 * SetColumnData map column indexes to fields. sNames and sTypes give the name and type for each
 * index and must stay in the same order as those switches. Assigning a question through the
 * constructor or the Question setter also copies its SurveyID and ID. PlaySoundNoUI and
 * PrivateQuestonAttachment are single bits inside mFlags. QuestionAttachmentIdxComparer orders
 * attachments by Idx.
 */
using System;
using Lorbenix.GenericLib;
using System.Collections;
using System.Data;
using System.Security.Cryptography;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// This class represents a single question topi (aka
	///  "attachment" in original data model)
	/// </summary>
	public class QuestionAttachment : SurveyObject, IQuestionAttachmentRO
	{
		protected Question mQuestion;

		private Guid mSurveyID = Guid.Empty;
		private int mQuestionID = -1;
		private Guid mAttachID = Guid.Empty;
		/// <summary>
		/// Internal so code in the same assembly can set it without the property.
		/// </summary>
		internal bool mDeleted = false;
		private int mIdx = -1;
		private string mName = string.Empty;
		private string mDescription = string.Empty;
		/// <summary>
		/// Bit field holding PlaySoundNoUI, PrivateQuestonAttachment and any other flag bits;
		/// persisted raw as column 7.
		/// </summary>
		private int mFlags = 0;

		protected bool mLoaded = false;
		protected DataSet mDataSet = null;
		

		/// <summary>
		/// Returns true if the attachment is deleted else false
		/// </summary>
		[CodeGenDefaultValue(false)]
		public bool Deleted
		{
			set { mDeleted = value; }
			get { return mDeleted; }
		}
		public int Flags
		{
			set { mFlags = value; }
			get { return mFlags; }
		}
		
		public string Description
		{
			set { mDescription = value; }
			get { return mDescription; }
		}

		/// <summary>
		/// The Topic name.
		/// </summary>
		public string Name
		{
			set { mName = value; }
			get { return mName; }
		}

		[CodeGenSurveyID]
		public Guid SurveyID
		{
			set { mSurveyID = value; }
			get { return mSurveyID; }
		}

		public int QuestionID
		{
			set { mQuestionID = value; }
			get { return mQuestionID; }
		}

		public Guid AttachmentID
		{
			set { mAttachID = value; }
			get { return mAttachID; }
		}

		/// <summary>
		/// Topic's sequence
		/// </summary>
		public int Idx
		{
			set { mIdx = value; }
			get { return mIdx; }
		}

		/// <summary>
		/// The Cetain Question this Topic belongs to
		/// </summary>
		public Question Question
		{
			set
			{
				// A null assignment is ignored, so the previous question and its ids are kept.
				if (value != null)
				{
					mQuestion = value;
					mSurveyID = value.SurveyID;
					mQuestionID = value.ID;
				}
			}
			get
			{
				return mQuestion;
			}
		}

		#region IQuestionTopic interface
		public IQuestionRO QuestionRO
		{
			get { return this.Question; }
		}
		#endregion

		public QuestionAttachment()
		{
		}

		public QuestionAttachment(Question inQuestion)
		{
			// inQuestion must not be null, because its SurveyID and ID are read right away.
			mQuestion = inQuestion;
			mSurveyID = inQuestion.SurveyID;
			mQuestionID = inQuestion.ID;
		}

		public QuestionAttachment(Question inQuestion, Attachment inAttachToCopyFrom)
			: this(inQuestion)
		{
			// Only the id, name and description come from the source; Idx, Flags and Deleted keep
			// their defaults.
			mAttachID = inAttachToCopyFrom.AttachID;
			CopyValues(inAttachToCopyFrom);			
		}

		public void CopyValues(Attachment inAttachment)
		{
			mName = inAttachment.Name;
			mDescription = inAttachment.Description;
		}

		public QuestionAttachment Clone()
		{
			// Built through the question constructor so the survey and question ids are set before
			// CopyFields runs on the new object.
			QuestionAttachment new_attachment =
				new QuestionAttachment(mQuestion);

			CopyFields(new_attachment);

			return new_attachment;
		}

		[CodeGen]
		public bool PlaySoundNoUI
		{
			// Sets or clears only this bit in mFlags; the other bits are left as they are.
			set { Utils.UpdateFlags(ref mFlags, (int)eQuestionAttachmentFlags.PlaySoundNoUI, value); }
			get { return Utils.IsFlagSet(mFlags, (int)eQuestionAttachmentFlags.PlaySoundNoUI); }
		}

		[CodeGen]
		public bool PrivateQuestonAttachment
		{
			set { Utils.UpdateFlags(ref mFlags, (int)eQuestionAttachmentFlags.PrivateQuestonAttachment, value); }
			get { return Utils.IsFlagSet(mFlags, (int)eQuestionAttachmentFlags.PrivateQuestonAttachment); }
		}

		/// <summary>
		/// Indexes 0 to 7 line up with sNames; any other index returns null.
		/// </summary>
		internal override object GetColumnData(int inIdx)
		{
			object ret_obj = null;
			switch (inIdx)
			{
				case 0: ret_obj = SurveyID; break;
				case 1: ret_obj = this.QuestionID; break;
				case 2: ret_obj = this.AttachmentID; break;
				// Deleted is stored as an int, 1 for true and 0 for false.
				case 3: ret_obj = this.Deleted ? 1 : 0; break;
				case 4: ret_obj = this.Idx; break;
				case 5: ret_obj = this.Name; break;
				case 6: ret_obj = this.Description; break;
				case 7: ret_obj = this.mFlags; break;
			}
			return ret_obj;
		}

		internal override bool SetColumnData(int inIdx, object inData)
		{
			// Never changes, so the method returns true for every index, including unknown ones.
			bool bool_ret = true;
			try
			{
				switch (inIdx)
				{
					// A value of the wrong type is skipped without error and the field keeps its
					// old value.
					case 0: if (inData is Guid) SurveyID = ((Guid)inData); break;
					case 1: if (inData is int) QuestionID = ((int)inData); break;
					case 2: if (inData is Guid) AttachmentID = ((Guid)inData); break;
					// Only exactly 1 reads as deleted; 0, 2 or -1 all give false.
					case 3: if (inData is int) Deleted = ((int)inData == 1); break;
					case 4: if (inData is int) this.Idx = ((int)inData); break;
					case 5: if (inData is string) this.Name = ((string)inData); break;
					case 6: if (inData is string) this.Description = ((string)inData); break;
					case 7: if (inData is int) mFlags = ((int)inData); break;
					default:
						break;
				}
			}
			catch (System.Exception e)
			{
				e.ToString();
			}
			return bool_ret;
		}

		/// <summary>
		/// Parallel to sNames and to the column switches; index 2 is named "AttachID" while the
		/// property is AttachmentID.
		/// </summary>
		private static Type[] sTypes = new Type[] 
		{ typeof(Guid), typeof(int), typeof(Guid), typeof(int),  typeof(int), typeof(string), typeof(string), typeof(int) };

		private static string[] sNames = new string[] 
		{ "SurveyID", "QuestionID", "AttachID", "Deleted", "Idx", "Name", "Description", "Flags" };


		internal override int GetNumOfCols()
		{
			return sNames.Length;
		}

		/// <summary>
		/// An index outside 0 to 7 throws IndexOutOfRangeException here, whereas GetColumnData
		/// returns null.
		/// </summary>
		internal override string GetColumnName(int inIdx)
		{
			return sNames[inIdx];
		}

		internal override Type GetColumnType(int inIdx)
		{
			return sTypes[inIdx];
		}

	}

	/// <summary>
	/// Sorts by Topic sequence
	/// </summary>
	public class QuestionAttachmentIdxComparer : IComparer
	{
		private static QuestionAttachmentIdxComparer sThis;

		/// <summary>
		/// Created on first use and then reused; the comparer has no state, so one instance serves
		/// every caller.
		/// </summary>
		public static QuestionAttachmentIdxComparer Instance
		{
			get
			{
				if (sThis == null)
				{
					sThis = new QuestionAttachmentIdxComparer();
				}
				return sThis;
			}
		}
		private QuestionAttachmentIdxComparer() { }

		public int Compare(Object x, Object y)
		{
			// A negative result puts x first, e.g. Idx 3 against 5 gives -2; an argument that is
			// not a QuestionAttachment throws InvalidCastException.
			return ((QuestionAttachment)x).Idx - ((QuestionAttachment)y).Idx;
		}

	}
}
