/*
 * Thrown by BinaryStream when the underlying stream ends before the requested bytes were read.
 */
namespace QuaveRen.Client.Core.Runtime.Exceptions
{
    public class QuaveRenClientEndOfBinaryStreamException : QuaveRenClientRuntimeException
    {
        public QuaveRenClientEndOfBinaryStreamException(string message) : base(message)
        {
        }
    }
}
