/*
 * Controls sound recording from scripts while keeping restarts from touching the recorder. During
 * a restart, StartRecording only marks a pending start in Runner.ShouldStartRecording and sets an
 * override so that Recording reports true. StopRecording clears both before deciding whether to
 * call the engine. Skipped calls return true and post an emulator message.
 */
using System;
using static SurveyToGo.Logic.DimensionsLogic;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimSoundRec : DimWrapper
    {
        #region Constructors
        private Boolean mRestartIsRecordingOverride = false;
        public DimSoundRec(DimScriptRunner inRunner) : base(inRunner) { }
        #endregion

        #region Methods
        public Boolean StopRecording()
        {
            // The pending start and the override are cleared even when the stop itself is skipped,
            // so a stop during a restart cancels an earlier skipped start.
            Runner.ShouldStartRecording = eStartRecording.None;
            mRestartIsRecordingOverride = false;
            if (Runner.IOM.Info.IsRestart)
            {
                Runner.DoEmulatorMessage("StopRecording skipped due to Restart");
                return true;
            }
            return Runner.Engine.SoundRecUL.StopRecording();
        }

        public Boolean StartRecording()
        {
            if (Runner.IOM.Info.IsRestart)
            {
                Runner.DoEmulatorMessage("StartRecording skipped due to Restart");
                mRestartIsRecordingOverride = true;
                Runner.ShouldStartRecording = eStartRecording.Save;
                return true;
            }
            return Runner.Engine.SoundRecUL.StartRecording();
        }

        public Boolean Recording
        {
            get
            {
                // True while a skipped restart start is pending; otherwise whatever the engine's
                // recorder reports.
                return mRestartIsRecordingOverride || Runner.Engine.SoundRecUL.Recording;
            }
        }
        #endregion
        // Test function

        public void Test(String inTest)
        {
            Runner.Engine.Prompt(inTest);
        }
    }
}
