/*
 * Registers the message server parts with Ninject. The pipe handler and the processor are
 * singletons, so both commands drive the same handler and that handler feeds the one processor.
 * The two commands are added as separate ITcCommand bindings, and a new instance is created on
 * each request.
 */
using Ninject.Modules;
using Siemens.Welrator.TelemetryConnector.Communication.Itf;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.Itf;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.MessageProcessing;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.MessengerCmd;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.NamedPipeServer;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer
{
    public class SettingMessengerNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ITcMessageGateHandler>().To(typeof(TcNamedPipeServerHandler)).InSingletonScope();
            Bind<ITcMessageProcessor>().To(typeof(TcMessageProcessor)).InSingletonScope();
            Bind<ITcCommand>().To(typeof(StartTelemetryConnectorCommand));
            Bind<ITcCommand>().To(typeof(StopTelemetryConnectorCommand));
        }
    }
}
