using System;

namespace QuaveRen.Client.Core.Runtime.Authorization
{
    public interface IAuthorization : IDisposable
    {
        /// <summary>
        /// Runs the app with the rights of the given group and returns its exit code.
        /// </summary>
        int GroupExecute(string group, string app, params string[] arguments);

        /// <summary>
        /// Runs the app with root rights and returns its status.
        /// </summary>
        int RootExecute(string app, params string[] arguments);
    }
}
