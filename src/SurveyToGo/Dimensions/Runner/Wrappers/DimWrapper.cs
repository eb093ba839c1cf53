/*
 * Base for script-facing wrappers that have no default member and cannot be expanded. By default
 * they may be saved by a stranger, are not saveable and are not reused.
 */
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimWrapper : DimBaseObject
    {
        public DimWrapper(DimScriptRunner inRunner) : base(inRunner) 
        {
            // Restore runs from the base constructor with null as its data. A derived override
            // therefore sees its field initializers, but not its own constructor body.
            if (SupportsSaveable)
                Restore(null);
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs) { return ""; }

        //IDimScriptable
        public override IDimScriptable BaseScriptable { get { return this; } }

        public override bool IsExpandable
        {
            get { return false; }
        }

        public override bool SaveByStranger
        {
            get { return true; }
        }

        public virtual bool SupportsSaveable
        {
            get { return false; }
        }

        public virtual bool ReuseInstance
        {
            get { return false; }
        }
    }
}
