/*
 * Which dimensions a resize targets: both of them, the long edge or the short edge.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum ResizeOptions
    {
        [LocalizableDescription("IDS_RESIZE_WIDTH_AND_HEIGHT")]
        WidthAndHeight,
        [LocalizableDescription("IDS_RESIZE_LONG_EDGE")]
        LongEdge,
        [LocalizableDescription("IDS_RESIZE_SHORT_EDGE")]
        ShortEdge,
    }
}
