/*
 * Property bag holding the parsed monitoring configuration: sampling period and count, inspection
 * cadence, the increase and absolute thresholds, and the log name and source. JSONSettings fills
 * every property from the config key of the same name in camelCase.
 */
namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util.Settings
{
    public class SettingsObject
    {
        public int sampleCollectionPeriodMilis { get; set; }
        public int samplesPerCollection { get; set; }
        /// <summary>
        /// PerformanceDataCollector.ShouldDispatch returns true once per this many calls.
        /// </summary>
        public int collectionsBeforeInspection { get; set; }
        public int IncreaseSequenceCheckInterval { get; set; }
        public float ContinousIncreasePercentThreshold { get; set; }
        public float IOCountIncreaseThresholdPercent { get; set; }
        public int IoAbsoluteOpCountLimit { get; set; }
        public float MemoryUsageIncreaseThresholdPercent { get; set; }
        public float CPUUsageIncreaseThresholdPercent { get; set; }
        public string MonitorComponentLogName { get; set; }
        public string MonitorComponentLogSource { get; set; }
    }
}
