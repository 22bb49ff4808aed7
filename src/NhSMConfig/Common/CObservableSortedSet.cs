/*
 * Keeps a duplicate-free list of items in their IComparable order and tells bound views about
 * every change. Add and Remove grow or shrink the list and hook or unhook each item's
 * PropertyChanged, so a property change on any held item re-sorts the whole list. Every change
 * raises CollectionChanged with Reset rather than Add or Remove, so listeners must rebuild their
 * view from the enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Common
{
    public class CObservableSortedSet<T> : ICollection<T>, INotifyCollectionChanged, INotifyPropertyChanged where T : INotifyPropertyChanged, IComparable
    {
        private List<T> _innerCollection;

        public CObservableSortedSet()
        {
            _innerCollection = new List<T>();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _innerCollection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public void Add(T item)
        {
            // Contains uses Equals, so an item equal to one already held is ignored, with no event
            // and no second subscription.
            if (_innerCollection.Contains(item))
            {
                return;
            }
            else
            {
                _innerCollection.Add(item);
                // List.Sort uses the items' IComparable order and is not stable, so items that
                // compare equal may swap places on any re-sort.
                _innerCollection.Sort();
                // Subscribing lets a property change on an item re-sort the set. Remove and Clear
                // unsubscribe it again.
                item.PropertyChanged += item_PropertyChanged;

                if (this.CollectionChanged != null)
                {
                    this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        public bool Remove(T item)
        {
            bool status = _innerCollection.Remove(item);
            if (status)
            {
                if (this.CollectionChanged != null)
                {
                    this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }

                // Unhooking only when the item was actually found keeps exactly one subscription
                // per held item.
                item.PropertyChanged -= item_PropertyChanged;
            }

            return status;
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _innerCollection.Sort();
            if (this.CollectionChanged != null) this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            // The item's own event args are forwarded with this set as the sender, so listeners
            // see the changed property's name but not which item changed.
            if (this.PropertyChanged != null) this.PropertyChanged(this, e);
        }

        public void Clear()
        {
            foreach (T item in _innerCollection)
                item.PropertyChanged -= item_PropertyChanged;
            _innerCollection.Clear();
            if (this.CollectionChanged != null) this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(T item)
        {
            return _innerCollection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _innerCollection.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _innerCollection.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((ICollection<T>)_innerCollection).IsReadOnly; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
