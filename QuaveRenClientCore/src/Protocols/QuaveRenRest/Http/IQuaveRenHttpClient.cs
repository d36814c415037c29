using QuaveRen.Client.Core.Protocols.QuaveRenRest.Authentication;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Http
{
    public interface IQuaveRenHttpClient
    {
        /// <summary>
        /// Posts the payload as JSON and reads the answer's JSON as TResponse.
        /// </summary>
        TResponse PostJson<TResponse>(QuaveRenClientAuthContext context, string uri, object payload) where TResponse : new();
    }
}
