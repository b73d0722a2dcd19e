/*
 * Test doubles for the connector's interfaces: a dictionary-backed settings provider, a file
 * helper that points at a fresh temporary folder, a technology session that logs provider calls,
 * an empty event processor, a tracing session whose start always throws, and an exception policy
 * that keeps what it is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    internal class ConfigStub : Dictionary<string, string>, ITcConfigProvider
    {
        public void Initialize(string fileName)
        {
        }

        public string Get(string key)
        {
            // A missing key yields an empty string instead of a KeyNotFoundException.
            return TryGetValue(key, out string value) ? value : "";
        }
    }

    internal class TempFileAccess : IFileAccessHelper
    {
        /// <summary>
        /// A new GUID folder per instance keeps tests from sharing a log file; the trailing
        /// separator lets folder and file name be joined by plain concatenation, as File does.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public TempFileAccess()
        {
            // Created at once so the storage finds the folder when it writes.
            Directory.CreateDirectory(m_Folder);
        }

        public string File => m_Folder + GetFileName();

        public string GetFileName() => "TcJsonLog.json";

        public string GetFilePath() => m_Folder;
    }

    /// <summary>
    /// Records what the tracing session asks of the technology; processing returns at once.
    /// </summary>
    internal class RecordingTechnologySession : ITechnologySpecificTracingSession
    {
        public List<string> Calls { get; } = new List<string>();

        /// <summary>A provider the technology fails to enable.</summary>
        public string Refused { get; set; }

        /// <summary>
        /// A MemoryStream serves as the disposable session handle.
        /// </summary>
        public IDisposable CreateTracingSession(string sessionName) => new MemoryStream();
        /// <summary>
        /// Records the call, then reports failure only for the provider named in Refused.
        /// </summary>
        public bool EnableProvider(string provider) { Calls.Add("enable " + provider); return provider != Refused; }
        public bool DisableProvider(string provider) { Calls.Add("disable " + provider); return true; }
        public void AddTargetAppEventProcessor(ITargetAppEventProcessor targetAppEventProcessor) { }
        public void StartProcessingTargetAppEvents() { }
        public void StopProcessingTargetAppEvents() { }
    }

    internal class ProcessorStub : ITargetAppEventProcessor
    {
        public void Init() { }
        public void ProcessTargetAppEvent(ITargetAppEvent targetAppEvent) { }
        public void Dispose() { }
    }

    /// <summary>
    /// A tracing session whose start throws, as a session task that faults.
    /// </summary>
    internal class FaultingSession : ITracingSession
    {
        public int Starts;

        public SessionState<StartResultCode> SessionStartedResult { get; } = new SessionState<StartResultCode>();
        public SessionState<StopResultCode> SessionStoppedResult { get; } = new SessionState<StopResultCode>();
        public bool IsSessionRunning => false;
        public bool HasEnabledProviders => false;
        public bool EnableProvider(string provider) => false;
        public bool DisableProvider(string provider) => false;
        /// <summary>
        /// Counts the attempt before throwing, so a test can see how often a start was tried.
        /// </summary>
        public void StartSession() { Starts++; throw new InvalidOperationException("no session"); }
        public void StopSession() { }
    }

    internal class RecordingPolicy : IExceptionHandlingPolicy
    {
        public List<Exception> Handled { get; } = new List<Exception>();

        /// <summary>
        /// Keeps every exception it is given, in order, and rethrows none.
        /// </summary>
        public void HandleExceptions(IEnumerable<Exception> exceptions)
        {
            Handled.AddRange(exceptions);
        }
    }
}
