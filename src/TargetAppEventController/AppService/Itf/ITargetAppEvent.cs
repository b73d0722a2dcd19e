/*
 * Describes one event from a target application: its time, source process and provider, event
 * name, and payload values read by name.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface ITargetAppEvent
    {
        DateTime Timestamp { get; }
        int ProcessID { get; }
        string ProviderName { get; }
        string EventName { get; }
        IEnumerable<string> PayloadNames { get; }
        object ExtractPayloadByName(string payloadName);
    }
}
