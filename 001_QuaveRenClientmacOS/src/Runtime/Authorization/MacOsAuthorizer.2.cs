using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;

namespace QuaveRen.Client.macOS.Runtime.Authorization
{
    using Security;

    public class MacOsAuthorizer : IAuthorizer
    {
        public QuaveRen.Client.Core.Runtime.Authorization.IAuthorization Authorize()
        {
            // Creates an authorization with default flags; rights are requested later, when a
            // command is run.
            return new MacOsAuthorization(Security.Authorization.Create(AuthorizationFlags.Defaults));
        }
    }
}
