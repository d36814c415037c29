/*
 * Used on platforms other than OS X: adding a printer is only logged, no process is started, and
 * the given printer is returned unchanged.
 */
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Fallback
{
    public class AddLprPrinterFallbackCommand : AddLprPrinterCommand
    {
        private readonly Printer _printer;
        private readonly PrinterDriver _driver;
        
        private static Logger Logger = LoggerManager.For<AddLprPrinterFallbackCommand>();

        public AddLprPrinterFallbackCommand(Printer printer, PrinterDriver driver)
        {
            _printer = printer;
            _driver = driver;
        }

        /// <summary>
        /// Returns the printer it was built with, so callers get the same object whether or not
        /// anything was installed.
        /// </summary>
        public override Printer Execute(IAuthorization authorization)
        {
            Logger.Info("Will simulate adding printer: {0} with driver: {1} via fallback runtime...", _printer, _driver);
            return _printer;
        }
    }
}
