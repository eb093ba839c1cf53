/*
 * Implements ITimers for scripts by passing every call straight to Runner.Engine.Timers, so script
 * timers and engine timers are the same set keyed by string. The wrapper keeps no state of its
 * own. Counts, keys and timer activity always reflect the engine's collection at the moment of the
 * call.
 */
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimTimers : DimWrapper, ITimers
    {
        public DimTimers(DimScriptRunner inRunner) : base(inRunner) { }

        #region ITimers Members

        public int Count
        {
            get { return Runner.Engine.Timers.Count; }
        }

        public string[] Keys
        {
            get { return Runner.Engine.Timers.Keys; }
        }

        public bool IsTimerActive(string inKey)
        {
            return Runner.Engine.Timers.IsTimerActive(inKey);
        }

        public void PauseTimer(string inKey)
        {
            Runner.Engine.Timers.PauseTimer(inKey);
        }

        public void RemoveTimer(string inKey)
        {
            Runner.Engine.Timers.RemoveTimer(inKey);
        }

        public void ResetTimer(string inKey)
        {
            Runner.Engine.Timers.ResetTimer(inKey);
        }

        public void ResumeTimer(string inKey)
        {
            Runner.Engine.Timers.ResumeTimer(inKey);
        }

        public void SetTimer(string inKey, int inTimeoutMS)
        {
            Runner.Engine.Timers.SetTimer(inKey, inTimeoutMS);
        }

        /// <summary>
        /// This overload also forwards the reactivate flag; the two-argument form passes none.
        /// </summary>
        public void SetTimer(string inKey, int inTimeoutMS, bool inReactivate)
        {
            Runner.Engine.Timers.SetTimer(inKey, inTimeoutMS, inReactivate);
        }

        #endregion

    }
}
