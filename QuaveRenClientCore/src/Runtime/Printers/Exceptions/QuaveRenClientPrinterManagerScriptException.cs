using System;
namespace QuaveRen.Client.Core.Runtime.Printers.Exceptions
{
    /// <summary>
    /// Базовый класс, для исключений, возникающих при обработке печатной формы.
    /// </summary>
    public class QuaveRenClientPrinterManagerScriptException : QuaveRenClientPrinterManagerException
    {
        /// <summary>
        /// Not derived from the driver exception, so catching driver failures never catches script
        /// errors.
        /// </summary>
        public QuaveRenClientPrinterManagerScriptException(string message) : base(message) { }
        public QuaveRenClientPrinterManagerScriptException(string message, Exception inner) : base(message, inner) { }
    }
}
