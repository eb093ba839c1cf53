/*
 * UI controls: idle seconds with a reset call, the wait cursor, the navigation bar, and hiding the
 * forward and back buttons.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IUIMgr
    {
        void ResetIdleTimer();

        int IdleSeconds { get; }
        bool WaitCursor { get; set; }
        bool ShowNavigationBar { get; set; }
        bool HideForwardButton { get; set; }

        bool HideBackButton { get; set; }
    }
}
