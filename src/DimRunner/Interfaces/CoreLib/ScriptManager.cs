/*
 * Declares the contracts a script host uses for debug output and error reporting. The logger
 * writes messages and reports its current file and id. The debug object echoes, logs, logs on a
 * condition and shows message boxes, and its logger can be swapped. The error object has raise,
 * clear and detailed error-info members.
 */
using DimRunner.Interfaces;
using DimRunner.Interfaces.MDM;
using DimRunner;
using SurveyToGo.Dimensions.Runner;

namespace DimRunner.Interfaces.CoreLib
{
    public interface IDebugLogger
    {
        void Log(string Message);
        void Log(string Message, int logLevels);
        string CurrentLogFile { get; }
        int LogID { get; }
    }

    /// <summary>
    /// The LogIf overloads mirror Log with a leading condition. The MsgBox overloads add Buttons
    /// and then Title, and each returns a DebugMsgBoxResults value.
    /// </summary>
    public interface IDebugObject
    {
        void Echo(string Message);
        void Log(string Message);
        void Log(string Message, int logLevels);
        void LogIf(bool Condition, string Message);
        void LogIf(bool Condition, string Message, int logLevels);
        DimRunner.BaseObjects.CoreLib.DebugMsgBoxResults MsgBox(string Prompt);
        DimRunner.BaseObjects.CoreLib.DebugMsgBoxResults MsgBox(string Prompt, int Buttons);
        DimRunner.BaseObjects.CoreLib.DebugMsgBoxResults MsgBox(string Prompt, int Buttons, string Title);
        bool IsInteractive { get; set; }
        IDebugLogger Logger { get; set; }
    }

    /// <summary>
    /// Each Raise and SetErrorInfo overload adds one trailing argument to the previous one. A
    /// caller who passes HelpFile to Raise must therefore also pass Source and Description before
    /// it.
    /// </summary>
    public interface IErrObject
    {
        void Clear();
        void Raise(int Number);
        void Raise(int Number, object Source);
        void Raise(int Number, object Source, object Description);
        void Raise(int Number, object Source, object Description, object HelpFile);
        void Raise(int Number, object Source, object Description, object HelpFile, object HelpContext);
        void SetErrorInfo(int Number, object ErrorInfo);
        void SetErrorInfo(int Number, object ErrorInfo, string Location);
        void SetErrorInfo(int Number, object ErrorInfo, string Location, int LineNumber);
        void SetErrorInfo(int Number, object ErrorInfo, string Location, int LineNumber, int OutputLCID);
        string Description { get; set; }
        int HelpContext { get; set; }
        string HelpFile { get; set; }
        int LineNumber { get; set; }
        string Location { get; set; }
        int Number { get; set; }
        string Source { get; set; }
    }

}
