/*
 * Holds the pieces of a result update. UpdateResultField carries one field number and value for a
 * survey, and UpdateResultItem gathers answer and option indices for one question, grouped by
 * topic. The constructor records the first entry and Update adds more; -1 stands for no topic, as
 * well as for no answer or option.
 */
using System;
using Lorbenix.GenericLib;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	public class UpdateResultField
	{
		public int Field; 
		public object Value;
		public Guid SurveyID;

		public UpdateResultField(int inField, object inValue, Guid inSurveyID)
		{
			this.Field = inField;
			this.Value = inValue;
			this.SurveyID = inSurveyID;
		}

	}
	public class UpdateResultItem
	{
		public SubjectAnswer SubjectAnswer;
		public Question Question;
		public Guid SurveyID;
		public List<Topic> Topics = new List<Topic>();
		/// <summary>
		/// TopicsAnswers and TopicsOptions are keyed by topic Index, while TopicsAnswerHasOtherSpec
		/// is keyed by topic ID.
		/// </summary>
		public DicOfList<int, int> TopicsAnswers = new DicOfList<int, int>();
		public DicOfList<int, int> TopicsOptions = new DicOfList<int, int>();
		public DicOfList<int, int> TopicsAnswersToRemove = new DicOfList<int, int>();

		public DicOfList<int, int> TopicsAnswerHasOtherSpec = new DicOfList<int, int>();

		public UpdateResultItem(Guid inSurveyID, SubjectAnswer ans, Question inQues, Topic inTopic, int inAnswer, bool inHasOtherSpec, int inOption)
		{
			this.SubjectAnswer = ans;
			this.Question = inQues;
			this.SurveyID = inSurveyID;

			if (inHasOtherSpec)
			{
				// Other-specify entries go only to TopicsAnswerHasOtherSpec, and the topic is not
				// added to Topics.
				this.TopicsAnswerHasOtherSpec.AddToList(inTopic == null ? -1 : inTopic.ID, inAnswer);
			}
			else
			{
				if (inTopic != null)
				{
					Topics.Add(inTopic);
					if (inAnswer != -1) TopicsAnswers.AddToList(inTopic.Index, inAnswer);
					if (inOption != -1) TopicsOptions.AddToList(inTopic.Index, inOption);
				}
				else
				{
					if (inAnswer != -1) TopicsAnswers.AddToList(-1, inAnswer);
					if (inOption != -1) TopicsOptions.AddToList(-1, inOption);
				}
			}
		}

		public void Update(Topic inTopic, int inAnswer, int inOption, bool inHasOtherSpec)
		{
			if (inHasOtherSpec)
			{
				if (inTopic != null)
				{
					if (inAnswer != -1) TopicsAnswerHasOtherSpec.AddToList(inTopic.ID, inAnswer);
				}
				else
				{
					TopicsAnswerHasOtherSpec.AddToList(-1, inAnswer);
				}
			}
			else
			{
				if (inTopic != null)
				{
					// The topic is added only once, so repeated Update calls for it only extend
					// the index lists.
					if (!this.Topics.Contains(inTopic)) this.Topics.Add(inTopic);
					if (inAnswer != -1) TopicsAnswers.AddToList(inTopic.Index, inAnswer);
					if (inOption != -1) TopicsOptions.AddToList(inTopic.Index, inOption);
				}
				else
				{
					if (inAnswer != -1) TopicsAnswers.AddToList(-1, inAnswer);
					if (inOption != -1) TopicsOptions.AddToList(-1, inOption);
				}
			}

		}
	}
}
