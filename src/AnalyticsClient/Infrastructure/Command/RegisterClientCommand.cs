/*
 * A command that registers this client at most once. When executed, it first asks the registrator
 * whether registration has already happened, so running it again does nothing. The command
 * parameters are ignored.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Command
{
    using Communication.Itf.CommandFramework;
    using Communication.Itf.Logging;
    using PublicApi;

    internal class RegisterClientCommand : ITcCommand
    {
        public TcCommandIdentifiers CommandId { get; private set; }

        private IClientRegistrator<ulong, string> m_ClientRegistrator;

        public RegisterClientCommand(IClientRegistrator<ulong, string> clientRegistrator)
        {
            m_ClientRegistrator = clientRegistrator;
            CommandId = TcCommandIdentifiers.RegisterClientCommand;
        }

        public void Execute(ICommandParams commandParam)
        {
           if (!m_ClientRegistrator.isClientAlreadyRegistered()) 
            {
                m_ClientRegistrator.RegisterClient();
            }           
        }
    }
}
