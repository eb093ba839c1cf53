/*
 * Holds one positioning record for ITopicOnImagePositioning: a topic ID, X and Y coordinates, a
 * time to answer, a color value, and a region index and title. Each property reads and writes its
 * own backing field without checks or conversion, so any value, including negative numbers or a
 * null title, is stored as given.
 */
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
	public class TopicOnImagePositioning : ITopicOnImagePositioning
	{
		private int mTopicID;
		private int mX;
		private int mY;
		private long mTimeToAnswer;
		private int mPositionColor;
		private int mRIdx;
		private string mRTitle;

		#region ITopicOnImagePositioning Members

		public int TopicID
		{
			get
			{
				return mTopicID;
			}
			set
			{
				mTopicID = value;
			}
		}

		public int X
		{
			get
			{
				return mX;
			}
			set
			{
				mX = value;
			}
		}

		public int Y
		{
			get
			{
				return mY;
			}
			set
			{
				mY = value;
			}
		}

		public long TimeToAnswer
		{
			get
			{
				return mTimeToAnswer;
			}
			set
			{
				mTimeToAnswer = value;
			}
		}

		public int PositionColor
		{
			get
			{
				return mPositionColor;
			}
			set
			{
				mPositionColor = value;
			}
		}

		public int RegionIndex
		{
			get
			{
				return mRIdx;
			}
			set
			{
				mRIdx = value;
			}
		}

		public string RegionTitle
		{
			get
			{
				return mRTitle;
			}
			set
			{
				mRTitle = value;
			}
		}

		#endregion
	}
}
