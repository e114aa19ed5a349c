namespace BackItUp.Theme
{
    /// <summary>
    /// Win32 MF_* flags for SystemMenu.SetItemStatus (by command).
    /// </summary>
    public enum Status : uint
    {
        Enabled = 0x0000,
        Grayed = 0x0001,
        Disabled = 0x0002
    }
}
