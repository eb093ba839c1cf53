using System;

using SurveyToGo.Dimensions.Script;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// The engine of a survey that runs as a Dimensions script: the survey's compiled script ops
    /// are loaded into a DimScriptRunner over this engine, and navigation follows the script.
    /// </summary>
    public class ScriptablePocketSurvey : PocketSurvey
    {
        #region Members
        private readonly Action<int> mCloseAction;
        private DimScriptRunner mRunner = null;
        #endregion

        /// <param name="inCloseAction">given to the runner, which calls it with the script's error count
        /// each time the count passes another hundred (may be null)</param>
        public ScriptablePocketSurvey(Action<int> inCloseAction)
        {
            mCloseAction = inCloseAction;
            SurveyExecutionProvider = new MDDScript(this);
        }

        public DimScriptRunner Runner
        {
            get { return mRunner; }
        }

        /// <summary>
        /// After the survey is loaded the script document is read from the survey's compressed
        /// script ops and a runner is made for it.
        /// </summary>
        protected override void SurveyLoaded()
        {
            base.SurveyLoaded();
            mRunner = null;
            byte[] ops = mSurvey.GetMDDScriptOpsCompressedBytes();
            if (ops != null && ops.Length > 0)
            {
                DimScriptDocument doc = DimScriptDocument.CreateFromCompressedBytes(ops);
                mRunner = new DimScriptRunner(null, (inSavePoint, inContinuation) => mRunner.Run(inSavePoint, inContinuation),
                    mCloseAction, doc, this, Rand.Next());
            }
            else
            {
                DoEmulatorMessage("Dimensions script ops missing in survey");
            }
        }

        /// <summary>
        /// Forward and back are the script's: the runner finishes the page shown and runs on to
        /// the next one it asks (which it has shown), or returns to the save point of the page
        /// before. Other moves are the engine's.
        /// </summary>
        public override int BeforeUpdatePageIndex(IdxChangeEventArgs e)
        {
            int retVal = base.BeforeUpdatePageIndex(e);
            if (mRunner != null)
            {
                switch (e.NavDir)
                {
                    case eNavDir.Next:
                        mRunner.GoNext();
                        mRunner.Run(null);
                        retVal = -6;
                        break;
                    case eNavDir.Back:
                        mRunner.GoBack();
                        retVal = -6;
                        break;
                }
            }
            return retVal;
        }
    }
}
