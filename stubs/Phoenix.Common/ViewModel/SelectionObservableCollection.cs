// Stand-in for the selection collections of Dranetia.Phoenix.Common.ViewModel (the maker's shared WPF library).
using System.Collections.ObjectModel;
using System.Linq;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    ///     An element that a user can tick in a list.
    /// </summary>
    public class SelectionItem<T> : SeObservableObject
    {
        private bool _isSelected;

        public SelectionItem(T element)
        {
            Element = element;
        }

        public T Element { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }
    }

    /// <summary>
    ///     A list of elements that a user can tick.
    /// </summary>
    public class SelectionObservableCollection<T> : ObservableCollection<SelectionItem<T>>
    {
        public bool IsAnySelected => this.Any(item => item.IsSelected);
    }
}
