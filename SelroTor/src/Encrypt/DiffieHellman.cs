/*
 * Provides static Diffie-Hellman arithmetic over the fixed modulus p: a generator built from
 * random bytes, a random private exponent with its public value g^a mod p, and the shared key B^a
 * mod p. IboxLogin calls them in that order.
 */
using System.Linq;
using System.Numerics;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace SelroTor.Encrypt
{
    public class DiffieHellman
    {
        public static BigInteger p = BigInteger.Parse("7123515048168197127635368622544683492102900764470320188459148493732021829979657437039135107964439395762557737743939212301712717518469918392749868774692769");
        public static BigInteger q = BigInteger.Parse("76254017495901138735256517787969176943792741176844937633189239928898960209079");

        public static BigInteger getGenerator(BigInteger p, BigInteger q)
        {
            BigInteger h;
            do
            {
                var byteArray = new byte[64];
                var provider = new RNGCryptoServiceProvider();
                provider.GetBytes(byteArray);
                // Appending 0x00 as the top little-endian byte keeps the random 512-bit base
                // non-negative; h = base^((p - 1) / q) mod p is drawn again while it equals 1.
                h = BigInteger.ModPow(new BigInteger(byteArray.Concat(new byte[] { 0x00 }).ToArray()), (p - 1) / q, p);
            } while (h == 1);

            return h;
        }

        public static BigInteger getDHSemikey(BigInteger g, BigInteger p, ref BigInteger a)
        {
            var byteArray = new byte[64];
            var provider = new RNGCryptoServiceProvider();
            provider.GetBytes(byteArray);
            a = new BigInteger(byteArray.Concat(new byte[] { 0x00 }).ToArray());
            return BigInteger.ModPow(g, a, p);
        }

        public static BigInteger getCompleteKey(BigInteger B, BigInteger a, BigInteger p)
        {
            return BigInteger.ModPow(B, a, p);
        }
    }
}
