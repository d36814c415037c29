using System;

namespace QuaveRen.Client.Core.Exceptions
{
    /// <summary>
    /// Base of all exceptions the client raises.
    /// </summary>
    public class QuaveRenClientException : Exception
    {
        public QuaveRenClientException(string message) : base(message)
        {
        }

        public QuaveRenClientException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
