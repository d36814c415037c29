/*
 * Lists printers on macOS by running lpstat -v and turning each device line into a Printer through
 * Printer.ByUrlString. Lines without a colon are ignored, as are entries for which ByUrlString
 * returns null.
 */
using System;
using System.Collections.Generic;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs
{
    public class ListPrintersMacOsCommand : ListPrintersCommand
    {
        private static readonly Logger Logger = LoggerManager.For<ListPrintersMacOsCommand>();
        
        public override List<Printer> Execute(IAuthorization authorization)
        {
            Logger.Info("Listing printers via mac os runtime...");
            try
            {
                string result = ExecuteWithResult("lpstat", "-v"); // List printers
                // Splitting on both CR and LF turns a CRLF ending into an extra empty entry, which
                // the empty check below skips.
                string[] lines = result.Split(new[] {'\r', '\n'});
                List<Printer> printers = new List<Printer>();
                foreach (string line in lines)
                {
                    string trimmedLine = line.Trim();
                    if (String.IsNullOrEmpty(trimmedLine))
                    {
                        continue;
                    }
                    // Only the first colon separates the label from the URI, so later colons are
                    // kept: device for Q: a:b yields a:b.
                    int idx = trimmedLine.IndexOf(':');
                    if (idx < 0)
                    {
                        continue;
                    }
                    string urlString = trimmedLine.Substring(idx + 1).Trim();
                    Printer printer = Printer.ByUrlString(urlString);
                    if (printer != null)
                    {
                        printers.Add(printer);
                    }
                }
                return printers;
            }
            catch (Exception e)
            {
                // Any failure, from starting lpstat or from parsing a line, is rethrown as a
                // printer script exception with the cause attached.
                throw new QuaveRenClientPrinterManagerScriptException("Failed to list printers", e);
            }
        }
    }
}
