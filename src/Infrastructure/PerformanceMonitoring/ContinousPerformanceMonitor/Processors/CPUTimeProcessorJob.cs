/*
 * Processor job for CPU-time samples that hands each batch to the calculator registered under the
 * name "CPU" and returns its verdict.
 */
using Ninject;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Processors
{
    class CPUTimeProcessorJob : IDataProcessorJob
    {
        private PercentChangeCalculator m_PercentChangeCalculator;
        private List<bool> m_GrowthHistory = new List<bool>();

        [Inject]
        public CPUTimeProcessorJob([Named("CPU")] PercentChangeCalculator calculator)
        {
            m_PercentChangeCalculator = calculator;
        }

        /// <summary>
        /// Dispose empties the growth history list and drops the reference to it.
        /// </summary>
        public void Dispose()
        {
            m_GrowthHistory.Clear();
            m_GrowthHistory = null;
        }

        /// <summary>
        /// The result is exactly what PercentChangeCalculator.Check returns for the list.
        /// </summary>
        public bool Process(List<float> performanceData)
        {
            return m_PercentChangeCalculator.Check(performanceData);
        }
    }
}
