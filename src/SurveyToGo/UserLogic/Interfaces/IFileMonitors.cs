/*
 * Declares flag values for kinds of file change and a contract for file monitors keyed by a
 * string, each set on a path and filter.
 */
using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// The values are distinct bits, so kinds combine by OR; Created | Changed is 0x0005.
    /// </summary>
    [Flags]
    public enum FileChangeTypes
    {
        // Any of following can be multiple if OR-ed properly
        Created = 0x0001,
        Deleted = 0x0002,
        Changed = 0x0004,
        Renamed = 0x0008,
    }

    public interface IFileMonitors
    {
        int Count { get; }
        string[] Keys { get; }
        void SetMonitor(string inKey, string inPath, string inFilter);
        /// <summary>
        /// This overload adds an inReactivate flag.
        /// </summary>
        void SetMonitor(string inKey, string inPath, string inFilter, bool inReactivate);
        void PauseMonitor(string inKey);
        void ResumeMonitor(string inKey);
        bool IsMonitorActive(string inKey);
        void RemoveMonitor(string inKey);
    }
}
