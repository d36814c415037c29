/*
 * Declares printer driver errors as printer manager exceptions, so handlers that catch manager
 * errors also catch these.
 */
using System;
namespace QuaveRen.Client.Core.Runtime.Printers.Exceptions
{
    /// <summary>
    /// Базовый класс, для исключений Драйвера принтеров.
    /// </summary>
    public class QuaveRenClientPrinterDriverException : QuaveRenClientPrinterManagerException
    {
        public QuaveRenClientPrinterDriverException(string message) : base(message) { }
        /// <summary>
        /// Wraps an underlying failure by passing it to the base constructor as the inner
        /// exception.
        /// </summary>
        public QuaveRenClientPrinterDriverException(string message, Exception inner) : base(message, inner) { }
    }
}
