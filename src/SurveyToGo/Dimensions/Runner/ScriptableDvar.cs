#region Using

using System;
using SurveyToGo.UserLogic.Interfaces;

#endregion

namespace SurveyToGo.Dimensions.Runner
{
	/// <summary>
	/// A plain script value (text, number, date, yes/no or empty) held as a DVar. Arithmetic and
	/// comparison follow the DVar rules, so "2" + 3 gives 5 and 5 equals "5".
	/// </summary>
	public class ScriptableDvar : DimBaseObject
	{
		#region Member Fields
		private DVar mDVar;
		#endregion

		#region Constructors
		/// <summary>
		/// A null DVar stands for the script's Null value.
		/// </summary>
		public ScriptableDvar(DimScriptRunner inRunner, DVar inDVar) : base(inRunner)
		{
			mDVar = inDVar;
		}
		#endregion

		#region Properties
		public DVar DVar
		{
			get { return mDVar; }
		}

		public bool IsEmpty
		{
			get { return DVar.IsNullOrEmpty(mDVar); }
		}
		#endregion

		#region DimBaseObject Overrides
		protected override string GetDefaultMember(RunnerOperand[] inArgs)
		{
			return "Value";
		}

		public override IDimScriptable BaseScriptable
		{
			get { return this; }
		}

		/// <summary>
		/// Reading gives an operand over this value; writing takes the DVar of the operand given.
		/// </summary>
		public override RunnerOperand ValueRunnerOperand
		{
			get { return new RunnerOperand(this); }
			set { mDVar = value == null ? null : value.ToDvar(); }
		}

		/// <summary>
		/// A value is replaced on assignment, never changed in place, since operands share it.
		/// </summary>
		public override bool IsExpandable
		{
			get { return false; }
		}

		/// <summary>
		/// Gives the value as the .NET type of inType. An empty value gives "", 0 or false, and its
		/// empty DVar for a date. A value that cannot be converted gives an empty DVar, which the
		/// caller's cast then rejects.
		/// </summary>
		public override object CastTo(DVar.eVT inType)
		{
			if (IsEmpty)
			{
				switch (inType)
				{
					case DVar.eVT.Str: return string.Empty;
					case DVar.eVT.Int: return 0;
					case DVar.eVT.Deci: return 0M;
					case DVar.eVT.Bool: return false;
				}
				return mDVar == null ? DVar.Create() : mDVar;
			}
			if (inType == DVar.eVT.None)
				return mDVar.GetValue();
			if (inType == DVar.eVT.Str)
				return mDVar.ToString();

			DVar converted = mDVar.GetAsType(inType);
			return converted.IsEmpty ? converted : converted.GetValue();
		}

		/// <summary>
		/// Arithmetic with another plain value through the DVar operators. AnythingToString takes
		/// no second operand and gives the text of this value.
		/// </summary>
		public override RunnerOperand Act(DVar.eAction inAction, IDimScriptable inOp2)
		{
			if (inAction == DVar.eAction.AnythingToString)
				return new RunnerOperand(Runner, ToString());

			ScriptableDvar other = inOp2 as ScriptableDvar;
			if (other == null)
				throw new NotSupportedException(string.Format("Cannot perform {0} on [{1}] and [{2}]", inAction, this, inOp2));

			DVar result;
			switch (inAction)
			{
				case DVar.eAction.Add:
					result = mDVar + other.mDVar;
					break;
				case DVar.eAction.Subtract:
					result = mDVar - other.mDVar;
					break;
				case DVar.eAction.Multiply:
					result = mDVar * other.mDVar;
					break;
				case DVar.eAction.Divide:
					result = mDVar / other.mDVar;
					break;
				case DVar.eAction.Modulo:
					result = mDVar % other.mDVar;
					break;
				default:
					throw new NotSupportedException("ScriptableDvar cannot perform act " + inAction.ToString());
			}
			return new RunnerOperand(Runner, result);
		}

		/// <summary>
		/// Values compare through DVar.Compare, so 5 and "5" are equal. Texts compare ignoring
		/// case, as script comparisons do. A pair DVar cannot compare (a date and a number, an
		/// empty and a value) is ordered by its text, so an empty value sorts first.
		/// </summary>
		public override int CompareTo(IDimScriptable inOther)
		{
			ScriptableDvar other = inOther as ScriptableDvar;
			if (other == null)
				return string.Compare(ToString(), inOther == null ? string.Empty : inOther.ToString(), StringComparison.InvariantCultureIgnoreCase);

			if (mDVar != null && other.mDVar != null && mDVar.Type == DVar.eVT.Str && other.mDVar.Type == DVar.eVT.Str)
				return string.Compare(ToString(), other.ToString(), StringComparison.InvariantCultureIgnoreCase);

			bool isBad;
			int result = DVar.Compare(mDVar, other.mDVar, out isBad);
			if (isBad)
				result = string.Compare(ToString(), other.ToString(), StringComparison.InvariantCultureIgnoreCase);
			return Math.Sign(result);
		}

		public override DimSaveableData Save()
		{
			DimSaveableData data = new DimSaveableData();
			if (mDVar != null)
				data["DVar"] = DVar.Serialize(mDVar);
			return data;
		}

		public override void Restore(DimSaveableData inData)
		{
			if (inData != null && inData.ContainsKey("DVar"))
				mDVar = DVar.Deserialize((string)inData["DVar"]);
		}
		#endregion

		#region Object Overrides
		public override string ToString()
		{
			return mDVar == null ? string.Empty : mDVar.ToString();
		}

		/// <summary>
		/// Equal values, by the DVar rules, are equal; two Nulls are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			ScriptableDvar other = obj as ScriptableDvar;
			if (other == null)
				return false;
			if (mDVar == null || other.mDVar == null)
				return mDVar == null && other.mDVar == null;
			return mDVar.Equals(other.mDVar);
		}
		#endregion
	}
}
