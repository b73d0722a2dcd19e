namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    internal enum CounterType
    {
        IOCount,
        PrivateBytes,
        ProcessCPUTime
    }
}
