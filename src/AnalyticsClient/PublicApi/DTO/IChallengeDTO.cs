/*
 * Registration message keyed by a GUID, carrying either a challenge or its solution.
 */
using System;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DTO
{
    public interface IChallengeDTO<ChallengeType>
    {
        Guid GUID { get; set; }

        ChallengeType Challenge { get; set; }

        bool? Internal { get; set; }
    }
}
