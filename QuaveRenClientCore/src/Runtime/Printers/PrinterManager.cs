/*
 * Makes sure the printers required for the LPR port exist in the local print system with their
 * drivers. AddLprPrintersIfRequired lists installed printers, opens one authorization context, and
 * first ensures every needed driver is installed: if a name is missing, each available driver
 * source is copied to a temporary zip and unzipped as root into /Library, then the driver list is
 * read again. Only after that are queues handled: an exact match is kept, a queue differing only
 * in port is removed, and the rest are added through platform-specific commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;
using QuaveRen.Client.Core.Runtime.Printers.DriverSource;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;

namespace QuaveRen.Client.Core.Runtime.Printers
{
    public class PrinterManager
    {
        private static readonly Logger Logger = LoggerManager.For<PrinterManager>();

        private readonly IAuthorizer _authorizer;
        /// <summary>
        /// Driver sources in the order given; App passes the embedded resource before printers.zip,
        /// and because unzip overwrites, files from a later source replace those from an earlier
        /// one.
        /// </summary>
        private readonly IPrinterDriverStreamSource[] _drivers;

        public PrinterManager(IAuthorizer authorizer, params IPrinterDriverStreamSource[] drivers)
        {
            _authorizer = authorizer;
            _drivers = drivers;
        }

        public List<Printer> GetAllPrinters()
        {
            return ListPrintersCommand.ForActivePlatform().Execute(null);
        }

        public List<PrinterDriver> GetInstalledPrinterDrivers()
        {
            // The macOS driver listing ignores its authorization argument, which is why null is
            // accepted there.
            return ListPrinterDriversCommand.ForActivePlatform().Execute(null);
        }

        /// <summary>
        /// Returns false at the first name that no installed driver matches case-insensitively, and
        /// true for an empty list; a null name never matches, since Equals with null returns false.
        /// </summary>
        private bool AreAllPrinterDriversPresent(IEnumerable<string> requiredDriverNames, IEnumerable<PrinterDriver> installedSystemDrivers)
        {
            foreach (var requiredDriverName in requiredDriverNames)
            {
                Logger.Info("Searching for required driver: {0}", requiredDriverName);
                
                var isInstalled = installedSystemDrivers.Any(d => d.Name.Equals(requiredDriverName, StringComparison.InvariantCultureIgnoreCase));
                if (!isInstalled)
                {
                    Logger.Warning("Could not find printer driver with name: " + requiredDriverName);
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Returns the installed driver list, read again after installation when anything was
        /// missing, and the caller looks up printer drivers in that list. It throws when a driver
        /// is missing and no source has an archive, or when names are still missing after every
        /// present source was unzipped.
        /// </summary>
        private List<PrinterDriver> AddMissingDriversIfRequired(IAuthorization authorization, IEnumerable<string> drivers)
        {
            var installedSystemDrivers = GetInstalledPrinterDrivers();
            var requiredDrivers = drivers.ToList();

            Logger.Info("Required printer(s): " + string.Join(", ", requiredDrivers));
            var areAllDriversPresent = AreAllPrinterDriversPresent(requiredDrivers, installedSystemDrivers);
            if (areAllDriversPresent)
            {
                // nothing to do here
                return installedSystemDrivers;
            }
            
            Logger.Info("At least one printer driver is missing, will install missing printers via zip-archive now...");

            // print list if installed drivers
            Logger.Info("List of installed printer driver(s): " + string.Join(", ", installedSystemDrivers.Select(e => e.Name)));

            // okay - files need to be added - find all archives
            var anyDriversPresent = _drivers.Any(d => d.IsPrinterDriverPresent());
            if (!anyDriversPresent)
            {
                throw new QuaveRenClientPrinterDriverException("Missing drivers and no local printer drivers detected!");
            }
            
            // okay - at least one drivers source is present
            foreach (var driverSource in _drivers)
            {
                // source not present
                if (!driverSource.IsPrinterDriverPresent())
                {
                    continue;
                }
                
                // stream the zip to a temporary file
                var tmpFile = new FileInfo(Path.GetTempFileName());
                // The temporary file from GetTempFileName is overwritten with the archive, passed
                // to a root-run unzip with -o into /Library, and deleted in the finally block even
                // when copying or unzipping throws.
                try
                {
                    using (var driverStream = driverSource.GetPrinterDriverStream())
                    {
                        using (var fileOutputStream = new FileStream(tmpFile.FullName, FileMode.Create, FileAccess.Write))
                        {
                            driverStream.CopyTo(fileOutputStream);
                        }
                    }
                    Logger.Info("Moved printer driver file to: " + tmpFile.FullName);

                    // check if successfully moved to target directory 
                    if (!tmpFile.Exists)
                    {
                        throw new QuaveRenClientPrinterDriverException("Could not copy file to target directory...");
                    }

                    // unzip with overwrite (for privileged user) from temporary directory to target directory
                    authorization.RootExecute(
                        "/usr/bin/unzip", 
                        new []{"-o", tmpFile.FullName, "-d", "/Library"});
                
                    // do not kill the commands.Execute due to signal 9
                    Thread.Sleep(5000);
                }
                finally
                {
                    // delete temp file
                    tmpFile.Delete();
                }
            }
            
            // check if driver-installation was successful
            installedSystemDrivers = GetInstalledPrinterDrivers();
            // Re-listing after all sources catches archives that did not contain a required
            // driver; the whole install counts as failed then.
            areAllDriversPresent = AreAllPrinterDriversPresent(requiredDrivers, installedSystemDrivers);
            if (!areAllDriversPresent)
            {
                throw new QuaveRenClientPrinterDriverException("Missing drivers after local printer installation. This installation is broken!");
            }

            return installedSystemDrivers;
        }

        /// <summary>
        /// Adds lpr-printers if not already existent
        /// </summary>
        /// <param name="printers">the printers to check / add</param>
        public void AddLprPrintersIfRequired(IEnumerable<Printer> printers)
        {
            // wrap required printers
            var requiredPrinters = printers.ToList();
            // all other printers - e.g. "configured printers on the client"
            var otherPrinters = GetAllPrinters().ToList();
            
            // create authorization context and rum command
            using (var authorization = _authorizer.Authorize())
            {
                // this drivers are required!
                var required = AddMissingDriversIfRequired(authorization, requiredPrinters.Select(p => p.Driver));
                
                // iterate over required printers
                foreach (var requiredPrinter in requiredPrinters)
                {
                    // Matching ignores the port first: a required queue QuaveRen on localhost over
                    // lpd at port 1515 finds an installed one at 1516, which then fails IsSame,
                    // gets removed and is added again with port 1515.
                    var installedPrinter = otherPrinters.FirstOrDefault(installed => 
                        installed.IsSameExceptPort(requiredPrinter));
                    
                    Logger.Info("Searching for printer: {0}, found: {1}", requiredPrinter, installedPrinter);
                    // A queue identical in name, host, protocol and port is left as it is,
                    // whatever its driver or description.
                    if (installedPrinter != null && installedPrinter.IsSame(requiredPrinter)) { 
                        continue;
                    }
                    
                    // remove printer if exists (for config change)
                    if (installedPrinter != null)
                    {
                        Logger.Warning("Found printer with invalid configuration. Will try to remove printer: {0} now", installedPrinter);
                        // Removal runs before the add so the same queue name is free again.
                        RemoveLprPrinterCommand.ForActivePlatform(installedPrinter)
                            .Execute(authorization);
                    }

                    // find required driver for installation
                    var requiredDriver = required.FirstOrDefault(d => d.Name.Equals(
                        requiredPrinter.Driver, 
                        StringComparison.InvariantCultureIgnoreCase));
                    // Lookup uses the same case-insensitive name comparison as the presence check.
                    if (requiredDriver == null)
                    {
                        throw new QuaveRenClientPrinterDriverException("Could not find printer driver with name: " +
                                                                     requiredPrinter.Driver);
                    }
                    
                    // Changes already made for earlier printers stay in place if this or a later
                    // command throws; the using block still disposes the authorization.
                    AddLprPrinterCommand.ForActivePlatform(requiredPrinter, requiredDriver)
                        .Execute(authorization);
                }
            }
        }
    }
}
