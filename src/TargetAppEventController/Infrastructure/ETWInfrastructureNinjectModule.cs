/*
 * Binds the tracing session abstraction to the ETW session as a singleton, so every consumer
 * shares the one session that CreateTracingSession stores.
 */
using Ninject.Modules;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.ETW;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure
{
    public class ETWInfrastructureNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ITechnologySpecificTracingSession>().To(typeof(EtwTracingSession)).InSingletonScope();
        }
    }
}
