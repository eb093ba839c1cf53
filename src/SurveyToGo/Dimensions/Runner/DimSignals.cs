namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Signals object; sigError reports the emulator's not-implemented message and returns 0.
    /// </summary>
    public class DimSignals : DimBaseObject
    {
        /// <summary>
        /// No default member: the object has no value of its own.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "";
        }

        public DimSignals(DimBaseObject inBase)
            : base(inBase)
        {
        }

        public int sigError
        {
            get 
            {
                Runner.DoEmulatorNotImplemented("DimSignals", "sigError");
                return 0;
            }
        }
    }
}
