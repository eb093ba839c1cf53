/*
 * Base for script-visible objects that resolve script member reads, writes and calls by reflection
 * on their own runtime type. CallGetMember looks up a public get_ accessor by name, ignoring case.
 * An empty name is replaced by the subclass's GetDefaultMember, and arguments are routed to an
 * indexer or to an Item property or method of the value returned. CallSetMember looks for a set_
 * accessor, and otherwise reads the member and assigns into that result's ValueRunnerOperand.
 * CallFunction tries a matching public method first, then the runner's script functions, then its
 * global functions.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Reflection;
using SurveyToGo.UserLogic.Interfaces;
using DimRunner.Interfaces;


#endregion

namespace SurveyToGo.Dimensions.Runner
{
	public abstract class DimBaseObject : IDimScriptable, IComparable<IDimScriptable>, IDimSaveable
	{
		#region Dim Scriptable Variables

		/// <summary>
		/// Set only by the constructor that takes another object, to that object; it stays null
		/// when the object is built from a runner.
		/// </summary>
		protected DimBaseObject mBaseObject;

		/// <summary>
		/// The runner is shared with every object built from this one. It wraps results into
		/// RunnerOperands and dispatches script and global functions.
		/// </summary>
		private DimScriptRunner mRunner;

		/// <summary>
		/// Case-insensitive lookup over public instance and static members, so a script name such
		/// as "item" still finds get_Item.
		/// </summary>
		private const BindingFlags _BINDING_FLAGS =
			BindingFlags.IgnoreCase |
			BindingFlags.Instance |
			BindingFlags.Static |
			BindingFlags.Public |
			BindingFlags.IgnoreReturn;
		#endregion

		#region Dim Scriptable Methods
		public DimBaseObject(DimScriptRunner inRunner)
		{
			mRunner = inRunner;
		}
		/// <summary>
		/// Takes the runner from inObject and keeps inObject itself as mBaseObject.
		/// </summary>
		public DimBaseObject(DimBaseObject inObject)
		{
			mRunner = inObject.mRunner;
			mBaseObject = inObject;
		}

		public DimScriptRunner Runner
		{
			get { return mRunner; }
		}
        /// <summary>
        /// Gives the member used when a script names none; CallGetMember, CallSetMember and both
        /// default-member helpers resolve through it.
        /// </summary>
        abstract protected string GetDefaultMember(RunnerOperand[] inArgs);
        public override string ToString()
        {
            return base.ToString();
        }

		/// <summary>
		/// Reads the default member's value and asks its scriptable for its BaseScriptable, so the
		/// chain follows default members until a type overrides this, as ScriptableCategories does
		/// by returning itself.
		/// </summary>
		public virtual IDimScriptable BaseScriptable
		{
			get { return ValueRunnerOperand.ToScriptable.BaseScriptable; }
		}

		/// <summary>
		/// Returns an empty data set and Restore does nothing, so an object keeps no saved state
		/// unless a subclass overrides both.
		/// </summary>
		public virtual DimSaveableData Save()
		{
			return new DimSaveableData();
		}

		public virtual void Restore(DimSaveableData inRestoreInformation)
		{
		}

		protected virtual RunnerOperand CallGetDefaultMember(RunnerOperand[] inArgs)
		{
			return CallGetMember(GetDefaultMember(inArgs), inArgs);
		}

		protected virtual void CallSetDefaultMember(RunnerOperand inValue, RunnerOperand[] inArgs)
		{
			CallSetMember(GetDefaultMember(inArgs),inValue, inArgs);
		}

		/// <summary>
		/// Returns null when a matched method returns null; only non-null results are wrapped in a
		/// RunnerOperand.
		/// </summary>
		public virtual RunnerOperand CallFunction(int inCallingScriptLine, string inFuncName, RunnerOperand[] inArgs)
		{
			RunnerOperand retVal = null;

			//First look for members that may be invoked
			MethodInfo func = DimUtils.FindMethod(GetType(), inFuncName, inArgs);
			if (func != null)
			{
				// Script operands are converted to the method's parameter types by
				// CreateValueArray and bound through DimBinder.
				object ret = func.Invoke(this, BindingFlags.Default, DimBinder.Instance, RunnerOperand.CreateValueArray(inArgs, func.GetParameters()), null);
				if (ret != null)
					retVal = new RunnerOperand(Runner, ret);
			}
			else
			{
				//Try a global function on this
				List<RunnerOperand> args = new List<RunnerOperand>(inArgs);
				// This object is prepended as the first argument, so obj.Foo(1) reaches Foo(obj,
				// 1). Error messages still show the signature built from the original inArgs.
				args.Insert(0, new RunnerOperand(this)); ;
				if (mRunner.HasFunction(inFuncName))
				{
					try
					{
						retVal = mRunner.CallFunction(inFuncName, args.ToArray(), inCallingScriptLine, false, false);
					}
					catch (Exception ex)
					{
						// Failures are rethrown with the type name and call signature, keeping the
						// original exception as the inner one.
						throw new Exception(string.Format("Function error: {0}::{1}", GetType().Name, DimUtils.GetFunctionSignature(inFuncName, inArgs)), ex);
					}
				}
				else
				{
					try
					{
						retVal = mRunner.CallGlobalFunction(inFuncName, args.ToArray());
					}
					catch (Exception ex)
					{
						throw new Exception(string.Format("Function not found: {0}::{1}", GetType().Name, DimUtils.GetFunctionSignature(inFuncName, inArgs)), ex);
					}
				}
			}
			return retVal;
		}

		public virtual void CallSetMember(string inMember, RunnerOperand inValue, RunnerOperand[] inArgs)
		{
			string member = inMember;
			bool isDefault = false;
			if (string.IsNullOrEmpty(member))
			{
				member = GetDefaultMember(inArgs);
				isDefault = true;
			}

			//Try to find the property
			MethodInfo method = GetType().GetMethod("set_" + member, _BINDING_FLAGS);
			if (method != null)
			{
				if (inArgs == null || inArgs.Length == 0)
				{
					// CallSetDefaultMember re-resolves the name and re-enters CallSetMember with
					// it, so on that second pass isDefault is false and the setter is invoked
					// directly.
					if (isDefault)
						CallSetDefaultMember(inValue, null);
					else
						method.Invoke(this, BindingFlags.Default, DimBinder.Instance, RunnerOperand.CreateValueArray(new RunnerOperand[] { inValue }, method.GetParameters()), null);
				}
				else
					throw new Exception(string.Format("Unknown set member: {0}::{1}", GetType().Name, member));
			}
			else
			{
				//Try to find member "called with out args"
				RunnerOperand val = CallGetMember(member, inArgs);
				if (val != null)
					val.ToScriptable.ValueRunnerOperand = inValue;
				else
					throw new Exception(string.Format("Unknown member: {0}::{1}", GetType().Name, member));
			}
		}

        public virtual RunnerOperand CallGetMember(string inMember, RunnerOperand[] inArgs)
        {
            string member = inMember;
            RunnerOperand[] args = inArgs;
            bool isDefault = false;
            Type[] types = null;
            Type[] getTypes = null;
            // For the default member, arguments are normalized so a typed getter overload can be
            // found. types is all object and getTypes holds concrete types. A DimCategory becomes
            // its Name string, and a ScriptableDvar contributes its value's runtime type. args is
            // the caller's array, so these replacements are written into inArgs.
            if (string.IsNullOrEmpty(member))
            {
                isDefault = true;
                member = GetDefaultMember(args);
                if (args != null && args.Length > 0)
                {
                    types = new Type[args.Length];
                    getTypes = new Type[args.Length];
                    for (int i = 0; i < args.Length; i++)
                    {
                        types[i] = typeof(object);
                        IDimScriptable scrip = args[i].ToScriptable;
                        if (scrip is DimCategory)
                        {
                            getTypes[i] = typeof(string);
                            args[i] = new RunnerOperand(Runner, ((DimCategory)scrip).Name);
                        }
                        else if (scrip is ScriptableDvar)
                            getTypes[i] = ((ScriptableDvar)scrip).DVar.GetValue().GetType();
                        else if (scrip is ScriptableCategories)
                        {
                            // A ScriptableCategories argument is replaced by the Name of the
                            // category read from this object's Categories member.
                            RunnerOperand sampleOp = CallGetMember("Categories", args);
                            args[i] = new RunnerOperand(Runner, ((DimCategory)sampleOp.ToScriptable).Name);
                            getTypes[i] = typeof(string);
                        }
                    }
                }
                else
                    member = GetDefaultMember(args);
            }

            bool isItem = member.Equals("Item", StringComparison.InvariantCultureIgnoreCase);
            MethodInfo info = null;
            // For Item with normalized arguments, a getter matching getTypes is tried first, but
            // only when the first type is known. Any exception from that lookup is ignored and the
            // name-only lookup is used instead.
            if (types != null && isItem)
            {
                try
                {
                    if (getTypes[0] != null)
                        info = GetType().GetMethod("get_" + member, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreReturn, null, getTypes, null);
                }
                catch
                {
                }

                if (info == null)
                    info = GetType().GetMethod("get_" + member, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreReturn);
            }
            else
                info = GetType().GetMethod("get_" + member, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreReturn);
            // No getter means a null return, which CallSetMember reports as "Unknown member".
            if (info != null)
            {
                //See if we have args
                if (args != null && args.Length > 0 && !isItem)
                {
                    //The First thing to check is the getter for member actually returns an object
                    //that has indexing ability
                    object ob = info.Invoke(this, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
                                | BindingFlags.IgnoreReturn, DimBinder.Instance, null, null);
                    if (ob is DimBaseObject)
                    {
                        DimBaseObject dimOb = (DimBaseObject)ob;
                        if (dimOb.SupportsIndexer)
                            return new RunnerOperand(mRunner, dimOb.CallGetIndexer(args));
                    }
                    if (types == null)
                    {
                        //build up a type array
                        types = new Type[args.Length];
                        for (int i = 0; i < args.Length; i++)
                            types[i] = typeof(object);
                    }
                    PropertyInfo indexerInfo = ob.GetType().GetProperty("Item", types);
                    if (indexerInfo != null)
                        return new RunnerOperand(Runner, indexerInfo.GetValue(ob, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
                                    | BindingFlags.IgnoreReturn, DimBinder.Instance, args, null));
                    else
                    {
                        // The Item method receives the original inArgs, converted to its parameter
                        // types.
                        MethodInfo met = ob.GetType().GetMethod("Item", types);
                        if (met != null)
                            return new RunnerOperand(Runner, met.Invoke(ob, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
                                    | BindingFlags.IgnoreReturn, DimBinder.Instance, RunnerOperand.CreateValueArray(inArgs, met.GetParameters()), null));
                        
                        throw new Exception(string.Format("Object [{0}] has no member named [Item]", ob.GetType().Name));
                    }
                }
                else
                {
                    // Without arguments, or for Item: an indexer-capable object uses
                    // CallGetIndexer. A default non-Item member re-enters through
                    // CallGetDefaultMember with its explicit name. Anything else invokes the
                    // getter directly.
                    if (isItem && SupportsIndexer)
                        return new RunnerOperand(mRunner, CallGetIndexer(args));
                    else if (isDefault && !isItem)
                        return CallGetDefaultMember(inArgs);
                    else
                        return new RunnerOperand(Runner, info.Invoke(this, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
                                | BindingFlags.IgnoreReturn, DimBinder.Instance, args, null));
                }
            }
            return null;
        }

        /// <summary>
        /// Each unwrap step works on the previous result: operand to value, then scriptable to its
        /// base, then a ScriptableDvar to its DVar's value.
        /// </summary>
        protected object HandleArg(object inArg)
        {
            object ret = inArg;
            if (ret is RunnerOperand)
                ret = ((RunnerOperand)ret).Value;
            if (ret is IDimScriptable)
                ret = ((IDimScriptable)ret).BaseScriptable;
            if (ret is ScriptableDvar)
                ret = ((ScriptableDvar)ret).DVar.GetValue();
            return ret;
        }

		/// <summary>
		/// Throws unless overridden; CallGetMember only calls it when SupportsIndexer returns true.
		/// </summary>
		protected virtual object CallGetIndexer(RunnerOperand[] args)
		{
			throw new NotImplementedException();
		}

		public virtual RunnerOperand ValueRunnerOperand
		{
			get 
			{
				// A null name and null arguments select the default member.
				return CallGetMember(null, null); 
			}
			set
			{
				CallSetMember(null, value, null); 
			}
		}

		public virtual object Value
		{
			get
			{
				return ValueRunnerOperand;
			}
			set
			{
				// Raw values are wrapped in an operand with this object's runner before they are
				// assigned.
				if (value is RunnerOperand)
					ValueRunnerOperand = (value as RunnerOperand);
				else
					ValueRunnerOperand = new RunnerOperand(Runner, value);
			}
		}

        public virtual int CompareTo(IDimScriptable other)
        {
            throw new Exception(this + "::CompareTo - The method or operation is not implemented.");
        }
		public virtual object CastTo(DVar.eVT dType)
		{
			return BaseScriptable.CastTo(dType);
		}

		public virtual RunnerOperand Act(DVar.eAction inAction, IDimScriptable op2)
		{
			throw new NotImplementedException(this + ": Act not implemented for base objects");
		}
        #endregion
		/// <summary>
		/// Returns true by default; ScriptableCategories overrides this to return false.
		/// </summary>
		public virtual bool IsExpandable
		{
			get
			{
				return true;
			}
		}
		public virtual bool SupportsIndexer
		{
			get { return false; }
		}
		public virtual bool SupportsMultipleIndexers
		{
			get { return false; }
		}

		public virtual bool SaveByStranger
		{
			get { return true; }
		}
    }
}
