/*
 * A typed list of InstanceProp objects bound to the "InstanceProps" table name. CreateNewObject
 * supplies blank InstanceProp objects, and the indexer casts each stored element back.
 */
namespace SurveyToGo.Logic
{
	public class InstanceProps : SurveyObjectCollection
	{
		#region construction




		public InstanceProps()
		{
		}




		#endregion
		#region member functions




		protected override SurveyObject CreateNewObject()
		{
			return new InstanceProp();
		}




		public void Add( InstanceProp inInstance )
		{
			this.List.Add( inInstance );
		}




		#region persistance functions

		protected override string GetTableName()
		{
			return sTableName;
		}




		/// <summary>
		/// Returns null instead of a filter string, unlike Instances and NotifyInfos.
		/// </summary>
		protected override string GetSelectStatment()
		{
			return null;
		}

		#endregion


		#region member variables

		private static string sTableName = "InstanceProps";

		#endregion


		#region properties


		/// <summary>
		/// Casts the stored element, so an element that is not an InstanceProp throws
		/// InvalidCastException.
		/// </summary>
		public InstanceProp this[ int index ]
		{
			get
			{
				return ( InstanceProp ) this.List[index];
			}
		}


		#endregion
		#endregion
	}
}
