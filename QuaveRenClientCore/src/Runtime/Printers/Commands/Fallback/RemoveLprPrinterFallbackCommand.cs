/*
 * Platform fallback for removing a printer. The removal is only logged, no process is started, and
 * Execute returns the same printer object it was constructed with.
 */
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Fallback
{
    public class RemoveLprPrinterFallbackCommand : RemoveLprPrinterCommand
    {
        private readonly Printer _printer;

        private static Logger Logger = LoggerManager.For<RemoveLprPrinterFallbackCommand>();


        public RemoveLprPrinterFallbackCommand(Printer printer)
        {
            _printer = printer;
        }

        public override Printer Execute(IAuthorization authorization)
        {
            Logger.Info("Will simulate removing printer: {0} via fallback runtime...", _printer);
            return _printer;
        }

    }
}
