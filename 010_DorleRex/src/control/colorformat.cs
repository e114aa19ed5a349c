/*
 * Color notations, with UnKnown as the zero default before RGB.
 */
namespace DorleRex.control
{
    public enum ColorFormat
    {
        UnKnown,
        RGB,
        HSL,
        HSV,
        Hex
    }
}
