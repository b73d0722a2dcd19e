/*
 * Mutable holder for the parsed configuration values. Settings fills it once and exposes only
 * getters, so code that uses Settings cannot change these values.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util
{
    internal class SettingsObject
    {
        public bool EnableAnalyticsClient { get; set; }
        public string HostToPing { get; set; }
        public int BaseEventCountToSend { get; set; }
        public int ContinousSendIntervalMS { get; set; }
        public int ConditionCheckIntervalMS { get; set; }
        public int ConnectionCheckIntervalMS { get; set; }
        public int PingerTimeoutMS { get; set; }
    }
}
