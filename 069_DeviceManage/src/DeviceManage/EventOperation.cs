namespace DeviceManage
{
    /// <summary>
    /// Change made to the optical drive list.
    /// </summary>
    public enum EventOperation
    {
        Added,
        Removed
    }
}
