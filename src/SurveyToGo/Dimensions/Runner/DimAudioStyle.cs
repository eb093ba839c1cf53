/*
 * Implements the IAudioStyle script object for the runner, where every read or write only reports
 * the member as not implemented through the Runner inherited from DimBaseObject.
 */
namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Audio style stub: every member reports "not implemented" to the emulator and returns a fixed
    /// default. Setters store nothing.
    /// </summary>
    public class DimAudioStyle : DimBaseObject, DimRunner.Interfaces.IAudioStyle
    {
        public DimAudioStyle(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
        }

        /// <summary>
        /// Scripts that use the style without a member name resolve to Name, which reports "not
        /// implemented" and yields null.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Name";
        }

        #region IAudioStyle Members

        public bool IsEmpty
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimAudioStyle", "IsEmpty");
                // Always true, so callers treat the style as unset.
                return true;
            }
        }

        public string Name
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimAudioStyle", "Name");
                // Null rather than an empty string, so scripts that read the default member get
                // null.
                return null;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimAudioStyle", "Name");
            }
        }

        public SurveyToGo.Dimensions.Runner.DimEnums.AudioControlPositions PlayControlPosition
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimAudioStyle", "PlayControlPosition");
                // Writes are discarded, so this read gives cpTop even right after a script sets
                // another position.
                return SurveyToGo.Dimensions.Runner.DimEnums.AudioControlPositions.cpTop;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimAudioStyle", "PlayControlPosition");
            }
        }

        public SurveyToGo.Dimensions.Runner.DimEnums.RecordModes Record
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimAudioStyle", "Record");
                // rmNone means recording always reads as off, whatever a script assigned.
                return SurveyToGo.Dimensions.Runner.DimEnums.RecordModes.rmNone;
            }
            set
            {
                 Runner.DoEmulatorNotImplemented("DimAudioStyle", "Record");
            }
        }

        public SurveyToGo.Dimensions.Runner.DimEnums.AudioControlPositions RecordControlPosition
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimAudioStyle", "RecordControlPosition");
                // Same fixed cpTop as PlayControlPosition, so the play and record positions always
                // read as equal.
                return SurveyToGo.Dimensions.Runner.DimEnums.AudioControlPositions.cpTop;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimAudioStyle", "RecordControlPosition");
            }
        }

        #endregion
    }
}
