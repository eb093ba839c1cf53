/*
 * Provides two set collections built on dictionaries whose values are always false and never read,
 * so only the keys matter. LinkedHashSet<T> stores keys in a non-generic OrderedDictionary, which
 * keeps insertion order and returns keys as object, so every read casts them back to T.
 * HashSet20<T> uses a generic Dictionary with an optional equality comparer and gives no order
 * guarantee. In both types, adding an item that is already present only rewrites its value, so
 * duplicates collapse into one entry and Count does not change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic.Net20
{
    public class LinkedHashSet<T> : IEnumerable<T>
    {
        /// <summary>
        /// Keys are the set members. Setting an existing key through the indexer keeps its original
        /// position, so re-adding an item does not move it to the end.
        /// </summary>
        private Specialized.OrderedDictionary mDict = new Specialized.OrderedDictionary();

        public int Count
        {
            get { return mDict.Count; }
        }

        public LinkedHashSet()
        {
        }

        public LinkedHashSet(IEnumerable<T> items)
        {
            if (items != null)
            {
                foreach (T item in items)
                {
                    mDict[item] = false;
                }
            }
        }

        public void Add(T value)
        {
            mDict[value] = false;
        }

        public void Remove(T value)
        {
            mDict.Remove(value);
        }

        public void Clear()
        {
            mDict.Clear();
        }

        public bool Contains(T item)
        {
            return mDict.Contains(item);
        }

        public List<T> ToList()
        {
            // Capacity is taken from the key count, so the list never has to grow while the keys
            // are copied.
            List<T> ret = new List<T>(mDict.Keys.Count);

            foreach (var value in mDict.Keys)
            {
                ret.Add((T)value);
            }

            return ret;
        }

        public T[] ToArray()
        {
            return ToList().ToArray();
        }

        #region IEnumerable<T> Members

        /// <summary>
        /// Enumerates lazily over the live key collection in insertion order, casting each key back
        /// to T.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (var value in mDict.Keys)
            {
                yield return (T)value;
            }
        }

        #endregion


        #region IEnumerable Members

        Collections.IEnumerator Collections.IEnumerable.GetEnumerator()
        {
            return mDict.Keys.GetEnumerator();
        }

        #endregion
    }

    public class HashSet20<T> : IEnumerable<T>
    {
        /// <summary>
        /// The comparer constructors and Intersect replace this dictionary as a whole, so no other
        /// reference to it should be kept.
        /// </summary>
        private Dictionary<T, bool> mDict = new Dictionary<T, bool>();

        public int Count
        {
            get { return mDict.Count; }
        }

        public HashSet20()
        {
        }

        public HashSet20(IEqualityComparer<T> inComparer)
        {
            mDict = new Dictionary<T, bool>(inComparer);
        }

        public HashSet20(IEnumerable<T> items, IEqualityComparer<T> inComparer)
        {
            mDict = new Dictionary<T, bool>(inComparer);
            if (items != null)
            {
                foreach (T item in items)
                {
                    mDict[item] = false;
                }
            }
        }

        public HashSet20(IEnumerable<T> items)
        {
            if (items != null)
            {
                foreach (T item in items)
                {
                    mDict[item] = false;
                } 
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items != null)
            {
                foreach (T item in items)
                {
                    mDict[item] = false;
                }
            }

        }

        /// <summary>
        /// Adds an item to the set
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True if the item was added, false if it already belonged to the set</returns>
        public bool Add(T value)
        {
            // Membership is read before the indexer write because the write succeeds either way.
            // For a set holding 1, Add(1) returns false and Count stays 1.
            bool wasAdded = !mDict.ContainsKey(value);
            mDict[value] = false;
            return wasAdded;
        }

        public void Remove(T value)
        {
            mDict.Remove(value);
        }

        public void Clear()
        {
            mDict.Clear();
        }

        public bool Contains(T item)
        {
            return mDict.ContainsKey(item);
        }

        public List<T> ToList()
        {
            return new List<T>(mDict.Keys);
        }

        public T[] ToArray()
        {
            return new List<T>(mDict.Keys).ToArray();
        }

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return mDict.Keys.GetEnumerator();
        }

        #endregion


        #region IEnumerable Members

        Collections.IEnumerator Collections.IEnumerable.GetEnumerator()
        {
            return mDict.Keys.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Builds a new set from the items of this set that second also contains, then swaps its
        /// dictionary in. This set is changed in place, and second is only read.
        /// </summary>
        public void Intersect(HashSet20<T> second)
        {
            HashSet20<T> ret = new HashSet20<T>();
            foreach (var item in this)
            {
                if (second.Contains(item))
                {
                    ret.Add(item);
                }
            }
            this.mDict = ret.mDict;
        }
    }
}
