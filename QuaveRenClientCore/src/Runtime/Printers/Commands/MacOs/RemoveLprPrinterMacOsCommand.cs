/*
 * Removes a printer on macOS by deleting its queue with lpadmin -x, keyed by the printer's
 * QueueName. The call goes through the given authorization object rather than the base class
 * helpers, and Execute returns the printer it was built with.
 */
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs
{
    public class RemoveLprPrinterMacOsCommand : RemoveLprPrinterCommand
    {
        private readonly Printer _printer;
        private static Logger Logger = LoggerManager.For<RemoveLprPrinterMacOsCommand>();

        public RemoveLprPrinterMacOsCommand(Printer printer)
        {
            _printer = printer;
        }

        public override Printer Execute(IAuthorization authorization)
        {
            Logger.Info("Removing printer: {0} via MacOs runtime if required...", _printer);
            string queue = _printer.QueueName; 
            // Exceptions from GroupExecute are not wrapped here and reach the caller as thrown.
            authorization.GroupExecute("lpadmin", "/usr/sbin/lpadmin", "-x", queue); // delete printer queue   
            return _printer; 
        }
    }
}
