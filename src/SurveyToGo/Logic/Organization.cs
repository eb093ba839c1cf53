/*
 * Exposes an organization as two indexed columns, 0 the Guid ID and 1 the name, through the column
 * accessors it overrides; sNames and sTypes follow the same index order as the switch cases.
 */
using System;

namespace SurveyToGo.Logic
{
    public class Organization : SurveyObject
    {
        public Guid ID { get { return mID; } set { mID = value; } }
        public string mOrganizationName;

        private const int sNumOfCols = 2;

        /// <summary>
        /// Unknown indexes fall through the switch and return null.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object aReturn = null;

            switch (inIdx)
            {
                case 0: aReturn = ID; break;
                case 1: aReturn = mOrganizationName; break;
            }

            return aReturn;
        }

        /// <summary>
        /// Returns false for indexes other than 0 or 1; a value of the wrong type makes the cast
        /// throw.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool aReturn = true;

            switch (inIdx)
            {
                case 0: ID = (Guid)inData; break;
                case 1: mOrganizationName = (string)inData; break;
                default: aReturn = false; break;
            }

            return aReturn;
        }

        internal override int GetNumOfCols()
        {
            return sNumOfCols;
        }

        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        protected Guid mID = Guid.Empty;

        private static Type[] sTypes = new Type[]{ typeof(Guid),  typeof(String)};
        private static string[] sNames = { "OrgId",  "OrgName"};
    }
}
