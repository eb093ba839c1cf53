/*
 * Reorders lists and arrays in place, either by rotating them from a start position or by a full
 * random shuffle, and builds new lists in a given index order. The rotation overloads that take a
 * Random return the start they chose. The same order can then be reproduced later with the
 * overload that takes a start key.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.ExecuteEngines
{
	public sealed class ListRandomizer<T>
	{
		public delegate T FindByIndex(List<T> inList, int inIndex);

		private List<T> m_sourceArray;
		private Random m_random;

		/// <summary>
		/// Picks a start in [0, Count) and rotates; outStartKey stays -1 when the list is null or
		/// empty, and nothing changes.
		/// </summary>
		public static void CyclicRandomize(List<T> inArray, Random inRand, out int outStartKey)
		{
			outStartKey = -1;
			if (inArray != null && inArray.Count > 0)
			{
				outStartKey = inRand.Next(inArray.Count);
				CyclicRandomize(inArray, outStartKey);
			}
		}

		public static void CyclicRandomize(T[] inArray, Random inRand, out int outStartKey)
		{
			outStartKey = -1;
			if (inArray != null && inArray.Length > 0)
			{
				outStartKey = inRand.Next(inArray.Length);
				CyclicRandomize(inArray, outStartKey);
			}
		}

		/// <summary>
		/// Builds a new list in the given order; inFinder maps each order value to an item, so the
		/// values need not be positions.
		/// </summary>
		public static List<T> CloneListWithOrder(List<T> inOrig, int[] inOrder, FindByIndex inFinder)
		{
			List<T> outList = new List<T>();
			foreach (int order in inOrder)
			{
				outList.Add(inFinder(inOrig, order));
			}
			return outList;
		}

		public static List<T> CloneListWithOrder(List<T> inOrig, int[] inOrder)
		{
			List<T> outList = new List<T>();
			foreach (int order in inOrder)
			{
				// Indexes directly, so every order value must lie in [0, Count). Values may repeat
				// and items may be left out.
				outList.Add(inOrig[order]);
			}
			return outList;
		}

		public static void CyclicRandomize(List<T> inArray, int inStartKey)
		{
			if (inArray != null && inArray.Count > 0)
			{
				T[] aCopy = inArray.ToArray();
				for (int i = 0; i < inArray.Count; i++)
				{
					// Element i takes the item at (start + i) mod Count: with 5 items and start 2
					// the order becomes 2,3,4,0,1. Reading from the copy is needed because the
					// list is being overwritten.
					inArray[i] = aCopy[((inStartKey + i) % inArray.Count)];
				}
			}
		}

		public static void CyclicRandomize(T[] inArray, int inStartKey)
		{
			if (inArray != null && inArray.Length > 0)
			{
				T[] aCopy = (T[])inArray.Clone();
				for (int i = 0; i < inArray.Length; i++)
				{
					inArray[i] = aCopy[((inStartKey + i) % inArray.Length)];
				}
			}
		}

		public static void Randomize(List<T> inArray, Random inRand)
		{
			ListRandomizer<T> randomizer = new ListRandomizer<T>(inArray, inRand);
			randomizer.GetRandomSubset();
		}

		public ListRandomizer(List<T> sourceArray, Random inRand)
		{
			// A null Random is replaced by a new unseeded one, so that shuffle cannot be replayed.
			m_random = (inRand == null) ? new Random() : inRand;
			m_sourceArray = sourceArray;
		}

		/// <summary>
		/// Swaps each position with a random position from itself to the end (Fisher–Yates),
		/// shuffling the whole list in place without removing anything. The last position needs no
		/// swap, so the loop stops one short.
		/// </summary>
		public void GetRandomSubset()
		{
			int count = m_sourceArray.Count;
			for (int index = 0; index < count - 1; index++)
			{
				int swapKey = index + m_random.Next(count - index);
				T temp = m_sourceArray[swapKey];
				m_sourceArray[swapKey] = m_sourceArray[index];
				m_sourceArray[index] = temp;
			}
		}


	}

}
