/*
 * Base for the command that lists printer drivers. ForActivePlatform picks the macOS
 * implementation on OS X and the fallback one everywhere else, each producing a list of
 * PrinterDriver.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Fallback;
using QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Common
{
    public abstract class ListPrinterDriversCommand : PrinterCommand<List<PrinterDriver>>
    {
        protected ListPrinterDriversCommand()
        {
        }
        
        public static ListPrinterDriversCommand ForActivePlatform()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return new ListPrinterDriverMacOsCommand();
            }
            return new ListPrinterDriverFallbackCommand();
        }
    }
}
