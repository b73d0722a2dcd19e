using System;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Xunit;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    public class TelemetryModulesActivatorTests
    {
        [Fact]
        public void StartedConnectorTakesTracingSettingsOverThePipeAndStopsListeningOnStop()
        {
            using (var connector = new RunningConnector())
            {
                // Skip(1) leaves out the enum's first value; every other identifier is expected to
                // have exactly one bound command, compared in enum order.
                var everyCommand = Enum.GetValues(typeof(TcCommandIdentifiers)).Cast<TcCommandIdentifiers>().Skip(1);
                Assert.Equal(everyCommand, connector.Kernel.GetAll<ITcCommand>().Select(c => c.CommandId).OrderBy(id => id));

                RunningConnector.SendToPipe(new { CommandId = "tcTelemetryEnabled", TargetAppInstanceId = 4711, Data = new { eventSources = "ProvA,ProvB" } });
                var controller = connector.Kernel.Get<ITargetAppTracingController>();
                var session = connector.Kernel.Get<ITracingSession>();
                var catalog = connector.Kernel.Get<IListeningCatalog>();
                // The catalog is checked per provider and instance id: ProvB is expected for 4711
                // but not for 4712.
                Assert.True(RunningConnector.WaitUntil(() => session.IsSessionRunning && catalog.CheckProcessAndProviderByCatalog("ProvB", 4711)));
                Assert.True(controller.TracingIsActive);
                Assert.False(catalog.CheckProcessAndProviderByCatalog("ProvB", 4712));

                connector.Stop();
                Assert.False(controller.TracingIsActive);
                // After Stop the pipe server no longer listens, so connecting is expected to fail
                // within the 300 ms timeout.
                Assert.ThrowsAny<Exception>(() => RunningConnector.SendToPipe("{}", 300));
            }
        }

        [Fact]
        public void StopRightAfterATargetAppSwitchedTracingOffLeavesNeitherTracingNorTransferRunning()
        {
            using (var backend = new Backend())
            {
                var settings = JObject.FromObject(backend.SettingsFor("127.0.0.1"));
                // A 200 ms check interval gives several pings within each one-second window below.
                settings["ConnectionCheckIntervalMS"] = "200";
                using (var connector = new RunningConnector(settings: settings))
                {
                    RunningConnector.SendToPipe(new { CommandId = "tcTelemetryEnabled", TargetAppInstanceId = 4711, Data = new { eventSources = "ProvA" } });
                    var session = connector.Kernel.Get<ITracingSession>();
                    Assert.True(RunningConnector.WaitUntil(() => session.IsSessionRunning));

                    // With waitAfter 0, Stop follows the disabling message at once while the
                    // connector may still be handling it.
                    RunningConnector.SendToPipe(new { CommandId = "tcTelemetryDisabled", TargetAppInstanceId = 4711 }, waitAfter: 0);
                    connector.Stop();
                    Assert.False(session.IsSessionRunning);
                    Assert.False(connector.Kernel.Get<ITargetAppTracingController>().TracingIsActive);

                    // a ping already on its way at the stop is answered; after it the connectivity checking sends none
                    Thread.Sleep(1000);
                    int pings = backend.RequestsTo("/ping");
                    Thread.Sleep(1000);
                    Assert.Equal(pings, backend.RequestsTo("/ping"));
                }
            }
        }
    }
}
