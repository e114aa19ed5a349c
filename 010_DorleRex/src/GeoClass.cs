/*
 * Geographic class kinds with explicit values, None being zero and the default.
 */
namespace DorleRex
{
    public enum GeoClass
    {
        None = 0,
        Nation = 16,
        Region = 14
    }
}
