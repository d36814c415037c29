using System.Net.Http;

namespace QuaveRen.Client.Core.Protocols.Http
{
    public static class HttpClientProvider
    {
        /// <summary>
        /// A new HttpClient for each caller, which disposes its own.
        /// </summary>
        public static HttpClient GetHttpClient()
        {
            return new HttpClient();
        }
    }
}
