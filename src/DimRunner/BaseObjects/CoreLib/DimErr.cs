using System;
using DimRunner.Interfaces.CoreLib;
using SurveyToGo.Dimensions.Runner;

namespace DimRunner.BaseObjects.CoreLib
{
    /// <summary>
    /// Script-visible "Err" object. The runner fills it when an operation fails and clears it when
    /// an error handler resumes; Raise lets a script report its own error.
    /// </summary>
    public class DimErr : DimBaseObject, IErrObject
    {
        /// <summary>
        /// Thrown by Raise. The runner tells it apart from other failures and keeps the values the
        /// script set.
        /// </summary>
        public class DimErrException : Exception
        {
            private int mNumber;

            public DimErrException(int inNumber, string inDescription) : base(inDescription)
            {
                mNumber = inNumber;
            }

            public int Number { get { return mNumber; } }
        }

        #region Member Fields
        private string mDescription = string.Empty;
        private int mHelpContext;
        private string mHelpFile = string.Empty;
        private int mLineNumber;
        private string mLocation = string.Empty;
        private int mNumber;
        private string mSource = string.Empty;
        #endregion

        public DimErr(DimScriptRunner inRunner) : base(inRunner)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Number";
        }

        #region IErrObject Members
        public void Clear()
        {
            mDescription = string.Empty;
            mHelpContext = 0;
            mHelpFile = string.Empty;
            mLineNumber = 0;
            mLocation = string.Empty;
            mNumber = 0;
            mSource = string.Empty;
        }

        public void Raise(int Number)
        {
            Raise(Number, null, null, null, null);
        }

        public void Raise(int Number, object Source)
        {
            Raise(Number, Source, null, null, null);
        }

        public void Raise(int Number, object Source, object Description)
        {
            Raise(Number, Source, Description, null, null);
        }

        public void Raise(int Number, object Source, object Description, object HelpFile)
        {
            Raise(Number, Source, Description, HelpFile, null);
        }

        /// <summary>
        /// Arguments left out keep the values already set.
        /// </summary>
        public void Raise(int Number, object Source, object Description, object HelpFile, object HelpContext)
        {
            mNumber = Number;
            if (Source != null)
                mSource = Source.ToString();
            if (Description != null)
                mDescription = Description.ToString();
            if (HelpFile != null)
                mHelpFile = HelpFile.ToString();
            if (HelpContext != null)
                mHelpContext = Convert.ToInt32(HelpContext.ToString());
            throw new DimErrException(mNumber, mDescription);
        }

        public void SetErrorInfo(int Number, object ErrorInfo)
        {
            SetErrorInfo(Number, ErrorInfo, null, 0, 0);
        }

        public void SetErrorInfo(int Number, object ErrorInfo, string Location)
        {
            SetErrorInfo(Number, ErrorInfo, Location, 0, 0);
        }

        public void SetErrorInfo(int Number, object ErrorInfo, string Location, int LineNumber)
        {
            SetErrorInfo(Number, ErrorInfo, Location, LineNumber, 0);
        }

        /// <summary>
        /// Sets the error without raising it. The output locale is not used.
        /// </summary>
        public void SetErrorInfo(int Number, object ErrorInfo, string Location, int LineNumber, int OutputLCID)
        {
            mNumber = Number;
            mDescription = ErrorInfo == null ? string.Empty : ErrorInfo.ToString();
            if (Location != null)
                mLocation = Location;
            mLineNumber = LineNumber;
        }

        public string Description { get { return mDescription; } set { mDescription = value; } }
        public int HelpContext { get { return mHelpContext; } set { mHelpContext = value; } }
        public string HelpFile { get { return mHelpFile; } set { mHelpFile = value; } }
        public int LineNumber { get { return mLineNumber; } set { mLineNumber = value; } }
        public string Location { get { return mLocation; } set { mLocation = value; } }
        public int Number { get { return mNumber; } set { mNumber = value; } }
        public string Source { get { return mSource; } set { mSource = value; } }
        #endregion
    }

    /// <summary>
    /// Results of Debug.MsgBox, with the values of the usual message box buttons.
    /// </summary>
    public enum DebugMsgBoxResults
    {
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }

    /// <summary>
    /// Debug.Logger: log lines go to the emulator messages.
    /// </summary>
    public class DimDebugLogger : DimBaseObject, IDebugLogger
    {
        public DimDebugLogger(DimScriptRunner inRunner) : base(inRunner)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "CurrentLogFile";
        }

        #region IDebugLogger Members
        public void Log(string Message)
        {
            Runner.DoEmulatorMessage(Message);
        }

        public void Log(string Message, int logLevels)
        {
            Runner.DoEmulatorMessage(Message);
        }

        /// <summary>
        /// There is no log file of its own; the lines go to the emulator log.
        /// </summary>
        public string CurrentLogFile
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimDebugLogger", "CurrentLogFile");
                return string.Empty;
            }
        }

        public int LogID
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimDebugLogger", "LogID");
                return 0;
            }
        }
        #endregion
    }
}
