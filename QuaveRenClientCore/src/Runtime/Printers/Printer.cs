/*
 * Describes a printer queue by queue name, host, port, protocol, driver and description.
 * ByUrlString parses a URL into one through the nested Builder, whose defaults fill any value the
 * URL does not set. IsSame and IsSameExceptPort compare the location fields that PrinterManager
 * uses to decide whether an installed queue matches a required one.
 */
using System;
using System.Linq;
using System.Text;

namespace QuaveRen.Client.Core.Runtime.Printers
{
    public class Printer
    {
        /// <summary>
        /// The name of the driver
        /// </summary>
        public string Driver { get; set; }
        
        /// <summary>
        /// The description of the printer
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// The name of the queue - e.g. "my_printer"
        /// </summary>
        public string QueueName { get; set; }
        
        /// <summary>
        /// The protocol - e.g. ipp or lpr
        /// </summary>
        public PrinterProtocol Protocol { get; set; }
        
        /// <summary>
        /// The port to connect to
        /// </summary>
        public int Port { get; set; }
        
        /// <summary>
        /// The host / ip of the printer
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Trys to parse a printer by url-string. E.g. lpr://localhost:1515/my_printer
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Printer ByUrlString(string url)
        {
            // Any parsing failure, including a null or malformed URL, ends in the catch and yields
            // null instead of an exception.
            try
            {
                var uri = new Uri(url);
                // The scheme is matched case-insensitively against lpd, ipp and ipps; any other
                // scheme yields a new protocol with default port 0.
                var protocol = PrinterProtocol.ByTypeName(uri.Scheme);
                if (protocol == null)
                {
                    return null;
                }
                
                var builder = new Builder();
                builder.Queue(uri.Segments.LastOrDefault());
                builder.Hostname(uri.Host);
                builder.Protocol(protocol);
                builder.Port(uri.IsDefaultPort ? protocol.DefaultPort : uri.Port);
                return builder.Build();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only non-empty fields are listed, the port always; Trim drops the leading space, e.g.
        /// "QueueName: my_printer Host: localhost Port: 1515" when no driver, description or
        /// protocol is set.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            if (!string.IsNullOrEmpty(Driver))
            {
                builder.Append(" Driver: ").Append(Driver);
            }
            if (!string.IsNullOrEmpty(Description))
            {
                builder.Append(" Description: ").Append(Description);
            }
            if (!string.IsNullOrEmpty(QueueName))
            {
                builder.Append(" QueueName: ").Append(QueueName);
            }
            if (Protocol != null)
            {
                builder.Append(" Protocol: ").Append(Protocol.Description);
            }
            if (!string.IsNullOrEmpty(Host))
            {
                builder.Append(" Host: ").Append(Host);
            }

            builder.Append(" Port: ").Append(Port);
            return builder.ToString().Trim();
        }

        /// <summary>
        /// Checks if another Printer-instance is the same as this one
        /// </summary>
        /// <param name="printer">the printer to check against</param>
        /// <returns>true if the printer is the same, false otherwise</returns>
        public bool IsSame(Printer printer)
        {
            if (!IsSameExceptPort(printer))
            {
                return false;
            }

            // Driver and Description are ignored, so two printers with the same queue, host,
            // protocol and port match even with different drivers.
            return Port == printer.Port;
        }
        
        public bool IsSameExceptPort(Printer printer)
        {
            // string.Equals compares ordinally and case-sensitively, and two nulls count as equal;
            // the argument itself must not be null.
            if (!string.Equals(QueueName, printer.QueueName))
            {
                return false;
            }

            if (!string.Equals(Host, printer.Host))
            {
                return false;
            }

            // Protocols compare by reference, so the shared LPR, IPP and IPPS instances match
            // themselves, while two separately created unknown protocols never match even with the
            // same type.
            if (printer.Protocol != Protocol)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Each setter stores its value and returns the same builder for chaining; Build creates a
        /// new Printer per call, so one builder can produce several.
        /// </summary>
        public class Builder
        {
            /// <summary>
            /// Defaults give an LPR queue "QuaveRen" on localhost port 1515.
            /// </summary>
            private string _queue = "QuaveRen";
            private PrinterProtocol _protocol = PrinterProtocol.LPR;
            private int _port = 1515;
            private string _host = "localhost";

            /// <summary>
            /// Driver and description have no default and stay null unless set.
            /// </summary>
            private string _driver;
            private string _description;

            public Builder Driver(string driver)
            {
                _driver = driver;
                return this;
            }
        
            public Builder Description(string description)
            {
                _description = description;
                return this;
            }
        
            public Builder Queue(string queue)
            {
                _queue = queue;
                return this;
            }

            public Builder Hostname(string host)
            {
                _host = host;
                return this;
            }
        
            public Builder Port(int port)
            {
                _port = port;
                return this;
            }
        
            public Builder Protocol(PrinterProtocol protocol)
            {
                _protocol = protocol;
                return this;
            }

            public Printer Build()
            {
                return new Printer
                {
                    Description = _description,
                    Driver = _driver,
                    Host = _host,
                    Port = _port,
                    Protocol = _protocol,
                    QueueName = _queue
                };
            }
        }
    }
}
