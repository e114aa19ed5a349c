namespace SelleVan
{
    /// <summary>
    /// Windows power broadcast message and its power-status-change event.
    /// </summary>
    public enum PowerConstants
    {
        WM_POWERBROADCAST = 0x0218,
        PBT_APMPOWERSTATUSCHANGE = 0x000A,
    }
}
