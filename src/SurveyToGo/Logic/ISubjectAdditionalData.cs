/*
 * Declares one method returning an int for a subject ID, question ID and iteration value.
 */
namespace SurveyToGo.Logic
{
    public interface ISubjectAdditionalData
    {
        int ISubjectAdditionalData_GetAttachedFilesCount(int inSubjectID, int inQuesID, string inIterationValue);
    }
}
