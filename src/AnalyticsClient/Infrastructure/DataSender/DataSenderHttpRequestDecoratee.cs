/*
 * Wraps one event batch as a request object. The factory supplies the two hooks its base class
 * uses: GetDecoratee builds a decoratee holding the batch and the data sender, and GetDecorator
 * wraps that decoratee in an HttpRequestImpersonationDecorator configured with the client
 * provider's proxy settings. The transfer controller creates one of these per batch and reads the
 * send result from it.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ClientProvider;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender
{
    internal class DataSenderHttpRequestDecoratee : IHttpRequestDecoratee
    {
        public DataSenderHttpRequestDecoratee(IDataSender dataSender, IList<TargetApplicationEventDto> eventBatch, ILogger logger)
        {
            m_DataSender = dataSender;
            m_EventBatch = eventBatch;
            m_Logger = logger;
        }

        public bool SendHttpRequest()
        {
            // Blocks on the async send. GetResult rethrows the original exception rather than an
            // AggregateException, so the send loop's IOException handler can match it.
            return m_DataSender.SendData(m_EventBatch).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        private IDataSender m_DataSender;
        private IList<TargetApplicationEventDto> m_EventBatch;

        private ILogger m_Logger;
    }

    internal class DataSenderDecorateeFactory : HttpRequestDecorateeFactoryBase<IList<TargetApplicationEventDto>>
    {
        public DataSenderDecorateeFactory(IDataSender dataSender, IHttpClientProvider clientProvider, ILogger logger) : base(clientProvider)
        {
            m_ClientProvider = clientProvider;
            m_DataSender = dataSender;
            m_Logger = logger;
        }

        protected override IHttpRequestDecoratee GetDecoratee(IList<TargetApplicationEventDto> argument)
        {
            return new DataSenderHttpRequestDecoratee(m_DataSender, argument, m_Logger);
        }

        protected override IHttpRequestDecoratee GetDecorator(IHttpRequestDecoratee decoratee)
        {
            return new HttpRequestImpersonationDecorator(decoratee, m_ClientProvider.ProxySettings, m_Logger);
        }

        private IHttpClientProvider m_ClientProvider;
        private IDataSender m_DataSender;

        private ILogger m_Logger;
    }
}
