/*
 * Generic request body that pairs a GUID with a challenge value of any type, serialized under the
 * JSON names guid, challenge and internal.
 */
using System; 
using Newtonsoft.Json;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DTO;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.DTO
{
    internal class ChallengeDTO<ChallengeType> : IChallengeDTO<ChallengeType>
    {
        public ChallengeDTO(Guid guid, ChallengeType challenge)
        {
            GUID = guid;
            Challenge = challenge;
        }

        [JsonProperty("guid")]
        public Guid GUID { get; set; }

        [JsonProperty("challenge")]
        public ChallengeType Challenge { get; set; }

        /// <summary>
        /// Left out of the JSON entirely when null, so the field is only sent once it has been set.
        /// </summary>
        [JsonProperty("internal", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Internal { get; set; }
    }
}
