using System.IO;

namespace QuaveRen.Client.Core.Runtime.Printers
{
    public class PrinterDriver
    {
        
        /// <summary>
        /// The name of the printer driver
        /// </summary>
        public string Name { get; }
        
        /// <summary>
        /// The path of the driver
        /// </summary>
        public string Path { get; }
        
        /// <summary>
        /// Signalizes if the driver is a "system-printer-driver"
        /// </summary>
        public bool IsSystemPrinterDriver { get; }

        /// <summary>
        /// true, if the driver-file is physically present - otherwise "false"
        /// </summary>
        public bool IsPhysicalDriverPresent
        {
            get
            {
                // System drivers have no file on disk, so they always count as present.
                if (IsSystemPrinterDriver)
                {
                    return true;
                }

                return File.Exists(Path);
            }
        }

        public PrinterDriver(string name, string path, bool system)
        {
            Name = name;
            Path = path;
            IsSystemPrinterDriver = system;
        }

        public override string ToString()
        {
            return Name + " at " + Path;
        }
    }
}
