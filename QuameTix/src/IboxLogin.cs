/*
 * Runs a client login handshake. getLOGIN0 picks a generator and a secret exponent and returns the
 * generator, the modulus and the client's public value. processLOGIN1 checks the server's value,
 * derives the shared secret, and from it and the password builds a 16-byte key and two 16-byte
 * IVs. getLOGIN2 encrypts a session-parameter JSON with XXTEA in CBC mode. The calls must run in
 * that order, since each one reads fields the one before fills.
 */
using System;
using System.Linq;
using System.Text;
using System.Numerics;

namespace QuameTix
{
    public class IboxLogin
    {
        byte[] pKey;
        byte[] pIV_TX;
        byte[] pIV_RX;
        /// <summary>
        /// Secret exponent, set through the ref argument in getLOGIN0 and read by processLOGIN1.
        /// </summary>
        BigInteger a;
        BigInteger g;
        string _password;

        public IboxLogin(string password)
        {
            _password = password;
            // Key and both IVs are 16 bytes, the XXTEA key and block size; processLOGIN1 fills
            // them in place.
            pKey = new byte[16];
            pIV_TX = new byte[16];
            pIV_RX = new byte[16];
        }

        public string getLOGIN0()
        {
            g = DiffieHellman.getGenerator(DiffieHellman.p, DiffieHellman.q);

            // ToByteArray is little-endian two's complement, so reversing gives the big-endian
            // form sent as Base64; a positive value whose top bit is set keeps a leading zero
            // byte.
            byte[] bytesP = DiffieHellman.p.ToByteArray();
            Array.Reverse(bytesP);
            byte[] bytesG = g.ToByteArray();
            Array.Reverse(bytesG);
            string P = Convert.ToBase64String(bytesP);
            string G = Convert.ToBase64String(bytesG);

            BigInteger clientDHMessage = DiffieHellman.getDHSemikey(g, DiffieHellman.p, ref a);
            byte[] bytesSK1 = clientDHMessage.ToByteArray();
            Array.Reverse(bytesSK1);
            string SK1 = Convert.ToBase64String(bytesSK1);

            return G + ";" + P + ";" + SK1;
        }

        public int processLOGIN1(String login1)
        {
            byte[] SK2;
            try
            {
                // Malformed Base64 throws FormatException, which is reported as -1 like a failed
                // check.
                SK2 = Convert.FromBase64String(login1);
            }
            catch
            {
                return -1;
            }
            // Reverse the big-endian wire bytes into the little-endian order BigInteger reads.
            Array.Reverse(SK2);
            SK2 = SK2.Concat(new byte[] { 0 }).ToArray(); // Converting to BigInteger requires final byte to be
                                                          // zero to avoid a signed number.
            BigInteger B = new BigInteger(SK2);
            // Rejects 0, 1, p-1 and larger values, and any B whose q-th power mod p is not 1; on
            // rejection no key or IV is written.
            if (B <= BigInteger.One || B >= DiffieHellman.p - BigInteger.One ||
                !BigInteger.ModPow(B, DiffieHellman.q, DiffieHellman.p).IsOne)
            {
                return -1;
            }
            BigInteger CKey = DiffieHellman.getCompleteKey(B, a, DiffieHellman.p);
            byte[] TempKey = CKey.ToByteArray();
            Array.Reverse(TempKey);
            System.Security.Cryptography.SHA1 mySHA1 = new System.Security.Cryptography.SHA1Managed();
            byte[] pwd_bytes = Encoding.UTF8.GetBytes(_password);
            // SHA-1 gives 20 bytes; the four XORs below fold bytes 16 to 19 into positions 0, 4, 8
            // and 12, so the whole digest reaches the first 16 bytes.
            byte[] Key1 = mySHA1.ComputeHash(pwd_bytes, 0, pwd_bytes.Length);
            Key1[0] ^= Key1[16];
            Key1[4] ^= Key1[17];
            Key1[8] ^= Key1[18];
            Key1[12] ^= Key1[19];
            // Drops the sign byte ToByteArray adds when the top byte has its high bit set, so a
            // secret whose top byte is 0x9A reverses to 00 9A ... and is hashed from 9A on; this
            // also shifts the bytes taken for the IVs below.
            if (TempKey[0] == 0 && TempKey[1] >= 128)
            {
                byte[] tkey = new byte[TempKey.Length - 1];
                Array.Copy(TempKey, 1, tkey, 0, TempKey.Length - 1);
                TempKey = tkey;
            }
            byte[] Key2 = mySHA1.ComputeHash(TempKey, 0, TempKey.Length);
            // Key2 folds into positions 1, 5, 9 and 13, one place over from Key1's fold.
            Key2[1] ^= Key2[16];
            Key2[5] ^= Key2[17];
            Key2[9] ^= Key2[18];
            Key2[13] ^= Key2[19];
            int i;
            // The key is the byte-wise XOR of the two folded digests, first 16 bytes only.
            for (i = 0; i < 16; i++)
            {
                Key2[i] ^= Key1[i];
                pKey[i] = Key2[i];
            }
            // The IVs are the first two 16-byte slices of the secret; TempKey needs at least 32
            // bytes or Array.Copy throws.
            Array.Copy(TempKey, 0, pIV_TX, 0, 16);
            Array.Copy(TempKey, 16, pIV_RX, 0, 16);

            return 0;
        }

        public string getLOGIN2(bool encrypted = false)
        {
            // With false the JSON is 39 bytes and the CBC routine zero-pads it to 48; with true it
            // is 38, also padded to 48.
            string f = "{\"sessionParams\":[{\"encrypted\":" + (encrypted ? "true" : "false") + "}]}";
            // Reads pKey and pIV_TX as filled by processLOGIN1, so that call must have returned 0
            // first.
            byte[] encrypted_data = XxTea.xxtea128EncryptCBC(pKey, Encoding.UTF8.GetBytes(f), pIV_TX);
            return Convert.ToBase64String(encrypted_data);
        }
    }

    static class XxTea
    {
        private static uint MX(uint sum, uint y, uint z, uint p, uint e, uint[] k)
        {
            // Addition binds tighter than XOR, so this computes (A + B) ^ (C + D); the key word is
            // picked by the low two bits of p XORed with e.
            return ((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4)) ^ (sum ^ y) + (k[(p & 3) ^ e] ^ z);
        }

        /// <summary>
        /// Encrypts n words in place when n is above 1 and decrypts -n words when n is negative;
        /// callers pass 4 and -4, giving 6 + 52/4 = 19 rounds.
        /// </summary>
        private static void btea(uint[] v, int n, uint[] key)
        {
            uint y, z, sum = 0;
            uint p = 0;
            uint rounds = 0;
            uint e = 0;

            if (n > 1)
            {
                rounds = (uint)(6 + 52 / n);
                z = v[n - 1];
                do
                {
                    // Each round adds the constant with uint wrap-around; e takes bits 2 and 3 of
                    // sum to vary which key word is used.
                    sum += 0x9E3779B9;
                    e = (sum >> 2) & 3;
                    for (p = 0; p < n - 1; p++)
                    {
                        y = v[p + 1];
                        // z carries the word just updated into the next MX call, chaining each
                        // change into its neighbour.
                        z = v[p] += MX(sum, y, z, p, e, key);
                    }
                    y = v[0];
                    // The last word wraps around to v[0] as its right neighbour; p equals n-1 here
                    // from the loop.
                    z = v[n - 1] += MX(sum, y, z, p, e, key);
                } while (--rounds != 0);
            }
            else
            {
                n = -n;
                rounds = (uint)(6 + 52 / n);
                // Decryption starts from the final encryption sum, 19 times the constant mod 2^32,
                // and walks the words and sums backward to undo each step.
                sum = rounds * 0x9E3779B9;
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
                    sum -= 0x9E3779B9;
                } while (--rounds != 0);
            }
        }

        /// <summary>
        /// Packs the first 16 bytes into four big-endian words, so bytes 01 02 03 04 become
        /// 0x01020304.
        /// </summary>
        private static void byteArrayToUINT32(byte[] _in, uint[] _out)
        {
            uint i;
            uint j = 0;
            for (i = 0; i < 4; i++)
            {
                _out[i] = _in[j++];
                _out[i] <<= 8;
                _out[i] |= _in[j++];
                _out[i] <<= 8;
                _out[i] |= _in[j++];
                _out[i] <<= 8;
                _out[i] |= _in[j++];
            }
        }

        /// <summary>
        /// Inverse of byteArrayToUINT32: writes each word as four big-endian bytes.
        /// </summary>
        private static void UINT32ArrayToByte(uint[] _in, byte[] _out)
        {
            uint i;
            uint j = 0;

            for (i = 0; i < 4; i++)
            {
                _out[j] = (byte)((_in[i] >> 24) & 0xFF);
                j++;
                _out[j] = (byte)((_in[i] >> 16) & 0xFF);
                j++;
                _out[j] = (byte)((_in[i] >> 8) & 0xFF);
                j++;
                _out[j] = (byte)((_in[i] >> 0) & 0xFF);
                j++;
            }
        }

        public static void xxtea128Encrypt(byte[] key, byte[] dataIn, byte[] dataOut)
        {
            uint[] v = new uint[4];
            uint[] k = new uint[4];
            byteArrayToUINT32(key, k);
            byteArrayToUINT32(dataIn, v);
            btea(v, 4, k);
            UINT32ArrayToByte(v, dataOut);
        }

        public static void xxtea128Decrypt(byte[] key, byte[] dataIn, byte[] dataOut)
        {
            uint[] v = new uint[4];
            uint[] k = new uint[4];
            byteArrayToUINT32(key, k);
            byteArrayToUINT32(dataIn, v);
            btea(v, -4 , k);
            UINT32ArrayToByte(v, dataOut);
        }

        // All arrays must be 16 bytes or more
        private static void xorArrays_16(byte[] a, byte[] b, byte[] c)
        {
            for (int i = 0; i < 16; i++)
            {
                // a may be the same array as b, as in decryption, since each byte is read before
                // it is written.
                a[i] = (byte)(b[i] ^ c[i]);
            }
        }

        public static byte[] xxtea128EncryptCBC(byte[] key, byte[] dataIn, byte[] IV)
        {
            // Rounds the length up to whole blocks, so 39 bytes gives 32 + 16 = 48, 32 gives 32
            // and 0 gives an empty result.
            byte[] dataOut = new byte[(dataIn.Length / 16) * 16 + ((dataIn.Length % 16 != 0) ? 16 : 0)];
            byte[] dataIn2 = new byte[dataOut.Length];
            
            // Bytes past dataIn.Length stay zero, which is the padding.
            Array.Copy(dataIn, 0, dataIn2, 0, dataIn.Length);

            byte[] CBCTemp = new byte[16];
            Array.Copy(IV, 0, CBCTemp, 0, CBCTemp.Length);
            int i = 0;
            byte[] CBCReady = new byte[16];
            byte[] CBCTemp2 = new byte[16];
            while (i < dataIn2.Length)
            {
                Array.Copy(dataIn2, i, CBCTemp2, 0, 16);
                // Each plaintext block is XORed with the previous ciphertext block, or with the IV
                // for the first.
                xorArrays_16(CBCReady, CBCTemp2, CBCTemp);
                xxtea128Encrypt(key, CBCReady, CBCTemp2);
                Array.Copy(CBCTemp2, 0, dataOut, i, 16);
                // This ciphertext becomes the chaining value for the next block.
                Array.Copy(CBCTemp2, 0, CBCTemp, 0, 16);
                i += 16;
            }
            return dataOut;
        }

        public static byte[] xxtea128DecryptCBC(byte[] key, byte[] dataIn, byte[] IV)
        {

            // No padding is removed; the input length must be a multiple of 16 or the last
            // Array.Copy throws.
            byte[] dataOut = new byte[dataIn.Length];
            byte[] CBCTemp = new byte[16];
            Array.Copy(IV, 0, CBCTemp, 0, CBCTemp.Length);
            byte[] CBCTemp2 = new byte[16];
            byte[] CBCReady = new byte[16];
            int i = 0;
            while (i < dataIn.Length)
            {
                Array.Copy(dataIn, i, CBCTemp2, 0, 16);
                xxtea128Decrypt(key, CBCTemp2, CBCReady);
                xorArrays_16(CBCReady, CBCReady, CBCTemp);
                Array.Copy(CBCReady, 0, dataOut, i, 16);
                // The chain updates to this ciphertext only after the XOR above has used the
                // previous one.
                Array.Copy(CBCTemp2, 0, CBCTemp, 0, 16);
                i += 16;
            }
            return dataOut;

        }
    }

} //namespace
