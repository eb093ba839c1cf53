/*
 * Holds the answer to a position-topics-on-image question: the order the topics were shown in, the
 * total time on the question, and the placed topics. The properties store and return references as
 * given. A caller that assigns null to a list therefore reads null back, despite the empty lists
 * made in the constructor.
 */
using System.Collections.Generic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
	/// <summary>
	/// Answer to a topic-on-image question. The constructor starts both lists empty rather than
	/// null.
	/// </summary>
	public class PositionTopicsOnImageAnswer : IPositionTopicsOnImageAnswer
	{
		private List<int> mDisplayedTopicOrder;
		private long mTotalTimeOnQuestion;
		private List<ITopicOnImagePositioning> mTopics;

		#region IPositionTopicsOnImageAnswer Members

		public List<int> DisplayedTopicOrder
		{
			get
			{
				return mDisplayedTopicOrder;
			}
			set
			{
				mDisplayedTopicOrder = value;
			}
		}

		public long TotalTimeOnQuestion
		{
			get
			{
				return mTotalTimeOnQuestion;
			}
			set
			{
				mTotalTimeOnQuestion = value;
			}
		}

		public List<ITopicOnImagePositioning> Topics
		{
			get
			{
				return mTopics;
			}
			set
			{
				mTopics = value;
			}
		}

		#endregion
		public PositionTopicsOnImageAnswer()
		{
			DisplayedTopicOrder = new List<int>();
			Topics = new List<ITopicOnImagePositioning>();
		}
	}
}
