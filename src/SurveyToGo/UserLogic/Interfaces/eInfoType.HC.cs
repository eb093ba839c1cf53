/*
 * Names the kinds of survey, surveyor, device and version information that can be asked for.
 * Members take implicit values 0 through 17 in declaration order, so inserting or reordering
 * members changes their numbers.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eInfoType
    {
        SurveyName,
        SurveyorName,
        Ticket,
        SID,
        SurveyIndex,
        DeviceIndex,
        DisplaySurveyIndex,
        DisplayDeviceIndex,
        SurveyID,
        SurveyDescription,
        SurveyClientData,
        SurveyorExtRefID,
        DeviceID,
        SurveyVersion,
        AppVersion,
        SurveyorFirstName,
        SurveyorLastName,
        SurveyMode
    }
}
