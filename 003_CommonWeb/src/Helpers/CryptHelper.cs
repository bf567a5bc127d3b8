/*
 * Provides MD5 hashing and password-keyed symmetric encryption for strings and byte arrays. Both
 * Encrypt overloads go through InternalEncrypt, and both Decrypt overloads go through
 * InternalDecrypt. These derive the cipher key from the password with Rfc2898DeriveBytes and use a
 * constant salt and IV, so the same value and key always give the same ciphertext. HardwareHelper
 * relies on that when it hashes encrypted output. The public methods never throw: failed
 * encryption gives an empty result and failed decryption gives null.
 */
using Common.Infrastructure.Helpers;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Web.Helpers
{
    public static class CryptHelper
    {
        /// <summary>
        /// Byte length of the salt, of the derived key (16 bytes, a 128-bit key) and of the IV,
        /// which matches Rijndael's default 128-bit block.
        /// </summary>
        private const int _saltSize = 16;

        /// <summary>
        /// Hashes the UTF-8 bytes of input. Null or empty input gives an empty string rather than
        /// the hash of zero bytes, and the digest's text form is whatever
        /// EncodingHelper.ByteArrayToString produces.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            byte[] inputBytes = Encoding.UTF8.GetBytes(input);

            using (MD5 md5 = MD5.Create())
            {
                return EncodingHelper.ByteArrayToString(md5.ComputeHash(inputBytes));
            }
        }

        /// <summary>
        /// Returns null for a missing value or key, otherwise the Base64 ciphertext. If
        /// InternalEncrypt failed, this is an empty string, because Base64 of zero bytes is empty.
        /// </summary>
        public static string Encrypt(string value, string key)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(key))
            {
                return null;
            }

            return Convert.ToBase64String(InternalEncrypt(Encoding.UTF8.GetBytes(value), key));
        }

        /// <summary>
        /// Byte overload: returns null for missing input, and an empty array if encryption failed.
        /// </summary>
        public static byte[] Encrypt(byte[] value, string key)
        {
            if (value == null || value.Length == 0 || string.IsNullOrEmpty(key))
            {
                return null;
            }

            return InternalEncrypt(value, key);
        }

        /// <summary>
        /// Checks the inputs again because this method reports problems with an empty array rather
        /// than null; any cryptographic exception is logged and also yields the empty array.
        /// </summary>
        private static byte[] InternalEncrypt(byte[] value, string key)
        {
            byte[] encrypted = Array.Empty<byte>();

            if (value == null || value.Length == 0 || string.IsNullOrEmpty(key))
            {
                return encrypted;
            }

            try
            {
                using (Rijndael rijndael = Rijndael.Create())
                {
                    // The key is 16 bytes derived from the password with a fixed salt, and the IV
                    // is a fixed 16-byte array, so the key string alone determines both.
                    ICryptoTransform encryptor = rijndael.CreateEncryptor(
                        new Rfc2898DeriveBytes(key, new byte[_saltSize]).GetBytes(_saltSize), new byte[_saltSize]);

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(value, 0, value.Length);
                            // Writes the padded final block; the array is read only after the
                            // CryptoStream's using block ends, so the MemoryStream holds the full
                            // ciphertext.
                            cryptoStream.FlushFinalBlock();
                        }

                        encrypted = memoryStream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return encrypted;
        }

        /// <summary>
        /// Base64-decodes, decrypts and reads the text back. Malformed Base64, a wrong key (bad
        /// padding shows up while reading) or a null stream from InternalDecrypt all land in the
        /// catch and return null.
        /// </summary>
        public static string Decrypt(string value, string key)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(key))
            {
                return null;
            }

            string decryptedValue;
            try
            {
                using (CryptoStream stream = InternalDecrypt(Convert.FromBase64String(value), key))
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        // StreamReader defaults to UTF-8, matching the encoding Encrypt used for
                        // the plaintext.
                        decryptedValue = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                // Decryption failed.
                return null;
            }

            return decryptedValue;
        }

        /// <summary>
        /// Byte variant: copies the whole decrypted stream into memory, with the same
        /// null-on-failure rule as the string overload.
        /// </summary>
        public static byte[] Decrypt(byte[] value, string key)
        {
            if (value == null || value.Length == 0 || string.IsNullOrEmpty(key))
            {
                return null;
            }

            byte[] decryptedValue;
            try
            {
                using (CryptoStream stream = InternalDecrypt(value, key))
                using (MemoryStream output = new MemoryStream())
                {
                    stream.CopyTo(output);
                    decryptedValue = output.ToArray();
                }
            }
            catch (Exception)
            {
                // Decryption failed.
                return null;
            }

            return decryptedValue;
        }

        /// <summary>
        /// Returns an unread CryptoStream over value. Decryption and padding checks only happen as
        /// the caller reads, so those errors surface in Decrypt's try, not here. Returns null on
        /// missing input or setup failure.
        /// </summary>
        private static CryptoStream InternalDecrypt(byte[] value, string key)
        {
            if (value == null || value.Length == 0 || string.IsNullOrEmpty(key))
            {
                return null;
            }

            CryptoStream decryptStream;
            try
            {
                // Must derive the key and IV exactly as InternalEncrypt does, or every decryption
                // fails.
                ICryptoTransform decryptor = Rijndael.Create().CreateDecryptor(
                    new Rfc2898DeriveBytes(key, new byte[_saltSize]).GetBytes(_saltSize), new byte[_saltSize]);

                decryptStream = new CryptoStream(
                    new MemoryStream(value), decryptor, CryptoStreamMode.Read);
            }
            catch (Exception)
            {
                // Decryption failed.
                return null;
            }

            return decryptStream;
        }
    }
}
