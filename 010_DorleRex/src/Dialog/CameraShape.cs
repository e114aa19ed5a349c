using DorleRex.Helper;

namespace DorleRex.Dialog
{
    /// <summary>
    /// Specifies the shape of camera.
    /// </summary>
    public enum CameraShape
    {
        /// <summary>
        /// The key names the localized display text; the key is looked up, not shown as written.
        /// </summary>
        [LocalizableDescription("IDS_ORIGINAL")]
        Original,

        [LocalizableDescription("IDS_OVAL")]
        Oval,

        [LocalizableDescription("IDS_SQUARE")]
        Square
    }
}
