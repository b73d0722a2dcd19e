using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util.Settings;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Settings
{
    /// <summary>
    /// Contains all of the monitoring feature configurations inside one object
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Callers read all monitoring configuration through this single SettingsObject.
        /// </summary>
        SettingsObject Settings { get; }
    }
}
