/*
 * Holds Brand records for the Brands table without any survey scoping: GetSelectStatment returns
 * an empty string instead of a filter, and the sort expression asks for ordering by OrgID. Remove
 * checks bounds before deleting, just as the other collections do.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    public class Brands : SurveyObjectCollection
    {
        private static string sTableName = "Brands";

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new Brand();
        }

        protected override string GetSelectStatment()
        {
            return string.Empty;
        }

        /// <summary>
        /// Always returns "OrgID", whatever table is passed in.
        /// </summary>
        protected override string GetSortStatement(System.Data.DataTable inTable)
        {
            return "OrgID";
        }

        public void Add( Brand inBrand )
        {
            List.Add(inBrand);
        }

        public void Remove(int inIndex)
        {
            if (inIndex > Count - 1 || inIndex < 0)
            {
                throw new System.IndexOutOfRangeException("Brand does not exist");
            }

            List.RemoveAt(inIndex);
        }

        public Brand this[int index]
        {
            get
            {
                return (Brand)List[index];
            }
        }
    }
}
