/*
 * Shuffles an ArrayList in place using the Fisher–Yates method. The static Randomize wraps the
 * list and an optional Random, then runs GetRandomSubset, which reorders the list the caller
 * passed in rather than returning a new one.
 */
using System;
using System.Collections;

namespace SurveyToGo.ExecuteEngines
{
  public sealed class ArrayListRandomizer
  {
    ArrayList m_sourceArray;
    Random m_random;

    public static void Randomize(ArrayList inArray, Random inRand)
    {
      ArrayListRandomizer arrayListRandomizer = new ArrayListRandomizer(inArray, inRand);
      arrayListRandomizer.GetRandomSubset();
    }

    public ArrayListRandomizer(ArrayList sourceArray, Random inRand)
    {
      // A null Random falls back to a freshly seeded instance, so passing a shared Random makes
      // the shuffle order repeatable.
      m_random = inRand != null ? inRand : new Random();
      m_sourceArray = sourceArray;
    }

    public void GetRandomSubset()
    {
      int lSourceArrayLength = m_sourceArray.Count;
      // The loop stops one short of the end because the last slot has nothing left to swap with; a
      // list of zero or one items is left unchanged.
      for (int i = 0; i < lSourceArrayLength - 1; i++)
      {
        // Next(n - i) gives 0..n-i-1, so j falls in [i, n-1]. For example, with 3 items: i=0 picks
        // j from 0..2, and i=1 picks j from 1..2.
        int j = i + m_random.Next(lSourceArrayLength - i);
        object lTemp = m_sourceArray[j];
        m_sourceArray[j] = m_sourceArray[i];
        m_sourceArray[i] = lTemp;
      }
    }
  }
}
