namespace SelleVan.Editing
{
    public enum TrackType
    {
        None,
        Video = 1,//Main video, overlay track , overlay audio/effect track injected between main video tracks
        Audio = 1 << 1,
        Effect = 1 << 2,
        /// <summary>
        /// Not flags, but the tracking types reuse the Effect bit. AutoTracking is 5,
        /// SegmentTracking 6 and MotionTracking 7.
        /// </summary>
        AutoTracking = 1 << 2 | 1,
        SegmentTracking = 1 << 2 | 1 << 1,
        MotionTracking = 1 << 2 | 1 << 1 | 1,
    }
}
