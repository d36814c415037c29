/*
 * Base for message type descriptors. Each holds the byte that identifies it on the wire and a
 * description used as its string form. The generic subclass adds the builder that LprContext
 * invokes after reading that byte, to parse the message body from the context.
 */
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages;
using System;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages
{
    public abstract class LprMessageType
    {
        public byte ProtocolValue { get; }

        public string Description { get; }

        protected LprMessageType(byte value, string description)
        {
            ProtocolValue = value;
            Description = description;
        }

        public override string ToString()
        {
            return Description;
        }
    }

    public abstract class LprMessageType<TMessage> : LprMessageType
        where TMessage : LprMessage
    {
        protected LprMessageType(byte value, string description, Func<LprContext, TMessage> builder) : base(value, description)
        {
            Builder = builder;
        }

        public Func<LprContext, TMessage> Builder { get; }
    }
}
