/*
 * Composite format templates for the monitor's log lines, one set per DataSource, selected by
 * PercentChangeCalculator.
 */
namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util
{
    internal static class PerfMonitorLogMessages
    {
        /// <summary>
        /// The average arrives already formatted as a string with three decimals, so the .00
        /// specifier has no effect on it.
        /// </summary>
        public const string c_Cpu_AverageUsage = "Average CPU usage: {0:.00} %.";
        /// <summary>
        /// {0} receives IncreaseSequenceCheckInterval, the number of Check calls per window.
        /// </summary>
        public const string c_Cpu_ContinousIncrease = "Shutdown initiated because the cpu usage was continously increasing in the last {0} sample collection period.";
        /// <summary>
        /// {0} is the threshold as a preformatted string; {1} is the change percent as a float,
        /// shown with two decimals in the current culture.
        /// </summary>
        public const string c_Cpu_ThresholdReached = "Shutdown initiated because cpu usage incrased above the given threshold. Threshold is: {0}%, detected increase was:  {1:.00}%.";
        /// <summary>
        /// {0} is the average in MiB, computed by dividing bytes by 1024 * 1024.
        /// </summary>
        public const string c_Memory_AverageUsage = "Average memory usage: {0:.00} mb.";
        public const string c_Memory_ContinousIncrease = "Shutdown initiated because the memory usage was continously increasing in the last {0} sample collection period.";
        public const string c_Memory_ThresholdReached = "Shutdown initiated because memory usage incrased above the given threshold. Threshold is: {0}%, detected increase was:  {1:.00}%.";
        public const string c_Io_AverageUsage = "Average IO operation count: {0}/sec.";
        public const string c_Io_ContinousIncrease = "Shutdown initiated because the IO operation count was continously increasing in the last {0} sample collection period.";
        public const string c_Io_ThresholdReached = "Shutdown initiated because the operation count incrased above the given threshold. Threshold is: {0}%, detected increase was:  {1:.00}%.";
        public const string c_Io_AbsoluteThresholdReached = "Shutdown initiated because the I/O operation count average is increased above an absolute limit. Measure average: {0} /sec, Limit: {1} /sec.";
    }
}
