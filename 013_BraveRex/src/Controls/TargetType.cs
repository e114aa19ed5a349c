/*
 * Eight target kinds, numbered implicitly from None = 0 to External = 7.
 */
namespace BraveRex.Controls
{
    public enum TargetType
    {
        None,
        Simple,
        Scrollable,
        ShowPosition,
        ShowContent,
        ShowHover,
        Explicit,
        External
    }
}
