/*
 * Request body for get-config, naming the configuration profile to load.
 */
namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Models
{
    public class GetConfigRequest
    {
        public string ProfileName { get; set; }
    }
}
