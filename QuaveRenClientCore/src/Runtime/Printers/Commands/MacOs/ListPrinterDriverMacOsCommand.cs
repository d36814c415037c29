using System;
using System.Collections.Generic;
using System.IO;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs
{
    public class ListPrinterDriverMacOsCommand : ListPrinterDriversCommand
    {
        private static readonly Logger Logger = LoggerManager.For<ListPrinterDriverMacOsCommand>();
        
        public override List<PrinterDriver> Execute(IAuthorization authorization)
        {
            Logger.Info("Listing printer divers via mac os runtime...");
            try
            {
                var outputFromCommand = ExecuteWithResult("lpinfo", new string[]{ "-m" });
                // Splitting on CR and LF separately turns a CRLF pair into an empty entry, which
                // the check below skips.
                var lines = outputFromCommand.Split(new[]{ '\r', '\n' });
                var result = new List<PrinterDriver>();
                foreach (var line in lines)
                {
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }

                    var isDriverByProtocol = line.StartsWith("drv:///", StringComparison.InvariantCultureIgnoreCase);
                    var parts = line.Split();

                    var idx = 1;
                    var path = parts[0];

                    string filePath = null;
                    
                    // check if path to driver exists
                    if (isDriverByProtocol)
                    {
                        filePath = path;
                    }
                    else
                    {
                        // Paths may contain spaces, so tokens are joined until the root-prefixed
                        // path names an existing file. For "Library/PPDs/My Printer.gz My Printer"
                        // the first try "Library/PPDs/My" fails, the second finds the file, idx
                        // becomes 2 and the name is "My Printer". If no prefix matches, all tokens
                        // form the path.
                        while (!File.Exists("/" + path) && idx < parts.Length)
                        {
                            path = path + " " + parts[idx++];
                        }

                        filePath = "/" + path;
                    }

                    // merge name of driver
                    var name = idx < parts.Length ? parts[idx++] : path;
                    // When no tokens remain, the name falls back to the path; otherwise the rest
                    // of the line is joined back with single spaces.
                    for (var i = idx; i < parts.Length; ++i)
                    {
                        name = name + " " + parts[i];
                    }

                    var trimmedName = name.Trim();
                    var driver = new PrinterDriver(trimmedName, filePath, isDriverByProtocol);
                    if (driver.IsPhysicalDriverPresent)
                    {
                        result.Add(driver);
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                throw new QuaveRenClientPrinterManagerScriptException("Failed to list printer drivers", e);
            }
        }


    }
}
