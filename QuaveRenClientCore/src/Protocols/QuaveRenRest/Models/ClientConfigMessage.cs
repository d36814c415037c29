/*
 * Configuration returned by the get-config call; Servers starts as an empty list, so a freshly
 * built instance never holds null there.
 */
using System.Collections.Generic;
using QuaveRen.Client.Core.Logging;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Models
{
    public class ClientConfigMessage
    {
        public bool JobListEnabled { get; set; }
        public string ConfigText { get; set; }
        public List<ClientServerInfo> Servers { get; set; } = new List<ClientServerInfo>();
    }
}
