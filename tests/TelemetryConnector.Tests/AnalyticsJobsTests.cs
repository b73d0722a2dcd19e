/*
 * End-to-end tests that run the whole connector against the local analytics server. They check
 * that registration happens once, is remembered in the registry and is skipped when the client is
 * disabled. They check that stored events are uploaded in order and in batches when tracing stops.
 * They check that registration falls back to a user's proxy when the host can't be reached.
 */
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Xunit;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    public class AnalyticsJobsTests
    {
        [Fact]
        public void RegistersOnceWhenTheRegistryHoldsNoCredentialsAndNotAtAllWhenDisabled()
        {
            using (var backend = new Backend())
            {
                // Backend emptied the registry, so this run registers; the server's only client
                // must match the three stored values.
                using (new RunningConnector(settings: backend.SettingsFor("127.0.0.1")))
                {
                    var client = backend.Server.Clients.Single();
                    Assert.Equal(client.Key, Backend.Credential("Client_ID"));
                    Assert.Equal(client.Value.SASKey, Backend.Credential("SAS_Key"));
                    Assert.Equal(client.Value.QueuePath, Backend.Credential("Queue_Path"));
                }
                using (new RunningConnector(settings: backend.SettingsFor("127.0.0.1")))
                {
                    // Two register requests in all, the challenge and the solution of the first
                    // run; the second run finds credentials and sends none.
                    Assert.Equal(2, backend.RequestsTo("/register"));
                }

                Registry.LocalMachine.DeleteSubKeyTree(Backend.CredentialsKey);
                var disabled = JObject.FromObject(backend.SettingsFor("127.0.0.1"));
                disabled["EnableAnalyticsClient"] = "false";
                // Snapshot of every request so far, pings included; the disabled run must add none
                // and store no credentials.
                int requests = backend.Server.Requests.Count;
                using (new RunningConnector(settings: disabled))
                {
                    Assert.Equal(requests, backend.Server.Requests.Count);
                    Assert.Null(Backend.Credential("Client_ID"));
                }
            }
        }

        [Fact]
        public void UploadsTheStoredEventsInBatchesWhenTracingStops()
        {
            using (var backend = new Backend())
            {
                var settings = JObject.FromObject(backend.SettingsFor("127.0.0.1"));
                // Batch size two, so the five events go up as 2, 2 and 1.
                settings["BaseEventCountToSend"] = "2";
                using (var connector = new RunningConnector(settings: settings))
                {
                    RunningConnector.SendToPipe(new { CommandId = "tcTelemetryEnabled", TargetAppInstanceId = 4711, Data = new { eventSources = "ProvA" } });
                    var session = connector.Kernel.Get<ITracingSession>();
                    // Wait until the enable command has started the session before emitting.
                    Assert.True(RunningConnector.WaitUntil(() => session.IsSessionRunning));
                    for (int i = 1; i <= 5; i++)
                    {
                        RunningConnector.Emit(4711, "ProvA", "Event" + i, new { Sequence = i });
                    }
                    // While tracing is active, events are only written to the log file, one line
                    // each, and nothing reaches the server.
                    Assert.True(RunningConnector.WaitUntil(() => File.Exists(RunningConnector.LogFile) && File.ReadAllLines(RunningConnector.LogFile).Length == 5));
                    Assert.Empty(backend.Server.Batches);

                    RunningConnector.SendToPipe(new { CommandId = "tcTelemetryDisabled", TargetAppInstanceId = 4711 });
                    // Disabling tracing triggers the upload; the log file is gone once all three
                    // batches arrived.
                    Assert.True(RunningConnector.WaitUntil(() => backend.Server.Batches.Count == 3 && !File.Exists(RunningConnector.LogFile)));
                    Assert.Equal(new[] { 2, 2, 1 }, backend.Server.Batches.Select(b => b["data"].Count()));
                    Assert.Equal(Enumerable.Range(1, 5), backend.Server.Batches.SelectMany(b => b["data"]).Select(e => (int)e["Sequence"]));
                }
            }
        }

        [Fact]
        public void RegistersThroughTheProxyOfAUserWhenTheHostCantBeReachedDirectly()
        {
            const string userSettings = @"S-1-5-21-4711\Software\Microsoft\Windows\CurrentVersion\Internet Settings";
            using (var backend = new Backend())
            {
                try
                {
                    using (var proxy = Registry.Users.CreateSubKey(userSettings))
                    {
                        proxy.SetValue("ProxyEnable", 1, RegistryValueKind.DWord);
                        proxy.SetValue("ProxyServer", "127.0.0.1:" + backend.Port);
                        proxy.SetValue("ProxyOverride", "<local>");
                    }
                    // The .invalid name never resolves, so registration can only succeed through
                    // the proxy on the backend's port.
                    using (new RunningConnector(settings: backend.SettingsFor("analytics.invalid")))
                    {
                        // The server saw the original host name, so the request came through it as
                        // a proxy.
                        Assert.Contains("POST analytics.invalid /register", backend.Server.Requests);
                        Assert.Equal(backend.Server.Clients.Single().Key, Backend.Credential("Client_ID"));
                        Assert.StartsWith($"http://analytics.invalid:{backend.Port}/queue/", Backend.Credential("Queue_Path"));
                    }
                }
                finally
                {
                    Registry.Users.DeleteSubKeyTree("S-1-5-21-4711", false);
                }
            }
        }
    }
}
