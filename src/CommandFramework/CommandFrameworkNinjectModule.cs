/*
 * Ninject bindings for the command framework. Both are singletons, so every discoverer fills the
 * one router that also executes the commands.
 */
using Ninject.Modules;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;

namespace Siemens.Welrator.TelemetryConnector.CommandFramework
{
    public class CommandFrameworkNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ICommandRouter>().To(typeof(CommandRouter)).InSingletonScope();
            Bind<ICommandDiscoverer>().To(typeof(CommandDiscoverer)).InSingletonScope();
        }
    }
}
