/*
 * Computes a SHA-1 digest of a string's default-encoding bytes and returns it as hex.
 */
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

namespace Elnolin.Helper
{
    static class CryptoHelper
    {
        public static string CreateSha1Hash(string input)
        {
            SHA1CryptoServiceProvider cryptoTransformSha1 = new SHA1CryptoServiceProvider();
            byte[] hash = cryptoTransformSha1.ComputeHash(Encoding.Default.GetBytes(input));

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                // x2 pads each byte to two lowercase hex digits, so the 20-byte digest gives 40
                // characters.
                sb.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
            }

            return sb.ToString();
        }
    }
}
