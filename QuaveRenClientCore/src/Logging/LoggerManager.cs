/*
 * Creates a new Logger on every call, named by the type's short name.
 */
namespace QuaveRen.Client.Core.Logging
{
    public static class LoggerManager
    {
        public static Logger For<T>()
        {
            return new Logger(typeof(T).Name);
        }
    }
}
