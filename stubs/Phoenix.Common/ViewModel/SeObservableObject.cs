// Stand-in for Dranetia.Phoenix.Common.ViewModel (the maker's shared WPF library, not in this repo),
// written from this program's calls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    ///     Base class for objects that tell bindings when a property changes. It has no public settable member, so
    ///     XML-serialized models that derive from it serialize only their own properties.
    /// </summary>
    public class SeObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Sets the field and raises PropertyChanged when the value differs.
        /// </summary>
        /// <returns><see langword="true" /> when the value changed</returns>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
