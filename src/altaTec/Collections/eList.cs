/*
 * A List<T> that raises Added after Add, and ItemChanged after Add, Insert, Remove, RemoveAt and
 * Clear. Only Add passes the new item in the event args; the rest pass a null Item. These methods
 * hide the List<T> members rather than override them, so calls through a List<T> or IList<T>
 * reference raise no events. AddRange, the indexer setter and the other base members raise none
 * either.
 */
using System;
using System.Collections.Generic;

namespace altaTec.Collections
{
    public delegate void eListItemChangedHander(object sender, eListItemChangedEventArgs e);

    /// <summary>
    /// 扩展List
    /// </summary>
    public class eList<T>:List<T>
    {
        public event EventHandler Added;
        public event eListItemChangedHander ItemChanged;

        /// <summary>
        /// Added is raised before ItemChanged, and both are raised after the item is stored.
        /// </summary>
        public void Add(T value)
        {
            base.Add(value);
            if (Added != null)
            {
                Added(this, new EventArgs());
            }
            if (ItemChanged != null)
            {
                ItemChanged(this, new eListItemChangedEventArgs(value));
            }
        }

        public void Insert(int index, T value)
        {
            base.Insert(index, value);
            if (ItemChanged != null)
            {
                ItemChanged(this, new eListItemChangedEventArgs());
            }
        }

        public void Remove(T value)
        {
            // The event is raised even when the value was not in the list and nothing was removed.
            base.Remove(value);
            if (ItemChanged != null)
            {
                ItemChanged(this, new eListItemChangedEventArgs());
            }
        }

        public void RemoveAt(int index)
        {
            base.RemoveAt(index);
            if (ItemChanged != null)
            {
                ItemChanged(this, new eListItemChangedEventArgs());
            }
        }

        public void Clear()
        {
            base.Clear();
            if (ItemChanged != null)
            {
                ItemChanged(this, new eListItemChangedEventArgs());
            }
        }

        /// <summary>
        /// 使用该方法对列表项进行修改时，必须调用该方法，否则不激发ItemChanged事件
        /// </summary>
        protected void DoItemChanged()
        {
            // Lets a subclass report an in-place change that none of the wrapped methods can see.
            if (ItemChanged != null)
            {
                ItemChanged(this, new eListItemChangedEventArgs());
            }
        }
    }

    public class eListItemChangedEventArgs : EventArgs
    {
        private object _item = null;

        public eListItemChangedEventArgs()
        {
        }

        public eListItemChangedEventArgs(object item)
        {
            _item = item;
        }

        public object Item
        {
            get { return _item; }
        }
    }
}
