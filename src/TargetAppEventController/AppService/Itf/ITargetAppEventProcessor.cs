/*
 * Defines a disposable event consumer that is set up through Init and then given target app events
 * one at a time.
 */
using System;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface ITargetAppEventProcessor : IDisposable
    {
        void Init();

        void ProcessTargetAppEvent(ITargetAppEvent targetAppEvent);
    }
}
