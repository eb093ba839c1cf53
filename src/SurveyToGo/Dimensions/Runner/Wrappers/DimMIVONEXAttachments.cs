/*
 * Lets scripts test for a survey attachment by name. A null or empty result from the engine's
 * lookup counts as absent.
 */
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimSTGAttachments : DimWrapper
    {
        public DimSTGAttachments(DimScriptRunner inRunner) : base(inRunner) { }

        public bool HasAttachment(string inName)
        {
            return !string.IsNullOrEmpty(Runner.Engine.GetAttachmentByName(inName));
        }
    }
}
