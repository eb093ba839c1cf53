/*
 * A typed list of Instance objects bound to the "Instances" table. When it is built with a survey
 * ID and a deleted state, GetSelectStatment turns them into a row filter. Without a survey ID the
 * filter is null. NewInstanceHeaders projects every loaded Instance into an InstanceHeader, and
 * GenerateInstanceHeaders combines loading and projecting in one call.
 */
namespace SurveyToGo.Logic
{
	using System;
	using System.Data;
	
	public class Instances : SurveyObjectCollection
	{
		#region member variables
		/// <summary>
		/// Public and static, so every Instances collection reads the same table name and any
		/// change affects them all.
		/// </summary>
		public static string sTableName = "Instances";

		private bool mDeleted;
		private Guid mSurveyID = Guid.Empty;

		#endregion
		#region properties
		#endregion
		#region construction




		public Instances( Guid inSurveyID, bool inDeleted )
		{

			mSurveyID = inSurveyID;
			mDeleted = inDeleted;
		}




		public Instances()
		{
		}




		/// <summary>
		/// Uses an unscoped collection, so SurveyID is empty and no filter string is produced. It
		/// loads with the second argument false, then converts each loaded Instance into a header.
		/// </summary>
		public static InstanceHeaders GenerateInstanceHeaders( DataSet inDataSet )
		{
			Instances instances = new Instances();
			instances.LoadFromDataSet( inDataSet, false );
			return instances.NewInstanceHeaders();
		}

		#endregion
		#region get/set
		#endregion


		#region member functions

		public InstanceHeaders NewInstanceHeaders()
		{
			InstanceHeaders result = new InstanceHeaders();
			// Each element is cast to Instance by the foreach, so any other element type throws
			// InvalidCastException.
			foreach ( Instance instance in this.List )
			{
				result.Add( instance.NewInstanceHeader() );
			}
			return result;
		}




		protected override string GetTableName()
		{
			return sTableName;
		}




		protected override SurveyObject CreateNewObject()
		{
			return new Instance();
		}




		/// <summary>
		/// For example, a set survey ID with inDeleted false gives "SurveyID = '&lt;guid text&gt;'
		/// AND Deleted = 0". Guid.Empty gives null.
		/// </summary>
		protected override string GetSelectStatment()
		{
			string result = null;
			if ( mSurveyID != Guid.Empty )
				result = String.Format( "SurveyID = '{0}' AND Deleted = {1}" , mSurveyID.ToString(), ( mDeleted == true ? 1 : 0 ).ToString() );
			return result;
		}




		public void Add( Instance inInstance )
		{
			this.List.Add( inInstance );
		}




		public Instance AddNew()
		{
			Instance newInstance = new Instance();
			Add( newInstance );
			return newInstance;
		}




		/// <summary>
		/// Valid indexes run from 0 to Count - 1. An index outside that range throws before
		/// anything is removed.
		/// </summary>
		public void Remove( int inIndex )
		{
			if ( inIndex > this.Count - 1 || inIndex < 0 )
				throw new IndexOutOfRangeException( "Instance does not exist" );

			this.List.RemoveAt( inIndex );
		}




		public Instance this[ int index ]
		{
			get
			{
				return ( Instance ) this.List[index];
			}
		}

		#endregion
		#region construction


		#endregion
	}
}
