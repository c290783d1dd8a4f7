/*
 * Wraps an ASCII command configuration as an observable model and converts it back. The
 * constructor copies the response and each command into ResponseModel and CommandModel wrappers.
 * GetVxASCIICommandConfiguration builds a new configuration from those wrappers, keeping the list
 * order. The setters go through Set, which raises PropertyChanged only when a value changes, so
 * bound views update.
 */
using System.Collections.ObjectModel;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class ASCIICommandConfigurationModel : SeObservableObject
    {
        private ObservableCollection<CommandModel> _commands = new ObservableCollection<CommandModel>();
        private ResponseModel _response;

        public ASCIICommandConfigurationModel()
        {
        }

        public ASCIICommandConfigurationModel(ASCIIEvents.ASCIICommandConfiguration other)
        {
            // A null source, or one with no response, leaves Response null.
            if (other?.Response != null)
            {
                Response = new ResponseModel(other.Response);
            }

            // Without a command list the model keeps no commands, but it keeps any response copied
            // above.
            if (other?.Commands?.Command == null)
            {
                return;
            }

            foreach (var command in other.Commands.Command)
            {
                Commands.Add(new CommandModel(command));
            }
        }

        #region Public Properties

        public ObservableCollection<CommandModel> Commands
        {
            get => _commands;
            // Replacing the whole collection raises PropertyChanged; adding or removing items
            // relies on the collection's own change events.
            set => Set(ref _commands, value);
        }

        public ResponseModel Response
        {
            get => _response;
            set => Set(ref _response, value);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Always builds a fresh configuration: a null Response gives a null response, and no
        /// commands give an empty array rather than null.
        /// </summary>
        public ASCIIEvents.ASCIICommandConfiguration GetVxASCIICommandConfiguration()
        {
            var configuration = new ASCIIEvents.ASCIICommandConfiguration
            {
                Commands = new ASCIIEvents.ASCIICommandConfigurationCommands
                {
                    Command = new ASCIIEvents.Command[Commands.Count]
                },
                Response = Response?.GetVxResponse()
            };

            // Fills the array by index so the order of Commands is kept; for example, three
            // commands fill slots 0, 1 and 2.
            for (var i = 0; i < Commands.Count; i++)
            {
                configuration.Commands.Command[i] = Commands[i].GetVxCommand();
            }

            return configuration;
        }

        #endregion
    }
}
