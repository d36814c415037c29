/*
 * Picks where the login token is kept: Persistent gives the LiteDB-backed storage, and any other
 * value, Memory included, gives a new in-memory storage.
 */
using QuaveRen.Client.Core.Data.Storage;

namespace QuaveRen.Client.Core.Configuration.Models
{
    public enum LoginTokenStorageMode
    {
        Memory,
        Persistent
    }

    public static class LoginTokenStorageModeExtensions
    {
        public static ILoginTokenStorage CreateStorage(this LoginTokenStorageMode mode)
        {
            if (mode == LoginTokenStorageMode.Persistent)
            {
                return new PersistentLoginTokenStorage();
            }

            return new MemoryLoginTokenStorage();
        }
    }
}
