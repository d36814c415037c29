/*
 * Handles HTTP for the IPP client. Authenticate sends a user name and password as Basic
 * authorization and keeps the login token it gets back in the ILoginTokenStorage. Post sends an
 * encoded IPP request and adds that token as a Bearer header when the token belongs to the
 * requesting user. A 401 answer to Post erases the stored token, so both methods share the token
 * through the storage.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json.Linq;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Data.Storage;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Protocols.Http;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging;

namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Http
{
    /// <summary>
    /// IPP over HTTP; keeps the login token in the given storage
    /// </summary>
    public class IppHttpClient : IIppHttpClient
    {
        private static readonly Logger Logger = LoggerManager.For<IppHttpClient>();

        private readonly ILoginTokenStorage _storage;

        public IppHttpClient(ILoginTokenStorage storage)
        {
            _storage = storage;
        }

        public IppHttpAuthResponse Authenticate(IppHttpAuthRequest request)
        {
            try
            {
                using (var client = HttpClientProvider.GetHttpClient())
                using (var message = new HttpRequestMessage(HttpMethod.Post, request.Uri))
                {
                    // For user a and password b the header value is Basic YTpi, the Base64 of the
                    // UTF-8 bytes of a:b; the POST itself carries an empty body.
                    var basic = Convert.ToBase64String(Encoding.UTF8.GetBytes(request.Username + ":" + request.Password));
                    message.Headers.Authorization = new AuthenticationHeaderValue("Basic", basic);
                    message.Content = new ByteArrayContent(new byte[0]);
                    var response = client.SendAsync(message).GetAwaiter().GetResult();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Logger.Warning("Login token request answered with: {0}", response.StatusCode);
                        return new IppHttpAuthResponse(false);
                    }

                    var answer = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    var login = (string)answer["login"];
                    var token = (string)answer["token"];
                    // A 200 answer without a token fails the login and leaves any stored token as
                    // it was; a missing login is stored as null.
                    if (string.IsNullOrEmpty(token))
                    {
                        return new IppHttpAuthResponse(false);
                    }

                    _storage.SetIppLoginToken(new LoginToken(login, token));
                    return new IppHttpAuthResponse(true);
                }
            }
            catch (Exception e)
            {
                // Network failures, bodies that are not JSON and storage errors all end as an
                // invalid login, never as an exception.
                Logger.Error("Login token request failed: " + e.Message);
                return new IppHttpAuthResponse(false);
            }
        }

        public IppHttpResponse Post(string uri, byte[] ippRequest, IppClientCredentials credentials)
        {
            using (var client = HttpClientProvider.GetHttpClient())
            using (var message = new HttpRequestMessage(HttpMethod.Post, uri))
            {
                var token = _storage.GetIppLoginToken();
                // The token is sent only for a login credential whose user name equals the stored
                // Login; otherwise the request goes out without authorization.
                if (credentials.IsLogin && token != null && token.Login == credentials.UserName)
                {
                    message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.Token);
                }
                message.Content = new ByteArrayContent(ippRequest);
                message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/ipp");

                // Unlike Authenticate, this method catches no exceptions; IppClient.Send catches
                // them.
                var response = client.SendAsync(message).GetAwaiter().GetResult();
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // The server no longer takes the token: the next try asks for the password.
                    _storage.SetIppLoginToken(null);
                }
                // Every status is returned with its body, 401 included, so the caller decides what
                // follows.
                return new IppHttpResponse(response.StatusCode, response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            }
        }
    }
}
