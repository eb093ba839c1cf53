/*
 * Holds the locations of one subject. It supplies the table name, creates empty SubjectLocation
 * objects and builds a filter on the subject ID, and it adds typed Add, Remove and indexer members
 * over the base List.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// A collection of subject locations
    /// </summary> 
    public class SubjectLocations:SurveyObjectCollection
    {
        /**TableName **/
        static public string sTableName = "SubjectLocations";
        /**SubjectID with possible locations**/
        private int mSubjectID= -1;

        public SubjectLocations(int inSubjectID)
        {
            mSubjectID = inSubjectID;
        }

        /* Required overrides from SurveyObjectCollection */
        protected override string GetTableName()
        {
            return sTableName;
        }
        protected override SurveyObject CreateNewObject()
        {
            return new SubjectLocation();
        }
        protected override string GetSelectStatment()
        {
            string ret = null;
            // The filter quotes the ID, for example SubjectID = '12'; with the default -1 no
            // filter string is returned.
            if (mSubjectID != -1)
                ret = "SubjectID = '" + mSubjectID.ToString() + "'";

            return ret;

        }

        public void Add(SubjectLocation inSubjectLocation)
        {
            List.Add(inSubjectLocation); 
        }

        public void Remove(int inIndex)
        {
            // Checks the range itself, so an index outside 0 to Count - 1 gets an
            // IndexOutOfRangeException that names SubjectLocation.
            if (inIndex > Count - 1 || inIndex < 0)
                throw (new IndexOutOfRangeException("SubjectLocation does not exist"));
            List.RemoveAt(inIndex);
        }

        public SubjectLocation this[int index]
        {
            get { return (SubjectLocation)List[index]; }
        }
    }
}
