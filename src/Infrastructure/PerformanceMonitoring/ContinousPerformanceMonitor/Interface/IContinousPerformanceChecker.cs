using System;
using System.Collections.Generic;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface
{
    /// <summary>
    /// SimpleDataProcessor passes GetCollectedValues to ResultProcessor.Process for each checker. A
    /// true result from any checker ends the scan, so checkers later in the list are skipped.
    /// </summary>
    internal interface IContinousPerformanceChecker: IDisposable
    {
        /// <summary>
        /// Current type of the monitored resource
        /// </summary>
        CounterType CounterType { get; }
        /// <summary>
        /// Processor Job that analyzes the monitored data.
        /// </summary>
        IDataProcessorJob ResultProcessor { get; }
        /// <summary>
        /// Collected values that are counted trough a monitoring process
        /// </summary>
        int CurrentValueCount { get;}
        /// <summary>
        /// Get the monitored resources current value of iteration.
        /// </summary>
        /// <returns></returns>
        float GetSingleValue();
        /// <summary>
        /// Simple clean values.
        /// </summary>
        void ClearValues();
        /// <summary>
        /// Get previous monitoring period collection values
        /// </summary>
        /// <returns>List of floats containing all collected values</returns>
        List<float> GetCollectedValues();
    }
}
