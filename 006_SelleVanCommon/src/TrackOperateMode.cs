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
        RedistributeTimeAfterRemove
    }
}
