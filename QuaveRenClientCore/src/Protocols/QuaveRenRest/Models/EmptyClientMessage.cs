/*
 * Payload without properties, serialized as an empty JSON object for the start-session call.
 */
namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Models
{
    public class EmptyClientMessage
    {
    }
}
