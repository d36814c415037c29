/*
 * Builds a connection string whose Filename points at database.db inside the application's files
 * folder.
 */
using System.IO;
using System.Text;
using QuaveRen.Client.Core.Runtime;

namespace QuaveRen.Client.Core.Data.Storage.Internals
{
    public static class ConnectionStringBuilder
    {
        public static string Build()
        {
            var connectionString = new StringBuilder()
                .Append("Filename=")
                .Append(Path.Combine(AppFolders.AppFiles.FullName, "database.db"));

            return connectionString.ToString();
        }
    }
}
