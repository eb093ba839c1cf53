/*
 * GPS status: validity, enabled flag, provider, state and position strings, and Refresh.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IGPSInfo
    {
        bool IsValid { get; }
        string AsString { get; }
        void Refresh();
        string StateString { get; }
        bool IsEnabled { get; }
        string Provider { get; }
    }
}
