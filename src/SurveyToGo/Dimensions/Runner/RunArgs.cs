using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Dimensions.Runner
{
    public class RunArgs
    {
        public bool outEOS;
        public IdxChangeEventArgs ioArgs = IdxChangeEventArgs.CreateEmptyArgs();
        public bool outQuotaResult;
        public int refJumpInfo;
        /// <summary>
        /// -1 means no filtered-out result has been set.
        /// </summary>
        public int outFilteredOut = -1;
        public bool outIsTerminating = false;
    }
}
