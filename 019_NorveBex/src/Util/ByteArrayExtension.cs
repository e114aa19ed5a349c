/*
 * Renders each byte as two uppercase hex digits, e.g. {0x0A, 0xFF} gives "0AFF".
 */
using System.Linq;

namespace NorveBex.Util
{
    public static class ByteArrayExtension
    {
        public static string ToHexString(this byte[] array) =>
            string.Join("", array.Select(i => i.ToString("X2")));
    }
}
