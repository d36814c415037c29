using QuaveRen.Client.Core.Exceptions;
using System;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Exceptions
{
    /// <summary>
    /// Catch this ahead of QuaveRenClientException to handle it apart from other client exceptions.
    /// </summary>
    public class QuaveRenClientRestException : QuaveRenClientException
    {
        public QuaveRenClientRestException(string message) : base(message)
        {
        }

        public QuaveRenClientRestException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
