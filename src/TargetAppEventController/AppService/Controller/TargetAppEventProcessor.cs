/*
 * Decides which traced events from a target application are kept, and turns each kept event into a
 * key/value DTO for the DTO repository. An event passes only if the listening catalog accepts its
 * provider name and process ID. Its process ID, provider name, event name and timestamp are stored
 * under fixed attribute keys, then every payload is added under its own name. Init readies the
 * catalog and Dispose cleans it, so Init comes before events are processed.
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller
{
    using System;
    using Itf;

    public class TargetAppEventProcessor : ITargetAppEventProcessor, IDisposable
    {
        private IListeningCatalog m_ListeningCatalog;
        private ITargetAppEventDtoRepo m_TargetAppEventDtoRepo;

        public TargetAppEventProcessor(IListeningCatalog listeningCatalog, ITargetAppEventDtoRepo targetAppEventDtoRepo)
        {
            // Both dependencies are required; if either is null the constructor throws and no
            // field is set.
            if (listeningCatalog == null || targetAppEventDtoRepo == null)
            {
                throw new ArgumentNullException("TargetAppEventProcessor Constructor.");
            }

            m_ListeningCatalog = listeningCatalog;
            m_TargetAppEventDtoRepo = targetAppEventDtoRepo;
        }

        public void Dispose()
        {
            // Only the catalog is cleaned here; the DTO repository keeps its state.
            m_ListeningCatalog.CleanCatalog();
            // dispose not needed for targetAppEventDtoRepo, since being handled in PubSub
        }

        public void Init()
        {
            m_ListeningCatalog.InitCatalog();
        }

        public void ProcessTargetAppEvent(ITargetAppEvent targetAppEvent)
        {
            // Events rejected by the catalog are dropped without building a DTO, so nothing
            // reaches the repository for them.
            if (m_ListeningCatalog.CheckProcessAndProviderByCatalog(targetAppEvent.ProviderName, targetAppEvent.ProcessID))
            {
                TargetApplicationEventDto eventDto = AssembleTargetApplicationEventDto(targetAppEvent);

                m_TargetAppEventDtoRepo.AddTargetAppEvent(eventDto);
            }
        }

        private TargetApplicationEventDto AssembleTargetApplicationEventDto(ITargetAppEvent targetAppEvent)
        {
            TargetApplicationEventDto targetAppEventDto = new TargetApplicationEventDto();

            // general payloads
            targetAppEventDto[TargetAppEventAttributes.ProcessID] = targetAppEvent.ProcessID;
            targetAppEventDto[TargetAppEventAttributes.ProviderName] = targetAppEvent.ProviderName;
            targetAppEventDto[TargetAppEventAttributes.EventName] = targetAppEvent.EventName;
            targetAppEventDto[TargetAppEventAttributes.Timestamp] = targetAppEvent.Timestamp;

            // let all payloads from targetAppEvent copy themselves into targetAppEventDto
            HandlePayloads(targetAppEvent, targetAppEventDto);

            return targetAppEventDto;
        }

        // Go through payloads and dynamically create a key-values entry to DTO,
        // therefore we don't need names in advance
        private void HandlePayloads(ITargetAppEvent targetAppEvent, TargetApplicationEventDto targetAppEventDto)
        {
            foreach (string payloadName in targetAppEvent.PayloadNames)
            {
                // Payload names become keys in the same DTO that already holds the four fixed
                // attribute keys.
                targetAppEventDto.Add(payloadName, targetAppEvent.ExtractPayloadByName(payloadName));
            }
        }
    }
}
