/*
 * Color notations; UnKnown is zero, so an unset field reads UnKnown.
 */
namespace CalmeVan.UIControl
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
