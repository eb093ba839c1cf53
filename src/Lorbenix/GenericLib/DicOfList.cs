/*
 * A dictionary from each key to a list of values, whose add and remove helpers create missing
 * lists on demand and by default keep each list free of duplicates.
 */
using System;
using System.Collections.Generic;

namespace Lorbenix.GenericLib
{
	public class DicOfList<KEY, VALUE> : Dictionary<KEY, List<VALUE>>
	{
		public DicOfList()
			: base()
		{
		}

		public DicOfList(IEqualityComparer<KEY> comparer)
			: base(comparer)
		{
		}

		/// <summary>
		/// Goes through the hiding indexer, so a missing key yields a null list before the index is
		/// applied.
		/// </summary>
		public VALUE Get(KEY inKey, int inIdx)
		{
			return this[inKey][inIdx];
		}

		public void AddToList(KEY inKey, VALUE inValue)
		{
			AddToList(inKey, inValue, false);
		}

		public Dictionary<KEY, VALUE[]> ToArray()
		{
			Dictionary<KEY, VALUE[]> outDic = new Dictionary<KEY, VALUE[]>();
			foreach (KeyValuePair<KEY, List<VALUE>> kvp in this)
			{
				outDic.Add(kvp.Key, kvp.Value.ToArray());
			}
			return outDic;
		}

		public bool HasFinalValue(KEY inKey, VALUE inValue)
		{
			bool bHas = false;
			List<VALUE> outList;

			if (TryGetValue(inKey, out outList) && outList != null)
			{
				bHas = outList.Contains(inValue);
			}
			return bHas;
		}

		/// <summary>
		/// With inNoCheck false, a value already in the key's list is not added again; a key whose
		/// list is null gets a fresh list.
		/// </summary>
		public void AddToList(KEY inKey, VALUE inValue, bool inNoCheck)
		{
			List<VALUE> outList;
			if (!TryGetValue(inKey, out outList) || outList == null)
			{
				outList = new List<VALUE>();
				base[inKey] = outList;
			}
			if (inNoCheck || !outList.Contains(inValue))
			{
				outList.Add(inValue);
			}
		}

		//--
		public bool RemoveFromList(KEY inKey, VALUE inValue)
		{
			List<VALUE> outList;
			bool bOK = false;
			if (TryGetValue(inKey, out outList) && outList != null)
			{
				bOK = outList.Remove(inValue);
			}
			return bOK;
		}

		//--

		public new List<VALUE> this[KEY inKey]
		{
			get
			{
				List<VALUE> outList = null;
				TryGetValue(inKey, out outList);
				return outList;
			}
			set
			{
				base[inKey] = value;
			}
		}
	}
}
