/*
 * Resolves the client's folders once, in the static constructor run on first access. The root is
 * the process's current working directory, while the files folder lives under the user's local
 * application data with .temp and logs subfolders, each created when missing.
 */
using System;
using System.IO;
using QuaveRen.Client.Core.Runtime.Exceptions;

namespace QuaveRen.Client.Core.Runtime
{
    
    /// <summary>
    /// Static class with app folders
    /// </summary>
    public static class AppFolders
    {

        public static DirectoryInfo AppRoot { get; }
        
        public static DirectoryInfo AppFiles { get; }
        
        public static DirectoryInfo AppTemporaryFiles { get; }
        
        public static DirectoryInfo AppLogs { get; }
        
        static AppFolders()
        {
            try
            {
                AppRoot = new DirectoryInfo(Directory.GetCurrentDirectory());
                
                AppFiles = new DirectoryInfo(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "quaveren-client"));

                if (!AppFiles.Exists)
                {
                    AppFiles.Create();
                    // Refresh updates the DirectoryInfo's cached state so Exists reports the new
                    // folder.
                    AppFiles.Refresh();
                }
                
                AppTemporaryFiles = new DirectoryInfo(Path.Combine(AppFiles.FullName, ".temp"));
                if (!AppTemporaryFiles.Exists)
                {
                    AppTemporaryFiles.Create();
                    AppTemporaryFiles.Refresh();
                }
                
                AppLogs = new DirectoryInfo(Path.Combine(AppFiles.FullName, "logs"));
                if (!AppLogs.Exists)
                {
                    AppLogs.Create();
                    AppLogs.Refresh();
                }
            }
            catch (Exception e)
            {
                // Thrown from a static constructor, this reaches callers wrapped in a
                // TypeInitializationException, and the type stays unusable for the rest of the
                // process.
                throw new QuaveRenClientAppFolderException("One or more app folders could not be created", e);
            }
        }
    }
}
