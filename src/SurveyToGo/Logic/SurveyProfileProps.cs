/*
 * ProfileItemValue maps one row of three columns (PropertyGroup, PropertyID and Value) through the
 * SurveyObject column methods. ProfileItemValues is the collection for the "ProfileItemValues"
 * table. It creates a ProfileItemValue for each new item and offers a typed add, remove and
 * indexer.
 */
using System;
using System.Collections.Generic;
using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
	public class ProfileItemValue : SurveyObject
	{
		private int mPropertyGroup = 0;
		private int mPropertyID = 0;
		/// <summary>
		/// Null until set, unlike the int fields, which start at 0.
		/// </summary>
		private string mValue = null;

		public int PropertyGroup
		{
			get { return mPropertyGroup; }
			set { mPropertyGroup = value; }
		}
		public int PropertyID
		{
			get { return mPropertyID; }
			set { mPropertyID = value; }
		}
		public string Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		internal override bool SetColumnData(int inIdx, object inData)
		{
			// Never changes, so the method reports success for every index; values of the wrong
			// type are ignored.
			bool bool_ret = true;
			switch (inIdx)
			{
				case 0:	if(inData is int) mPropertyGroup = (int)inData; break;
				case 1: if (inData is int) mPropertyID = (int)inData; break;
				case 2: if (inData is string) mValue = (string)inData; break;
			}
			return bool_ret;
		}

		internal override object GetColumnData(int inIdx)
		{
			object ret_obj = null;
			switch (inIdx)
			{
				case 0: ret_obj = mPropertyGroup; break;
				case 1: ret_obj = mPropertyID; break;
				case 2: ret_obj = mValue; break;
			}
			return ret_obj;
		}

		private static Type[] sTypes = new Type[] 
		{ typeof(int), typeof(int), typeof(string) };	

		private static string[] sNames = new string[] 
		{ "PropertyGroup", "PropertyID", "Value" };

		/// <summary>
		/// Counts sTypes, 3 entries, so sNames must keep the same length and order.
		/// </summary>
		internal override int GetNumOfCols() { return sTypes.Length; }
		internal override string GetColumnName(int inIdx) { return sNames[inIdx]; }
		internal override Type GetColumnType(int inIdx) { return sTypes[inIdx]; }
	}

	public class ProfileItemValues : SurveyObjectCollection
	{
		public const string kTableName = "ProfileItemValues";

		protected override string GetTableName()
		{
			return kTableName;
		}

		/// <summary>
		/// Every item this collection creates starts as an empty ProfileItemValue.
		/// </summary>
		protected override SurveyObject CreateNewObject()
		{
			return new ProfileItemValue();
		}
		#region Public Member Methods

		public void Add(ProfileItemValue inAssigning)
		{
			List.Add(inAssigning);
		}

		/// <summary>
		/// Valid indexes are 0 to Count - 1; anything else throws IndexOutOfRangeException before
		/// the list is touched.
		/// </summary>
		public void Remove(int index)
		{
			// Check to see if there is an Assigning at the specified index.
			if (index > Count - 1 || index < 0)
				throw new IndexOutOfRangeException("Assigning does not exist");
			else
				List.RemoveAt(index);
		}

		public ProfileItemValue this[int index]
		{
			get
			{
				// Casts the stored item, so an entry that is not a ProfileItemValue throws
				// InvalidCastException.
				return (ProfileItemValue)List[index];
			}
		}
		#endregion
	}
}
