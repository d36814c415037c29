using System;
using System.Collections.Generic;

namespace QuaveRen.Client.Core.Runtime.Printers
{
    /// <summary>
    /// Protocols are compared by reference, so ByTypeName hands out the shared instances for known
    /// types.
    /// </summary>
    public class PrinterProtocol
    {
        
        /// <summary>
        /// Lpr as printer protocol (used for lpr-api). 
        /// Also known as "lpd" - line printer deamon
        /// </summary>
        public static PrinterProtocol LPR { get; } = 
            new PrinterProtocol("lpd", 515, "Line printer deamon");

        /// <summary>
        /// Internet printing protocol
        /// </summary>
        public static PrinterProtocol IPP { get; } =
            new PrinterProtocol("ipp", 631, "Internet printing protocol (over http / insecure)");
        
        /// <summary>
        /// Internet printing protocol, but secured (used for ipp-api)
        /// </summary>
        public static PrinterProtocol IPPS { get; } =
            new PrinterProtocol("ipps", 631, "Internet printing protocol (over https / secured)");

        public static IEnumerable<PrinterProtocol> PrinterProtocols
        {
            get
            {
                yield return LPR;
                yield return IPP;
                yield return IPPS;
            }
        }

        public static PrinterProtocol ByTypeName(string type)
        {
            foreach (var protocol in PrinterProtocols)
            {
                if (protocol.Type.Equals(type, StringComparison.InvariantCultureIgnoreCase))
                {
                    return protocol;
                }
            }

            // Returns a new, unknown protocol with port 0 instead of null; it never equals any
            // known instance.
            return new PrinterProtocol(type, 0, "Unknown protocol type: " + type);
        }

        /// <summary>
        /// The type of the printer-protocol - e.g. ipp or lpr ( or lpd )
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// Description of the protocol
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// The default port for this protocol type
        /// </summary>
        public int DefaultPort { get; }
        
        public PrinterProtocol(string type, int port, string description)
        {
            Type = type;
            DefaultPort = port;
            Description = description;
        }
    }
}
