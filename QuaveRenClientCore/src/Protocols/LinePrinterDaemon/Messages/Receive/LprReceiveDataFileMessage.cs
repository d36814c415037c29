/*
 * Parses a data-file subcommand header holding a length and a name and acknowledges it, but leaves
 * the file bytes on the input stream.
 */
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions;
using System;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Receive
{
    public class LprReceiveDataFileMessage : LprReceiveMessage
    {
        public LprReceiveDataFileMessage(LprContext context) : base(LprReceiveMessageType.ReceiveDataFile)
        {
            var messageHeader = context.ReadLprString();
            var messageHeaderFields = messageHeader.Split();
            if (messageHeaderFields.Length != 2)
            {
                throw new QuaveRenClientLprDataException("LPR data file message header needs to have 2 fields, lenght in bytes and name");
            }
            if (!int.TryParse(messageHeaderFields[0], out var messageLength) || messageLength < 0)
            {
                throw new QuaveRenClientLprDataException("LPR data file message header has invalid lenght of: " + messageHeaderFields[0]);
            }
            context.SendSuccessResponse();

            DataFileName = messageHeaderFields[1];
            // The body is not read here: the next DataFileLength bytes on the stream are file
            // content. They must be consumed before another message is read, or they would be
            // parsed as a type byte.
            DataFileLength = messageLength;
        }

        public string DataFileName { get; }
        public int DataFileLength { get; }
    }
}
