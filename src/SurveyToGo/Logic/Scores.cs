using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// scoring IComparer which puts the root first
    /// </summary>
    public class ScoresIdxComparer : IComparer
    {
        private static ScoresIdxComparer sThis = null;
        public static ScoresIdxComparer Instance
        {
            get
            {
                if (sThis == null)
                    sThis = new ScoresIdxComparer();
                return sThis;
            }
        }

        private ScoresIdxComparer()
        {
        }

        #region IComparer Members
        /// <summary>
        /// Root scores sort before all others; the rest sort by ItemOrder ascending.
        /// </summary>
        public int Compare(Object x, Object y)
        {
            Score lhs = (Score)x;
            Score rhs = (Score)y;
            if (lhs.IsRoot ^ rhs.IsRoot)
            {
                return lhs.IsRoot ? -1 : 1;
            }
            else
            {
                // Subtraction can overflow for ItemOrder values far apart in sign.
                return lhs.ItemOrder - rhs.ItemOrder;
            }
        }
        #endregion
    }

    /// <summary>
    /// 
    /// A Class for a collection of scores.
    /// 
    /// </summary>
    public class Scores : SurveyObjectCollection, IScoresRO
    {
        /**TableName **/
        public static string sTableName = "ScoreCatagories";

        private Survey mSurvey;

        //overrides from ICollection
        #region SurveyObjectCollection overrides

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new Score(mSurvey);
        }

        protected override string GetSelectStatment()
        {
            // Filter expression that selects the rows of this survey only.
            return String.Format("SurveyID = '{0}'", mSurvey.ID);
        }

        /// <summary>
        /// sort so that root is first
        /// </summary>
        /// <returns></returns>
        protected internal override IComparer GetComparer()
        {
            return ScoresIdxComparer.Instance;
        }


        protected override string GetSortStatement(DataTable inTable)
        {
            // ItemOrder is added only when the table has that column, so older tables still sort
            // by IsRoot alone.
            string sortstmt = "IsRoot DESC";

            if (inTable != null && inTable.Columns.Contains("ItemOrder"))
                sortstmt += ", ItemOrder asc";

            return sortstmt;
        }
        #endregion
               
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="inSurvey">survey object</param>
        public Scores(Survey inSurvey)
        {
            mSurvey = inSurvey;
        }

        /// <summary>
        /// constructor, takes the scores of the full set which belong to the report group
        /// </summary>
        /// <param name="inFullSet">full set of scores</param>
        /// <param name="inReportGroup">report group</param>
        public Scores(Scores inFullSet, ReportGroup inReportGroup)
        {
            mSurvey = inReportGroup.Survey;
            if (inFullSet != null)
            {
                foreach (Score score in inFullSet)
                {
                    // A negative report order in the group matches no scores, so the result is
                    // empty.
                    if (inReportGroup.ReportOrder >= 0 &&
                        score.ReportOrder == inReportGroup.ReportOrder)
                    {
                        base.List.Add(score);
                    }
                }
            }
        }

        /// <summary>
        /// add a score to the list
        /// </summary>
        /// <param name="inScore">score to add </param>
        public void Add(Score inScore)
        {
            // Add re-stamps the score and its parts with this survey's ID; AddRange does not.
            base.List.Add(inScore);
            inScore.SurveyID = mSurvey.ID;
        }

        /// <summary>
        /// return array of scores which are used for QA subscore
        /// </summary>
        /// <returns></returns>
        public Score[] GetQAScores()
        {
            return GetScores(true);
        }

        /// <summary>
        /// return array of scores which are used for Non QA subscore
        /// </summary>
        /// <returns></returns>
        public Score[] GetNonQAScores()
        {
            return GetScores(false);
        }

        /// <summary>
        /// add a range of scores
        /// </summary>
        /// <param name="inScores"></param>
        public void AddRange(Score[] inScores)
        {
            foreach (Score score in inScores)
            {
                base.List.Add(score);
            }
        }

        /// <summary>
        /// return an array of Scores
        /// </summary>
        /// <param name="inQA">QA_subscores</param>
        /// <returns></returns>
        public Score[] GetScores(bool inQA)
        {
            ArrayList scores = new ArrayList();
            foreach (Score score in List)
            {
                // Selects scores whose IsQA equals inQA: true returns QA scores, false returns
                // non-QA scores.
                if (inQA ^ !score.IsQA)
                    scores.Add(score);
            }
            return (Score[])scores.ToArray(typeof(Score));
        }

        /// <summary>
        /// get a score by index
        /// </summary>
        public Score this[int index]
        {
            get
            {
                return (Score)this.List[index];
            }
        }

        /// <summary>
        /// Typed enumeration, so that foreach over the scores gets Score items.
        /// </summary>
        public new System.Collections.Generic.IEnumerator<Score> GetEnumerator()
        {
            foreach (Score score in List)
            {
                yield return score;
            }
        }

        /// <summary>
        ///  get a root score
        /// </summary>
        /// <returns>root score</returns>
        public Score GetRootScore()
        {
            // Returns the first root found, or null when there is none.
            Score rootscore = null;
            foreach (Score score in List)
            {
                if (score.IsRoot)
                {
                    rootscore = score;
                    break;
                }
            }
            return rootscore;
        }

        /// <summary>
        /// get a score by id
        /// </summary>
        /// <param name="inScoreID">id of the score  to get</param>
        /// <returns></returns>
        public Score GetScoreByID(Int32 inScoreID)
        {
            // Linear search; returns the first match or null.
            Score score = null;
            foreach (Score sc in List)
            {
                if (sc.ScoreID == inScoreID)
                {
                    score = sc;
                    break;
                }
            }
            return score;
        }

        public void ResetReportOrder()
        {
            foreach (Object o in this.List)
            {
                ((Score)o).ReportOrder = -1;
            }
        }

        #region IScoresRO Members

        public IScoreRO[] GetQAScoresRO()
        {
            return GetQAScores();
        }

        public IScoreRO[] GetNonQAScoresRO()
        {
            return GetNonQAScores();
        }

        public IScoreRO[] GetScoresRO(bool inQA)
        {
            return GetScores(inQA);
        }

        public IScoreRO GetScoreRO(int index)
        {
            return this[index];
        }

        public IScoreRO GetRootScoreRO()
        {
            return GetRootScore();
        }

        public IScoreRO GetScoreROByID(int inScoreID)
        {
            return GetScoreByID(inScoreID);
        }

        #endregion
    }
}
