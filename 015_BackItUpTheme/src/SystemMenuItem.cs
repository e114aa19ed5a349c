namespace BackItUp.Theme
{
    /// <summary>
    /// Commands of a window's system menu, as Win32 SC_* values for SystemMenu.SetItemStatus.
    /// </summary>
    public enum Item : uint
    {
        Size = 0xF000,
        Move = 0xF010,
        Minimize = 0xF020,
        Maximize = 0xF030,
        Close = 0xF060,
        Restore = 0xF120
    }
}
