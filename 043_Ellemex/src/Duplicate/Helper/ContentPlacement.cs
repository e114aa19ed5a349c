/*
 * Three layouts for an image and its text relative to each other.
 */
namespace Ellemex.Duplicate.Helper
{
    public enum ContentPlacement
    {
        TextOverImage,
        ImageLeftTextRight,
        TextLeftImageRight
    }
}
