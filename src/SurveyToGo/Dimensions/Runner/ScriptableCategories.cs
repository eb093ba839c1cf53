/*
 * Script-side list of category codes held as ScriptableDvar values, which scripts can index,
 * enumerate, compare and combine with +, -, * and /. Constructors pass codes through
 * FixAndAddDVar, which keeps plain numeric codes and expands textual ones through the runner's
 * category map. Act builds union, difference, intersection and symmetric difference, each as a new
 * instance. RemoveNotFound filters the codes against a category collection.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Text;
using DimRunner.BaseObjects.MDM;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Dimensions.Script;
using System.Collections;

#endregion

namespace SurveyToGo.Dimensions.Runner
{
	public class ScriptableCategories : DimBaseObject, IEnumerable<ScriptableDvar>
	{
		public ScriptableCategories(DimScriptRunner inRunner, IDimOperand inCodings)
			: this(inRunner)
		{
			// Each operand's value is cast to int, then to a DVar, before it is checked.
			foreach (IDimOperand o in inCodings.Array)
                FixAndAddDVar(new ScriptableDvar(inRunner, (DVar)((int)o.Value)), mCodings, false);
		}

		public ScriptableCategories(DimScriptRunner inRunner, ScriptableDvar inCoding)
			: this(inRunner)
		{
			FixAndAddDVar(inCoding, mCodings, false);
		}

		public ScriptableCategories(DimScriptRunner inRunner, ScriptableDvar[] inCodings)
			: this(inRunner, inCodings, false)
        {
        }

        public ScriptableCategories(DimScriptRunner inRunner, DimCategoriesHolder inCats)
            : this(inRunner)
        {
            // Codes of the filtered categories are added directly, without FixAndAddDVar.
            foreach (DimCategory cat in inCats.GetFilteredCategories(true))
            {
                mCodings.Add(new ScriptableDvar(inRunner, DVar.Create(cat.Coding)));
            }
        }

        public ScriptableCategories(DimScriptRunner inRunner, ScriptableDvar[] inCodings, bool inAllowNoCheck)
            : this(inRunner)
		{
			foreach (ScriptableDvar dvar in inCodings)
				FixAndAddDVar(dvar, mCodings, inAllowNoCheck);
		}

		/// <summary>
		/// Order is kept and duplicates are not removed on insertion.
		/// </summary>
		private List<ScriptableDvar> mCodings = new List<ScriptableDvar>();

		#region DimBaseObject Overrides

		public ScriptableCategories(DimScriptRunner inRunner) : base(inRunner)
		{
		}

		/// <summary>
		/// Each code is rebuilt from its invariant string, and the results go back through
		/// FixAndAddDVar by way of the array constructor.
		/// </summary>
		public ScriptableCategories MakeIntoStrings()
		{
			List<ScriptableDvar> strings = new List<ScriptableDvar>();
			foreach (ScriptableDvar coding in mCodings)
				strings.Add(new ScriptableDvar(Runner, (DVar)coding.DVar.ToInvariantString()));
			return new ScriptableCategories(Runner, strings.ToArray());
		}

		private void FixAndAddDVar(ScriptableDvar inVar, List<ScriptableDvar> ioList, bool inAllowNoCheck)
		{
			//Seems to be a bug in DevCat, string DVars that are not numerical
			//Are returned instead of numerical ones
			int code;
			
			// Null or empty DVars are dropped, and codes whose trimmed text is blank are added
			// unchecked. Text that starts with "{", or does not start with a digit, or does not
			// convert to int is passed to FromGeneralString, and every code of the result is
			// added.
			if (inVar != null && !DVar.IsNullOrEmpty(inVar.DVar))
			{
				string txt = inVar.ToString().Trim();
				if (!string.IsNullOrEmpty(txt))
				{
					if (inAllowNoCheck)
						ioList.Add(inVar);
					else if(txt.StartsWith("{") || (txt.Length > 0 && !char.IsDigit(txt[0])) || !inVar.DVar.SafeToInt(out code))
					{
                        ScriptableCategories cats = Runner.CatMap.FromGeneralString(txt, true);
                        foreach (ScriptableDvar c in cats.mCodings)
                            ioList.Add(c);
					}
					else					
						ioList.Add(inVar);
				}
				else
					ioList.Add(inVar);
			}
		}
		
		public override IDimScriptable BaseScriptable
		{
			get { return this; }
		}

		/// <summary>
		/// With Item as the default member, a nameless access with arguments is resolved by
		/// reflection to the object indexer below.
		/// </summary>
		protected override string GetDefaultMember(RunnerOperand[] inArgs)
		{
			return "Item";
		}
		#endregion

		#region Overrides
		/// <summary>
		/// For codes printing as 1 and 2 this gives "{1, 2}"; an empty list gives an empty string,
		/// not "{}".
		/// </summary>
		public override string ToString()
		{
			if (mCodings.Count > 0)
			{
				StringBuilder bldr = new StringBuilder("{");
				bool first = true;
				foreach (ScriptableDvar coding in mCodings)
				{
					if (first)
						first = false;
					else
						bldr.Append(", ");
					bldr.Append(coding);
				}
				bldr.Append("}");

				return bldr.ToString();
			}
			return string.Empty;
		}

		public ScriptableDvar this[object Index]
		{
			get
            {
                // An int index is used directly; otherwise the index's text is parsed, so "2"
                // gives the third code. An index out of range throws from the list.
                if (Index is int)
                    return mCodings[(int)Index];
                return mCodings[int.Parse(Index.ToString())];
            }
		}

		public int Count
		{
			get { return mCodings.Count; }
		}

        public override int CompareTo(IDimScriptable inOther)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<RunnerDvar> Members

        public IEnumerator<ScriptableDvar> GetEnumerator()
		{
			return mCodings.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return mCodings.GetEnumerator();
		}

        #endregion

        #region IDimScriptable Overrides
        public override bool Equals(object obj)
        {
            bool equal = false;
            if (base.Equals(obj))
            {
                equal = true;
            }
            else if (obj is ScriptableCategories)
            {
                ScriptableCategories other = (ScriptableCategories)obj;
                // Lists that are not equal by base Equals are compared through
                // GlobalFunctions.ContainsAll.
                equal = Runner.GlobalFunctions.ContainsAll(this, other, true);
            }

            return equal;
        }


        public override object CastTo(DVar.eVT dType)
        {
            object ret = this;
            switch (dType)
            {
                case DVar.eVT.Bool:
                    // An empty list casts to false. Types other than Bool and Str leave ret as
                    // this and throw.
                    ret = (Count > 0);
                    break;
                case DVar.eVT.Str:
                    ret = ToString();
                    break;

            }
            if (ret == this)
                throw new NotSupportedException("Trying to cast ScriptableCategories to: " + dType.ToString());
            return ret;
        }

		public override RunnerOperand Act(DVar.eAction inAction, IDimScriptable op2)
		{
			RunnerOperand ret = null;
            // A single ScriptableDvar operand is first turned into a list through the MDM category
            // map.
            if (op2 is ScriptableDvar)
                op2 = ((DimCategoryMap)Runner.IOM.MDM.CategoryMap).FromGeneralString(((ScriptableDvar)op2).ToString(), true);
			if (op2 is ScriptableCategories)
			{
				ScriptableCategories other = (op2) as ScriptableCategories;
				switch (inAction)
				{
					case DVar.eAction.Add:
						// Union keeps this list's order and appends the other's codes not already
						// present; duplicates already in this list remain.
						List<ScriptableDvar> sumCodes = new List<ScriptableDvar>(mCodings.Count + other.Count);
						sumCodes.AddRange(mCodings);
						foreach (ScriptableDvar var in other.mCodings)
							if (!sumCodes.Contains(var))
								sumCodes.Add(var);
						ret = new RunnerOperand(new ScriptableCategories(Runner,sumCodes.ToArray()));
						break;
					case DVar.eAction.Subtract:
						// Every occurrence of each of the other's codes is removed.
						List<ScriptableDvar> subCodes = new List<ScriptableDvar>(mCodings);
						foreach (ScriptableDvar var in other)
							while (subCodes.Remove(var));

						ret = new RunnerOperand(new ScriptableCategories(Runner, subCodes.ToArray()));
						break;
					case DVar.eAction.Multiply:
						//and => intersect
						List<ScriptableDvar> andCodes = new List<ScriptableDvar>(Math.Min(mCodings.Count,other.Count));
						foreach (ScriptableDvar var in other)
						{
							if (mCodings.Contains(var))
								andCodes.Add(var);
						}
						ret = new RunnerOperand(new ScriptableCategories(Runner, andCodes.ToArray()));
						break;
					case DVar.eAction.Divide:
						//XOR - which may or may not be implemented somewhere else in dimensions.
						List<ScriptableDvar> xorCodes = new List<ScriptableDvar>(mCodings);
						foreach (ScriptableDvar var in other)
						{
							if (xorCodes.Contains(var))
								//Remove will remove all instances of this code
								while (xorCodes.Remove(var));
							else
								xorCodes.Add(var);
						}
						ret = new RunnerOperand(new ScriptableCategories(Runner, xorCodes.ToArray()));
						break;
					default:
						throw new NotSupportedException("ScriptableCategories cannot perform act " + inAction.ToString());
				}
			}
			else
				throw new NotSupportedException("ScriptableCategories cannot act on " + op2);
			return ret;
		}

		#endregion

        internal bool Contains(ScriptableDvar dvar)
        {
            return mCodings.Contains(dvar);
        }

        internal DVar[] ToDVars()
        {
            DVar[] dVars = new DVar[mCodings.Count];
            for (int i = 0; i < mCodings.Count; i++)
                dVars[i] = mCodings[i].DVar;
            return dVars;
        }

        public void RemoveNotFound(DimCategories inCats)
        {
            //Some Categories came from MDM definitions
            //These can be from non-existant q's like:
            // "q_country_name" - which may be in the definitions, but are not 
            //in the data
            //or probes - which have no code
            //We need to go through all the code returned, and check that the category exists
            if (inCats != null)
            {
                // Keeps only non-empty numeric codes whose category is found by code or, failing
                // that, by the MDM name after its last dot. Non-numeric codes are dropped, and a
                // null inCats leaves the list unchanged.
                List<ScriptableDvar> newCodes = new List<ScriptableDvar>();
                foreach (ScriptableDvar sDvar in mCodings)
                {
                    int code;
                    if (!sDvar.DVar.IsEmpty && sDvar.DVar.SafeToInt(out code))
                    {
                        //Try to find the target category
                        DimCategory cat = inCats.FindByCode(code.ToString());
                        if (cat == null)
                        {
                            //Maybe it's a probe - look up a name with this code
                            string fromMDM = Runner.IOM.MDM.CategoryMap.get_ValueToName(code);
                            //Typically categories looked up have the form "q_a.c_1"
                            //need to strip down to c_1
                            int pos = fromMDM.LastIndexOf('.');
                            if (pos != -1)
                                cat = inCats.FindByName(fromMDM.Substring(pos + 1));
                            else
                                cat = inCats.FindByName(fromMDM);
                        }
                        if (cat != null)
                            newCodes.Add(sDvar);
                    }
                }
                mCodings = newCodes; 
            }
        }

		#region DimBaseObject Overrides
		/// <summary>
		/// Returns false, overriding the base's true.
		/// </summary>
		public override bool IsExpandable
		{
			get
			{
				return false;
			}
		}
		#endregion
	}
}
