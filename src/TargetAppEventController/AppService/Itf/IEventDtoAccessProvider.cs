/*
 * Gives batched, oldest-first reading and deleting of stored event DTOs, plus a count and a flag
 * telling whether access is currently allowed.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface IEventDtoAccessProvider
    {
        bool IsAccessAllowed { get; }
        int GetNumberOfAvailableDtos { get; }

        IEnumerable<TargetApplicationEventDto> GetOldestDtos(int count);

        void DeleteOldestDtos(int count);
    }
}
