/*
 * The generic array version of the same in-place Fisher–Yates shuffle. Randomize builds a
 * randomizer over the caller's array and optional Random, and GetRandomSubset reorders that array
 * directly.
 */
using System;

namespace SurveyToGo.ExecuteEngines
{
  public sealed class BaseArrayRandomizer<T>
  {
    T[] m_sourceArray;
    Random m_random;

    public static void Randomize(T[] inArray, Random inRand)
    {
      BaseArrayRandomizer<T> randomizer = new BaseArrayRandomizer<T>(inArray, inRand);
      randomizer.GetRandomSubset();
    }

    public BaseArrayRandomizer(T[] sourceArray, Random inRand)
    {
      // When no Random is supplied, a new one is created, so results then differ on every run.
      m_random = inRand != null ? inRand : new Random();
      m_sourceArray = sourceArray;
    }

    public void GetRandomSubset()
    {
      int lSourceArrayLength = m_sourceArray.Length;
      // Stopping at Length - 1 leaves the final element as whatever remains. Empty and single-item
      // arrays are not touched.
      for (int i = 0; i < lSourceArrayLength - 1; i++)
      {
        // j is drawn uniformly from [i, Length-1]. The swap then fixes position i, and later
        // passes never change it.
        int j = i + m_random.Next(lSourceArrayLength - i);
        T lTemp = m_sourceArray[j];
        m_sourceArray[j] = m_sourceArray[i];
        m_sourceArray[i] = lTemp;
      }
    }
  }
}
