/*
 * Records that a meta bucket depends on one question's answer or group, optionally tied to a topic
 * and an iteration, and gives such records a sort order and a text key. Each constructor fills
 * either an answer ID or a meta bucket with a group ID. Answer and Topic resolve lazily from the
 * question's own collections. CompareTo sorts by iteration, question, topic, then answer or group.
 * ToString builds its key from the MetaBucketsHelper format strings.
 */
using System;

namespace SurveyToGo.Logic
{
	public class BucketDependency : IComparable<BucketDependency>
	{
		public Question Question;
		public MetaBucket MetaBucket;
		/// <summary>
		/// -1 means no answer is set; CompareTo, the Answer getter and ToString all test for it.
		/// </summary>
		public int AnswerID = -1;
		public int TopicID = -1;
		public int GroupID;
		public int IterationID = -1;
		private Answer mAnswer;
		private Topic mTopic;
		public BucketDependency(Question inQues, int inAnswerID, int inTopicID = -1)
		{
			Question = inQues;
			AnswerID = inAnswerID;
			TopicID = inTopicID;
		}
		public BucketDependency(Question inQues, Answer inAnswer, Topic inTopic)
		{
			Question = inQues;
			mAnswer = inAnswer;
			mTopic = inTopic;
			if (mAnswer != null)
			{
				AnswerID = mAnswer.ID;
			}
			if (mTopic != null)
			{
				TopicID = mTopic.ID;
			}
		}
		public BucketDependency(Question inQues, MetaBucket inMetaBucket, int inGroupID, int inTopicID = -1)
		{
			Question = inQues;
			MetaBucket = inMetaBucket;
			GroupID = inGroupID;
			TopicID = inTopicID;

		}
		/// <summary>
		/// Compares step by step and falls through only on a tie: iteration, question ID, topic,
		/// then answer ID or group ID. Example: same iteration and question, topics 3 and -1,
		/// answer IDs 5 and 8 gives a topic result of 0, then 5 vs 8 gives -1.
		/// </summary>
		public int CompareTo(BucketDependency other)
		{
			int retVal = IterationID.CompareTo(other.IterationID);
			if (retVal == 0)
			{
				retVal = Question.ID.CompareTo(other.Question.ID);
				if (retVal == 0)
				{
					// A topic of -1 on either side matches any topic, so the comparison falls
					// through to answers or groups.
					retVal = (TopicID != -1 && other.TopicID != -1) ? TopicID.CompareTo(other.TopicID) : 0;
					if (retVal == 0)
					{
						if (AnswerID != -1 && other.AnswerID != -1)
						{
							retVal = AnswerID.CompareTo(other.AnswerID);
						}
						else if (MetaBucket != null && other.MetaBucket != null)
						{
							retVal = GroupID.CompareTo(other.GroupID);
						}
						else
						{
							// At most one side has an answer ID here. An entry with an answer sorts
							// before one without; when neither has one, an entry with a meta bucket
							// sorts first, and two entries without either count as equal.
							retVal = (AnswerID != -1) ? -1 : (other.AnswerID != -1) ? 1 : (MetaBucket != null) ? -1 : (other.MetaBucket != null) ? 1 : 0;
						}
					}
				}
			}
			return retVal;
		}
		public Answer Answer
		{
			get
			{
				// A found answer is cached; while mAnswer stays null, each read repeats the
				// lookup.
				if (mAnswer == null && AnswerID != -1)
				{
					mAnswer = Question.Answers.FindByID(AnswerID);
				}
				return mAnswer;
			}
		}
		public Topic Topic
		{
			get
			{
				if (mTopic == null && TopicID != -1)
				{
					mTopic = Question.Topics.GetTopicByID(TopicID);
				}
				return mTopic;
			}
		}
		public override string ToString()
		{
			// With a topic, the full format adds iteration and topic; both formats use the answer
			// ID, or the group ID when no answer is set.
			if (TopicID != -1)
			{
				return string.Format(MetaBucketsHelper._formatHashFull, IterationID, Question.ID, TopicID, (AnswerID != -1) ? AnswerID : GroupID);
			}
			return string.Format(MetaBucketsHelper._formatHash, Question.ID, (AnswerID != -1) ? AnswerID : GroupID);
		}
	}
}
