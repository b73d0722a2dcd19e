/*
 * Runs the wrapped HTTP request under the Windows identity named by the proxy settings' UPN.
 * Before the request it creates that identity and impersonates it; afterwards it undoes the
 * impersonation and disposes both objects. The identity and the impersonation context are kept in
 * fields between these steps, so the pre-step and post-step of one request are linked through
 * instance state. If impersonation fails, the error is logged and the request still runs under the
 * current identity.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure
{
    using Communication.Itf.Logging;
    using System;
    using System.Security.Principal;
    using GeneralClientReg.Registry;
     
    internal class HttpRequestImpersonationDecorator : HttpRequestDecorator
    {
        private WindowsImpersonationContext m_WindowsImpersonationContext;
        private WindowsIdentity m_S4u;
        private ProxySettings m_Proxy;
        private ILogger m_Logger;

        public HttpRequestImpersonationDecorator(IHttpRequestDecoratee httpRequestDecoratee, ProxySettings proxy, ILogger logger) : base(httpRequestDecoratee)
        {
            m_Proxy = proxy;
            m_Logger = logger;
        }

        protected override void PreHttpRequest()
        {
            ImpersonateIdentity();
        }

        protected override void PostHttpRequest()
        {
            RevokeImpersonatedIdentity();
        }

        private void ImpersonateIdentity()
        {
            // Impersonation is skipped when there are no proxy settings, when the UPN is not
            // valid, or when an identity from an earlier call is still held.
            if (m_Proxy != null && m_Proxy.HasValidUpn && m_S4u == null)
            {
                m_Logger.LogMessage(Constants.ProxyDiscoverer, Loglevel.Info, $"Impersonation started for {m_Proxy?.ProxyServer}");

                try
                {
                    // If this line or Impersonate throws, the exception is logged at Info level
                    // and swallowed. m_S4u may then be set without a context, and the revoke step
                    // cleans it up.
                    m_S4u = new WindowsIdentity(m_Proxy.Upn);
                    m_WindowsImpersonationContext = m_S4u.Impersonate();
                }
                catch (Exception ex)
                {
                    m_Logger.LogMessage(Constants.ProxyDiscoverer, Loglevel.Info, $"{ex.Message} , {ex.StackTrace}");
                }
            }
        }

        private void RevokeImpersonatedIdentity()
        {
            if (m_WindowsImpersonationContext != null)
            {
                m_Logger.LogMessage(Constants.ProxyDiscoverer, Loglevel.Info, "Revoke Impersonation result, Context");

                try
                {
                    // Undo restores the thread's previous identity. If it fails, the error is
                    // logged and the context is disposed anyway.
                    m_WindowsImpersonationContext.Undo();
                }

                catch (Exception ex)
                {
                    m_Logger.LogMessage(Constants.ProxyDiscoverer, Loglevel.Info, $"{ex.Message} , {ex.StackTrace}");
                }

                m_WindowsImpersonationContext.Dispose();
                m_WindowsImpersonationContext = null;
            }

            // The identity is disposed separately from the context. This also covers the case
            // where the identity was created but Impersonate failed.
            if (m_S4u != null)
            {
                m_Logger.LogMessage(Constants.ProxyDiscoverer, Loglevel.Info, "Revoke Impersonation result, WindowsIdentity");

                m_S4u.Dispose();
                m_S4u = null;
            }
        }
    }
}
