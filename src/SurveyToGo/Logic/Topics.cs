/*
 * Holds the topics of one question as a collection that loads rows from the Answers table and
 * keeps each topic linked back to that question. Topics are selected by question, survey, deleted
 * flag and a negative Idx, read in Idx-descending order, and compared in memory by Index through
 * the shared comparer. After each successful load, and on each Add, every topic's Question is set
 * to the owner. The rest looks topics up by Index or ID, counts them, compares two collections and
 * exposes them as IAnswer or read-only IAnswerRO lists, optionally cloned.
 */
using System;
using System.Collections;
using System.Xml;
using System.Data;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    public class TIdxComparer : IComparer
    {

        /// <summary>
        /// Created on the first read of Instance and reused after that, so every collection shares
        /// one comparer.
        /// </summary>
        static TIdxComparer sThis = null;
        public static TIdxComparer Instance
        {
            get
            {
                if (sThis == null) sThis = new TIdxComparer();
                return sThis;
            }
        }
        private TIdxComparer() { }

        /// <summary>
        /// Orders by subtracting the Index values, which sorts ascending: an x Index of -1 and a y
        /// Index of -3 give 2, so x sorts after y. A non-Topic argument fails the cast.
        /// </summary>
        public int Compare(object x, object y)
        {
            return ((Topic)x).Index - ((Topic)y).Index;
        }

    }
    
    public class Topics : SurveyObjectCollection , ITopicsRO
    {
        /// <summary>
        /// The owning question supplies the ID, SurveyID and Deleted values for the row filter and
        /// hands out new topic IDs.
        /// </summary>
        private Question mQuestion;

        public int GetNextTopicID()
        {
            return mQuestion.GetNextTopicID();
        }

        protected internal override IComparer GetComparer()
        {
            return TIdxComparer.Instance;
        }

        public Topics(Question inQuestion)
        {
            mQuestion = inQuestion;
        }

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new Topic();
        }

        /// <summary>
        /// The optional IsActive clause is joined to the format string before formatting. For
        /// question 7 of a survey that is not deleted, this gives "(QuestionID = 7) AND (SurveyID =
        /// '&lt;survey id&gt;') AND (Deleted = '0') AND (Idx &lt; 0)". Only rows with a negative
        /// Idx count as topics here.
        /// </summary>
        protected override string GetSelectStatment(DataTable inTable, bool inIgnoreInactives)
        {
            return String.Format("(QuestionID = {0}) AND (SurveyID = '{1}') AND (Deleted = '{2}') AND (Idx < 0)" + 
                (inIgnoreInactives ? " AND (IsActive = 1)" : string.Empty),
                mQuestion.ID, mQuestion.SurveyID, mQuestion.Deleted ? 1.ToString() : 0.ToString());
        }

        protected override string GetSortStatement(DataTable inTable)
        {
            // Descending order reads Idx -1 first, then -2, and so on.
            return "Idx DESC";
        }

        /// <summary>
        /// Linking the topic to the owning question here lets callers add topics that were built
        /// elsewhere. Insert does not do this and leaves the topic's Question as it is.
        /// </summary>
        public void Add(Topic inTopic)
        {
            List.Add(inTopic);
            inTopic.Question = mQuestion;
        }
        
        public Topic AddNew()
        {
            Topic topic = new Topic(mQuestion, false);
            Add(topic);
            return topic;
        }

        public void Insert(int inIdx, Topic inTopic)
        {
            List.Insert(inIdx, inTopic);
        }

        public void Remove(int inIndex)
        {
            // An index equal to Count is rejected as well, because valid positions run from 0 to
            // Count - 1.
            if (inIndex > Count - 1 || inIndex < 0) throw new IndexOutOfRangeException("Answer does not exist");

            List.RemoveAt(inIndex);            
        }

        public int ExtendScreenHiddenTopicCount
        {
            get
            {
                int hiddenCount = 0;
                foreach (Topic tItem in List)
                    if (tItem.ExtendScreenHidden)
                        hiddenCount++;
                return hiddenCount;
            }
        }

        public Topic this[int index]
        {
            get
            {
                return (Topic)List[index];
            }

            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Topics are re-linked to the owning question only when the base load reports success. On
        /// failure the list is left as the base load left it.
        /// </summary>
        public override bool LoadFromDataSet(DataSet inDataSet, bool inFullLoad, bool inIgnoreInactives)
        {
            bool result = base.LoadFromDataSet(inDataSet, inFullLoad, inIgnoreInactives);
            if (result)
            {
                foreach (Topic t in List)
                    t.Question = mQuestion;
            }
            return result;
        }

        public override bool LoadFromNestedXmlReader(XmlReader inReader, bool inAddToList = true, bool inUseNames=false, ObjectReady inHandler = null)
        {
            bool result = base.LoadFromNestedXmlReader(inReader, inAddToList, inUseNames, inHandler);
            if (result)
            {
                foreach (Topic t in List)
                    t.Question = mQuestion;
            }
            return result;
        }

        /// <summary>
        /// The check ignores order. The counts must be equal, and each topic here must find a topic
        /// with the same ID in the other collection, matched against the first one found, and pass
        /// its own structure check. For example, IDs {1,2} against {2,1} can match, but {1,2}
        /// against {1,3} fails at 2. The loop stops at the first miss.
        /// </summary>
        public bool IsSameStructure(Topics inTopics)
        {
            bool compareResult = true;
            bool existsInCollection = false;
            if (List.Count == inTopics.List.Count)
            {
                foreach (Topic tItem in List)
                {
                    existsInCollection = false;
                    foreach (Topic t in inTopics.List)
                    {
                        if (tItem.ID == t.ID)
                        {
                            existsInCollection = true;
                            compareResult = tItem.IsSameStructure(t);
                            break;
                        }
                    }

                    if (!existsInCollection || !compareResult)
                    {
                        compareResult = false;
                        break;
                    }
                }
            }
            else
                compareResult = false;
            return compareResult;
        }

        public int FindByIndex(int inIdx)
        {
            Topic dummyParam;
            return FindByIndex(inIdx, out dummyParam);
        }

        public Topic GetTopicByIndex(int inIdx)
        {
            Topic outTopic;
            FindByIndex(inIdx, out outTopic);
            return outTopic;
        }

        /// <summary>
        /// Searches in list order and stops at the first topic whose Index equals inIdx. It returns
        /// that topic's position in the list, or -1 with a null topic when none matches.
        /// </summary>
        public int FindByIndex(int inIdx, out Topic outTopic)
        {
            int result = -1;
            outTopic = null;
            for(int i = 0; result == -1 && i < List.Count; i++)
            {
                if((List[i] as Topic).Index == inIdx)
                {
                    result = i;
                    outTopic = List[i] as Topic; 
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when no topic has the ID, and the first match when several do.
        /// </summary>
        public Topic GetTopicByID(int inID)
        {
            Topic outTopic = null;            
            foreach (Topic t in List)
                if (t.ID == inID)
                {
                    outTopic = t;
                    break;
                }
            return outTopic;            
        }

        public int GetActiveTopicsCount()
        {
            int count = 0;
            for (int i = 0; i < List.Count; i++)
                if ((List[i] as Topic).IsActive)
                    count++;

            return count;
        }

        public static IAnswer[] GetIAnswerArray(Topic[] inArray)
        {
            List<IAnswer> topics = new List<IAnswer>();

            foreach (Topic t in inArray)
                topics.Add(t);

            return topics.ToArray();
        }
        
        public IAnswer[] GetIAnswerArray()
        {
            return GetIAnswerList().ToArray();
        }

        /// <summary>
        /// Without inClone, the list holds the same topic instances, so changes made through it
        /// reach this collection.
        /// </summary>
        public List<IAnswer> GetIAnswerList(bool inClone = false)
        {
            List<IAnswer> topics = new List<IAnswer>();

            foreach (Topic t in List)
                topics.Add(inClone ? t.Clone(null, true, true, false) as IAnswer : t);

            return topics;
        }

        public SurveyToGo.Logic.IAnswerRO GetTopicRO(int index){ return this[index]; }
        public SurveyToGo.Logic.IAnswerRO GetTopicROByIndex(int inIdx){ return this.GetTopicByIndex(inIdx); }
        /// <summary>
        /// Converts the typed lookup for the read-only interface and keeps the same -1 and null
        /// result when nothing matches.
        /// </summary>
        public int FindByIndexRO(int inIdx, out SurveyToGo.Logic.IAnswerRO outTopic)
        {
            Topic topic;
            int index = FindByIndex(inIdx, out topic);
            outTopic = topic;
            return index;
        }

        public SurveyToGo.Logic.IAnswerRO GetTopicROByID(int inID){ return this.GetTopicByID(inID); }
        public SurveyToGo.Logic.IAnswerRO[] GetIAnswerROArray()
        {
            return this.GetIAnswerROList().ToArray();
        }

        public List<SurveyToGo.Logic.IAnswerRO> GetIAnswerROList(bool inClone = false)
        {
            List<IAnswerRO> result = new List<IAnswerRO>();
            foreach (Topic t in this.List)
                result.Add(inClone ? t.Clone(null, true, true, false) as IAnswerRO : t as IAnswerRO);
            return result;
        }

        /// <summary>
        /// One table name is shared by every Topics instance and given to the base loader through
        /// GetTableName.
        /// </summary>
        private static string sTableName = "Answers";
    }    
}
