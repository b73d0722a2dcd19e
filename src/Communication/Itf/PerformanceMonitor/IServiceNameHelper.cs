namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor
{
    /// <summary>
    /// Get the service name at application startup
    /// </summary>
    public interface IServiceNameHelper
    {
        /// <summary>
        /// Returns the service name processs 
        /// </summary>
        string ServiceName { get; }
    }
}
