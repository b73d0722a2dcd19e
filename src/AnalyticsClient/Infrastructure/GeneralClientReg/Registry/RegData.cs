namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    /// <summary>
    /// Registry data entry types
    /// </summary>
    internal enum RegData
    {
        /// <summary>
        /// Each member names one stored value, read and written through IRegistryManager.
        /// </summary>
        SASKey,
        QueuePath,
        ClientID
    }
}
