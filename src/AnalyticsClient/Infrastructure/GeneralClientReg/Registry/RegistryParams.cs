/*
 * Holds where the registration values live in the registry, with a default path under the
 * local-machine hive. Both properties are writable, and RegistryManager.ChangeRegistryLocation
 * uses this to switch the hive at runtime.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    class RegistryParams : IRegistryParams
    {
        public RegistryParams() /// Constructor for RegistryParams
        {
            //Default parameters when no configuration is present
            this.BaseRegistryPath = @"Software\Siemens\Welrator\TelemetryConnector";
            this.RootRegistryHive = RegistryLocation.LocalMachine;
        }
        public string BaseRegistryPath { get; set; }
        public RegistryLocation RootRegistryHive { get; set; }
    }

}
