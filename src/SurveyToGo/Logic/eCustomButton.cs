/*
 * Custom navigation buttons numbered 0 to 3; Last equals 4, their count.
 */
namespace SurveyToGo.Logic
{
    public enum eCustomButton
    {
        Back = 0,
        Next,
        Stop,
        Done,
        Last,
    }
}
