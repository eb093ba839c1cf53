/*
 * A typed list of InstanceHeader objects bound to the "Instances" table name. CreateNewObject
 * supplies empty headers to the base collection, and Remove checks the index before removing.
 */
namespace SurveyToGo.Logic
{
	using System;
	
	public class InstanceHeaders : SurveyObjectCollection
	{
		private string          sTableName = "Instances";

		public InstanceHeaders()
		{
		}




		protected override string GetTableName()
		{
			return sTableName;
		}




		#region CreateNewObject



		protected override SurveyObject CreateNewObject()
		{
			return new InstanceHeader();
		}


		#endregion

		public void Add( InstanceHeader inHeader )
		{
			this.List.Add( inHeader );
		}




		public InstanceHeader AddNew()
		{
			InstanceHeader newHeader = new InstanceHeader();
			Add( newHeader );
			return newHeader;
		}




		/// <summary>
		/// Valid indexes run from 0 to Count - 1. For example, with Count 3, index 3 throws with
		/// the message below and nothing is removed.
		/// </summary>
		public void Remove( int inIndex )
		{
			if ( inIndex > this.Count - 1 || inIndex < 0 )
				throw new IndexOutOfRangeException( "Header does not exist" );

			this.List.RemoveAt( inIndex );
		}




		/// <summary>
		/// Casts the stored element, so an element that is not an InstanceHeader throws
		/// InvalidCastException.
		/// </summary>
		public InstanceHeader Item( int inIndex )
		{
			return ( InstanceHeader ) this.List[inIndex];
		}
	}
}
