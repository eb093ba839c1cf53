using System;
using System.Text;
using System.Collections.Generic;
using System.Linq.Net20;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Call stack of closures. Only the innermost frame is saved and restored.
    /// </summary>
    public class DimClosures : IDimSaveable
    {
        private Stack<DimClosure> mClosures;

        public DimClosures()

        {
            mClosures = new Stack<DimClosure>();
        }

        public void Push(DimClosure inValue)
        {
            mClosures.Push(inValue);
        }

        public DimClosure Pop()
        {
            return mClosures.Pop();
        }

        /// <summary>
        /// Walks the frames from innermost outward. Each frame is paired with the line at which the
        /// next inner frame was called, and lines are shown 1-based. For example, a current line of
        /// 9 prints as "Line: 10" for the top frame.
        /// </summary>
        public string GetStackTrace(int inCurrScriptline)
        {
            StringBuilder lSB = new StringBuilder();
            int lLine = inCurrScriptline;
            foreach (DimClosure lClos in mClosures)
            {
                if (lLine != -1)
                {
                    lSB.AppendFormat("Function: {0} [Line: {1}]\r\n", lClos.Name, lLine + 1);
                }
                else
                {
                    lSB.AppendFormat("Function: {0} [Line: UNKNOWN]\r\n", lClos.Name);
                }
                lLine = lClos.ScriptLine;
            }
            return lSB.ToString();
        }

        public DimClosure Peek()
        {
            return mClosures.Peek();
        }

        #region IDimSaveable Members

        public DimSaveableData Save()
        {
            DimSaveableData lRes = new DimSaveableData();
            // Throws on an empty stack. The outer frames are not saved.
            lRes.Object = mClosures.Peek().Save();
            return lRes;
        }

        public void Restore(DimSaveableData inData)
        {
            // Null data, or data without an object, leaves the frame untouched.
            if ((inData != null) && (inData.Object != null))
            {
                mClosures.Peek().Restore((DimSaveableData)inData.Object);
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
