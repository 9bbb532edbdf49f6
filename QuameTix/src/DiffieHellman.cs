/*
 * Provides the fixed modulus p and value q and the three steps of a Diffie-Hellman exchange: pick
 * a generator by raising a random number to (p-1)/q mod p, draw a random secret exponent and
 * return g raised to it, then raise the peer's value to that secret to get the shared value. Each
 * random number comes from 64 fresh bytes.
 */
using System.Linq;
using System.Text;
using System.Numerics;

namespace QuameTix
{
    public class DiffieHellman
    {
        /// <summary>
        /// Shared by every caller; IboxLogin sends p to the peer and checks the peer's value
        /// against q.
        /// </summary>
        public static BigInteger p = BigInteger.Parse("7123515048168197127635368622544683492102900764470320188459148493732021829979657437039135107964439395762557737743939212301712717518469918392749868774692769");
        public static BigInteger q = BigInteger.Parse("76254017495901138735256517787969176943792741176844937633189239928898960209079");
        public static BigInteger getGenerator(BigInteger p, BigInteger q)
        {
            BigInteger a;
            do
            {
                byte[] randomBytes = new byte[64];
                System.Security.Cryptography.RandomNumberGenerator rng = new System.Security.Cryptography.RNGCryptoServiceProvider();

                rng.GetBytes(randomBytes);
                BigInteger b = new BigInteger(randomBytes.Concat(new byte[] { 0 }).ToArray());
                // A result of 1 is rejected and a new random value is drawn until another result
                // appears.
                a = BigInteger.ModPow(b, (p - 1) / q, p);
            } while (a == 1);
            return a;
        }
        public static BigInteger getDHSemikey(BigInteger g, BigInteger p, ref BigInteger a)
        {
            byte[] randomBytes = new byte[64];
            System.Security.Cryptography.RandomNumberGenerator rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
            rng.GetBytes(randomBytes);
            a = new BigInteger(randomBytes.Concat(new byte[] { 0 }).ToArray()); // Converting to BigInteger requires final byte to be
                                                                                // zero to avoid a signed number.

            return BigInteger.ModPow(g, a, p);
        }

        public static BigInteger getCompleteKey(BigInteger B, BigInteger a, BigInteger p)
        {
            return BigInteger.ModPow(B, a, p);
        }
    }
}
