/*
 * Performs a key exchange carried in Base64 strings: getLOGIN0 picks generator g and private
 * exponent a and returns "g;p;B"; processLOGIN1, on the same instance, combines the peer's A with
 * a into a shared secret and, with the password, derives a 16-byte key and two IVs; getLOGIN2
 * encrypts a session JSON with the key and transmit IV.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Security.Cryptography;

namespace SelroTor.Encrypt
{
    public class IboxLogin
    {
        private byte[] pKey;
        private byte[] pIV_TX;
        private byte[] pIV_RX;
        private BigInteger a;
        private BigInteger g;
        private string _password;

        public IboxLogin(string password)
        {
            _password = password;
            pKey = new byte[16];
            pIV_TX = new byte[16];
            pIV_RX = new byte[16];
        }

        public string getLOGIN0()
        {
            g = DiffieHellman.getGenerator(DiffieHellman.p, DiffieHellman.q);
            // ToByteArray is little-endian and may add a 0x00 sign byte, so each reversed value is
            // sent big-endian, possibly with a leading zero.
            var _p = DiffieHellman.p.ToByteArray();
            Array.Reverse(_p);

            var _g = g.ToByteArray();
            Array.Reverse(_g);

            var _p_B64 = Convert.ToBase64String(_p);
            var _g_B64 = Convert.ToBase64String(_g);

            a = new BigInteger();
            var b_aux = DiffieHellman.getDHSemikey(g, DiffieHellman.p, ref a);

            var _b = b_aux.ToByteArray();
            Array.Reverse(_b);

            var _b_B64 = Convert.ToBase64String(_b);

            return _g_B64 + ";" + _p_B64 + ";" + _b_B64;
        }

        public int processLOGIN1(string login1)
        {
            byte[] reply_A;
            try
            {
                reply_A = Convert.FromBase64String(login1);
            }
            catch
            {
                return -1;
            }
            
            // Reversing to little-endian and appending 0x00 makes A non-negative; A must lie
            // strictly between 1 and p - 1 or -1 is returned.
            Array.Reverse(reply_A);
            reply_A = reply_A.Concat(new byte[] { 0x00 }).ToArray();
            BigInteger A = new BigInteger(reply_A);
            if (A <= BigInteger.One || A >= DiffieHellman.p - BigInteger.One)
                return -1;

            var rKey = DiffieHellman.getCompleteKey(A, a, DiffieHellman.p);

            var bytes = rKey.ToByteArray();
            Array.Reverse(bytes);

            SHA1Managed sha = new SHA1Managed();
            var pwdByte = System.Text.Encoding.UTF8.GetBytes(_password);
            var pwShaByte = sha.ComputeHash(pwdByte, 0, pwdByte.Length);

            // Folds SHA-1 bytes 16 to 19 into bytes 0, 4, 8 and 12; the secret's hash below is
            // folded into 1, 5, 9 and 13, and pKey is the XOR of both first 16 bytes.
            pwShaByte[0] ^= pwShaByte[16];
            pwShaByte[4] ^= pwShaByte[17];
            pwShaByte[8] ^= pwShaByte[18];
            pwShaByte[12] ^= pwShaByte[19];

            byte[] keyShaByte;

            // Removes the 0x00 sign byte ToByteArray adds when the top magnitude byte is 0x80 or
            // more, so the hash and IVs use the bare big-endian secret.
            if (bytes[0] == 0 && bytes[1] >= 0x80)
            {
                byte[] keyAux = new byte[bytes.Length - 1];
                Array.Copy(bytes, 1, keyAux, 0, bytes.Length - 1);
                bytes = keyAux;
            }

            keyShaByte = sha.ComputeHash(bytes, 0, bytes.Length);

            keyShaByte[1] ^= keyShaByte[16];
            keyShaByte[5] ^= keyShaByte[17];
            keyShaByte[9] ^= keyShaByte[18];
            keyShaByte[13] ^= keyShaByte[19];

            for (int i = 0; i < 16; i++)
            {
                pwShaByte[i] ^= keyShaByte[i];
                pKey[i] = pwShaByte[i];
            }
            
            // The secret's first 32 bytes become the transmit and receive IVs.
            Array.Copy(bytes, 0, pIV_TX, 0, 16);
            Array.Copy(bytes, 16, pIV_RX, 0, 16);

            return 0;
        }

        public string getLOGIN2(bool encrypted = false)
        {
            // With encrypted false this JSON is 39 bytes, padded to 48 by CBC, giving 64 Base64
            // characters.
            string session = @"{""sessionParams"":[{""encrypted"":" + (encrypted ? "true" : "false") + @"}]}";
            var encripted = XxTea.xxtea128EncryptCBC(this.pKey, Encoding.UTF8.GetBytes(session), pIV_TX);
            return Convert.ToBase64String(encripted);
        }
    }
}
