/*
 * Defines the result codes for enabling providers and a disposable manager that enables or
 * disables providers per target process ID.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    /// <summary>
    /// None is 0 and so is the default value; AlreadyEnabled is kept apart from Completed so
    /// callers can tell a repeated enable from a new one.
    /// </summary>
    public enum EnableTargetAppEventProvidingResultCode
    {
        None,
        Faulted,
        Completed,
        AlreadyEnabled
    }

    public interface ITargetAppEventProvidingSessionManager : IDisposable
    {
        EnableTargetAppEventProvidingResultCode EnableProvidersForTargetApp(IEnumerable<string> providers,
                                                                            int targetAppProcessID);

        bool DisableProvidersForTargetApp(int targetAppProcessID);
        bool HasActiveProvidingSessions { get; }

    }
}
