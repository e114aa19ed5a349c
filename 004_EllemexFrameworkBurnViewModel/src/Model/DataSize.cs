/*
 * Wraps a byte count as a value type with one public field.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public struct DataSize
    {
        public long Bytes;
    }
}
