/*
 * Reads the three registration values from the registry manager on every call, with no caching.
 * ProvideSettings throws NoClientCredentialsFoundException when any value is null or empty.
 * IsClientRegistered returns false in exactly that case, so callers can check it first to avoid
 * the exception.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.DataSource
{
    internal class CloudSettingsProvider
    {
        public CloudSettingsProvider(IRegistryManager manager)
        {
            m_RegistryManager = manager;
        }

        public CloudSettings ProvideSettings()
        {
            var settings = GetSettings();

            if (string.IsNullOrEmpty(settings.QueuePath) || string.IsNullOrEmpty(settings.SASKey) || string.IsNullOrEmpty(settings.ClientID))
            {
                throw new NoClientCredentialsFoundException("No client register credentials found!");
            }
            return settings;
        }

        private CloudSettings GetSettings()
        {
            var queuePath = m_RegistryManager.GetValue(RegData.QueuePath);
            var sasKey = m_RegistryManager.GetValue(RegData.SASKey);
            var clientID = m_RegistryManager.GetValue(RegData.ClientID);
            return new CloudSettings(queuePath, sasKey, clientID);
        }

        public bool IsClientRegistered()
        {
            var register = GetSettings();

            if (string.IsNullOrEmpty(register.QueuePath) || string.IsNullOrEmpty(register.SASKey) || string.IsNullOrEmpty(register.ClientID))
            {
                return false;
            }
            return true;
        }

        private IRegistryManager m_RegistryManager;
    }
}
