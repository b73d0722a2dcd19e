/*
 * Abstracts one tracing technology through a disposable named session, enabling and disabling
 * providers by name, adding event processors, and starting and stopping event processing.
 */
using System;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface ITechnologySpecificTracingSession
    {
        IDisposable CreateTracingSession(string sessionName);

        bool EnableProvider(string provider);

        void AddTargetAppEventProcessor(ITargetAppEventProcessor targetAppEventProcessor);

        void StartProcessingTargetAppEvents();

        bool DisableProvider(string provider);

        void StopProcessingTargetAppEvents();
    }
}
