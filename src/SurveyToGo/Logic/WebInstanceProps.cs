/*
 * Keeps an in-memory list of WebInstanceProp items that belong to one instance ID, on top of
 * SurveyObjectCollection, which it supplies with a table name, an item factory and a null select
 * statement. AddNew stamps each new item with the collection's instance ID, while Add takes items
 * as given. Sort orders the items in place by WebInstanceID.
 */
using System;
using System.Collections;

using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
	public class WebInstanceProps : SurveyObjectCollection
	{
		//============================================================================================================
		private static string sTableName = "WebInstanceProps";

		//============================================================================================================
		private decimal mInstanceID = decimal.MinusOne;

		//============================================================================================================
		public WebInstanceProps(decimal inInstanceID )
		{
			// AddNew copies this ID into each new item; the parameterless constructor leaves it at
			// minus one, so items it creates get minus one.
			mInstanceID = inInstanceID;
		}
		//------------------------------------------------------------------------------------------------------------
		public WebInstanceProps()
		{
		}
		//------------------------------------------------------------------------------------------------------------
		protected override string GetTableName()
		{
			return sTableName;
		}
		//------------------------------------------------------------------------------------------------------------
		protected override SurveyObject CreateNewObject()
		{
			// Unlike AddNew, this factory does not set the item's InstanceID.
			return new WebInstanceProp();
		}
		//------------------------------------------------------------------------------------------------------------
		protected override string GetSelectStatment()
		{
			return null; // we probably don't need a select statement since we're only doing in memory objects
		}
		//------------------------------------------------------------------------------------------------------------
		public void Add( WebInstanceProp inWebProp )
		{
			// Nothing is checked here, so the same item can be added twice and keeps its own
			// InstanceID.
			List.Add(inWebProp);
		}
		//------------------------------------------------------------------------------------------------------------
		public WebInstanceProp AddNew()
		{
			WebInstanceProp lProp = new WebInstanceProp();
			// For a collection built with 42, every item from AddNew has InstanceID 42.
			lProp.InstanceID = mInstanceID;
			Add(lProp);
			return lProp;
		}
		//------------------------------------------------------------------------------------------------------------
		public void Remove( int inIndex )
		{
			// With Count 3, indexes 0 to 2 pass; 3 or -1 throws IndexOutOfRangeException with this
			// message.
			if ( inIndex > (Count -1) || inIndex < 0 )
				throw new IndexOutOfRangeException( "WebInstanceProp does not exist" );
			List.RemoveAt( inIndex );
		}
		//------------------------------------------------------------------------------------------------------------
		public WebInstanceProp this[int index]
		{
			get
			{
				// No own bounds check, so a bad index fails inside List.
				return (WebInstanceProp)List[index];
			}
		}
		//------------------------------------------------------------------------------------------------------------
		public void Sort()
		{
			// Sorts InnerList directly, ascending by WebInstanceID.
			InnerList.Sort( new CompareByID() );
		}
		//------------------------------------------------------------------------------------------------------------
		private class CompareByID : System.Collections.IComparer
		{
			public int Compare( object x, object y )
			{
				// Both arguments are cast, so a non-WebInstanceProp item makes the sort throw.
				return ((WebInstanceProp)x).WebInstanceID.CompareTo( ((WebInstanceProp)y).WebInstanceID );
			}
		}
	}
}
