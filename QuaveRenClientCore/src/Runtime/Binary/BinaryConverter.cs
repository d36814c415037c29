/*
 * Converts between integers and byte arrays in a chosen byte order, and between bytes and hex
 * strings. BitConverter works in the machine's order, so each conversion reverses the bytes only
 * when the requested Endianness is not the system one.
 */
using System;

namespace QuaveRen.Client.Core.Runtime.Binary
{
    public class BinaryConverter
    {
        private static byte[] ToBytes<TIn>(Func<TIn, byte[]> converter, TIn value, Endianness endian)
        {
            byte[] result = converter(value);
            if (endian.IsSystemEndianness)
            {
                return result;
            }
            Array.Reverse(result);
            return result;
        }

        /// <summary>
        /// Reverses a copy, so the caller's array is left untouched. The array must be exactly the
        /// size of the target type: a longer one would be read from its reversed tail, and a
        /// shorter one makes BitConverter throw.
        /// </summary>
        private static TOut To<TOut>(Func<byte[], TOut> converter, byte[] value, Endianness endian)
        {
            byte[] copy = new byte[value.Length];
            Array.Copy(value, 0, copy, 0, value.Length);
            if (!endian.IsSystemEndianness)
            {
                Array.Reverse(copy);
            }
            return converter(copy);
        }
        
        /// <summary>
        /// On a little-endian machine, 1 as BigEndian comes from BitConverter as 01 00 00 00 and is
        /// reversed to 00 00 00 01.
        /// </summary>
        public static byte[] ToBytes(int value, Endianness endian)
        {
            return ToBytes(BitConverter.GetBytes, value, endian);
        }

        public static byte[] ToBytes(short value, Endianness endian)
        {
            return ToBytes(BitConverter.GetBytes, value, endian);
        }

        public static short ToInt16(byte[] value, Endianness endianness)
        {
            return To(v => BitConverter.ToInt16(v, 0), value, endianness);
        }
        
        public static int ToInt32(byte[] value, Endianness endianness)
        {
            return To(v => BitConverter.ToInt32(v, 0), value, endianness);
        }
        
        /// <summary>
        /// Produces uppercase digits with no separators, so bytes 0A FF give 0AFF.
        /// </summary>
        public static string ToHex(byte[] bytes)
        {
            return  BitConverter.ToString(bytes).Replace("-", String.Empty);
        }

        /// <summary>
        /// Only spaces are stripped, and each following pair of hex digits becomes one byte, so 0a
        /// ff gives 0A FF. An odd trailing digit is dropped, and any other character makes
        /// Convert.ToByte throw.
        /// </summary>
        public static byte[] ToHex(string input)
        {
            input = input.Replace(" ", String.Empty);
            int length = input.Length / 2;
            byte[] result = new byte[length];
            for (int i = 0; i < length; i++)
                result[i] = Convert.ToByte(input.Substring(i * 2, 2), 16);
            return result;
        }
    }
}
