/*
 * Runs checkers' jobs over their histories; true makes DataCollectorManager stop the service.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    internal interface IPerformanceDataProcessor : IDisposable
    {
        bool RunProcessorJobs(List<IContinousPerformanceChecker> counters);
    }
}
