/*
 * Wraps one TraceEvent as an ITargetAppEvent. Every property and payload lookup reads straight
 * through to the wrapped event when asked, so nothing is taken over at construction.
 */
using Microsoft.Diagnostics.Tracing;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.ETW
{
    internal class EtwTargetAppEvent : ITargetAppEvent
    {
        private TraceEvent m_TraceEvent;

        public EtwTargetAppEvent(TraceEvent traceEvent)
        {
            m_TraceEvent = traceEvent;
        }

        public DateTime Timestamp => m_TraceEvent.TimeStamp;
        public int ProcessID => m_TraceEvent.ProcessID;
        public string ProviderName => m_TraceEvent.ProviderName;
        public string EventName => m_TraceEvent.EventName;
        public IEnumerable<string> PayloadNames => m_TraceEvent.PayloadNames;

        public object ExtractPayloadByName(string payloadName)
        {
            // Returns whatever the wrapped event decodes for that payload name, boxed as object,
            // so the caller must know its type.
            return m_TraceEvent.PayloadByName(payloadName);
        }
    }
}
