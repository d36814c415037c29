/*
 * Parses a control-file subcommand: it reads a header line holding a length and a name, then
 * acknowledges it with a success byte. It then reads exactly that many bytes as lines and exposes
 * selected lines by their leading letter.
 */
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions;
using System;
using System.Linq;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Receive
{
    public class LprReceiveControlFileMessage : LprReceiveMessage
    {
        public LprReceiveControlFileMessage(LprContext context) : base(LprReceiveMessageType.ReceiveControlFile)
        {
            var messageHeader = context.ReadLprString();
            // Split() with no arguments splits on whitespace but keeps empty entries, so a doubled
            // or trailing space produces more than two fields and fails the check.
            var messageHeaderFields = messageHeader.Split();
            if (messageHeaderFields.Length != 2)
            {
                throw new QuaveRenClientLprDataException("LPR control file message header needs to have 2 fields, lenght in bytes and name");
            }
            if (!int.TryParse(messageHeaderFields[0], out var messageLength) || messageLength < 0)
            {
                throw new QuaveRenClientLprDataException("LPR control file message header has invalid lenght of: " + messageHeaderFields[0]);
            }
            context.SendSuccessResponse();

            ControlFileName = messageHeaderFields[1];
            // ToArray forces the lazy read now, while the stream is positioned at the file body.
            ControlFileContent = context.ReadLprContents(messageLength).ToArray();
        }

        public string ControlFileName { get; }
        public string[] ControlFileContent { get; }

        /// <summary>
        /// Each property takes the first line with that leading letter and drops the letter.
        /// Hostname falls back to this machine's name, User to the current user, and JobName to
        /// null.
        /// </summary>
        public string Hostname => ControlFileContent.FirstOrDefault((c) => c.StartsWith("H"))?.Substring(1) ?? Environment.MachineName;
        public string JobName => ControlFileContent.FirstOrDefault((c) => c.StartsWith("J"))?.Substring(1);
        public string User => ControlFileContent.FirstOrDefault((c) => c.StartsWith("P"))?.Substring(1) ?? Environment.UserName;
    }
}
