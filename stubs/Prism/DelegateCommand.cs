// Stand-in for Prism's Prism.Commands.DelegateCommand (Prism is not served here).
// Only the members this program calls: the constructor and ICommand.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    ///     A command that runs an action whenever it is executed.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();
    }
}
