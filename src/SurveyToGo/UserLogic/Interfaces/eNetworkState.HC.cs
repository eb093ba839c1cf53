/*
 * Lists network states; the explicit Disabling = 0 makes the rest count 1 through 5.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eNetworkState
    {
        Disabling = 0,
        Disabled,
        Enabling,
        Enabled,
        Unknown,
        Suspended
    }
}
