/*
 * Base for listing installed printers. ForActivePlatform chooses the macOS command on OS X, which
 * parses lpstat output, and otherwise the fallback command, which returns an empty list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Fallback;
using QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Common
{
    public abstract class ListPrintersCommand : PrinterCommand<List<Printer>>
    {
        protected ListPrintersCommand()
        {
        }

        public static ListPrintersCommand ForActivePlatform()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return new ListPrintersMacOsCommand();
            }
            return new ListPrintersFallbackCommand();
        }
    }
}
