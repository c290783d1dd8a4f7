// Stand-in for Dranetia.Phoenix.Common.Interfaces (the maker's shared WPF library).
namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    ///     A dialog window that a view model can close with a result.
    /// </summary>
    public interface ICloseable
    {
        bool? DialogResult { get; set; }

        void Close();
    }
}
