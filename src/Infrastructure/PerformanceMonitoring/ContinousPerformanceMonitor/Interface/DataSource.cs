/*
 * Selects which threshold and log messages PercentChangeCalculator uses.
 */
namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    public enum DataSource 
    {
        CPU = 0,
        Memory = 1,
        IO = 2
    }
}
