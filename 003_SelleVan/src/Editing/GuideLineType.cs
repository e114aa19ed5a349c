/*
 * Guide line orientation; UnKnown = 0 is the value of an unset field.
 */
namespace SelleVan.Editing
{
    public enum GuideLineType
    {
        UnKnown = 0,
        Horizontal = 1,
        Vertical = 2,
    }
}
