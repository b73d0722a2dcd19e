/*
 * Observer registration; DataCollectorManager calls Notify after a sampling failure so
 * PerformanceMonitorManager can restart it.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    public interface IObservable
    {
        List<IObserver> Observers { get;}
        void Attach(IObserver observer);
        void Detach(IObserver observer);
        void Notify();
    }
}
