/*
 * Holds one name and value pair as two strings, set once by the constructor and exposed only
 * through read-only properties.
 */
using System.CodeDom.Compiler;

using SurveyToGo.UserLogic.Interfaces;


namespace SurveyToGo.ExecuteEngines
{
    public class VariableInfoLine
    {
        private string mName;
        public string Name
        {
            get { return mName; }
        }

        private string mValue;
        public string Value
        {
            get { return mValue; }
        }

        public VariableInfoLine(string inName, string inValue)
        {
            mName = inName;
            mValue = inValue;
        }
    }
}
