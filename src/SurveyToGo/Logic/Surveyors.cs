/*
 * Defines a surveyor record with four columns (ID, organization id, name and user id) and a
 * collection of these records stored in the Surveyors table. The column index links the sTypes and
 * sNames arrays with the GetColumnData and SetColumnData switches, so the base collection's
 * DataSet and XML paths map each field by position. The collection adds a typed add, removal by
 * index, a typed indexer, and lookups by ID or by user id ignoring case.
 */
using System;

namespace SurveyToGo.Logic
{
    #region Surveyor

    /// <summary>
    /// Summary description for Surveyor.
    /// </summary>
    public class Surveyor : SurveyObject
    {
        /// <summary>
        /// sTypes and sNames are parallel arrays indexed by column, and must stay in the same order
        /// as the switch cases and sNumOfCols.
        /// </summary>
        private static System.Type[] sTypes = new System.Type[]
        {
            typeof(Guid),
            typeof(string),
            typeof(string),
            typeof(string),
        };
        private static string[]      sNames =  new string[]
        {
            "SurveyorID",
            "OrgId",
            "SurveyorName",
            "UserID"
        };
        protected Guid mID;
        public	string	mOrganizationID;
        public	string	mName;
        public	string	mUserID;

        /// <summary>
        /// Must equal the lengths of both arrays; an index of 4 or more makes GetColumnName and
        /// GetColumnType throw.
        /// </summary>
        private const int sNumOfCols = 4;

        /// <summary>
        /// Appends the user id to the base name, for example "... UserID[u1]".
        /// </summary>
        protected override string DisplayName
        {
            get
            {
                return base.DisplayName
                       + " UserID[" + this.mUserID + "]";
            }
        }


        public Guid ID
        {
            get { return mID; }
            set { this.mID = value; }
        }
        public string UserID
        {
            get { return mUserID; }
        }
        /// <summary>
        /// The default organization id is the string form of the empty Guid, not an empty string.
        /// </summary>
        public Surveyor()
        {
            mID				= Guid.Empty;
            Guid emptyG     = Guid.Empty;
            mOrganizationID = emptyG.ToString();
            mName			= string.Empty;
            mUserID			= string.Empty;
        }
        /// <summary>
        /// The defaults are set first and then overwritten, so null arguments end up stored as
        /// null.
        /// </summary>
        public Surveyor(string inName, string inOrgID, string inUserID)
        {
            mID				= Guid.Empty;
            Guid emptyG     = Guid.Empty;
            mOrganizationID = emptyG.ToString();
            mName			= string.Empty;
            mUserID			= string.Empty;

            mName				= inName;
            mOrganizationID		= inOrgID;
            mUserID				= inUserID;
        }

        internal override string GetXMLObjectName()
        {
            return "Surveyor";
        }

        internal override string GetXMLObjectCollectionName()
        {
            return "Surveyors";
        }

        /// <summary>
        /// An unknown index gives null.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            Object retVal = null;
            switch (inIdx)
            {
                case 0:
                    retVal = this.ID;
                    break;
                case 1:
                    retVal = this.mOrganizationID;
                    break;
                case 2:
                    retVal = this.mName;
                    break;
                case 3:
                    retVal = this.mUserID;
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// The values are cast directly, so a DBNull value, as a DataRow gives for an empty cell,
        /// throws instead of returning false. Only an unknown index returns false.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool retVal = true;

            switch (inIdx)
            {
                case 0:
                    this.ID = (Guid)inData;
                    break;
                case 1:
                    this.mOrganizationID = (string)inData;
                    break;
                case 2:
                    this.mName = (string)inData;
                    break;
                case 3:
                    this.mUserID = (string)inData;
                    break;
                default:
                    retVal = false;
                    break;
            }
            return retVal;
        }
        internal override int GetNumOfCols()
        {
            return Surveyor.sNumOfCols;
        }
        internal override string GetColumnName(int inIdx)
        {
            return Surveyor.sNames[inIdx];
        }
        internal override System.Type GetColumnType(int inIdx)
        {
            return Surveyor.sTypes[inIdx];
        }
    }

    #endregion

    #region Surveyors object

    /// <summary>
    /// Summary description for Surveyors.
    /// </summary>
    public class Surveyors : SurveyObjectCollection
    {
        /// <summary>
        /// The name is public and not read-only, and every table lookup uses its current value.
        /// </summary>
        public static string sTableName = "Surveyors";

        protected override string GetTableName()
        {
            return Surveyors.sTableName;
        }
        protected override SurveyObject CreateNewObject()
        {
            return new Surveyor();
        }

        public void Add(Surveyor inSurveyor)
        {
            List.Add(inSurveyor);
        }

        /// <summary>
        /// Indexes outside 0 to Count-1 throw IndexOutOfRangeException. This overload takes an
        /// index, unlike the base Remove, which takes an item.
        /// </summary>
        public void Remove(int index)
        {
            // Check to see if there is a surveyor at the supplied index.
            if (index > Count - 1 || index < 0)
            {
                throw new IndexOutOfRangeException("Surveyor does not exist");
            }
            else
            {
                List.RemoveAt(index);
            }
        }

        /// <summary>
        /// Hides the base indexer and returns the item cast to Surveyor.
        /// </summary>
        public Surveyor this[ int index ]  
        {
            get 
            {
                return (Surveyor)List[index];
            }
        }

        /// <summary>
        /// Linear search that returns the first surveyor with that ID, or null if none matches.
        /// </summary>
        public Surveyor GetSurveyorByID(Guid inSurveyorID)
        {
            Surveyor retVal = null;

            foreach (Surveyor surveyor in this.List)
            {
                if (surveyor.ID == inSurveyorID)
                {
                    retVal = surveyor;
                    break;
                }
            }
            return retVal;
        }

		/// <summary>
		/// Compares with case ignored under the current culture, and returns the first match or
		/// null.
		/// </summary>
		public Surveyor GetSurveyorByUserID(string inUserID)
		{
			Surveyor retVal = null;

			foreach (Surveyor surveyor in this.List)
			{
				if (String.Compare(surveyor.mUserID, inUserID, true) == 0)
				{
					retVal = surveyor;
					break;
				}
			}
			return retVal;
		}

    }
    #endregion
}
