/*
 * Carries only a message, passed unchanged to QuaveRenClientException, for LPR errors.
 */
using QuaveRen.Client.Core.Exceptions;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions
{
    public class QuaveRenClientLprException : QuaveRenClientException
    {
        public QuaveRenClientLprException(string message) : base(message)
        {
        }
    }
}
