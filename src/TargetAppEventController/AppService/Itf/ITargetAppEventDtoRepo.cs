/*
 * Stores event DTOs by age and lets callers read or remove either the oldest N or all of them,
 * with each delete reporting success as a Boolean.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface ITargetAppEventDtoRepo
    {
        /// <summary>
        /// The current stored count lets a caller size a batch before asking for the oldest events.
        /// </summary>
        int ActualCountOfTargetAppEvents { get; }

        void AddTargetAppEvent(TargetApplicationEventDto targetAppEventDto);

        IEnumerable<TargetApplicationEventDto> GetOldestTargetAppEvents(int numberOfEvents);

        IEnumerable<TargetApplicationEventDto> GetAllTargetAppEvents();

        Boolean DeleteOldestTargetAppEvents(int numberOfEvents);

        Boolean DeleteAllTargetAppEvents();
    }
}
