/*
 * Supplies the monitoring settings from the TcConfig.json configuration, loading them on the first
 * read of Settings. The getter initializes the config provider with that file name, then builds a
 * SettingsObject by reading each key and parsing it. The result is cached, so later reads return
 * the same object without touching the provider again.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Settings;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util.Settings
{
    [ExcludeFromCodeCoverage]
    class JSONSettings : ISettings
    {
        private ITcConfigProvider m_TcConfigProvider;
        private SettingsObject m_Setting;
        public JSONSettings(ITcConfigProvider tcConfigProvider)
        {
            m_TcConfigProvider = tcConfigProvider;
        }
        public SettingsObject Settings
        {
            get
            {
                if(m_Setting == null)
                {
                    // The provider is initialized with the file before Initialize calls Get on it.
                    m_TcConfigProvider.Initialize("TcConfig.json");
                    // If any parse throws, m_Setting stays null and the next read of Settings
                    // repeats the whole load.
                    m_Setting = Initialize();
                }
                return m_Setting;
            }
        }
        /// <summary>
        /// Integer keys use int.Parse with the current culture. Float keys use the invariant
        /// culture, so a value such as 0.5 parses with a dot separator on any locale. A malformed
        /// number throws FormatException. The two log strings are taken as read.
        /// </summary>
        private SettingsObject Initialize()
        {
            return new SettingsObject
            {
                sampleCollectionPeriodMilis = int.Parse(m_TcConfigProvider.Get("sampleCollectionPeriodMilis")),
                samplesPerCollection = int.Parse(m_TcConfigProvider.Get("samplesPerCollection")),
                collectionsBeforeInspection = int.Parse(m_TcConfigProvider.Get("collectionsBeforeInspection")),
                IncreaseSequenceCheckInterval = int.Parse(m_TcConfigProvider.Get("increaseSequenceCheckInterval")),
                ContinousIncreasePercentThreshold = float.Parse(m_TcConfigProvider.Get("continousIncreasePercentThreshold"), CultureInfo.InvariantCulture.NumberFormat),
                IOCountIncreaseThresholdPercent = float.Parse(m_TcConfigProvider.Get("ioCountIncreaseThresholdPercent"), CultureInfo.InvariantCulture.NumberFormat),
                IoAbsoluteOpCountLimit = int.Parse(m_TcConfigProvider.Get("ioAbsoluteOpCountLimit")),
                MemoryUsageIncreaseThresholdPercent = float.Parse(m_TcConfigProvider.Get("memoryUsageIncreaseThresholdPercent"), CultureInfo.InvariantCulture.NumberFormat),
                CPUUsageIncreaseThresholdPercent = float.Parse(m_TcConfigProvider.Get("cpuUsageIncreaseThresholdPercent"), CultureInfo.InvariantCulture.NumberFormat),
                MonitorComponentLogName = m_TcConfigProvider.Get("monitorComponentLogName"),
                MonitorComponentLogSource = m_TcConfigProvider.Get("monitorComponentLogSource"),
            };
        }
    }
}
