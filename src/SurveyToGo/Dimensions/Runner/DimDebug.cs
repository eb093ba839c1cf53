using DimRunner.Interfaces.CoreLib;
using DimRunner.BaseObjects.CoreLib;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Script-visible debug object; logging goes to the emulator message output and message boxes
    /// become engine prompts.
    /// </summary>
    public class DimDebug : DimBaseObject, IDebugObject
    {
        /// <summary>
        /// No default member: the object has no value of its own.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "";
        }

        DimDebugLogger mLogger;

        public DimDebug(DimScriptRunner inRunner) : base(inRunner)
        {
            mLogger = new DimDebugLogger(inRunner);
        }

        public long Number
        {
            get 
            {
                Runner.DoEmulatorNotImplemented("Err", "Number");
                return 0;
            }
        }

        public void Log(string inMessage)
        {
            // 64 is passed as the default level; the level is ignored by the overload below.
            Log(inMessage, (int)DimEnums.LogLevels.lgScript);
        }

        public void Log(string inMessage, int inLogLevel)
        {            
            Runner.DoEmulatorMessage(inMessage);
        }

        public void LogIf(bool inCondition, string inMessage)
        {
            LogIf(inCondition, inMessage, (int)DimEnums.LogLevels.lgScript);
        }

        public void LogIf(bool inCondition, string inMessage, int inLogLevel)
        {            
            if (inCondition)
            {
                Runner.DoEmulatorMessage(inMessage);
            }
        }

        /// <summary>
        /// Echo produces no output.
        /// </summary>
        public void Echo(string inMessage)
        {
        }

        public bool IsInteractive
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimDebug", "IsInteractive");
                return false;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimDebug", "IsInteractive");
            }
        }

        public IDebugLogger Logger
        {
            get
            {
                return mLogger;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimDebug", "Logger");
            }
        }

        public DebugMsgBoxResults MsgBox(string inMessage)
        {
            return MsgBox(inMessage, 0);
        }

        public DebugMsgBoxResults MsgBox(string inMessage, int Buttons)
        {
            // Both the button code and the caller's buttons value are replaced here, so every
            // MsgBox call ends with the same title and the button code 0.
            return MsgBox(inMessage, 0, "mrScriptBasic");
        }


        public DebugMsgBoxResults MsgBox(string inMessage, int Buttons, string Title)
        {
            // Only the message is shown, and the result is always OK whatever the user does.
            Runner.Engine.Prompt(inMessage);
            return DebugMsgBoxResults.OK;
        }
    }
}
