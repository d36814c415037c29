/*
 * Wraps a stream to read and write bytes and 16- and 32-bit integers in one byte order fixed at
 * construction. Multi-byte reads first collect exactly the needed bytes, then convert them through
 * BinaryConverter. Running out of data throws the end-of-stream exception, except in
 * ReadOptionalByte, which returns null.
 */
using System.IO;
using QuaveRen.Client.Core.Runtime.Exceptions;

namespace QuaveRen.Client.Core.Runtime.Binary
{
    public class BinaryStream
    {
        private readonly Stream _stream;
        private readonly Endianness _endianness;

        public BinaryStream(Stream stream, Endianness endianness)
        {
            _stream = stream;
            _endianness = endianness;
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so the loop keeps reading until the array
        /// is full; a read of zero means the stream ended early. A length of zero returns an empty
        /// array without touching the stream.
        /// </summary>
        public byte[] ReadBytes(int length)
        {
            byte[] bytes = new byte[length];
            int pos = 0;
            while (pos < length)
            {
                int remaining = length - pos;
                int read = _stream.Read(bytes, pos, remaining);
                if (read <= 0)
                {
                    throw new QuaveRenClientEndOfBinaryStreamException("End of stream detected");
                }
                pos += read;
            }
            return bytes;
        }
        
        public int ReadInt32()
        {
            return BinaryConverter.ToInt32(ReadBytes(4), _endianness);
        }
                
        public short ReadInt16()
        {
            return BinaryConverter.ToInt16(ReadBytes(2), _endianness);
        }
        
        public byte? ReadOptionalByte()
        {
            int result = _stream.ReadByte();
            if (result < 0)
            {
                return null;
            }
            return (byte)result;
        }
        
        public byte ReadByte()
        {
            int result = _stream.ReadByte();
            if(result < 0)
            {
                throw new QuaveRenClientEndOfBinaryStreamException("End of stream detected");
            }
            return (byte)result;
        }
        
        public void Write(byte value)
        {
            _stream.WriteByte(value);
        }

        public void Write(short value)
        {
            byte[] convertedValue = BinaryConverter.ToBytes(value, _endianness);
            _stream.Write(convertedValue, 0, convertedValue.Length);
        }
        
        public void Write(int value)
        {
            byte[] convertedValue = BinaryConverter.ToBytes(value, _endianness);
            _stream.Write(convertedValue, 0, convertedValue.Length);
        }
        
        /// <summary>
        /// Writes the array as is; no byte-order conversion applies to raw bytes.
        /// </summary>
        public void Write(byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
        }
    }
}
