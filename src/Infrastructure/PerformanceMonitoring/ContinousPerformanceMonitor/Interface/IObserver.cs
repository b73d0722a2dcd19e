/*
 * Receives Notify callbacks; PerformanceMonitorManager restarts monitoring in Update.
 */
using System;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    public interface IObserver
    {
        void Update();
    }
}
