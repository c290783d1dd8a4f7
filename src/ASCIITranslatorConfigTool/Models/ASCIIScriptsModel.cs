/*
 * Wraps the translator's list of scripts as an observable collection of ScriptModel items for
 * editing. It is built from an ASCIIEvents.ASCIIScripts object, and GetVxASCIIScripts turns it
 * back into one, rebuilding the array in the collection's current order.
 */
using System.Collections.ObjectModel;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class ASCIIScriptsModel : SeObservableObject
    {
        private ObservableCollection<ScriptModel> _scripts = new ObservableCollection<ScriptModel>();

        public ASCIIScriptsModel()
        {
        }

        public ASCIIScriptsModel(ASCIIEvents.ASCIIScripts other)
        {
            // A null source or a null scripts array leaves the collection empty instead of
            // throwing.
            if (other?.scripts == null)
            {
                return;
            }

            foreach (var p in other.scripts)
            {
                Scripts.Add(new ScriptModel(p));
            }
        }

        #region Public Properties

        public ObservableCollection<ScriptModel> Scripts
        {
            get => _scripts;
            set => Set(ref _scripts, value);
        }

        #endregion

        #region Public Methods

        public ASCIIEvents.ASCIIScripts GetVxASCIIScripts()
        {
            var vxScripts = new ASCIIEvents.ASCIIScripts
            {
                scripts = new ASCIIEvents.Script[Scripts.Count]
            };

            // The array length is fixed from Scripts.Count, so index i maps one to one; for
            // example, three ScriptModels give a three-element array.
            for (var i = 0; i < Scripts.Count; i++)
            {
                vxScripts.scripts[i] = Scripts[i].GetVxScript();
            }

            return vxScripts;
        }

        #endregion
    }
}
