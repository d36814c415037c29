namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions
{
    /// <summary>
    /// Malformed LPR data, e.g. a bad header or an overlong line.
    /// </summary>
    public class QuaveRenClientLprDataException : QuaveRenClientLprException
    {
        public QuaveRenClientLprDataException(string message) : base(message)
        {
        }
    }
}
