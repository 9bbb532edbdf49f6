/*
 * Protects template text for storage. Encryption appends a 20-byte keyed hash to the UTF-8 bytes,
 * gzips the result and encrypts it with AES-CBC. Decryption runs the same steps backwards and
 * returns the text only when the recomputed hash matches the stored one. Any failure gives null.
 * Both directions share the key and IV fields.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Numerics;
using System.Linq;
using System.IO.Compression;
using System.Runtime.InteropServices;


namespace QuameTix
{
    public static class TemplateCryptOMatic
    {
        public static string ClassVersion = "1.0.0.0";

        /// <summary>
        /// __K is the AES key for both directions. __IV serves both as the AES IV and as the HMAC
        /// key.
        /// </summary>
        static byte[] __K = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        static byte[] __IV = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };


        // First DLL::memcmp exported method
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int memcmp(byte[] b1, byte[] b2, long count);

        /// <summary>
        /// Layout before compression is text bytes followed by the tag; for example, "abc" becomes
        /// 3 + 20 = 23 bytes. decryptTemplate assumes a 20-byte tag, so HMAC.Create() must produce
        /// a hash of that length for the two to round-trip.
        /// </summary>
        public static byte[] encryptTemplate(string template)
        {
            byte[] template_buff = System.Text.Encoding.UTF8.GetBytes(template);
            var sha1 = HMAC.Create();
            sha1.Key = __IV;

            byte[] hash = sha1.ComputeHash(template_buff, 0, template_buff.Length);
            byte[] buff2encrypt = new byte[template_buff.Length + hash.Length];
            Array.Copy(template_buff, 0, buff2encrypt, 0, template_buff.Length);
            Array.Copy(hash, 0, buff2encrypt, template_buff.Length, hash.Length);
            // Compression comes before encryption because ciphertext does not compress.
            byte[] compressed = compress(buff2encrypt);

            byte[] encryptedTemplate = aesEncrypt(compressed, __K, __IV);

            return(encryptedTemplate);
        }

        /// <summary>
        /// Returns null for wrong padding, data that is not gzip, fewer than 20 bytes, or a tag
        /// mismatch; otherwise it returns the original text.
        /// </summary>
        public static string decryptTemplate(byte[] encryptedTemplate)
        {
            byte[] decryptedTemplate;
            try
            {
                decryptedTemplate = aesDecrypt(encryptedTemplate, __K, __IV);
                decryptedTemplate = decompress(decryptedTemplate);
            }
            catch
            {
                return null;
            }

            if (decryptedTemplate.Length >= 20)
            {
                var sha1 = HMAC.Create();
                sha1.Key = __IV;
                // The tag is recomputed over everything except the last 20 bytes and compared
                // against those last 20 bytes.
                byte[] hash = sha1.ComputeHash(decryptedTemplate, 0, decryptedTemplate.Length - 20);
                byte[] hashFromTemplate = new byte[20];
                Array.Copy(decryptedTemplate, decryptedTemplate.Length - 20, hashFromTemplate, 0, 20);
                if (ByteArrayCompare(hash, hashFromTemplate))
                {
                    byte[] template_buff = new byte[(decryptedTemplate.Length - 20)];
                    Array.Copy(decryptedTemplate, 0, template_buff, 0, template_buff.Length);
                    return (System.Text.Encoding.UTF8.GetString(template_buff));
                }
                else
                {
                    return null; // invalid template
                }
            }
            else
            {
                return null; // invalid template
            }
        }

        /// <summary>
        /// The inner using disposes the GZipStream before ToArray, which writes the gzip trailer
        /// into output; reading output earlier would give truncated data.
        /// </summary>
        static byte[] compress(byte[] input)
        {
            using (var output = new MemoryStream())
            {
                using (var zipStream = new GZipStream(output, CompressionMode.Compress))
                using (var inputStream = new MemoryStream(input))
                {
                    inputStream.CopyTo(zipStream);
                }

                return output.ToArray();
            }
        }

        static byte[] decompress(byte[] input)
        {
            using (var stream = new MemoryStream(input))
            using (var zipStream = new GZipStream(stream, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                zipStream.CopyTo(output);
                return output.ToArray();
            }
        }

        private static bool ByteArrayCompare(byte[] b1, byte[] b2)
        {
            // Validate buffers are the same length.
            // This also ensures that the count does not exceed the length of either buffer.  
            return b1.Length == b2.Length && memcmp(b1, b2, b1.Length) == 0;
        }

        private static byte[] aesEncrypt(byte[] m, byte[] k, byte[] iv)
        {
            // Create an Aes object with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                // CBC with PKCS7 pads the output to a multiple of 16 bytes; for example, 23
                // compressed bytes become 32.
                aesAlg.Key = k;
                aesAlg.IV = iv;
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform cryptoTransform = aesAlg.CreateEncryptor();

                byte[] encTransformedByteArray;
                // Create the streams used for encryption.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                        {
                            // Write all data to the stream.
                            streamWriter.BaseStream.Write(m, 0, m.Length);
                        }
                        // Disposing the writer closes the CryptoStream, which writes the final
                        // padded block before ToArray reads the buffer. MemoryStream.ToArray still
                        // works after the stream is closed.
                        encTransformedByteArray = memoryStream.ToArray();
                    }
                }
                return encTransformedByteArray;
            }
        }

        private static byte[] aesDecrypt(byte[] c, byte[] k, byte[] iv)
        {
            byte[] srtTransformed = null;

            // Create an Aes object with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = k;
                aesAlg.IV = iv;
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;

                // Create a decryptor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor();

                // Create the streams used for decryption.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                        {
                            // Write all data to the stream.
                            streamWriter.BaseStream.Write(c, 0, c.Length);
                        }
                        // Invalid padding makes the CryptoStream throw when it closes, before this
                        // line is reached. decryptTemplate catches that exception and returns
                        // null.
                        srtTransformed = memoryStream.ToArray();
                    }
                }
            }
            return srtTransformed;
        }
    }
}
