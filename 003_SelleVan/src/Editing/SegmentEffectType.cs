namespace SelleVan.Editing
{
	/// <summary>
	/// Summary description for SegmentEffectType.
	/// </summary>
    public enum SegmentEffectType
    {
        /// <summary>
        /// Original is 0 and so the default; the other values pick a segment treatment.
        /// </summary>
        SegmentEffectNone = -1,
        Original = 0,
        Blur = 1,
        Mosaic = 2,
        Image = 3,
        Color = 4,
        Desaturation = 5,
        // 040's other segment effect kind.
        BvCancel = 6,
        Pixilation = 7,
        Mask = 8,
        Blank = 9,
    }
}
