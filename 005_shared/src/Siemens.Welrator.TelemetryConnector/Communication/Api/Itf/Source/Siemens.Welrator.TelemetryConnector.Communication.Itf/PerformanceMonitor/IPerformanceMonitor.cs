namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor
{
    /// <summary>
    /// Describes a service which is stoppable
    /// </summary>
    public interface IStoppableService
    {
        /// <summary>
        /// Gets the service name.
        /// </summary>
        /// <value>The name of the service.</value>
        string ServiceName { get; }
    }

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
