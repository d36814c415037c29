using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using QuaveRen.Client.Core.Configuration.Models;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Models;
using QuaveRen.Client.Core.Runtime.Printers;

namespace QuaveRen.Client.Core.Configuration
{
    /// <summary>
    /// The client configuration, as read from config.json.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// The base URI of the server's IPP endpoint - e.g. http://127.0.0.1:8631
        /// </summary>
        public string ServerIppUri { get; set; }

        /// <summary>
        /// The base URI of the server's REST API - e.g. http://127.0.0.1:8631/api/client
        /// </summary>
        public string ServerClientUri { get; set; }

        public string ProfileName { get; set; }

        public LoginMode LoginMode { get; set; }

        public CardNumberMode CardNumberMode { get; set; }

        public LoginTokenStorageMode LoginTokenStorageMode { get; set; }

        public LprServerConfig LprServerConfig { get; set; } = new LprServerConfig();

        public List<PrinterConfiguration> Printers { get; set; } = new List<PrinterConfiguration>();

        /// <summary>
        /// The configured printers as LPR queues on localhost at the given port.
        /// </summary>
        public List<Printer> GetPrintersForLprPort(int port)
        {
            return Printers.Select(p => new Printer.Builder()
                .Queue(p.QueueName)
                .Driver(p.Driver)
                .Description(p.Description)
                .Hostname("localhost")
                .Protocol(PrinterProtocol.LPR)
                .Port(port)
                .Build()).ToList();
        }

        /// <summary>
        /// Overrides the properties that the remote configuration text holds; all others stay.
        /// </summary>
        public void Update(ClientConfigMessage message)
        {
            if (string.IsNullOrEmpty(message?.ConfigText))
            {
                return;
            }

            JsonConvert.PopulateObject(message.ConfigText, this, ConfigParser.Settings);
        }
    }
}
