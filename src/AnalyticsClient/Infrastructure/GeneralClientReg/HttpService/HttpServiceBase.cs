/*
 * Builds the full URL from a mutable base URL plus an endpoint, sends the request through the
 * client wrapper and turns the response into an HttpResponseMediator. POST and PUT serialize the
 * payload to JSON and refuse a null one, while GET and DELETE send no body. On a success status
 * the body is parsed into T; any other status returns a mediator that carries only the status
 * code. A JSON parse failure is returned as InternalServerError with the exception attached
 * instead of being thrown.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService.Interface;
using System;
using System.Net.Http;
using System.Net;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;


namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    internal class HttpServiceBase : IHttpServiceBase
    {
        private IHttpClientWrapper    m_HttpClientWrapper;
        private IJSONSerializer       m_JsonSerializer;
        private IAzureBaseUrl         m_AzureBaseUrl;

        public HttpServiceBase(IAzureBaseUrl azureBaseUrl, IJSONSerializer jsonSerializer, IHttpClientWrapper httpClientWrapper)
        {
            // The base URL must be present at construction. ModifyBaseURL can replace it later,
            // and since SendRequest reads it on every call, the change applies to all later
            // requests.
            if (azureBaseUrl.EndpointBaseUrl == null) throw new ArgumentNullException();

            m_AzureBaseUrl = azureBaseUrl;
            m_HttpClientWrapper = httpClientWrapper;
            m_JsonSerializer = jsonSerializer;
        }//HttpServiceBase

        /// <summary>
        /// Writes the new value into the shared base URL object and returns what the property holds
        /// after the assignment.
        /// </summary>
        public string ModifyBaseURL(string newUrl)
        {
            m_AzureBaseUrl.EndpointBaseUrl = newUrl;
            return m_AzureBaseUrl.EndpointBaseUrl;
        } //ModifyBaseURL

        public async Task<HttpResponseMediator<T>> SendRequest<T>(HttpMethod method, string endpoint, object payload)
        {
            if (method == null || endpoint == null) throw new ArgumentNullException();

            // Plain concatenation with no slash added or removed: base "a/" and endpoint "b" give
            // "a/b".
            string url = m_AzureBaseUrl.EndpointBaseUrl + endpoint;
            HttpResponseMessage response = null;

            try
            {
                // The verb checks are separate ifs rather than else-if. At most one matches,
                // because HttpMethod equality compares the method name.
                if(method == HttpMethod.Post)
                {
                    HttpContent content = m_JsonSerializer.GetStringContentOf(payload);
                    if(content != null)
                    {
                        response = await m_HttpClientWrapper.PostAsync(url, content);
                    }
                    else
                    {
                        throw new ArgumentException("No payload given for a post request!");
                    }
                }

                if (method == HttpMethod.Put)
                {
                    HttpContent content = m_JsonSerializer.GetStringContentOf(payload);
                    if (content != null)
                    {
                        response = await m_HttpClientWrapper.PutAsync(url, content);
                    }
                    else
                    {
                        throw new ArgumentException("No payload given for a put request!");
                    }
                }

                if (method == HttpMethod.Get)
                {
                    response = await m_HttpClientWrapper.GetAsync(url);
                }

                if (method == HttpMethod.Delete)
                {
                    response = await m_HttpClientWrapper.DeleteAsync(url);
                }

                if (response.IsSuccessStatusCode)
                {
                    string responseString = await response.Content.ReadAsStringAsync();
                    return new HttpResponseMediator<T>(m_JsonSerializer.ParseObject<T>(responseString), response.StatusCode);
                }

                return new HttpResponseMediator<T>(response.StatusCode);
            }
            catch(JsonReaderException ex)
            {
                return new HttpResponseMediator<T>(HttpStatusCode.InternalServerError) { InternalErrorMessage = "Failed to parse the response to JSON!", Exception = ex };
            }
        } //SendRequest
    }
}
