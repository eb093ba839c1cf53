using System;

namespace SurveyToGo.Dimensions.Runner
{
	/// <summary>
	/// Position of execution inside a script function.
	/// </summary>
	public class ExecutionInfo
	{
		/// <summary>
		/// Curently call function
		/// </summary>
		public string Func;

		/// <summary>
		/// Curently line number in function func
		/// </summary>
		public int Pos;

		/// <summary>
		/// curently call askpoint (only in flow function)
		/// </summary>
		public bool AskPoint;

		/// <summary>
		/// A shared instance. Callers should Copy it before changing fields.
		/// </summary>
		public static ExecutionInfo EmptyArgs = CreateEmpty("");
		public ExecutionInfo Copy()
		{
			return new ExecutionInfo() { Func = Func, Pos = Pos, AskPoint = AskPoint }; ;
		}

		public static ExecutionInfo CreateEmpty(string inFunc)
		{
			return new ExecutionInfo() { Func = inFunc, Pos = 0, AskPoint = false };
		}

		#region Overrides

		/// <summary>
		/// Equality is by field values. GetHashCode is not overridden, so hashed collections
		/// compare by reference.
		/// </summary>
		public override bool Equals( object obj)
		{
			if (this == obj)
				return true;
			if (obj is ExecutionInfo)
			{
				ExecutionInfo ei = obj as ExecutionInfo;
				return Func == ei.Func && Pos == ei.Pos && AskPoint == ei.AskPoint;
			}
				
			return false;
		}
		#endregion
	}
}
