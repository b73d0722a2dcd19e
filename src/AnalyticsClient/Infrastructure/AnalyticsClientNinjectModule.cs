/*
 * Registers the analytics client's services, commands and data-send conditions with Ninject. Most
 * bindings are singletons, so every consumer shares one instance of the settings, HTTP, registry,
 * registration, proxy and data-sender services. The command bindings and the data-send condition
 * bindings have no scope, so Ninject creates a new object each time one is resolved. Several
 * implementations bound to one interface can be resolved together as a set.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure
{
    using Command;
    using Communication.Itf.CommandFramework;
    using DataSender;
    using DataSender.Command;
    using DataSender.Conditions;
    using DataSender.Connectivity;
    using DataSender.DataSource;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Net.Http;
    using GeneralClientReg;
    using GeneralClientReg.HttpService;
    using GeneralClientReg.HttpService.Interface;
    using GeneralClientReg.Registry;
    using Ninject.Modules;
    using PublicApi;
    using PublicApi.DataSender;
    using TargetAppEventController.AppService.Itf;
    using Util;
    using ClientProvider;
    using ProxyDiscovery;
    using ProxyDiscovery.Command;

    [ExcludeFromCodeCoverage]
    public class AnalyticsClientNinjectModule : NinjectModule
    {
        public override void Load()
        {
            this.Bind<Settings>().ToSelf().InSingletonScope();
            this.Bind<IEncoder>().To<Base64Encoder>().InSingletonScope();
            this.Bind<IHttpService>().To<HttpService>().InSingletonScope();
            this.Bind<IHttpServiceBase>().To<HttpServiceBase>().InSingletonScope();
            this.Bind<ITimeProvider>().To<TimeProvider>().InSingletonScope();
            this.Bind<IKeyGenerator>().To<KeyGenerator>().InSingletonScope();
            this.Bind<IClientRegistrator<ulong, string>>().To<ClientRegistrator>().InSingletonScope();
            this.Bind<IChallengeSolver<ulong, ulong>>().To<ChallengeSolver>().InSingletonScope();
            this.Bind<IRegistryParams>().To<RegistryParams>().InSingletonScope();
            this.Bind<IRegistryManager>().To<RegistryManager>().InSingletonScope();
            this.Bind<IRegistryKeyHandler>().To<RegistryKeyHandler>().InSingletonScope();
            this.Bind<IRegistrySource>().To<RegistrySource>().InSingletonScope();
            this.Bind<IAzureBaseUrl>().To<AzureBaseUrl>().InSingletonScope();
            this.Bind<IJSONSerializer>().To<JSONSerializer>().InSingletonScope();
            // The HttpClient is created once, when Load runs, and handed out as a constant. Every
            // consumer that asks for HttpClient directly gets that same default instance, which
            // ignores any proxy given to the client provider.
            this.Bind<HttpClient>().ToConstant(new HttpClient()).InSingletonScope();
            this.Bind<IHttpClientWrapper>().To<HttpClientWrapper>().InSingletonScope();

            // These five bindings share ITcCommand and have no scope, so resolving all commands
            // yields a fresh instance of each one every time.
            this.Bind<ITcCommand>().To<RegisterClientCommand>();
            this.Bind<ITcCommand>().To<TargetAppEventControllingStateModifiedCommand>();
            this.Bind<ITcCommand>().To<StartDataTransferControllingCommand>();
            this.Bind<ITcCommand>().To<StopDataTransferControllingCommand>();
            this.Bind<ITcCommand>().To<DiscoverProxySettingsCommand>();

            // The connectivity, transfer and sender services are singletons, so any state they
            // keep is shared by all of their users.
            this.Bind<IPinger>().To<Pinger>().InSingletonScope();
            this.Bind<IConnectivityChecker>().To<DataSender.ConnectivityChecker.ConnectivityChecker>().InSingletonScope();
            this.Bind<ITransferController>().To<AzureTransferController>().InSingletonScope();
            this.Bind<IDataSender>().To<AzureDataSender>().InSingletonScope();
            this.Bind<IHttpRequestDecorateeFactory<IList<TargetApplicationEventDto>>>().To<DataSenderDecorateeFactory>().InSingletonScope();
            this.Bind<IHttpRequestDecorateeFactory<bool>>().To<PingerHttpRequestDecorateeFactory>().InSingletonScope();
            this.Bind<CloudSettingsProvider>().ToSelf().InSingletonScope();
            this.Bind<ITokenGenerator>().To<TokenGenerator>().InSingletonScope();
            // Both conditions are bound to IDataSendCondition without a scope; a consumer that
            // resolves all conditions gets a new instance of each and can check them together.
            this.Bind<IDataSendCondition>().To<HasAnyDataToSendCondition>();
            this.Bind<IDataSendCondition>().To<IsClientRegisteredCondition>();
            this.Bind<IProxyDiscoverer>().To<ProxyDiscoverer>().InSingletonScope();
            this.Bind<IHttpClientProvider>().To<HttpClientProvider>().InSingletonScope();
        }
    }
}
