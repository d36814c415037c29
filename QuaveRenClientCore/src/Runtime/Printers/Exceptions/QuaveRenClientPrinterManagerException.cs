using QuaveRen.Client.Core.Exceptions;
using System;
namespace QuaveRen.Client.Core.Runtime.Printers.Exceptions
{
    /// <summary>
    /// Базовый класс, для исключений ядра работы с принтерами.
    /// </summary>
    public class QuaveRenClientPrinterManagerException : QuaveRenClientException
    {
        /// <summary>
        /// Base of driver and script exceptions; catch those first, or their handlers are
        /// unreachable.
        /// </summary>
        public QuaveRenClientPrinterManagerException(string message) : base(message) { }
        public QuaveRenClientPrinterManagerException(string message, Exception inner) : base(message, inner) { }
    }
}
