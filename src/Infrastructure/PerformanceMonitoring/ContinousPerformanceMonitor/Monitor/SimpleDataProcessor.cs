using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    /// <summary>
    /// Main processing block for the collected data, if result is a usage increase returns true.
    /// </summary>
    internal class SimpleDataProcessor : IPerformanceDataProcessor
    {
        public bool RunProcessorJobs(List<IContinousPerformanceChecker> counters)
        {
            // Returns on the first processor that reports true, so the remaining counters are not
            // processed this round.
            foreach (var counter in counters)
            {
                if (counter.ResultProcessor.Process(counter.GetCollectedValues()))
                {
                    return true;
                }
            }
            // An empty counter list also returns false.
            return false;
        }

        public void Dispose()
        {
            
        }
    }
}
