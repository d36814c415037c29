/*
 * Holds the URI and plain user name and password that Authenticate sends as a Basic authorization
 * header.
 */
namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Http
{
    public class IppHttpAuthRequest
    {
        public IppHttpAuthRequest(string uri, string username, string password)
        {
            Uri = uri;
            Username = username;
            Password = password;
        }

        public string Uri { get; }

        public string Username { get; }

        public string Password { get; }
    }
}
