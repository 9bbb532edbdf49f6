using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace QuameTix
{
    /**
     * Class that manages the AES encryption and decryption of the template file
     */
    public static class TemplateCryptoMatic
    {
        // Use this class to help with the storage of the class version
        // used to store the encrypted files
        public static string ClassVersion = "1.0.0.0";
        // Placeholder key material
        private static byte[] __K = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// This array is both the AES IV and the HMAC key. Changing it or __K makes existing files
        /// undecryptable.
        /// </summary>
        private static byte[] __IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        #region Native Methods
        static class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern int memcmp(byte[] b1, byte[] b2, long count);
        }
        #endregion Native Methods
        #region Public Methods

        /// <summary>
        /// Encrypts given template
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        public static byte[] encryptTemplate(string template)
        {
            // Convert template to bytes
            byte[] tplBytes = Encoding.UTF8.GetBytes(template);

            // On .NET Framework HMAC.Create() gives HMACSHA1, whose 20-byte tag decryptTemplate
            // assumes. Both methods must use the same algorithm.
            HMAC hmac = HMAC.Create();
            hmac.Key = __IV;
            byte[] hashInputBytes = hmac.ComputeHash(tplBytes, 0, tplBytes.Length);

            // Layout is template bytes followed by the tag, e.g. 100 bytes of UTF-8 become 120
            // before compression.
            byte[] all = new byte[tplBytes.Length + hashInputBytes.Length];
            // Join both arrays
            Array.Copy(tplBytes, 0, all, 0, tplBytes.Length);
            Array.Copy(hashInputBytes, 0, all, tplBytes.Length, hashInputBytes.Length);

            // Compress bytes
            tplBytes = compress(all);


            // Compression runs before encryption; decryptTemplate undoes the steps in reverse
            // order.
            return aesEncrypt(tplBytes, __K, __IV);
        }

        /// <summary>
        /// Decrypts encryptedTemplate and then decompress
        /// </summary>
        /// <param name="encryptedTemplate"></param>
        /// <returns></returns>
        public static string decryptTemplate(byte[] encryptedTemplate)
        {
            byte[] decodedBytes;

            try
            {
                // Decrypt bytes
                decodedBytes = aesDecrypt(encryptedTemplate, __K, __IV);
                // DeCompress bytes
                decodedBytes = decompress(decodedBytes);
            }
            catch
            {
                // Any decryption or decompression exception gives null, so callers cannot tell the
                // cause.
                return null;
            }

            // Fewer than 20 bytes cannot hold a tag and also yields null.
            if (decodedBytes.Length >= 20)  // SHA1 hash = 20 bytes
            {
                // Divide last 20 bytes
                HMAC hmac = HMAC.Create();
                hmac.Key = __IV;
                byte[] expectedHash = hmac.ComputeHash(decodedBytes, 0, decodedBytes.Length - 20);

                byte[] actualHash = new byte[20];
                Array.Copy(decodedBytes, decodedBytes.Length - 20, actualHash, 0, 20);

                if (ByteArrayCompare(expectedHash, actualHash))
                {
                    // The returned text excludes the trailing tag.
                    byte[] payload = new byte[decodedBytes.Length - 20];
                    Array.Copy(decodedBytes, 0, payload, 0, payload.Length);
                    return Encoding.UTF8.GetString(payload);
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Compress input into output
        /// </summary>
        /// <param name="input"></param>
        private static byte[] compress(byte[] input)
        {
            using (var compressIntoMs = new MemoryStream())
            {
                // Disposing flushes the buffer and writes the gzip footer. ToArray therefore
                // follows the inner using, and still works on the closed MemoryStream.
                using (var gzs = new BufferedStream(new GZipStream(compressIntoMs,
                CompressionMode.Compress), 65535))
                {
                    using (MemoryStream inMs = new MemoryStream(input))
                        inMs.CopyTo(gzs);
                }

                return compressIntoMs.ToArray();
            }
        }

        /// <summary>
        /// Decompress input into output
        /// </summary>
        /// <param name="input"></param>
        private static byte[] decompress(byte[] input)
        {
            using (MemoryStream ms = new MemoryStream(input))
            {
                using (var gzs = new BufferedStream(new GZipStream(ms,
                CompressionMode.Decompress), 65535))
                {
                    // We do not know the length of the input
                    // Use an auxiliar memory stream
                    using (MemoryStream outMs = new MemoryStream())
                    {
                        // Copy src stream into memory stream
                        gzs.CopyTo(outMs);
                        // The output size is unknown, so it is collected into a growing stream.
                        return outMs.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Compares two byte arrays
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        private static bool ByteArrayCompare(byte[] b1, byte[] b2)
        {
            // Validate buffers are the same length.
            // This also ensures that the count does not exceed the length of either buffer.
            return b1.Length == b2.Length && NativeMethods.memcmp(b1, b2, b1.Length) == 0;
        }

        /// <summary>
        /// Encrypts given message, returns encrypted bytes
        /// </summary>
        /// <param name="k"></param>
        /// <param name="iv"></param>
        /// <param name="m"></param>
        /// <returns></returns>
        private static byte[] aesEncrypt(byte[] m, byte[] k, byte[] iv)
        {
            byte[] encrypted;

            // Create an instance of Aes
            using (Aes AesCrypto = Aes.Create())
            {
                // Set up the Aes instance for encryption.
                AesCrypto.Key = k;
                AesCrypto.IV = iv;
                AesCrypto.Mode = CipherMode.CBC;
                AesCrypto.Padding = PaddingMode.PKCS7;

                // Create a new Encryptor.
                ICryptoTransform encryptor = AesCrypto.CreateEncryptor();

                // Create the encryption stream
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        // Bytes go straight to BaseStream, bypassing the writer's text encoding.
                        // Disposing the writer closes the CryptoStream, which emits the final
                        // padded block before ToArray.
                        using (var sw = new StreamWriter(cryptoStream))
                        {
                            // and write to it
                            sw.BaseStream.Write(m, 0, m.Length);
                        }
                        encrypted = memoryStream.ToArray();
                    }
                }
            }
            return encrypted;
        }

        private static byte[] aesDecrypt(byte[] c, byte[] k, byte[] iv)
        {
            byte[] plain = null;

            // Create an instance of Aes
            using (Aes AesCrypto = Aes.Create())
            {
                // Set up the Aes instance for encryption.
                AesCrypto.Key = k;
                AesCrypto.IV = iv;
                AesCrypto.Mode = CipherMode.CBC;
                AesCrypto.Padding = PaddingMode.PKCS7;

                ICryptoTransform decryptor = AesCrypto.CreateDecryptor();

                // Create the descrythion stream
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
                    {
                        // The last block and its padding are handled when the writer is disposed,
                        // so data or keys that do not match can throw there rather than in Write.
                        using (var sw = new StreamWriter(cryptoStream))
                        {
                            // and write to it
                            sw.BaseStream.Write(c, 0, c.Length);
                        }
                        plain = memoryStream.ToArray();
                    }
                }

            } // Aes Disposed
            return plain;
        }
        #endregion
    }
}
