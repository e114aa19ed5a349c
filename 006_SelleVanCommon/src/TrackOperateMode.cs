namespace SelleVan.Common
{
    /// <summary>
    /// How an item dropped on a track makes room for itself.
    /// </summary>
    public enum TrackOperateMode
    {
        None,
        Insert,
        InsertWithoutOverlap,
        InsertWithShift,
        OverlapAndShift,
        Overwrite,
        Replace,
        Append,
        AddToTail,
        Add,
        AddNewTracks,
        Gap,
        GapTime,
        Ripple,
        RedistributeTimeAfterRemove,
        // 040's names of the same modes.
        NONE = None,
        Overlay = Overwrite,
        Shift = InsertWithShift,
        DeleteAndCloseGap = Ripple,
        // 040's other modes.
        Normal = 15,
        Drop = 16,
        Swap = 17,
    }
}
