/*
 * Timers keyed by a string, with timeouts in milliseconds, that can be set, paused, resumed,
 * reset, checked and removed.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ITimers
    {
        int Count { get; }
        string[] Keys { get; }
        void SetTimer(string inKey, int inTimeoutMS);
        /// <summary>
        /// This overload adds an inReactivate flag, as SetMonitor does in IFileMonitors.
        /// </summary>
        void SetTimer(string inKey, int inTimeoutMS, bool inReactivate);
        void PauseTimer(string inKey);
        void ResumeTimer(string inKey);
        void ResetTimer(string inKey);
        bool IsTimerActive(string inKey);
        void RemoveTimer(string inKey);
    }
}
