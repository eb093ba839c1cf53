/*
 * Runs a survey script as a stack machine over an operand stack. HandleOp runs one operation at a
 * time. RunOps walks a script's operation list until the script ends, HandleOp fails, Break is
 * set, or an Ask collects visible questions for a page. The constructor turns the survey's
 * questions, chapters and pages into variables of the Main closure, and CallFunction pushes a new
 * closure for each script function call. Run picks where to resume from mNextCommnd or a save
 * point; GoBack restores null states and replays the previous save point through the Go delegate.
 * Errors inside an operation are reported and then sent either to the script's error handler or
 * past the failing statement.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using SurveyToGo;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.Dimensions.Runner.Wrappers;
using DimRunner.ScriptRun;
using DimRunner.BaseObjects.CoreLib;
using DimRunner.BaseObjects.MDM;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Holds all interpreter state for one survey run; Save and Restore capture closures, IOM,
    /// random state and cached helper objects.
    /// </summary>
    public class DimScriptRunner : IDimSaveable
    {
        /// <summary>
        /// Callback signature used by Go with a save point and a continuation flag, the same shape
        /// as Run's parameters; Go always passes false.
        /// </summary>
        public delegate void GoDelegate(DimSavePoint inSavePoint, bool inContinuation);

        /// <summary>
        /// Event data for OnLineChange, holding the function name and line number given at
        /// construction.
        /// </summary>
        public class LineChangeEvents : EventArgs
        {
          string mFuncName;
          int mLine;

          public LineChangeEvents(string inFuncName, int inLine)
          {
              mFuncName = inFuncName;
              mLine = inLine;
          }
        }
        public event EventHandler<LineChangeEvents> OnLineChange;

        /// <summary>
        /// Carries outEOS back to the caller and ioArgs, whose Refresh the Break setter clears;
        /// RunOps and Go write outEOS, so this must not be null when a run starts.
        /// </summary>
        public RunArgs RunArgs {
          get {
            return mRunArgs;
          }
          set {
            mRunArgs = value;
          }
        }

        /// <summary>
        /// Casts the IOM's MDM category map to the runner's own map type.
        /// </summary>
        internal DimCategoryMap CatMap { get { return (DimCategoryMap)IOM.MDM.CategoryMap; } }
        public DimScriptRunner ParentRunner { get { return mParent; } }

        /// <summary>
        /// Invoked by Go with a save point; the constructor assigns it last.
        /// </summary>
        public GoDelegate mGoEvent;
        /// <summary>
        /// Operand stack shared by every operation and by nested function calls; binary operations
        /// pop their right operand before their left.
        /// </summary>
        MyStack<RunnerOperand> mStack = new MyStack<RunnerOperand>();
        private StringBuilder mCurrLog;
        private List<DimQuestion> mCurrQuestions;
        private List<ExecuteQuestion> mCurrExeQuestions;
        /// <summary>
        /// Questions registered through AddAsked; cleared whenever Ask starts a new page and used
        /// by UpdateTakeNullIntoAccountOverride.
        /// </summary>
        private List<DimQuestion> mAskedQuestions;
        /// <summary>
        /// Null-state snapshots: Run pushes one before recording each new save point, and GoBack
        /// restores one.
        /// </summary>
        private DimNullStates mNullStates;
        /// <summary>
        /// Seeded from the constructor argument; its state is saved and restored with the runner.
        /// </summary>
        private DimRandom mSurveyRandom;
        private DimDebug mDebug;
        private DimIOM mIOM;
        private DimScriptDocument mDocument;
        private ExecuteEngine mEngine;
        private DimGlobalFunctions mGlobalFunctions;
        private Dictionary<string, RunnerVar> mVariablesGlobal;
        /// <summary>
        /// Stack of call scopes; Main stays at the bottom and each script function call pushes one
        /// more on top.
        /// </summary>
        private DimClosures mClosures;
        /// <summary>
        /// Bottom closure named Main, which receives the IOM, question, chapter and page variables.
        /// </summary>
        private DimClosure mTopScope;
        private DimRunner.BaseObjects.CoreLib.DimErr mMDDError;
        private DimScriptConstants mMr;
        /// <summary>
        /// Where the next Run resumes: null until the first Run or after Reset, and set by
        /// GotoLabel, by a save point, or by RunOps when it stops on an Ask.
        /// </summary>
        private ExecutionInfo mNextCommnd;
        /// <summary>
        /// Occurrence counts per message id, so missing-insert and not-implemented messages are
        /// reported only the first time.
        /// </summary>
        private Dictionary<String, int> mRepeatError = new Dictionary<string,int>();
        private bool mHasSuperGrid;
        /// <summary>
        /// Set by Ask when the page has visible questions; RunOps leaves its loop on it and returns
        /// it.
        /// </summary>
        private bool mBreakOnAsk = false;
        /// <summary>
        /// Index of the running operation in the current script; function calls save it in their
        /// closure and restore it afterwards.
        /// </summary>
        private int mCurrPos;
        /// <summary>
        /// Starts at -1 so that the first Run without a save point makes it 0.
        /// </summary>
        private int mPageIndex =-1;
        /// <summary>
        /// mErrorCount counts every operation error; mErrorRetries counts how many hundreds have
        /// already triggered mSendLogs.
        /// </summary>
        private int mErrorCount;
        private int mErrorRetries;
        private Action<int> mSendLogs;
        private bool mBreak;
        /// <summary>
        /// mCurrLineActual follows every operation HandleOp runs; mCurrLineNoInternal follows only
        /// operations run while no internal call is active.
        /// </summary>
        private int mCurrLineActual;
        private int mCurrLineNoInternal;
        private DimQuestion mLastAsked;
        private DateTime mLastAskedTime;
        private Dictionary<string, IDimScriptable> mObjects;
        /// <summary>
        /// Shared operands pushed for Null and Empty, and used in place of null or missing results.
        /// </summary>
        private RunnerOperand mNull;
        private RunnerOperand mEmpty;
        private DimScriptRunner mParent;
        private RunArgs mRunArgs;
        private bool mStepMode;
        /// <summary>
        /// True while CallFunction runs a function with inIsInternalCall, which lets RunOps keep
        /// going even if Break was already set on entry.
        /// </summary>
        private bool mInternalCall;
        /// <summary>
        /// Text of the last member get, added to error reports; HandleOp resets it for every
        /// operation.
        /// </summary>
        private string mDebugTrace;

        /// <summary>
        /// Pushes Main onto the closure stack first, because AddAssignableVariable writes into
        /// whichever closure is on top. The globals mr, Err and Debug then go into a
        /// case-insensitive dictionary. After that, IOM, the questions, the chapters and the pages
        /// become Main variables and are added to the IOM collections.
        /// </summary>
        public DimScriptRunner(DimScriptRunner inParent, GoDelegate inGoEvent, Action<int> inSendLogs, DimScriptDocument inScript, ExecuteEngine inEngine, int inRandomSeed)
        {
            mParent = inParent;
            mRunArgs = new RunArgs();
            mNull = new RunnerOperand(this, null);
            mEmpty = new RunnerOperand(this, null);

            mNullStates = new DimNullStates(this);
            mTopScope = new DimClosure(0, "Main", 0);
            mClosures = new DimClosures();
            mClosures.Push(mTopScope);
            mDocument = inScript;
            mEngine = inEngine;
            mSurveyRandom = new DimRandom(this, inRandomSeed);
            mGlobalFunctions = new DimGlobalFunctions(this);
            mIOM = new DimIOM(this);
            mDebug = new DimDebug(this);

            mCurrQuestions = new List<DimQuestion>();
            mCurrExeQuestions = new List<ExecuteQuestion>();
            mAskedQuestions = new List<DimQuestion>();
            mMr = new DimScriptConstants(this);
            mMDDError = new DimRunner.BaseObjects.CoreLib.DimErr(this);
            mErrorCount = 0;
            mRepeatError = new Dictionary<string, int>();
            mSendLogs = inSendLogs;
            mVariablesGlobal = new Dictionary<string, RunnerVar>(StringComparer.InvariantCultureIgnoreCase);
            mObjects = new Dictionary<string, IDimScriptable>();
            // Resets a static counter shared by every DimQuestion, so indexes start from zero for
            // each new runner.
            DimQuestion.sIndex = 0;


            AddGlobalVariable("mr", new RunnerOperand(mMr));
            AddGlobalVariable("Err", new RunnerOperand(mMDDError));
            AddGlobalVariable("Debug", new RunnerOperand(mDebug));

            AddAssignableVariable("IOM", new RunnerOperand(mIOM));


            // Each question name in the document is resolved against the survey's question list.
            Questions CompositeQuestions = mEngine.Survey.Questions;
            
            
            foreach (string s in mDocument.Questions)
            {
              DimQuestion val = DimQuestion.FromQuestionVarName(this, s, CompositeQuestions);
              AddAssignableVariable(s, new RunnerOperand(val));
              ((DimQuestions)mIOM.Questions).Add(val);
            }

            // Chapter names are resolved against every subchapter of the root chapter.
            ArrayList subChapters = mEngine.Survey.RootChapter.GetAllSubChapters();
            foreach (string q in mDocument.Chapters)
            {
              DimQuestion val = DimQuestion.FromChapterVarName(this, q, subChapters);
              AddAssignableVariable(q, new RunnerOperand(val));
              ((DimQuestions)mIOM.Questions).Add(val);
            }


            // Pages come after questions and chapters because each page looks up its questions in
            // VariablesLocal; a page naming an unregistered question throws KeyNotFoundException
            // here.
            foreach (DimPage page in mDocument.Pages)
            {
              var pageQuestion = new DimQuestionPage(this, null, page);
              AddAssignableVariable(page.Name, new RunnerOperand(pageQuestion));
              ((DimQuestions)mIOM.Questions).Add(pageQuestion);
              ((DimQuestions)mIOM.Pages).Add(pageQuestion);
              foreach (string q in page.Questions)
              {
                pageQuestion.Add((DimQuestion)VariablesLocal[q].Op.ToScriptable);
              }
              
            }
            this.DoEmulatorMessage("Running Dimension SurveyID: " + mEngine.Survey.ID.ToString());

            ((DimSavePoints)mIOM.SavePoints).AddSavePoint(new DimQuestion(this, null, "_stgSurveyStart_", null), ExecutionInfo.EmptyArgs, 0);
            // The initial save point, with a placeholder question, empty execution info and page
            // 0, is recorded before the delegate is stored.
            mGoEvent = inGoEvent;
        }

        /// <summary>
        /// Returns a helper object for a recognized name, matched case-insensitively. A recognized
        /// object is cached under the exact text given only when its ReuseInstance is true. Later
        /// calls with the same spelling then get the same instance, while a different letter case
        /// misses the cache and builds another.
        /// </summary>
        public IDimScriptable CreateObject(string inText)
        {
            IDimScriptable retVal = null;

            if (!mObjects.TryGetValue(inText, out retVal))
            {
                switch (inText.ToLower())
                {
                    case "lorbenix.soundrec":
                        retVal = new DimSoundRec(this);
                        break;
                    case "lorbenix.subject":
                        retVal = new DimSTGSubject(this);
                        break;
                    case "lorbenix.attachments":
                        retVal = new DimSTGAttachments(this);
                        break;
                    case "lorbenix.quotas":
                        retVal = new DimSTGQuotas(this);
                        break;
                    case "lorbenix.childmgr":
                        retVal = new DimChildMgr(this);
                        break;
                    case "lorbenix.variables":
                        retVal = new DimSTGVariables(this);
                        break;
                    case "lorbenix.general":
                        retVal = new DimGeneral(this);
                        break;
                    case "lorbenix.database":
                        retVal = new DimDatabase(this);
                        break;
                    case "lorbenix.ui":
                        retVal = new DimUI(this);
                        break;
                    case "lorbenix.timers":
                        retVal = new DimTimers(this);
                        break;
                    case "lorbenix.task":
                        retVal = new DimSTGTask(this);
                        break;
                    case "lorbenix.parent":
                        retVal = new DimParent(this);
                        break;
                    case "lorbenix.xmldocument":
                        retVal = new DimXmlDocument(this);
                        break;
                    default:
                        retVal = null;
                        break;
                }

                if (retVal == null)
                {
                    DoEmulatorMessage(String.Format("CreateObject was called. This is not supported. Using this call may result in unexpected results.Called: {0}", inText));
                    // Unknown names are never cached, so every such call builds a new placeholder
                    // and logs the warning again.
                    retVal = new DimBlackHole(this, inText);
                }
                else if(((DimWrapper)retVal).ReuseInstance)
                {
                    mObjects[inText] = retVal;
                }
            }
            return retVal;  
        }

        public SurveyToGo.Logic.DimensionsLogic.eStartRecording ShouldStartRecording { get; set; }


        public DimScriptDocument Document { get { return mDocument; } }

        /// <summary>
        /// Setting Break to either value also turns off Refresh on the current ioArgs when they
        /// exist.
        /// </summary>
        public bool Break { get { return mBreak; } set { mBreak = value; if (mRunArgs != null && mRunArgs.ioArgs != null) { mRunArgs.ioArgs.Refresh = false; } } }
        public DimGlobalFunctions GlobalFunctions { get { return mGlobalFunctions; } }
        public DimDebug Debug { get { return mDebug; } }
        public DimIOM IOM { get { return mIOM; } }
        public DimRunner.BaseObjects.CoreLib.DimErr Err { get { return mMDDError; } }
        internal ExecuteEngine Engine { get { return mEngine; } }
        internal DimClosure TopScope { get { return mTopScope; } }
        internal DimClosure CurrentScope { get { return mClosures.Peek(); } }


        /// <summary>
        /// Locals of the innermost closure only; during construction that closure is Main.
        /// </summary>
        internal Dictionary<string, RunnerVar> VariablesLocal { get { return mClosures.Peek().Variables; } }

        /// <summary>
        /// Looks in the innermost closure first and then in the globals, so a local shadows a
        /// global of the same name. Outer closures are not searched, so while a script function's
        /// closure is on top, Main's question variables are not found here.
        /// </summary>
        public bool TryGetVariable(string inName, out RunnerVar outRunnerVar)
        {
            return mClosures.Peek().Variables.TryGetValue(inName, out outRunnerVar) || mVariablesGlobal.TryGetValue(inName, out outRunnerVar);
        }
        public DimRandom SurveyRandom { get { return mSurveyRandom; } }
        public int PageIndex { get { return mPageIndex; } set { mPageIndex = value; } }
        public int LineIndexActual { get { return mCurrLineActual; } }
        public int LineIndexNoInternal { get { return mCurrLineNoInternal; } }
        public int OpIndex { get { return mCurrPos; } }
        public int PagesCount { get { return mDocument.MainScript.Operations.Count; } }
        public bool HasSuperGrid { get { return mHasSuperGrid; } set { mHasSuperGrid = value; } }

        /// <summary>
        /// Prefixes each message with the line of the operation HandleOp ran last.
        /// </summary>
        public void DoEmulatorMessage(string inMessage)
        {
            mEngine.DoEmulatorMessage(string.Format("Dimensions[{0}]: {1}", LineIndexActual, inMessage));
        }

        public void DoEmulatorMessage(DimQuestion inQuestion, string inMessage)
        {
            mEngine.DoEmulatorMessage(inQuestion !=null?inQuestion.ExecuteQuestion:null, string.Format("Dimensions[{0}]: {1}", LineIndexActual, inMessage));
        }

        /// <summary>
        /// Reports a missing insert, with the closure stack trace, only the first time its index is
        /// seen, but counts every occurrence; any exception is swallowed.
        /// </summary>
        internal void DoEmulatorMissingInsert(string inIndex)
        {
            try
            {
                string id = "MISSING_INSERT-" + inIndex;
                int val = 0;
                mRepeatError.TryGetValue(id, out val);
                if (val == 0)
                {
                    string stackTrace = mClosures.GetStackTrace(LineIndexActual);
                    DoEmulatorMessage(String.Format("StackTrace[{1}]: MissingInsert - [{0}] ", inIndex, stackTrace));
                }
                mRepeatError[id] = ++val;
            }
            catch { }
        }

        /// <summary>
        /// Same first-time-only reporting, keyed by parent and call name: two calls for X and Y log
        /// once and leave the count at 2. Unlike the missing-insert variant, exceptions here
        /// propagate.
        /// </summary>
        internal void DoEmulatorNotImplemented(string inParent, string inCall)
        {
            string id = inParent + "-" + inCall;
            int val = 0;
            mRepeatError.TryGetValue(id, out val);
            if (val == 0)
            {
                string stackTrace = mClosures.GetStackTrace(LineIndexActual);
                DoEmulatorMessage(String.Format("StackTrace[{2}]: Not implemented yet - [{0}::{1}] ", inParent, inCall, stackTrace));
            }
            mRepeatError[id] = ++val;
        }

        /// <summary>
        /// Falls back to UNKNOWN if there are no closures or if building the trace throws.
        /// </summary>
        public string CurrentStackTrace
        {
            get
            {
                string stackTrace = "UNKNOWN";
                try
                {
                    if (mClosures != null)
                    {
                        stackTrace = mClosures.GetStackTrace(LineIndexActual);
                    }
                }
                catch { }

                return stackTrace;
            }
        }

        /// <summary>
        /// Each cached object from CreateObject is stored under the name it was created with, next
        /// to the Closures, IOM and Random entries.
        /// </summary>
        public DimSaveableData Save()
        {
            DimSaveableData retVal = new DimSaveableData();
            DimSaveableData closures = mClosures.Save();
            retVal["Closures"] = closures;
            retVal["IOM"] = mIOM.Save();
            retVal["Random"] = mSurveyRandom.Save();

            foreach (var v in mObjects)
            {
                retVal[v.Key] = v.Value.Save();
            }
            return retVal;
        }


       /// <summary>
       /// Restores only the parts present in inData. Cached objects with no entry are dropped from
       /// the cache, so the next CreateObject builds them fresh. An exception while restoring
       /// objects is ignored and stops the object pass where it happened.
       /// </summary>
       public  void Restore(DimSaveableData inData)
        {
            if (inData.ContainsKey("Closures"))
                mClosures.Restore((DimSaveableData)inData["Closures"]);
            if (inData.ContainsKey("IOM"))
                mIOM.Restore((DimSaveableData)inData["IOM"]);
            if (inData.ContainsKey("Random"))
                mSurveyRandom.Restore((DimSaveableData)inData["Random"]);

            try
            {
                // Removals are collected first because the dictionary cannot change while its keys
                // are being enumerated.
                List<string> objsToremove = new List<string>();
                foreach (var v in mObjects.Keys)
                {
                    if (!inData.ContainsKey(v))
                        objsToremove.Add(v);
                    else
                        mObjects[v].Restore((DimSaveableData)inData[v]);
                }
                foreach (string v in objsToremove)
                {
                    mObjects.Remove(v);
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Adds to the case-insensitive global dictionary; Add throws on a duplicate name.
        /// </summary>
        private void AddGlobalVariable(string inName, RunnerOperand inObject)
        {
            mVariablesGlobal.Add(inName, new RunnerVar(inObject, true));
        }

        /// <summary>
        /// Adds to the innermost closure. It serves both Main's survey variables and function
        /// parameters, and Add throws if the name is already there.
        /// </summary>
        private void AddAssignableVariable(string inName, RunnerOperand inObject)
        {
            VariablesLocal.Add(inName, new RunnerVar(inObject, true));
        }

        /// <summary>
        /// Steps back one page: it clears the null override on asked questions, marks the
        /// navigation as previous, and runs the last asked question's post-ask steps. Then it
        /// restores the null states pushed by Run and replays the previous save point through Go.
        /// </summary>
        public void GoBack()
        {
            UpdateTakeNullIntoAccountOverride(false);
            mIOM.Navigations.LastSelected = DimEnums.NavigationTypes.nvPrev;
            if (LastAsked != null)
            {
                LastAsked.PostAsk();
                LastAsked.PostAskInner();
            }
            mNullStates.Restore();
            ((DimSavePoints)mIOM.SavePoints).GetPrevious().Go();
        }

        /// <summary>
        /// Stores the target position in mNextCommnd and asks the engine to advance; a later Run
        /// without a save point then records a save point and resumes at that position.
        /// </summary>
        public void GotoLabel(string inLabelName, int inPosition)
        {
            this.DoEmulatorMessage(string.Format("Performing GoTo to label[{0}])", inLabelName));
            mNextCommnd = new ExecutionInfo();
            mNextCommnd.Pos = inPosition;
            PerformingGoTo = true;
            mEngine.OnRequestAdvance();
        }

        /// <summary>
        /// Same preparation as GoBack for forward navigation, but it neither restores null states
        /// nor replays a save point.
        /// </summary>
        public void GoNext()
        {
            UpdateTakeNullIntoAccountOverride(false);
            mIOM.Navigations.LastSelected = DimEnums.NavigationTypes.nvNext;
            if (LastAsked != null)
            {
                LastAsked.PostAsk();
                LastAsked.PostAskInner();
            }
        }

        /// <summary>
        /// Clears outEOS and hands the save point to the delegate given at construction, always as
        /// a non-continuation; with no delegate nothing else happens.
        /// </summary>
        public void Go(DimSavePoint inSavePoint)
        {
            mRunArgs.outEOS = false;
            if (mGoEvent != null)
            {
                mGoEvent(inSavePoint, false);
            }

        }

        /// <summary>
        /// Without a save point, a non-continuation starts a new page. On the first run, or after
        /// Reset, mNextCommnd becomes empty. Otherwise the null states are pushed and a save point
        /// is recorded for mCurrQuestions[0] with a copy of the stop position. A save point
        /// replaces both the position and the page index. A continuation keeps mNextCommnd and
        /// requires Break to be off.
        /// </summary>
        public void Run(DimSavePoint inSavePoint, bool inContinuation = false)
        {

            if (!inContinuation)
            {
                if (inSavePoint == null)
                {
                    mPageIndex++;
                    if (mNextCommnd == null)
                    {
                        mNextCommnd = ExecutionInfo.EmptyArgs;
                    }
                    else
                    {
                        mNullStates.Push();
                        ((DimSavePoints)mIOM.SavePoints).AddSavePoint(mCurrQuestions[0], mNextCommnd.Copy(), mPageIndex);
                    }
                }
                else
                {
                    mNextCommnd = inSavePoint.ExecutionInfo;
                    mPageIndex = inSavePoint.PageIndex;
                }
            }
            else
            {
                if (mBreak)
                {
                    throw new Exception("Break is still on");
                }
            }
            // An empty function name means the stop was in the main script; otherwise the named
            // function's operations are run.
            DimScript toRun = String.IsNullOrEmpty(mNextCommnd.Func) ? mDocument.MainScript : mDocument.FindFunc(mNextCommnd.Func);

            // RunOps writes Pos and AskPoint into the info it gets and keeps that object as
            // mNextCommnd, so it is given Copy() rather than the object a save point holds.
            RunOps(toRun, mNextCommnd.Copy());
        }

        public List<ExecuteQuestion> CurrExeQuestions { get { return mCurrExeQuestions; } }
        public List<DimQuestion> CurrQuestions { get { return mCurrQuestions; } }
        public bool PerformingGoTo { get; set; }
        public bool IsLastAskedShown { get; set; }

        /// <summary>
        /// Setting it also records the time and tries to copy the question's full name to the
        /// current subject; any failure there, such as setting null, is ignored.
        /// </summary>
        public DimQuestion LastAsked { get { return mLastAsked; } internal set { mLastAsked = value; mLastAskedTime = DateTime.Now; try { Engine.CurrentSubject.MDDEndQuestion = value.FullName; } catch { } } }
        public DateTime LastAskedTime { get { return mLastAskedTime; } }

        /// <summary>
        /// Clears per-run state. With mNextCommnd null, the next Run starts from empty execution
        /// info without recording a save point. Closures, variables, the page index and save points
        /// are left as they are.
        /// </summary>
        public void Reset()
        {
            mErrorCount = 0;
            mErrorRetries = 0;
            mRepeatError = new Dictionary<string, int>();
            mNextCommnd = null;
            mCurrQuestions.Clear();
            mCurrExeQuestions.Clear();
            mAskedQuestions.Clear();
            mHasSuperGrid = false;
        }

        public bool StepMode { get { return mStepMode; } set { mStepMode = value; } }

        /// <summary>
        /// Runs operations from inInfo.Pos until the script ends, HandleOp fails, Break is set, or
        /// an Ask stops the page. On an Ask, the stop position is written into inInfo, which
        /// becomes mNextCommnd, and the method returns true. Exceptions from an operation never end
        /// the loop: they are reported and control moves to the error handler or to the next
        /// statement.
        /// </summary>
        private bool RunOps(DimScript inScript, ExecutionInfo inInfo)
        {
            try
            {
                bool ok = true;
                mRunArgs.outEOS = false;
                
                this.mCurrPos = inInfo.Pos;
                mBreakOnAsk = false;
                // Computed once on entry, so an internal call that starts while Break is already
                // set ignores Break for its whole run.
                bool overrideOnInternalCall = mInternalCall && mBreak;
                while ((!mBreak || overrideOnInternalCall) && ok && mCurrPos < inScript.Operations.Count)
                {
                    string error;
                    int newPos;
                    int oldPos = mCurrPos;
                    try
                    {
                        DimScriptOp op = inScript.Operations[mCurrPos];
                        if (!mInternalCall)
                        {
                            mCurrLineNoInternal = op.Line;
                        }
                        // HandleOp returns false only for an unknown opcode or a missing array
                        // variable, and that ends the loop.
                        ok = HandleOp(op, out error, out newPos);
                        if (ok)
                        {
                            // A jump gives an explicit position. Without one, the position
                            // advances only if the operation did not move mCurrPos itself.
                            // scBranchOnError with -3 sets mCurrPos directly, and that must not be
                            // followed by a step.
                            if (newPos != -1)
                            {
                                mCurrPos = newPos;
                            }
                            else
                            {
                                if (oldPos == mCurrPos)
                                {
                                    mCurrPos++;
                                }
                            }
                            // Checked after the position has moved, so mNextCommnd points at the
                            // operation after the one that asked.
                            if (mBreakOnAsk)
                            {
                                inInfo.Pos = mCurrPos;
                                inInfo.AskPoint = true;
                                mNextCommnd = inInfo;
                                break;
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Every operation error is counted, whether or not a handler takes it.
                        mErrorCount++;
                        string trace = mClosures.GetStackTrace(inScript.Operations[mCurrPos].Line);
                        string msg = "Script[{1}], OpCode[{0}]-[{3}], Error[{2}] DebugInfo:{5}";
                        
                        // Reflection calls wrap the real exception. A DimErrException inside means
                        // the script raised the error itself, so Err is left as set. Any other
                        // inner exception sets Err's description and number -1.
                        if (e is System.Reflection.TargetInvocationException)
                        {
                            if (e.InnerException is DimErr.DimErrException)
                                msg = "User Raised Error " + msg;
                            else
                            {
                                mMDDError.Description = e.InnerException.Message;
                                mMDDError.Number = -1;
                                msg = "Error Running " + msg;
                            }
                        }
                        else
                        {
                            msg = "Error Running " + msg;
                            mMDDError.Description = e.Message;
                            mMDDError.Number = -1;
                        }
                        // Format slots: 0 is the operation index, 1 the stack trace, 2 Err's
                        // description, 3 the opcode and 5 the debug trace or NA.
                        mMDDError.LineNumber = inScript.Operations[mCurrPos].Line;
                        string msgError = string.Format(msg, mCurrPos, trace, mMDDError.Description, inScript.Operations[mCurrPos].OpCode, mClosures.Peek().Name, String.IsNullOrEmpty(mDebugTrace) ? "NA" : mDebugTrace);
                        mEngine.ReportScriptError(String.Format("Dimensions[{0}] Error: {1}", LineIndexActual, msgError));

                        if (mEngine != null)
                        {
                            mEngine.OnScriptError(msgError);
                        }

                        // OnError -1 means no handler, -2 means resume at the next statement, and
                        // any other value is the handler's operation index.
                        if (CurrentScope.OnError != -1)
                        {
                            ok = true;
                            int oldLine = -1;
                            int errorPos = mCurrPos;
                            try
                            {
                                oldLine = inScript.Operations[mCurrPos].Line;
                            }
                            catch { }

                            int linePos = FindNextPos(inScript, oldLine);
                            // The resume position is pushed even for -2, and scBranchOnError with -3
                            // pops it to continue after the failing statement.
                            CurrentScope.ErrorPositionBefore.Push(linePos);
                            mCurrPos = CurrentScope.OnError;
                            // Resume next statement
                            if (mCurrPos == -2)
                            {
                                mCurrPos = linePos;
                                DoEmulatorMessage("Resuming after error to next statement");
                            }
                            else
                            {
                                // The handler is disabled while it runs, so an error inside the
                                // handler cannot jump back into it endlessly. scBranchOnError with -3
                                // puts it back from TempOnError.
                                CurrentScope.TempOnError = CurrentScope.OnError;
                                CurrentScope.OnError = -1;
                                DoEmulatorMessage(String.Format("Moving to error handler - old line {0} old pos {1} ", oldLine, errorPos));
                            }
                           
                        }
                        // Continue to next line
                        else
                        {
                            ok = true;
                            int oldLine = -1;
                            int errorPos = mCurrPos;
                            try
                            {
                                oldLine = inScript.Operations[mCurrPos].Line;
                            }
                            catch { }

                            mCurrPos = FindNextPos(inScript, oldLine);

                            // Sends logs once per hundred errors. At count 100, 100/100 is 1
                            // against 0 retries, so retries becomes 1 and mSendLogs gets 100;
                            // counts 101 to 199 also give 1 and send nothing. Only errors without
                            // a handler reach this check.
                            if (mErrorCount / 100 != mErrorRetries)
                            {
                                mErrorRetries++;
                                if (mSendLogs != null)
                                {
                                    mSendLogs(mErrorCount);
                                }
                            }
                        }
                    }
                }
                // End of survey is reported only when the script ran to its last operation without
                // being broken off or stopping on an Ask: a page asked last is still to be shown.
                mRunArgs.outEOS = (this.mCurrPos >= inScript.Operations.Count) && !mBreak && !mBreakOnAsk;
            }
            catch (System.Exception e)
            {
                // Exceptions that escape the per-operation handling are logged, the subject is
                // saved, and the exception is rethrown to the caller.
                this.DoEmulatorNotImplemented("Uncaught Exception", e.ToString());
                mEngine.UserAccesiableUserLogic.ExecutionMgr.SaveSubject();
                throw;
            }
            // True when the run stopped on an Ask; CallFunction does not use this value.
            return mBreakOnAsk;
        }

        /// <summary>
        /// Returns the first operation after mCurrPos that starts a new statement or belongs to
        /// another line. Reading past the end throws and is swallowed, so the result can equal the
        /// operation count, which ends RunOps.
        /// </summary>
        private int FindNextPos(DimScript inScript, int oldLine)
        {
            int linePos = mCurrPos+1;
            try
            {
                while (inScript.Operations[linePos].Line == oldLine && !inScript.Operations[linePos].IsNewStatement) 
                {
                    linePos++;
                }
            }
            catch { }
            return linePos;
        }

        /// <summary>
        /// Runs one operation against the operand stack. outNewPos stays -1 unless a branch jumps,
        /// while scBranchOnError with -3 moves mCurrPos directly. A false return, with outError
        /// set, makes RunOps stop.
        /// </summary>
        private bool HandleOp(DimOperation inOp, out string outError, out int outNewPos)
        {
            bool retVal = true;
            outError = string.Empty;
            outNewPos = -1;
            mDebugTrace = null;
            mCurrLineActual = inOp.Line;

            switch (inOp.OpCode)
            {
                // Constant operands are wrapped and pushed as they are.
                case eDimOpCode.scPushNumeric:
                case eDimOpCode.scPushReal:
                case eDimOpCode.scPushLiteral:
                case eDimOpCode.scPushBool:
                    {
                        IDimOperand operand = inOp.Operands[0];
                        mStack.Push(new RunnerOperand(this, operand));
                    }
                    break;
                case eDimOpCode.scPushCategorical:
                    {
                        IDimOperand operand = inOp.Operands[0];
                        RunnerOperand categories = new RunnerOperand(new ScriptableCategories(this, operand));
                        mStack.Push(categories);
                    }
                    break;
                case eDimOpCode.scPushNull:
                    mStack.Push(mNull);
                    break;
                case eDimOpCode.scPushEmpty:
                    mStack.Push(mEmpty);
                    break;
                // An unknown variable is not an error: an empty DVar is created in the innermost
                // closure, a message is logged, and the new variable is pushed.
                case eDimOpCode.scPushVariable:
                    {
                        IDimOperand varName = inOp.Operands[0];
                        RunnerVar runnerVar;
                        if (TryGetVariable(varName.ToString(), out runnerVar))
                        {
                            mStack.Push(runnerVar.Op);
                        }
                        else
                        {
                            DoEmulatorMessage(string.Format("PushVariable was called on empty variable [{0}] ", varName.ToString()));
                            VariablesLocal.Add(varName.ToString(), new RunnerVar(new RunnerOperand(this, DVar.Create()), false));
                            mStack.Push(VariablesLocal[varName.ToString()].Op);
                        }
                    }
                    break;
                // Indexes are popped last-written first: for a(1, 2), 2 goes to indexes[0] and 1
                // to indexes[1]. For objects with multiple indexers the loop runs from the end,
                // taking element 1 and then element 2 of that. Other objects use only indexes[0],
                // the last index written.
                case eDimOpCode.scPushArrayElement:
                    {
                        IDimOperand arrName = inOp.Operands[0];
                        RunnerVar arrVar;
                        int indexCount = (int)inOp.Operands[1].Value;
                        RunnerOperand[] indexes = new RunnerOperand[indexCount];
                        for (int i = 0; i < indexCount; i++)
                        {
                            indexes[i] = mStack.Pop();
                        }
                        if (TryGetVariable(arrName.ToString(), out arrVar))
                        {
                            // A variable holding Null or Empty yields an empty DVar instead of an
                            // error.
                            if (!arrVar.Op.IsNullOrEmpty)
                            {
                                RunnerOperand element = null;
                                IDimScriptable scriptable = arrVar.Op.ToScriptable;
                                if (scriptable is DimBaseObject && ((DimBaseObject)scriptable).SupportsMultipleIndexers)
                                {
                                    element = arrVar.Op;
                                    for (int i = indexes.Length - 1; i >= 0; i--)
                                    {
                                        element = element.ToScriptable.CallGetMember(string.Empty, new RunnerOperand[] { indexes[i] });
                                    }
                                }
                                else
                                {
                                    element = scriptable.CallGetMember(string.Empty, new RunnerOperand[] { indexes[0] });
                                }
                                mStack.Push(element);
                            }
                            else
                            {
                                DoEmulatorMessage(string.Format("PushArrayElement was called on empty variable [{0}] ", arrName.ToString()));
                                mStack.Push(new RunnerOperand(this, DVar.Create()));
                            }
                        }
                        else
                        {
                            outError = "variable not found: " + arrName.ToString();
                            retVal = false;
                        }
                    }
                    break;
                // Arithmetic goes through PopAndAct, which pops right then left, so a - b applies
                // Subtract to a with b.
                case eDimOpCode.scOpAdd:
                    mStack.Push(PopAndAct(DVar.eAction.Add));
                    break;
                case eDimOpCode.scOpSub:
                    mStack.Push(PopAndAct(DVar.eAction.Subtract));
                    break;
                case eDimOpCode.scOpMul:
                    mStack.Push(PopAndAct(DVar.eAction.Multiply));
                    break;
                case eDimOpCode.scOpDiv:
                    mStack.Push(PopAndAct(DVar.eAction.Divide));
                    break;
                case eDimOpCode.scOpMod:
                    mStack.Push(PopAndAct(DVar.eAction.Modulo));
                    break;
                case eDimOpCode.scToString:
                    mStack.Push(PopAndAct(DVar.eAction.AnythingToString));
                    break;
                case eDimOpCode.scCmpEqual:
                case eDimOpCode.scCmpNotEqual:
                case eDimOpCode.scCmpGtr:
                case eDimOpCode.scCmpGtrEqual:
                case eDimOpCode.scCmpLess:
                case eDimOpCode.scCmpLessEqual:
                    mStack.Push(new RunnerOperand(this, PopAndCompare(inOp.OpCode)));
                    break;
                case eDimOpCode.scCmpLike:
                    throw new Exception("Not implemented");
                // A null reference on the stack also counts as Null.
                case eDimOpCode.scCmpIsNull:
                    {
                        RunnerOperand operand = mStack.Pop();
                        bool isNull = operand == null || operand.IsNull;
                        mStack.Push(new RunnerOperand(this, isNull));
                    }
                    break;
                case eDimOpCode.scCmpIsNotNull:
                    {
                        RunnerOperand operand = mStack.Pop();
                        bool isNull = operand == null || operand.IsNull;
                        mStack.Push(new RunnerOperand(this, !isNull));
                    }
                    break;
                // Both sides were evaluated and pushed before this operation, so And, Or and XOr
                // do not short-circuit.
                case eDimOpCode.scLogicalAnd:
                    {
                        RunnerOperand op1 = mStack.Pop();
                        RunnerOperand op2 = mStack.Pop();
                        bool result = op1.ToBool() && op2.ToBool();
                        mStack.Push(new RunnerOperand(this, result));
                    }
                    break;
                case eDimOpCode.scLogicalOr:
                    {
                        RunnerOperand op1 = mStack.Pop();
                        RunnerOperand op2 = mStack.Pop();
                        bool result = op1.ToBool() || op2.ToBool();
                        mStack.Push(new RunnerOperand(this, result));
                    }
                    break;
                case eDimOpCode.scLogicalXOr:
                    {
                        RunnerOperand op1 = mStack.Pop();
                        RunnerOperand op2 = mStack.Pop();
                        bool result = op1.ToBool() ^ op2.ToBool();
                        mStack.Push(new RunnerOperand(this, result));
                    }
                    break;
                case eDimOpCode.scLogicalNot:
                    {
                        bool result = !mStack.Pop().ToBool();
                        mStack.Push(new RunnerOperand(this, result));
                    }
                    break;
                case eDimOpCode.scLogicalImp:
                    throw new Exception("Not implemented");
                // Operands are the name, the argument count and whether the result is used.
                // Arguments are popped into reverse slots so args follows call order: for f(a, b,
                // c), c goes to args[2] first and a to args[0] last.
                case eDimOpCode.scFunction:
                    {
                        string funcName = (string)inOp.Operands[0].Value;
                        int argCount = (int)inOp.Operands[1].Value;
                        bool pushResult = (bool)inOp.Operands[2].Value;
                        RunnerOperand[] args = new RunnerOperand[argCount];
                        for (int i = 0; i < argCount; i++)
                        {
                            args[argCount - i - 1] = mStack.Pop();
                        }
                        RunnerOperand result = mEmpty;
                        try
                        {
                            // Names flagged by DimBlackHole are not called; a placeholder carrying
                            // the printed call is returned instead.
                            if (DimBlackHole.IsBlackHole(funcName))
                            {
                                string called = string.Format("{0}({1})", funcName, Logic.Utils.ToStringPrintArray<RunnerOperand>(args));
                                DoEmulatorMessage(string.Format("Function [{0}] was called at Line[{1}]. This is not supported yet. \r\nUsing this call may result in unexpected results.\r\nCalled: {2}", funcName, inOp.Line, called));
                                result = new RunnerOperand(new DimBlackHole(this, called));
                            }
                            else
                            {
                                result = CallFunction(funcName, args, inOp.Line, false, false);
                            }
                        }
                        finally
                        {
                            // Pushed in finally, so the stack still gets mEmpty when the call
                            // throws, and a null result becomes mNull.
                            if (pushResult)
                            {
                                mStack.Push(result ?? mNull);
                            }
                        }
                    }
                    break;
                // isSet marks a reference assignment. A null value, or one without a scriptable,
                // becomes an empty DVar with a message.
                case eDimOpCode.scAssignVariable:
                    {
                        IDimOperand varName = inOp.Operands[0];
                        bool isSet = (bool)inOp.Operands[1].Value;
                        RunnerOperand value = mStack.Pop();
                        if (value == null || value.ToScriptable == null)
                        {
                            value = new RunnerOperand(new ScriptableDvar(this, null));
                            DoEmulatorMessage("Assign Variable found an empty value");
                        }
                        RunnerVar existing;
                        if (TryGetVariable(varName.ToString(), out existing))
                        {
                            // A Set onto an expandable object writes the new value into that
                            // object instead of replacing the variable; otherwise the variable is
                            // replaced by the value's base scriptable.
                            if (isSet)
                            {
                                if (VariablesLocal[varName.ToString()].Op.ToScriptable.IsExpandable)
                                {
                                    VariablesLocal[varName.ToString()].Op.ToScriptable.Value = value.ToScriptable.BaseScriptable;
                                }
                                else
                                {
                                    VariablesLocal[varName.ToString()] = new RunnerVar(new RunnerOperand(value.ToScriptable.BaseScriptable), false);
                                }
                            }
                            else
                            {
                                // Plain assignment refuses constants; the exception is then
                                // handled by RunOps like any other operation error.
                                if (existing.IsConstant)
                                {
                                    throw new Exception("Cannot assign value to a constant");
                                }
                                VariablesLocal[varName.ToString()] = new RunnerVar(value, false);
                            }
                        }
                        else if (isSet)
                        {
                            // New variables are always created in the innermost closure.
                            VariablesLocal[varName.ToString()] = new RunnerVar(new RunnerOperand(value.ToScriptable.BaseScriptable), false);
                        }
                        else
                        {
                            VariablesLocal[varName.ToString()] = new RunnerVar(value, false);
                        }
                    }
                    break;
                // The value is pushed last, so it is popped before the index. A missing or
                // non-array variable first becomes an empty array in the innermost closure.
                case eDimOpCode.scAssignArrayElement:
                    {
                        IDimOperand arrName = inOp.Operands[0];
                        RunnerOperand value = mStack.Pop();
                        RunnerOperand indexOp = mStack.Pop();
                        RunnerVar arrVar;
                        if (!TryGetVariable(arrName.ToString(), out arrVar) || arrVar.Op.Array == null)
                        {
                            RunnerOperand newArray = RunnerOperand.CreateArray(new RunnerOperand[0]);
                            VariablesLocal[arrName.ToString()] = arrVar = new RunnerVar(newArray, false);
                        }
                        int index = (int)indexOp.ToLong();
                        // Grows to exactly index + 1: writing index 3 into a length-2 array makes
                        // length 4, copies slots 0 and 1 and leaves slot 2 null. The variable then
                        // holds the new array.
                        if (arrVar.Op.Array.Length <= index)
                        {
                            RunnerOperand[] grown = new RunnerOperand[index + 1];
                            Array.Copy(arrVar.Op.Array, grown, arrVar.Op.Array.Length);
                            RunnerOperand grownArray = RunnerOperand.CreateArray(grown);
                            VariablesLocal[arrName.ToString()] = arrVar = new RunnerVar(grownArray, false);
                        }
                        arrVar.Op.Array[index] = value;
                    }
                    break;
                // The target is pushed before the arguments, so it is popped after them, and
                // arguments are put in call order as in scFunction. When operand 3 asks for it,
                // the result is pushed as returned, null included.
                case eDimOpCode.scCallMethod:
                    {
                        string methodName = (string)inOp.Operands[0].Value;
                        int argCount = (int)inOp.Operands[1].Value;
                        bool pushResult = (bool)inOp.Operands[3].Value;
                        RunnerOperand[] args = new RunnerOperand[argCount];
                        for (int i = 0; i < argCount; i++)
                        {
                            args[argCount - i - 1] = mStack.Pop();
                        }
                        RunnerOperand target = mStack.Pop();
                        RunnerOperand result = mEmpty;
                        try
                        {
                            result = target.ToScriptable.CallFunction(inOp.Line, methodName, args);
                        }
                        finally
                        {
                            if (pushResult)
                            {
                                mStack.Push(result);
                            }
                        }
                    }
                    break;
                // Pop order is the value first, then the arguments kept in pop order (args[0] is
                // the last written), then the target.
                case eDimOpCode.scSetMember:
                    {
                        string memberName = (string)inOp.Operands[0].Value;
                        int argCount = (int)inOp.Operands[1].Value;
                        RunnerOperand value = mStack.Pop();
                        RunnerOperand[] args = new RunnerOperand[argCount];
                        for (int i = 0; i < argCount; i++)
                        {
                            args[i] = mStack.Pop();
                        }
                        mStack.Pop().ToScriptable.CallSetMember(memberName, value, args);
                    }
                    break;
                // Arguments stay in pop order here too. A null result means the member is not
                // implemented, so a message is logged and a placeholder is pushed; a Null result
                // becomes the shared mNull.
                case eDimOpCode.scGetMember:
                    {
                        string memberName = (string)inOp.Operands[0].Value;
                        int argCount = (int)inOp.Operands[1].Value;
                        RunnerOperand[] args = new RunnerOperand[argCount];
                        for (int i = 0; i < argCount; i++)
                        {
                            args[i] = mStack.Pop();
                        }
                        RunnerOperand target = mStack.Pop();
                        try
                        {
                            mDebugTrace = string.Format("Calling [{0}]::Get({1})", target.ToString(), memberName);
                        }
                        catch { }
                        RunnerOperand result = target.ToScriptable.CallGetMember(memberName, args);
                        if (result != null)
                        {
                            if (result.IsNull)
                            {
                                mStack.Push(mNull);
                            }
                            else
                            {
                                mStack.Push(result);
                            }
                        }
                        else
                        {
                            string notImplemented;
                            if (target.ToScriptable is DimQuestion)
                            {
                                notImplemented = string.Format("The member[{0}] for object [{1}:{2}] is not implemented yet", memberName, target.ToScriptable.GetType().Name, ((DimQuestion)target.ToScriptable).FullName);
                            }
                            else
                            {
                                notImplemented = string.Format("The member[{0}] for object [{1}] is not implemented yet", memberName, target.ToScriptable.GetType().Name);
                            }
                            DoEmulatorMessage(string.Format("{0} this may result in unexpected results. Called at: {1} ]", notImplemented, mClosures.GetStackTrace(LineIndexActual)));
                            mStack.Push(new RunnerOperand(new DimBlackHole(this, memberName)));
                        }
                    }
                    break;
                // Only one type name is supported; any other throws, and RunOps handles that as an
                // operation error.
                case eDimOpCode.scNew:
                    {
                        IDimOperand typeOperand = inOp.Operands[0];
                        if (typeOperand.Value.ToString() == "mrScriptCoreLib.Enumerator")
                        {
                            mStack.Push(new RunnerOperand(new DimEnumerator(this)));
                        }
                        else
                        {
                            throw new Exception("Type [" + typeOperand.Value.ToString() + "] unknown");
                        }
                    }
                    break;
                // Branch targets are operation indexes in the current script.
                case eDimOpCode.scBranch:
                    outNewPos = (int)inOp.Operands[0].Value;
                    break;
                // The condition is popped whether or not the jump is taken.
                case eDimOpCode.scBranchOnFalse:
                    if (!mStack.Pop().ToBool())
                    {
                        outNewPos = (int)inOp.Operands[0].Value;
                    }
                    break;
                case eDimOpCode.scBranchOnTrue:
                    if (mStack.Pop().ToBool())
                    {
                        outNewPos = (int)inOp.Operands[0].Value;
                    }
                    break;
                // -3 resumes after a handled error: it pops the position pushed when the error was
                // caught, re-enables the handler kept in TempOnError and clears Err. Any other
                // value sets the handler mode that RunOps reads.
                case eDimOpCode.scBranchOnError:
                    {
                        int onErrorPos = (int)inOp.Operands[0].Value;
                        if (onErrorPos == -3)
                        {
                            mCurrPos = CurrentScope.ErrorPositionBefore.Pop();
                            CurrentScope.OnError = CurrentScope.TempOnError;
                            mMDDError.Clear();
                        }
                        else
                        {
                            CurrentScope.OnError = onErrorPos;
                        }
                    }
                    break;
                case eDimOpCode.scLabel:
                case eDimOpCode.scNop:
                    break;
                default:
                    outError = "unknown operation: " + inOp.OpCode.ToString();
                    retVal = false;
                    break;
            }
            return retVal;
        }

        public bool HasFunction(string inFunction)
        {
            return mDocument.HasFunc(inFunction);
        }

        /// <summary>
        /// Script functions run in a new closure that records the caller's position. Parameters are
        /// bound in order, extra arguments are ignored and missing ones stay unbound. The return
        /// value is the closure's variable named after the function, or null if it was never
        /// assigned. Other names go to the global functions.
        /// </summary>
        public RunnerOperand CallFunction(string funcName, RunnerOperand[] args, int inCallingScriptLine, bool inRestoreState = false, bool inIsInternalCall = false)
        {
            RunnerOperand retVal = null;


            if (mDocument.HasFunc(funcName))
            {
                DimFunction toCall = mDocument.FindFunc(funcName);
                mClosures.Push(new DimClosure(mCurrPos, funcName, inCallingScriptLine));

                if (toCall.Parameters != null && toCall.Parameters.Length > 0)
                {
                    for (int i = 0; i < args.Length && i < toCall.Parameters.Length; i++)
                    {
                        AddAssignableVariable(toCall.Parameters[i], args[i]);
                    }
                }
                // Saved so inRestoreState can undo an Ask or end-of-survey flag raised inside the
                // function; otherwise an Ask inside the call stays set and stops the caller's
                // RunOps loop.
                bool oldBreakOnAsk = mBreakOnAsk;
                bool oldOutEOS = mRunArgs.outEOS;
                if (inIsInternalCall)
                {
                    mInternalCall = true;
                }

                // Runs until the function ends, asks, breaks or fails; this inner RunOps clears
                // mBreakOnAsk when it starts.
                RunOps(toCall, ExecutionInfo.CreateEmpty(funcName));
                if (inIsInternalCall)
                {
                    mInternalCall = false;
                }
                if (inRestoreState)
                {
                    mBreakOnAsk = oldBreakOnAsk;
                    mRunArgs.outEOS = oldOutEOS;
                }

                DimClosure closure = mClosures.Pop();

                // The caller's RunOps loop steps forward only when mCurrPos is unchanged, so
                // restoring it lets the call operation be followed by the next one.
                mCurrPos = closure.Position;
                RunnerVar res;

                if (closure.Variables.TryGetValue(funcName, out res))
                {
                    retVal = res.Op;
                }

            }
            else
            {
                retVal = mGlobalFunctions.CallFunction(funcName, args);
            }

            // Matched case-insensitively after any call, so even a script function with this name
            // returns true.
            if (String.Compare(funcName, "isstg", true) ==0 )
            {
                retVal = new RunnerOperand(this, true);
            }

            return retVal;
        }

        /// <summary>
        /// Validation is ignored only in dummy runs. It is ignored for all questions when the
        /// engine ignores validation rules; otherwise each question decides, and a question with no
        /// execute question gives false.
        /// </summary>
        public bool EffectiveIgnoreVaildation(DimQuestion inQuestion)
        {
            if (mEngine.IsDummyRun)
            {
                if (!mEngine.IgnoreValidationRules)
                {
                    if (inQuestion.ExecuteQuestion == null)
                    {
                        return false;
                    }
                    else
                    {
                        return inQuestion.ExecuteQuestion.EffectiveIgnoreValidationRules;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Goes straight to the global functions, skipping script functions and CallFunction's
        /// isstg override.
        /// </summary>
        public RunnerOperand CallGlobalFunction(string inFuncName, RunnerOperand[] inArgs)
        {
            return mGlobalFunctions.CallFunction(inFuncName, inArgs);
        }

        /// <summary>
        /// Pops the right operand first, then the left. Plain comparisons are evaluated as left
        /// against right, so left op right keeps its written meaning.
        /// </summary>
        private bool PopAndCompare(eDimOpCode inOpCode)
        {

            RunnerOperand right = mStack.Pop();
            RunnerOperand left = mStack.Pop();
            bool retVal = false;
            bool normalOp = true;
            // Category rules apply when the left side is categories, or is a DVar compared with
            // categories; everything else, including a side without a scriptable, uses Compare.
            if (right.ToScriptable != null && left.ToScriptable != null)
            {
                // The category set functions take the left operand first.
                IDimScriptable leftScript = left.ToScriptable.BaseScriptable;
                IDimScriptable rightScript = right.ToScriptable.BaseScriptable;


                if (leftScript is ScriptableDvar && rightScript is ScriptableCategories)
                {
                    normalOp = false;
                }
                else if (leftScript is ScriptableCategories)
                {
                    normalOp = false;
                }

                if (!normalOp)
                {
                    // = calls ContainsAll with true and <> negates it; >= calls ContainsAll with
                    // false; <= calls ContainsAny with true; > and < call the two DBL helpers.
                    switch (inOpCode)
                    {
                        case eDimOpCode.scCmpEqual:
                            retVal = mGlobalFunctions.ContainsAll(leftScript, rightScript, true);
                            break;
                        case eDimOpCode.scCmpNotEqual:
                            retVal = !mGlobalFunctions.ContainsAll(leftScript, rightScript, true);
                            break;
                        case eDimOpCode.scCmpGtr:
                            retVal = mGlobalFunctions.DBLContainsAllAndAnother(leftScript, rightScript);
                            break;
                        case eDimOpCode.scCmpGtrEqual:
                            retVal = mGlobalFunctions.ContainsAll(leftScript, rightScript, false);
                            break;
                        case eDimOpCode.scCmpLess:
                            retVal = mGlobalFunctions.DBLContainsSomeButNoOthers(leftScript, rightScript);
                            break;
                        case eDimOpCode.scCmpLessEqual:
                            retVal = mGlobalFunctions.ContainsAny(leftScript, rightScript, true);
                            break;

                    }
                }
            }
            if (normalOp)
            {
                switch (inOpCode)
                {
                    case eDimOpCode.scCmpEqual:
                        retVal = (left.Compare(right) == 0);
                        break;
                    case eDimOpCode.scCmpNotEqual:
                        retVal = (left.Compare(right) != 0);
                        break;
                    case eDimOpCode.scCmpGtr:
                        retVal = (left.Compare(right) > 0);
                        break;
                    case eDimOpCode.scCmpGtrEqual:
                        retVal = (left.Compare(right) >= 0);
                        break;
                    case eDimOpCode.scCmpLess:
                        retVal = (left.Compare(right) < 0);
                        break;
                    case eDimOpCode.scCmpLessEqual:
                        retVal = (left.Compare(right) <= 0);
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Binary actions pop the right operand and then apply the action to the left one with it,
        /// so 7 - 2 pops 2 first. The string conversion is unary and pops only one operand.
        /// </summary>
        private RunnerOperand PopAndAct(DVar.eAction inAction)
        {
            RunnerOperand right = mStack.Pop();
            RunnerOperand retVal = null;
            if (inAction != DVar.eAction.AnythingToString)
            {
                retVal = mStack.Pop().Act(this, inAction, right);
            }
            else
            {
                retVal = right.Act(this, inAction, null);
            }
            return retVal;
        }

        /// <summary>
        /// The first Ask of a run, or one with inOverride, starts a new page by clearing the
        /// current and asked lists; later Asks in the same run add to that page. Only visible
        /// questions are added, and mBreakOnAsk ends up true only if the page holds at least one,
        /// so asking only hidden questions lets the run continue.
        /// </summary>
        internal void Ask(DimQuestion inQuestion, bool inOverride = false)
        {
            if (!mBreakOnAsk | inOverride)
            {
                mCurrQuestions.Clear();
                mCurrExeQuestions.Clear();
                mAskedQuestions.Clear();
                mBreakOnAsk = true;
                mHasSuperGrid = false;
            }

            if (inQuestion.IsVisible)
            {
                mCurrQuestions.Add(inQuestion);

                if (inQuestion.ExecuteQuestion != null)
                    mCurrExeQuestions.Add(inQuestion.ExecuteQuestion);
            }

            mBreakOnAsk = mCurrQuestions.Count > 0;

            // A message is written only when the question differs from the last asked one and is
            // not a chapter intro.
            if (mLastAsked != inQuestion)
            {
                if (inQuestion.ExecuteQuestion == null || !inQuestion.ExecuteQuestion.IsChapterIntro)
                {
                    DoEmulatorMessage(String.Format("Displaying({0}) Inner Variable[{1}]", IsLastAskedShown ? "Show" : "Ask", inQuestion.FullName));
                }
            }
        }

        /// <summary>
        /// Applies to the questions registered through AddAsked since the last page started; GoBack
        /// and GoNext pass false.
        /// </summary>
        public void UpdateTakeNullIntoAccountOverride(bool inAllow)
        {
            foreach (DimQuestion q in mAskedQuestions)
            {
                q.TakeNullIntoAccountOverride = inAllow;
            }
        }

        internal void AddAsked(DimQuestion dimQuestion)
        {
            mAskedQuestions.Add(dimQuestion);
        }
        public IEnumerable<DimQuestion> GetAsked()
        {
            return mAskedQuestions;
        }

        /// <summary>
        /// Always false here; derived classes can override it.
        /// </summary>
        public virtual bool SaveByStranger
        {
            get { return false; }
        }

        /// <summary>
        /// Forwards to the null-state tracker; failures are logged, not thrown.
        /// </summary>
        internal void NotifyNullStateChange( int inIndex, bool inIsNull)
        {
            try
            {
                mNullStates.NotifyNullStateChange(inIndex, inIsNull);
            }
            catch (Exception e)
            {
                 DoEmulatorMessage(String.Format("Exception in NotifyNullStateChange, Error[{0}]", e));
            }
        }
    }
}
