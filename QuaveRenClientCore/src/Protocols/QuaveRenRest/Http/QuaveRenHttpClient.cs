/*
 * Sends JSON POST requests for the REST client and returns the deserialized reply. PostJson
 * serializes the payload with camel-case property names. Post attaches the session token when one
 * is set, blocks until the response arrives, rejects non-success statuses and returns the body
 * text for deserialization.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Authentication;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Exceptions;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Http
{
    public class QuaveRenHttpClient : IQuaveRenHttpClient, IDisposable
    {
        private readonly HttpClient _client = Client.Core.Protocols.Http.HttpClientProvider.GetHttpClient();

        public TResponse PostJson<TResponse>(QuaveRenClientAuthContext context, string uri, object payload) where TResponse : new()
        {
            string bodyJson = JsonConvert.SerializeObject(payload,
                new JsonSerializerSettings() {ContractResolver = new CamelCasePropertyNamesContractResolver()});
            using (StringContent jsonContent = new StringContent(bodyJson, System.Text.Encoding.UTF8, "application/json"))
            {
                string result = Post(context, uri, jsonContent);
                return JsonConvert.DeserializeObject<TResponse>(result);   
            }
        }

        private string Post(QuaveRenClientAuthContext context, string uri, HttpContent content)
        {
            // Without a token no Session-Token header is sent, which is the case until a session
            // code has been decrypted.
            if (!string.IsNullOrEmpty(context.ClientAuthToken))
            {
                content.Headers.Add("Session-Token", context.ClientAuthToken);
            }
            // Blocks the calling thread until the response is available.
            HttpResponseMessage result = _client.PostAsync(uri, content).GetAwaiter().GetResult();
            if (!result.IsSuccessStatusCode)
            {
                throw new QuaveRenClientRestInvalidStatusCodeException("Received status code: " + result.StatusCode);
            }
            return result.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
        
        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
