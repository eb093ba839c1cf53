/*
 * Provides eager counterparts of common LINQ operators that take Func20 delegates. Each method
 * walks its source once, at call time, and returns a filled List, array, Dictionary or single
 * element rather than a deferred sequence. A null predicate or filter counts as matching every
 * element. The FirstOrDefault and Any methods stop at the first match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net20;

namespace System.Linq.Net20
{
    public static class Enumerable
    {
        /// <summary>
        /// Returns an enumerator, not an enumerable, whose first MoveNext returns false.
        /// </summary>
        public static Collections.Generic.IEnumerator<T> Empty<T>()
        {
            yield break;
        }

        public static Collections.IEnumerator Empty()
        {
            yield break;
        }


        public static List<R> Select<T, R>(Collections.Generic.IEnumerable<T> inCollection, System.Net20.Func20<T, R> inSelector)
        {
            List<R> ret = new List<R>();

            foreach (T item in inCollection)
            {
                ret.Add(inSelector(item));
            }

            return ret;

        }
        /// <summary>
        /// Items that fail the predicate are skipped before the selector runs, so the selector
        /// never sees them.
        /// </summary>
        public static List<R> Select<T, R>(Collections.Generic.IEnumerable<T> inCollection, System.Net20.Func20<T, bool> inPredicate, System.Net20.Func20<T, R> inSelector)
        {
            List<R> ret = new List<R>();

            foreach (T item in inCollection)
            {
                if (inPredicate == null || inPredicate(item))
                {
                    ret.Add(inSelector(item));
                }
            }

            return ret;
        }
        public static R[] SelectToArray<T, R>(Collections.Generic.IEnumerable<T> inCollection, System.Net20.Func20<T, R> inSelector)
        {
            return Select(inCollection, inSelector).ToArray();
        }

        /// <summary>
        /// Each item becomes its own key, so the source must hold no duplicates: Dictionary.Add
        /// throws ArgumentException on the second occurrence.
        /// </summary>
        public static Dictionary<T, V> ToDictionary<T, V>(Collections.Generic.IEnumerable<T> inCollection, System.Net20.Func20<T, V> inValueSelector)
        {
            Dictionary<T, V> ret = new Dictionary<T, V>();
            foreach (var item in inCollection)
            {
                ret.Add(item, inValueSelector(item));
            }

            return ret;
        }
        /// <summary>
        /// Throws ArgumentException as soon as two items produce the same key.
        /// </summary>
        public static Dictionary<K, V> ToDictionary<T, K, V>(Collections.Generic.IEnumerable<T> inCollection, System.Net20.Func20<T, K> inKeySelector, System.Net20.Func20<T, V> inValueSelector)
        {
            Dictionary<K, V> ret = new Dictionary<K, V>();
            foreach (var item in inCollection)
            {
                ret.Add(inKeySelector(item), inValueSelector(item));
            }

            return ret;
        }

        public static T FirstOrDefault<T>(Collections.Generic.IEnumerable<T> inCollection)
        {
            T ret = default(T);
            using (var enumerator = inCollection.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    ret = enumerator.Current;
                }
            }

            return ret;
        }

        /// <summary>
        /// Each candidate is held in ret and reset to default when the filter rejects it, so
        /// finishing the loop without a match returns default(T). With items 1, 2, 3 and the filter
        /// x &gt; 1, the result is 2.
        /// </summary>
        public static T FirstOrDefault<T>(Collections.Generic.IEnumerable<T> inCollection, Func20<T, bool> inFilter)
        {
            T ret = default(T);

            foreach (var item in inCollection)
            {
                ret = item;
                if (inFilter == null)
                {
                    break;
                }
                else if (inFilter(ret))
                {
                    break;
                }
                else
                {
                    ret = default(T);
                }
            }


            return ret;
        }

        /// <summary>
        /// Works on a non-generic sequence by casting each element to T, so an element of another
        /// type throws InvalidCastException.
        /// </summary>
        public static T FirstOrDefault<T>(Collections.IEnumerable inCollection, Func20<T, bool> inFilter)
        {
            T ret = default(T);

            Collections.IEnumerator iter = inCollection.GetEnumerator();
            while (iter.MoveNext())
            {
                ret = (T)iter.Current;
                if (inFilter == null || inFilter(ret))
                {
                    break;
                }
                else
                {
                    ret = default(T);
                }
            }

            return ret;
        }

        /// <summary>
        /// With a null filter, this only checks that the sequence has at least one element.
        /// </summary>
        public static bool Any<T>(Collections.Generic.IEnumerable<T> inCollection, Func20<T, bool> inFilter)
        {
            bool ret = false;

            using (var iter = inCollection.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    if (inFilter == null || inFilter(iter.Current))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }
    }
}
