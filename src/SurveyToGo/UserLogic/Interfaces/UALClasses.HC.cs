/*
 * Names the outcomes of a stopped interview: plain stop, stop with upload, or completion.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eUploadOfStoppedInterviewStatus
    {
        Stopped,
        StoppedWithUpload,
        Completed
    }
}
