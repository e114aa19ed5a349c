namespace DeviceManage
{
    /// <summary>
    /// Kind of memory card in a card reader slot.
    /// </summary>
    public enum MemoryCardTypes
    {
        Other
    }
}
