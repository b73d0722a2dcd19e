/*
 * Exposes the stored target app event DTOs only while the tracing controller reports that tracing
 * is inactive. While tracing is active, the count reads 0, reads return an empty list and deletes
 * do nothing. Callers can tell "no events" from "access blocked" only through IsAccessAllowed. The
 * check is repeated on every call, so access can change between two calls.
 */
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService
{
    class EventDtoAccessProvider : IEventDtoAccessProvider
    {
        private ITargetAppEventDtoRepo m_TargetAppEventDtoRepo;
        private ITargetAppTracingController m_TargetAppTracingController;

        public EventDtoAccessProvider(ITargetAppEventDtoRepo targetAppEventDtoRepo, ITargetAppTracingController targetAppTracingController)
        {
            // Both dependencies are required, because every member depends on one or the other.
            if (targetAppEventDtoRepo == null || targetAppTracingController == null)
            {
                throw new ArgumentNullException("EventDtoAccessProvider Constructor.");
            }

            m_TargetAppEventDtoRepo = targetAppEventDtoRepo;
            m_TargetAppTracingController = targetAppTracingController;
        }

        public bool IsAccessAllowed { get { return !m_TargetAppTracingController.TracingIsActive; } }

        public int GetNumberOfAvailableDtos
        {
            get
            {
                if (IsAccessAllowed)
                {
                    return m_TargetAppEventDtoRepo.ActualCountOfTargetAppEvents;
                }
                return 0;
            }
        }

        public void DeleteOldestDtos(int count)
        {
            if (IsAccessAllowed)
            {
                m_TargetAppEventDtoRepo.DeleteOldestTargetAppEvents(count);
            }

        }

        /// <summary>
        /// A new empty list is returned on each blocked call.
        /// </summary>
        public IEnumerable<TargetApplicationEventDto> GetOldestDtos(int count)
        {
            if (IsAccessAllowed)
            {
                return m_TargetAppEventDtoRepo.GetOldestTargetAppEvents(count);
            }
            return new List<TargetApplicationEventDto>();
        }
    }
}
