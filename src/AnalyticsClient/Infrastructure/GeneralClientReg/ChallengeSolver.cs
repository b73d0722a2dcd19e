/*
 * Solves a registration challenge by integer division. The divisor is today's date, taken from the
 * injected time provider, formatted as yyyyMMdd and parsed as a number.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg
{
    using System;
    using Communication.Itf.Logging;
    using PublicApi;

    internal class ChallengeSolver : IChallengeSolver<ulong, ulong>
    {
        private ILogger m_Logger;
        private ITimeProvider m_TimeProvider;

        public ChallengeSolver(ILogger logger, ITimeProvider timeProvider)
        {
            m_Logger = logger;
            m_TimeProvider = timeProvider;
        }

        public ulong SolveChallenge(ulong challenge)
        {
            m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, $"Solving challenge: {challenge}.");

            ulong divisor;
            ulong solution;
            
            if (UInt64.TryParse(m_TimeProvider.TodayAsString("yyyyMMdd"), out divisor))
            {
                // The division truncates, so any remainder of the challenge is discarded.
                solution = challenge / divisor;
                m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, $"Got solution: {solution}.");
            }
            else
            {
                m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Error, $"Failed to parse ulong from Todays date string!");
                // A parse failure returns 0 instead of throwing. Callers cannot tell this result
                // from a genuine quotient of 0.
                solution = 0;
            }
            
            return solution;
        }
    }
}
