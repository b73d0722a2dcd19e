/*
 * Registers the performance-monitoring types with the Ninject kernel. Service name lookup, the
 * data processor, settings and the mapping helper are singletons, so one instance of each is
 * shared per kernel; the other bindings create a new instance on each resolution. Calculators,
 * checkers and processor jobs are registered several times under one service type and told apart
 * by name. WithConstructorArgument fixes the data source or counter type each named instance is
 * built for. Jobs pick their calculator by that same name, for example [Named("CPU")] in
 * CPUTimeProcessorJob.
 */
using Ninject.Modules;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Command;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Settings;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util.Settings;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Processors;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor
{
    [ExcludeFromCodeCoverage]
    public class MonitorNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IServiceNameHelper>().To<ServiceNameHelper>().InSingletonScope();
            Bind<IPerformanceDataProcessor>().To<SimpleDataProcessor>().InSingletonScope();
            // Singleton scope means every consumer shares one JSONSettings, so its lazily parsed
            // values are loaded once and then reused.
            Bind<ISettings>().To<JSONSettings>().InSingletonScope();
            Bind<MappingHelper>().ToSelf().InSingletonScope();

            //PercentChangeCalculators: I/O, CPU Usage, Memory
            Bind<PercentChangeCalculator>().ToSelf()
                .Named(DataSource.IO.ToString())
                .WithConstructorArgument("source", DataSource.IO);

            // Names come from the enum's ToString, so DataSource.CPU registers as "CPU", the name
            // CPUTimeProcessorJob requests; being unscoped, each injection gets a new calculator
            // instance.
            Bind<PercentChangeCalculator>().ToSelf()
                .Named(DataSource.CPU.ToString())
                .WithConstructorArgument("source", DataSource.CPU);

            Bind<PercentChangeCalculator>().ToSelf()
                .Named(DataSource.Memory.ToString())
                .WithConstructorArgument("source", DataSource.Memory);

            // Unscoped binding: each resolution creates a new DataCollectorManager.
            Bind<IDataCollectorManager>().To<DataCollectorManager>();


            //Continous performance checkers
            Bind<IContinousPerformanceChecker>().To<ContinousPerformanceChecker>()
                .Named("memoryUsageChecker")
                .WithConstructorArgument("type", CounterType.PrivateBytes);

            // The "type" argument fixes which counter each named checker watches, so a consumer
            // gets a specific checker by asking for its name.
            Bind<IContinousPerformanceChecker>().To<ContinousPerformanceChecker>()
                .Named("cpuUsageChecker")
                .WithConstructorArgument("type", CounterType.ProcessCPUTime);

            Bind<IContinousPerformanceChecker>().To<ContinousPerformanceChecker>()
                .Named("ioUsageChecker")
                .WithConstructorArgument("type", CounterType.IOCount);

            Bind<IDataCollector>().To<PerformanceDataCollector>();

            //Bind data processor jobs with name
            Bind<IDataProcessorJob>().To<IOCountAbsoluteLimitProcessorJob>().Named("AbsoluteIOCountProcessor");
            // MappingHelper selects the absolute-limit job for CounterType.IOCount, not this
            // percent-threshold one.
            Bind<IDataProcessorJob>().To<IOCountPercentThresholdProcessorJob>().Named("PercentIOCountProcessor");
            Bind<IDataProcessorJob>().To<MemoryProcessorJob>().Named("MemoryProcessor");
            Bind<IDataProcessorJob>().To<CPUTimeProcessorJob>().Named("CPUTimeProcessor");

            // Binds StartMonitoringCommand under the general command interface ITcCommand.
            Bind<ITcCommand>().To(typeof(StartMonitoringCommand));
        }
    }
}
