namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi
{
    /// <summary>
    /// Registers the client at the analytics backend with a challenge of ChallengeType answered by a SolutionType
    /// </summary>
    public interface IClientRegistrator<ChallengeType, SolutionType>
    {
        /// <summary>
        /// Both calls are synchronous and report their outcome only as a bool.
        /// </summary>
        bool isClientAlreadyRegistered();

        bool RegisterClient();
    }
}
