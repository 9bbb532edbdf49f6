using System;

namespace QuameTix.JalvirixUtils
{
    /// <summary>
    /// CRC-32 (IEEE 802.3, as in ZIP): reflected polynomial 0xEDB88320, initial value and final
    /// XOR 0xFFFFFFFF.
    /// </summary>
    public class Crc32
    {
        private readonly uint[] table = new uint[256];

        public Crc32()
        {
            for (uint i = 0; i < table.Length; i++)
            {
                uint value = i;
                for (int bit = 0; bit < 8; bit++)
                    value = (value & 1) != 0 ? (value >> 1) ^ 0xEDB88320u : value >> 1;
                table[i] = value;
            }
        }

        public uint ComputeChecksum(byte[] bytes)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes)
                crc = (crc >> 8) ^ table[(crc ^ b) & 0xFF];
            return ~crc;
        }

        /// <summary>
        /// The checksum in host byte order, as BitConverter gives it.
        /// </summary>
        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            return BitConverter.GetBytes(ComputeChecksum(bytes));
        }
    }
}
