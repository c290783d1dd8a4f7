/*
 * Wraps one ASCIIEvents Action from the XML configuration in an observable model that a
 * configuration screen can edit, and turns it back into an Action. The Action constructor parses
 * the XML strings into ints, a bool and enums through GetActionName and GetCellLayout. Every
 * property setter then raises a change notice for ActionDetail, and Name also raises one for
 * ActionDescription, so bound summary text stays current. GetVxAction writes back only the fields
 * the current Name uses and leaves the others null. Update copies every field except InternalId,
 * and the copy constructor relies on it, giving each clone a fresh identity.
 */
using System;
using ASCIITranslatorConfigTool.Utils;
using ASCIIEvents;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;
using Action = ASCIIEvents.Action;

namespace ASCIITranslatorConfigTool.Models
{
    /// <summary>
    /// Abstraction of an action on a configuration screen
    /// </summary>
    public class ActionModel : SeObservableObject
    {

        /// <summary>
        /// Backing fields for the observable properties. A field that no constructor assigns keeps
        /// its type default (0, null or false), not the -1 or empty string that the parameterless
        /// constructor sets.
        /// </summary>
        private int _camera;
        private int _cell;
        private string _description;
        private string _deviceIp;
        private CellLayouts _layout;
        private int _monitor;
        private ActionNames _name;
        private string _pattern;
        private string _preset;
        private int _previousSeconds;
        private int _relay;
        private bool _state;


        /// <summary>
        /// Constructor for a new, empty action using default values
        /// </summary>
        public ActionModel()
        {
            // Each instance gets a new GUID, even when it is built from another model, so two
            // entries in a list never share an InternalId.
            InternalId = Guid.NewGuid().ToString();
            // -1 marks an unset number. GetVxAction still writes it out, so a new DisplayCamera
            // action whose monitor was never chosen produces Monitor "-1".
            Name = ActionNames.None;
            Monitor = -1;
            Cell = -1;
            Camera = -1;
            Preset = string.Empty;
            Pattern = string.Empty;
            // This is the same layout that GetCellLayout falls back to for text it does not
            // recognise.
            Layout = CellLayouts.CellLayout1x1;
            PreviousSeconds = -1;
            Relay = -1;
            State = false;
            DeviceIp = string.Empty;
            Description = string.Empty;

        }

        /// <summary>
        /// Constructor for an existing action read from an XML file
        /// </summary>
        /// <param name="action">The Action object read from the configuration file</param>
        public ActionModel(Action action)
        {
            InternalId = Guid.NewGuid().ToString();
            // Any name the switch does not list becomes ActionNames.None, which ActionDetail then
            // reports as "Unknown Action Name/Type[None]".
            Name = GetActionName(action.Name);
            // These strings are copied unchanged, so whatever the Action holds for them ends up in
            // the model.
            Preset = action.Preset;
            Pattern = action.Pattern;
            // A null or unlisted layout string falls through to the default case and gives 1x1.
            Layout = GetCellLayout(action.Layout);
            DeviceIp = action.DeviceIP;
            Description = action.Description;

            // XML fields are strings, but we represent in the GUI as ints, so convert
            if (Int32.TryParse(action.Monitor, out var m))
            {
                // When TryParse fails (null, empty or non-numeric text) the property is never
                // assigned and keeps 0, not -1. For example, a missing Monitor attribute yields
                // Monitor 0.
                Monitor = m;
            }

            if (Int32.TryParse(action.Cell, out var cell))
            {
                Cell = cell;
            }

            if (Int32.TryParse(action.Camera, out var camera))
            {
                Camera = camera;
            }

            if (Int32.TryParse(action.PreviousSeconds, out var previousSeconds))
            {
                PreviousSeconds = previousSeconds;
            }

            if (Int32.TryParse(action.Relay, out var relay))
            {
                Relay = relay;
            }

            // Only the integer 1 gives true, so "0" or "2" give false. Text that does not parse
            // leaves State at its default of false. This matches GetVxAction, which writes "1" or
            // "0".
            if (Int32.TryParse(action.State, out var state))
            {
                State = (state == 1);
            }
        }

        /// <summary>
        /// Deep copy constructor for creating a new action from another
        /// </summary>
        /// <param name="other">The action to clone</param>
        public ActionModel(ActionModel other)
        {
            // Update copies every other field. If other is null, Update returns at once and every
            // property keeps its type default.
            InternalId = Guid.NewGuid().ToString();
            Update(other);
        }

        /// <summary>
        /// Friendly description of (the current) action
        /// </summary>
        public string ActionDescription
        {
            get
            {
                // Name's setter notifies this property, so the text changes whenever the action
                // type changes. None and any unlisted value give an empty string.
                switch (Name)
                {
                    case ActionNames.DisconnectCamera:
                        return "Remove the camera being displayed on a selected monitor cell";

                    case ActionNames.SetLayout:
                        return "Set the cell layout on a selected monitor";

                    case ActionNames.DisplayCamera:
                        return "Display video on a selected monitor";

                    case ActionNames.GoToPreset:
                        return "Make a camera go to one of its PTZ presets";

                    case ActionNames.RunPattern:
                        return "Make a camera initiate one of its PTZ patterns";

                    case ActionNames.BookMark:
                        return "Bookmark video with an optional description";

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Friendly detail of (the current) action
        /// </summary>
        public string ActionDetail
        {
            get
            {
                switch (Name)
                {
                    case ActionNames.SetLayout:
                        // Layout is shown through its enum description, not the XML text that
                        // GetCellLayoutString produces.
                        return $"Monitor #{Monitor} | Layout: {Layout.GetDescription()}";

                    case ActionNames.DisplayCamera:
                        // Only PreviousSeconds 0 reads as Live, so the unset value -1 shows as
                        // "Playback -1 secs". Example: Monitor 2, Cell 1, Camera 5 and
                        // PreviousSeconds 30 give "Monitor #2 | Cell #1 | Camera #5 | Playback 30
                        // secs".
                        return $"Monitor #{Monitor} | Cell #{Cell} | Camera #{Camera} | {(PreviousSeconds == 0 ? "Live" : $"Playback {PreviousSeconds} secs")}";

                    case ActionNames.DisconnectCamera:
                        return $"Monitor #{Monitor} | Cell #{Cell}";

                    case ActionNames.GoToPreset:
                        return $"Camera #{Camera} | {Preset}";

                    case ActionNames.RunPattern:
                        return $"Camera #{Camera} | {Pattern}";

                    case ActionNames.BookMark:
                        // The ?? only replaces null, so an empty Description, as set by the
                        // parameterless constructor, shows as "Description: " with nothing after
                        // it.
                        return $"Camera #{Camera} | Description: {Description ?? "(Default)"}";

                    default:
                        // This also covers None, which shows as "Unknown Action Name/Type[None]".
                        return $"Unknown Action Name/Type[{Name}]";
                }
            }
        }

        /// <summary>
        /// For DisplayCamera, GoToPreset and RunPattern
        /// </summary>
        public int Camera
        {
            get => _camera;
            set
            {
                // The value is stored through Set and then ActionDetail is notified, because the
                // summary text is computed from this field and has no backing field of its own.
                Set(ref _camera, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// For DisconnectCamera and DisplayCamera
        /// </summary>
        public int Cell
        {
            get => _cell;
            set
            {
                 Set(ref _cell, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// For BookMark
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                Set(ref _description, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// Device Ip for device specific actions
        /// </summary>
        public string DeviceIp
        {
            get => _deviceIp;
            set
            {
                Set(ref _deviceIp, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// Internal ID used to manage a list of actions
        /// </summary>
        public string InternalId { get; set; }

        /// <summary>
        /// For SetLayout
        /// </summary>
        public CellLayouts Layout
        {
            get => _layout;
            set
            {
                Set(ref _layout, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// For SetLayout, DisplayCamera and DisconnectCamera
        /// </summary>
        public int Monitor
        {
            get => _monitor;
            set
            {
                Set(ref _monitor, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// Enum representing action type
        /// </summary>
        public ActionNames Name
        {
            get => _name;
            set
            {
                // Both derived strings switch on Name, so changing the action type must refresh
                // both of them.
                Set(ref _name, value);
                NotifyPropertyChanged(nameof(ActionDetail));
                NotifyPropertyChanged(nameof(ActionDescription));
            }
        }

        /// <summary>
        /// For RunPattern
        /// </summary>
        public string Pattern
        {
            get => _pattern;
            set
            {
                Set(ref _pattern, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// For GoToPreset
        /// </summary>
        public string Preset
        {
            get => _preset;
            set
            {
                Set(ref _preset, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// For DisplayCamera
        /// </summary>
        public int PreviousSeconds
        {
            get => _previousSeconds;
            set
            {
                Set(ref _previousSeconds, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// Logic or relay output number
        /// </summary>
        public int Relay
        {
            get => _relay;
            set
            {
                Set(ref _relay, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// The state of the logic output or relay
        /// </summary>
        public bool State
        {
            get => _state;
            set
            {
                Set(ref _state, value);
                NotifyPropertyChanged(nameof(ActionDetail));
            }
        }

        /// <summary>
        /// Translate between XML string representations of action names and the type enum
        /// </summary>
        /// <param name="name">The string read in from XML</param>
        /// <returns>An appropriate ActionNames enum</returns>
        public ActionNames GetActionName(string name)
        {
            // Matching is exact and case-sensitive, so "displaycamera" or a null name gives None.
            // GetActionNameString is the inverse for every listed value.
            switch (name)
            {
                case "DisconnectCamera":
                    return ActionNames.DisconnectCamera;

                case "SetLayout":
                    return ActionNames.SetLayout;

                case "DisplayCamera":
                    return ActionNames.DisplayCamera;

                case "GoToPreset":
                    return ActionNames.GoToPreset;

                case "RunPattern":
                    return ActionNames.RunPattern;

                case "BookMark":
                    return ActionNames.BookMark;

                default:
                    return ActionNames.None;
            }
        }

        /// <summary>
        /// Get the string representation of an action name
        /// </summary>
        /// <param name="name">The enum representing the action type</param>
        /// <returns>A string representation</returns>
        public string GetActionNameString(ActionNames name)
        {
            // None and any unlisted value give "None". GetActionName maps that text back to None,
            // so names round-trip.
            switch (name)
            {
                case ActionNames.DisconnectCamera:
                    return "DisconnectCamera";

                case ActionNames.SetLayout:
                    return "SetLayout";

                case ActionNames.DisplayCamera:
                    return "DisplayCamera";

                case ActionNames.GoToPreset:
                    return "GoToPreset";

                case ActionNames.RunPattern:
                    return "RunPattern";

                case ActionNames.BookMark:
                    return "BookMark";

                default:
                    return "None";
            }
        }

        /// <summary>
        /// Translate between XML string representation of cell layout and the enum version
        /// </summary>
        /// <param name="layout">A layout read from XML</param>
        /// <returns>Corresponding CellLayouts enum</returns>
        public CellLayouts GetCellLayout(string layout)
        {
            // Matching is exact, so "1+4 (tall)" needs its space and parentheses. Anything
            // unlisted, including null, gives 1x1.
            switch (layout)
            {
                case "1x2":
                    return CellLayouts.CellLayout1x2;

                case "2x1":
                    return CellLayouts.CellLayout2x1;

                case "2x2":
                    return CellLayouts.CellLayout2x2;

                case "2x3":
                    return CellLayouts.CellLayout2x3;

                case "3x2":
                    return CellLayouts.CellLayout3x2;

                case "3x3":
                    return CellLayouts.CellLayout3x3;

                case "4x3":
                    return CellLayouts.CellLayout4x3;

                case "4x4":
                    return CellLayouts.CellLayout4x4;

                case "5x5":
                    return CellLayouts.CellLayout5x5;

                case "1+12":
                    return CellLayouts.CellLayout1plus12;

                case "2+8":
                    return CellLayouts.CellLayout2plus8;

                case "3+4":
                    return CellLayouts.CellLayout3plus4;

                case "1+5":
                    return CellLayouts.CellLayout1plus5;

                case "1+7":
                    return CellLayouts.CellLayout1plus7;

                case "12+1":
                    return CellLayouts.CellLayout12plus1;

                case "8+2":
                    return CellLayouts.CellLayout8plus2;

                case "1+1+4":
                    return CellLayouts.CellLayout1plus1plus4;

                case "1+4 (tall)":
                    return CellLayouts.CellLayout1plus4tall;

                case "1+4 (wide)":
                    return CellLayouts.CellLayout1plus4wide;

                default:
                    return CellLayouts.CellLayout1x1;
            }
        }

        /// <summary>
        /// Return a string representing the current cell layout enum
        /// </summary>
        /// <param name="layout">The layout for which a string is desired</param>
        public string GetCellLayoutString(CellLayouts layout)
        {
            // This is the inverse of GetCellLayout. 1x1 and any unlisted value give "1x1", which
            // GetCellLayout maps back to 1x1, so every listed layout round-trips.
            switch(layout)
            {
                case CellLayouts.CellLayout1x2:
                    return "1x2";

                case CellLayouts.CellLayout2x1:
                    return "2x1";

                case CellLayouts.CellLayout2x2:
                    return "2x2";

                case CellLayouts.CellLayout2x3:
                    return "2x3";

                case CellLayouts.CellLayout3x2:
                    return "3x2";

                case CellLayouts.CellLayout3x3:
                    return "3x3";

                case CellLayouts.CellLayout4x3:
                    return "4x3";

                case CellLayouts.CellLayout4x4:
                    return "4x4";

                case CellLayouts.CellLayout5x5:
                    return "5x5";

                case CellLayouts.CellLayout1plus12:
                    return "1+12";

                case CellLayouts.CellLayout2plus8:
                    return "2+8";

                case CellLayouts.CellLayout3plus4:
                    return "3+4";

                case CellLayouts.CellLayout1plus5:
                    return "1+5";

                case CellLayouts.CellLayout1plus7:
                    return "1+7";

                case CellLayouts.CellLayout12plus1:
                    return "12+1";

                case CellLayouts.CellLayout8plus2:
                    return "8+2";

                case CellLayouts.CellLayout1plus1plus4:
                    return "1+1+4";

                case CellLayouts.CellLayout1plus4tall:
                    return "1+4 (tall)";

                case CellLayouts.CellLayout1plus4wide:
                    return "1+4 (wide)";

                default:
                    return "1x1";
            }
        }

        /// <summary>
        /// Create a new Action from the current ActionModel
        /// </summary>
        public Action GetVxAction()
        {
            // The object initializer fills each type-specific text field only when Name uses it
            // and sets it to null otherwise. Example: a GoToPreset action with Camera 3 and Preset
            // "P1" gives Name "GoToPreset", Preset "P1" and Camera "3", with every other field
            // shown here left null.
            var action = new Action
            {
                Name = GetActionNameString(Name),
                Preset = Name == ActionNames.GoToPreset ? Preset : null,
                Pattern = Name == ActionNames.RunPattern ? Pattern : null,
                Layout = Name == ActionNames.SetLayout ? GetCellLayoutString(Layout) : null,
                PreviousSeconds = Name == ActionNames.DisplayCamera ? PreviousSeconds.ToString() : null,
                Description = Name == ActionNames.BookMark ? Description : null,
                Monitor = null,
                Cell = null,
                Camera = null
            };

            // Monitor is written for the same three types whose ActionDetail text shows a monitor.
            if ((Name == ActionNames.SetLayout) || (Name == ActionNames.DisplayCamera) || (Name == ActionNames.DisconnectCamera))
            {
                action.Monitor = Monitor.ToString();
            }

            // Only DisplayCamera and DisconnectCamera address a single cell, so only they carry
            // Cell.
            if (Name == ActionNames.DisplayCamera || Name == ActionNames.DisconnectCamera)
            {
                action.Cell = Cell.ToString();
            }

            // Camera goes out for the four camera-based types, matching the types whose
            // ActionDetail text starts with "Camera #".
            if (Name == ActionNames.DisplayCamera || Name == ActionNames.GoToPreset || Name == ActionNames.RunPattern || Name == ActionNames.BookMark)
            {
                action.Camera = Camera.ToString();
            }

            // Device fields are written whenever DeviceIp is set, whatever the Name. Relay goes
            // out as text even when it is -1, and State as "1" or "0", the form the Action
            // constructor parses back.
            if (!string.IsNullOrEmpty(DeviceIp))
            {
                action.DeviceIP = DeviceIp;
                action.Relay = Relay.ToString();
                action.State = State ? "1" : "0";
            }

            return action;
        }

        /// <summary>
        /// Copies every editable field from another model but leaves InternalId as it is, so a list
        /// entry keeps its identity. Each assignment goes through a property setter, so change
        /// notices are raised for each field. A null argument changes nothing.
        /// </summary>
        public void Update(ActionModel action)
        {

            if (action == null) { return; }

            Name = action.Name;
            Monitor = action.Monitor;
            Cell = action.Cell;
            Camera = action.Camera;
            Preset = action.Preset;
            Pattern = action.Pattern;
            Layout = action.Layout;
            PreviousSeconds = action.PreviousSeconds;
            Relay = action.Relay;
            State = action.State;
            DeviceIp = action.DeviceIp;
            Description = action.Description;
        }
    }
}
