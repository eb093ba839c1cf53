/*
 * Represents a value on the script runner's stack. An operand holds a scriptable value, an array
 * of operands, or a null marker, together with empty and categorical flags. The value constructor
 * normalises raw input into one of these forms. ToBool, ToLong, ToDvar and ToArray read the forms,
 * and Compare, Equals and CompareTo relate two operands. Act forwards an operation to the
 * underlying scriptable, turning a plain value into categories when a category takes part.
 * CreateValueArray maps operand lists onto reflection parameters, and Save persists only a single
 * scriptable that allows it.
 */
using System;
using System.Reflection;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Dimensions.Script;
using static SurveyToGo.Logic.DimensionsLogic;

namespace SurveyToGo.Dimensions.Runner
{
	/// <summary>
	/// This class will be the stack's object for a runner
	/// </summary>
	public class RunnerOperand : IDimSaveable, IComparable<RunnerOperand>
	{
		private IDimScriptable mScriptable;
		private RunnerOperand[] mArray;
		private bool mIsNull;
		private bool mIsEmpty;
        private bool mIsCategorical;

        public bool IsNullOrEmpty
        {
            get { return mIsEmpty || mIsNull; }
        }

        public bool IsNull
        {
            get { return mIsNull; }
        }

        /// <summary>
        /// Returns null when there are no operands. Otherwise the array has one slot per parameter
        /// and is filled in one of three ways: a one-to-one copy, packing into a params array, or
        /// padding with defaults.
        /// </summary>
        public static object[] CreateValueArray(RunnerOperand[] inArray, ParameterInfo[] inParameters)
        {
            object[] result = null;
            if (inArray != null)
            {
                result = new object[inParameters.Length];
                bool hasParams = false;
                foreach (ParameterInfo p in inParameters)
                {
                    if (p.IsDefined(typeof(ParamArrayAttribute)))
                    {
                        hasParams = true;
                        break;
                    }
                }
                // Equal counts copy straight across, even when the last parameter is params. The
                // matching operand is then passed as is rather than wrapped in an array.
                if (result.Length == inArray.Length)
                {
                    for (int x = 0; x < result.Length; x++)
                    {
                        result[x] = GetItem(inArray[x]);
                    }
                }
                else if (hasParams)
                {
                    //all but the last one
                    for (int x = 0; x < result.Length - 1 && x < inArray.Length; x++)
                    {
                        result[x] = GetItem(inArray[x]);
                    }
                    // For (a, params T[] rest) with 4 operands, the result has 2 slots. Slot 0
                    // gets the first operand, and rest gets length 4-2+1=3 holding operands 1 to
                    // 3; with 1 operand rest is empty.
                    Array pArray = System.Array.CreateInstance(inParameters[inParameters.Length - 1].ParameterType.GetElementType(), Math.Max(0, inArray.Length - result.Length + 1));
                    int y = 0;
                    for (int x = result.Length - 1; x < inArray.Length; x++)
                    {
                        pArray.SetValue(GetItem(inArray[x]), y++);
                    }
                    result[result.Length - 1] = pArray;
                }
                else
                {
                    int x = 0;
                    foreach (ParameterInfo p in inParameters)
                    {
                        // Surplus operands are ignored here, because the loop runs over the
                        // parameters.
                        if (x < inArray.Length)
                        {
                            result[x] = GetItem(inArray[x]);
                        }
                        else
                        {
                            // Missing arguments use the declared optional default. Otherwise int
                            // gets 0, bool gets false, and any other type gets null.
                            object def = null;
                            if (p.IsOptional)
                            {
                                def = p.DefaultValue;
                            }
                            else if (p.ParameterType.IsPrimitive)
                            {
                                if (p.ParameterType == typeof(int))
                                {
                                    def = 0;
                                }
                                else if (p.ParameterType == typeof(bool))
                                {
                                    def = false;
                                }

                            }

                            result[x] = def;
                        }
                        x++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An array takes precedence, so array operands yield RunnerOperand[] and all others yield
        /// their scriptable.
        /// </summary>
        private static object GetItem(RunnerOperand inOperand)
        {
            object result;
            if (inOperand == null)
            {
                result = null;
            }
            else if (inOperand.Array != null)
            {
                result = inOperand.Array;
            }
            else
            {
                result = inOperand.Value;
            }
            return result;
        }

		private RunnerOperand()
		{
		}

        public RunnerOperand(IDimScriptable inScriptable)
		{
			mScriptable = inScriptable;
		}

        public static RunnerOperand CreateNull()
        {
            // Unlike the value constructor's null path, this creates no scriptable, so Value is
            // null.
            return new RunnerOperand { mIsNull = true };
        }

        public static RunnerOperand CreateArray( RunnerOperand[] inArray)
        {
            return new RunnerOperand { mArray = inArray };
        }

		public RunnerOperand(DimScriptRunner inRunner, object inValue)
		{
			if (inValue == null)
			{
				mIsNull = true;
				mScriptable = new ScriptableDvar(inRunner, null);
			}
            else if (inValue is DimOperand)
            {
                var operand = (DimOperand)inValue;
                // A DimOperand with neither a value nor an array leaves both Value and Array null.
                if (operand.Value == null)
                {
                    if (operand.Array != null)
                    {
                        mArray = new RunnerOperand[operand.Array.Length];
                        for (int x = 0; x < operand.Array.Length; x++)
                        {
                            mArray[x] = new RunnerOperand(inRunner, operand.Array[x]);
                        }
                    }
                }
                else
                {
                    mScriptable = new ScriptableDvar(inRunner, DVar.Create(operand.Value));
                }
            }
            else if (inValue is IDimScriptable)
			{
				mScriptable = inValue as IDimScriptable;
			}
			else if (inValue is RunnerOperand)
			{
				// Field-by-field copy that shares the source's array and scriptable references.
				var source = inValue as RunnerOperand;
				mArray = source.mArray;
				mScriptable = source.mScriptable;
				mIsEmpty = source.mIsEmpty;
				mIsNull = source.mIsNull;
                mIsCategorical = source.mIsCategorical;
			}
			else
			{
                mScriptable = new ScriptableDvar(inRunner, DVar.Create(inValue));
			}
		}

		public RunnerOperand[] Array { get { return mArray; } }

		public IDimScriptable Value { get { return mScriptable; } }

		public override string ToString()
		{
			if (mScriptable != null)
			{
				return mScriptable.ToString();
			}
			return "";
		}

		public bool ToBool()
		{
			bool result = false;
			// Null, empty, or a cast that gives null or an empty DVar all produce false.
			if (!mIsEmpty && !mIsNull)
			{
				object v = mScriptable.CastTo(DVar.eVT.Bool);
				if (v != null)
				{
                    if (!(v is DVar) || !((DVar)v).IsEmpty)
                    {
                        result = (bool)v;
                    }
				}
			}
			return result;
		}

		public IDimScriptable ToScriptable
		{
			get { return mScriptable; }
		}

		public DVar ToDvar()
		{
			DVar result = null;
			// A question converts through its response value. A plain value returns its DVar
			// directly. Any other scriptable goes through its ValueRunnerOperand, guarding against
			// a missing operand or one that points back to this operand. An operand without a
			// scriptable, such as an array, throws.
			if (this.ToScriptable is DimQuestion)
			{
				result = (((DimQuestion)this.ToScriptable).Response.Value as RunnerOperand).ToDvar();
			}
            else if (ToScriptable is ScriptableDvar)
            {
                result = ((ScriptableDvar)ToScriptable).DVar; 
            }
            else if (ToScriptable != null)
			{
                var ro = ToScriptable.ValueRunnerOperand;
                if (ro == null)
                {
                    throw new NotImplementedException("Cannot convert this operand to DVar - NULL RO");
                }
                else if (ro == this)
                {
                    throw new NotImplementedException("Cannot convert this operand to DVar - LOOP");
                }
                else
                {
                    result = ro.ToDvar();
                }
			}
			else
			{
				throw new NotSupportedException("Cannot convert this operand to DVar");
			}
			return result;
		}

		internal int Compare(RunnerOperand op2)
		{
            // Two empty or two null operands are equal.
            if (mIsEmpty && op2.mIsEmpty || mIsNull && op2.mIsNull)
			{
                return 0;
			}
            if (mScriptable != null && op2.mScriptable != null)
			{
                return Compare(mScriptable.BaseScriptable, op2.mScriptable.BaseScriptable);
			}
            // Arrays compare element by element and then by length, e.g. [1,2] against [1,2,3]
            // gives 2-3 = -1.
            if (mArray != null && op2.mArray != null)
            {
                int result = 0;
                for (int x = 0; x < mArray.Length && x < op2.mArray.Length && result == 0; x++)
                {
                    result = mArray[x].Compare(op2.mArray[x]);
                }
                if (result == 0)
                {
                    result = mArray.Length - op2.mArray.Length;
                }
                return result;
            }
            // A one-element array is compared as its single element.
            if (mArray != null && mArray.Length == 1)
			{
				return mArray[0].Compare(op2);
			}
            if (op2.mArray != null && op2.mArray.Length == 1)
            {
                return Compare(op2.Array[0]);
            }
            // Any remaining pairing returns -1, whichever operand comes first.
            return -1;
        }

        private int Compare(IDimScriptable inFirst, IDimScriptable inSecond)
        {
            if (inFirst == inSecond)
            {
                return 0;
            }
            // A null scriptable sorts after a non-null one.
            if (inFirst == null && inSecond != null)
            {
                return 1;
            }
            if (inFirst != null && inSecond == null)
            {
                return -1;
            }
            return inFirst.CompareTo(inSecond);
        }

        internal RunnerOperand Act(DimScriptRunner inRunner, DVar.eAction inAction, RunnerOperand op2)
		{
            IDimScriptable op1Scriptable = this.ToScriptable.BaseScriptable;
            IDimScriptable op2Scriptable = null;
		    if (op2 != null)
		    {
                op2Scriptable = op2.ToScriptable.BaseScriptable;
		    }
            // When either side is a category or op2 is already categories, a plain value on the
            // left is promoted to categories; an empty or null left side becomes empty categories.
            if (op1Scriptable is ScriptableDvar)
            {
                if (ToScriptable is DimCategory || (op2 != null && op2.ToScriptable is DimCategory) || op2Scriptable is ScriptableCategories)
                {
                    if (IsNullOrEmpty || ((ScriptableDvar)op1Scriptable).DVar.IsEmpty)
                    {
                        op1Scriptable = new ScriptableCategories(inRunner);
                    }
                    else
                    {
                        op1Scriptable = new ScriptableCategories(inRunner, (ScriptableDvar)op1Scriptable);
                    }
                }
            }
            return op1Scriptable.Act(inAction, op2Scriptable);
		}

		/// <summary>
		/// Returns null for non-array operands. Elements convert only to string or int; any other T
		/// receives null.
		/// </summary>
		public T[] ToArray<T>()
		{
            T[] result = null;
			if (mArray != null)
			{
                result = new T[mArray.Length];
				for (int x = 0; x < mArray.Length; x++)
				{
					result[x] = (T)mArray[x].ToType(typeof(T));
				}
			}
			return result;
		}

        private object ToType(Type type)
        {
            if (type == typeof(string))
            {
                return ToString();
            }
            if (type == typeof(int))
            {
                return (int)ToLong();
            }
            return null;
        }

		public long ToLong()
		{
			if (!mIsEmpty && !mIsNull)
			{
                // Converted through decimal, so the fraction is truncated, e.g. 3.9 becomes 3.
                // Null or empty gives 0.
                return (long)(decimal)mScriptable.CastTo(DVar.eVT.Deci);
			}
			return 0;
		}

		public RunnerOperand Copy()
		{
			// Shallow copy: the array and the scriptable are shared with the original.
			return new RunnerOperand { mArray = mArray, mScriptable = mScriptable, mIsEmpty = mIsEmpty, mIsNull = mIsNull, mIsCategorical = mIsCategorical };
		}

		public override bool Equals(Object obj)
		{
			bool result = false;
			if (base.Equals(obj))
			{
				result = true;
			}
			else if (obj is RunnerOperand)
			{
				var op2 = obj as RunnerOperand;
				// Both null or both empty count as equal. Otherwise the scriptables are compared,
				// and arrays compare by reference, so two distinct arrays with the same items are
				// unequal.
				if (op2.mIsNull && mIsNull || op2.mIsEmpty && mIsEmpty)
				{
					result = true;
				}
				else if (mScriptable != null)
				{
					result = mScriptable.Equals(op2.mScriptable);
				}
				else if (mArray != null)
				{
					result = Object.Equals(mArray, op2.mArray);
				}
			}
			return result;
		}

		#region IDimSaveable Members
		public DimSaveableData Save()
		{
			var result = new DimSaveableData();
			// Only a non-array operand whose scriptable allows saving is stored; otherwise the
			// data is empty.
			if (mArray == null && mScriptable != null && mScriptable.SaveByStranger)
			{
				result["Scriptable"] = mScriptable.Save();
			}
			return result;
		}

		public void Restore(DimSaveableData inRestore)
		{
			// Restores into the existing scriptable only; nothing is created when none exists.
			if (mScriptable != null && inRestore.ContainsKey("Scriptable"))
			{
				mScriptable.Restore((DimSaveableData)inRestore["Scriptable"]);
			}
		}
		#endregion

        #region IComparable<RunnerOperand> Members

        public int CompareTo(RunnerOperand other)
        {
            bool dummy;
            // Both sides go through ToDvar, so this throws wherever ToDvar does; the extra output
            // of DVar.Compare is discarded.
            return DVar.Compare(ToDvar(), other.ToDvar(), out dummy);
        }

        #endregion

        public virtual bool SaveByStranger
        {
            get { return true; }
        }
    }
}
