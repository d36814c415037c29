/*
 * Closed set of subcommands that follow a receive-job command, mapping bytes 1 to 3 to builders
 * the same way LprCommandMessageType does. LprContext.ReadLprReceiveMessage reads the byte, looks
 * it up here and runs the builder. These values overlap the command bytes, so which lookup applies
 * depends only on which Read method the caller uses.
 */
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions;
using System.Collections.Generic;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Receive
{
    public class LprReceiveMessageType : LprMessageType<LprReceiveMessage>
    {
        private LprReceiveMessageType(byte value, string description, System.Func<LprContext, LprReceiveMessage> builder) : base(value, description, builder)
        {
        }

        public static LprReceiveMessageType AbortJob { get; } = new LprReceiveMessageType(0x1, "Abort job", (c) => new LprReceiveAbortJobMessage(c));
        public static LprReceiveMessageType ReceiveControlFile { get; } = new LprReceiveMessageType(0x2, "Receive control file", (c) => new LprReceiveControlFileMessage(c));
        public static LprReceiveMessageType ReceiveDataFile { get; } = new LprReceiveMessageType(0x3, "Receive data file", (c) => new LprReceiveDataFileMessage(c));

        /// <summary>
        /// Lookup sees only the types yielded here, so a new type must be added to this list too.
        /// </summary>
        public static IEnumerable<LprReceiveMessageType> MessageTypes
        {
            get
            {
                yield return AbortJob;
                yield return ReceiveControlFile;
                yield return ReceiveDataFile;
            }
        }

        /// <summary>
        /// Linear search in which the first match wins; any byte other than 1, 2 or 3 throws.
        /// </summary>
        public static LprReceiveMessageType GetMessageTypeByProtocolByte(byte value)
        {
            foreach (var messageType in MessageTypes)
            {
                if (messageType.ProtocolValue == value)
                {
                    return messageType;
                }
            }

            throw new QuaveRenClientLprException("Could not find LPR receive message type for value: " + value);
        }
    }
}
