/*
 * Two fixed instances describe the byte orders. IsSystemEndianness is derived once from
 * BitConverter.IsLittleEndian, so exactly one of them is true on any machine, and the private
 * constructor allows no other instances.
 */
using System;

namespace QuaveRen.Client.Core.Runtime.Binary
{
    public class Endianness
    {
        public string Name { get; }
        public bool IsSystemEndianness { get; }

        private Endianness(string name, bool isSystem)
        {
            Name = name;
            IsSystemEndianness = isSystem;
        }
        
        public static Endianness BigEndian { get; } = new Endianness("Big Endian", !BitConverter.IsLittleEndian);

        public static Endianness LittleEndian { get; } = new Endianness("Little Endian", BitConverter.IsLittleEndian);
    }
}
