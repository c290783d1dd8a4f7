/*
 * Declares a connection to a Vx system: an asynchronous connect, and a separate asynchronous test
 * that answers with a bool. Data sources, devices, monitors and situations are read through
 * get-only list properties. Test results have their own two properties, apart from LoginResult and
 * GraceLicenseExpirationTime.
 */
using ASCIITranslatorConfigTool.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VxSdkNet;
using static VxSdkNet.Results;

namespace ASCIITranslatorConfigTool.Services.VideoXpert
{
    public interface IVxService
    {
        IList<DataSource> AllDataSources { get; }
        IList<Device> AllDevices { get; }
        IList<Monitor> AllMonitors { get; }
        IList<CustomSituationModel> AllSituations { get; }
        DateTime GraceLicenseExpirationTime { get; }
        bool IsLoggedIn { get; }
        Value LoginResult { get; }
        DateTime TestConnectionGraceLicenseExpirationTime { get; }
        Value TestConnectionLoginResult { get; }

        event EventHandler<bool> ConnectionChanged;
        event EventHandler DeviceListUpdated;

        Task ConnectToVx(ASCIIEventServerSettingsModel asciiEventServerSettings);
        bool DeleteSituation(CustomSituationModel situation);
        void GetSituations();
        Task<bool> TestVxConnection(ASCIIEventServerSettingsModel asciiEventServerSettings);
    }
}
