/*
 * Builds a meta bucket that owns its own question of American type with a single new answer, an
 * empty name and no unchecked answers.
 */
using System;
using System.Data.Common;

namespace SurveyToGo.Logic
{
	public class MagicMetaBucket : MetaBucket
	{
		public MagicMetaBucket(Survey inSurvey, eMetaBucketType inType)
		{
			Name = string.Empty;
			Type = inType;
			Question = new Question(inSurvey, eQuestionType.eqtAmerican);
			Question.Answers.Add(new Answer());
			UnCheckedAnswersByID = string.Empty;
		}
		
		/// <summary>
		/// Used for debugging and traceing
		/// </summary>
		public override string ToString()
		{
			return string.Format("[{0}] {1,-8} P[{2}]{3,5}  MagicMetaBucket", mID, mType, mParentID, string.Empty);
		}
	}
}
