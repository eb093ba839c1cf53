/*
 * Adapts engine-side location, task and parent-runner objects for scripts. DimLocation and
 * DimSTGLocationProps each wrap one interface instance passed to their constructor, DimParent
 * reads through Runner.ParentRunner, and DimSTGTask reads Runner.Engine.Task on every access
 * rather than holding a copy. DimLocation answers with neutral values when it wraps null, while
 * the other wrappers dereference their source directly.
 */
using System;
using System.Threading.Tasks;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    /// <summary>
    /// A null coordinate source is allowed: boolean members then return false, Ex returns null,
    /// Latitude and Longitude return NaN and the text members return an empty string.
    /// </summary>
    public class DimLocation : DimWrapper, ISimpleCoordinates
    {
        protected ISimpleCoordinates mLoc;
        public DimLocation(DimScriptRunner inRunner,ISimpleCoordinates inSimpleCoordinates)
            : base(inRunner)
        {
            mLoc = inSimpleCoordinates;
        }
        public bool IsEx { get { return mLoc != null && mLoc.IsEx; } }
        public ICoordinates Ex
        {
            get
            {
                if (mLoc == null) return null;
                return mLoc.Ex;
            }
        }
        public bool IsValid { get { return mLoc != null && mLoc.IsValid; } }
        public double Latitude
        {
            get
            {
                // NaN compares unequal to everything including itself, so callers must test the
                // result with double.IsNaN rather than ==.
                if (mLoc == null) return Double.NaN;
                return mLoc.Latitude;
            }
        }
        public double Longitude
        {
            get
            {
                if (mLoc == null) return Double.NaN;
                return mLoc.Longitude;
            }
        }
        public string LatitudeAsString
        {
            get
            {
                if (mLoc == null) return string.Empty;
                return mLoc.LatitudeAsString;
            }
        }
        public string LongitudeAsString
        {
            get
            {
                if (mLoc == null) return string.Empty;
                return mLoc.LongitudeAsString;
            }
        }
        public string AsString
        {
            get
            {
                if (mLoc == null) return string.Empty;
                return  mLoc.AsString;
            }
        }
        public string Address
        {
            get
            {
                if (mLoc == null) return string.Empty;
                return mLoc.Address; 
            }
        }
        public bool IsFake { get { return mLoc != null && mLoc.IsFake; } }

    }
    /// <summary>
    /// Gives a child runner's script access to its parent's IOM, Err, Debug and CreateObject; each
    /// member reads Runner.ParentRunner at call time, so a parent runner has to be set when they
    /// are used.
    /// </summary>
    public class DimParent:DimWrapper
    {
        public DimParent(DimScriptRunner inRunner):base(inRunner)
	    {
	    }
        public DimIOM IOM { get { return Runner.ParentRunner.IOM; } }
        public DimRunner.BaseObjects.CoreLib.DimErr Err { get { return Runner.ParentRunner.Err; } }
        public DimDebug Debug { get { return Runner.ParentRunner.Debug; } }
        public IDimScriptable CreateObject(string inText)
        {
            return Runner.ParentRunner.CreateObject(inText);
        }
    }
    public class DimSTGLocationProps : DimWrapper, ILocationProps, IPropsCollection
    {
        private ILocationProps mProps;
        public DimSTGLocationProps(DimScriptRunner inRunner, ILocationProps inProps)
            : base(inRunner)
        {
            mProps = inProps;
        }
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }
        public override bool SupportsIndexer { get { return true; } }
        /// <summary>
        /// Uses only args[0]. It unwraps a RunnerOperand to its Value and then a ScriptableDvar to
        /// its DVar value, in that order, so an operand holding a dvar is unwrapped twice; an int
        /// then selects by position and anything else by its text, e.g. a dvar holding 3 gives
        /// this[3] but a double 3.0 gives this["3"].
        /// </summary>
        protected override object CallGetIndexer(RunnerOperand[] args)
        {
            object lArg = args[0];
                if (lArg is RunnerOperand)
                    lArg = ((RunnerOperand)lArg).Value;
                if (lArg is ScriptableDvar)
                    lArg = ((ScriptableDvar)lArg).DVar.GetValue();
                if (lArg is int) return this[(int)lArg];
                return this[lArg.ToString()];
        }
        /// <summary>
        /// Both indexers forward to the wrapped ILocationProps without checks of their own.
        /// </summary>
        public DVar this[int inIndex] { get { return mProps[inIndex]; } }

        public DVar this[string inPropName] { get { return mProps[inPropName]; } }

        public int LocationID { get { return mProps.LocationID; } }

        public int LocationNum { get { return mProps.LocationNum; } }

        public string LocationName { get { return mProps.LocationName; } }

        public bool HasData { get { return mProps.HasData; } }

        public int PropCount { get { return mProps.PropCount; } }

        public string[] PropNames { get { return mProps.PropNames; } }
    }
    /// <summary>
    /// Task wrapper with no state of its own; each property reads or writes Runner.Engine.Task when
    /// called, so values follow whatever task the engine holds at that moment.
    /// </summary>
    public class DimSTGTask : DimWrapper, ITask
    {
        public DimSTGTask(DimScriptRunner inRunner)
            : base(inRunner)
        {
        }
        /// <summary>
        /// Only this member checks for a null Task; the others dereference it directly, so scripts
        /// should test HasTask before reading them.
        /// </summary>
        public bool HasTask
        {
            get { return this.Runner.Engine.Task != null && this.Runner.Engine.Task.HasTask; }
        }

        public DVar DueDate
        {
            get { return Runner.Engine.Task.DueDate; }
        }

        public string Title
        {
            get { return Runner.Engine.Task.Title; }
        }

        public string Name
        {
            get { return Runner.Engine.Task.Name; }
        }

        public string FreeScenarioName
        {
            get { return Runner.Engine.Task.FreeScenarioName; }
        }

        public int ExtRefID
        {
            get { return Runner.Engine.Task.ExtRefID; }
        }

        public int ID
        {
            get { return Runner.Engine.Task.ID; }
        }

        public bool HasLocationID
        {
            get { return Runner.Engine.Task.HasLocationID; }
        }

        public int LocationID
        {
            get { return Runner.Engine.Task.LocationID; }
        }

        public DVar LocationName
        {
            get { return Runner.Engine.Task.LocationName; }
        }

        public DVar LocationUnique
        {
            get { return Runner.Engine.Task.LocationUnique; }
        }

        public string TaskData
        {
            get
            {
                return Runner.Engine.Task.TaskData;
            }
            // Assigns to the engine's current task object; nothing is kept in this wrapper.
            set
            {
                Runner.Engine.Task.TaskData = value;
            }
        }

        public int GraceMeters
        {
            get { return Runner.Engine.Task.GraceMeters; }
        }

        public double Latitude
        {
            get { return Runner.Engine.Task.Latitude; }
        }

        public double Longitude
        {
            get { return Runner.Engine.Task.Longitude; }
        }

        public bool AssignedLocation
        {
            get { return Runner.Engine.Task.AssignedLocation; }
        }

        public bool HasLocationQCFlag
        {
            get { return Runner.Engine.Task.HasLocationQCFlag; }
        }

        public bool GraceDistanceEnabled
        {
            get { return Runner.Engine.Task.GraceDistanceEnabled; }
        }

        public IBatch Batch
        {
            get { return Runner.Engine.Task.Batch; }
        }



    }
}
