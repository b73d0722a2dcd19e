/*
 * Base class for factories that build one HTTP request object from an argument. The request is
 * wrapped in a decorator only when the client provider's proxy settings ask for impersonation.
 * Subclasses supply both the plain request and its wrapper.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure
{
    using ClientProvider;
    
    internal abstract class HttpRequestDecorateeFactoryBase<T> : IHttpRequestDecorateeFactory<T>
    {
        private IHttpClientProvider m_ClientProvider;

        public HttpRequestDecorateeFactoryBase(IHttpClientProvider clientProvider)
        {
            m_ClientProvider = clientProvider;
        }

        public IHttpRequestDecoratee Create(T argument)
        {
            IHttpRequestDecoratee httpRequestDecoratee = this.GetDecoratee(argument);

            // The settings are read again on every Create call, so settings initialised later
            // affect later requests. When no settings exist yet, the plain request is returned.
            if (m_ClientProvider.ProxySettings != null && m_ClientProvider.ProxySettings.NeedsImpersonation)
            {
                httpRequestDecoratee = this.GetDecorator(httpRequestDecoratee);
            }

            return httpRequestDecoratee;
        }

        protected abstract IHttpRequestDecoratee GetDecoratee(T argument);

        protected abstract IHttpRequestDecoratee GetDecorator(IHttpRequestDecoratee decoratee);
    }
}
