/*
 * Base for the command that adds an LPR printer with a driver. ForActivePlatform returns the macOS
 * implementation when running on OS X and the fallback implementation on every other platform.
 */
using System.Runtime.InteropServices;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Fallback;
using QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Common
{
    public abstract class AddLprPrinterCommand : PrinterCommand<Printer>
    {
        protected AddLprPrinterCommand()
        {
        }
        
        public static AddLprPrinterCommand ForActivePlatform(Printer printer, PrinterDriver driver)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return new AddLprPrinterMacOsCommand(printer, driver);
            }
            return new AddLprPrinterFallbackCommand(printer, driver);
        }
    }
}
