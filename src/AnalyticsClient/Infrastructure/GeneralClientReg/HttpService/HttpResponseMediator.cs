/*
 * Carries an HTTP status code together with an optional deserialized response body, and error
 * details that can be attached after construction. The status-only constructor leaves
 * ResponseObject at its default, which is null for reference types, so ClientRegistrator reads it
 * only on success statuses.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    [ExcludeFromCodeCoverage]
    public class HttpResponseMediator<ResponseObjectType>
    {
        public HttpStatusCode StatusCode { get; private set; }

        public string InternalErrorMessage { get; set; }

        public ResponseObjectType ResponseObject { get; private set; }

        public Exception Exception { get; set; }

        public HttpResponseMediator(ResponseObjectType responseObject, HttpStatusCode httpStatusCode)
        {
            this.ResponseObject = responseObject;
            this.StatusCode = httpStatusCode;
        }
        public HttpResponseMediator(HttpStatusCode httpStatusCode)
        {
            this.StatusCode = httpStatusCode;
        }

    }
}
