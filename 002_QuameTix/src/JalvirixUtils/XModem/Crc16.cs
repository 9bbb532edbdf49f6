namespace QuameTix.JalvirixUtils.XModem
{
    /// <summary>
    /// CRC-16/CCITT as used by XMODEM: polynomial 0x1021, initial value 0, no reflection.
    /// </summary>
    public static class Crc16
    {
        public static ushort CRC16_ccitt(byte[] data, int offset, int length)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x8000) != 0)
                        crc = (ushort)((crc << 1) ^ 0x1021);
                    else
                        crc = (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
