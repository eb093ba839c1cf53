/*
 * Keeps a survey's questions in list order and loads them through the base collection, filtered by
 * survey ID and deleted flag and sorted by Idx. Lookups by ID, short ID or variable name return or
 * use each question's mIdx. GetQuestionByID and GetQuestionsByVarName then pass that mIdx to the
 * list indexer, so they only find the right question while mIdx equals its list position. Insert
 * and Remove leave mIdx untouched, so UpdateIndices or UpdateQuestionsIndices has to run before
 * index-based lookups.
 */
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Orders questions by mIdx, ascending, by subtracting one from the other: mIdx 3 against 5
    /// gives -2, so the first sorts earlier. Both arguments are cast to Question, so any other
    /// object throws InvalidCastException.
    /// </summary>
    public class QIdxComparer : IComparer
    {
        private static QIdxComparer sThis;

        public static QIdxComparer Instance
        {
            get
            {
                if (sThis == null)
                {
                    sThis = new QIdxComparer();
                }

                return sThis;
            }
        }

        private QIdxComparer()
        {
        }

        public int Compare(object x, object y)
        {
            return ((Question) x).mIdx - ((Question) y).mIdx;
        }
    }

    public class Questions : SurveyObjectCollection, IQuestionsRO
    {
        /// <summary>
        /// Owning survey, used in the load filter and assigned to questions on Add and after a
        /// load.
        /// </summary>
        private Survey mSurvey;

        public Questions(Survey inSurvey)
        {
            mSurvey = inSurvey;
        }

        /// <summary>
        /// Maps each ID to the mIdx of the question with that ID, keeping input order, and puts -1
        /// where no question matches. For example, IDs {7, 99}, where question 7 has mIdx 2, give
        /// {2, -1}. A null array gives null and an empty array gives an empty one.
        /// </summary>
        public int[] TranslateQuestionIDsToQuestionIndices(int[] inIDs)
        {
            int[] results = null;
            if (inIDs != null)
            {
                results = new int[inIDs.Length];

                int i = 0;
                foreach (int id in inIDs)
                {
                    int qIndex = this.GetQuesIdxByID(id);
                    results[i] = qIndex;
                    i++;
                }
            }

            return results;
        }

        /// <summary>
        /// Fills the set with the same Question objects as the full set whose ChapterID matches,
        /// and points their Chapter at inChapter, which also changes them inside the full set.
        /// Their mIdx values stay full-set positions, not positions within this subset. inChapter
        /// is dereferenced first, so it must not be null.
        /// </summary>
        public Questions(Questions inFullSet, Chapter inChapter)
        {
            mSurvey = inChapter.Survey;

            if (inFullSet != null)
            {
                foreach (Question q in inFullSet)
                {
                    if (q.ChapterID == inChapter.ID)
                    {
                        this.List.Add(q);
                        q.Chapter = inChapter;
                    }
                }
            }
        }

        #region SurveyObjectCollection Implementation

        private static string sTableName = "Questions";

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new Question();
        }

        /// <summary>
        /// Row filter for the load. With the flag converted to an integer, a survey with ID 12 and
        /// a false Deleted flag gives "SurveyID = '12' AND Deleted = 0".
        /// </summary>
        protected override string GetSelectStatment()
        {
            return string.Format("SurveyID = '{0}' AND Deleted = {1}",
                                 mSurvey.ID.ToString(),
                                 Convert.ToInt32(mSurvey.Deleted).ToString());
        }

        /// <summary>
        /// Loaded rows arrive ordered by the Idx column.
        /// </summary>
        protected override string GetSortStatement(DataTable inTable)
        {
            return "Idx ASC";
        }


        #endregion

        /// <summary>
        /// Attaches the question to this survey but does not set mIdx; AddNew does that before
        /// calling here.
        /// </summary>
        public void Add(Question inQue)
        {
            this.List.Add(inQue);
            inQue.Survey = mSurvey;
        }

        protected internal override IComparer GetComparer()
        {
            return QIdxComparer.Instance;
        }

        /// <summary>
        /// Clears every question's index and variable first, then numbers the questions 0 to
        /// Count-1 in list order.
        /// </summary>
        public void UpdateQuestionsIndices()
        {
            foreach (Question q in this.List)
            {
                q.ClearIndexAndVar();
            }

            int qIdx = 0;
            foreach (Question q in this.List)
            {
                q.mIdx = qIdx;
                qIdx++;
            }
        }

        /// <summary>
        /// The new question's mIdx is the current count, which is its position once appended. Its
        /// description gets the 1-based number appended: with 4 questions, mIdx is 4 and the suffix
        /// is "5".
        /// </summary>
        public Question AddNew(eQuestionType inType)
        {
            Question que = new Question(mSurvey, inType);
            que.mIdx = this.List.Count;
            que.mDescription += (que.mIdx + 1).ToString();

            Add(que);

            return que;
        }

        /// <summary>
        /// Neither sets Survey nor renumbers; inIdx may range from 0 to Count, as List.Insert
        /// allows.
        /// </summary>
        public void Insert(Question inQue, int inIdx)
        {
            this.List.Insert(inIdx, inQue);
        }

        public void Remove(int inIndex)
        {
            // Check to see if there is a question at the
            // specified index.
            if (inIndex > (Count - 1) || inIndex < 0)
            {
                throw new IndexOutOfRangeException("Question does not exist");
            }

            // Remove the question from the list.
            this.List.RemoveAt(inIndex);
        }

        /// <summary>
        /// Indexes by list position, not by mIdx or ID.
        /// </summary>
        public Question this[int index]
        {
            get { return (Question) List[index]; }
        }

        #region IQuestionsRO Members

        public IQuestionRO GetQuestion(int index)
        {
            return this[index];
        }

        #endregion

        /// <summary>
        /// Only after a successful base load is every loaded question pointed back at this survey.
        /// </summary>
        public override bool LoadFromDataSet(DataSet inDataSet, bool inFullLoad, bool inIgnoreInactives)
        {
            bool loaded = base.LoadFromDataSet(inDataSet, inFullLoad, inIgnoreInactives);

            if (loaded)
            {
                foreach (Question q in List)
                {
                    q.Survey = mSurvey;
                }
            }

            return loaded;
        }

        /// <summary>
        /// True only when both sets have the same count and each question here has a question with
        /// the same ID in the other set that also passes Question.IsSameStructure. Order does not
        /// matter. Only the first ID match is compared, and a null argument throws.
        /// </summary>
        public bool IsSameStructure(Questions inQuestions)
        {
            bool bSameStructure = true;
            bool bFound = false;

            if (List.Count == inQuestions.List.Count)
            {
                foreach (Question q in List)
                {
                    bFound = false;
                    foreach (Question q2 in inQuestions.List)
                    {
                        if (q.ID == q2.ID)
                        {
                            bFound = true;

                            bSameStructure = q.IsSameStructure(q2);
                            break;
                        }
                    }

                    if (!bFound || !bSameStructure)
                    {
                        bSameStructure = false;
                        break;
                    }
                }
            }
            else
            {
                bSameStructure = false;
            }

            return bSameStructure;
        }

        /// <summary>
        /// Returns the first question whose ShortID matches, ignoring case, through the out
        /// parameter, not an index; the result says whether one was found.
        /// </summary>
        public bool GetQuesIdxByShortID(string inShortID, out Question outQuestion)
        {
            outQuestion = null;

            foreach (Question q in List)
            {
                if (String.Compare(q.ShortID, inShortID, true) == 0)
                {
                    outQuestion = q;
                    break;
                }
            }

            return (outQuestion != null);
        }

        /// <summary>
        /// Linear scan that returns the mIdx of the first question with this ID, or -1 when none
        /// has it.
        /// </summary>
        public int GetQuesIdxByID(int inQuesID)
        {
            int idx = -1;

            foreach (Question q in List)
            {
                if (q.ID == inQuesID)
                {
                    idx = q.mIdx;
                    break;
                }
            }

            return idx;
        }

        /// <summary>
        /// Without '*' it returns at most the first case-insensitive exact match. With '*' it
        /// returns every question whose name equals the input or starts with the input minus its
        /// trailing stars, so "Q1*" matches Q1, Q10 and Q1_a. A '*' in the middle stays in the
        /// prefix: "A*B" matches only names beginning with the literal "A*B".
        /// </summary>
        public List<int> GetQuesIdxByVarName(string inVarName)
        {
            List<int> idxList = new List<int>();

            bool wildcardSearch = inVarName.Contains("*");
            string prefix = inVarName.TrimEnd('*');

            foreach (Question q in List)
            {
                if ( (String.Compare(q.VariableName, inVarName, true) == 0) ||
                     (wildcardSearch && q.VariableName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
                {
                    idxList.Add(q.mIdx);
                    if (!wildcardSearch)
                        break;
                }
            }

            return idxList;
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing matches; otherwise each found mIdx is
        /// passed to the list indexer.
        /// </summary>
        public List<Question> GetQuestionsByVarName(string inVarName)
        {
            List<Question> queList = null;

            List<int> idxList = GetQuesIdxByVarName(inVarName);
            if ((idxList != null)&&(idxList.Count >0))
            {
                queList = new List<Question>();
                foreach (int idx in idxList)
                {
                    if (idx != -1)
                    {
                        queList.Add(this[idx]);
                    }
                }
            }

            return queList;
        }


        /// <summary>
        /// Null when no question has this ID.
        /// </summary>
        public Question GetQuestionByID(int inQuesID)
        {
            Question que = null;

            int idx = GetQuesIdxByID(inQuesID);
            if (idx != -1)
            {
                que = this[idx];
            }

            return que;
        }

        public IQuestionRO GetQuestionROByID(int inQuesID)
        {
            return GetQuestionByID(inQuesID);
        }

        /// <summary>
        /// Does the same renumbering as UpdateQuestionsIndices, but builds each question's
        /// variable-names cache around the assignment. The finally block clears the cache even if
        /// building it throws. The exception then propagates and leaves this and later questions
        /// without a new mIdx.
        /// </summary>
        public void UpdateIndices()
        {
            foreach (Question q in List)
            {
                q.ClearIndexAndVar();
            }

            int qIdx = 0;
            foreach (Question q in List)
            {
                try
                {
                    q.GenerateVariableNamesCache();
                    q.mIdx = qIdx;
                }
                finally
                {
                    q.ClearVariableNamesCache();
                }

                qIdx++;
            }
        }

        /// <summary>
        /// Deferred enumeration in list order, typed as the read-only interface.
        /// </summary>
        public IEnumerator<IQuestionRO> GetEnumerator()
        {
            foreach (Question question in List)
            {
                yield return question;
            }
        }
    }
}
