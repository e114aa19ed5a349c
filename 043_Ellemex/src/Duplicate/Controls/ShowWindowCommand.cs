namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Win32 ShowWindow nCmdShow values, passed as is to NativeMethods.ShowWindow.
    /// </summary>
    public enum ShowWindowCommand
    {
        Show = 5
    }
}
