/*
 * Holds one script variable, pairing an operand with a constant flag that is fixed at
 * construction. Copy duplicates the operand through its own Copy, and Save and Restore persist the
 * operand's state under the "Op" key.
 */
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
	public class RunnerVar : IDimSaveable
	{
		private RunnerOperand mOp = null;
		private bool mIsConstant = true;

		public RunnerVar(RunnerOperand inOp, bool inIsConstant)
		{ 
			mIsConstant = inIsConstant;
			mOp = inOp; 
		}

		public RunnerOperand Op
		{
			get { return mOp; }
			set { mOp = value; }
		}

		public bool IsConstant
		{
			get
			{
				return mIsConstant;
			}
		}

		public RunnerVar Copy()
		{
			if (mOp != null)
				return new RunnerVar(mOp.Copy(), mIsConstant);
			// A variable with no operand copies to one that also has a null operand.
			return new RunnerVar(null, mIsConstant);
		}
		#region IDimSaveable Members

		public DimSaveableData Save()
		{
			DimSaveableData toSave = new DimSaveableData();
			//Note that we only save by a stranger if some work has been done
			if (mOp != null && mOp.SaveByStranger)
				toSave["Op"] = mOp.Save();
			return toSave;
		}

		public void Restore(DimSaveableData inRestoreInformation)
		{
			// Restores only into an existing operand; null data or a missing "Op" key leaves it
			// unchanged.
			if (Op != null && inRestoreInformation != null &&
				inRestoreInformation.ContainsKey("Op"))
				Op.Restore((DimSaveableData)inRestoreInformation["Op"]);
		}

		public virtual bool SaveByStranger
		{
			get { return true; }
		}

		#endregion
	}
}
