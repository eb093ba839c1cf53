namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Signals object; sigError reports the emulator's not-implemented message and returns 0.
    /// </summary>
    public class DimSignals : DimBaseObject
    {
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
