#region Using Directives


using SurveyToGo.Dimensions.Runner.DimEnums;
using DimRunner.Interfaces.Quota;
using DimRunner.Interfaces.MDM;

#endregion

namespace SurveyToGo.Dimensions.Runner.Quota
{
    /// <summary>
    /// Quota factory for the emulator: quota engine creation returns the runner's existing engine,
    /// and the other members only report that they are not implemented.
    /// </summary>
    public class DimQuotaFactory : DimBaseObject,
                                        DimRunner.Interfaces.Quota.IQuotaFactory
    {

        /// <summary>
        /// Built from another DimBaseObject, not from a runner; the engine passes itself here,
        /// which is where Runner comes from.
        /// </summary>
        public DimQuotaFactory(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            // inArgs is never read, so the default member name is "Item" for every argument list;
            // the engine and pool below do the same.
            return "Item";
        }


        /// <summary>
        /// The arguments are ignored, so every call gives back the same engine from the runner's
        /// object model.
        /// </summary>
        public object CreateQuotaEngine(int nSessionId, IDocument pDoc, object pIdentifiers)
        {
            // Nothing is cached on the factory, so each call reads IOM.QuotaEngine again and
            // reflects its current value.
            return this.Runner.IOM.QuotaEngine;
        }

        public void Initialize(object pConnection, IDocument pDocument, string projectID)
        {
            // pConnection, pDocument and projectID are not read or stored; the call only raises
            // the notice and returns.
            Runner.DoEmulatorNotImplemented("DimQuotaFactory", "Initialize");

        }

        public void Synchronize(IDocument pDoc)
        {
            // pDoc is ignored; no state changes, so calling this before or after Initialize makes
            // no difference.
            Runner.DoEmulatorNotImplemented("DimQuotaFactory", "Synchronize");

        }

        public void SynchronizeExpressions(IQuotaEngine pEngine, IDocument pDoc)
        {
            // Neither the engine nor the document is touched.
            Runner.DoEmulatorNotImplemented("DimQuotaFactory", "SynchronizeExpressions");
        }



    }

    /// <summary>
    /// Quota engine for the emulator. Members that return objects, such as ExpressionPool,
    /// QuotaFactory, QuotaGroups and QuotaList, are created lazily once and kept. All other members
    /// report not implemented and return placeholder values.
    /// </summary>
    public class DimQuotaEngine : DimBaseObject,
                                        DimRunner.Interfaces.Quota.IQuotaEngine
    {
        /// <summary>
        /// Each cache field stays null until its property is first read; after that the same
        /// instance is returned on every read.
        /// </summary>
        private DimExpressionPool mExpressionPool;
        /// <summary>
        /// No member assigns these fields again or clears them, so a cached object lasts as long as
        /// this engine.
        /// </summary>
        DimQuotaGroups mQuotaGroups;
        DimQuotaList mQuotaList;
        DimQuotaFactory mQuotaFactory;

        #region DimBaseObject Members

        /// <summary>
        /// Unlike the factory and pool, the engine is built straight from a DimScriptRunner.
        /// </summary>
        public DimQuotaEngine(DimScriptRunner inScriptRunner)
            : base(inScriptRunner)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        #endregion

        #region IQuotaEngine Members

        public object ADOConnection
        {
            get
            {
                // A new DimBlackHole is made on every read, so two reads give two different
                // objects.
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "ADOConnection");
                // Returns a DimBlackHole rather than null, so script code that chains further
                // member calls on it keeps running.
                return new DimBlackHole(Runner, "ADOConnection");
            }
            set
            {
                // The assigned value is discarded, so a later get still returns a fresh
                // DimBlackHole.
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "ADOConnection");
            }
        }

        public object ExpressionPool
        {
            get
            {
                if (mExpressionPool == null)
                {
                    // Passing this makes the pool a DimBaseObject built from the engine rather
                    // than from the runner.
                    mExpressionPool = new DimExpressionPool(this);
                }

                return mExpressionPool;
            }
        }

        public bool HasSomeOverQuota
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "HasSomeOverQuota");
                // False means a script that checks for over-quota cells always sees none.
                return false;
            }
        }

        public int Id
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Id");
                // -1 serves as the "no engine" value, as in GetQuotaEngineIDBySampleId.
                return -1;
            }
            set
            {
                // The setter drops the value, so the getter still returns -1 afterwards.
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Id");
            }
        }

        public object Identifiers
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Identifiers");
                // Tagged with "Identifiers" so that this placeholder carries the name of the
                // member it replaces.
                return new DimBlackHole(Runner, "Identifiers");
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Identifiers");
            }
        }

        public string Namespace
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Namespace");
                // An empty string, not null, is returned here and by QuotaProjectId, so string
                // handling on the result does not meet a null.
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Namespace");
            }
        }

        public object Provider
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Provider");
                return new DimBlackHole(Runner, "Provider");
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Provider");
            }
        }

        public object QuotaFactory
        {
            get
            {
                if (mQuotaFactory == null)
                {
                    // Created with this engine as the base object, so the factory shares its
                    // runner.
                    mQuotaFactory = new DimQuotaFactory(this);
                }
                
                return mQuotaFactory;
            }
        }

        public IQuotaGroups QuotaGroups
        {
            get
            {
                if (mQuotaGroups == null)
                {
                    // Same lazy pattern as ExpressionPool; the groups object receives this engine
                    // as its base object.
                    mQuotaGroups = new DimQuotaGroups(this);
                }
                return mQuotaGroups;
            }
        }

        public IQuotaList QuotaList
        {
            get
            {
                if (mQuotaList == null)
                {
                    // Reading QuotaList never touches QuotaGroups, so each collection is created
                    // independently.
                    mQuotaList = new DimQuotaList(this);
                }
                return mQuotaList;
            }
        }

        public string QuotaProjectId
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaEngine", "QuotaProjectId");
                return string.Empty;
            }
        }


        public void AttachRecord(object pRecord)
        {
            // The record is neither inspected nor kept.
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "AttachRecord");

        }

        public void Complete()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Complete");
        }

        public int GetQuotaEngineIDBySampleId(string bstrVal)
        {
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "GetQuotaEngineIDBySampleId");
            // The same -1 that the Id getter returns, so both read as "no engine".
            return -1;
        }

        public void Init(string QuotaProjectId, bool LoadUnspecifiedQuotas)
        {
            // Neither argument is stored, so QuotaProjectId still returns an empty string after
            // Init.
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Init");
        }

        /// <summary>
        /// Reports qrWasPended so that scripts branching on the result take the pended path.
        /// </summary>
        public QuotaResultConstants Pend()
        {
            Runner.DoEmulatorNotImplemented( "DimQuotaEngine", "Pend");
	        return QuotaResultConstants.qrWasPended;
        }

        public void Reload(int nId)
        {
            // nId is ignored; nothing is reloaded and the cached children are kept.
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Reload");
        }

        public void RestartSession()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "RestartSession");
        }

        public void Rollback()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Rollback");
        }

        public void SetSampleIdForCurrentQuotaEngine(string bstrVal)
        {
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "SetSampleIdForCurrentQuotaEngine");
        }

        public void TimeoutSession()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "TimeoutSession");
        }

        public void Update()
        {
            // Update, Rollback and Complete only raise the notice; none of them changes the cached
            // objects.
            Runner.DoEmulatorNotImplemented("DimQuotaEngine", "Update");
        }

        #endregion
    }

    /// <summary>
    /// Expression pool for the emulator: every member reports not implemented, and getters and
    /// Execute return null.
    /// </summary>
    public class DimExpressionPool : DimBaseObject,
                                        DimRunner.Interfaces.Quota.IExpressionPool
    {
        #region DimBaseObject Members

        /// <summary>
        /// Created by DimQuotaEngine.ExpressionPool with the engine as base object.
        /// </summary>
        public DimExpressionPool(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            // Returns "Item" whatever inArgs holds.
            return "Item";
        }

        #endregion

        #region IExpressionPool Members

        public object Evaluate
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimExpressionPool", "Evaluate");
                // The setter discards its value, so this getter gives null even after an
                // assignment.
                return null;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimExpressionPool", "Evaluate");
            }
        }

        public object ExpressionItem(string Expression)
        {
            Runner.DoEmulatorNotImplemented("DimExpressionPool", "ExpressionItem");
            // The expression text is not read; callers get null and must handle it.
            return null;
        }

        public object MDMDocument
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimExpressionPool", "MDMDocument");
                // No document is kept; a value set through the setter is dropped.
                return null;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimExpressionPool", "MDMDocument");
            }
        }

        public void AttachExpression(string Expression, object pVal)
        {
            // Nothing is added to any pool, so ClearExpressions has nothing to remove.
            Runner.DoEmulatorNotImplemented("DimExpressionPool", "AttachExpression");
        }

        public void ClearExpressions()
        {
            Runner.DoEmulatorNotImplemented("DimExpressionPool", "ClearExpressions");
        }

        public object Execute(string Expression, object Identifiers)
        {
            Runner.DoEmulatorNotImplemented("DimExpressionPool", "Execute");
            // Expression and Identifiers are both ignored; the null result is the only outcome.
            return null;
        }

        #endregion
    }
}
