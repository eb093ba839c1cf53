/*
 * Defines a lightweight web-instance property record with two columns, an instance ID and a full
 * URL, and a collection of such records for one instance. The record exposes its fields to the
 * base SurveyObject machinery by column index, and the parallel name and type arrays give each
 * column's metadata. The collection builds records through CreateNewObject and AddNew, and AddNew
 * stamps each new record with the instance ID passed to the collection's constructor.
 */
namespace SurveyToGo.Logic
{
    using System;

	public class WebInstancePropLight : SurveyObject
	{
		/// <summary>
		/// Parallel to sNames: index 0 is decimal for InstanceID and index 1 is string for FullUrl,
		/// so both arrays must keep the same order as the switch cases below.
		/// </summary>
		protected static Type[] sTypes = { Type.GetType("System.Decimal"), Type.GetType("System.String"), };

		protected static string[] sNames = { "InstanceID", "FullUrl" };

		/// <summary>
		/// -1 marks an instance ID that has not been set.
		/// </summary>
		protected decimal mInstanceID = -1;
		protected string mFullUrl = string.Empty;

		public WebInstancePropLight() : base() {}

		public decimal InstanceID
		{
			get	{ return mInstanceID; }
			set	{ mInstanceID = value; }
        }
        public string FullUrl
		{
			get	{ return mFullUrl; }
			set { mFullUrl = value; }
		}

		internal override object GetColumnData(int inIdx) 
		{
			object value = null;
				
			// Any index other than 0 or 1 matches no case, so null is returned.
			switch(inIdx) 
			{
				case 0:  value = this.InstanceID;     break;
				case 1:  value = this.FullUrl;        break;
			}	
			return value;
		}

		/// <summary>
		/// Returns true for every index, including ones it ignores. If inData's runtime type is not
		/// exactly decimal or string, the cast throws InvalidCastException; for example, a boxed
		/// int at index 0 fails.
		/// </summary>
		internal override bool SetColumnData(int inIdx, object inData) 
		{
			bool rc = true;
			switch(inIdx) 
			{
				case 0:  this.InstanceID = (decimal)inData;  break;
				case 1:  this.FullUrl = (string)inData;      break;
			}				
			return rc;
		}

		/// <summary>
		/// The column count comes from sNames, so it is 2 here, and an index outside 0 or 1 makes
		/// the getters below throw IndexOutOfRangeException.
		/// </summary>
		internal override int	GetNumOfCols()					{ return sNames.Length; }
		internal override string GetColumnName(int inIdx)		{ return sNames[inIdx]; }
		internal override Type	GetColumnType(int inIdx)		{ return sTypes[inIdx]; }
		internal override string GetXMLObjectName()				{ return "WebInstanceProp"; }
		internal override string GetXMLObjectCollectionName()	{ return "WebInstanceProps"; }
	}

	public class WebInstancePropsLight : SurveyObjectCollection
	{
        public static string sTableName = "WebInstanceProps";

		/// <summary>
		/// Copied into each record made by AddNew; it stays -1 when the parameterless constructor
		/// is used.
		/// </summary>
		private decimal mInstanceID = -1;

		public WebInstancePropsLight(decimal inInstanceID) : base()
		{
			mInstanceID = inInstanceID;
		}

		public WebInstancePropsLight() : base() { }


		//***********************************************************
		//* connectivity routines for SurveyObjectCollection
		protected override string	GetTableName()				    { return sTableName; }
		protected override SurveyObject CreateNewObject()			{ return new WebInstancePropLight(); }
		protected override string GetSelectStatment()				{ return null;}
        //***********************************************************

        public void	Add(WebInstancePropLight inWebProp)
        {
            this.List.Add(inWebProp);
        }

        public WebInstancePropLight AddNew()
        {
            WebInstancePropLight webProp = new WebInstancePropLight();

            webProp.InstanceID = mInstanceID;

            Add(webProp);

            return webProp;
        }

		public void	Remove(int inIndex)
		{
			// The valid range is 0 to Count-1, so on an empty collection every index fails this
			// check.
			if(inIndex > (this.Count - 1) || inIndex < 0)
				throw new IndexOutOfRangeException("WebInstanceProp does not exist");

			this.List.RemoveAt(inIndex);
		}

		public WebInstancePropLight this [int index]
		{
			get { return (WebInstancePropLight) (this.List[index]); }
		}
	}
}
