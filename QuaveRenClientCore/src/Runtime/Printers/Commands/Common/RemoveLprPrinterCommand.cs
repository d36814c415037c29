/*
 * Base for the command that removes an LPR printer. ForActivePlatform returns the macOS
 * implementation on OS X, which deletes the printer's queue with lpadmin, and the fallback one
 * otherwise.
 */
using System.Runtime.InteropServices;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Fallback;
using QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Common
{
    public abstract class RemoveLprPrinterCommand : PrinterCommand<Printer>
    {
        protected RemoveLprPrinterCommand()
        {
        }
        
        public static RemoveLprPrinterCommand ForActivePlatform(Printer printer)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return new RemoveLprPrinterMacOsCommand(printer);
            }
            return new RemoveLprPrinterFallbackCommand(printer);
        }
    }
}
