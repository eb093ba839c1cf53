/*
 * Converts the script arguments that the runner's objects pass to reflected Invoke and GetValue
 * calls when an argument does not already match its parameter type. ChangeType tries its steps in
 * a fixed order: wrap a single value for an array parameter, pass through a value of the right
 * type, let an IBlackHole convert itself, and then choose by the target type, with DVar kinds,
 * operands, enums and DVars. Any other target type throws, with a message that names both types.
 * The only shared state is the single static instance, which holds no fields.
 */
#region Using

using System;
using System.Reflection;
using SurveyToGo.UserLogic.Interfaces;
using System.Globalization;

#endregion

namespace SurveyToGo.Dimensions.Runner
{
	/// <summary>
	/// Singleton binder that converts script values into the parameter types of reflected calls.
	/// Every other binding step throws.
	/// </summary>
	internal class DimBinder : Binder
	{
		/// <summary>
		/// Built once when the type loads. It has no fields to change, so every reflected call can
		/// share it.
		/// </summary>
		private static DimBinder sBinder = new DimBinder();

		public static DimBinder Instance
		{
			get { return sBinder; }
		}

		#region Constructors

		/// <summary>
		/// Private, so Instance is the only way to reach a binder.
		/// </summary>
		private DimBinder()
		{
		}
		#endregion
		#region Binder Overrides

		public override object ChangeType(object value, Type type,
                CultureInfo culture)
        {
            object converted = null;

            // An array parameter receives a single-element array that holds the converted value.
            if (type.IsArray)
            {
                // For example, an int[] parameter given one script value gets a one-element int[]
                // holding the converted value. If the element converts to null, the checks below
                // run against the array type itself.
                object element = ChangeType(value, type.GetElementType(), culture);
                if (element != null)
                {
                    Array arr = Array.CreateInstance(type.GetElementType(), 1);
                    arr.SetValue(element, 0);
                    return arr;
                }
            }

            if (type.IsInstanceOfType(value))
                return value;

            if (value is DimRunner.Interfaces.IBlackHole)
            {
                // A null result means the object declined, and the normal conversion continues.
                object tryAct = ((DimRunner.Interfaces.IBlackHole)value).ChangeType(type, culture);
                if (tryAct != null)
                    return tryAct;
            }

			#region Dvars
            // Types that map to a DVar kind are converted through CastTo and then Convert. A value
            // that is neither scriptable nor an operand is left as null.
            DVar.eVT vType = DVar.GetDVarType(type);
            if (vType != DVar.eVT.None)
            {				
                if (value is IDimScriptable)
                {
                    // CastTo gives the value in the DVar kind, and Convert.ChangeType then fits it
                    // to the exact CLR type.
                    converted = Convert.ChangeType(((IDimScriptable)value).CastTo(vType), type);
                }
                else if (value is RunnerOperand)
                {
                    converted = Convert.ChangeType(((RunnerOperand)value).ToScriptable.CastTo(vType), type);
                }
            }
            else if (value is IDimScriptable && type == typeof(RunnerOperand))
            {
                converted = new RunnerOperand((IDimScriptable)value);
            }
            else if (value is ScriptableDvar && ((ScriptableDvar)value).DVar.IsNumericType && type.IsEnum)
            {
                // The enum member is chosen by the int value, so a numeric 2 becomes the member
                // whose value is 2.
                int i = ((ScriptableDvar)value).DVar.ToInt();
                converted = Enum.ToObject(type, i);
            }
            else if (type == typeof(DVar) || type.IsSubclassOf(typeof(DVar)))
            {
                if (value is IDimScriptable)
                    converted = DVar.Create(((IDimScriptable)value).ValueRunnerOperand);
                else
                    throw new Exception(string.Format("Could not convert(2) [{0}] to [{1}]", value.GetType(), type));
            }
            #endregion
            else if (type == typeof(DimResponse))
            {
                // DimResponse parameters are never converted here and get their own error message.
                throw new Exception(string.Format("Could not convert(1) [{0}] to [{1}]", value.GetType(), type));
            }

            else
                throw new Exception(string.Format("Could not convert [{0}] to [{1}]", value.GetType(), type));

            return converted;
        }


		public override FieldInfo BindToField(BindingFlags bindingAttr,
			FieldInfo[] match, object value, CultureInfo culture)
		{
			throw new Exception("DimBaseObject::BindToField The method or operation is not implemented.");
		}

		/// <summary>
		/// DimBaseObject passes this binder only to Invoke and GetValue on members it has already
		/// found. A call that asks the binder to choose a member, such as Type.InvokeMember, would
		/// reach these throwing overrides.
		/// </summary>
		public override MethodBase BindToMethod(BindingFlags bindingAttr,
			MethodBase[] match, ref object[] args,
			ParameterModifier[] modifiers, CultureInfo culture,
			string[] names, out object state)
        {
			throw new Exception("DimBaseObject::BindToMethod method or operation is not implemented.");
		}

		public override void ReorderArgumentArray(ref object[] args,
			object state)
        {
			throw new Exception("DimBaseObject::ReorderArgumentArray method or operation is not implemented.");
		}

		public override MethodBase SelectMethod(BindingFlags bindingAttr,
			MethodBase[] match, Type[] types,
			ParameterModifier[] modifiers)
        {
			throw new Exception("DimBaseObject::SelectMethod method or operation is not implemented.");
		}

		public override PropertyInfo SelectProperty(BindingFlags bindingAttr,
			PropertyInfo[] match, Type returnType, Type[] indexes,
			ParameterModifier[] modifiers)
        {
			throw new Exception("DimBaseObject::SelectProperty method or operation is not implemented.");
		}

		#endregion
	}
}
