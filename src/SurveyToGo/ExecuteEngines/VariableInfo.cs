/*
 * Gives read-write access to named variables. Writes through SetValue, the indexer and Clear all
 * go through SetCustomVariable, which updates the inherited custom-variable map, marks the owner
 * dirty, then passes the variable name to ChangeHandler.
 */
using System.Collections.Generic;
using SurveyToGo.UserLogic.Interfaces;
namespace SurveyToGo.ExecuteEngines
{
	public class VariableInfo : VariableInfoRO, IVariables, IVariablesRO
	{
		public VariableInfo.OnChangedHandler ChangeHandler;
		private IDirty mDirty;
		public VariableInfo(bool inIsCaseSensitive) : this(null, inIsCaseSensitive)
		{
		}
		public string GetValue(string inName)
		{
			return this[inName].ToString();
		}
		public void SetValue(string inName, string inValue)
		{
			this[inName] = DVar.Create(inValue);
		}
		public VariableInfo(IDirty inDirty) : this(inDirty, false)
		{
		}
		public VariableInfo(IDirty inDirty, bool inIsCaseSensitive) : this(inDirty, inIsCaseSensitive, null)
		{
		}
		public VariableInfo(IDirty inDirty, bool inIsCaseSensitive, Dictionary<string, string> inParams) : base(inIsCaseSensitive, inParams)
		{
			// A null owner is replaced with a no-op, so SetCustomVariable can call SetDirty
			// without a null check.
			if (inDirty == null)
			{
				inDirty = new VariableInfo.FakeDirty();
			}
			this.mDirty = inDirty;
		}
		public void SetCustomVariable(string name, DVar value)
		{
			// A null value removes the entry; an absent name is skipped, but the owner is still
			// marked dirty and ChangeHandler still fires.
			if (value == null)
			{
				if (this.mCustomVariables.ContainsKey(name))
				{
					this.mCustomVariables.Remove(name);
				}
			}
			else
			{
				this.mCustomVariables[name] = value;
			}
			this.mDirty.SetDirty();
			if (this.ChangeHandler != null)
			{
				this.ChangeHandler.Invoke(name);
			}
		}
		public new DVar this[string inPropName]
		{
			get
			{
				return base.GetCustomVariable(inPropName);
			}
			set
			{
				this.SetCustomVariable(inPropName, value);
			}
		}
		/// <summary>
		/// Clearing is a null write, so the entry is removed.
		/// </summary>
		public void Clear(string inPropName)
		{
			this.SetCustomVariable(inPropName, null);
		}
		public delegate void OnChangedHandler(string inVar);
		private class FakeDirty : IDirty
		{
			public void SetDirty()
			{
			}
		}
	}
}
