using System;
using DimRunner.Interfaces;


namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Dimensions InterviewInfo.
    /// </summary>
    public class DimInterviewInfo : DimBaseObject, IInterviewInfo
    {
        /// <summary>
        /// No default member: the object has no value of its own.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "";
        }

        /// <summary>
        /// The parent object is passed to the base class.
        /// </summary>
        public DimInterviewInfo(DimBaseObject inOwner) : base(inOwner) { }

        private bool mIsRestart = false;

        #region IInterviewInfo Members

        public string BatchID
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "BatchID");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "BatchID");
            }
        }

        public string BatchName
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "BatchName");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "BatchName");
            }
        }

        public string Browser
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "Browser");
                return string.Empty;
            }
        }

        /// <summary>
        /// Turns the engine's running duration in seconds into a DateTime counted from
        /// DateTime.MinValue; 90 seconds gives 0001-01-01 00:01:30, so only the time part carries
        /// meaning.
        /// </summary>
        public DateTime ElapsedTime
        {
            get { return new DateTime((new TimeSpan(0, 0, Runner.Engine.RunningDuration).Ticks)); }
        }

        public int EstimatedPages
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "EstimatedPages");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "EstimatedPages");
            }
        }

        public int EstimatedProgress
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "EstimatedProgress");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "EstimatedProgress");
            }
        }

        public string InterviewerID
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "InterviewerID");
                return string.Empty;
            }
        }

        public int InterviewerTimeZone
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "InterviewerTimeZone");
                return -1;
            }

            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "InterviewerTimeZone");
            }
        }

        public bool IsAutoAnswer
        {
            // Auto-answer mirrors the engine's dummy run flag.
            get { return Runner.Engine.IsDummyRun; }
        }

        public bool IsDebug
        {
            get
            {
                return Runner.Engine.MMDDebugRun;
            }
        }

        public bool IsRemoved
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "IsRemoved");
                return false;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "IsRemoved");
            }
        }

        /// <summary>
        /// Read-only for scripts; the runner sets it through InnerIsRestart, and it is false until
        /// then.
        /// </summary>
        public bool IsRestart
        {
            get { return mIsRestart; }
        }

        /// <summary>
        /// Write-only setter used by the runner, kept apart from the read-only IsRestart.
        /// </summary>
        public bool InnerIsRestart
        {
            set { mIsRestart = value; }
        }


        /// <summary>
        /// Always false: review mode is never reported.
        /// </summary>
        public bool IsReview
        {
            get { return false; }
        }

        /// <summary>
        /// Reads the same debug flag as IsDebug; setting it only reports that it is not supported
        /// and changes nothing.
        /// </summary>
        public bool IsTest
        {
            get
            {
                return this.IsDebug;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "IsTest");
            }
        }

        /// <summary>
        /// Gives an empty string, not null, when nothing has been asked yet.
        /// </summary>
        public string LastAsked
        {
            get 
            {
                if (Runner.LastAsked == null)
                    return string.Empty;
                return Runner.LastAsked.VarName;
            }
        }

        public DateTime LastAskedTime
        {
            get { return Runner.LastAskedTime; }
        }

        public int MaxOpcodesExecuted
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "MaxOpcodesExecuted");
                return -1;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "MaxOpcodesExecuted");
            }
        }

        public int MaxQuestionsOnReplay
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "MaxQuestionsOnReplay");
                return -1;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "MaxQuestionsOnReplay");
            }
        }

        public int MaxTestErrors
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "MaxTestErrors");
                return -1;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "MaxTestErrors");
            }
        }

        public string OriginName
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "OriginName");
                return string.Empty;
            }
        }

        public int PagesAnswered
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "PagesAnswered");
                return -1;
            }
        }

        public int PagesAsked
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "PagesAsked");
                return -1;
            }
        }

        public int RandomSeed
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "RandomSeed");
                return -1;
            }
        }

        /// <summary>
        /// Reports the engine's platform name; setting it only reports the attempt and keeps the
        /// value unchanged.
        /// </summary>
        public string Renderer
        {
            get { return Runner.Engine.DimensionsPlatform; }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "Renderer Cannot be Set");
            }
        }

        /// <summary>
        /// The respondent ID is the current subject's display device index, not a generated serial.
        /// </summary>
        public string RespondentID
        {
            get
            {
                return Runner.Engine.CurrentSubject.GetDisplayDeviceIndex();
            }
        }

        public int RespondentTimeZone
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "RespondentTimeZone");
                return -1;
            }

            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "RespondentTimeZone");
            }
        }

        public int ReversalSeed
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "ReversalSeed");
                return -1;
            }
        }

        public int RotationSeed
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "RotationSeed");
                return -1;
            }
        }

        public int Serial
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "Serial");
                return -1;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "Serial");
            }
        }

        /// <summary>
        /// Reports that it is not supported but still returns local machine time instead of a
        /// placeholder.
        /// </summary>
        public DateTime ServerTime
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "ServerTime");
                return DateTime.Now;
            }
        }

        public int ServerTimeZone
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "ServerTimeZone");
                return -1;
            }
        }

        /// <summary>
        /// Start time is the current subject's timestamp.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return Runner.Engine.CurrentSubject.TimeStamp;
            }
        }

        public int Timeouts
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "Timeouts");
                return 0;
            }
        }

        public bool UseKeyCodes
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "UseKeyCodes");
                return false;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "UseKeyCodes");
            }
        }

        public bool UsePlayerNavigation
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "UsePlayerNavigation");
                return false;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "UsePlayerNavigation");
            }
        }

        /// <summary>
        /// The nine user fields are plain script storage, starting as empty strings and accepting
        /// any value, null included.
        /// </summary>
        private string mUser1 = string.Empty;
        public string User1
        {
            get
            {
                return mUser1;
            }
            set
            {
                mUser1 = value;
            }
        }

        private string mUser2 = string.Empty;
        public string User2
        {
            get
            {
                return mUser2;
            }
            set
            {
                mUser2 = value;
            }
        }

        private string mUser3 = string.Empty;
        public string User3
        {
            get
            {
                return mUser3;
            }
            set
            {
                mUser3 = value;
            }
        }

        private string mUser4 = string.Empty;
        public string User4
        {
            get
            {
                return mUser4;
            }
            set
            {
                mUser4 = value;
            }
        }

        private string mUser5 = string.Empty;
        public string User5
        {
            get
            {
                return mUser5;
            }
            set
            {
                mUser5 = value;
            }
        }

        private string mUser6 = string.Empty;
        public string User6
        {
            get
            {
                return mUser6;
            }
            set
            {
                mUser6 = value;
            }
        }

        private string mUser7 = string.Empty;
        public string User7
        {
            get
            {
                return mUser7;
            }
            set
            {
                mUser7 = value;
            }
        }

        private string mUser8 = string.Empty;
        public string User8
        {
            get
            {
                return mUser8;
            }
            set
            {
                mUser8 = value;
            }
        }

        private string mUser9 = string.Empty;
        public string User9
        {
            get
            {
                return mUser9;
            }
            set
            {
                mUser9 = value;
            }
        }
        /// <summary>
        /// Returns a new empty property set on every read, so values written to it are lost.
        /// </summary>
        public IProperties BrowserCapabilities
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "BrowserCapabilities");
                return new DimProperties(Runner);
            }
        }

        /// <summary>
        /// Reports that it is not supported and returns null, so scripts must not index the result.
        /// </summary>
        public object[] DataEntryMode
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "DataEntryMode");
                return null;
            }
        }

        /// <summary>
        /// Always reports phone mode.
        /// </summary>
        public DimEnums.InterviewModes InterviewMode
        {
            get
            {
                return DimEnums.InterviewModes.imPhone;
            }
        }

        public object[] Origin
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimInterviewInfo", "Origin");
                return null;
            }
        }
        #endregion
    }
}
