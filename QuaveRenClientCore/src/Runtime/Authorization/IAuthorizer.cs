namespace QuaveRen.Client.Core.Runtime.Authorization
{
    /// <summary>
    /// Hands out an authorization for commands that may need elevated rights; the platform's app
    /// provides it.
    /// </summary>
    public interface IAuthorizer
    {
        IAuthorization Authorize();
    }
}
