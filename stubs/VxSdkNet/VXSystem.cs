// Stand-in for the VideoXpert SDK (VxSdkNet). VideoXpert is a server that commands cameras and monitors; it is not
// rebuilt here. This plain stand-in holds no VideoXpert licence: every Login answers
// Results.Value.LicenseGracePeriodExpired, whatever the key, user or token, so nothing is ever logged in and the
// system's lists stay empty.
using System;
using System.Collections.Generic;

namespace VxSdkNet
{
    /// <summary>
    ///     Handles an SDK event raised by a <see cref="VXSystem" />.
    /// </summary>
    public delegate void InternalEventCallback(InternalEvent sdkEvent);

    /// <summary>
    ///     A connection to a VideoXpert system.
    /// </summary>
    public class VXSystem : IDisposable
    {
        public VXSystem(string host, ushort port, bool useSsl, string licenseKey)
        {
        }

        /// <summary>
        ///     Raised on the SDK's connection events; a system that never logs in raises none.
        /// </summary>
        public event InternalEventCallback InternalEvent
        {
            add { }
            remove { }
        }

        public DateTime GraceLicenseExpirationTime { get; } = DateTime.MinValue;

        public List<Situation> Situations { get; } = new List<Situation>();

        public List<Device> Devices { get; } = new List<Device>();

        public List<Monitor> Monitors { get; } = new List<Monitor>();

        public List<DataSource> DataSources { get; } = new List<DataSource>();

        public Results.Value Login(string username, string password) => Results.Value.LicenseGracePeriodExpired;

        public Results.Value Login(string authToken) => Results.Value.LicenseGracePeriodExpired;

        public Results.Value DeleteSituation(Situation situation) =>
            Situations.Remove(situation) ? Results.Value.OK : Results.Value.UnknownError;

        public void Dispose()
        {
        }
    }

    /// <summary>
    ///     The results an SDK call can answer.
    /// </summary>
    public class Results
    {
        public enum Value
        {
            OK,
            SdkLicenseGracePeriodActive,
            LicenseExpired,
            LicenseGracePeriodExpired,
            UnknownError
        }
    }

    /// <summary>
    ///     An event the SDK raises about its connection.
    /// </summary>
    public class InternalEvent
    {
        public InternalEvent(EventType type)
        {
            Type = type;
        }

        public enum EventType
        {
            CONNECTED,
            DISCONNECTED,
            REFUSED,
            KICKED_OUT
        }

        public EventType Type { get; }
    }

    public class Device
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    public class Monitor
    {
        public int Number { get; set; }

        public string Name { get; set; }
    }

    public class DataSource
    {
        public enum Types
        {
            Camera
        }

        public int Number { get; set; }

        public string Name { get; set; }

        public Types Type { get; set; }

        public bool IsPTZ { get; set; }

        public PTZController PTZController { get; set; }
    }

    public class PTZController
    {
        public List<Preset> Presets { get; } = new List<Preset>();

        public List<Pattern> Patterns { get; } = new List<Pattern>();
    }

    public class Preset
    {
        public string Name { get; set; }
    }

    public class Pattern
    {
        public string Name { get; set; }
    }

    public class Situation
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string ServiceType { get; set; }
    }
}
