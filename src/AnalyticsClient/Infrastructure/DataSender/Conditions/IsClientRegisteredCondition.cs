/*
 * Send condition that is met only when all three registration values are present. They are read
 * again on each check, so a registration made while the loop is running is seen at the next check.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.DataSource;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Conditions
{
    internal class IsClientRegisteredCondition : IDataSendCondition
    {
        public IsClientRegisteredCondition(CloudSettingsProvider cloudSettingsProvider)
        {
            m_SettingsProvider = cloudSettingsProvider;
        }

        public bool ConditionMet()
        {
            return m_SettingsProvider.IsClientRegistered();
        }

        private CloudSettingsProvider m_SettingsProvider;
    }
}
