/*
 * Test doubles for the analytics client. Backend runs the local analytics server on a free
 * loopback port and clears the client's credential registry key before and after use. The stubs
 * replace HTTP, the registry, the clock, tracing and connectivity with in-memory versions that
 * tests fill or trigger by hand. CountingPinger and BatchRecorder count pings and record batch
 * sizes instead of using the network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Connectivity;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    /// <summary>
    /// The analytics backend stand-in on a free local port, and the registry the client keeps its credentials in.
    /// </summary>
    internal sealed class Backend : IDisposable
    {
        /// <summary>
        /// Taken from the client's own RegistryParams, so tests clear and read exactly the key the
        /// client writes to.
        /// </summary>
        public static readonly string CredentialsKey = new RegistryParams().BaseRegistryPath;

        public Backend()
        {
            // Binding to port 0 makes the system choose a free port, which is read back and
            // released for the server to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Server output is discarded; tests inspect Requests, Clients and Batches instead.
            Server = new AnalyticsBackend(Port, _ => { });
            Server.Start();
            // Removing leftover credentials makes the client register anew; false means a missing
            // key is no error.
            Registry.LocalMachine.DeleteSubKeyTree(CredentialsKey, false);
        }

        public int Port { get; }

        public AnalyticsBackend Server { get; }

        /// <summary>
        /// Settings pointing the client at this server under the given host name; with a host that
        /// never resolves, requests can only arrive through a proxy on this port.
        /// </summary>
        public object SettingsFor(string host) => new { AzureBaseUrl = $"http://{host}:{Port}/", HostToPing = $"http://{host}:{Port}/ping" };

        /// <summary>
        /// Each entry ends with a space and the path, so this counts requests to exactly that path.
        /// </summary>
        public int RequestsTo(string path) => Server.Requests.Count(r => r.EndsWith(" " + path));

        /// <summary>
        /// Null when the key or the value is missing, so tests can assert absence.
        /// </summary>
        public static string Credential(string name) => Registry.LocalMachine.OpenSubKey(CredentialsKey)?.GetValue(name) as string;

        public void Dispose()
        {
            Server.Stop();
            Registry.LocalMachine.DeleteSubKeyTree(CredentialsKey, false);
        }
    }

    /// <summary>
    /// Answers each POST with the next queued status and object and records the payload; an empty
    /// queue makes Dequeue throw, and an answer of the wrong type fails the cast.
    /// </summary>
    internal class HttpServiceStub : IHttpService
    {
        public Queue<(HttpStatusCode, object)> Answers { get; } = new Queue<(HttpStatusCode, object)>();
        public List<object> Posted { get; } = new List<object>();

        public HttpResponseMediator<T> SendPost<T>(string endpoint, object payload)
        {
            Posted.Add(payload);
            var (status, answer) = Answers.Dequeue();
            return new HttpResponseMediator<T>((T)answer, status);
        }

        public HttpResponseMediator<T> SendGet<T>(string endpoint, object payload) => throw new NotSupportedException();
        public HttpResponseMediator<T> SendPut<T>(string endpoint, object payload) => throw new NotSupportedException();
        public HttpResponseMediator<T> SendDelete<T>(string endpoint) => throw new NotSupportedException();
    }

    /// <summary>
    /// The dictionary itself holds the entries, so tests seed values, Clear them or assert Empty
    /// directly.
    /// </summary>
    internal class RegistryManagerStub : Dictionary<RegData, string>, IRegistryManager
    {
        public IRegistryParams RegistryParams => null;
        public void ChangeRegistryLocation(RegistryLocation location) { }
        public bool DeleteEntry() { Clear(); return true; }
        public bool CreateEntry(RegData credentialKeyType, string value) { this[credentialKeyType] = value; return true; }
        public string GetValue(RegData credentialKeyType) => TryGetValue(credentialKeyType, out string value) ? value : null;
        public IEnumerable<ProxySettings> GetProxySettings() => Enumerable.Empty<ProxySettings>();
    }

    /// <summary>
    /// Returns the set string whatever format is asked for, so tests fix today's date.
    /// </summary>
    internal class TimeProviderStub : ITimeProvider
    {
        public string Today { get; set; }
        public string TodayAsString(string format) => Today;
    }

    /// <summary>
    /// Tests set TracingIsActive; enabling reports None and disabling reports false without doing
    /// anything.
    /// </summary>
    internal class TracingControllerStub : ITargetAppTracingController
    {
        public bool TracingIsActive { get; set; }
        public EnableTargetAppEventProvidingResultCode EnableProvidersForTargetApp(IEnumerable<string> providers, int targetAppProcessID) => EnableTargetAppEventProvidingResultCode.None;
        public bool DisableProvidersForTargetApp(int targetAppProcessID) => false;
        public void Dispose() { }
    }

    /// <summary>
    /// Counts start and stop calls and raises its events only when a test calls Establish or Lose,
    /// so connection changes happen exactly when the test wants.
    /// </summary>
    internal class ConnectivityCheckerStub : IConnectivityChecker
    {
        public event EventHandler ConnectionLost;
        public event EventHandler ConnectionEstablished;
        public int Starts;
        public int Stops;

        public Task StartConnectionChecking() { Starts++; return Task.CompletedTask; }
        public bool StopConnectionChecking() { Stops++; return false; }
        public void Establish() => ConnectionEstablished?.Invoke(this, EventArgs.Empty);
        public void Lose() => ConnectionLost?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Counts the pings; the network is always there.</summary>
    internal class CountingPinger : IPinger
    {
        /// <summary>
        /// A field so Interlocked can increment it; the checking loop writes it while the test
        /// reads it.
        /// </summary>
        public int Pings;

        public void CheckNetwork() => Interlocked.Increment(ref Pings);
        public bool IsConnectedToInternet() => true;
        public bool HasGoodResponseTime(long responseThresholdMillis) => true;
    }

    /// <summary>Sends a batch by recording its size.</summary>
    internal class BatchRecorder : IHttpRequestDecorateeFactory<IList<TargetApplicationEventDto>>, IHttpRequestDecoratee
    {
        public List<int> Batches { get; } = new List<int>();
        /// <summary>
        /// Holds the batch from the last Create, so Create must come before each SendHttpRequest.
        /// </summary>
        private IList<TargetApplicationEventDto> m_Batch;

        public IHttpRequestDecoratee Create(IList<TargetApplicationEventDto> argument) { m_Batch = argument; return this; }

        public bool SendHttpRequest()
        {
            // Adds under a lock, since sends arrive from the controller's loop threads.
            lock (Batches) { Batches.Add(m_Batch.Count); }
            return true;
        }
    }
}
