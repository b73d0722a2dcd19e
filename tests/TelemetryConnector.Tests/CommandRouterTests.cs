/*
 * Checks command dispatch with a recording command that keeps each input it is executed with, so a
 * test can tell which command got which parameter and when. The first test routes parameters by
 * command identifier through a router built by the discoverer, including after a removal. The
 * second runs a message processor over a slow command and checks that stopping waits for the item
 * in progress and leaves the queued one unprocessed.
 */
using System.Collections.Generic;
using System.Threading;
using Siemens.Welrator.TelemetryConnector.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.MessageProcessing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    public class CommandRouterTests
    {
        /// <summary>
        /// Records every input it gets, sleeps for Duration milliseconds to act as slow work, and
        /// only then counts the run in Finished.
        /// </summary>
        private class RecordingCommand : ITcCommand
        {
            public RecordingCommand(TcCommandIdentifiers commandId)
            {
                CommandId = commandId;
            }

            public TcCommandIdentifiers CommandId { get; }

            public List<object> Inputs { get; } = new List<object>();

            public int Duration { get; set; }

            public int Finished;

            public void Execute(ICommandParams commandParam)
            {
                Inputs.Add(commandParam.InputParam);
                // The sleep sits between recording the input and counting the run, so a test can
                // see an execution that has started but not yet ended.
                Thread.Sleep(Duration);
                Finished++;
            }
        }

        [Fact]
        public void RoutesParamsToTheCommandOfTheirIdUntilItIsRemoved()
        {
            var start = new RecordingCommand(TcCommandIdentifiers.StartMonitoringCommand);
            var stop = new RecordingCommand(TcCommandIdentifiers.StopServiceCommand);
            ICommandRouter router = new CommandDiscoverer(new CommandRouter()).DiscoverAllCommand(new ITcCommand[] { start, stop });

            var param = router.CreateCommandParam(TcCommandIdentifiers.StartMonitoringCommand);
            param.InputParam = "go";
            router.Execute(param);
            // No command is registered for ProxyDiscoveryCommand here; the test expects this call
            // not to throw and to reach neither recorder.
            router.Execute(router.CreateCommandParam(TcCommandIdentifiers.ProxyDiscoveryCommand));
            router.Remove(TcCommandIdentifiers.StartMonitoringCommand);
            // After Remove the same identifier must no longer reach start, so start.Inputs stays
            // at the single "go".
            router.Execute(router.CreateCommandParam(TcCommandIdentifiers.StartMonitoringCommand));

            Assert.Equal(TcCommandIdentifiers.StartMonitoringCommand, param.CommandId);
            Assert.Equal(new object[] { "go" }, start.Inputs);
            Assert.Empty(stop.Inputs);
        }

        [Fact]
        public void MessageProcessorStopsOnlyOnceTheMessageBeingProcessedIsDoneAndProcessesNoMore()
        {
            // At 500 ms per item, the first item is still running when Stop is called.
            var tracing = new RecordingCommand(TcCommandIdentifiers.TargetAppTracingSettingChangedCommand) { Duration = 500 };
            var router = new CommandRouter();
            router.Add(tracing);
            var processor = new TcMessageProcessor(router);
            processor.Start();
            processor.AddItemToProcess("first");
            processor.AddItemToProcess("second");
            // One recorded input means the first item has started while "second" is still queued.
            Assert.True(RunningConnector.WaitUntil(() => tracing.Inputs.Count == 1));

            processor.Stop();
            // Stop is expected to block until the running Execute returns, so Finished is already
            // 1 here.
            Assert.Equal(1, tracing.Finished);
            // The pause gives the processor time to pick up the queued "second" if it were still
            // running, before the final check.
            Thread.Sleep(300);
            Assert.Equal(new object[] { "first" }, tracing.Inputs);
        }
    }
}
