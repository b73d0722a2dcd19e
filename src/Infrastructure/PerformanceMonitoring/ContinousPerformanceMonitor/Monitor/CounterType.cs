namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    /// <summary>
    /// Mapping class to list used performance counter types.
    /// </summary>
    public enum CounterType
    {
        /// <summary>
        /// Only PrivateBytes is numbered explicitly; IOCount and ProcessCPUTime follow as 1 and 2.
        /// </summary>
        PrivateBytes = 0,
        IOCount,
        ProcessCPUTime
    }
}
