namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.DataSource
{
    /// <summary>
    /// Builds the Authorization header value from the given cloud settings.
    /// </summary>
    internal interface ITokenGenerator
    {
        /// <summary>
        /// Creates SaS
        /// </summary>
        /// <returns> SaS as string </returns>
        string CreateToken(CloudSettings cloudSettings);
    }
}
