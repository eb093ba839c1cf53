/*
 * Typed collection of Assigning records: the table name selects the source table, and
 * CreateNewObject supplies the empty Assigning each row is loaded into.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    public class Assignings : SurveyObjectCollection
    {
        public static string sTableName = "SurveyorsInstancesSubjects";

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new Assigning();
        }

        public void Add(
            Assigning inAssigning
            )
        {
            this.List.Add(inAssigning);
        }

        /// <summary>
        /// Rejects any index outside 0 to Count-1 with IndexOutOfRangeException before the list is
        /// touched.
        /// </summary>
        public void Remove(int index)
        {
            if (index > Count - 1 || index < 0)
                throw new IndexOutOfRangeException("Assigning does not exist");
            else
                List.RemoveAt(index);
        }

        public Assigning this[int index]
        {
            get
            {
                return (Assigning)List[index];
            }
        }
    }
}
