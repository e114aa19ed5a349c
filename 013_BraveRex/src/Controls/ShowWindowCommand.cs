/*
 * Numbered like the Win32 ShowWindow command values. Aliases share a number: Normal equals
 * ShowNormal (1) and Maximize equals ShowMaximized (3).
 */
namespace BraveRex.Controls
{
    public enum ShowWindowCommand
    {
        Hide = 0,
        ShowNormal = 1,
        Normal = 1,
        ShowMinimized = 2,
        ShowMaximized = 3,
        Maximize = 3,
        ShowNoActivate = 4,
        Show = 5,
        Minimize = 6,
        ShowMinNoActive = 7,
        ShowNa = 8,
        Restore = 9,
        ShowDefault = 10,
        ForceMinimize = 11
    }
}
