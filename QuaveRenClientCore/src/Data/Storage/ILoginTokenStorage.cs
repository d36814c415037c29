using QuaveRen.Client.Core.Data.Models;

namespace QuaveRen.Client.Core.Data.Storage
{
    public interface ILoginTokenStorage
    {
        /// <summary>
        /// The cached login token, or null when there is none
        /// </summary>
        LoginToken GetIppLoginToken();

        /// <summary>
        /// Keeps the token; null drops it
        /// </summary>
        void SetIppLoginToken(LoginToken token);
    }
}
