/*
 * A two-level, thread-safe map. Each lock string, compared without regard to case, owns its own
 * ReaderWriterLock and inner dictionary from K to V. Different strings can therefore be read and
 * written at once. GetItem holds the outer lock only long enough to find or create the entry for a
 * string. Put and Get then take only that entry's lock. No method removes entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Lorbenix.GenericLib
{
	/// <summary>
	/// Locking order:
	/// 1) Items keys
	/// 2) Items values
	/// </summary>
	public class LockByStringDictionary<K, V>
	{
		/// <summary>
		/// Entries for a given string are created once and then reused; the same string always maps
		/// to the same lock and dictionary.
		/// </summary>
		Dictionary<string, GTuple<ReaderWriterLock, Dictionary<K, V>>> mItems;
		ReaderWriterLock mItemsLock;

		public LockByStringDictionary()
		{
			mItemsLock = new ReaderWriterLock();
			mItems = new Dictionary<string, GTuple<ReaderWriterLock, Dictionary<K, V>>>(StringComparer.InvariantCultureIgnoreCase);
        }
        public void Put(K inKey, V inValue)
        {
            // Overloads without a lock string share a single entry under the empty string.
            Put(string.Empty, inKey, inValue);

        }
		public void Put(string inLockString, K inKey, V inValue)
		{
			GTuple<ReaderWriterLock, Dictionary<K, V>> gTuple = GetItem(inLockString);

			// A timeout of -1 waits without limit; the outer lock is already released here, so
			// only the entry lock is held.
			gTuple.First.AcquireWriterLock(-1);
			try
			{
				gTuple.Second[inKey] = inValue;
			}
			finally
			{
				gTuple.First.ReleaseWriterLock();
			}
		}

		public string PrintStats()
		{
			StringBuilder sb = new StringBuilder();
			mItemsLock.AcquireReaderLock(-1);
			try
			{
				sb.AppendFormat("Count: {0}\r\n", mItems.Count);
				foreach (KeyValuePair<string, GTuple<ReaderWriterLock, Dictionary<K, V>>> item in mItems)
				{
					sb.AppendFormat("String: {0} ValueCount:{1}\r\n", item.Key, item.Value.Second.Count);
					// Values are listed only for the entry whose key equals this fixed string,
					// ignoring case; all other entries report just their counts.
					if (String.Compare(item.Key.ToString(), "1d041020-8035-454c-8fdb-665e14a757f9", true) == 0)
					{
						// Outer lock first, then entry lock, matching the documented locking
						// order.
						item.Value.First.AcquireReaderLock(-1);
						try
						{
							foreach (KeyValuePair<K, V> kvp in item.Value.Second)
							{
								sb.AppendFormat("K: {0} V:{1}\r\n", kvp.Key, kvp.Value);
							}
						}
						finally
						{
							item.Value.First.ReleaseReaderLock();
						}
					}
				}
			}
			finally
			{
				mItemsLock.ReleaseReaderLock();
			}
			return sb.ToString();			
		}

        public bool Get(K inKey, out V outValue)
        {
            return Get(string.Empty, inKey, out outValue);
        }
		public bool Get(string inLockString, K inKey, out V outValue)
		{
			bool bOK = false;
			GTuple<ReaderWriterLock, Dictionary<K, V>> gTuple = GetItem(inLockString);
            // A missing key leaves outValue at default(V) and returns false.
            outValue = default(V);
			try
			{
				gTuple.First.AcquireReaderLock(-1);				
                if (gTuple.Second.TryGetValue(inKey, out outValue))
                {
                    bOK = true;
                }
			}
			catch
			{
                bOK = false;
			}
			finally
			{
				gTuple.First.ReleaseReaderLock();
			}
			return bOK;
		}

		private GTuple<ReaderWriterLock, Dictionary<K, V>> GetItem(string inLockString)
		{
			GTuple<ReaderWriterLock, Dictionary<K, V>> outItem = null;


			mItemsLock.AcquireReaderLock(-1);
			try
			{
				if (!mItems.TryGetValue(inLockString, out outItem))
				{
					// An upgrade can let another writer in first, so the lookup is repeated before
					// creating an entry; otherwise a second entry could replace one that threads
					// are already using.
					LockCookie lockCookie = mItemsLock.UpgradeToWriterLock(-1);
					try
					{
                        
						if (!mItems.TryGetValue(inLockString, out outItem))
						{
							outItem = new GTuple<ReaderWriterLock, Dictionary<K, V>>(new ReaderWriterLock(), new Dictionary<K, V>());
							mItems[inLockString] = outItem;
						}
					}
					finally
					{
						// Goes back to the reader lock so the ReleaseReaderLock below matches the
						// original acquire.
						mItemsLock.DowngradeFromWriterLock(ref lockCookie);
					}
				}
			}
			finally
			{
				mItemsLock.ReleaseReaderLock();
			}							
			return outItem;
		}

		private class GTuple<T, O>
		{
			public T First;
			public O Second;

			public GTuple(T inFirst, O inSecond)
			{
				First = inFirst;
				Second = inSecond;
			}
		}
	}
}
