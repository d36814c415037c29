/*
 * Fallback for listing printer drivers: it only logs and always returns a new empty list, ignoring
 * the authorization, so callers see no drivers instead of an error.
 */
using System.Collections.Generic;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Fallback
{
    public class ListPrinterDriverFallbackCommand : ListPrinterDriversCommand
    {
        private static readonly Logger Logger = LoggerManager.For<ListPrinterDriverFallbackCommand>();

        public override List<PrinterDriver> Execute(IAuthorization authorization)
        {
            Logger.Info("Simulating listing printer divers via fallback runtime...");
            return new List<PrinterDriver>();
        }
    }
}
