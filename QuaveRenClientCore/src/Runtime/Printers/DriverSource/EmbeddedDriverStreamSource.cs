/*
 * Supplies the driver archive from the entry assembly's manifest resource named exactly "drivers";
 * it counts as present only when that name is listed, and the stream is null when it is absent.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace QuaveRen.Client.Core.Runtime.Printers.DriverSource
{
    public class EmbeddedDriverStreamSource : IPrinterDriverStreamSource
    {
        public Stream GetPrinterDriverStream()
        {
            var assembly = Assembly.GetEntryAssembly();
            return assembly.GetManifestResourceStream("drivers");
        }

        public bool IsPrinterDriverPresent()
        {
            var assembly = Assembly.GetEntryAssembly();
            var resources = assembly.GetManifestResourceNames();
            return resources.Contains("drivers");
        }
    }
}
