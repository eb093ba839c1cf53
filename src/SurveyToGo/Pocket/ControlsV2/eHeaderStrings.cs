/*
 * Names three header string keys, numbered 0 to 2 in declared order.
 */
namespace SurveyToGo.Pocket.ControlsV2
{
    public enum eHeaderStrings
    {
        HeaderAbout,
        HeaderComments,
        HeaderLogin
    }
}
