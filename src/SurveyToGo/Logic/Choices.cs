using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Holds filled choices data exact one for each topic (if any two topics share an equal sibling choice sequence each one of them 
    /// gets a filled reference).
    /// </summary>
    /// <typeparam name="T">object type</typeparam>
    public class Choices<T>
    {
        private T[] mChoices;
        private SubjectAnswer mSubjectAnswer;

        /// <summary>
        /// Constructs Choices object
        /// </summary>
        /// <param name="inSubjectAnswer">Bounded SA object, used to determine a sibling sequence along the topic shared answer</param>
        /// <param name="inChoices">resources to load</param>
        public Choices(SubjectAnswer inSubjectAnswer, T[] inChoices)
		{
			mChoices = inChoices;
            mSubjectAnswer = inSubjectAnswer;
        }

        /// <summary>
        /// extracting proper choice 
        /// </summary>
        /// <param name="inTopic">shared value</param>
        /// <param name="outTopicProperIndex">proper index</param>
        /// <returns>proper resource that pertains to the passed topic.</returns>
        public T GetProperChoice(Topic inTopic, T inDefaultValue, out int outTopicProperIndex)
        {
            int lChoicesLength = mChoices != null ? mChoices.Length : -1 ;
            outTopicProperIndex = mSubjectAnswer.GetTopicProperIndex(inTopic, lChoicesLength);
            return (mChoices != null && outTopicProperIndex < mChoices.Length)? mChoices[outTopicProperIndex] : inDefaultValue;
        }

        public T GetProperChoice(Topic inTopic, T inDefaultValue)
        {
            int lOutIndex;
            return this.GetProperChoice(inTopic, inDefaultValue, out lOutIndex);
        }

        public T GetProperChoice(Topic inTopic, out int outTopicProperIndex)
        {
            return this.GetProperChoice(inTopic, default(T), out outTopicProperIndex);
        }

        public T this[Topic inTopic]
        {
            get
            {
                int lDummy;
                return this.GetProperChoice(inTopic, default(T), out lDummy);
            }
        }
        /// <summary>
        /// inTopics being a shared collection of topics, this function will be converting our Iling oriented data into
        /// an index oriented data that is data's resource resides in a slot index same as the topics's one
        /// </summary>
        /// <param name="inTopics"></param>
        /// <param name="inDefault"></param>
        /// <returns></returns>
        public T[] GetSortedData(Topics inTopics, T inDefault)
        {
            T[] outSortedChoices = new T[inTopics.Count];
            foreach (Topic lTopic in inTopics)
            {
                outSortedChoices[lTopic.Index] = this.GetProperChoice(lTopic, inDefault);
            }
            return outSortedChoices;
        }

        public T[] UnSortedData
        {
            get
            {
                return mChoices;
            }
        }

        public int Length
        {
            get
            {
                // Throws when the choices array is null, whereas ExistsChoice returns false in
                // that case.
                return mChoices.Length;
            }
        }

        public bool ExistsChoice(T inChoice)
        {
            return (mChoices != null && Array.IndexOf<T>(mChoices, inChoice, 0, mChoices.Length) != -1);
        }

        /// <summary>
        /// True when at least one choice is non-null and differs from inDefault. Throws when the
        /// choices array is null.
        /// </summary>
        public bool HasChoice(T inDefault)
        {
            bool retAll = false;
            for (int i = 0; i < mChoices.Length; i++)
            {
                if ((mChoices[i] != null) && !(mChoices[i].Equals(inDefault)))
                {
                    retAll = true;
                    break;
                }
            }
            return retAll;
        }
    }
}
