// Stand-in for the password box of Dranetia.Phoenix.Common.Components (the maker's shared WPF library).
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    ///     A control that holds text it does not show, such as a password.
    /// </summary>
    public interface IHaveMaskedText
    {
        string MaskedText { get; }
    }

    /// <summary>
    ///     A password box whose text a command can read through <see cref="IHaveMaskedText" />.
    /// </summary>
    public class MaskedPasswordBox : Decorator, IHaveMaskedText
    {
        private readonly PasswordBox _passwordBox = new PasswordBox();

        public MaskedPasswordBox()
        {
            Child = _passwordBox;
        }

        public string MaskedText => _passwordBox.Password;
    }
}
