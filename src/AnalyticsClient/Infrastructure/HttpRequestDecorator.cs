/*
 * Base decorator that runs a pre-step, forwards SendHttpRequest to the wrapped request, and then
 * runs a post-step. Subclasses fill in the two steps.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure
{
    using System;

    internal abstract class HttpRequestDecorator : IHttpRequestDecoratee
    {
        private IHttpRequestDecoratee m_HttpRequestDecoratee;

        public HttpRequestDecorator(IHttpRequestDecoratee httpRequestDecoratee)
        {
            // A null wrapped request is rejected here, so SendHttpRequest can forward the call
            // without checking for null.
            if (httpRequestDecoratee == null)
            {
                throw new ArgumentNullException("httpRequestDecoratee");
            }

            m_HttpRequestDecoratee = httpRequestDecoratee;
        }

        public bool SendHttpRequest()
        {
            bool success = false;

            try
            {
                PreHttpRequest();
                success = m_HttpRequestDecoratee.SendHttpRequest();
            }
            finally
            {
                // Because this runs in finally, the post-step also runs when the pre-step or the
                // wrapped request throws. The exception then still propagates and nothing is
                // returned.
                PostHttpRequest();
            }

            return success;
        }

        protected abstract void PreHttpRequest();
        protected abstract void PostHttpRequest();
    }
}
