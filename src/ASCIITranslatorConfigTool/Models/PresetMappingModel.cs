/*
 * Wraps a list of PresetMapModel entries and converts it to and from ASCIIEvents.PresetMapping.
 * Each entry's conversion is handed to PresetMapModel in both directions, and the list order is
 * kept.
 */
using System.Collections.ObjectModel;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class PresetMappingModel : SeObservableObject
    {
        #region Constructors

        public PresetMappingModel()
        {
        }

        public PresetMappingModel(ASCIIEvents.PresetMapping other)
        {
            // A null mapping or a null presetMap array leaves PresetMaps empty.
            if (other?.presetMap == null)
                return;

            foreach (var map in other.presetMap)
            {
                PresetMaps.Add(new PresetMapModel(map));
            }
        }

        #endregion Constructors

        #region Properties

        private ObservableCollection<PresetMapModel> _presetMaps = new ObservableCollection<PresetMapModel>();
        public ObservableCollection<PresetMapModel> PresetMaps
        {
            get => _presetMaps;
            set => Set(ref _presetMaps, value);
        }

        #endregion Properties

        #region Public Methods

        public ASCIIEvents.PresetMapping GetVxPresetMapping()
        {
            // An empty list yields a zero-length array, never null.
            var map = new ASCIIEvents.PresetMapping
            {
                presetMap = new ASCIIEvents.PresetMap[PresetMaps.Count]
            };

            for (var i = 0; i < PresetMaps.Count; i++)
            {
                map.presetMap[i] = PresetMaps[i].GetVxPresetMap();
            }

            return map;
        }

        #endregion Public Methods
    }
}
