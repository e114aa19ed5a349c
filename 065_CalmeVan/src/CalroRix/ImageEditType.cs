/*
 * Enumerates image edit operations. None is explicitly 0, so default(ImageEditType) means no edit,
 * and the rest count up from 1.
 */
namespace CalroRix
{
    public enum ImageEditType
    {
        None = 0,
        AutoEnhance,
        AutoExposure,
        AutoColor,
        Crop,
        Straighten,
        AutoRedeyeRemoval,
        RedeyeRemoval,
        Adjust,
        Resize,
        RotateLeft,
        RotateRight,
        FlipHorizontal,
        FlipVertical
    }
}
