/*
 * Raised by the HTTP client when the server answers with a non-success status code; the message
 * carries that status.
 */
using QuaveRen.Client.Core.Exceptions;
using QuaveRen.Client.Core.Logging;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Exceptions
{
    public class QuaveRenClientRestInvalidStatusCodeException : QuaveRenClientException
    {
        public QuaveRenClientRestInvalidStatusCodeException(string message) : base(message)
        {
        }
    }
}
