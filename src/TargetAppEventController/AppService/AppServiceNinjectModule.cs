/*
 * Registers this service's types with Ninject. A plain request for ITracingSession resolves to a
 * chain of three singletons: TracingSessionStartStopDecorator wraps SessionTaskDecorator, which
 * wraps TracingSession. The controller, processor, access provider and listening catalog are also
 * singletons. The session manager has no scope, so Ninject's default transient scope applies and
 * each resolution gets a fresh manager.
 */
using Ninject;
using Ninject.Modules;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Command;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Tasking;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService
{
    public class AppServiceNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ITargetAppEventProvidingSessionManager>().To(typeof(TargetAppEventProvidingSessionManager));
            #region Session Binding

            Bind<ITargetAppEventProcessor>().To(typeof(TargetAppEventProcessor)).InSingletonScope();
            Bind<ITargetAppTracingController>().To(typeof(TargetAppTracingController)).InSingletonScope();
            // Ninject prefers a matching conditional binding over the unconditional one below.
            // That preference builds the chain: the start/stop decorator receives the task
            // decorator, and the task decorator receives the real session.
            Bind<ITracingSession>().To<TracingSession>().WhenInjectedInto<SessionTaskDecorator>().InSingletonScope();
            Bind<ITracingSession>().To<SessionTaskDecorator>().WhenInjectedInto<TracingSessionStartStopDecorator>().InSingletonScope();

            Bind<ITracingSession>().To<TracingSessionStartStopDecorator>().InSingletonScope();

            #endregion

            Bind<IEventDtoAccessProvider>().To<EventDtoAccessProvider>().InSingletonScope();
            Bind<IListeningCatalog>().To<ListeningCatalog>().InSingletonScope();

            #region CommandHandler Binding

            // Adds the tracing-setting-changed handler to the ITcCommand instances that the
            // container can supply.
            Bind<ITcCommand>().To<TargetAppTracingSettingChangedCommand>();

            #endregion

        }
    }
}
