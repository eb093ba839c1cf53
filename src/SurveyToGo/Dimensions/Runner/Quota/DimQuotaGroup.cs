/*
 * Models survey quotas for the script runner as a tree of wrapper objects: DimQuotaGroups holds
 * DimQuotaGroup entries, each group lazily owns a DimQuotas collection of DimQuota items, and
 * DimQuotas lazily owns a DimWasPendedList, with DimQuotaList a separate positional list. Every
 * object is built with a DimBaseObject parent passed to the base constructor, and a child is
 * always created with its owner as that argument. Name, Id, pend mode, pend limit and list
 * contents are held in memory. Most counting, pending and completing members instead call
 * Runner.DoEmulatorNotImplemented with a class and member name and return a fixed value such as
 * -1, false, an empty string or qrWasPended.
 */
using System;
using System.Collections.Generic;
using SurveyToGo.Dimensions.Runner.DimEnums;
using DimRunner.Interfaces.Quota;
namespace SurveyToGo.Dimensions.Runner.Quota
{
    /// <summary>
    /// Quota group holding its identity and pend settings; the Quotas collection and the result of
    /// LeastFull are each created on first use and kept for the life of the group.
    /// </summary>
    public class DimQuotaGroup : DimBaseObject, IQuotaGroup
    {
        /// <summary>
        /// Set only by the five-argument constructor; it stays 0 when a group is made with the
        /// parent-only constructor, as DimQuota.QuotaGroup does.
        /// </summary>
        private int mID;
        private string mName;
        private QuotaPendModes mMode;
        private int mPendLimit;
        /// <summary>
        /// Null until Quotas is first read, then the same DimQuotas is returned on every later
        /// read.
        /// </summary>
        private DimQuotas mQuotas;
        /// <summary>
        /// Cached result of LeastFull; it is never added to mQuotas, so it does not change
        /// Quotas.Count.
        /// </summary>
        private DimQuota mEmptyQuota;
        public DimQuotaGroup(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
        }
        /// <summary>
        /// Chains to the parent-only constructor first, so the base object is set up before the
        /// fields are assigned; DimQuotaGroups.AddNew and that class's indexer fallback both use
        /// this overload.
        /// </summary>
        public DimQuotaGroup(DimBaseObject inBaseObject, string Name, int Id, QuotaPendModes Mode, int PendLimit)
            : this(inBaseObject)
        {
            mName = Name;
            mID = Id;
            mMode = Mode;
            mPendLimit = PendLimit;
        }
        /// <summary>
        /// Names Id as this object's default member for the base class.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Id";
        }
        public int Id { get { return mID; } }
        /// <summary>
        /// Both quota-state checks call Runner.DoEmulatorNotImplemented and report false, so a
        /// group never reads as below or over quota.
        /// </summary>
        public bool IsBelowQuota { get { Runner.DoEmulatorNotImplemented("DimQuotaGroup","IsBelowQuota"); return false;} }
        public bool IsOverQuota { get { Runner.DoEmulatorNotImplemented("DimQuotaGroup", "IsOverQuota"); return false; } }
        /// <summary>
        /// Ignores both arguments; after the Runner call it returns one DimQuota owned by this
        /// group, made on the first call and returned again on every later call, never a member of
        /// Quotas.
        /// </summary>
        public IQuota LeastFull(CompletedTypeConstants CompletedType, bool OnlyPended)
        { 
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "LeastFull"); 
            if(mEmptyQuota == null) mEmptyQuota = new DimQuota(this);
            return mEmptyQuota;
            
        }
        public string Name { get { return mName; } set { mName = value;} }
        public string Namespace
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Namespace");
                return string.Empty;
            }
        }
        public int PendLimit { get { return mPendLimit; } set { mPendLimit = value; } }
        /// <summary>
        /// The getter reports -1 and the setter keeps nothing, so a value written here is not
        /// returned later; PendLimit is the stored limit.
        /// </summary>
        public int PendLimitForAll
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "PendLimitForAll");
                return -1;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "PendLimitForAll");
            }
        }
        public QuotaPendModes PendMode { get { return mMode; } set { mMode = value; } }
        /// <summary>
        /// The getter always yields qpNormal and the setter stores nothing; PendMode holds the
        /// group's stored mode.
        /// </summary>
        public QuotaPendModes PendModeForAll
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "PendModeForAll");
                return QuotaPendModes.qpNormal;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "PendModeForAll");
            }
        }

        /// <summary>
        /// Creates the DimQuotas on first read with this group as its parent; items appear in it
        /// only through that collection's AddNew.
        /// </summary>
        public IQuotas Quotas
        {
            get 
            {
                if (mQuotas == null) mQuotas = new DimQuotas(this);
                return mQuotas; 
            }
        }
        public QuotaType Type
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Type");
                return QuotaType.qtExpressionQuotas;
            }
        }
        /// <summary>
        /// Complete, Pend, Pend2 and Rollback each call Runner.DoEmulatorNotImplemented and return
        /// qrWasPended regardless of arguments or state.
        /// </summary>
        public QuotaResultConstants Complete()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Complete");
            return QuotaResultConstants.qrWasPended;
        }
        public QuotaResultConstants Pend()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Pend");
            return QuotaResultConstants.qrWasPended;
        }
        public QuotaResultConstants Pend2(QuotaPendModes Mode, int Limit)
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Pend2");
            return QuotaResultConstants.qrWasPended;
        }
        public QuotaResultConstants Rollback()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Rollback");
            return QuotaResultConstants.qrWasPended;
        }
        public void Update()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Update");
        }
    }
    /// <summary>
    /// Single quota entry: every public getter and method except QuotaGroup calls
    /// Runner.DoEmulatorNotImplemented, getters and non-void methods return fixed values (mostly
    /// -1, false, qfNone or an empty string), and no setter keeps its value.
    /// </summary>
    public class DimQuota : DimBaseObject, IQuota
    {
        /// <summary>
        /// Filled only by the QuotaGroup getter; nothing outside this class assigns it.
        /// </summary>
        private DimQuotaGroup mQuotaGroup;
        public DimQuota(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
        }
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Id";
        }
        /// <summary>
        /// Completed has an empty setter, so assignments to it are dropped without the Runner call.
        /// </summary>
        public int Completed { get { Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Completed"); return -1; } set {} }
        public int Count { get { Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Count"); return -1; } }
        public double ExactPercent { get { Runner.DoEmulatorNotImplemented("DimQuotaGroup", "ExactPercent"); return -1; } }
        public string Expression 
        {
            get 
            { 
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Expression");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Expression");
            }
        }
        public QuotaFlags Flag
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Flag");
                return QuotaFlags.qfNone;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Flag");
            }
        }
        public string FullName
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "FullName");
                return string.Empty;
            }
        }
        public int Id
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Id");
                return -1;
            }
        }
        public bool IsBelowQuota
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "IsBelowQuota");
                return false;
            }
        }
        public bool IsOverQuota
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "IsOverQuota");
                return false;
            }
        }
        public string MetaData
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "MetaData");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "MetaData");
            }
        }
        public int Missing(CompletedTypeConstants CompletedType)
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Missing");
            return -1;
        }
        public string Name
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Name");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Name");
            }
        }
        public int OverTargetCount
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "OverTargetCount");
                return -1;
            }
        }
        public int Pending
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Pending");
                return -1;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Pending");
            }
        }
        public int PendingPercent
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "PendingPercent");
                return -1;
            }
        }
        public int Percent
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Percent");
                return -1;
            }
        }
        /// <summary>
        /// On first read makes a new DimQuotaGroup with this quota as its parent and keeps it; that
        /// group has Id 0, a null Name and a pend limit of 0, and is a different instance from the
        /// group whose Quotas collection holds this quota.
        /// </summary>
        public IQuotaGroup QuotaGroup
        {
            get
            {
                if (mQuotaGroup == null) mQuotaGroup = new DimQuotaGroup(this);
                return mQuotaGroup;
            }
        }
        public int Target
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Target");
                return -1;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Target");
            }
        }
        public QuotaType Type 
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Type");
                return QuotaType.qtExpressionQuotas;
            }
        }
        public bool WasPended
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimQuotaGroup", "WasPended");
                return false;
            }
        }
        /// <summary>
        /// Complete, Pend and Rollback return qrWasPended like the group versions; UnPend and
        /// Update only make the Runner call.
        /// </summary>
        public QuotaResultConstants Complete()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Complete");
            return QuotaResultConstants.qrWasPended;
        }
        public QuotaResultConstants Pend()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Pend");
            return QuotaResultConstants.qrWasPended;
        }
        public QuotaResultConstants Rollback()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Rollback");
            return QuotaResultConstants.qrWasPended;
        }
        public void UnPend()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "UnPend");
        }
        public void Update()
        {
            Runner.DoEmulatorNotImplemented("DimQuotaGroup", "Update");
        }

    }

    /// <summary>
    /// Pended-quota list: mQuotas starts empty and this class has no member that adds to it, so
    /// Count is 0 and any index throws ArgumentOutOfRangeException.
    /// </summary>
    public class DimWasPendedList : DimBaseObject, IWasPendedList, System.Collections.IEnumerable
    {
        private List<IQuota> mQuotas;
        public DimWasPendedList(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
            mQuotas = new List<IQuota>();
        }
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }
        public int Count { get { return mQuotas.Count; } }
        /// <summary>
        /// The cast unboxes, so Index must be a boxed int: a long or a string throws
        /// InvalidCastException before the list is touched.
        /// </summary>
        public IQuota this[object Index] { get { return mQuotas[(int)Index]; } }
        public System.Collections.IEnumerator GetEnumerator()
        {
            return mQuotas.GetEnumerator();
        }
    }

    /// <summary>
    /// Quotas of one group in insertion order; AddNew is the only member that puts items into
    /// mQuotas.
    /// </summary>
    public class DimQuotas : DimBaseObject, IQuotas, System.Collections.IEnumerable
    {
        private List<IQuota> mQuotas;
        /// <summary>
        /// Created on first read of WasPendedList and reused afterwards.
        /// </summary>
        private DimWasPendedList mWasPendedList;
        /// <summary>
        /// Returned by LeastFull only while the list is empty; never stored in mQuotas.
        /// </summary>
        private DimQuota mEmptyQuota;
        public DimQuotas(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
            mQuotas = new List<IQuota>();
        }
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }
        public int Count { get { return mQuotas.Count; } }

        public bool IsBelowQuota { get { Runner.DoEmulatorNotImplemented("DimQuotas", "IsBelowQuota"); return false; } }

        public bool IsOverQuota { get { Runner.DoEmulatorNotImplemented("DimQuotas", "IsOverQuota"); return false; } }
        public IQuota this[object Index] { get { return mQuotas[(int)Index]; } }

        /// <summary>
        /// Ignores its arguments: with quotas present it returns the first one added, e.g. after
        /// two AddNew calls it returns the first call's result; with none it returns the cached
        /// empty quota, so the result is never null.
        /// </summary>
        public IQuota LeastFull(CompletedTypeConstants CompletedType, bool OnlyPended)
        { 
            Runner.DoEmulatorNotImplemented("DimQuotas", "LeastFull");
            if(mQuotas.Count >0) return mQuotas[0];
            if (mEmptyQuota == null) mEmptyQuota = new DimQuota(this);
            return mEmptyQuota;
        }

        public IWasPendedList WasPendedList
        {
            get
            {
                if (mWasPendedList == null) mWasPendedList = new DimWasPendedList(this);
                return mWasPendedList;
            }
        }
        /// <summary>
        /// Appends a new DimQuota parented to this collection and returns that same instance, which
        /// now sits at index Count - 1.
        /// </summary>
        public IQuota AddNew(int Id, string Name, object Expression, object Target, object Flag, object Type, string MetaData)
        { 
            DimQuota lresult = new DimQuota(this);
            mQuotas.Add(lresult);
            return lresult;
        }
        public QuotaResultConstants Complete()
        {
            Runner.DoEmulatorNotImplemented("DimQuotas", "Complete");
            return QuotaResultConstants.qrWasPended;
        }
        /// <summary>
        /// Pend, Complete and Rollback all report qrWasPended after the Runner call, whatever Mode
        /// and Limit are.
        /// </summary>
        public QuotaResultConstants Pend(QuotaPendModes Mode, int Limit)
        {
            Runner.DoEmulatorNotImplemented("DimQuotas", "Pend");
            return QuotaResultConstants.qrWasPended;
        }
        public QuotaResultConstants Rollback()
        {
            Runner.DoEmulatorNotImplemented("DimQuotas", "Rollback");
            return QuotaResultConstants.qrWasPended;
        }
        public void Update()
        {
            Runner.DoEmulatorNotImplemented("DimQuotas", "Update");
        }
        /// <summary>
        /// Enumerates the live list, so calling AddNew during a foreach makes the enumerator throw
        /// InvalidOperationException on its next step.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return mQuotas.GetEnumerator();
        }
    }

    /// <summary>
    /// Positional list of quotas; like DimWasPendedList it starts empty and has no adding member.
    /// </summary>
    public class DimQuotaList : DimBaseObject, IQuotaList, System.Collections.IEnumerable
    {
        private List<IQuota> mQuotas;
        public DimQuotaList(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
            mQuotas = new List<IQuota>();
        }
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }
        public int Count { get { return mQuotas.Count; } }
        public IQuota this[object Index] { get { return mQuotas[(int)Index]; } }
        /// <summary>
        /// Reads mQuotas at position Index, the same lookup as the int indexer; an out-of-range
        /// value throws ArgumentOutOfRangeException.
        /// </summary>
        public IQuota ItemFromId(int Index)
        {
            return mQuotas[Index];
        }
        public System.Collections.IEnumerator GetEnumerator()
        {
            return mQuotas.GetEnumerator();
        }
    }
    /// <summary>
    /// Top-level set of quota groups: AddNew stores groups, and the indexer never lets a lookup
    /// failure escape, substituting a new unstored group instead.
    /// </summary>
    public class DimQuotaGroups : DimBaseObject, IQuotaGroups, System.Collections.IEnumerable
    {
        List<IQuotaGroup> mQuotaGroups;
        public DimQuotaGroups(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
            mQuotaGroups = new List<IQuotaGroup>();
        }
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }
        public int Count { get { return mQuotaGroups.Count; } }
        /// <summary>
        /// Any exception from the lookup, such as InvalidCastException for a non-int Index or
        /// ArgumentOutOfRangeException for a bad position, is caught and answered with a new group.
        /// </summary>
        public IQuotaGroup this[object Index] 
        { 
            get 
            {
                IQuotaGroup lGroup = null;
                try
                {
                    lGroup = mQuotaGroups[(int)Index];
                }
                catch
                {
                    // The substitute is named by Index.ToString(), has Id -1, pend mode qpNormal
                    // and pend limit 999, and is not added to mQuotaGroups, so Count is unchanged
                    // and each failed lookup builds another instance; e.g. Item("Age") yields a
                    // group named Age with Id -1.
                    lGroup = new DimQuotaGroup(this,Index.ToString(),-1, SurveyToGo.Dimensions.Runner.DimEnums.QuotaPendModes.qpNormal, 999);
                    // Reports the substitution through Runner.DoEmulatorMessage, including the
                    // index text.
                    this.Runner.DoEmulatorMessage("QuotaGroups - no such Item(" + Index.ToString() + ") creating fake");
                }
                return lGroup; 
            } 
        }
        /// <summary>
        /// Stores the new group in insertion order, so the indexer finds it by its position, not by
        /// the Id passed here.
        /// </summary>
        public IQuotaGroup AddNew(string Name, int Id, QuotaPendModes Mode, int PendLimit)
        {
            IQuotaGroup lGroup = new DimQuotaGroup(this, Name, Id, Mode, PendLimit);
            mQuotaGroups.Add(lGroup);
            return lGroup;
        }
        /// <summary>
        /// Yields IQuotaGroup items in the order AddNew stored them.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return mQuotaGroups.GetEnumerator();
        }
    }
}
