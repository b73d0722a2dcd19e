/*
 * Send condition that is met only while the event store allows access and holds at least one
 * record. The send loop checks it before each batch, so a locked or empty store makes the loop
 * sleep instead of sending.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Conditions
{
    internal class HasAnyDataToSendCondition : IDataSendCondition
    {
        public HasAnyDataToSendCondition(IEventDtoAccessProvider eventDtoAccessProvider, Settings settings)
        {
            m_EventDtoAccessProvider = eventDtoAccessProvider;
            m_Settings = settings;
        }

        public bool ConditionMet()
        {
            return m_EventDtoAccessProvider.IsAccessAllowed && m_EventDtoAccessProvider.GetNumberOfAvailableDtos > 0;
        }

        private IEventDtoAccessProvider m_EventDtoAccessProvider;
        private Settings m_Settings;
    }
}
