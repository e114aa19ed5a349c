/*
 * Attachment kinds; Unknown, being zero, is the default value.
 */
namespace CalmeVan.UIControl
{
    public enum AttachmentMode
    {
        Unknown,
        Text,
        ClipArt
    }
}
