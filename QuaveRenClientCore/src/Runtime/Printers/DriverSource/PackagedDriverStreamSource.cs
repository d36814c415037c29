/*
 * Supplies the driver archive from printers.zip in the application root folder, which is the
 * working directory recorded by AppFolders. The file counts as present only if it exists and is
 * not empty, and the stream can only be opened when it is present; the caller owns and must
 * dispose the returned stream.
 */
using System.IO;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;

namespace QuaveRen.Client.Core.Runtime.Printers.DriverSource
{
    public class PackagedDriverStreamSource : IPrinterDriverStreamSource
    {
        private static readonly Logger Logger = LoggerManager.For<PackagedDriverStreamSource>();

        public FileInfo DriverFile { get; }
        
        public PackagedDriverStreamSource()
        {
            DriverFile = new FileInfo(
                Path.Combine(AppFolders.AppRoot.FullName, "printers.zip"));
        }
        
        public Stream GetPrinterDriverStream()
        {
            if (!IsPrinterDriverPresent())
            {
                throw new QuaveRenClientPrinterDriverException("Could not find printer-driver or file is empty");
            }

            return DriverFile.OpenRead();
        }
        
        public bool IsPrinterDriverPresent()
        {
            if (!DriverFile.Exists)
            {
                Logger.Warning("No packaged printer driver found at: {0}", DriverFile.FullName);
                return false;
            }
            // A zero-length file is treated like a missing one, so an empty placeholder archive
            // installs nothing.
            if (DriverFile.Length <= 0)
            {
                Logger.Info("Found empty printer file. Nothing will be installed...");
                return false;
            }

            return true;
        }
    }
}
