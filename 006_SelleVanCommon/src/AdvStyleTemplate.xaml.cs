/*
 * Declares ColorFormat, whose zero member UnKnown is what an unassigned ColorFormat holds.
 */
namespace SelleVan.Common
{
    using System.Windows;
    using System.Windows.Controls;

    public enum ColorFormat
    {
        UnKnown = 0,
        RGB,
        HSL,
        RGBA,
    }
}
