#region Using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using SurveyToGo.UserLogic.Interfaces;

#endregion

namespace SurveyToGo.Dimensions.Runner
{
	/// <summary>
	/// The script functions that are not subs of the document: category set tests, IsEmpty, Format
	/// and Validate. Scripts reach them by name through CallFunction, and the runner uses the set
	/// tests for comparisons on categories.
	/// </summary>
	public class DimGlobalFunctions
	{
		#region Member Fields
		private DimScriptRunner mRunner;
		#endregion

		#region Constructors
		public DimGlobalFunctions(DimScriptRunner inRunner)
		{
			mRunner = inRunner;
		}
		#endregion

		#region Dispatch
		/// <summary>
		/// Calls the public function of this class named inFuncName, ignoring case, whose parameter
		/// count fits the arguments. A name with no such function throws, and the runner reports
		/// the throw as a script error.
		/// </summary>
		public RunnerOperand CallFunction(string inFuncName, RunnerOperand[] inArgs)
		{
			RunnerOperand[] args = inArgs == null ? new RunnerOperand[0] : inArgs;
			MemberInfo[] members = GetType().GetMember(inFuncName, MemberTypes.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly);
			MethodBase[] methods = Array.ConvertAll(members, m => (MethodBase)m);
			int index = DimUtils.FindFunction(methods, args);
			if (index < 0 || methods[index].Name == "CallFunction")
			{
				throw new Exception(string.Format("Function not found: {0}", DimUtils.GetFunctionSignature(inFuncName, args)));
			}

			MethodInfo func = (MethodInfo)methods[index];
			object ret = func.Invoke(this, BindingFlags.Default, DimBinder.Instance, RunnerOperand.CreateValueArray(args, func.GetParameters()), null);
			if (ret == null)
				return null;
			if (ret is RunnerOperand)
				return (RunnerOperand)ret;
			return new RunnerOperand(mRunner, ret);
		}
		#endregion

		#region Categories
		public bool ContainsAll(IDimScriptable inValue, IDimScriptable inAnswers)
		{
			return ContainsAll(inValue, inAnswers, false);
		}

		/// <summary>
		/// True when inValue holds every category of inAnswers; with inExactly it may hold no
		/// other category.
		/// </summary>
		public bool ContainsAll(IDimScriptable inValue, IDimScriptable inAnswers, bool inExactly)
		{
			ScriptableCategories value = ToCategories(inValue);
			ScriptableCategories answers = ToCategories(inAnswers);
			foreach (ScriptableDvar code in answers)
			{
				if (!value.Contains(code))
					return false;
			}
			return !inExactly || CountNotIn(value, answers) == 0;
		}

		public bool ContainsAny(IDimScriptable inValue, IDimScriptable inAnswers)
		{
			return ContainsAny(inValue, inAnswers, false);
		}

		/// <summary>
		/// True when inValue holds at least one category of inAnswers; with inExactly it may hold
		/// no other category.
		/// </summary>
		public bool ContainsAny(IDimScriptable inValue, IDimScriptable inAnswers, bool inExactly)
		{
			ScriptableCategories value = ToCategories(inValue);
			ScriptableCategories answers = ToCategories(inAnswers);
			bool any = false;
			foreach (ScriptableDvar code in answers)
			{
				if (value.Contains(code))
				{
					any = true;
					break;
				}
			}
			return any && (!inExactly || CountNotIn(value, answers) == 0);
		}

		/// <summary>
		/// The "&gt;" test on categories: inValue holds every category of inAnswers and at least
		/// one more.
		/// </summary>
		public bool DBLContainsAllAndAnother(IDimScriptable inValue, IDimScriptable inAnswers)
		{
			ScriptableCategories value = ToCategories(inValue);
			ScriptableCategories answers = ToCategories(inAnswers);
			return ContainsAll(value, answers, false) && CountNotIn(value, answers) > 0;
		}

		/// <summary>
		/// The "&lt;" test on categories: inValue holds some categories of inAnswers, not all of
		/// them, and none other.
		/// </summary>
		public bool DBLContainsSomeButNoOthers(IDimScriptable inValue, IDimScriptable inAnswers)
		{
			ScriptableCategories value = ToCategories(inValue);
			ScriptableCategories answers = ToCategories(inAnswers);
			return ContainsAny(value, answers, true) && CountNotIn(answers, value) > 0;
		}

		/// <summary>
		/// A set stays as it is, a plain value becomes the set of its codes (text such as "{a, 3}"
		/// is read through the category map), anything else goes through its base value.
		/// </summary>
		private ScriptableCategories ToCategories(IDimScriptable inValue)
		{
			IDimScriptable value = inValue == null ? null : inValue.BaseScriptable;
			if (value is ScriptableCategories)
				return (ScriptableCategories)value;
			if (value is ScriptableDvar)
				return new ScriptableCategories(mRunner, (ScriptableDvar)value);
			return new ScriptableCategories(mRunner);
		}

		/// <summary>
		/// How many codes of inSet are not in inOther.
		/// </summary>
		private static int CountNotIn(ScriptableCategories inSet, ScriptableCategories inOther)
		{
			int count = 0;
			foreach (ScriptableDvar code in inSet)
			{
				if (!inOther.Contains(code))
					count++;
			}
			return count;
		}
		#endregion

		#region Values
		/// <summary>
		/// Lets a script tell that it runs in this client.
		/// </summary>
		public bool IsSTG()
		{
			return true;
		}

		/// <summary>
		/// True for Null, an empty value, an empty text and an empty category set.
		/// </summary>
		public bool IsEmpty(IDimScriptable inValue)
		{
			IDimScriptable value = inValue == null ? null : inValue.BaseScriptable;
			if (value is ScriptableCategories)
				return ((ScriptableCategories)value).Count == 0;
			if (value is ScriptableDvar)
				return ((ScriptableDvar)value).IsEmpty || ((ScriptableDvar)value).ToString().Length == 0;
			return value == null;
		}

		/// <summary>
		/// Formats a value with a .NET format style in the locale inLocale (-1 or 0: the current
		/// one), padded on the left to inWidth characters. Text that holds a number is formatted
		/// as that number. An empty style, or one the value does not take, gives the plain text.
		/// </summary>
		public string Format(ScriptableDvar inValue, string inStyle, int inWidth, int inLocale)
		{
			string text = inValue == null ? string.Empty : inValue.ToString();
			if (!string.IsNullOrEmpty(inStyle) && inValue != null && !inValue.IsEmpty)
			{
				DVar value = inValue.DVar;
				if (value.Type == DVar.eVT.Str)
				{
					int number;
					decimal? dec = DVar.SafeDec(value);
					if (int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
						value = DVar.Create(number);
					else if (dec != null)
						value = DVar.Create(dec.Value);
				}
				try
				{
					text = value.ToString(inStyle, inLocale > 0 ? new CultureInfo(inLocale) : CultureInfo.CurrentCulture);
				}
				catch (FormatException)
				{
				}
			}
			if (inWidth > text.Length)
				text = text.PadLeft(inWidth);
			return text;
		}

		/// <summary>
		/// Checks a response against a range and a validation expression; NaN leaves a bound out.
		/// The range applies to the length of a text and to the value of a number. An expression
		/// in brackets is a list of ranges such as "[1 .. 5, 8, ^3]" ("^" excludes, a missing
		/// bound is open); any other expression is a regular expression the whole text must match.
		/// An empty response passes.
		/// </summary>
		public bool Validate(DimResponse inResponse, double inMin, double inMax, string inExpression)
		{
			RunnerOperand response = inResponse.Value as RunnerOperand;
			if (response == null || IsEmpty(response.ToScriptable))
				return true;

			DVar value = response.ToDvar();
			string text = value.ToString();
			decimal? measure = value.Type == DVar.eVT.Str ? text.Length : DVar.SafeDec(value);

			if (measure != null)
			{
				if (!double.IsNaN(inMin) && (double)measure.Value < inMin)
					return false;
				if (!double.IsNaN(inMax) && (double)measure.Value > inMax)
					return false;
			}

			if (string.IsNullOrEmpty(inExpression))
				return true;

			string expression = inExpression.Trim();
			if (expression.StartsWith("[") && expression.EndsWith("]"))
				return measure != null && InRanges(measure.Value, expression.Substring(1, expression.Length - 2));

			return Regex.IsMatch(text, "^(?:" + inExpression + ")$");
		}

		/// <summary>
		/// inRanges is a comma list of "a .. b" ranges and single values, each may start with "^"
		/// to exclude it. The value must be in an included item (when there is one) and in no
		/// excluded item.
		/// </summary>
		private static bool InRanges(decimal inValue, string inRanges)
		{
			bool hasIncluded = false;
			bool included = false;
			foreach (string item in inRanges.Split(','))
			{
				string range = item.Trim();
				if (range.Length == 0)
					continue;
				bool exclude = range.StartsWith("^");
				if (exclude)
					range = range.Substring(1).Trim();

				string low = range, high = range;
				int dots = range.IndexOf("..", StringComparison.Ordinal);
				if (dots != -1)
				{
					low = range.Substring(0, dots).Trim();
					high = range.Substring(dots + 2).Trim();
				}

				bool inside = (low.Length == 0 || inValue >= decimal.Parse(low, CultureInfo.InvariantCulture))
					&& (high.Length == 0 || inValue <= decimal.Parse(high, CultureInfo.InvariantCulture));
				if (exclude)
				{
					if (inside)
						return false;
				}
				else
				{
					hasIncluded = true;
					included |= inside;
				}
			}
			return !hasIncluded || included;
		}
		#endregion
	}
}
