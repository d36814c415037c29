/*
 * Platform fallback for listing printers. It logs and returns a new empty list on every call, so
 * callers see no installed printers and may add to the result freely.
 */
using System.Collections.Generic;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Fallback
{
    public class ListPrintersFallbackCommand : ListPrintersCommand
    {
        private static readonly Logger Logger = LoggerManager.For<ListPrintersFallbackCommand>();
        
        public override List<Printer> Execute(IAuthorization authorization)
        {
            Logger.Info("Simulating listing printers via fallback runtime...");
            return new List<Printer>();
        }
    }
}
