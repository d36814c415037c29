using System;
using System.IO;
using System.Text;
using QuaveRen.Client.Core.Runtime;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Logging
{
    /// <summary>
    /// Writes the bytes of one LPR connection, between its context lines, to a new file in
    /// AppFolders.AppLogs.
    /// </summary>
    public class FileLprMessageLogger : ILprMessageLogger
    {
        private readonly StreamWriter _writer;

        public FileLprMessageLogger()
        {
            var file = Path.Combine(AppFolders.AppLogs.FullName,
                string.Format("lpr-{0:yyyyMMdd-HHmmss-fff}-{1:N}.log", DateTime.Now, Guid.NewGuid()));
            _writer = new StreamWriter(file, false, Encoding.UTF8);
        }

        public void BeginContext(string context)
        {
            _writer.WriteLine();
            _writer.WriteLine("--- " + context);
        }

        public void EndContext(string context)
        {
            _writer.WriteLine();
            _writer.WriteLine("--- " + context);
        }

        public void Append(byte value)
        {
            // Printable characters stay readable, everything else is written as hex.
            if (value >= 0x20 && value < 0x7f)
            {
                _writer.Write((char)value);
            }
            else
            {
                _writer.Write("<{0:X2}>", value);
            }
        }

        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
