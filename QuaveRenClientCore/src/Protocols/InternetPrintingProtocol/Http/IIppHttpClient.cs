using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging;

namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Http
{
    public interface IIppHttpClient
    {
        /// <summary>
        /// Asks the server for a login token and keeps it when the answer is valid
        /// </summary>
        IppHttpAuthResponse Authenticate(IppHttpAuthRequest request);

        /// <summary>
        /// Posts an encoded IPP request
        /// </summary>
        IppHttpResponse Post(string uri, byte[] ippRequest, IppClientCredentials credentials);
    }
}
