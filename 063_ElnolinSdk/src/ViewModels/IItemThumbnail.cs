/*
 * Exposes a thumbnail as raw bytes together with an IsValid flag.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface IItemThumbnail
    {
        bool IsValid { get; }

        byte[] Thumbnail { get; }
    }
}
