using System.Collections.Generic;
using Siemens.Welrator.TelemetryConnector.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    public class CommandRouterTests
    {
        private class RecordingCommand : ITcCommand
        {
            public RecordingCommand(TcCommandIdentifiers commandId)
            {
                CommandId = commandId;
            }

            public TcCommandIdentifiers CommandId { get; }

            public List<object> Inputs { get; } = new List<object>();

            public void Execute(ICommandParams commandParam)
            {
                Inputs.Add(commandParam.InputParam);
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
            router.Execute(router.CreateCommandParam(TcCommandIdentifiers.ProxyDiscoveryCommand));
            router.Remove(TcCommandIdentifiers.StartMonitoringCommand);
            router.Execute(router.CreateCommandParam(TcCommandIdentifiers.StartMonitoringCommand));

            Assert.Equal(TcCommandIdentifiers.StartMonitoringCommand, param.CommandId);
            Assert.Equal(new object[] { "go" }, start.Inputs);
            Assert.Empty(stop.Inputs);
        }
    }
}
