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
        // 040's name of the same kind.
        MainVideo = Video,
        // 040's other kinds of track.
        Music = 1 << 3,
        Voice = 1 << 4,
        Overlay = 1 << 5,
        OverlayVideo = 1 << 6,
        Text = 1 << 7,
        TextAndShape = 1 << 8,
        DrawingClip = 1 << 9,
        Slice = 1 << 10,
    }
}
