/*
 * Wraps the byte streams of one LPR connection and turns them into protocol reads and writes. A
 * single type byte selects a message type, and that type's builder then reads the rest of the
 * message through the same context. Strings are read as lines up to a line-feed separator and
 * decoded one byte per character. Every byte read is passed to the message logger, and the
 * BeginContext/EndContext calls bracket the bytes of each part. Replies are single status bytes
 * written to the output stream.
 */
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Logging;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Receive;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon
{
    public class LprContext : IDisposable
    {
        /// <summary>
        /// Line terminator for every LPR string; ReadLprString stops on it and never includes it in
        /// the returned text.
        /// </summary>
        private static readonly byte LprLineSeparator = 0x0a;
        /// <summary>
        /// ISO-8859-1 maps each byte to exactly one character, so any byte sequence decodes without
        /// loss or error.
        /// </summary>
        private static readonly Encoding LprStringEncoding = Encoding.GetEncoding("ISO-8859-1");

        private readonly Stream _input;
        private readonly Stream _output;
        private readonly ILprMessageLogger _logger;

        /// <summary>
        /// Used when one stream, such as a socket stream, both reads and writes; Dispose then
        /// closes it only once.
        /// </summary>
        public static LprContext BySingleStream(Stream stream, ILprMessageLogger logger)
        {
            return new LprContext(stream, stream, logger);
        }

        public static LprContext BySeparatedStreams(Stream input, Stream output, ILprMessageLogger logger)
        {
            return new LprContext(input, output, logger);
        }

        private LprContext(Stream input, Stream output, ILprMessageLogger logger)
        {
            _input = input;
            _output = output;
            _logger = logger;
        }

        /// <summary>
        /// The type byte is consumed first, then the matching builder reads the rest; an unknown
        /// byte throws before any further bytes are read.
        /// </summary>
        public LprCommandMessage ReadLprCommandMessage()
        {
            _logger.BeginContext("Start of LPR command byte");
            var type = LprCommandMessageType.GetMessageTypeByProtocolByte(ReadLprByte());
            _logger.EndContext("End of LPR command byte");

            _logger.BeginContext("Start of LPR command message");
            var message = type.Builder.Invoke(this);
            _logger.EndContext("End of LPR command message");

            return message;
        }

        public LprReceiveMessage ReadLprReceiveMessage()
        {
            _logger.BeginContext("Start of LPR receive command byte");
            var type = LprReceiveMessageType.GetMessageTypeByProtocolByte(ReadLprByte());
            _logger.EndContext("End of LPR receive command byte");

            _logger.BeginContext("Start of LPR receive message");
            var message = type.Builder.Invoke(this);
            _logger.EndContext("End of LPR receive message");

            return message;
        }

        /// <summary>
        /// Fails on end of stream instead of returning -1. Any stream error, such as a read
        /// timeout, is rethrown as QuaveRenClientLprException carrying only the original message
        /// text; the end-of-stream exception is itself caught and rewrapped the same way.
        /// </summary>
        public byte ReadLprByte()
        {
            try
            {
                var value = _input.ReadByte();
                if (value < 0)
                {
                    throw new QuaveRenClientLprException("End of stream detected while parsing LPR message");
                }
                var lprByte = (byte)value;
                _logger.Append(lprByte);
                return lprByte;
            }
            catch (Exception ex)
            {
                throw new QuaveRenClientLprException("An error occured while parsing LPR message, error: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads up to the next separator, and at most 4095 bytes fit before it: after 4096
        /// non-separator bytes the loop ends and throws. A separator as the very first byte returns
        /// an empty string.
        /// </summary>
        public string ReadLprString()
        {
            var index = 0;
            var lprBuffer = new byte[4096];
            while (index < lprBuffer.Length)
            {
                var lprByte = ReadLprByte();
                if (lprByte == LprLineSeparator)
                {
                    return LprStringEncoding.GetString(lprBuffer, 0, index);
                }
                else
                {
                    lprBuffer[index++] = lprByte;
                }
            }
            throw new QuaveRenClientLprDataException("LPR string is far to long");
        }

        /// <summary>
        /// Lazy iterator: nothing is read from the input until enumeration starts, so callers must
        /// enumerate it (for example with ToArray) before reading the next message. Exactly length
        /// bytes are buffered and then split into lines; a length of 0 yields nothing.
        /// </summary>
        public IEnumerable<string> ReadLprContents(int length)
        {
            if (length < 0)
            {
                throw new QuaveRenClientLprDataException("LPR content length must not be negative: " + length);
            }

            using (var memory = new MemoryStream())
            {
                for (int i = 0; i < length; i++)
                {
                    memory.WriteByte(ReadLprByte());
                }
                memory.Position = 0;

                // Every line must end with the separator; a final line without one reaches the end
                // of the memory stream and throws.
                while (memory.Position < memory.Length)
                {
                    // A temporary context over the buffer reuses ReadLprString, so these bytes go
                    // through the same logger a second time.
                    yield return LprContext.BySingleStream(memory, _logger).ReadLprString();
                }
            }
        }

        /// <summary>
        /// A zero byte acknowledges the previous step; SendErrorResponse writes a nonzero byte
        /// instead.
        /// </summary>
        public void SendSuccessResponse()
        {
            _output.WriteByte(0);
        }

        public void SendErrorResponse()
        {
            _output.WriteByte(0x4e);
        }

        /// <summary>
        /// Expects a single zero byte after a transferred file; any other value throws.
        /// </summary>
        public void ValidateEndOfReceiveMessage()
        {
            _logger.BeginContext("Start validating LPR content file");
            if (ReadLprByte() != 0)
            {
                throw new QuaveRenClientLprException("Invalid end of receive command detected");
            }
            _logger.EndContext("End validating LPR content file");
        }

        public void Dispose()
        {
            if (_input == _output)
            {
                _input.Dispose();
            }
            else
            {
                _input.Dispose();
                _output.Dispose();
            }
        }

        /// <summary>
        /// Hands over the raw input, for example to copy a known number of file bytes; reads made
        /// there bypass the logger.
        /// </summary>
        public void OnInput(Action<Stream> consumer)
        {
            consumer.Invoke(_input);
        }
    }
}
