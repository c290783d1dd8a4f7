/*
 * Holds the status bar state: the VideoXpert connection and login outcome, the settings service
 * status text, and whether a configuration update is pending. The constructor first seeds each
 * value from the current service state and then subscribes to connection, service status and
 * config-file events, so later changes arrive through the handlers. Every connection change reruns
 * the login-result mapping, which clears the license flags and message before setting those that
 * fit the current result.
 */
using System;
using System.Text.RegularExpressions;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.ViewModel;
using static VxSdkNet.Results;

namespace ASCIITranslatorConfigTool.ViewModels
{
    internal class StatusBarViewModel : CommonViewModelBase
    {
        private bool _isGracePeriodActive;
        private bool _isLicenseExpired;
        private bool _isUpdateNeeded;
        private string _serviceStatus;
        private string _vxLoginStatus;
        private string _vxOnlineStatus;

        public StatusBarViewModel()
        {
            VxOnlineStatus = VxService.IsLoggedIn ? "Connected" : "Disconnected";
            // The initial values come from the same sources the connection handler reads later, so
            // the startup state matches what an event would produce.
            SetLoginStatus(VxService.LoginResult);

            VxService.ConnectionChanged += VxServiceOnConnectionChanged;
            SettingsService.ServiceStatusChanged += SettingsServiceOnServiceStatusChanged;
            SettingsService.ConfigFileUpdated += SettingsServiceOnConfigFileUpdated;

            ServiceStatus = SettingsService.ServiceStatus;
        }

        public static ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();
        public static IVxService VxService => ServiceLocator.Current.GetInstance<IVxService>();

        public bool IsGracePeriodActive
        {
            get { return _isGracePeriodActive; }
            set { Set(ref _isGracePeriodActive, value); }
        }

        public bool IsLicenseExpired
        {
            get { return _isLicenseExpired; }
            set { Set(ref _isLicenseExpired, value); }
        }

        public bool IsUpdateNeeded
        {
            get { return _isUpdateNeeded; }
            set { Set(ref _isUpdateNeeded, value); }
        }

        public string ServiceStatus
        {
            get { return _serviceStatus; }
            set { Set(ref _serviceStatus, value); }
        }

        public string VxLoginStatus
        {
            get { return _vxLoginStatus; }
            set { Set(ref _vxLoginStatus, value); }
        }

        public string VxOnlineStatus
        {
            get { return _vxOnlineStatus; }
            set { Set(ref _vxOnlineStatus, value); }
        }

        #region Event Handlers

        private void SettingsServiceOnServiceStatusChanged(object sender, string status)
        {
            ServiceStatus = status;

            // IsUpdateNeeded is set only by a config-file update and cleared whenever the reported
            // status is anything other than "Running".
            if (IsUpdateNeeded && status != "Running")
                IsUpdateNeeded = false;
        }

        private void SetLoginStatus(Value result)
        {
            // All three outputs are reset first so nothing from an earlier result lingers; an OK
            // result returns with them cleared.
            IsGracePeriodActive = false;
            IsLicenseExpired = false;
            VxLoginStatus = string.Empty;
            if (result == Value.OK)
                return;
            // Both the expired and the grace-period-expired results set IsLicenseExpired; only an
            // active grace period sets IsGracePeriodActive and shows the expiry in the "u"
            // universal sortable format.
            if (result == Value.LicenseExpired)
            {
                IsLicenseExpired = true;
                VxLoginStatus = $"Failed to connect to VideoXpert system: License Expired";
            }
            else if (result == Value.LicenseGracePeriodExpired)
            {
                IsLicenseExpired = true;
                VxLoginStatus = "Failed to connect to VideoXpert system: License Grace Period Expired";
            }
            else if (result == Value.SdkLicenseGracePeriodActive)
            {
                IsGracePeriodActive = true;
                VxLoginStatus = $"License grace period active. Expires: {VxService.GraceLicenseExpirationTime:u}";
            }
            else
            {
                // Other results use the enum member name, split into words by inserting a space
                // before each capital run inside it: "ConnectionFailed" becomes "Connection
                // Failed" and "InvalidIPAddress" becomes "Invalid IP Address". GetName returns
                // null for an undefined value, which leaves the message empty.
                var name = Enum.GetName(typeof(Value), result);
                if (name != null)
                    VxLoginStatus = $"Failed to connect to VideoXpert system: {Regex.Replace(name, @"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1")}";
            }
        }

        private void SettingsServiceOnConfigFileUpdated(object sender, EventArgs e)
        {
            IsUpdateNeeded = true;
        }

        private void VxServiceOnConnectionChanged(object sender, bool isOnline)
        {
            // isOnline only chooses the online text; the login status is re-read from the
            // service's LoginResult on each change.
            VxOnlineStatus = isOnline ? "Connected" : "Disconnected";
            SetLoginStatus(VxService.LoginResult);
        }

        #endregion
    }
}
