/*
 * Tests for the connector's tracing path. One end-to-end test sends commands through a running
 * connector's pipe and reads back the JSON-lines log file. The unit tests build the listening
 * catalog, the tracing session, the session manager and the start/stop decorators directly around
 * stub technologies and policies, and assert on their results and recorded calls.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Siemens.Welrator.TelemetryConnector.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Infrastructure.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Tasking;
using Xunit;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    public class TracingTests
    {
        [Fact]
        public void EventsOfTheEnabledProvidersOfATargetAppAreStoredAsJsonLines()
        {
            using (var connector = new RunningConnector())
            {
                // A string that is not a message and an enable command without Data go first. The
                // later enable must still start the session, so neither input may stop the pipe
                // from handling further commands.
                RunningConnector.SendToPipe("not a message");
                RunningConnector.SendToPipe(new { CommandId = "tcTelemetryEnabled", TargetAppInstanceId = 4711 });
                RunningConnector.SendToPipe(new { CommandId = "tcTelemetryEnabled", TargetAppInstanceId = 4711, Data = new { eventSources = "ProvA,ProvB" } });
                // The test polls the session resolved from the connector's kernel, so this must be
                // the same instance that the pipe commands start and stop.
                var session = connector.Kernel.Get<ITracingSession>();
                Assert.True(RunningConnector.WaitUntil(() => session.IsSessionRunning));

                // ProvC was never requested and process 4712 never enabled anything, so these two
                // events must be filtered out before the two expected ones arrive.
                RunningConnector.Emit(4711, "ProvC", "NotAskedFor", new { });
                RunningConnector.Emit(4712, "ProvA", "OtherProcess", new { });
                RunningConnector.Emit(4711, "ProvA", "Started", new { Project = "P1", Count = 3 });
                RunningConnector.Emit(4711, "ProvB", "Saved", new { Ratio = 0.5 });
                // Waiting for exactly two lines shows that the two filtered events produced no
                // output.
                Assert.True(RunningConnector.WaitUntil(() => File.Exists(RunningConnector.LogFile) && File.ReadAllLines(RunningConnector.LogFile).Length == 2));
                RunningConnector.SendToPipe(new { CommandId = "tcTelemetryDisabled", TargetAppInstanceId = 4711 });
                Assert.True(RunningConnector.WaitUntil(() => !session.IsSessionRunning));

                // Each line parses as its own JSON object. The event's payload properties sit at
                // top level beside event, eventSource, processId and timestamp.
                var events = File.ReadAllLines(RunningConnector.LogFile).Select(JObject.Parse).ToList();
                Assert.Equal(new[] { "Started", "Saved" }, events.Select(e => (string)e["event"]));
                Assert.Equal(new[] { "ProvA", "ProvB" }, events.Select(e => (string)e["eventSource"]));
                Assert.All(events, e => Assert.Equal(4711, (int)e["processId"]));
                Assert.Equal("P1", (string)events[0]["Project"]);
                Assert.Equal(3, (int)events[0]["Count"]);
                Assert.Equal(0.5, (double)events[1]["Ratio"]);
                Assert.NotNull(events[1]["timestamp"]);
            }
        }

        [Fact]
        public void CatalogLetsThroughOnlyTheProvidersRegisteredForAProcess()
        {
            var catalog = new ListeningCatalog();
            catalog.RegisterItem(new ListeningInfo { ProcessID = 1, IsEnabling = true, ProviderNames = new[] { "A" } });
            // InitCatalog drops the registration made before it, so provider A for process 1 is
            // rejected afterwards.
            catalog.InitCatalog();
            Assert.False(catalog.CheckProcessAndProviderByCatalog("A", 1));

            catalog.RegisterItem(new ListeningInfo { ProcessID = 1, IsEnabling = true, ProviderNames = new[] { "A", "B" } });
            catalog.RegisterItem(new ListeningInfo { ProcessID = 2, IsEnabling = true, ProviderNames = new[] { "A" } });
            Assert.True(catalog.CheckProcessAndProviderByCatalog("B", 1));
            // Process 2 registered only A, so B is rejected for it even though process 1 allows B.
            Assert.False(catalog.CheckProcessAndProviderByCatalog("B", 2));

            // A second enabling registration replaces the process's earlier list rather than
            // extending it, so A for process 2 fails afterwards. A disabling registration removes
            // process 1 entirely.
            catalog.RegisterItem(new ListeningInfo { ProcessID = 2, IsEnabling = true, ProviderNames = new[] { "B" } });
            catalog.RegisterItem(new ListeningInfo { ProcessID = 1, IsEnabling = false });
            Assert.False(catalog.CheckProcessAndProviderByCatalog("A", 1));
            Assert.False(catalog.CheckProcessAndProviderByCatalog("A", 2));
            Assert.True(catalog.CheckProcessAndProviderByCatalog("B", 2));
        }

        [Fact]
        public void ProviderEnabledForTwoTargetAppsStaysEnabledUntilBothDisableIt()
        {
            var technology = new RecordingTechnologySession();
            var session = new TracingSession(new ProcessorStub(), technology, null);
            // Enabling before StartSession fails.
            Assert.False(session.EnableProvider("A"));

            session.StartSession();
            // The provider is counted per enable. Two enables and one disable reach the technology
            // as a single enable and no disable.
            Assert.True(session.EnableProvider("A"));
            Assert.True(session.EnableProvider("A"));
            session.DisableProvider("A");
            Assert.Equal(new[] { "enable A" }, technology.Calls);
            Assert.True(session.HasEnabledProviders);

            // The count reaches zero here, so the disable is passed to the technology.
            session.DisableProvider("A");
            Assert.Equal(new[] { "enable A", "disable A" }, technology.Calls);
            Assert.False(session.HasEnabledProviders);

            session.StopSession();
            Assert.Equal(StartResultCode.None, session.SessionStartedResult.ResultCode);
            Assert.Equal(StopResultCode.Completed, session.SessionStoppedResult.ResultCode);
        }

        [Fact]
        public void ProviderTheTechnologyRefusesFaultsTheTargetAppsEnableAndLeavesNoProviderEnabled()
        {
            // The technology refuses B. The whole request for the target app faults, and A, which
            // had already succeeded, must not stay enabled.
            var technology = new RecordingTechnologySession { Refused = "B" };
            var session = new TracingSession(new ProcessorStub(), technology, null);
            var manager = new TargetAppEventProvidingSessionManager(session, new ListeningCatalog(), new NoLogger());
            session.StartSession();

            Assert.Equal(EnableTargetAppEventProvidingResultCode.Faulted, manager.EnableProvidersForTargetApp(new[] { "A", "B" }, 4711));
            Assert.False(session.HasEnabledProviders);
            Assert.False(manager.HasActiveProvidingSessions);
        }

        [Fact]
        public void FaultedSessionTaskReadsCouldNotStartThenFaultedAndIsNotStartedAgain()
        {
            var faulting = new FaultingSession();
            var policy = new RecordingPolicy();
            // The start/stop decorator wraps the task decorator, which wraps the failing session.
            // Both report to the same policy.
            var task = new SessionTaskDecorator(faulting, policy, null);
            var decorator = new TracingSessionStartStopDecorator(task, policy, null, new CommandRouter());

            // The first enable starts the session implicitly. The start fails, the enable returns
            // false, and the policy receives exactly one exception.
            Assert.False(decorator.EnableProvider("A"));
            Assert.Equal(StartResultCode.CouldNotStart, decorator.SessionStartedResult.ResultCode);
            Assert.Equal("no session", policy.Handled.Single().Message);

            // A later enable does not try to start again, so the session still counts one start.
            Assert.False(decorator.EnableProvider("B"));
            Assert.Equal(1, faulting.Starts);

            // Stopping through the inner task decorator is visible as Faulted on the outer
            // decorator's stop result.
            task.StopSession();
            Assert.Equal(StopResultCode.Faulted, decorator.SessionStoppedResult.ResultCode);
        }
    }
}
