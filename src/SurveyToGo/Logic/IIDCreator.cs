/*
 * Hands out an int ID for a given kind of survey object.
 */
namespace SurveyToGo.Logic
{	
	#region Public interfaces
	public interface IIDCreator
	{
		int GetID(eSurveyObjectType inSurveyObjectType);
	}	
	#endregion
}
