/*
 * Registers Ninject bindings so the manager interface resolves to the concrete manager and command
 * requests resolve to the stop-service command.
 */
using Ninject.Modules;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Manager.StopServiceCmd;
using Siemens.Welrator.TelemetryConnector.Manager.TcServiceBase;

namespace Siemens.Welrator.TelemetryConnector.Manager
{
    public class PublicApiNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ITelemetryConnectorManager>().To(typeof(TelemetryConnectorManager));
            // The kernel must also be able to resolve an IStoppableService, which
            // StopServiceCommand's constructor requires.
            Bind<ITcCommand>().To<StopServiceCommand>();
        }
    }
}
