using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.NamedPipeServer
{
    internal class SecurityInitializer
    {
        private PipeSecurity m_PipeSecurity;
        private PipeAccessRule m_PipeAccessRule;
        private SecurityIdentifier m_SecurityIdentifier;

        public PipeSecurity Set()
        {
            if (m_PipeSecurity is null)
            {
                m_PipeSecurity = new PipeSecurity();
                m_SecurityIdentifier = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
                m_PipeAccessRule = new PipeAccessRule(m_SecurityIdentifier, PipeAccessRights.ReadWrite, AccessControlType.Allow);
                m_PipeSecurity.SetAccessRule(m_PipeAccessRule);
            }

            return m_PipeSecurity;
        }
    }
}
