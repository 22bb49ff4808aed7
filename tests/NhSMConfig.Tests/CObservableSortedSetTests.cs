/*
 * Tests CObservableSortedSet with items that compare, equal and hash by Value and raise
 * PropertyChanged when it changes. Each test records the set's CollectionChanged actions and
 * forwarded property names. The tests check that the set keeps its items sorted, raises Reset for
 * every change, drops an equal item without an event, and re-sorts on an item's property change
 * and forwards it. They also check that the set stops hearing an item once it has been removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Common;
using Xunit;

namespace NhSMConfig.Tests
{
    public class CObservableSortedSetTests
    {
        /// <summary>
        /// Because order, equality and hash all come from Value, two items with the same Value are
        /// duplicates, and changing Value moves an item's place in the sort.
        /// </summary>
        class Item : INotifyPropertyChanged, IComparable
        {
            int _value;

            public Item(int value)
            {
                _value = value;
            }

            public int Value
            {
                get { return _value; }
                set
                {
                    _value = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public int CompareTo(object obj) { return Value.CompareTo(((Item)obj).Value); }
            public override bool Equals(object obj) { return obj is Item && ((Item)obj).Value == Value; }
            public override int GetHashCode() { return Value; }
        }

        readonly CObservableSortedSet<Item> _set = new CObservableSortedSet<Item>();
        readonly List<NotifyCollectionChangedAction> _collectionChanges = new List<NotifyCollectionChangedAction>();
        readonly List<string> _propertyChanges = new List<string>();

        public CObservableSortedSetTests()
        {
            _set.CollectionChanged += (sender, e) => _collectionChanges.Add(e.Action);
            _set.PropertyChanged += (sender, e) =>
            {
                // A forwarded item change must come out with the set as its sender, not the item.
                Assert.Same(_set, sender);
                _propertyChanges.Add(e.PropertyName);
            };
        }

        int[] Values()
        {
            return _set.Select(item => item.Value).ToArray();
        }

        [Fact]
        public void ItemsComeOutSortedAndEachChangeRaisesReset()
        {
            _set.Add(new Item(3));
            _set.Add(new Item(1));
            _set.Add(new Item(2));
            _set.Remove(new Item(3));
            _set.Clear();
            _set.Add(new Item(5));
            _set.Add(new Item(4));

            Assert.Equal(new[] { 4, 5 }, Values());
            // Seven changes give seven Resets (five adds, one remove and one clear), and no Add or
            // Remove action is raised.
            Assert.Equal(Enumerable.Repeat(NotifyCollectionChangedAction.Reset, 7), _collectionChanges);
        }

        [Fact]
        public void AnEqualItemIsDroppedWithNoEvent()
        {
            _set.Add(new Item(1));
            var duplicate = new Item(1);
            _set.Add(duplicate);
            // Changing the rejected item shows that the set never listened to it, because no
            // property change is heard.
            duplicate.Value = 0;

            Assert.Equal(new[] { 1 }, Values());
            // Only the first Add raised an event, since the equal item was dropped.
            Assert.Single(_collectionChanges);
            Assert.Empty(_propertyChanges);
        }

        [Fact]
        public void PropertyChangeOnAnItemResortsAndIsForwarded()
        {
            var first = new Item(1);
            _set.Add(first);
            _set.Add(new Item(2));
            // Drops the two add events so that only the effect of the value change is checked.
            _collectionChanges.Clear();

            // Raising Value from 1 to 3 must move this item after the one with Value 2, with one
            // Reset and the name "Value" forwarded.
            first.Value = 3;

            Assert.Equal(new[] { 2, 3 }, Values());
            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, _collectionChanges);
            Assert.Equal(new[] { "Value" }, _propertyChanges);
        }

        [Fact]
        public void AfterRemoveTheItemsChangesAreNoLongerHeard()
        {
            var removed = new Item(1);
            _set.Add(removed);
            _set.Add(new Item(2));
            Assert.True(_set.Remove(removed));
            _collectionChanges.Clear();

            // A removed item's change must neither reorder the set nor be forwarded.
            removed.Value = 3;

            Assert.Equal(new[] { 2 }, Values());
            Assert.Empty(_collectionChanges);
            Assert.Empty(_propertyChanges);
        }
    }
}
