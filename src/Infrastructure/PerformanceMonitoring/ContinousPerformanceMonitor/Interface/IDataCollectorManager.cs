using System;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    /// <summary>
    /// Action interface, controlling the features of the memory leakage detector.
    /// </summary>
    public interface IDataCollectorManager : IDisposable, IObservable
    {
        /// <summary>
        /// Start runs asynchronously, while Stop is synchronous and reports its outcome as a bool.
        /// </summary>
        Task StartDataCollection();
        bool StopDataCollection();
    }
}
