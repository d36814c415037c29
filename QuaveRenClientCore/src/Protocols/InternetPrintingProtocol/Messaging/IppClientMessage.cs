/*
 * Bundles one send: Uri is both the POST target and the printer-uri attribute, and Credentials
 * give the user name and decide whether the Bearer token is sent.
 */
using QuaveRen.Client.Core.Data.Models;

namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging
{
    public class IppClientMessage
    {
        public IppClientMessage(string uri, PrintJob job, IppClientCredentials credentials)
        {
            Uri = uri;
            Job = job;
            Credentials = credentials;
        }

        public string Uri { get; }

        public PrintJob Job { get; }

        public IppClientCredentials Credentials { get; }
    }
}
