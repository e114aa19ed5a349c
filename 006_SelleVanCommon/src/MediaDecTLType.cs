namespace SelleVan.Common
{
    #region TimelineEnum
    /// <summary>
    /// Relative position of a frame
    /// </summary>
    public enum TLFramePos
    {
        /// <summary>
        /// The negative values mark relative positions and cannot be confused with real frame
        /// indexes, which are zero or more.
        /// </summary>
        TLFramePos_INVALID = -1,
        TLFramePos_PREVIOUS = -240,
        TLFramePos_NEXT = -241,
    }

    /// <summary>
    /// Geometry type
    /// </summary>
    public enum TLGeometry
    {
        TLGeometry_UNKNOWN = 0,
        TLGeometry_RECTANGLE,
        TLGeometry_ELLIPSE,
        FullSize = TLGeometry_UNKNOWN,
        Rectangle = TLGeometry_RECTANGLE,
        Ellipse = TLGeometry_ELLIPSE,
        // 040's names of the same geometries.
        TLGO_RECT = TLGeometry_RECTANGLE,
        Circle = TLGeometry_ELLIPSE,
        Infinit = TLGeometry_UNKNOWN,
    }
    #endregion

}
