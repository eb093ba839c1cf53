using System;
using System.Collections.Generic;


namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// One function call frame: its entry position, name, calling script line and local variables,
    /// plus error-handling state.
    /// </summary>
    public class DimClosure : IDimSaveable
    {
        private Dictionary<string, RunnerVar> mVariables = null;
        private int mPosition;
        private string mName;
        private int mScriptLine;


        public int TempOnError;
        /// <summary>
        /// -1 means no error handler is set for this frame.
        /// </summary>
        public int OnError = -1;

        public Stack<int> ErrorPositionBefore = new Stack<int>();
        public DimClosure(int inPosition, string inName, int inScriptLine)
        {
            mPosition = inPosition;
            mName = inName;
            mScriptLine = inScriptLine;
        }

        internal string Name
        {
            get { return mName; }
        }

        /// <summary>
        /// Created on first use. Variable names match regardless of case, as script identifiers do.
        /// </summary>
        public Dictionary<string, RunnerVar> Variables
        {
            get
            {
                if (mVariables == null)
                {
                    mVariables = new Dictionary<string, RunnerVar>(StringComparer.InvariantCultureIgnoreCase);
                }
                return mVariables;
            }
        }

        public int ScriptLine
        {
            get
            {
                return mScriptLine;
            }
        }


        public int Position
        {
            get { return mPosition; }
        }

        #region IDimSaveable Members

        /// <summary>
        /// Constants are skipped. Each variable stores a copy under its own name and its nested
        /// state under the name plus a fixed suffix, and Restore reads both keys.
        /// </summary>
        public DimSaveableData Save()
        {
            DimSaveableData lRes = new DimSaveableData();
            if (mVariables != null)
            {
                foreach (KeyValuePair<string, RunnerVar> lPair in mVariables)
                {
                    if (!lPair.Value.IsConstant)
                    {
                        lRes[lPair.Key] = lPair.Value.Copy();
                        lRes[lPair.Key + "_DimSaveableData_"] = lPair.Value.Save();
                    }
                }
            }
            return lRes;
        }

        /// <summary>
        /// Only variables that exist now are considered; saved names with no current variable are
        /// not added. Keys are copied first because the loop replaces and removes entries. A
        /// non-constant variable that has no saved entry is removed, so variables declared after
        /// the save disappear.
        /// </summary>
        public void Restore(DimSaveableData inData)
        {
            if ((mVariables != null) && (mVariables.Keys.Count > 0))
            {
                string[] lNames = new string[mVariables.Keys.Count];
                mVariables.Keys.CopyTo(lNames, 0);
                foreach (string lName in lNames)
                {
                    if (inData.ContainsKey(lName))
                    {
                        mVariables[lName] = (RunnerVar)inData[lName];
                        mVariables[lName].Restore((DimSaveableData)inData[lName + "_DimSaveableData_"]);
                    }
                    else
                    {
                        RunnerVar lVal;
                        if (mVariables.TryGetValue(lName, out lVal) && (!lVal.IsConstant))
                        {
                            mVariables.Remove(lName);
                        }
                    }
                }
            }
        }

        public virtual bool SaveByStranger
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
