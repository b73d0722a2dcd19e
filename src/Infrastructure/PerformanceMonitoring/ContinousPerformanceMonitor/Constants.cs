/*
 * Names the component under which performance-monitoring messages are sent to the logger.
 */
namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor
{
    class Constants
    {
        public const string PerformanceMonitoringComponent = "PerformanceMonitoringComponent";
    }
}
