/*
 * Runs a complete connector inside the test process and gives tests ways to reach it from outside.
 * The constructor rewrites the shipped settings file with monitoring switched off and the caller's
 * overrides merged in, then starts the connector; Dispose stops it once and always puts back the
 * file text read at construction. SendToPipe and Emit act as a target application, writing one
 * message to the named pipe or one JSON event as a UDP datagram to the loopback transport, and
 * WaitUntil polls a condition for tests that wait on background threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Diagnostics.Tracing.Session;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ninject;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor;
using Siemens.Welrator.TelemetryConnector.DependencyInjector;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    /// <summary>
    /// The connector as the service joins it (TelemetryModulesActivator), started on an empty event log,
    /// with what a target application does to it: pipe messages and events on the ETW transport.
    /// </summary>
    internal sealed class RunningConnector : IDisposable
    {
        /// <summary>
        /// Full path of the event log, from the helper's folder and file name; the constructor
        /// deletes it unless keepLog is set.
        /// </summary>
        public static readonly string LogFile = new FileAccessHelper().GetFilePath() + new FileAccessHelper().GetFileName();

        /// <summary>
        /// Resolved from the assembly's CodeBase, so it names the _Meta folder beside the connector
        /// assembly that is actually loaded.
        /// </summary>
        private static readonly string s_SettingsFile = Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(TelemetryModulesActivator).Assembly.CodeBase).LocalPath), "_Meta", "TcConfig.json");

        static RunningConnector()
        {
            // every connector of the run keeps thread-pool threads in its loops (pipe, session, monitor, transfer)
            ThreadPool.SetMinThreads(32, 32);
        }

        /// <summary>
        /// Instance field initializers run before the constructor body, so this reads the file
        /// before the constructor overwrites it, and Dispose can restore exactly this text.
        /// </summary>
        private readonly string m_ShippedSettings = File.ReadAllText(s_SettingsFile);
        private bool m_Stopped;

        /// <param name="settings">values that replace the shipped ones while this connector runs</param>
        public RunningConnector(IStoppableService service = null, object settings = null, bool keepLog = false)
        {
            if (!keepLog)
            {
                File.Delete(LogFile);
            }
            // The file is read as a flat object of string values; overrides replace or add keys by
            // name.
            var merged = JsonConvert.DeserializeObject<Dictionary<string, string>>(m_ShippedSettings);
            // the monitor watches the service's own process, which a test host is not: a test that monitors names this process
            merged["PerformanceMonitoringEnabled"] = "false";
            // The tests pass both anonymous objects and a JObject here; each property value is
            // read with the JToken string conversion, and null adds nothing.
            foreach (var setting in JObject.FromObject(settings ?? new object()).Properties())
            {
                merged[setting.Name] = (string)setting.Value;
            }
            // Written before the activator is created so the connector sees the merged values.
            File.WriteAllText(s_SettingsFile, JsonConvert.SerializeObject(merged));
            // Without a service the connector gets a StoppableService that only counts stop
            // requests.
            Activator = new TelemetryModulesActivator { TcService = service ?? new StoppableService() };
            Activator.GetActivatedTelemetryConnector.Start();
        }

        public TelemetryModulesActivator Activator { get; }

        /// <summary>
        /// Reads the activator's private kernel field by reflection so tests can resolve connector
        /// parts; renaming that field breaks every caller.
        /// </summary>
        public IKernel Kernel => (IKernel)typeof(TelemetryModulesActivator)
            .GetField("m_StandardKernel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Activator);

        public static void SendToPipe(object message, int connectTimeout = 5000, int waitAfter = 2000)
        {
            using (var pipe = new NamedPipeClientStream(".", "TelemetryConnectorPipe", PipeDirection.Out))
            {
                pipe.Connect(connectTimeout);
                // A string is sent as it is, anything else as its JSON serialization, both in
                // UTF-8.
                byte[] bytes = Encoding.UTF8.GetBytes(message as string ?? JsonConvert.SerializeObject(message));
                pipe.Write(bytes, 0, bytes.Length);
            }
            // the server takes one message per connection, then listens anew
            Thread.Sleep(waitAfter);
        }

        /// <summary>
        /// UDP gives no delivery confirmation, so tests watch for the event's effect with
        /// WaitUntil.
        /// </summary>
        public static void Emit(int processId, string provider, string eventName, object payload)
        {
            using (var udp = new UdpClient())
            {
                byte[] datagram = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                {
                    ProviderName = provider, EventName = eventName, ProcessID = processId, TimeStamp = DateTime.UtcNow, Payload = payload
                }));
                udp.Send(datagram, datagram.Length, "127.0.0.1", LoopbackTransport.Port);
            }
        }

        /// <summary>
        /// Checks the condition first, so it returns true at once if it already holds; otherwise it
        /// polls every 50 ms and returns false once more than the given milliseconds have passed,
        /// 10 seconds by default.
        /// </summary>
        public static bool WaitUntil(Func<bool> condition, int milliseconds = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        public void Stop()
        {
            // Lets a test stop the connector explicitly and still leave it inside a using block,
            // whose Dispose then does not stop it again.
            if (!m_Stopped)
            {
                m_Stopped = true;
                Activator.GetActivatedTelemetryConnector.Stop();
            }
        }

        public void Dispose()
        {
            try
            {
                Stop();
            }
            finally
            {
                // In finally so the shipped settings come back even when stopping throws, and
                // later tests start from the original file.
                File.WriteAllText(s_SettingsFile, m_ShippedSettings);
            }
        }
    }

    /// <summary>
    /// ServiceName can be set to choose the process the monitor watches; stop requests are only
    /// counted.
    /// </summary>
    internal class StoppableService : IStoppableService
    {
        public string ServiceName { get; set; } = "TelemetryConnector";

        public int StopRequests;

        public void InitiateStop()
        {
            // Interlocked because stop requests can come from connector threads while a test reads
            // the count.
            Interlocked.Increment(ref StopRequests);
        }
    }
}
