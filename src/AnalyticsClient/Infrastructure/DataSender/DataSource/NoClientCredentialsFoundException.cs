/*
 * Thrown by CloudSettingsProvider.ProvideSettings when any registration value is null or empty.
 */
using System;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.DataSource
{
    internal class NoClientCredentialsFoundException : Exception
    {
        public NoClientCredentialsFoundException(string message) : base(message)
        {
        }
    }
}
