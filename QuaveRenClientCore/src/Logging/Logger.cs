using System;
using System.IO;
using QuaveRen.Client.Core.Runtime;

namespace QuaveRen.Client.Core.Logging
{
    /// <summary>
    /// Writes one line (time, level, class name, message) to the console and to the client's log
    /// file in AppFolders.AppLogs.
    /// </summary>
    public class Logger
    {
        private static readonly object Mutex = new object();

        private readonly string _name;

        public Logger(string name)
        {
            _name = name;
        }

        public void Info(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public void Warning(string format, params object[] args)
        {
            Write("WARN", format, args);
        }

        public void Error(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        private void Write(string level, string format, object[] args)
        {
            // Text without arguments is taken as it is, so braces in it (e.g. from LPR) stay.
            var message = args == null || args.Length == 0 ? format : string.Format(format, args);
            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-5} {2}: {3}", DateTime.Now, level, _name, message);
            lock (Mutex)
            {
                Console.WriteLine(line);
                File.AppendAllText(Path.Combine(AppFolders.AppLogs.FullName, "client.log"), line + Environment.NewLine);
            }
        }
    }
}
