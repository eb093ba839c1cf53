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
        private DimScriptDocument mDocument = null;
        private DimScriptRunner mRunner = null;
        private readonly ExecutePage mCurrPage = new ExecutePage();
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
        /// script ops.
        /// </summary>
        protected override void SurveyLoaded()
        {
            base.SurveyLoaded();
            mRunner = null;
            mDocument = null;
            byte[] ops = mSurvey.GetMDDScriptOpsCompressedBytes();
            if (ops != null && ops.Length > 0)
            {
                mDocument = DimScriptDocument.CreateFromCompressedBytes(ops);
            }
            else
            {
                DoEmulatorMessage("Dimensions script ops missing in survey");
            }
        }

        /// <summary>
        /// Each subject gets a runner of its own, made once the engine has set the subject up: the
        /// runner's questions (which take the subject's saved answers) become the engine's
        /// questions, so the answers the form and the scripts give are the ones saved.
        /// </summary>
        protected override void InnerReset(bool inResetSubject)
        {
            base.InnerReset(inResetSubject);
            if (mDocument != null)
            {
                ClearmQuestions();
                mRunner = new DimScriptRunner(null, (inSavePoint, inContinuation) => mRunner.Run(inSavePoint, inContinuation),
                    mCloseAction, mDocument, this, Rand.Next());
                mCurrPage.Questions.Clear();
            }
        }

        /// <summary>
        /// Forward and back are the script's: the page shown must pass the engine's checks
        /// (required answers, validations) before the runner finishes it and runs on to the next
        /// page it asks (a page that does not pass shows its questions' error messages, as the
        /// engine's own pages do), or the runner returns to the save point of the page before.
        /// Either way the form is given the runner's questions as the current page. A script that
        /// asks nothing more ends the survey (-2). Other moves are the engine's.
        /// </summary>
        public override int BeforeUpdatePageIndex(IdxChangeEventArgs e)
        {
            int retVal = base.BeforeUpdatePageIndex(e);
            if (mRunner != null)
            {
                switch (e.NavDir)
                {
                    case eNavDir.Next:
                        if (!CanExitPage(e))
                        {
                            string reason;
                            UpdateErrorMessages(out reason);
                            if (reason != string.Empty)
                            {
                                e.Reason = reason;
                            }
                            e.Cancel = true;
                            return -6;
                        }
                        mRunner.GoNext();
                        mRunner.Run(null);
                        SetPageFromRunner();
                        retVal = mRunner.RunArgs.outEOS ? -2 : -6;
                        break;
                    case eNavDir.Back:
                        mRunner.GoBack();
                        SetPageFromRunner();
                        retVal = -6;
                        break;
                }
            }
            return retVal;
        }

        /// <summary>The end of the script is the end of the survey: the engine's own pages are not moved through.</summary>
        public override int UpdatePageIndex(IdxChangeEventArgs e, bool pushNavEvent)
        {
            return mRunner != null && mRunner.RunArgs.outEOS ? -2 : base.UpdatePageIndex(e, pushNavEvent);
        }

        private void SetPageFromRunner()
        {
            mCurrPage.Questions.Clear();
            mCurrPage.Questions.AddRange(mRunner.CurrExeQuestions);
        }

        #region Script page
        /// <summary>The page the script asked last (DimQuestion.UpdatePage rebuilds it in place).</summary>
        public override ExecutePage CurrPage
        {
            get { return mRunner != null ? mCurrPage : base.CurrPage; }
        }

        public override int CurrentPageIndex
        {
            get { return mRunner != null ? mRunner.PageIndex : base.CurrentPageIndex; }
        }

        public override int VisiblePageIndex
        {
            get { return mRunner != null ? CurrentPageIndex : base.VisiblePageIndex; }
        }

        /// <summary>A script has no page count of its own: its number of operations stands for it.</summary>
        public override int PagesCount
        {
            get { return mRunner != null ? mRunner.PagesCount : base.PagesCount; }
        }

        public override int VisiblePagesCount
        {
            get { return mRunner != null ? PagesCount : base.VisiblePagesCount; }
        }
        #endregion
    }
}
