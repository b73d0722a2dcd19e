/*
 * Builds a Ninject kernel from a fixed set of modules and returns the telemetry connector manager
 * resolved from it. The config provider is resolved first, so a settings load failure is logged
 * and rethrown before anything else is set up. If a service was supplied, it is bound and the
 * monitor module is loaded, then the app service module, and every registered command is passed to
 * the command discoverer. The property runs this once on first read and caches the result, so
 * TcService must be set before that first read.
 */
namespace Siemens.Welrator.TelemetryConnector.DependencyInjector
{
    using System;

    using Ninject;

    using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure;
    using Siemens.Welrator.TelemetryConnector.CommandFramework;
    using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;
    using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
    using Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor;
    using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer;
    using Siemens.Welrator.TelemetryConnector.Infrastructure.Logging;
    using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor;
    using Siemens.Welrator.TelemetryConnector.Manager;
    using Siemens.Welrator.TelemetryConnector.Manager.TcServiceBase;
    using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService;
    using Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure;

    /// <summary>
    ///     TelemetryModulesActivator activates all necessary modules for Telemetry Connector with binding the corresponding classes
    ///     together.
    /// </summary>
    public class TelemetryModulesActivator
    {
        /// <summary>
        /// Created in ActivateModules and kept afterwards, so the container outlives the call that
        /// built it.
        /// </summary>
        private StandardKernel m_StandardKernel;
        private ITelemetryConnectorManager m_TelemetryConnectorInstance;

        /// <summary>
        ///     TC service object is injected inside.
        /// </summary>
        public IStoppableService TcService { get; set; }

        /// <summary>
        ///     Gets activated TelemetryConnector. If not manually activated, then activates everything for default
        /// </summary>
        public ITelemetryConnectorManager GetActivatedTelemetryConnector
        {
            // ActivateModules runs only while the cached instance is null; later reads return the
            // same manager even if TcService changes.
            get { return m_TelemetryConnectorInstance ?? (m_TelemetryConnectorInstance = ActivateModules()); }
            private set { m_TelemetryConnectorInstance = value; }
        }

        private ITelemetryConnectorManager ActivateModules()
        {
            m_StandardKernel = new StandardKernel(
                new InfrastructureNinjectModule(),
                new ETWInfrastructureNinjectModule(),
                new PublicApiNinjectModule(),
                new CommandFrameworkNinjectModule(),
                new SettingMessengerNinjectModule(),
                new AnalyticsClientNinjectModule(),
                new NoLoggingNinjectModule());

            ITcConfigProvider settingProvider;
            try
            {
                // Resolving this first makes settings load errors appear here rather than during
                // later resolutions.
                settingProvider = m_StandardKernel.Get<ITcConfigProvider>();
            }
            catch (Exception)
            {
                Logger.Error("Exception in TelemetryConnector.Infrastructure.DependencyInjector.TelemetryModulesActivator.Activate()");
                Logger.Message("Cannot deserialize the Settings.xml. " + Environment.NewLine + "Please check whether the Settings.xml is at %PROGRAMDATA%/Siemens/Automation/Telemetry/");
                // The bare throw rethrows the original exception with its stack trace after
                // logging.
                throw;
            }

            if (TcService != null)
            {
                // Bound as a constant before the monitor module loads, so that module's
                // resolutions can receive the supplied service.
                m_StandardKernel.Bind<IStoppableService>().ToConstant(TcService).InSingletonScope();
                m_StandardKernel.Load(new MonitorNinjectModule());
            }
            m_StandardKernel.Load(new AppServiceNinjectModule());

            // GetAll collects every ITcCommand binding across all modules loaded so far, including
            // the ones loaded just above.
            m_StandardKernel.Get<ICommandDiscoverer>().DiscoverAllCommand(m_StandardKernel.GetAll<ITcCommand>());

            // Resolved last so that the manager is built only after every module is loaded and the
            // commands are discovered.
            return m_StandardKernel.Get<ITelemetryConnectorManager>();
        }

    }
}
