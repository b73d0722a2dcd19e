/*
 * Processor job for I/O counts that passes each batch to the calculator registered as "IO" and
 * returns Check's result unchanged.
 */
using Ninject;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Processors
{
    class IOCountPercentThresholdProcessorJob : IDataProcessorJob
    {
        private PercentChangeCalculator m_PercentChangeCalculator;
        private Dictionary<string, string> m_LogKeys = new Dictionary<string, string>();
        /// <summary>
        /// [Named("IO")] pulls the calculator bound with DataSource.IO as its source, matching the
        /// name set in MonitorNinjectModule.
        /// </summary>
        [Inject]
        public IOCountPercentThresholdProcessorJob([Named("IO")] PercentChangeCalculator calculator)
        {
            m_PercentChangeCalculator = calculator;
            m_LogKeys = new Dictionary<string, string>()
            {
                { "avg", "ioAverageCount" },
                { "leak","ioContinousIncrease" },
                { "threshold", "ioThresholdReached" }
            };
        }

        /// <summary>
        /// Dispose drops the calculator, so a Process call afterwards would throw
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            m_PercentChangeCalculator = null;
        }

        public bool Process(List<float> performanceData)
        {
            return m_PercentChangeCalculator.Check(performanceData);
        }
    }
}
