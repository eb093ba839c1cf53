/*
 * Contract for connection state, server URL and credentials, notification registration, and SIM
 * and WiFi signal queries.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IConnectionMgr
    {
        bool IsConnected { get; }
        string BaseURL { get; }
        string UserName { get; }
        /// <summary>
        /// HideMe marks Password here and UnregisterSignalStrengths further down.
        /// </summary>
        [HideMe]
        string Password { get; }
        string Organization { get; }
        void SetProxyDefaults(object inWebRequestOrProxy);
        void RegisterForNotifications();
        void RequestOneTimeNotification();
        void UnregisterForNotifications();
        void RequestSignalStrengths();
        [HideMe]
        void UnregisterSignalStrengths();
        eSimState GetSimState(int inSimIndex);
        int GetWiFiSignal();
    }
}
