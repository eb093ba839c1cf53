using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Per-question statistics; only the on/off-path members are backed by the question, the
    /// counters are not supported and return -1.
    /// </summary>
    public class DimQuestionInfo : DimBaseObject, IQuestionInfo
    {
        /// <summary>
        /// No default member: the object has no value of its own.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "";
        }

        private DimQuestion mQuestion;

        public DimQuestionInfo(DimQuestion inQuestion)
            : base(inQuestion)
        {
            mQuestion = inQuestion;
        }

        /// <summary>
        /// On path only when the question has an execution counterpart whose answer was given and
        /// is not null; a missing counterpart counts as off path.
        /// </summary>
        public bool IsOnPath
        {
            get
            {
                return mQuestion.ExecuteQuestion != null && mQuestion.ExecuteQuestion.WasAnsweredNotNull;
            }
        }

        /// <summary>
        /// Off-path responses come from the question's own response; an on-path question yields an
        /// empty value instead.
        /// </summary>
        public object OffPathCodedResponse
        {
            get
            {
                if (!IsOnPath)
                    // the answer is coded
                    return ((DimResponse)mQuestion.Response).GetCoded(false);
                else
                    // return an empty dvar
                    return new RunnerOperand(new ScriptableDvar(Runner, null));
            }
        }

        public object OffPathResponse
        {
            get
            {
                if (!IsOnPath)
                    // always true because the enums and text will get 'themed' when categorical
                    return ((DimResponse)mQuestion.Response).GetValue(false, ((DimResponse)mQuestion.Response).IsCategorical, mQuestion.InnerCategories);
                else
                    // return an empty dvar
                    return new RunnerOperand(new ScriptableDvar(Runner, null));
            }
            // The setter writes the question response whether or not the question is on path, and
            // the cast requires a RunnerOperand.
            set
            {
                mQuestion.Response.Value = (RunnerOperand)value;
            }
        }

        public int OnPathAnswerCount
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuestionInfo", "OnPathAnswerCount");
                return -1;
            }
        }

        #region IQuestionInfo Members


        public int AnswerCount
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuestionInfo", "AnswerCount");
                return -1;
            }
        }

        public int AskCount
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuestionInfo", "AskCount");
                return -1;
            }
        }

        public int ErrorCount
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuestionInfo", "ErrorCount");
                return -1;
            }
        }

        #endregion
    }
}
