/*
 * Two vertical placements for a button icon: Inline or Overlap.
 */
namespace Ellemex.Framework.UXLibrary.Helper
{
    public enum ButtonIconVerticalPlacement
    {
        Inline,
        Overlap
    }
}
