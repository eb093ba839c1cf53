/*
 * Declares QuestionData, a class with no members.
 */
namespace SurveyToGo.ExecuteEngines
{
	public class QuestionData
	{
	}
}
