/*
 * Implements XXTEA on single 16-byte blocks and chains blocks in CBC mode. Bytes are packed into
 * four big-endian 32-bit words, btea scrambles them with a four-word key, and the words are
 * unpacked again. The CBC routines XOR each block with the previous ciphertext block, starting
 * from a copy of the IV, so both directions need the same key and IV.
 */
using System;

namespace SelroTor.Encrypt
{
    internal static class XxTea
    {
        /// <summary>
        /// Mixing term added to or subtracted from each word; it combines neighbour words y and z,
        /// the running sum, and the key word picked by the low two bits of p XORed with e.
        /// </summary>
        static uint MX(uint sum, uint y, uint z, uint p, uint e, uint[] k)
        {
            return ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
        }

        static void btea(uint[] v, int n, uint[] key)
        {
            const uint DELTA = 0x9e3779b9;
            uint sum = 0;
            uint z = 0;
            uint y = 0;
            uint e = 0;
            uint _q = 0;
            uint p = 0;

            if (n > 1) /* Coding Part */
            {
                // Positive n encrypts n words in 6 + 52 / n rounds; for the 4 words used here that
                // is 19 rounds, each adding DELTA to sum.
                _q = (uint)(6 + 52/n);
                z = v[n - 1];
                do
                {
                    sum += DELTA;
                    e = (sum >> 2) & 3;
                    for (p = 0; p < n - 1; p++)
                    {
                        y = v[p + 1];
                        z = v[p] += MX(sum, y, z, p, e, key);
                    }
                    y = v[0];
                    z = v[n - 1] += MX(sum, y, z, p, e, key);

                } while (--_q != 0);
            }
            else /* Decoding Part */
            {
                // Negative n decrypts -n words: sum starts at rounds times DELTA, the words are
                // undone in reverse order, and the loop ends when sum falls back to 0 after the
                // last round.
                n = -n;
                _q = (uint)(6 + 52 / n);
                sum = _q * DELTA;
                y = v[0];
                do
                {
                    e = (sum >> 2) & 3;
                    for (p = (uint)(n - 1); p > 0; p--)
                    {
                        z = v[p - 1];
                        y = v[p] -= MX(sum, y, z, p, e, key);
                    }
                    z = v[n - 1];
                    y = v[0] -= MX(sum, y, z, p, e, key);
                    sum -= DELTA;

                } while (sum != 0);
            }
        }

        /// <summary>
        /// Reads the first 16 bytes as four big-endian words, e.g. 01 02 03 04 becomes 0x01020304;
        /// UINT32ArrayToByte reverses this.
        /// </summary>
        private static void byteArrayToUINT32(byte[] _in, uint[] _out)
        {
            uint i_out, i_in;
            for (i_out = 0, i_in = 0; i_out < 4; i_out++)
            {
                _out[i_out] = _in[i_in++];
                _out[i_out] <<= 8;
                _out[i_out] |= _in[i_in++];
                _out[i_out] <<= 8;
                _out[i_out] |= _in[i_in++];
                _out[i_out] <<= 8;
                _out[i_out] |= _in[i_in++];
            }
        }
        private static void UINT32ArrayToByte(uint[] _in, byte[] _out)
        {
            uint i_in, i_out;
            for (i_in = 0, i_out = 0; i_in < 4; i_in++)
            {
                _out[i_out++] = (byte)((_in[i_in] >> 24) & 0xFF);
                _out[i_out++] = (byte)((_in[i_in] >> 16) & 0xFF);
                _out[i_out++] = (byte)((_in[i_in] >> 8) & 0xFF);
                _out[i_out++] = (byte)((_in[i_in]) & 0xFF);
            }
        }

        public static void xxtea128Encrypt(byte[] key, byte[] dataIn, byte[] dataOut)
        {
            uint[] _data = new uint[4];
            uint[] _key = new uint[4];
            byteArrayToUINT32(key, _key);
            byteArrayToUINT32(dataIn, _data);
            btea(_data, 4, _key);
            UINT32ArrayToByte(_data, dataOut);
        }

        public static void xxtea128Decrypt(byte[] key, byte[] dataIn, byte[] dataOut)
        {
            uint[] _data = new uint[4];
            uint[] _key = new uint[4];
            byteArrayToUINT32(key, _key);
            byteArrayToUINT32(dataIn, _data);
            btea(_data, -4, _key);
            UINT32ArrayToByte(_data, dataOut);
        }

        private static void xorArrays_16(byte[] a, byte[] b, byte[] c)
        {
            for (int i = 0; i < 16; i++)
            {
                a[i] = (byte)(b[i] ^ c[i]);
            }
        }

        public static byte[] xxtea128EncryptCBC(byte[] key, byte[] dataIn, byte[] IV)
        {
            // Rounds the output up to whole 16-byte blocks and zero-fills the tail, e.g. 39 input
            // bytes give 48; empty input gives an empty result.
            byte[] dataOut = new byte[(dataIn.Length / 16) * 16 + (dataIn.Length % 16 != 0 ? 16 : 0)];
            byte[] data = new byte[dataOut.Length];
            Array.Copy(dataIn, 0, data, 0, dataIn.Length);

            byte[] feedback_value = new byte[16];
            Array.Copy(IV, 0, feedback_value, 0, feedback_value.Length);
            int j = 0;
            while (j < data.Length)
            {
                byte[] vector = new byte[16];
                Array.Copy(data, j, vector, 0, 16);

                byte[] tmp = new byte[16];
                // Each plaintext block is XORed with the IV for the first block and with the
                // previous ciphertext block after that.
                xorArrays_16(tmp, vector, feedback_value);

                xxtea128Encrypt(key, tmp, vector);
                Array.Copy(vector, 0, dataOut, j, 16);
                Array.Copy(vector, 0, feedback_value, 0, 16);
                j += 16;
            }
            return dataOut;
        }

        /// <summary>
        /// Input must be whole 16-byte blocks, since Array.Copy throws on a short final block; the
        /// zero padding added by encryption stays in the output.
        /// </summary>
        public static byte[] xxtea128DecryptCBC(byte[] key, byte[] dataIn, byte[] IV)
        {
            byte[] dataOut = new byte[dataIn.Length];

            byte[] feedback_value = new byte[16];
            Array.Copy(IV, 0, feedback_value, 0, feedback_value.Length);
            int j = 0;
            while (j < dataIn.Length)
            {
                byte[] data = new byte[16];
                byte[] vector = new byte[16];
                Array.Copy(dataIn, j, vector, 0, 16);
                xxtea128Decrypt(key, vector, data);
                // xorArrays_16 writes into its first argument, so data may also be one of its
                // sources.
                xorArrays_16(data, data, feedback_value);

                Array.Copy(data, 0, dataOut, j, 16);
                Array.Copy(vector, 0, feedback_value, 0, 16);
                j += 16;
            }
            return dataOut;
        }
    }
}
