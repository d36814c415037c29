/*
 * Result of Authenticate: true only when a non-empty token was received and stored.
 */
namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Http
{
    public class IppHttpAuthResponse
    {
        public IppHttpAuthResponse(bool isValid)
        {
            IsValid = isValid;
        }

        public bool IsValid { get; }
    }
}
