/*
 * Pairs the HTTP status with the raw body bytes; Post fills it for every status.
 */
using System.Net;

namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Http
{
    public class IppHttpResponse
    {
        public IppHttpResponse(HttpStatusCode statusCode, byte[] body)
        {
            StatusCode = statusCode;
            Body = body;
        }

        public HttpStatusCode StatusCode { get; }

        public byte[] Body { get; }
    }
}
