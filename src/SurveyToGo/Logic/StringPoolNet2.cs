/*
 * Thread-safe pool that returns one shared instance for equal strings. Lookups take a reader lock,
 * which is upgraded to a writer lock only when a string must be added.
 */
using System.Collections.Generic;
using System.Threading;

namespace SurveyToGo.Logic
{
    public class StringPoolNet2
    {
        public string GetOrAdd(string str)
        {
            mrwLock.AcquireReaderLock(Timeout.Infinite);
            string interned;
            try
            {
                if (mCache.TryGetValue(str, out interned))
                    return interned;

                // Upgrading can let another writer run first, so the lookup is repeated before
                // adding.
                mrwLock.UpgradeToWriterLock(Timeout.Infinite);
                if (!mCache.TryGetValue(str, out interned))
                {
                    interned = str;
                    mCache[str] = interned;
                }
            }
            finally
            {
                mrwLock.ReleaseLock();
            }

            return interned;
        }

        private ReaderWriterLock mrwLock = new ReaderWriterLock();
        private Dictionary<string, string> mCache = new Dictionary<string, string>();
    }
}
