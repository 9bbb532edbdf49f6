using System;

namespace QuameTix
{
    /// <summary>
    /// Encodes numeric IDs into the byte form sent to the device.
    /// </summary>
    internal static class JalvirixBinaryOps
    {
        /// <summary>
        /// Returns three bytes when useLinkTable is set. Otherwise it returns one or two bytes,
        /// depending on whether the leading byte is zero.
        /// </summary>
        public static byte[] GetExternalIdBytes(int externalID, bool useLinkTable = false)
        {
            if (useLinkTable)
            {
                // Link-table form: a 0x80 marker byte followed by the two ID bytes, always three
                // bytes long.
                byte[] result = new byte[3];
                result[0] = 0x80;
                // The cast to ushort keeps only the low 16 bits, so 70000 is sent as 4464. The two
                // bytes are written in the order ReverseBytes and BitConverter leave them.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)externalID)), 0, result, 1, 2);
                return result;
            }

            // Bytes to hold the ID
            byte[] newExternalID = new byte[2];

            // Assign value to the byte array
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)externalID)), 0, newExternalID, 0, 2);

            // Remove non-useful bytes
            // If the first byte is 0x00, a single byte holds the ID
            if (newExternalID[0] == 0x00)
            {
                // Moves the remaining byte to the front before shrinking, because Array.Resize
                // keeps only the leading element. An ID of 0 yields the single byte 0x00.
                newExternalID[0] = newExternalID[1];
                Array.Resize(ref newExternalID, 1);
            }

            // Return byte array with ID.
            return newExternalID;
        }
    }
}
