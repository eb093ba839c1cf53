/*
 * Execution options given as powers of two from 1 to 16384, so several can be combined in one
 * value with bitwise OR; None is zero.
 */
namespace SurveyToGo.Logic
{
    public enum eExecuteFlags
    {
        None = 0,
        OneRun = 1,
        AutoConduct = 2,
        BorderlessQuestions = 4,
        BorderlessSurvey = 8,
        BorderlessNavBar = 16,
        AllowModify = 32,
        HideQuestionNumber = 64,
        MinimumSpaces = 128,
        AllowMultipleSubjects = 256,
        AllowPackageAuthoring = 512,
        BlockAutoAdvance = 1024,
        HidePoweredBy = 2048,
        CaptureGeoLocation = 4096,
        QuotaCaptureModeQuestion = 8192,
        HideSurveyorInstuctions = 16384,
    }
}
