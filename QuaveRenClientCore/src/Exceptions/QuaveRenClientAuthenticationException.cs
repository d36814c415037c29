/*
 * Carries only a message, passed unchanged to QuaveRenClientException.
 */
namespace QuaveRen.Client.Core.Exceptions
{
    public class QuaveRenClientAuthenticationException : QuaveRenClientException
    {
        public QuaveRenClientAuthenticationException(string message) : base(message)
        {
        }
    }
}
