/*
 * Fixed set of LPR command types. Each one pairs the protocol byte that starts a command with a
 * description and a builder that reads the rest of the command from an LprContext.
 * LprContext.ReadLprCommandMessage reads the byte, finds the type here and invokes its builder.
 * The private constructor limits the set to the static instances below.
 */
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions;
using System;
using System.Collections.Generic;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command
{
    public class LprCommandMessageType : LprMessageType<LprCommandMessage>
    {
        private LprCommandMessageType(byte value, string description, Func<LprContext, LprCommandMessage> builder) : base(value, description, builder)
        {
        }

        public static LprCommandMessageType PrintWaitingJobs { get; } = new LprCommandMessageType(0x1, "Print waiting jobs", (c) => new LprCommandPrintWaitingJobsMessage(c));
        public static LprCommandMessageType ReceivePrinterJob { get; } = new LprCommandMessageType(0x2, "Receive a printer job", (c) => new LprCommandReceivePrinterJobMessage(c));
        public static LprCommandMessageType SendShortQueueState { get; } = new LprCommandMessageType(0x3, "Send queue state (short)", (c) => new LprCommandSendShortQueueStateMessage(c));
        public static LprCommandMessageType SendLongQueueState { get; } = new LprCommandMessageType(0x4, "Send queue state (long)", (c) => new LprCommandSendLongQueueStateMessage(c));
        public static LprCommandMessageType RemoveJobs { get; } = new LprCommandMessageType(0x5, "Remove jobs", (c) => new LprCommandRemoveJobsMessage(c));

        /// <summary>
        /// Lookup only sees the types yielded here, so a new static type must also be added to this
        /// list, or its byte will throw.
        /// </summary>
        public static IEnumerable<LprCommandMessageType> MessageTypes
        {
            get
            {
                yield return PrintWaitingJobs;
                yield return ReceivePrinterJob;
                yield return SendShortQueueState;
                yield return SendLongQueueState;
                yield return RemoveJobs;
            }
        }

        /// <summary>
        /// Linear search over the listed types in which the first match wins, so protocol values
        /// must stay unique.
        /// </summary>
        public static LprCommandMessageType GetMessageTypeByProtocolByte(byte value)
        {
            foreach (var messageType in MessageTypes)
            {
                if (messageType.ProtocolValue == value)
                {
                    return messageType;
                }
            }

            // Reached for any byte that matches none of the five values, for example 0 or 6.
            throw new QuaveRenClientLprException("Could not find LPR message type for value: " + value);
        }
    }
}
