/*
 * A persistable row naming a group of answer IDs inside a meta bucket, with flag bits for main,
 * active and multi-choice. The IDs are stored as a string column and parsed into an int array on
 * first read. That array stays cached until the AnswerIDs setter replaces it, and the setter also
 * clears the cached user index string. The column handlers map five indices to the fields in
 * sNames order, and Clone copies the properties.
 */
using System;
using System.Text;

namespace SurveyToGo.Logic
{
	public class MetaBucketGroup : SurveyObject
	{
		/// <summary>
		/// The values are bits combined in mFlags; IsActive, IsMultiChoice and IsMain each read or
		/// write one bit through Utils.
		/// </summary>
		[Flags]
		public enum eMetaBucketGroupFlags
		{
			None = 0,
			Main = 1,
			Active = 2,
			MultiChoice = 4
		};

		protected int mMetaBucketID = -1;
		protected int mID = -1;
		protected string mName = string.Empty;
		protected int mFlags;
		protected string mAnswerIDsString = string.Empty;
		private int[] mAnswerIDs = null;
		/// <summary>
		/// sTypes and sNames are parallel: index i names and types column i, matching the cases in
		/// GetColumnData and SetColumnData.
		/// </summary>
		private static Type[] sTypes = {typeof(int), typeof(int), typeof(string), typeof(int), typeof(string) };
		private static string[] sNames = {"MetaBucketID","ID", "Name", "Flags", "AnswerIDs" };

		/// <summary>
		/// Caches the result of GetAnswersAsUserIndexString; null means it has not been built yet.
		/// </summary>
		private string mAnswersAsUserIndexString = null;

		public MetaBucketGroup()
			: base()
		{
		}

		[CodeGenDefaultValueAttribute(-1)]
		public int MetaBucketID
		{
			get { return mMetaBucketID; }
			set { mMetaBucketID = value; }
		}
		[CodeGenDefaultValueAttribute(-1)]
		public int ID
		{
			get { return mID; }
			set { mID = value; }
		}
		[CodeGenDefaultValueAttribute("")]
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}
		[CodeGenDefaultValueAttribute(0)]
		public int Flags
		{
			get { return mFlags; }
			set { mFlags = value; }
		}
		[CodeGenAttribute()]
		public bool IsActive
		{
			get { return Utils.IsFlagSet(mFlags, (int)eMetaBucketGroupFlags.Active); }
			set { Utils.UpdateFlags(ref mFlags, (int)eMetaBucketGroupFlags.Active, value); }
		}
		[CodeGenAttribute()]
		public bool IsMultiChoice
		{
			get { return Utils.IsFlagSet(mFlags, (int)eMetaBucketGroupFlags.MultiChoice); }
			set { Utils.UpdateFlags(ref mFlags, (int)eMetaBucketGroupFlags.MultiChoice, value); }
		}
		[CodeGenAttribute()]
		public bool IsMain
		{
			get { return Utils.IsFlagSet(mFlags, (int)eMetaBucketGroupFlags.Main); }
			set { Utils.UpdateFlags(ref mFlags, (int)eMetaBucketGroupFlags.Main, value); }
		}
		
		[CodeGenDefaultValueAttribute("")]
		public string AnswerIDsString
		{
			get { return mAnswerIDsString; }
			set { mAnswerIDsString = value; }
		}
		
		[CodeGenAttribute()]
		public int[] AnswerIDs
		{
			get 
			{
				// The string is parsed on first read only; later reads return the same array.
				if (mAnswerIDs == null)
				{
					mAnswerIDs = Utils.StringToIntArray(mAnswerIDsString);
				}
				return mAnswerIDs; 
			}
			set { mAnswerIDsString = Utils.IntArrayToString(value);
				  mAnswerIDs = value;
				  mAnswersAsUserIndexString = null;
			}
		}

		/// <summary>
		/// Lists the 1-based positions of this group's answers, comma separated, in the order of
		/// the question's answer list. Example: answers at Index 0, 1 and 2 with IDs 10, 20 and 30,
		/// group IDs [30,10], gives "1,3". The first result is cached, and later calls return it
		/// whatever question is passed, until AnswerIDs is set again.
		/// </summary>
		public string GetAnswersAsUserIndexString(Question inQuestion)
		{
			if (mAnswersAsUserIndexString == null)
			{
				StringBuilder sb = new StringBuilder();
				System.Collections.Generic.Net20.HashSet20<int> srch = new System.Collections.Generic.Net20.HashSet20<int>(AnswerIDs);
				foreach (Answer a in inQuestion.Answers)
				{
					if (srch.Contains(a.ID))
					{
						if (sb.Length > 0)
						{
							sb.Append(",");
						}
						int ix = a.Index + 1;
						sb.Append(ix);
					}
				}
				mAnswersAsUserIndexString = sb.ToString();
			}
			return mAnswersAsUserIndexString;
		}

		#region CodeGen Handlers

		/// <summary>
		/// Indices 0 to 4 follow sNames; any other index returns null.
		/// </summary>
		internal override object GetColumnData(int inIdx)
		{
			object retVal = null;
			switch (inIdx)
			{
				case 0:
					retVal = mMetaBucketID;
					break;
				case 1:
					retVal = mID;
					break;
				case 2:
					retVal = mName;
					break;
				case 3:
					retVal = mFlags;
					break;
				case 4:
					retVal = mAnswerIDsString;
					break;
			}
			return retVal;
		}

		/// <summary>
		/// A value of the wrong type is ignored but still returns true; only an unknown index
		/// returns false.
		/// </summary>
		internal override bool SetColumnData(int inIdx, object inData)
		{
			bool success = true;
			switch (inIdx)
			{
				case 0:
					if (inData is int) { mMetaBucketID = (int)inData; }
					break;
				case 1:
					if (inData is int) { mID = (int)inData; }
					break;
				case 2:
					if (inData is string) { mName = (string)inData; }
					break;
				case 3:
					if (inData is int) { mFlags = (int)inData; }
					break;
				case 4:
					if (inData is string) { mAnswerIDsString = (string)inData; }
					break;
				default: success = false; break;
			}
			return success;
		}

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

		internal MetaBucketGroup Clone()
		{
			MetaBucketGroup mbg = new MetaBucketGroup();
			mbg.MetaBucketID = MetaBucketID;
			mbg.ID = ID;
			mbg.Name = Name;
			// Goes through the setter, so the clone holds the same array object and rebuilds its
			// ID string from it.
			mbg.AnswerIDs = AnswerIDs;
			mbg.Flags = Flags;
			return mbg;
		}
	}
}
