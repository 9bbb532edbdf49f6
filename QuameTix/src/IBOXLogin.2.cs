/*
 * Runs a Diffie-Hellman key agreement for a password-protected login and then encrypts a session
 * request with the derived key. getLOGIN0 sends the prime, generator and public value.
 * processLOGIN1 combines the peer's value with the private exponent `a` from getLOGIN0 and with
 * the password. From that it fills pKey, pIV_TX and pIV_RX. getLOGIN2 encrypts with pKey and
 * pIV_TX. The calls only work in that order: getLOGIN0, then processLOGIN1 returning 0, then
 * getLOGIN2.
 */
using System;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Numerics;
using System.Linq;
using System.IO.Compression;
using System.Text;

namespace QuameTix
{
    public class IBOXLogin
    {
        /// <summary>
        /// Holds the 16-byte session key derived in processLOGIN1; the two IV arrays hold bytes
        /// 0-15 and 16-31 of the shared secret. All three stay zero-filled until processLOGIN1
        /// succeeds.
        /// </summary>
        private byte[] pKey;
        private byte[] pIV_TX;
        private byte[] pIV_RX;

        /// <summary>
        /// The private exponent, passed by ref to getDHSemikey in getLOGIN0 and read back in
        /// processLOGIN1, so both calls must run on the same instance.
        /// </summary>
        private BigInteger a;
        private BigInteger g;

        string _password;

        public IBOXLogin(string password)
        {
            _password = password;
            pKey = new byte[16];
            pIV_TX = new byte[16];
            pIV_RX = new byte[16];
        }

        public string getLOGIN0()
        {
            g = DiffieHellman.getGenerator(DiffieHellman.p, DiffieHellman.q);

            byte[] tmp = DiffieHellman.p.ToByteArray();
            // BigInteger.ToByteArray is little-endian two's complement, so each value is reversed
            // to big-endian before Base64 encoding.
            Array.Reverse(tmp);
            string bp = Convert.ToBase64String(tmp);

            tmp = g.ToByteArray();
            Array.Reverse(tmp);
            string bg = Convert.ToBase64String(tmp);

            a = new BigInteger();
            tmp = DiffieHellman.getDHSemikey(g, DiffieHellman.p, ref a).ToByteArray();
            Array.Reverse(tmp);
            string A = Convert.ToBase64String(tmp);

            // The message is generator, prime and public value, in that order, separated by
            // semicolons.
            string msg = bg + ";" + bp + ";" + A;
            return msg;
        }

        public int processLOGIN1(string login1)
        {
            byte[] B;
            try
            {
                // A string that is not valid Base64 throws FormatException and is reported as -1.
                B = Convert.FromBase64String(login1);
            }
            catch
            {
                return -1;
            }
            // The peer sends big-endian bytes, and the BigInteger constructor expects
            // little-endian.
            Array.Reverse(B);

            // Making sure it's positive
            B = B.Concat(new byte[1]).ToArray();
            // The zero byte appended after the reversal becomes the top byte, so the value is
            // never negative. For example, the single byte 0x80 reads as 128 instead of -128.
            BigInteger Bi = new BigInteger(B);
            // Only 2 through p-2 are accepted, which rejects the degenerate public values 0, 1 and
            // p-1 and anything out of range.
            if (Bi <= BigInteger.One || Bi >= DiffieHellman.p - BigInteger.One)
                return -1;
            BigInteger K = DiffieHellman.getCompleteKey(Bi, a, DiffieHellman.p);

            byte[] k = K.ToByteArray();
            Array.Reverse(k); // At this point k is ordered the same way IBOX do

            var cryptCodeProvider = new SHA1Managed();
            byte[] xor_key = new byte[20];

            Byte[] clave;
            clave = Encoding.UTF8.GetBytes(_password);

            // The password is hashed as UTF-8 bytes, and only the first 16 bytes of the result are
            // used.
            xor_key = cryptCodeProvider.ComputeHash( clave, 0, clave.Length); // User password encryption produces xor_key

            // The last four hash bytes are folded into bytes 0, 4, 8 and 12, so every one of the
            // 20 bytes affects the 16 bytes that are kept.
            xor_key[0] ^= xor_key[16];
            xor_key[4] ^= xor_key[17];
            xor_key[8] ^= xor_key[18];
            xor_key[12] ^= xor_key[19];

            // Remove leading zero if present
            if ((k[0] == 0x00) && (k[1] >= 0x80))
            {
                // After the reversal, ToByteArray's sign byte 0x00 (added when the top bit is set)
                // leads the array. Stripping it means the hash covers only the magnitude bytes.
                // The test reads k[1], so k must be at least two bytes long.
                byte[] tmp = new byte[k.Length - 1];
                Array.Copy(k, 1, tmp, 0, k.Length - 1);
                k = tmp;
            }

            byte[] Y = cryptCodeProvider.ComputeHash( k, 0, k.Length);
            // The secret's hash is folded the same way, but into offsets 1, 5, 9 and 13.
            Y[1] ^= Y[16];
            Y[5] ^= Y[17];
            Y[9] ^= Y[18];
            Y[13] ^= Y[19];

            // The key is the folded password hash XOR the folded secret hash, byte by byte, for 16
            // bytes.
            for(int i=0; i<16; i++)
            {
                xor_key[i] ^= Y[i];
                pKey[i] = xor_key[i];
            }

            // k must be at least 32 bytes long, or Array.Copy throws ArgumentException.
            Array.Copy(k, 0, pIV_TX, 0, 16);
            Array.Copy(k, 16, pIV_RX, 0, 16);

            return 0;
        }

        public string getLOGIN2(bool encrypted = false)
        {
            // Generate LOGIN2 Message XXTEA
            string login2raw = "{\"sessionParams\":[{\"encrypted\":";
            if(encrypted)
                login2raw+="true}]}";
            else
                login2raw += "false}]}";

            Byte[] input2raw = Encoding.UTF8.GetBytes(login2raw);
            // If this runs before a successful processLOGIN1, it encrypts with the zero-filled key
            // and IV.
            Byte[] encrypted2raw = XXTEA.xxtea128EncryptCBC(pKey, input2raw, pIV_TX);
            string encr2B64 = Convert.ToBase64String(encrypted2raw);

            return encr2B64;
        }


    }
}
