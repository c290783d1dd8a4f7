/*
 * Defines the option lists the configuration tool works with: serial and Ethernet link settings,
 * monitor cell layouts, command and action names, log levels, time units and delete choices. Most
 * members carry a DescriptionAttribute with readable text, which is metadata read through
 * reflection. CommandParameterTypes, DeviceDeleteOptions, LogLevels, SerialParityOptions and
 * TimeUnits carry none. No member has an explicit value, so each is numbered from 0 in declaration
 * order. Inserting or reordering members changes every later number, and an unset field takes the
 * first member.
 */
using System;
using System.ComponentModel;

namespace ASCIITranslatorConfigTool.Utils
{
    /// <summary>
    /// This shares the text "Go to Preset" with CommandNames.GotoPreset but is spelled GoToPreset.
    /// Parsing by name must match each enum's own spelling.
    /// </summary>
    public enum ActionNames
    {
        [Description("None")]
        None,
        [Description("Set Layout")]
        SetLayout,
        [Description("Display Camera")]
        DisplayCamera,
        [Description("Disconnect Camera")]
        DisconnectCamera,
        [Description("Go to Preset")]
        GoToPreset,
        [Description("Run Pattern")]
        RunPattern,
        [Description("Bookmark")]
        BookMark,
    }

    /// <summary>
    /// The rate exists only in the Description text; member values run from 0 to 10. For example,
    /// BaudRate9600 is 5, not 9600, so a rate must be read from the text or mapped, not cast.
    /// </summary>
    public enum BaudRateOptions
    {
        [Description("300")]
        BaudRate300,
        [Description("600")]
        BaudRate600,
        [Description("1200")]
        BaudRate1200,
        [Description("2400")]
        BaudRate2400,
        [Description("4800")]
        BaudRate4800,
        [Description("9600")]
        BaudRate9600,
        [Description("14400")]
        BaudRate14400,
        [Description("19200")]
        BaudRate19200,
        [Description("38400")]
        BaudRate38400,
        [Description("57600")]
        BaudRate57600,
        [Description("115000")]
        BaudRate115000,
    }

    /// <summary>
    /// Grid layouts come first and the plus-style layouts follow. For example, CellLayout1x1 is 0,
    /// CellLayout1x2 is 1, CellLayout2x1 is 2 and CellLayout2x2 is 3.
    /// </summary>
    public enum CellLayouts
    {
        [Description("1x1")]
        CellLayout1x1,
        [Description("1x2")]
        CellLayout1x2,
        [Description("2x1")]
        CellLayout2x1,
        [Description("2x2")]
        CellLayout2x2,
        [Description("2x3")]
        CellLayout2x3,
        [Description("3x2")]
        CellLayout3x2,
        [Description("3x3")]
        CellLayout3x3,
        [Description("4x3")]
        CellLayout4x3,
        [Description("4x4")]
        CellLayout4x4,
        [Description("5x5")]
        CellLayout5x5,
        [Description("1+12")]
        CellLayout1plus12,
        [Description("2+8")]
        CellLayout2plus8,
        [Description("3+4")]
        CellLayout3plus4,
        [Description("1+5")]
        CellLayout1plus5,
        [Description("1+7")]
        CellLayout1plus7,
        [Description("12+1")]
        CellLayout12plus1,
        [Description("8+2")]
        CellLayout8plus2,
        [Description("1+1+4")]
        CellLayout1plus1plus4,
        [Description("1+4 (Tall)")]
        CellLayout1plus4tall,
        [Description("1+4 (Wide)")]
        CellLayout1plus4wide
    }

    /// <summary>
    /// KeepAlive comes first, so it is the value an unset command field reads as. CameraMode2x2,
    /// CameraMode3x3 and CameraMode4x4 are commands separate from SetCameraLayout.
    /// </summary>
    public enum CommandNames
    {
        [Description("Keep Alive")]
        KeepAlive,
        [Description("Select Monitor")]
        SelectMonitor,
        [Description("Select Cell")]
        SelectCell,
        [Description("Select Camera")]
        SelectCamera,
        [Description("Next Camera")]
        NextCamera,
        [Description("Previous Camera")]
        PreviousCamera,
        [Description("Single Camera Mode")]
        SingleCameraMode,
        [Description("Camera Mode 2x2")]
        CameraMode2x2,
        [Description("Camera Mode 3x3")]
        CameraMode3x3,
        [Description("Camera Mode 4x4")]
        CameraMode4x4,
        [Description("Set Camera Layout")]
        SetCameraLayout,
        [Description("Play")]
        Play,
        [Description("Stop")]
        Stop,
        [Description("Pause")]
        Pause,
        [Description("Fast Forward")]
        FastForward,
        [Description("Rewind")]
        Rewind,
        [Description("Seek")]
        Seek,
        [Description("Toggle Live")]
        ToggleLive,
        [Description("Pan Left")]
        PanLeft,
        [Description("Pan Right")]
        PanRight,
        [Description("Tilt Up")]
        TiltUp,
        [Description("Tilt Down")]
        TiltDown,
        [Description("Zoom")]
        Zoom,
        [Description("Wide")]
        Wide,
        [Description("Stop PTZ")]
        StopPTZ,
        [Description("Execute Pattern")]
        ExecutePattern,
        [Description("Go to Preset")]
        GotoPreset,
        [Description("Focus Near")]
        FocusNear,
        [Description("Focus Far")]
        FocusFar,
        [Description("Iris Open")]
        IrisOpen,
        [Description("Iris Close")]
        IrisClose,
        [Description("Trigger Alarm")]
        TriggerAlarm,
        [Description("Clear Alarm")]
        ClearAlarm,
        [Description("Wait")]
        Wait,
    }

    /// <summary>
    /// None is 0, so an unset parameter type reads as None.
    /// </summary>
    public enum CommandParameterTypes
    {
        None,
        Integer,
        DateTime
    }

    /// <summary>
    /// DataBit8 has the value 3, not 8; the bit count lives only in the Description.
    /// </summary>
    public enum DataBitOptions
    {
        [Description("5")]
        DataBit5,
        [Description("6")]
        DataBit6,
        [Description("7")]
        DataBit7,
        [Description("8")]
        DataBit8,
    }

    /// <summary>
    /// Cancel, not None, is 0, so an unset choice reads as Cancel. None, Local and Both follow as
    /// 1, 2 and 3.
    /// </summary>
    public enum DeviceDeleteOptions
    {
        Cancel,
        None,
        Local,
        Both
    }

    public enum EthernetConnectionTypes
    {
        [Description("UDP")]
        UDP,
        [Description("TCP")]
        TCP,
        [Description("TCP MultiSession")]
        TCPMultiSession
    }

    /// <summary>
    /// Off is 0, so an unset level reads as Off; Debug is 1 and Verbose is 2.
    /// </summary>
    public enum LogLevels
    {
        Off,
        Debug,
        Verbose
    }

    /// <summary>
    /// Even is 0 and None is 2, so an unset parity reads as Even, not None.
    /// </summary>
    public enum SerialParityOptions
    {
        Even,
        Odd,
        None,
        Mark,
        Space
    }

    /// <summary>
    /// Invalid is 0, so an unset ServiceType reads as Invalid rather than as any real type.
    /// </summary>
    public enum ServiceType
    {
        [Description("Invalid")]
        Invalid,
        [Description("Access Point")]
        AccessPoint,
        [Description("Alarm Input")]
        AlarmInput,
        [Description("Data Source")]
        DataSource,
        [Description("Data Storage")]
        DataStorage,
        [Description("Device")]
        Device,
        [Description("Monitor")]
        Monitor,
        [Description("Relay Output")]
        RelayOutput
    }

    /// <summary>
    /// StopBit15 carries the text "1.5". The values run StopBit1 0, StopBit15 1 and StopBit2 2.
    /// </summary>
    public enum StopBitOptions
    {
        [Description("1")]
        StopBit1,
        [Description("1.5")]
        StopBit15,
        [Description("2")]
        StopBit2,
    }

    /// <summary>
    /// Seconds is 0, so an unset unit reads as Seconds.
    /// </summary>
    public enum TimeUnits
    {
        Seconds,
        Minutes,
        Hours,
        Days,
    }
}
