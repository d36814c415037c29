/*
 * Reply of the get-jobs call; Jobs starts as an empty list rather than null.
 */
using System.Collections.Generic;
using QuaveRen.Client.Core.Logging;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Models
{
    public class ClientJobList
    {
        public bool DetailedInfoAvailable { get; set; }
        public List<ClientJobInfo> Jobs { get; set; } = new List<ClientJobInfo>();
    }
}
