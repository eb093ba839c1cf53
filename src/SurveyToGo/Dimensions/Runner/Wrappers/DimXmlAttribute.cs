using System;
using System.Xml;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    /// <summary>
    /// Script view of one XML attribute: its name and its value. The default member is the value.
    /// </summary>
    public class DimXmlAttribute : DimBaseObject
    {
        private XmlNode mAttribute;

        public DimXmlAttribute(DimScriptRunner inRunner, XmlNode inAttribute) : base(inRunner) { mAttribute = inAttribute; }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Value";
        }

        public string Name
        {
            get { return mAttribute.Name; }
        }

        public string Value
        {
            get { return mAttribute.Value; }
        }
    }
}
