/*
 * Maps a CounterType to a read-only counter in the Windows Process category, using the service
 * name from IServiceNameHelper as the instance name.
 */
using System.Diagnostics;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    /// <summary>
    /// Factory class, contains performance counters referenced by enums
    /// </summary>
    internal class PerformanceCounterFactory
    {
        private IServiceNameHelper m_ServiceNameHelper; 
        public PerformanceCounterFactory(IServiceNameHelper serviceNameHelper)
        {
            this.m_ServiceNameHelper = serviceNameHelper;
        }

        /// <summary>
        /// Creates a performance counter instance by the given counter type parameter.
        /// </summary>
        /// <param name="type">Counter type to create</param>
        /// <returns>PerformanceCounter object</returns>
        public PerformanceCounter CreatePerformanceCounter(CounterType type)
        {
            PerformanceCounter Counter = null;
            // Any other value returns null, and the checker's first NextValue call then throws
            // inside DataCollectorManager's sampling.
            switch (type)
            {
                case CounterType.PrivateBytes:
                    // Reported in bytes; PercentChangeCalculator converts memory averages to MiB
                    // only for logging.
                    Counter = new PerformanceCounter("Process", "Private Bytes", m_ServiceNameHelper.ServiceName);
                    break;
                case CounterType.ProcessCPUTime:
                    // Per-process CPU time is summed over cores, so readings can exceed 100 on
                    // multi-core machines.
                    Counter = new PerformanceCounter("Process", "% Processor Time", m_ServiceNameHelper.ServiceName);
                    break;
                case CounterType.IOCount:
                    Counter = new PerformanceCounter("Process", "IO Data Operations/sec", m_ServiceNameHelper.ServiceName);
                    break;
                default:
                    break;
            }
            return Counter;
        }
    }
}
