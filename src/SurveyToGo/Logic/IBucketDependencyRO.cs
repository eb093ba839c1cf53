/*
 * Read-only pairing of a question and an answer.
 */
namespace SurveyToGo.Logic
{
	#region Public types
	public interface IBucketDependencyRO
	{
		IQuestionRO QuestionRO { get;}
		IAnswerRO AnswerRO { get;}
	}
	#endregion
}
