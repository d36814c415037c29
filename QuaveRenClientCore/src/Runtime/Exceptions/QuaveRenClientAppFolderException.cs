using QuaveRen.Client.Core.Exceptions;
using System;

namespace QuaveRen.Client.Core.Runtime.Exceptions
{
    /// <summary>
    /// Derives from QuaveRenClientException, so a handler catching that base type also catches this.
    /// </summary>
    public class QuaveRenClientAppFolderException : QuaveRenClientException
    {
        public QuaveRenClientAppFolderException(string message) : base(message)
        {
        }

        public QuaveRenClientAppFolderException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
