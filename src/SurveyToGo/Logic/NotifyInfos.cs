/*
 * A typed list of NotifyInfo objects tied to one instance ID through the "NotifyInfos" table. The
 * ID shapes the row filter from GetSelectStatment and is stamped onto every object that AddNew
 * creates, while Add stores objects exactly as given.
 */
namespace SurveyToGo.Logic
{
	using System;
	
	public class NotifyInfos : SurveyObjectCollection
	{
		#region member variables
		private static string sTableName = "NotifyInfos";

		/// <summary>
		/// Stays -1 when the parameterless constructor is used, which makes the filter "InstanceID
		/// = -1".
		/// </summary>
		private decimal mInstanceID = -1;


		#endregion
		#region properties
		#endregion
		#region construction




		public NotifyInfos( decimal inInstanceID )
		{
			mInstanceID = inInstanceID;
		}




		public NotifyInfos()
		{
		}




		#endregion
		#region get/set
		#endregion


		#region member functions

		protected override string GetTableName()
		{
			return sTableName;
		}




		protected override SurveyObject CreateNewObject()
		{
			return new NotifyInfo();
		}




		/// <summary>
		/// Builds the filter from the stored ID. For example, instance 42 gives "InstanceID = 42".
		/// </summary>
		protected override string GetSelectStatment()
		{
			return String.Format( "InstanceID = {0}", mInstanceID );	
		}




		public void Add( NotifyInfo inNotifyInfo )
		{
			this.List.Add( inNotifyInfo );
		}




		/// <summary>
		/// Sets the collection's instance ID on the new object before adding it. Add does not do
		/// this.
		/// </summary>
		public NotifyInfo AddNew()
		{
			NotifyInfo newNotifyInfo = new NotifyInfo();

			// overwrite
			newNotifyInfo.InstanceID = mInstanceID;

			Add( newNotifyInfo );
			
			return newNotifyInfo;
		}




		/// <summary>
		/// Valid indexes run from 0 to Count - 1. An index outside that range throws before
		/// anything is removed.
		/// </summary>
		public void Remove( int inIndex )
		{
			if ( inIndex > this.Count - 1 || inIndex < 0 )
				throw new IndexOutOfRangeException( "NotifyInfo does not exist" );

			this.List.RemoveAt( inIndex );
		}




		public NotifyInfo this[ int index ]
		{
			get
			{
				return ( NotifyInfo ) this.List[index];
			}
		}

		#endregion
		#region construction


		#endregion
	}
}
