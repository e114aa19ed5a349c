/*
 * Layout of text relative to an image: over it, or side by side.
 */
namespace DorleRex.Helper
{
    public enum ContentPlacement
    {
        TextOverImage,
        ImageLeftTextRight,
        TextLeftImageRight
    }
}
