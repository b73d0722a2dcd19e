/*
 * Judges one checker's collected values; true makes SimpleDataProcessor report a reason to stop.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    internal interface IDataProcessorJob :IDisposable
    {
        bool Process(List<float> performanceData);
    }
}
