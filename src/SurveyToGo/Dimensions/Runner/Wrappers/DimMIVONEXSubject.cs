/*
 * Forwards interview-level actions from scripts to the engine: flagging and clearing the interview
 * flag, reading and writing extra fields, the subject data string and the survey status. Extra
 * field names arrive as text and are matched to eInterviewExtraField values. Failures are reported
 * as emulator messages instead of being thrown.
 */
using System;
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimSTGSubject : DimWrapper
    {
        public DimSTGSubject(DimScriptRunner inRunner) : base(inRunner) { }
        #region Public Access Methods
        public void FlagInterview(String inComment)
        {
            Runner.Engine.UserAccesiableUserLogic.FlagInterview(inComment);
        }

        public void ClearFlag()
        {
            Runner.Engine.UserAccesiableUserLogic.ClearFlag();
        }

        public void SetInterviewExtraField(String inField, RunnerOperand inValue)
        {
            try
            {
                // Enum.Parse is called with ignoreCase true, so the field name matches regardless
                // of letter case. An unknown name throws and lands in the catch below.
                eInterviewExtraField iefField = (eInterviewExtraField)Enum.Parse(typeof(eInterviewExtraField), inField, true);
                Runner.Engine.SetInterviewExtraField(iefField, inValue.ToDvar());
            }
            catch (Exception e)
            {
                // Any failure, whether from parsing or from the engine, is reported with the field
                // name and exception text and then swallowed, so the script keeps running.
                Runner.DoEmulatorMessage(String.Format("SetInterviewExtraField [{0}] failed: {1}",inField,e));
            }
        }

        public DVar GetInterviewExtraField(String inField)
        {
            // Stays null when parsing or the engine call fails, and that null is what the caller
            // receives.
            DVar obRetVal = null;
            try
            {
                eInterviewExtraField iefField = (eInterviewExtraField)Enum.Parse(typeof(eInterviewExtraField), inField, true);
                obRetVal = Runner.Engine.GetInterviewExtraField(iefField);
            }
            catch (Exception e)
            {
                Runner.DoEmulatorMessage(String.Format("GetInterviewExtraField [{0}] failed: {1}",inField,e));
            }
            return obRetVal;
        }

        public String SubjectData
        {
            get
            {
                return Runner.Engine.UserAccesiableUserLogic.SubjectData;
            }
            set
            {
                Runner.Engine.UserAccesiableUserLogic.SubjectData = value;
            }
        }

        public String SurveyStatus
        {
            get
            {
                // The engine's status value is returned as its ToString text.
                return Runner.Engine.SurveyStatus.ToString();
            }
        }
        #endregion
    }
}
