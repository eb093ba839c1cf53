/*
 * Typed collection of GeoRegion objects backed by the "Regions" table. New rows become GeoRegion
 * instances and are sorted by OrgID.
 */
using System;
using System.Data;

namespace SurveyToGo.Logic
{
    public class GeoRegions : SurveyObjectCollection
    {
        public static string sTableName = "Regions";
        public static string sXMLTableName = "Regions";

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new GeoRegion();
        }

        /// <summary>
        /// The sort ignores inTable and always orders by the OrgID column.
        /// </summary>
        protected override string GetSortStatement(DataTable inTable)
        {
            return "OrgID";
        }

        public void Add(GeoRegion inRegion)
        {
            List.Add(inRegion);
        }

        public void Remove(int inIndex)
        {
            // Checked here so a bad index gives a region-specific message before RemoveAt runs.
            if (inIndex > Count - 1 || inIndex < 0)
            {
                throw new IndexOutOfRangeException("Region does not exist");
            }
            List.RemoveAt(inIndex);
        }

        // Access to Object in collection
        public GeoRegion this[int index]
        {
            get
            {
                return (GeoRegion)this.List[index];
            }
        }
    }
}
