using System;

using EcmaScript.NET;
using EcmaScript.NET.Types.Cli;

using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// The top-level scope of a JavaScript survey script. What the script defines lives here;
    /// every other name is looked up on the script's implementation object (JSUserLogicImpl), so
    /// its public members act as the script's global functions and properties. The survey's
    /// questions are globals under their variable names.
    /// </summary>
    public class RootScope : ScriptableObject
    {
        #region Members
        private readonly JSUserLogicImpl mImpl;
        private readonly CliObject mImplObject;
        private IUserLogicSurveyInterface mSurvey;
        #endregion

        public RootScope(JSUserLogicImpl inImpl)
        {
            mImpl = inImpl;
            mImplObject = new CliObject(inImpl);
        }

        public void Init(IUserLogicSurveyInterface inSurvey)
        {
            mSurvey = inSurvey;
            if (inSurvey.Questions != null)
            {
                foreach (SurveyQuestion question in inSurvey.Questions)
                {
                    if (!string.IsNullOrEmpty(question.VariableName) && !mImplObject.Has(question.VariableName, mImplObject))
                    {
                        base.Put(question.VariableName, this, question);
                    }
                }
            }
        }

        public override string ClassName
        {
            get { return "RootScope"; }
        }

        public override object Get(string name, IScriptable start)
        {
            object retVal = base.Get(name, start);
            if (retVal == UniqueTag.NotFound)
            {
                retVal = mImplObject.Get(name, mImplObject);
            }
            return retVal;
        }

        public override bool Has(string name, IScriptable start)
        {
            return base.Has(name, start) || mImplObject.Has(name, mImplObject);
        }

        public override object Put(string name, IScriptable start, object value)
        {
            if (!base.Has(name, start) && mImplObject.Has(name, mImplObject))
            {
                return mImplObject.Put(name, mImplObject, value);
            }
            return base.Put(name, start, value);
        }
    }
}
