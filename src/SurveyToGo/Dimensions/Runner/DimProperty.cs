using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Named value holder; its default member is Value, so a bare reference reads the value.
    /// </summary>
    public class DimProperty : DimBaseObject, IProperty
    {
        private string mName;
        private object mValue;

        public DimProperty(DimScriptRunner inRunner, string inName, object inValue)
            : base(inRunner) 
        {
            mName = inName;
            mValue = inValue;
        }

        public override object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Value";
        }

        public void CopyTo(IProperty inProperty)
        {
            inProperty.Name = mName;
            inProperty.Value = mValue;
        }

        IProperty IProperty.Copy
        {
            get
            {
                // The copy passes the value through as it is, so a property may hold any type.
                return new DimProperty(Runner, Name, Value);
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}]:[{1}]", Name, Value);
        }
    }
}
