/*
 * Defines a disposable entry point for tracing a target application that enables providers for one
 * process ID, disables them by that ID, and reports active tracing.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface ITargetAppTracingController: IDisposable
    {
        bool TracingIsActive { get; }

        EnableTargetAppEventProvidingResultCode EnableProvidersForTargetApp(IEnumerable<string> providers, int targetAppProcessID);

        bool DisableProvidersForTargetApp(int targetAppProcessID);
    }
}
