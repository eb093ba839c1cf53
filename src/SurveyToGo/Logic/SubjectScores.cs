using System;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// A collection of subject scores
    /// </summary> 
    public class SubjectScores:SurveyObjectCollection
    {
        /**TableName **/
        static public string sTableName = "SubjectScores";

        /**SubjectId used for select statement**/
        private int mSubjectID=-1;

        /// <summary>
        /// Creates a new subject score object
        /// </summary>
        /// <param name="inSubjectID">SubjectID for select statment if not -1</param>
        public SubjectScores(int inSubjectID)
        {
            this.mSubjectID = inSubjectID;
        }

        /// <summary>
        /// Gets Table Name
        /// </summary>
        /// <returns></returns>
        protected override string GetTableName()
        {
            return sTableName;
        }
        /// <summary>
        /// Creates a new subject score
        /// </summary>
        /// <returns></returns>
        protected override SurveyObject CreateNewObject()
        {
            return new SubjectScore();
        }

        /// <summary>
        /// Gets select statment for all scores associated with SubjectID
        /// </summary>
        /// <returns></returns>
        protected override string GetSelectStatment()
        {
            string ret =null;
            // A collection built with -1 gets no filter and so covers all subjects.
            if(mSubjectID != -1)
                ret = "SubjectID = '" + mSubjectID.ToString() + "'";
            
            return ret;      
        }

        /// <summary>
        /// Add a subject score to the collection
        /// </summary>
        /// <param name="inScore"></param>
        public void Add(SubjectScore inScore)
        {
            List.Add(inScore);
        }
        /// <summary>
        /// Remove a subject score
        /// </summary>
        /// <param name="inIndex"></param>
        public void Remove(int inIndex)
        {
            // Rejects indexes outside 0..Count-1 before RemoveAt.
            if (inIndex > Count - 1 || inIndex < 0)
                throw (new IndexOutOfRangeException("SubjectScore does not exist"));
            List.RemoveAt(inIndex);
        }
 
        /// <summary>
        /// Indexer, returns requested subject score
        /// </summary>
        public SubjectScore this[int index]
        {
            get { return (SubjectScore)List[index]; }
        }

        /// <summary>
        /// Groups the scores by SubjectID while keeping their order in the collection; an empty
        /// collection gives an empty dictionary.
        /// </summary>
        public Dictionary<int, List<SubjectScore>> GetSubjectScoresBySubjectID()
        {
            Dictionary<int, List<SubjectScore>> scoreDict = new Dictionary<int, List<SubjectScore>>();

            foreach (SubjectScore score in this)
            {
                List<SubjectScore> scores = null;
                // The list is created the first time each subject ID appears, so every key holds
                // at least one score.
                if (!scoreDict.TryGetValue(score.SubjectID, out scores))
                {
                    scores = new List<SubjectScore>();
                    scoreDict[score.SubjectID] = scores;    
                }

                scores.Add(score);                
            }

            return scoreDict;
        }

    }
}
