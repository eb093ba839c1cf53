/*
 * Keeps the SubjectAnswer records of one subject or of one question and looks them up by question
 * and iteration. The constructor that is called decides which of two ids is in use, and the other
 * id holds -1. The overrides give the base collection its table name, a filter on the id in use,
 * an AnswerIdx ascending sort string and a factory for empty records. Lookups walk the list in
 * order and stop at the first match, so the positions returned by the index method can be passed
 * to the indexer and to Remove.
 */
using System;
using System.Data;
using System.Collections.Generic;


namespace SurveyToGo.Logic
{
    public class SubjectAnswers : SurveyObjectCollection
    {
        /// <summary>
        /// Only sTableName is read in this class, by GetTableName; sTableNameXML is exposed for
        /// other code.
        /// </summary>
        public static string sTableNameXML = "Answers";
        public static string sTableName = "SubjectAnswers";

        /// <summary>
        /// Each constructor sets one of these ids and puts -1 in the other. GetSelectStatment tests
        /// mSubjectID against -1 to pick the filter, so a subject id of -1 leads to filtering on
        /// QuestionID = '-1' instead.
        /// </summary>
        private int mSubjectID;
        private int mQuestionID;

        /// <summary>
        /// Creating a subject answers object for a subject (project)
        /// </summary>
        /// <param name="inSubjectID">SubjectID (Project ID)</param>
        public SubjectAnswers(int inSubjectID)
        {
            mSubjectID = inSubjectID;
            mQuestionID = -1;
        }

        /// <summary>
        /// Creating a subject answers object for a question
        /// </summary>
        /// <param name="inQuestionID">QuestionID</param>
        /// <param name="sigDif">Dummy significant differ between two constructors</param>
        public SubjectAnswers(int inQuestionID, bool sigDif)
        {
            mSubjectID = -1;
            mQuestionID = inQuestionID;
        }

        #region Overrided Methods

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new SubjectAnswer();
        }

        protected override string GetSelectStatment()
        {
            if (mSubjectID != -1)
            {
                // Builds a filter expression such as SubjectID = '42', with the id written as a
                // quoted string.
                return "SubjectID = '" + mSubjectID.ToString() + "'";
            }
            else
            {
                return "QuestionID = '" + mQuestionID.ToString() + "'";
            }
        }

        protected override string GetSortStatement(DataTable inTable)
        {
            // The sort string ignores inTable and is the same for every load.
            return "AnswerIdx ASC";
        }

        #endregion

        #region Public interface

        public void Add(SubjectAnswer inSubjectAnswer)
        {
            this.List.Add(inSubjectAnswer);
        }

        public SubjectAnswer AddNew()
        {
            SubjectAnswer lAnswer = new SubjectAnswer();
            this.Add(lAnswer);

            return lAnswer;
        }

        public void Remove(int inIndex)
        {
            // Valid indexes run from 0 to Count - 1. Any other index throws before RemoveAt is
            // reached, and on an empty collection every index throws.
            if (inIndex > (this.Count - 1) || inIndex < 0)
            {
                throw new IndexOutOfRangeException("SubjectAnswer does not exist");
            }
            else
            {
                this.List.RemoveAt(inIndex);
            }
        }

        public SubjectAnswer this[int index]
        {
            get
            {
                return (SubjectAnswer)this.List[index];
            }
        }

        public int GetAnswerIdxByQuestionID(int inQuesID)
        {
            return this.GetAnswerIdxByQuestionIDAndIteration(inQuesID, String.Empty);
        }

        /// <summary>
        /// Returns the list position of the first answer for inQuesID that meets one of two rules.
        /// Either its IterationValue equals inIterValue, or its IterationValue is null or empty
        /// while its IterationIdx is not -1 and equals the last iteration id parsed from
        /// inIterValue. If nothing matches, the result is -1. The counter grows for every answer,
        /// not only the matching ones, so the result indexes the whole list.
        /// </summary>
        public int GetAnswerIdxByQuestionIDAndIteration(int inQuesID, string inIterValue)
        {
            int outAnsIdx = -1;
            int lAnsIdx = 0;

            // If GetLastIterationIDFromIterationValue throws, the exception is discarded and
            // IterationIdx is compared against this preset value instead.
            int inIterID = 191919191;
            try
            {
                inIterID = ChapterIterationValueBase.GetLastIterationIDFromIterationValue(inIterValue);
            }
            catch { }

            foreach (SubjectAnswer lAnswer in this.List)
            {
                if (lAnswer.QuestionID == inQuesID)
                {
                    //non-oe.non-loop chapter -> exact match
                    //oe or loop chapter -> either exact match or both empty strings or, the default idx and a match in the last id of iteration value string...
                    if (lAnswer.IterationValue == inIterValue ||
                        (String.IsNullOrEmpty(lAnswer.IterationValue)
                        && lAnswer.IterationIdx != -1
                        && lAnswer.IterationIdx == inIterID))
                    {
                        outAnsIdx = lAnsIdx;
                        break;
                    }
                }
                lAnsIdx++;
            }
            return outAnsIdx;
        }

        public SubjectAnswer[] GetAnswersByQuestionID(int inQuesID, bool inIgnoreDefault)
        {
            List<SubjectAnswer> lAnswers = new List<SubjectAnswer>();
            foreach (SubjectAnswer lAnswer in this.List)
            {
                if (lAnswer.QuestionID == inQuesID)
                {
                    // When inIgnoreDefault is set, answers whose IterationIdx is -1 are left out.
                    // Otherwise every answer for the question is returned in list order, which may
                    // be an empty array.
                    if (!inIgnoreDefault || lAnswer.IterationIdx != -1)
                    {
                        lAnswers.Add(lAnswer);
                    }
                }
            }
            return lAnswers.ToArray();
        }

        public SubjectAnswer GetAnswerByQuestionID(int inQuesID)
        {
            return GetAnswerByQuestionIDAndIteration(inQuesID, String.Empty);
        }

        public SubjectAnswer GetAnswerByQuestionIDAndIteration(int inQuesID, string inIterValue)
        {
            SubjectAnswer lAnswer = null;
            // The result stays null when the index method reports -1.
            int lAnsIdx = this.GetAnswerIdxByQuestionIDAndIteration(inQuesID, inIterValue);
            if (lAnsIdx != -1)
            {
                lAnswer = this[lAnsIdx];
            }
            return lAnswer;
        }

        public int GetAnswered()
        {
            int outAnswered = 0;

            foreach (SubjectAnswer lAnswer in this.List)
            {
                // Counts the answers whose IsNullAnswer is false; an empty collection gives 0.
                if (!lAnswer.IsNullAnswer)
                {
                    outAnswered++;
                }
            }
            return outAnswered;
        }

        /// <summary>
        /// Groups by each SubjectAnswer's own mSubjectID field, not by this collection's. A
        /// question-scoped collection that spans several subjects therefore yields one list per
        /// subject, each kept in collection order.
        /// </summary>
        public Dictionary<int, List<SubjectAnswer>> GetSubjectAnswersBySubjectID()
        {
            Dictionary<int, List<SubjectAnswer>> outAnswers = new Dictionary<int, List<SubjectAnswer>>();
            foreach (SubjectAnswer lAnswer in this)
            {
                List<SubjectAnswer> lSubAnswerInstance = null;
                if (!outAnswers.TryGetValue(lAnswer.mSubjectID, out lSubAnswerInstance))
                {
                    lSubAnswerInstance = new List<SubjectAnswer>();
                    outAnswers[lAnswer.mSubjectID] = lSubAnswerInstance;
                }
                lSubAnswerInstance.Add(lAnswer);
            }

            return outAnswers;
        }
        #endregion
    }
}
