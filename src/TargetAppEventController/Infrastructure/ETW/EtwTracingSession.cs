/*
 * Drives one TraceEventSession. CreateTracingSession must run first because every other method
 * uses the session it stores, and the caller owns the returned disposable. Processors hang on the
 * dynamic parser's All event, and each event is wrapped in an EtwTargetAppEvent.
 * StartProcessingTargetAppEvents then blocks in Source.Process until
 * StopProcessingTargetAppEvents.
 */
using Microsoft.Diagnostics.Tracing;
using Microsoft.Diagnostics.Tracing.Session;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.ETW
{
    /// <summary>
    /// ETW real time session (TraceEvent) handing every event of its enabled providers to the event processor
    /// </summary>
    internal class EtwTracingSession : ITechnologySpecificTracingSession
    {
        private TraceEventSession m_Session;

        public IDisposable CreateTracingSession(string sessionName)
        {
            m_Session = new TraceEventSession(sessionName);
            return m_Session;
        }

        public bool EnableProvider(string provider)
        {
            m_Session.EnableProvider(provider);
            // True whenever the call doesn't throw; failures surface as exceptions.
            return true;
        }

        public void AddTargetAppEventProcessor(ITargetAppEventProcessor targetAppEventProcessor)
        {
            // Each call adds another handler, so a processor added twice gets every event twice.
            m_Session.Source.Dynamic.All += (TraceEvent traceEvent) => targetAppEventProcessor.ProcessTargetAppEvent(new EtwTargetAppEvent(traceEvent));
        }

        public void StartProcessingTargetAppEvents()
        {
            m_Session.Source.Process();
        }

        public bool DisableProvider(string provider)
        {
            m_Session.DisableProvider(provider);
            return true;
        }

        public void StopProcessingTargetAppEvents()
        {
            m_Session.Source.StopProcessing();
        }
    }
}
