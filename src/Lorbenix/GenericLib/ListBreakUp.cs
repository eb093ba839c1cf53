/*
 * Splits any sequence, in order, into consecutive chunks of at most inSize items; an empty
 * sequence gives an empty list.
 */
using System.Collections.Generic;

namespace Lorbenix.GenericLib
{
	public static class ListBreakUp
	{
		public static List<List<T>> BreakUp<T>(IEnumerable<T> inList, int inSize)
		{
			List<List<T>> retValue = new List<List<T>>();
			List<T> currentList = null;
			try
			{
				int i = 0;
				foreach (var item in inList)
				{

					// A chunk starts at the first item or once inSize items are held: five items
					// with size 2 give chunks of 2, 2 and 1.
					if ((currentList == null || i >= inSize))
					{
						i = 0;
						currentList = new List<T>();
						retValue.Add(currentList);
					}
					currentList.Add(item);
					i++;
				}
			}
			catch
			{
				throw;
			}
			return retValue;
		}
	}
}
