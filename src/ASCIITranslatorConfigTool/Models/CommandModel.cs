/*
 * Holds one translator command as an editable, observable model made of a CommandNames value, a
 * raw Value string, a Delimiter and an optional ParameterModel. A command is built from an
 * ASCIIEvents.Command (its name string mapped through GetCommandName), copied from another
 * CommandModel, or defaulted to KeepAlive. GetVxCommand turns it back into an ASCIIEvents.Command
 * using GetCommandNameString. IsParameterRequired and CommandDescription are derived from Name
 * alone and hold no state of their own. GetCommandName and GetCommandNameString are hand-written
 * inverses, so a new command needs a case in both, and in the description and parameter switches
 * where it applies.
 */
using System;
using ASCIITranslatorConfigTool.Utils;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class CommandModel : SeObservableObject
    {
        private string _delimiter;
        private CommandNames _name;
        /// <summary>
        /// Null means the command carries no parameter, and GetVxCommand then writes a null
        /// Parameter.
        /// </summary>
        private ParameterModel _parameter;
        private string _value;

        /// <summary>
        /// A new command starts as KeepAlive with an empty Value and Delimiter and no Parameter.
        /// </summary>
        public CommandModel()
        {
            Name = CommandNames.KeepAlive;
            Value = string.Empty;
            Delimiter = string.Empty;
        }

        /// <summary>
        /// Loads from the serialized form. The command argument must not be null, and Value and
        /// Delimiter are copied as they are, so they may be null here.
        /// </summary>
        public CommandModel(ASCIIEvents.Command command)
        {
            // Any name that GetCommandName does not match, including null or a different letter
            // case, becomes KeepAlive, and the original text is not kept.
            Name = GetCommandName(command.Name);
            Value = command.Value;
            Delimiter = command.Delimiter;

            // A ParameterModel is created only when the source has one, which keeps the rule that
            // null means no parameter.
            if (command.Parameter != null)
            {
                Parameter = new ParameterModel(command.Parameter);
            }
        }

        /// <summary>
        /// Copies another model, which must not be null. The Parameter is rebuilt as a new
        /// ParameterModel holding the same Max, Min, Position and Type, so the two commands never
        /// share one parameter object and editing the copy leaves the original untouched.
        /// </summary>
        public CommandModel(CommandModel command)
        {
            Name = command.Name;
            Value = command.Value;
            Delimiter = command.Delimiter;

            if (command.Parameter != null)
            {
                Parameter = new ParameterModel
                {
                    Max = command.Parameter.Max,
                    Min = command.Parameter.Min,
                    Position = command.Parameter.Position,
                    Type = command.Parameter.Type,
                };
            }
        }

        #region Public Properties

        /// <summary>
        /// True for the 19 commands listed below; for example, SelectCamera and Wait return true,
        /// while Play, Zoom and KeepAlive return false. The result is computed from Name only and
        /// does not check whether Parameter is actually set.
        /// </summary>
        public bool IsParameterRequired
        {
            get
            {
                switch (Name)
                {
                    case CommandNames.SelectMonitor:
                    case CommandNames.SelectCell:
                    case CommandNames.SelectCamera:
                    case CommandNames.CameraMode2x2:
                    case CommandNames.CameraMode3x3:
                    case CommandNames.CameraMode4x4:
                    case CommandNames.SetCameraLayout:
                    case CommandNames.FastForward:
                    case CommandNames.Rewind:
                    case CommandNames.Seek:
                    case CommandNames.PanLeft:
                    case CommandNames.PanRight:
                    case CommandNames.TiltUp:
                    case CommandNames.TiltDown:
                    case CommandNames.ExecutePattern:
                    case CommandNames.GotoPreset:
                    case CommandNames.TriggerAlarm:
                    case CommandNames.ClearAlarm:
                    case CommandNames.Wait:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Gives a one-sentence description of the current Name, recomputed on every read.
        /// </summary>
        public string CommandDescription
        {
            get
            {
                switch (Name)
                {
                    case CommandNames.SelectMonitor:
                        return "Selects the Monitor that commands will be addressing.";
                    case CommandNames.SelectCell:
                        return "Selects the Cell of Monitor that commands will be addressing.";
                    case CommandNames.SelectCamera:
                        return "Selects a Camera to place on the selected Monitor and displays the Camera.";
                    case CommandNames.NextCamera:
                        return "Advances the selected Camera by one and displays the Camera.";
                    case CommandNames.PreviousCamera:
                        return "Decrements the selected Camera by one and displays the Camera.";
                    case CommandNames.SingleCameraMode:
                        return "Switches the layout on the selected Monitor to 1x1, then selects Cell 1.";
                    case CommandNames.CameraMode2x2:
                        return "Switches the layout on the selected Monitor to 2x2, then selects Cell defined by param.";
                    case CommandNames.CameraMode3x3:
                        return "Switches the layout on the selected Monitor to 3x3, then selects Cell defined by param.";
                    case CommandNames.CameraMode4x4:
                        return "Switches the layout on the selected Monitor to 4x4, then selects Cell defined by param.";
                    case CommandNames.SetCameraLayout:
                        return "Switches the layout on the selected Monitor by enumerated layout values.";
                    case CommandNames.Play:
                        return "Plays the selected camera at speed 1 (live).";
                    case CommandNames.Stop:
                        return "Stops video on the selected Cell of the selected Monitor.";
                    case CommandNames.Pause:
                        return "Changes the play speed to 0 on the selected Cell of the selected Monitor.";
                    case CommandNames.FastForward:
                        return "Changes the play speed to param on the selected Cell of the selected Monitor.";
                    case CommandNames.Rewind:
                        return "Changes the play speed to -param on the selected Cell of the selected Monitor.";
                    case CommandNames.Seek:
                        return "Seeks the selected Camera on the selected Cell of the selected Monitor to the time param.";
                    case CommandNames.ToggleLive:
                        return "Goes to live on the selected Camera of the selected Cell of the selected Monitor.";
                    case CommandNames.PanLeft:
                        return "Pans the selected camera left at the given speed.";
                    case CommandNames.PanRight:
                        return "Pans the selected camera right at the given speed.";
                    case CommandNames.TiltUp:
                        return "Tilts the selected camera up at the given speed.";
                    case CommandNames.TiltDown:
                        return "Tilts the selected camera down at the given speed.";
                    case CommandNames.Zoom:
                        return "Zooms the selected camera in.";
                    case CommandNames.Wide:
                        return "Zooms the selected camera out.";
                    case CommandNames.StopPTZ:
                        return "Stops all PTZ actions on the selected camera.";
                    case CommandNames.ExecutePattern:
                        return "Runs a pattern on the selected camera.";
                    case CommandNames.GotoPreset:
                        return "Goes to the given preset on the selected camera.";
                    case CommandNames.FocusNear:
                        return "Focuses the selected camera nearer.";
                    case CommandNames.FocusFar:
                        return "Focuses the selected camera farther.";
                    case CommandNames.IrisOpen:
                        return "Opens the iris on the selected camera.";
                    case CommandNames.IrisClose:
                        return "Closes the iris on the selected camera.";
                    case CommandNames.TriggerAlarm:
                        return "Triggers the given alarm.";
                    case CommandNames.ClearAlarm:
                        return "Clears the given alarm.";
                    case CommandNames.Wait:
                        return "Stops processing commands for the given time period.";
                    case CommandNames.KeepAlive:
                        return "Returns a simple acknowledgement of receiving this message.";
                    // Reached for any CommandNames value without a case above, so a new command
                    // has an empty description until a case is added.
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Kept as raw text; when it fails the HasValue check, GetVxCommand writes it as null.
        /// </summary>
        public string Delimiter
        {
            get => _delimiter;
            set => Set(ref _delimiter, value);
        }

        public CommandNames Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public ParameterModel Parameter
        {
            get => _parameter;
            set => Set(ref _parameter, value);
        }

        /// <summary>
        /// Kept as raw text; like Delimiter, it is written as null on export when it fails the
        /// HasValue check.
        /// </summary>
        public string Value
        {
            get => _value;
            set => Set(ref _value, value);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Maps a serialized command name to CommandNames by an exact, case-sensitive string match.
        /// For example, "GotoPreset" gives GotoPreset, while "gotopreset", null and "KeepAlive"
        /// itself all reach the default case and give KeepAlive.
        /// </summary>
        public CommandNames GetCommandName(string name)
        {
            switch (name)
            {
                case "SelectMonitor":
                    return CommandNames.SelectMonitor;
                case "SelectCell":
                    return CommandNames.SelectCell;
                case "SelectCamera":
                    return CommandNames.SelectCamera;
                case "NextCamera":
                    return CommandNames.NextCamera;
                case "PreviousCamera":
                    return CommandNames.PreviousCamera;
                case "SingleCameraMode":
                    return CommandNames.SingleCameraMode;
                case "CameraMode2x2":
                    return CommandNames.CameraMode2x2;
                case "CameraMode3x3":
                    return CommandNames.CameraMode3x3;
                case "CameraMode4x4":
                    return CommandNames.CameraMode4x4;
                case "SetCameraLayout":
                    return CommandNames.SetCameraLayout;
                case "Play":
                    return CommandNames.Play;
                case "Stop":
                    return CommandNames.Stop;
                case "Pause":
                    return CommandNames.Pause;
                case "FastForward":
                    return CommandNames.FastForward;
                case "Rewind":
                    return CommandNames.Rewind;
                case "Seek":
                    return CommandNames.Seek;
                case "ToggleLive":
                    return CommandNames.ToggleLive;
                case "PanLeft":
                    return CommandNames.PanLeft;
                case "PanRight":
                    return CommandNames.PanRight;
                case "TiltUp":
                    return CommandNames.TiltUp;
                case "TiltDown":
                    return CommandNames.TiltDown;
                case "Zoom":
                    return CommandNames.Zoom;
                case "Wide":
                    return CommandNames.Wide;
                case "StopPTZ":
                    return CommandNames.StopPTZ;
                case "ExecutePattern":
                    return CommandNames.ExecutePattern;
                case "GotoPreset":
                    return CommandNames.GotoPreset;
                case "FocusNear":
                    return CommandNames.FocusNear;
                case "FocusFar":
                    return CommandNames.FocusFar;
                case "IrisOpen":
                    return CommandNames.IrisOpen;
                case "IrisClose":
                    return CommandNames.IrisClose;
                case "TriggerAlarm":
                    return CommandNames.TriggerAlarm;
                case "ClearAlarm":
                    return CommandNames.ClearAlarm;
                case "Wait":
                    return CommandNames.Wait;
                // This fallback makes unknown input load as KeepAlive instead of throwing.
                default:
                    return CommandNames.KeepAlive;
            }
        }

        /// <summary>
        /// The inverse of GetCommandName: for each name that GetCommandName matches,
        /// GetCommandName(GetCommandNameString(x)) returns x again. The two switches must list the
        /// same names with the same spelling.
        /// </summary>
        public string GetCommandNameString(CommandNames name)
        {
            switch (name)
            {
                case CommandNames.SelectMonitor:
                    return "SelectMonitor";
                case CommandNames.SelectCell:
                    return "SelectCell";
                case CommandNames.SelectCamera:
                    return "SelectCamera";
                case CommandNames.NextCamera:
                    return "NextCamera";
                case CommandNames.PreviousCamera:
                    return "PreviousCamera";
                case CommandNames.SingleCameraMode:
                    return "SingleCameraMode";
                case CommandNames.CameraMode2x2:
                    return "CameraMode2x2";
                case CommandNames.CameraMode3x3:
                    return "CameraMode3x3";
                case CommandNames.CameraMode4x4:
                    return "CameraMode4x4";
                case CommandNames.SetCameraLayout:
                    return "SetCameraLayout";
                case CommandNames.Play:
                    return "Play";
                case CommandNames.Stop:
                    return "Stop";
                case CommandNames.Pause:
                    return "Pause";
                case CommandNames.FastForward:
                    return "FastForward";
                case CommandNames.Rewind:
                    return "Rewind";
                case CommandNames.Seek:
                    return "Seek";
                case CommandNames.ToggleLive:
                    return "ToggleLive";
                case CommandNames.PanLeft:
                    return "PanLeft";
                case CommandNames.PanRight:
                    return "PanRight";
                case CommandNames.TiltUp:
                    return "TiltUp";
                case CommandNames.TiltDown:
                    return "TiltDown";
                case CommandNames.Zoom:
                    return "Zoom";
                case CommandNames.Wide:
                    return "Wide";
                case CommandNames.StopPTZ:
                    return "StopPTZ";
                case CommandNames.ExecutePattern:
                    return "ExecutePattern";
                case CommandNames.GotoPreset:
                    return "GotoPreset";
                case CommandNames.FocusNear:
                    return "FocusNear";
                case CommandNames.FocusFar:
                    return "FocusFar";
                case CommandNames.IrisOpen:
                    return "IrisOpen";
                case CommandNames.IrisClose:
                    return "IrisClose";
                case CommandNames.TriggerAlarm:
                    return "TriggerAlarm";
                case CommandNames.ClearAlarm:
                    return "ClearAlarm";
                case CommandNames.Wait:
                    return "Wait";
                // Also the path for KeepAlive itself, which has no explicit case, so KeepAlive and
                // any unlisted value are both written as "KeepAlive".
                default:
                    return "KeepAlive";
            }
        }

        /// <summary>
        /// Builds the serialized command. Name is turned back into its string, and Value and
        /// Delimiter become null when they fail HasValue. A missing Parameter stays null, while a
        /// present one is converted by GetVxParameter.
        /// </summary>
        public ASCIIEvents.Command GetVxCommand()
        {
            return new ASCIIEvents.Command
            {
                Name = GetCommandNameString(Name),
                Value = Value.HasValue() ? Value : null,
                Delimiter = Delimiter.HasValue() ? Delimiter : null,
                Parameter = Parameter?.GetVxParameter(),
            };
        }
        #endregion
    }
}
