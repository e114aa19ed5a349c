using System;
using System.Text;

namespace Utilities.Common
{
    /// <summary>
    /// Encrypts values that the program hands to its phone app and service.
    /// </summary>
    public static class NBEncryption
    {
        /// <summary>The text's UTF-8 bytes XOR-ed with the key's bytes (repeated), in Base64.</summary>
        public static string EncrypteString(string text, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            byte[] pad = Encoding.UTF8.GetBytes(key);
            for (int i = 0; i < data.Length; i++)
                data[i] ^= pad[i % pad.Length];
            return Convert.ToBase64String(data);
        }
    }
}
