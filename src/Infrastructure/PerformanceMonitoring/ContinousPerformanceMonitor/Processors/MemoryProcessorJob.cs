/*
 * Processor job for private-bytes samples. MappingHelper selects it for CounterType.PrivateBytes,
 * and it passes each batch to the calculator named "Memory", returning that calculator's verdict.
 */
using Ninject;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Processors
{
    class MemoryProcessorJob : IDataProcessorJob
    {
        private PercentChangeCalculator m_PercentChangeCalculator;
        private Dictionary<string, string> m_LogKeys = new Dictionary<string, string>();
        /// <summary>
        /// [Named("Memory")] matches the binding built with DataSource.Memory, so this job's
        /// calculator works on memory data.
        /// </summary>
        [Inject]
        public MemoryProcessorJob([Named("Memory")]PercentChangeCalculator calculator)
        {
            m_PercentChangeCalculator = calculator;
            m_LogKeys = new Dictionary<string, string>
            {
                { "avg", "memoryAverageUsage" },
                { "leak","memoryContinousIncrease" },
                { "threshold", "memoryThresholdReached" }
            };
        }
        public bool Process(List<float> performanceData)
        {
            return m_PercentChangeCalculator.Check(performanceData);
        }

        /// <summary>
        /// Dispose clears the key table and drops both references, so Process afterwards would
        /// throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            m_LogKeys.Clear();
            m_LogKeys = null;
            m_PercentChangeCalculator = null;
        }
    }
}
