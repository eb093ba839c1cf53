/*
 * Keeps a count per key in a dictionary; unknown keys read as zero and Reset drops every count.
 */
using System.Collections.Generic;
namespace Lorbenix.GenericLib
{
    /// <summary>
    /// Summary description for ObjectCounter.
    /// </summary>
    public class ObjectCounter<Key>
    {
        private Dictionary<Key, int> mCounts = new Dictionary<Key, int>();

        public void Reset()
        {
            this.mCounts.Clear();
        }

        /// <summary>
        /// items accessor.
        /// </summary>
        public int this[Key inKey]
        {
            get 
            { 
                int currValue;
                // When the key is absent, TryGetValue leaves currValue at 0 and adds nothing, so
                // counter[k]++ on a new key reads 0 and stores 1.
                this.mCounts.TryGetValue(inKey, out currValue);
                return currValue; 
            }
            set 
            { 
                this.mCounts[inKey] = value; 
            }
        }


    }
}
