using QuaveRen.Client.Core.Exceptions;
using System;

namespace QuaveRen.Client.Core.Runtime.Exceptions
{
    /// <summary>
    /// A catch clause for this type must come before one for QuaveRenClientException.
    /// </summary>
    public class QuaveRenClientRuntimeException : QuaveRenClientException
    {
        public QuaveRenClientRuntimeException(string message) : base(message)
        {
        }

        public QuaveRenClientRuntimeException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
