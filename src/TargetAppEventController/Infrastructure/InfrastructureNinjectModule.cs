/*
 * Registers the infrastructure implementations with Ninject so configuration, file location, drive
 * checks, storage, repository and exception policy are resolved through their interfaces.
 */
using Ninject;
using Ninject.Modules;
using Siemens.Welrator.TelemetryConnector.Communication.Itf;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.ExceptionHandling;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo;
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure
{
    public class InfrastructureNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ITargetAppEventDtoRepo>().To(typeof(JsonTargetAppDtoRepo)).InSingletonScope();
            Bind<IExceptionHandlingPolicy>().To(typeof(LogOnlyExceptionHandlingPolicy)).InSingletonScope();
            // Ninject calls Initialize on TcConfigProvider after creating it, which loads the
            // settings DrivePressureChecker reads in its constructor.
            Bind<ITcConfigProvider>().To(typeof(TcConfigProvider)).InSingletonScope();
            // No scope is given, so each resolution creates a new JsonFileStorage with its own
            // cached item count.
            Bind<IStorage>().To(typeof(JsonFileStorage));
            Bind<IFileAccessHelper>().To(typeof(FileAccessHelper)).InSingletonScope();
            Bind<IDrivePressureChecker>().To(typeof(DrivePressureChecker)).InSingletonScope();
        }
    }
}
