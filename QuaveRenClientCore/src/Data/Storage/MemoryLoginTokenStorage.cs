using QuaveRen.Client.Core.Data.Models;

namespace QuaveRen.Client.Core.Data.Storage
{
    /// <summary>
    /// Keeps the login token for the lifetime of the process only
    /// </summary>
    public class MemoryLoginTokenStorage : ILoginTokenStorage
    {
        private LoginToken _token;

        public LoginToken GetIppLoginToken()
        {
            return _token;
        }

        public void SetIppLoginToken(LoginToken token)
        {
            _token = token;
        }
    }
}
