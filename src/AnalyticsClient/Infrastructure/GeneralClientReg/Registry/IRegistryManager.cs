/*
 * Reads, creates and deletes registry entries identified by RegData values, exposes the registry
 * parameters in use, allows switching the RegistryLocation, and lists ProxySettings.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    internal interface IRegistryManager
    {
        IRegistryParams RegistryParams { get; }
        void ChangeRegistryLocation(RegistryLocation location);
        bool DeleteEntry();
        bool CreateEntry(RegData credentialKeyType, string value);
        string GetValue(RegData credentialKeyType);
        IEnumerable<ProxySettings> GetProxySettings();
    }
}
