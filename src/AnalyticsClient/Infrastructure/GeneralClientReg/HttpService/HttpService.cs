/*
 * Synchronous front end over IHttpServiceBase for the four HTTP verbs used in client registration.
 * Each method rejects a null or empty endpoint with ArgumentException, then blocks on the async
 * SendRequest and returns its mediator. Only HttpRequestException is caught: it is logged at error
 * level with the full exception text and rethrown unchanged. Any other exception passes through
 * without being logged.
 */
using System;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService.Interface;
using System.Net.Http;
using Newtonsoft.Json;
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    internal class HttpService : IHttpService
    {
        private const string s_Component = Constants.ClientRegComponent;

        private IHttpServiceBase m_httpServiceBase;
        private ILogger m_Logger;

        public HttpService(IHttpServiceBase serviceBase, ILogger logger)
        {
            m_httpServiceBase = serviceBase;
            m_Logger = logger;
        }

        public HttpResponseMediator<T> SendGet<T>(string endpoint, object payload)
        {
            if (string.IsNullOrEmpty(endpoint)) throw new ArgumentException();

            try
            {
                // GetAwaiter().GetResult() blocks the calling thread until the request completes.
                // It rethrows the original exception instead of wrapping it in an
                // AggregateException, which is what lets the catch below match
                // HttpRequestException.
                return m_httpServiceBase.SendRequest<T>(HttpMethod.Get, endpoint, payload).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                m_Logger.LogMessage(s_Component, Loglevel.Error, "Exception during sending HTTP request: " + ex.ToString());
                // A bare throw keeps the original stack trace, so the caller sees the same
                // exception after it has been logged.
                throw;
            }
        } //SendGet

        public HttpResponseMediator<T> SendPost<T>(string endpoint, object payload)
        {
            if (string.IsNullOrEmpty(endpoint)) throw new ArgumentException();

            try
            {
                return m_httpServiceBase.SendRequest<T>(HttpMethod.Post, endpoint, payload).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                m_Logger.LogMessage(s_Component, Loglevel.Error, "Exception during sending HTTP request: " + ex.ToString());
                throw;
            }
        } //SendPost

        public HttpResponseMediator<T> SendPut<T>(string endpoint, object payload)
        {
            if (string.IsNullOrEmpty(endpoint)) throw new ArgumentException();

            try
            {
                return m_httpServiceBase.SendRequest<T>(HttpMethod.Put, endpoint, payload).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                m_Logger.LogMessage(s_Component, Loglevel.Error, "Exception during sending HTTP request: " + ex.ToString());
                throw;
            }
        } //SendPut

        /// <summary>
        /// Takes no payload; null is passed on, and the base class sends no body for DELETE.
        /// </summary>
        public HttpResponseMediator<T> SendDelete<T>(string endpoint)
        {
            if (string.IsNullOrEmpty(endpoint)) throw new ArgumentException();

            try
            {
                return m_httpServiceBase.SendRequest<T>(HttpMethod.Delete, endpoint, null).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                m_Logger.LogMessage(s_Component, Loglevel.Error, "Exception during sending HTTP request: " + ex.ToString());
                throw;
            }
        } //SendDelete
    }
}
