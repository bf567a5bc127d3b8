/*
 * Static conversion helpers: an XML round trip through XmlSerializer, lowercase hex encoding and
 * decoding of byte arrays, text to and from Base64, and an MD5 file hash that reuses
 * ByteArrayToString for its hex output. The three Base64 methods catch every exception, log it
 * through Log.Error and return null. The XML, hex and hash methods let exceptions reach the
 * caller.
 */
using Common.Infrastructure.Logics.Loggers;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Common.Infrastructure.Helpers
{
    public static class EncodingHelper
    {
        public static string ToXmlString<T>(this T sourceObject)
        {
            // Null input gives an empty string, not an XML document, and FromXmlString turns that
            // empty string back into default(T).
            if (sourceObject == null) return string.Empty;

            var serializer = new XmlSerializer(typeof(T));
            var writer = new StringWriter();
            serializer.Serialize(writer, sourceObject);
            return writer.ToString();
        }

        public static T FromXmlString<T>(this string sourceString)
        {
            // Null or empty input returns default(T), which is null for reference types, before
            // any serializer is built.
            if (string.IsNullOrEmpty(sourceString)) return default(T);

            var serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(new StringReader(sourceString));
        }
        
        public static string ByteArrayToString(byte[] byteArray)
        {
            // Each byte becomes exactly two lowercase hex digits, so the capacity is twice the
            // length; for example {0x0A, 0xFF} gives "0aff".
            var hex = new StringBuilder(byteArray.Length * 2);
            foreach (var b in byteArray)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        public static byte[] StringToByteArray(string hexString)
        {
            var numberChars = hexString.Length;
            // Characters are read in pairs, so "0aff" gives {0x0A, 0xFF}; upper-case digits parse
            // the same way, and with an odd length the last Substring(i, 2) throws.
            var bytes = new byte[numberChars / 2];
            for (var i = 0; i < numberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            return bytes;
        }

        public static string Utf8ToBase64(string utf8String)
        {
            string base64String;

            try
            {
                // Any failure, such as a null argument to GetBytes, is logged and turned into a
                // null return.
                base64String = Convert.ToBase64String(Encoding.UTF8.GetBytes(utf8String));
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }

            return base64String;
        }

        public static string Base64ToUtf7(this string base64String)
        {
            string utf7String;

            try
            {
                // The decoded bytes are read as UTF-7, not UTF-8; input that is not valid Base64
                // throws FormatException, which is caught and logged.
                utf7String = Encoding.UTF7.GetString(Convert.FromBase64String(base64String));
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }

            return utf7String;
        }

        public static string Base64ToUtf8(string base64String)
        {
            string utf8String;

            try
            {
                utf8String = Encoding.UTF8.GetString(Convert.FromBase64String(base64String));
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }

            return utf8String;
        }
        
        public static string GetFileHash(string filename)
        {
            // An MD5 digest is 16 bytes, so the result is 32 hex characters; a missing or locked
            // file throws from File.OpenRead and is not caught.
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(filename))
                {
                    return ByteArrayToString(md5.ComputeHash(stream));
                }
            }
        }
    }
}
