namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor
{
    /// <summary>
    /// Represents a performance monitor
    /// </summary>
    public interface IPerformanceMonitor
    {
        /// <summary>
        /// Starts the monitoring.
        /// </summary>
        void StartMonitoring();
    }
}
