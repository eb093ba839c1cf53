/*
 * Collection of Organization objects kept in the base class's List and tied to the "Organizations"
 * table name; CreateNewObject supplies new empty Organization instances.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    public class Organizations : SurveyObjectCollection
    {
        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new Organization();
        }

        public void Add(Organization inOrg)
        {
            List.Add(inOrg);
        }

        /// <summary>
        /// Rejects any index outside 0..Count-1, e.g. 3 when Count is 3, with
        /// IndexOutOfRangeException.
        /// </summary>
        public void Remove(int inIndex)
        {
            if (inIndex > Count - 1 || inIndex < 0)
                throw new IndexOutOfRangeException("Organization does not exist");
            else
                base.List.RemoveAt(inIndex);
        }

        public Organization this[int index]
        {
            get
            {
                return (Organization)List[index];
            }
        }

        private static string sTableName = "Organizations";
    }
}
