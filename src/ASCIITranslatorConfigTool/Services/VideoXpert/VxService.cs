/*
 * Manages one VideoXpert session through the VxSdkNet SDK. It builds connection info from
 * settings, logs in (optionally retrying every 10 seconds in the background) and, after a
 * successful login, copies situations, devices, monitors and data sources into public lists. It
 * also raises ConnectionChanged and DeviceListUpdated. SDK work in Run is serialized on a one-slot
 * semaphore and skipped unless logged in or forced. IsLoggedIn needs _system, _vxInfo and
 * _isOnline together: Login sets them, Logout clears them and SDK events toggle the flag.
 * TestVxConnection uses its own short-lived VXSystem and leaves the session state alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.VideoXpert.Types;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.Utils.Logging;
using VxSdkNet;
using Device = VxSdkNet.Device;
using Monitor = VxSdkNet.Monitor;

namespace ASCIITranslatorConfigTool.Services.VideoXpert
{
    public class VxService : IVxService
    {
        #region Private Variables

        /// <summary>
        /// Passed as the last argument to every VXSystem built here, for both the session login and
        /// the connection test.
        /// </summary>
        private const string VxSdkKey = "YOUR_VXSDK_LICENSE_KEY";

        /// <summary>
        /// Gate used by Run so that at most one SDK call executes at a time.
        /// </summary>
        private readonly SemaphoreSlim _vxSdkSem;

        /// <summary>
        /// Only one of the three conditions of IsLoggedIn; SystemInternalEvent can flip it while
        /// _system and _vxInfo stay set.
        /// </summary>
        private bool _isOnline;

        /// <summary>
        /// Non-null only while a LoginForever loop runs; the loop clears it on exit, and
        /// LoginForever refuses to start a second loop while it is set.
        /// </summary>
        private CancellationTokenSource _loginForeverCts;
        /// <summary>
        /// Awaited by Logout after cancelling, so the retry loop has finished before the session is
        /// torn down.
        /// </summary>
        private Task _loginForeverTask;

        /// <summary>
        /// Assigned only at the end of Login (null after a failed attempt) and disposed and cleared
        /// by Logout.
        /// </summary>
        private VXSystem _system;

        /// <summary>
        /// Holds the info of the last successful login; null after a failure or logout, which keeps
        /// IsLoggedIn false.
        /// </summary>
        private VxInfo _vxInfo;

        #endregion Private Variables

        public VxService()
        {
            // Initial and maximum count are both 1, so a second WaitAsync waits until the holder
            // releases in Run's finally block.
            _vxSdkSem = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// These lists are get-only and are cleared and refilled in place, so a caller holding the
        /// reference sees each refresh.
        /// </summary>
        public IList<CustomSituationModel> AllSituations { get; } = new List<CustomSituationModel>();

        public IList<Device> AllDevices { get; } = new List<Device>();
        public IList<Monitor> AllMonitors { get; } = new List<Monitor>();
        public IList<DataSource> AllDataSources { get; } = new List<DataSource>();

        /// <summary>
        /// Raised with the current _isOnline value by Login, Logout and every SDK event.
        /// </summary>
        public event EventHandler<bool> ConnectionChanged;
        /// <summary>
        /// Raised with null args by each of GetDevices, GetMonitors and GetDataSources, so one
        /// successful login fires it three times.
        /// </summary>
        public event EventHandler DeviceListUpdated;

        // Implementation details for Situations
        public void GetSituations()
        {
            // Cleared first, so with no system or no situations the list ends up empty.
            AllSituations.Clear();
            var situations = _system?.Situations;
            if (situations == null || situations.Count <= 0) return;
            foreach (var sit in _system.Situations)
                AllSituations.Add(new CustomSituationModel(sit.Name, sit.Type, sit.ServiceType));
        }

        /// <summary>
        /// Matches the first SDK situation whose Type equals the model's SituationType. Returns
        /// false when there is no system, the situation list is empty, nothing matches or the SDK
        /// result is not OK. The SDK call is made directly on _system, not through Run.
        /// </summary>
        public bool DeleteSituation(CustomSituationModel situation)
        {
            var situations = _system?.Situations;
            if (situations == null || situations.Count <= 0) return false;
            var match = situations.FirstOrDefault(sit => sit.Type == situation.SituationType);
            if (match == null) return false;
            if (_system.DeleteSituation(match) != Results.Value.OK) return false;
            // Reached only after the SDK reports OK, so a failed delete leaves the cached list
            // unchanged.
            AllSituations.Remove(situation);
            return true;
        }

        #region public methods

        /// <summary>
        ///     Connects to VideoXpert
        /// </summary>
        public async Task ConnectToVx(ASCIIEventServerSettingsModel asciiEventServerSettings)
        {
            // Logout runs first so an existing session and retry loop are stopped; otherwise
            // LoginForever would return early because IsLoggedIn is true or _loginForeverCts is
            // still set.
            var task = Task.Run(async () =>
            {
                await Logout();

                // AuthToken is left unset, so IsValid here needs a non-empty host, a non-zero
                // port, and both username and password.
                var info = new VxInfo
                    {
                        Host = asciiEventServerSettings.VxCoreAddress,
                        Port = (ushort) asciiEventServerSettings.VxCorePort,
                        Username = asciiEventServerSettings.VxUsername,
                        Password = asciiEventServerSettings.VxPassword,
                        UseSsl = true
                    };

                // Invalid info skips login entirely, and the method completes without connecting.
                if (info.IsValid)
                {
                    // LoginForever returns as soon as its background loop starts, and that loop
                    // keeps retrying even if the wait below ends first.
                    await LoginForever(info);
                    // Wait unil we are logged in, up to the max timeout
                    await Utils.TaskExtensions.WaitForTruth(() => IsLoggedIn, TimeSpan.FromSeconds(10));
                }
            });
            await Task.WhenAll(task);
        }

        /// <summary>
        /// Tries a login on a separate VXSystem and reports through TestConnectionLoginResult and
        /// TestConnectionGraceLicenseExpirationTime without touching the session fields or lists.
        /// Returns true for OK or an active grace period.
        /// </summary>
        public async Task<bool> TestVxConnection(ASCIIEventServerSettingsModel asciiEventServerSettings)
        {
            VxInfo info = null;
            VXSystem system = null;
            var canConnect = false;

            // Reset before each test, so an invalid or throwing attempt leaves 0 and
            // DateTime.MinValue rather than the previous test's values.
            TestConnectionLoginResult = 0;
            TestConnectionGraceLicenseExpirationTime = DateTime.MinValue;
            try
            {
                info = new VxInfo
                {
                    Host = asciiEventServerSettings.VxCoreAddress,
                    Port = (ushort) asciiEventServerSettings.VxCorePort,
                    Username = asciiEventServerSettings.VxUsername,
                    Password = asciiEventServerSettings.VxPassword,
                    UseSsl = true
                };

                if (info.IsValid)
                {
                    system = new VXSystem(info.Host, info.Port, info.UseSsl, VxSdkKey);
                    // The info built above never has an AuthToken, so the username/password login
                    // is the one taken. Force is true because the session may not be logged in,
                    // and Run returns 0 if the call throws.
                    if (!string.IsNullOrEmpty(info.AuthToken))
                        TestConnectionLoginResult = await Run(() => system.Login(info.AuthToken), true);
                    else
                        TestConnectionLoginResult = await Run(() => system.Login(info.Username, info.Password), true);

                    // A grace-period result counts as success, as it does in Login.
                    if (TestConnectionLoginResult != Results.Value.OK &&
                        TestConnectionLoginResult != Results.Value.SdkLicenseGracePeriodActive)
                    {
                        Log.Error($"{TestConnectionLoginResult}: Unable to Login to VideoXpert");
                    }
                    else
                    {
                        if (TestConnectionLoginResult == Results.Value.SdkLicenseGracePeriodActive)
                            TestConnectionGraceLicenseExpirationTime = system.GraceLicenseExpirationTime;

                        Log.Debug($"{TestConnectionLoginResult}: Successfully logged in to VX");

                        canConnect = true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Exception($"Threw while Login", e);
                // Covers throws outside Run, such as from the VXSystem constructor.
                TestConnectionLoginResult = 0;
            }

            // Disposed on every path, success included, because the test never keeps its system.
            system?.Dispose();

            return canConnect;
        }

        #endregion public methods

        #region GetDataSources

        /// <summary>
        /// Copies the SDK data sources into AllDataSources; Login calls this only once IsLoggedIn
        /// is true.
        /// </summary>
        private void GetDataSources()
        {
            AllDataSources.Clear();

            if (_system?.DataSources != null && _system.DataSources.Count > 0)
                foreach (var dataSource in _system.DataSources)
                    AllDataSources.Add(dataSource);
            // Raised even when the list ended up empty.
            DeviceListUpdated?.Invoke(this, null);
        }

        #endregion GetDataSources

        #region GetDevices

        /// <summary>
        /// Same clear-then-copy pattern as GetDataSources, for devices.
        /// </summary>
        private void GetDevices()
        {
            AllDevices.Clear();

            if (_system?.Devices != null && _system.Devices.Count > 0)
                foreach (var device in _system.Devices)
                    AllDevices.Add(device);

            DeviceListUpdated?.Invoke(this, null);
        }

        #endregion GetDevices

        #region GetMonitors

        /// <summary>
        /// Same clear-then-copy pattern, for monitors.
        /// </summary>
        private void GetMonitors()
        {
            AllMonitors.Clear();

            if (_system?.Monitors != null && _system.Monitors.Count > 0)
                foreach (var monitor in _system.Monitors)
                    AllMonitors.Add(monitor);

            DeviceListUpdated?.Invoke(this, null);
        }

        #endregion GetMonitors

        #region LoginToVx

        #region Login

        /// <summary>
        ///     Connects to a VideoXpert Core or Enterprise system and performs an initial login
        ///     using either the access token <see cref="VxInfo.AuthToken" /> or username and password
        ///     <see cref="VxInfo.Username" /> <see cref="VxInfo.Password" />
        /// </summary>
        /// <param name="info"> connection parameters</param>
        private async Task Login(VxInfo info)
        {
            // If we are already online, don't bother logging in.  The onus is on the caller to check
            // their requests, but if they are acting erroneously, we should just stifle the request.
            if (IsLoggedIn)
            {
                Log.Debug("Unable to Login, already logged in");
                return;
            }

            // If the info we were sent is no good, return quietly.
            if (info == null || !info.IsValid)
            {
                Log.Warn("Unable to Login, info is not valid");
                return;
            }

            // Reset before the attempt, so if construction throws LoginResult stays 0.
            LoginResult = 0;

            GraceLicenseExpirationTime = DateTime.MinValue;

            // Kept local and published with info at the end, so the session fields change only
            // once the attempt has finished.
            VXSystem system = null;
            try
            {
                system = new VXSystem(info.Host, info.Port, info.UseSsl, VxSdkKey);
                if (!string.IsNullOrEmpty(info.AuthToken))
                    LoginResult = await Run(() => system.Login(info.AuthToken), true);
                else
                    LoginResult = await Run(() => system.Login(info.Username, info.Password), true);

                if (LoginResult != Results.Value.OK && LoginResult != Results.Value.SdkLicenseGracePeriodActive)
                {
                    Log.Error($"{LoginResult}: Unable to Login to VideoXpert");
                    system.Dispose();
                    system = null;
                    // Nulling info makes _vxInfo null below, so IsLoggedIn stays false after a
                    // failure.
                    info = null;
                    _isOnline = false;
                    ConnectionChanged?.Invoke(this, _isOnline);
                }
                else
                {
                    if (LoginResult == Results.Value.SdkLicenseGracePeriodActive)
                        GraceLicenseExpirationTime = system.GraceLicenseExpirationTime;

                    Log.Debug($"{LoginResult}: Successfully logged in to VX");
                    // Subscribed only on success, and Logout unsubscribes; from here on socket
                    // events drive _isOnline.
                    system.InternalEvent += SystemInternalEvent;
                    _isOnline = true;
                    ConnectionChanged?.Invoke(this, _isOnline);
                }
            }
            catch (Exception e)
            {
                Log.Exception($"Threw while Login", e);
                system?.Dispose();
                system = null;
                info = null;
                _isOnline = false;
                ConnectionChanged?.Invoke(this, _isOnline);
            }

            // Both branches and the catch reach this point; after any failure both fields become
            // null.
            _vxInfo = info;
            _system = system;

            // Caches are filled only after publishing, because the Get methods read _system.
            if (IsLoggedIn)
            {
                GetSituations();
                GetDevices();
                GetMonitors();
                GetDataSources();
            }
        }

        /// <summary>
        ///     This task will re-login to VideoXpert until a cancellation request is made to the
        ///     VxService
        /// </summary>
        /// <param name="info"> </param>
        /// <returns>
        ///     <see cref="Task" />
        /// </returns>
        public Task LoginForever(VxInfo info)
        {
            // If we are already online, don't bother logging in.  The onus is on the caller to check
            // their requests, but if they are acting erroneously, we should just stifle the request.
            if (IsLoggedIn)
            {
                Log.Debug("Unable to LoginForever, already logged in");
                return Task.CompletedTask;
            }

            // If the info we were sent is no good, return quietly.
            if (info == null || !info.IsValid)
            {
                Log.Warn("Unable to LoginForever, info is not valid");
                return Task.CompletedTask;
            }

            // Only allow a single call to login forever
            if (_loginForeverCts != null)
            {
                Log.Warn("Unable to LoginForever, already trying");
                return Task.CompletedTask;
            }

            // One token source per loop; its presence is what the guard above checks.
            _loginForeverCts = new CancellationTokenSource();
            _loginForeverTask = Task.Run(async () =>
            {
                // Example: with the server down, each pass fails, waits 10 seconds and retries
                // until a login succeeds or Logout cancels. Task.Delay is not given the token, so
                // a cancel during the delay takes effect only after the delay ends.
                while (!IsLoggedIn && !_loginForeverCts.IsCancellationRequested)
                {
                    await Login(info);

                    if (!IsLoggedIn && !_loginForeverCts.IsCancellationRequested)
                        await Task.Delay(TimeSpan.FromSeconds(10));
                }

                // Cleared on exit so a later LoginForever, for example after Logout, can start a
                // new loop.
                _loginForeverCts = null;
            });

            // Returns at once; the loop itself is kept in _loginForeverTask.
            return Task.CompletedTask;
        }

        #endregion Login

        #region Logout

        /// <summary>
        ///     Forcefully kick out the currently logged in user, whomever it may be
        /// </summary>
        /// <returns>A Task that represents the operation</returns>
        public async Task Logout()
        {
            // Copied to a local because the loop sets the field to null when it exits.
            var loginForeverCts = _loginForeverCts;
            if (loginForeverCts != null)
            {
                loginForeverCts.Cancel();
                await _loginForeverTask;
            }

            if (_system == null)
            {
                Log.Debug("Unable to Logout, not logged in");
                return;
            }

            // Forced through Run so the teardown waits for any in-flight SDK call and runs even
            // though IsLoggedIn may be false. Unsubscribing before Dispose stops later events from
            // changing _isOnline.
            await Run(() =>
            {
                _isOnline = false;
                _system.InternalEvent -= SystemInternalEvent;
                _system.Dispose();
                _system = null;
                _vxInfo = null;
                _isOnline = false;
                ConnectionChanged?.Invoke(this, _isOnline);
            }, true);
        }

        #endregion Logout

        #region Run

        /// <summary>
        /// Wraps the action as a Func&lt;bool&gt; so both overloads share one gated path; the
        /// returned value is discarded.
        /// </summary>
        private async Task Run(Action action, bool force = false)
        {
            await Run(() =>
            {
                action();
                return true;
            }, force);
        }

        /// <summary>
        /// Returns default(T) when not forced and not logged in, or when func throws (the throw is
        /// logged); for Results.Value that default is 0.
        /// </summary>
        private async Task<T> Run<T>(Func<T> func, bool force = false)
        {
            var value = default(T);

            await Task.Run(async () =>
            {
                try
                {
                    await _vxSdkSem.WaitAsync();
                    if (force || IsLoggedIn) value = func();
                }
                catch (Exception e)
                {
                    Log.Exception($"Threw while executing a VxSDK call", e);
                }
                finally
                {
                    // Released in finally, so a throwing SDK call never leaves the gate held.
                    _vxSdkSem.Release();
                }
            });

            return value;
        }

        #endregion Run

        /// <summary>
        ///     This event handler will be registered with VideoXpert to handle all incoming
        ///     socket.io SDK events
        /// </summary>
        /// <param name="sdkEvent">
        ///     <see cref="InternalEvent" />
        /// </param>
        private void SystemInternalEvent(InternalEvent sdkEvent)
        {
            // This code is invoked by the SDK when it receives a socket.io event
            // Let us know that we are connected
            Log.Debug($"Received {sdkEvent.Type} SDK event");

            // CONNECTED sets the flag and the three failure events clear it; any other event is
            // only logged.
            switch (sdkEvent.Type)
            {
                case InternalEvent.EventType.CONNECTED:
                    _isOnline = true;
                    break;

                case InternalEvent.EventType.DISCONNECTED:
                case InternalEvent.EventType.REFUSED:
                case InternalEvent.EventType.KICKED_OUT:
                    _isOnline = false;
                    break;

                default:
                    Log.Info($"{sdkEvent.Type}: Received unknown SDK event");
                    break;
            }

            // Raised for every event, including unknown ones whose _isOnline value is unchanged.
            ConnectionChanged?.Invoke(this, _isOnline);
        }

        #endregion LoginToVx

        #region IsLoggedIn

        /// <summary>
        /// Stays 0 before any attempt or after a throw; OK or SdkLicenseGracePeriodActive means the
        /// login succeeded.
        /// </summary>
        public VxSdkNet.Results.Value LoginResult { get; private set; }
        public VxSdkNet.Results.Value TestConnectionLoginResult { get; private set; }
        /// <summary>
        /// Set from the system only when the grace period is active; otherwise DateTime.MinValue.
        /// </summary>
        public DateTime GraceLicenseExpirationTime { get; private set; }

        public DateTime TestConnectionGraceLicenseExpirationTime { get; private set; }

        // Connection status, would be nice to listen in on this info instead of polling it
        public bool IsLoggedIn => _system != null && _vxInfo != null && _isOnline;

        #endregion IsLoggedIn
    }
}
