// Stand-in for the QuaveRen server (which can't be had here): reads IPP/1.1 requests and writes
// responses (RFC 8010), big-endian through the core's BinaryStream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using QuaveRen.Client.Core.Runtime.Binary;

namespace QuaveRen.Server.StandIn
{
    internal class IppRequest
    {
        public short OperationId { get; private set; }
        public int RequestId { get; private set; }
        /// <summary>
        /// The first value of each attribute as UTF-8 text; additional values are skipped.
        /// </summary>
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();
        public byte[] Document { get; private set; }

        public static IppRequest Parse(byte[] body)
        {
            var stream = new MemoryStream(body);
            var reader = new BinaryStream(stream, Endianness.BigEndian);
            var request = new IppRequest();
            reader.ReadInt16();
            request.OperationId = reader.ReadInt16();
            request.RequestId = reader.ReadInt32();
            while (true)
            {
                byte tag = reader.ReadByte();
                if (tag == 0x03)
                {
                    break;
                }
                if (tag < 0x10)
                {
                    continue;
                }
                string name = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt16()));
                byte[] value = reader.ReadBytes(reader.ReadInt16());
                if (name.Length > 0 && !request.Attributes.ContainsKey(name))
                {
                    request.Attributes[name] = Encoding.UTF8.GetString(value);
                }
            }
            int position = (int)stream.Position;
            request.Document = new byte[body.Length - position];
            Array.Copy(body, position, request.Document, 0, request.Document.Length);
            return request;
        }
    }

    internal static class IppResponse
    {
        public const short Ok = 0x0000;
        public const short NotAuthorized = 0x0403;
        public const short OperationNotSupported = 0x0501;

        public static byte[] Build(short status, int requestId, int? jobId)
        {
            var stream = new MemoryStream();
            var writer = new BinaryStream(stream, Endianness.BigEndian);
            writer.Write((byte)1);
            writer.Write((byte)1);
            writer.Write(status);
            writer.Write(requestId);
            writer.Write((byte)0x01);
            WriteAttribute(writer, 0x47, "attributes-charset", Encoding.UTF8.GetBytes("utf-8"));
            WriteAttribute(writer, 0x48, "attributes-natural-language", Encoding.UTF8.GetBytes("en"));
            if (jobId.HasValue)
            {
                writer.Write((byte)0x02);
                WriteAttribute(writer, 0x21, "job-id", BinaryConverter.ToBytes(jobId.Value, Endianness.BigEndian));
            }
            writer.Write((byte)0x03);
            return stream.ToArray();
        }

        private static void WriteAttribute(BinaryStream writer, byte tag, string name, byte[] value)
        {
            byte[] nameBytes = Encoding.UTF8.GetBytes(name);
            writer.Write(tag);
            writer.Write((short)nameBytes.Length);
            writer.Write(nameBytes);
            writer.Write((short)value.Length);
            writer.Write(value);
        }
    }
}
