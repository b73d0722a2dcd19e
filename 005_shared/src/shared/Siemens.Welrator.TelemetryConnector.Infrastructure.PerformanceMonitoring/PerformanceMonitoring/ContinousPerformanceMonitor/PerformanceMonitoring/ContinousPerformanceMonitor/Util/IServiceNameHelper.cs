namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util
{
    public interface IServiceNameHelper
    {
        string ServiceName { get; }
    }
}
