/*
 * Holds the base registry path and the root hive as a pair of settable properties.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    internal interface IRegistryParams
    {
        string BaseRegistryPath { get; set; }
        RegistryLocation RootRegistryHive { get; set; }
    }
}
