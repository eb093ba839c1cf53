/*
 * Holds one answer a subject gave, optionally tied to a topic, as the Answer and Topic objects
 * plus their display texts and "other specify" texts. The index and ID properties return -1 when
 * the object is absent, and the indices are 1-based. The static helpers find an answer by topic,
 * join answer texts, group answers by topic ID, and merge the answers of a multiple-selection
 * topic into one entry.
 */
using System.Collections.Generic;
using System.Text;

namespace SurveyToGo.Logic
{
    public class ShortSubjectAnswer
    {
        private string mTopicText;
        private string mAnswerText;
        private Topic mTopic;
        private Answer mAnswer;
        private string mAnswerOtherSpec;
        private string mTopicOtherSpec;

        /// <summary>
        /// Answer-only form: with a null topic, TopicID and TopicIdx both return -1.
        /// </summary>
        public ShortSubjectAnswer(Answer inAnswer, string inAnswerText, string inAnswerOtherSpec)
            : this(null, null, null, inAnswer, inAnswerText, inAnswerOtherSpec)
        {
        }

        public ShortSubjectAnswer(Topic inTopic, string inTopicText, string inTopicOtherSpec, Answer inAnswer,
                                  string inAnswerText, string inAnswerOtherSpec)
        {
            this.mTopic = inTopic;
            this.mAnswer = inAnswer;
            this.mTopicText = inTopicText;
            this.mAnswerText = inAnswerText;
            this.mAnswerOtherSpec = inAnswerOtherSpec;
            this.mTopicOtherSpec = inTopicOtherSpec;
        }

        public string AnswerOtherSpec
        {
            get { return mAnswerOtherSpec; }
        }

        public string TopicOtherSpec
        {
            get { return mTopicOtherSpec; }
        }

        /// <summary>
        /// Adds one to Topic.Index, so an Index of 0 gives 1, and returns -1 with no topic.
        /// </summary>
        public int TopicIdx
        {
            get
            {
                if (mTopic == null)
                    return -1;

                return mTopic.Index + 1;
            }
        }

        public Answer Answer
        {
            get { return mAnswer; }
        }

        public Topic Topic
        {
            get { return mTopic; }
        }


        public int TopicID
        {
            get
            {
                if (mTopic == null)
                    return -1;

                return mTopic.ID;
            }
        }

        public string TopicText
        {
            get { return mTopicText; }
        }

        public string AnswerText
        {
            get { return mAnswerText; }
        }

        /// <summary>
        /// Same 1-based rule as TopicIdx: an Index of 0 gives 1, and a missing answer gives -1.
        /// </summary>
        public int AnswerIdx
        {
            get
            {
                if (mAnswer == null)
                    return -1;

                return mAnswer.Index + 1;
            }
        }

        public int AnswerID
        {
            get
            {
                if (mAnswer == null)
                    return -1;

                return mAnswer.ID;
            }
        }

        /// <summary>
        /// Returns the answer text of the first entry whose TopicID matches, or an empty string
        /// when none does or the array is null or empty. Passing -1 matches answers without a
        /// topic.
        /// </summary>
        public static string GetByTopicID(ShortSubjectAnswer[] inAnswers, int inTopicID)
        {
            string returnValue = string.Empty;

            if (inAnswers != null && inAnswers.Length > 0)
            {
                foreach (ShortSubjectAnswer ans in inAnswers)
                {
                    if (ans.TopicID == inTopicID)
                    {
                        returnValue = ans.AnswerText;
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Joins the answer texts with ", " in array order: "Red" and "Blue" give "Red, Blue". A
        /// null text adds nothing but keeps its separator. A null or empty array gives an empty
        /// string.
        /// </summary>
        public static string JoinAnswers(ShortSubjectAnswer[] inAnswers)
        {
            string returnValue = string.Empty;
            if (inAnswers != null && inAnswers.Length > 0)
            {
                System.Text.StringBuilder sb = new StringBuilder();

                bool first = true;
                foreach (ShortSubjectAnswer answer in inAnswers)
                {
                    if (!first)
                    {
                        sb.Append(", ");
                    }
                    else
                    {
                        first = false;
                    }
                    sb.Append(answer.AnswerText);
                }
                returnValue = sb.ToString();
            }
            return returnValue;
        }

        /// <summary>
        /// Groups answers by TopicID, keeping input order within each list. Topic-less answers fall
        /// under key -1. A null or empty input gives an empty dictionary, not null.
        /// </summary>
        public static Dictionary<int, List<ShortSubjectAnswer>> GetDictionaryByTopicID(ShortSubjectAnswer[] inAnswers)
        {
            Dictionary<int, List<ShortSubjectAnswer>> returnValue = new Dictionary<int, List<ShortSubjectAnswer>>();

            if (inAnswers != null && inAnswers.Length > 0)
            {
                foreach (ShortSubjectAnswer answer in inAnswers)
                {
                    List<ShortSubjectAnswer> subList;
                    if (!returnValue.TryGetValue(answer.TopicID, out subList))
                    {
                        subList = new List<ShortSubjectAnswer>();
                        returnValue[answer.TopicID] = subList;
                    }
                    subList.Add(answer);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Merges the answers into one entry that takes its topic and topic other-spec from the
        /// first answer and joins all answer texts. The result has no Answer object, so AnswerID
        /// and AnswerIdx are -1 and AnswerOtherSpec is null. A null or empty array throws when the
        /// first element is read.
        /// </summary>
        public static ShortSubjectAnswer GetShortSubjectAnswerForMultipleSelectionTopic(
            ShortSubjectAnswer[] inAnswers, eTextType inTextType, int inIterationID)
        {
            string answerText = ShortSubjectAnswer.JoinAnswers(inAnswers);
            Topic topic = inAnswers[0].Topic;
            string topicText = Question.GetTopicText(inTextType, topic, inIterationID, true, inAnswers[0].TopicOtherSpec);
            return
                new ShortSubjectAnswer(topic, topicText, inAnswers[0].TopicOtherSpec, null, answerText, null);
        }
    }
}
