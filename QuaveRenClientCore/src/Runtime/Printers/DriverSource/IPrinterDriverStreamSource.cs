using System.IO;

namespace QuaveRen.Client.Core.Runtime.Printers.DriverSource
{
    /// <summary>
    /// A source of a zip archive with printer drivers.
    /// </summary>
    public interface IPrinterDriverStreamSource
    {
        Stream GetPrinterDriverStream();

        bool IsPrinterDriverPresent();
    }
}
