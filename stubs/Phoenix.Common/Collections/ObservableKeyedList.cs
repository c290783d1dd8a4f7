// Stand-in for Dranetia.Phoenix.Common.Collections.ObservableKeyedList (the maker's shared WPF library).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    ///     An observable list that holds at most one item per key.
    /// </summary>
    public class ObservableKeyedList<TKey, T> : ObservableCollection<T>
    {
        private readonly Func<T, TKey> _keySelector;

        public ObservableKeyedList(Func<T, TKey> keySelector)
        {
            _keySelector = keySelector;
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            var key = _keySelector(item);
            if (this.Any(existing => EqualityComparer<TKey>.Default.Equals(_keySelector(existing), key)))
                return;

            base.InsertItem(index, item);
        }
    }
}
