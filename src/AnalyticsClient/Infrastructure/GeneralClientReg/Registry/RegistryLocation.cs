namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    /// <summary>
    /// Abstraction of root registry hive
    /// </summary>
    public enum RegistryLocation
    {
        /// <summary>
        /// Member order sets the underlying values 0, 1 and 2. Reordering changes any stored or
        /// cast value.
        /// </summary>
        LocalMachine,
        CurrentUser,
        Users
    }
}
