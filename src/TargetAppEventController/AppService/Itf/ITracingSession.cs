/*
 * Controls a tracing session that enables and disables providers by name, starts and stops, and
 * exposes the outcome of each.
 */
using System;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface ITracingSession
    {
        /// <summary>
        /// StartSession and StopSession return nothing, so their outcomes are read from these
        /// SessionState holders afterwards.
        /// </summary>
        SessionState<StartResultCode> SessionStartedResult { get; }
        SessionState<StopResultCode> SessionStoppedResult { get; }
        bool IsSessionRunning { get; }
        bool HasEnabledProviders { get; }

        bool EnableProvider(string provider);

        bool DisableProvider(string provider);

        void StartSession();

        void StopSession();
    }

    /// <summary>
    /// Under Flags the values are bit patterns: None 0, AlreadyRunning 1, Running 2, CouldNotStart
    /// 3.
    /// </summary>
    [Flags]
    public enum StartResultCode
    {
        None,
        AlreadyRunning,
        Running = 2,
        CouldNotStart = 3
    }

    public enum StopResultCode
    {
        None,
        Faulted,
        Completed
    }
}
