// Stand-in for Dranetia.Phoenix.Common.ViewModel.CommonViewModelBase (the maker's shared WPF library).
namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    ///     Base class of the view models.
    /// </summary>
    public class CommonViewModelBase : SeObservableObject
    {
        /// <summary>
        ///     Sets the field and raises PropertyChanged when the value differs. This stand-in has no messenger, so
        ///     <paramref name="broadcast" /> sends nothing further.
        /// </summary>
        protected bool Set<T>(ref T field, T value, bool broadcast, string propertyName)
        {
            return Set(ref field, value, propertyName);
        }
    }
}
