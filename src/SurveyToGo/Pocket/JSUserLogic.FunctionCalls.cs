using System;

using EcmaScript.NET;

namespace SurveyToGo.Pocket
{
    public partial class JSUserLogic
    {
        #region Function calls
        /// <summary>
        /// Calls a function the script defines, with inParams as its arguments.
        /// inOptional: a function the script lacks is no error (outSuccess false); otherwise it throws.
        /// inExactParams: the function is called only when it declares exactly as many parameters as
        /// given, so that an older form of a callback (other parameters) is left for the caller to try.
        /// outAdHoc: the function failed and the error went to the survey's script-error report
        /// instead of the caller (only for optional calls).
        /// </summary>
        private object CallFunctionFull(string inFunctionName, bool inOptional, bool inExactParams, out bool outSuccess, out bool outAdHoc, params object[] inParams)
        {
            outSuccess = false;
            outAdHoc = false;
            object retVal = null;

            if (mMissingFuncs.ContainsKey(inFunctionName))
            {
                if (!inOptional)
                {
                    throw new MissingMethodException("ulscript", inFunctionName);
                }
                return null;
            }

            IFunction function = ScriptableObject.GetProperty(mScope, inFunctionName) as IFunction;
            if (function == null)
            {
                mMissingFuncs[inFunctionName] = true;
                if (!inOptional)
                {
                    throw new MissingMethodException("ulscript", inFunctionName);
                }
                return null;
            }

            object[] args = inParams ?? new object[0];
            if (inExactParams)
            {
                object length = function.Get("length", function);
                if (length == UniqueTag.NotFound || length is Undefined || Convert.ToInt32(length) != args.Length)
                {
                    return null;
                }
            }

            try
            {
                using (Context lJSContext = Context.Enter())
                {
                    if (mSurvey != null && mSurvey.IsDebug)
                        lJSContext.OptimizationLevel = -1;
                    retVal = function.Call(lJSContext, mScope, mScope, args);
                }
                outSuccess = true;
            }
            catch (Exception e)
            {
                if (!inOptional)
                {
                    throw;
                }
                outAdHoc = true;
                if (mSurvey != null)
                {
                    mSurvey.ReportScriptError(inFunctionName + " - " + e.Message, e.ToString());
                }
            }
            return retVal;
        }
        #endregion
    }
}
