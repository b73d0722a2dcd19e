/*
 * Holds the checkers Ninject injects as an array and fans calls out to them. CollectValue takes
 * one averaged sample from each checker, GetCounters hands the list to the processor, and Dispose
 * disposes every checker.
 */
using System.Collections.Generic;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Ninject;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    /// <summary>
    /// Collects values of all injected performance checkers.
    /// </summary>
    internal partial class PerformanceDataCollector : IDataCollector
    {
        private List<IContinousPerformanceChecker> m_Counters = new List<IContinousPerformanceChecker>();

        [Inject]
        public PerformanceDataCollector(IContinousPerformanceChecker[] checkers)
        {
            foreach (var checker in checkers)
            {
                m_Counters.Add(checker);
            }
        }

        public void CollectValue()
        {
            // An exception from one checker skips the remaining checkers and propagates to
            // DataCollectorManager.OnCollectSample.
            foreach (var counter in m_Counters)
            {
                counter.GetSingleValue();
            }
        }

        public void Dispose()
        {
            foreach (var counter in m_Counters)
            {
                counter.Dispose();
            }
            m_Counters.Clear();
            // After this the collector cannot be used; DataCollectorManager resolves a new one on
            // restart.
            m_Counters = null;
        }

        public List<IContinousPerformanceChecker> GetCounters()
        {
            return m_Counters;
        }
    }
}
