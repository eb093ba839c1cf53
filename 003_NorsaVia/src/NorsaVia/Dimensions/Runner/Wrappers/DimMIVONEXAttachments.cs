using NorsaVia.UserLogic;
using NorsaVia.Logic;

namespace NorsaVia.Dimensions.Runner.Wrappers
{
    public class DimMIVONEXAttachments : DimWrapper
    {
        public DimMIVONEXAttachments(DimScriptRunner inRunner) : base(inRunner) { }

        public bool HasAttachment(string inName)
        {
            // An attachment counts as present only when the engine returns a non-empty value for
            // the name.
            return !string.IsNullOrEmpty(Runner.Engine.GetAttachmentByName(inName));
        }
    }
}
