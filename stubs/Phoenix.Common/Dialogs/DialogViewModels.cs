// Stand-in for the dialog models of Dranetia.Phoenix.Common.Dialogs (the maker's shared WPF library).
using System.Collections.Generic;
using System.Windows.Input;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    ///     A button of a dialog. Any button but a cancel button closes the dialog with a true result.
    /// </summary>
    public class DialogButtonModel : SeObservableObject
    {
        public DialogButtonModel(string text, ICommand command = null, object commandParameter = null,
            bool isDefault = false, bool isDisabled = false)
        {
            Text = text;
            Command = command;
            CommandParameter = commandParameter;
            IsDefault = isDefault;
            IsDisabled = isDisabled;
        }

        public ICommand Command { get; }

        public object CommandParameter { get; }

        public bool IsCancel { get; protected set; }

        public bool IsDefault { get; }

        public bool IsDisabled { get; }

        public bool IsEnabled => !IsDisabled;

        public string Text { get; }
    }

    /// <summary>
    ///     The button that cancels a dialog.
    /// </summary>
    public class DialogButtonDefaultCancel : DialogButtonModel
    {
        public DialogButtonDefaultCancel(string text, ICommand command = null, object commandParameter = null)
            : base(text, command, commandParameter)
        {
            IsCancel = true;
        }
    }

    /// <summary>
    ///     A dialog that asks the user to choose one of its buttons.
    /// </summary>
    public class ConfirmationDialogViewModel : SeObservableObject
    {
        public ConfirmationDialogViewModel(string title, string message, params DialogButtonModel[] buttons)
            : this(title, message, 400, buttons)
        {
        }

        public ConfirmationDialogViewModel(string title, string message, double width, params DialogButtonModel[] buttons)
        {
            Title = title;
            Message = message;
            Width = width;
            Buttons = buttons;
        }

        public IList<DialogButtonModel> Buttons { get; }

        public string Header { get; protected set; }

        public IList<string> Items { get; protected set; } = new string[0];

        public string Message { get; }

        public string Title { get; }

        public double Width { get; }
    }

    /// <summary>
    ///     A confirmation dialog that lists items under its message.
    /// </summary>
    public class BulletedListConfirmationDialogViewModel : ConfirmationDialogViewModel
    {
        public BulletedListConfirmationDialogViewModel(string title, string message, string[] items,
            params DialogButtonModel[] buttons)
            : base(title, message, buttons)
        {
            Items = items;
        }
    }

    /// <summary>
    ///     A dialog that reports an error, closed with its OK button.
    /// </summary>
    public class ErrorDialogViewModel : ConfirmationDialogViewModel
    {
        public ErrorDialogViewModel(string title, string header, string message, double width = 400)
            : base(title, message, width, new DialogButtonModel("OK", isDefault: true))
        {
            Header = header;
        }
    }
}
