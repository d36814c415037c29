using System;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Logging
{
    /// <summary>
    /// Records the raw bytes of one LPR connection, grouped in named contexts.
    /// </summary>
    public interface ILprMessageLogger : IDisposable
    {
        void BeginContext(string context);

        void EndContext(string context);

        void Append(byte value);
    }
}
