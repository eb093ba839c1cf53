/*
 * Wraps a List<T> and reports every change after it has been made. Each mutating member calls
 * Refresh, which first calls the callback given to the constructor, held by a strong reference. It
 * then raises a WeakEvent for handlers attached through Changed, which holds their targets only
 * weakly; a handler whose target is referenced only by the subscription can be collected and stop
 * being called. Suspend stops notifications until Resume. Changes made in the meantime are not
 * recorded, so Resume(true) is the way to send one notification covering them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic
{
    public class ObservableList<T> : IList<T>
    {
        public event System.Net20.Action Changed
        {
            // Passing true first removes any earlier subscription of the same method and target,
            // so adding one handler twice still gives one call per change.
            add { mChangedEvent.Subscribe(value, true); }
            remove { mChangedEvent.Unsubscribe(value); }
        }

        public ObservableList(System.Net20.Action inChanged)
        {
            mChangedMain = inChanged;
        }
        #region IList<T> Members

        public int IndexOf(T item)
        {
            return mList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            mList.Insert(index, item);
            Refresh();
        }

        public void RemoveAt(int index)
        {
            mList.RemoveAt(index);
            Refresh();
        }

        public T this[int index]
        {
            get
            {
                return mList[index];
            }
            set
            {
                mList[index] = value;
                Refresh();
            }
        }

        #endregion

        #region ICollection<T> Members

        public void Add(T item)
        {
            mList.Add(item);
            Refresh();
        }

        public void Clear()
        {
            mList.Clear();
            Refresh();
        }

        public bool Contains(T item)
        {
            return mList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            mList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return mList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Refresh runs only when an element was actually removed; removing an absent item sends no
        /// notification.
        /// </summary>
        public bool Remove(T item)
        {
            bool ret = false;

            if (mList.Remove(item))
            {
                Refresh();
                ret = true;
            }

            return ret;
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        #endregion

        #region Suspend & Resume

        private bool mSendEvents = true;
        public void Suspend()
        {
            mSendEvents = false;
        }

        public void Resume()
        {
            Resume(false);
        }

        /// <summary>
        /// Notifications are switched back on before the optional Refresh, because the mSendEvents
        /// check would otherwise drop it.
        /// </summary>
        public void Resume(bool inRefresh)
        {
            mSendEvents = true;
            if (inRefresh)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Public, so a caller can send a notification without changing the list; it still respects
        /// Suspend.
        /// </summary>
        public void Refresh()
        {
            if (mSendEvents)
            {
                if (mChangedMain != null)
                {
                    mChangedMain();
                }
                mChangedEvent.Raise();
            }
        }
        #endregion

        /// <summary>
        /// May be null, in which case only the weak subscribers are notified.
        /// </summary>
        private System.Net20.Action mChangedMain;
        private WeakEvent mChangedEvent = new WeakEvent();
        private List<T> mList = new List<T>();


    }
}
