/*
 * Editable preset mapping entry made of a preset string, an ASCII number and a list of camera
 * numbers. It can be built empty, copied from another PresetMapModel, or read from an
 * ASCIIEvents.PresetMap. GetVxPresetMap writes the same three values back into a new
 * ASCIIEvents.PresetMap.
 */
using System.Collections.ObjectModel;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class PresetMapModel : SeObservableObject
    {
        #region Constructors

        public PresetMapModel()
        {
            PresetString = string.Empty;
            ASCIINumber = 0;
        }

        public PresetMapModel(PresetMapModel presetMap)
        {
            // A null source leaves PresetString null and ASCIINumber 0, unlike the parameterless
            // constructor, which sets an empty string.
            if (presetMap == null)
                return;

            PresetString = presetMap.PresetString;
            ASCIINumber = presetMap.ASCIINumber;

            if (presetMap.Cameras == null)
                return;

            // Camera numbers are ints and go into this object's own collection, so later edits to
            // either list do not affect the other.
            foreach (var camera in presetMap.Cameras)
            {
                Cameras.Add(camera);
            }
        }

        public PresetMapModel(ASCIIEvents.PresetMap presetMap)
        {
            if (presetMap == null)
                return;

            PresetString = presetMap.PresetString;
            ASCIINumber = presetMap.ASCIINumber;

            // A null camera array just leaves Cameras empty.
            if (presetMap.cameras == null)
                return;

            foreach (var camera in presetMap.cameras)
            {
                Cameras.Add(camera);
            }
        }

        #endregion Constructors

        #region Properties

        private int _asciiNumber;
        public int ASCIINumber
        {
            get => _asciiNumber;
            set => Set(ref _asciiNumber, value);
        }

        private ObservableCollection<int> _cameras = new ObservableCollection<int>();
        public ObservableCollection<int> Cameras
        {
            get => _cameras;
            set => Set(ref _cameras, value);
        }

        private string _presetString;
        public string PresetString
        {
            get => _presetString;
            set => Set(ref _presetString, value);
        }

        #endregion Properties

        #region Public Methods

        public ASCIIEvents.PresetMap GetVxPresetMap()
        {
            // A preset string for which HasValue() is false is written as null. The camera array
            // always matches Cameras.Count and keeps its order; for example, three cameras give a
            // three-element array.
            var map = new ASCIIEvents.PresetMap
            {
                PresetString = PresetString.HasValue() ? PresetString : null,
                ASCIINumber = ASCIINumber,
                cameras = new int[Cameras.Count]
            };

            for (var i = 0; i < Cameras.Count; i++)
            {
                map.cameras[i] = Cameras[i];
            }

            return map;
        }

        #endregion Public Methods
    }
}
