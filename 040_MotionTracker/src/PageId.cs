namespace MotionTracker
{
    /// <summary>
    /// ID to identify page odject.
    /// </summary>
    public enum PageId
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        None = 0,

        /// <summary>
        /// Start Page object.
        /// </summary>
        StartPage,

        /// <summary>
        /// Segment Page object.
        /// </summary>
        SegmentPage,

        /// <summary>
        /// Zone Page Object.
        /// </summary>
        ZonePage,

        /// <summary>
        /// Face Page Object.
        /// </summary>
        FacePage
    }
}
