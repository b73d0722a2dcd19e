namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    public enum DataSource
    {
        Memory,
        CPU,
        IO
    }
}
