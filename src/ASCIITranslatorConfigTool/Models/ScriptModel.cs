/*
 * Editable script made of a name, a number and an ordered list of ActionModel entries, plus two
 * visibility flags. It can be built empty, copied from another ScriptModel, or read from an
 * ASCIIEvents.Script. GetVxScript produces a new ASCIIEvents.Script in which each action is
 * converted by its ActionModel.
 */
using System;
using System.Collections.ObjectModel;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class ScriptModel : SeObservableObject
    {
        #region Constructors

        public ScriptModel()
        {
            Name = string.Empty;
            Number = 0;
        }

        public ScriptModel(ScriptModel other)
        {
            // A null source falls back to the same values the parameterless constructor sets.
            if (other == null)
            {
                Name = string.Empty;
                Number = 0;
                return;
            }

            Name = other.Name;
            Number = other.Number;

            if (other.Actions == null)
                return;

            // Each action is wrapped in a new ActionModel, so the copy gets its own Actions
            // collection.
            foreach (var action in other.Actions)
            {
                Actions.Add(new ActionModel(action));
            }
        }

        /// <summary>
        /// Unlike the copy constructor, this does not check its argument for null.
        /// </summary>
        public ScriptModel(ASCIIEvents.Script script)
        {
            Name = script.Name;
            Number = script.Number;

            if (script.Actions == null)
                return;

            foreach (var action in script.Actions)
            {
                Actions.Add(new ActionModel(action));
            }
        }

        #endregion Constructors

        #region Properties

        private ObservableCollection<ActionModel> _actions = new ObservableCollection<ActionModel>();
        public ObservableCollection<ActionModel> Actions
        {
            get => _actions;
            set => Set(ref _actions, value);
        }

        /// <summary>
        /// These two flags are neither copied by the copy constructor nor written by GetVxScript,
        /// so they live only in this model.
        /// </summary>
        private bool _areDetailsVisibleOff;
        public bool AreDetailsVisibleOff
        {
            get => _areDetailsVisibleOff;
            set => Set(ref _areDetailsVisibleOff, value);
        }

        private bool _areDetailsVisibleOn;
        public bool AreDetailsVisibleOn
        {
            get => _areDetailsVisibleOn;
            set => Set(ref _areDetailsVisibleOn, value);
        }

        private string _name;
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        private int _number;
        public int Number
        {
            get => _number;
            set => Set(ref _number, value);
        }

        #endregion Properties

        #region Public Methods

        public ASCIIEvents.Script GetVxScript()
        {
            // A name for which HasValue() is false is exported as null. Actions keep their order,
            // and an empty list gives a zero-length array.
            var script = new ASCIIEvents.Script
            {
                Name = Name.HasValue() ? Name : null,
                Number = Number,
                Actions = new ASCIIEvents.Action[Actions.Count]
            };

            for (var i = 0; i < Actions.Count; i++)
            {
                script.Actions[i] = Actions[i].GetVxAction();
            }

            return script;
        }

        #endregion Public Methods
    }
}
