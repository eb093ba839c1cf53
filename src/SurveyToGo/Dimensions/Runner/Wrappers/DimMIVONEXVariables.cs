/*
 * Wraps engine variable collections for scripts. DimSTGVariablesRO offers lookups over an
 * IVariablesRO, and DimSTGVariables adds SetValue and Clear over an IVariables. The writable class
 * passes the same object to its base, so reads and writes act on one collection. The
 * single-argument constructors create a fresh collection instead of wrapping an existing one.
 */
using System;
using SurveyToGo.UserLogic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimSTGVariablesRO : DimWrapper
    {
        #region Constructors
        private IVariablesRO mVars;
        /// <summary>
        /// Asks the engine for a new variable set through CreateVars rather than wrapping one of
        /// the engine's named collections.
        /// </summary>
        public DimSTGVariablesRO(DimScriptRunner inRunner) : this(inRunner, inRunner.Engine.CreateVars()) { }
        public DimSTGVariablesRO(DimScriptRunner inRunner, IVariablesRO inVars) : base(inRunner) { mVars = inVars; }
        #endregion

        #region Members

        public DVar this[string inVariableName]
        {
            get
            {
                return mVars[inVariableName];
            }
        }

        public Int32 Count
        {
            get
            {
                return mVars.Count;
            }
        }

        public string[] Names
        {
            get
            {
                return mVars.Names;
            }
        }

        public string GetValue(string inName)
        {
            return mVars.GetValue(inName);
        }

        public bool IsDefined(string inVariableName)
        {
            return mVars.IsDefined(inVariableName);
        }

        /// <summary>
        /// Returns the wrapped collection object itself.
        /// </summary>
        public IVariablesRO InnerObject
        {
            get { return mVars; }
        }
        #endregion

    }

    public class DimSTGVariables : DimSTGVariablesRO
    {
        #region Constructors
        /// <summary>
        /// Holds the same instance as the base mVars, typed as IVariables so that writes are
        /// possible.
        /// </summary>
        private IVariables mVarsInfo;
        /// <summary>
        /// Starts from a new VariableInfo constructed with false rather than from an engine
        /// collection.
        /// </summary>
        public DimSTGVariables(DimScriptRunner inRunner) : this(inRunner,new VariableInfo(false)) { }
        public DimSTGVariables(DimScriptRunner inRunner,IVariables inVars) : base(inRunner, inVars) { mVarsInfo = inVars; }
        #endregion

        #region Members
        public void SetValue(string inName, string inValue) { mVarsInfo.SetValue(inName, inValue); }
        public void Clear(string inVariableName) { mVarsInfo.Clear(inVariableName); }
        #endregion
    }
}
