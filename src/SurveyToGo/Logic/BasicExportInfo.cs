/*
 * Base export record holding a variable name; ID and Text both default to VarName, and subclasses
 * override them.
 */
namespace SurveyToGo.Logic
{
    public class BasicExportInfo
    {

        private string mVarName;
        public string VarName
        {
            get { return mVarName; }
            set { mVarName = value; }
        }

        public virtual string ID
        {
            get { return VarName; }
        }

        public virtual string Text
        {
            get { return VarName; }
        }
    }
}
