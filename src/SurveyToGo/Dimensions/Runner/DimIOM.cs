using System;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimIOM : DimBaseObject, IInterview
    {
        public DimIOM(DimScriptRunner inRunner) 
            : base(inRunner)
        {
        }


        private DimNavigations mNavigations = null;
        private DimQuestions mQuestions = null;
        private DimQuestions mPages = null;
        private DimInterviewInfo mInterviewInfo = null;
        private DimLabels mBanners = null;
        private DimRunner.ScriptRun.DimSavePoints mSavePoints = null;
        private DimLabels mErrors = null;
        private DimDefaultStyles mDefaultStyles = null;
        private bool? mMustAnswer = null;
        private DimInterviewSampleRecord mSampleRecord = null;
        private DimRunner.BaseObjects.MDM.DimMDM mMDM = null;
        private DimProperties mProperties = null;
        private string mContext = "";
        private Quota.DimQuotaEngine mQuotaEngine = null;

        public string Context
        {
            get
            {
                return mContext;
            }
            set
            {
                mContext = value;
            }
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Questions";
        }

        #region IInterview Members

        public bool AutoSelectOther
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "AutoSelectOther");
                return false;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "AutoSelectOther");
            }
        }

        public string BannerTemplate
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "BannerTemplate");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "BannerTemplate");
            }
        }

        /// <summary>
        /// Checked on the field directly so asking whether banners exist never creates the
        /// collection.
        /// </summary>
        public bool HasBanners
        {
            get 
            {
                return (mBanners != null && mBanners.Count > 0);
            }
        }

        /// <summary>
        /// Collections below are created lazily on first access and then reused, so state set
        /// through them persists for the interview.
        /// </summary>
        public ILabels Banners
        {
            get 
            {
                if (mBanners == null)
                {
                    mBanners = new DimLabels(this);
                }
                return mBanners;
            }
        }

        public IDefaultStyles DefaultStyles
        {
            get 
            {
                if (mDefaultStyles == null)
                {
                    mDefaultStyles = new DimDefaultStyles(Runner);
                }
                return mDefaultStyles;
            }
        }

        public string ErrorTemplate
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "ErrorTemplate");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "ErrorTemplate");
            }
        }

        public ILabels Errors 
        {
            get
            {
                if (mErrors == null)
                {
                    mErrors = new DimLabels(this);
                }
                return mErrors;
            }
      }

        public DimRunner.Interfaces.MDM.IDocument MDM
        {
            get 
            {
                if (mMDM == null)
                {
                    mMDM = new DimRunner.BaseObjects.MDM.DimMDM(Runner);
                }
                return mMDM;
            
            }
        }

        public DimEnums.GlobalQuestionPositions GlobalQuestionPos
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "GlobalQuestionPos");
                return DimEnums.GlobalQuestionPositions.gqpTop; ;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "GlobalQuestionPos");
            }
        }

        public DimEnums.GlobalQuestionPositions GlobalQuestionPosition
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "GlobalQuestionPosition");
                return DimEnums.GlobalQuestionPositions.gqpTop; ;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "GlobalQuestionPosition");
            }
        }

        /// <summary>
        /// Unsupported members report themselves and return a new placeholder object each time, so
        /// nothing set on it is kept.
        /// </summary>
        public IBlackHole GlobalQuestions
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "GlobalQuestions");
                return new DimBlackHole(Runner, "GlobalQuestions");
            }
        }

        public string GridTemplate
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "GridTemplate");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "GridTemplate");
            }
        }

        public IInterviewInfo Info 
        { 
            get
            {
                if (mInterviewInfo == null)
                {
                    mInterviewInfo = new DimInterviewInfo(this);
                }
                return mInterviewInfo;
            }
        }

        public DimEnums.InterviewStatus InterviewStatus
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "InterviewStatus");
                return DimEnums.InterviewStatus.isIdle;
            }
        }

        public string LabelType
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "LabelType");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "LabelType");
            }
        }

        /// <summary>
        /// A current language ID of -1 is resolved through the survey language list; if no language
        /// has that ID the result is an empty string.
        /// </summary>
        public string Language
        {
            get
            {
                if (Runner.Engine.Survey.CurrentLanguageID == -1)
                {
                    Logic.SurveyLanguage lang = Runner.Engine.Survey.SurveyLanguages.GetByID(-1);
                    if (lang != null)
                        return lang.DimName;
                    else
                        return "";
                }

                return Runner.Engine.GetCurrentLanguageDimName();
            }
            // The value is tried first as a language name and, only if that fails, as a network
            // language code.
            set
            {
                if (!Runner.Engine.SetLanguageByDimName(value))
                    Runner.Engine.SetLanguageByNetCode(value);
            }
        }

        public string LayoutTemplate
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "LayoutTemplate");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "LayoutTemplate");
            }
        }

        /// <summary>
        /// Reads the UI culture of the calling thread, so the value follows whichever thread runs
        /// the script.
        /// </summary>
        public int Locale
        {
            get
            {
                return System.Threading.Thread.CurrentThread.CurrentUICulture.LCID;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "Setting Locale is not allowed");
            }
        }

        public void Log(string Message)
        {
            Log(Message, DimEnums.LogLevels.lgScript);
        }

        /// <summary>
        /// Level is ignored; every message goes to the emulator message output.
        /// </summary>
        public void Log(string Message, DimEnums.LogLevels Level)
        {
            Runner.DoEmulatorMessage(Message);
        }

        public object MessagesDocument
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "MessagesDocument");
                return new DimBlackHole(Runner, "MessageDocument");
            }
        }

        /// <summary>
        /// An unset value reads as true, so questions must be answered until a script sets this to
        /// false.
        /// </summary>
        public bool MustAnswer
        {
            get
            {
                if (!mMustAnswer.HasValue)
                    return true;
                return mMustAnswer.Value;
            }
            set
            {
                mMustAnswer = value;
            }
        }

        public string NavBarTemplate
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "NavBarTemplate");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "NavBarTemplate");
            }
        }

        public INavigations Navigations
        {
            get
            {
                if (mNavigations == null)
                {
                    mNavigations = new DimNavigations(this);
                }
                return mNavigations;

            }
        }

        public IBlackHole NextPage
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "NextPage");
                return new DimBlackHole(Runner, "NextPage");
            }
        }

        public IBlackHole Objects
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "Objects");
                return new DimBlackHole(Runner, "Objects");
            }
        }

        public DimEnums.OffPathDataModes OffPathDataMode
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "OffPathDataMode");
                return DimEnums.OffPathDataModes.dmClearOnComplete;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "OffPathDataMode");
            }
        }

        public IQuestions Pages
        {
            get
            {
                if (mPages == null)
                {
                    mPages = new DimQuestions(Runner);
                }
                return mPages;
            }
        }

        public string ProjectName
        {
            get
            {
                return Runner.Engine.Survey.mName;
            }
        }

        public IProperties Properties
        {
            get 
            {
                if (mProperties == null)
                {
                    mProperties = new DimProperties(Runner);
                }
                return mProperties;
            }
        }

        public string QuestionTemplate
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "QuestionTemplate");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "QuestionTemplate");
            }
        }

        public IQuestions Questions
        {
            get
            {
                if (mQuestions == null)
                {
                    mQuestions = new DimQuestions(Runner);
                }
                return mQuestions;
            }
        }

        public object QuotaEngine
        {
            get
            {
                if (mQuotaEngine == null)
                {
                    mQuotaEngine = new Quota.DimQuotaEngine(Runner);
                }
                return mQuotaEngine;
            }
        }

        public string RoutingContext
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "RoutingContext");
                return string.Empty;
            }
        }

        public IInterviewSampleRecord SampleRecord
        {
            get
            {
                if (mSampleRecord == null)
                {
                    mSampleRecord = new DimInterviewSampleRecord(this);
                }
                return mSampleRecord;
            }
        }

        public ISavePoints SavePoints
        {
            get
            {
                if (mSavePoints == null)
                {
                    mSavePoints = new DimRunner.ScriptRun.DimSavePoints(Runner);
                }
                return mSavePoints;
            }
        }

        public string SessionToken
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "SessionToken");
                return string.Empty;
            }
        }

        /// <summary>
        /// Returning false keeps this object from being saved by any object other than itself.
        /// </summary>
        public override bool SaveByStranger
        {
            get
            {
                return false;
            }
        }

        public void SnapForward()
        {
            Runner.DoEmulatorNotImplemented("DimIOM", "SnapForward");
        }

        public void Suspend()
        {
            Runner.DoEmulatorNotImplemented("DimIOM", "Suspend");
        }

        public void Terminate()
        {
            Terminate(0);
        }

        public void Terminate(int inSignal)
        {
            Terminate(inSignal, true);
        }

        public void Terminate(int inSignal, bool inWriteData)
        {
            Terminate(inSignal, inWriteData, DimEnums.TerminateStatus.tsScriptStopped);
        }

        /// <summary>
        /// Records the signal on the current subject, then marks the run as terminating before
        /// acting on the signal. Setting the signal is wrapped in an empty catch so a failure
        /// there, for example when no subject is current, never blocks the termination itself.
        /// inWriteData and inStatus are accepted but not read here.
        /// </summary>
        public void Terminate(int inSignal, bool inWriteData, DimEnums.TerminateStatus inStatus)
        {
            try
            {
                Runner.Engine.CurrentSubject.MDDTerminatSignal = inSignal;
            }
            catch { }

            Runner.RunArgs.outIsTerminating = true;
            // Signals not listed below, including 0 from the parameterless overload, only set the
            // terminating flag and the recorded signal; no subject action is taken.
            switch (inSignal)
            {
                case 1:		// 1: the interview is submitted
                    {
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.SubmitSubject();
                        break;
                    }
                case 2:		// 2: the person won't come back later, finished, must be submitted
                    {
                        // Clears the visited flag on every question of the current page before
                        // stopping, so those answers are not treated as visited when the subject
                        // is stopped.
                        foreach (SurveyToGo.ExecuteEngines.ExecuteQuestion eq in Runner.Engine.CurrPage.Questions)
                        {
                            eq.CurrSubjectAnswer.Visited = false;
                        }                        
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.StopSubject();
                        break;
                    }
                case 3:		// 3: the person will come back later
                    {
                        // no problem if this happens...this happens in a live survey when a continue is used
                        break;
                    }
                case 4:		// 4: the person won't come back later, to be deleted/disqualified
                    {
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.FilterSubject();
                        break;
                    }
                case 5:	// 5: the person won't come back later, to be set quota as filtered at client side
                    {
                        // The quota flag is set before filtering so the filter step can already
                        // see that the subject was filtered by quota.
                        Runner.Engine.CurrentSubject.FilteredByQuota = true;
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.FilterSubject();
                        break;
                    }
                case 6:		//6: end up on client side as completed. following interviewers should not be able to make any changes.
                    {
                        // The client-completion flag is set before submitting so it is present
                        // when the subject is submitted.
                        Runner.Engine.CurrentSubject.WasManuallyCompletedOnClient = true;
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.SubmitSubject();
                        break;
                    }
                case 7:	// 7: the person won't come back later, and mark as 'filtered and processed'
                    {
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.FilterSubject();
                        break;
                    }
                // Cancels rather than stops or filters the subject; 999 takes the same path, while
                // 998 stops instead.
                case 666:		// 666: Kill the interview, making it unrecoverable
                    {
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.CancelSubject();
                        break;
                    }
                case 998:		// 998: Error
                    {
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.StopSubject();
                        break;
                    }
                case 999:	// 999: Error
                    {
                        Runner.Engine.UserAccesiableUserLogic.ExecutionMgr.CancelSubject();
                        break;
                    }
            }
        }

        public IBlackHole Texts
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "Texts");
                return new DimBlackHole(Runner, "Texts");
            }
        }

        public IBlackHole Title
        {
            get 
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "Title");
                return new DimBlackHole(Runner, "Title");
            }
        }

        public string Version
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimIOM", "Version");
                return string.Empty;
            }
        }

        /// <summary>
        /// Only children that were created are saved, plus the current language, which the restore
        /// step expects under the "Language" key.
        /// </summary>
        public override DimSaveableData Save()
        {
            var data = base.Save();

            if (mNavigations != null)
                data["Navigations"] = mNavigations.Save();

            if (mQuestions != null)
                data["Questions"] = mQuestions.Save();

            data["Language"] = this.Language;

            return data;
        }

        /// <summary>
        /// Child objects are restored only if they already exist; objects not yet created stay lazy
        /// and are built fresh on first access.
        /// </summary>
        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);

            // If navigations exist but the saved data has none, the instance is dropped and will
            // be recreated empty on next access.
            if (mNavigations != null && inRestoreInformation.ContainsKey("Navigations"))
                mNavigations.Restore((DimSaveableData)inRestoreInformation["Navigations"]);
            else
                mNavigations = null;


            // Questions are never dropped; with no saved entry they are reset through the shared
            // empty save data instead.
            if (mQuestions != null)
            {
                if (inRestoreInformation.ContainsKey("Questions"))
                    mQuestions.Restore((DimSaveableData)inRestoreInformation["Questions"]);
                else
                    mQuestions.Restore(DimSaveableData.sEmpty);
            }

            // Language is set only when it differs, ignoring case, to avoid a needless language
            // switch. A missing "Language" key makes the cast give null, and Equals with null
            // returns false, so the setter then runs with null.
            if (!this.Language.Equals((string)inRestoreInformation["Language"], StringComparison.InvariantCultureIgnoreCase))
                this.Language =  (string)inRestoreInformation["Language"];
        }

        #endregion
    }
}
