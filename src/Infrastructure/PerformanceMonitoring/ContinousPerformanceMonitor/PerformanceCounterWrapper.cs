/*
 * Wraps a System.Diagnostics.PerformanceCounter for one category, counter and instance; each
 * GetNextMeasure returns NextValue, which for rate counters yields zero on the first call.
 */
using System.Diagnostics;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor
{
    class PerformanceCounterWrapper
    {
        private PerformanceCounter m_PerformanceCounter;
        public PerformanceCounterWrapper(string counterCategory, string counterKey,
            string instanceName)
        {
            m_PerformanceCounter = new PerformanceCounter(counterCategory, counterKey, instanceName);
        }
        public float GetNextMeasure()
        {
            return m_PerformanceCounter.NextValue();
        }
    }
}
