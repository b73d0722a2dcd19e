using System;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    /// <summary>
    /// Action transferring library for the memory leakage detector mechanism
    /// </summary>
    internal interface IDataCollector : IDisposable
    {
        void CollectValue();
        /// <summary>
        /// SimpleDataProcessor walks the returned list in order, so list order decides which
        /// checker is evaluated first.
        /// </summary>
        List<IContinousPerformanceChecker> GetCounters();
    }
}
