namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi
{
    /// <summary>
    /// Both type parameters are unconstrained, so any challenge and solution types fit.
    /// </summary>
    public interface IChallengeSolver<ChallengeType, SolutionType>
    {
        /// <summary>
        /// Solves the challenge sent by the registration endpoint, 0 if it can't be solved
        /// </summary>
        SolutionType SolveChallenge(ChallengeType challenge);
    }
}
