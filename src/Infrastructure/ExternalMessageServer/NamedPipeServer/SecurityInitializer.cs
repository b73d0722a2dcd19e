/*
 * Builds the named pipe's access control once, granting every authenticated user read and write
 * access.
 */
using System;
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

        /// <summary>
        /// The first call on Windows builds the object, and later calls return that same instance,
        /// so each recreated pipe gets the same rule.
        /// </summary>
        public PipeSecurity Set()
        {
            // no pipe ACLs off Windows: the pipe is created without one
            if (m_PipeSecurity is null && Environment.OSVersion.Platform == PlatformID.Win32NT)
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
