/*
 * Computes the checksum XModem appends to each block and checks on receipt, shifting bit by bit
 * over the given byte range without a lookup table.
 */
namespace SelroTor.XModem
{
    /// <summary>
    /// CRC-16/CCITT as XMODEM uses it: polynomial 0x1021, initial value 0, no reflection.
    /// </summary>
    public static class Crc16
    {
        private const ushort POLYNOMIAL = 0x1021;

        public static ushort CRC16_ccitt(byte[] buffer, int offset, int length)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + length; i++)
            {
                // Each byte enters the high half, so its bits leave most significant first; a zero
                // length returns 0.
                crc ^= (ushort)(buffer[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x8000) != 0)
                        crc = (ushort)((crc << 1) ^ POLYNOMIAL);
                    else
                        crc = (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
