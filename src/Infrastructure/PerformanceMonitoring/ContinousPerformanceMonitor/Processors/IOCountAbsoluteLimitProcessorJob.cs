/*
 * Processor job that flags I/O counts when their mean exceeds the configured
 * IoAbsoluteOpCountLimit. It logs the average and the limit at Info when flagged, and only the
 * average at Debug otherwise.
 */
using Ninject;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Settings;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Processors
{
    class IOCountAbsoluteLimitProcessorJob : IDataProcessorJob
    {
        private ISettings m_Settings;
        private ILogger m_Logger;

        [Inject]
        public IOCountAbsoluteLimitProcessorJob(ISettings settings, ILogger logger)
        {
            m_Logger = logger;
            m_Settings = settings;
        }
        /// <summary>
        /// After Dispose the settings reference is null, so Process must not be called again.
        /// </summary>
        public void Dispose()
        {
            m_Settings = null;
        }

        public bool Process(List<float> performanceData)
        {
            // LINQ Average throws InvalidOperationException on an empty list, so each batch must
            // hold at least one sample.
            var avg = performanceData.Average();
            // Strictly greater: samples 100, 200 and 300 average 200, which flags against a limit
            // of 150 but not against a limit of 200.
            if (avg > m_Settings.Settings.IoAbsoluteOpCountLimit)
            {
                m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Info, string.Format(PerfMonitorLogMessages.c_Io_AbsoluteThresholdReached, avg, m_Settings.Settings.IoAbsoluteOpCountLimit));
                return true;
            }
            m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Debug, string.Format(PerfMonitorLogMessages.c_Io_AverageUsage, avg));

            return false;
        }
    }
}
