/*
 * A server entry in the client configuration: a host plus an AlwaysReachable flag.
 */
using QuaveRen.Client.Core.Logging;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Models
{
    public class ClientServerInfo
    {
        public string Host { get; set; }
        public bool AlwaysReachable { get; set; }
    }
}
