/*
 * Extends IItemThumbnail with a writable album cover held as raw bytes and an IsTheSameAlbum flag.
 * The attribute only silences an analysis rule about array properties.
 */
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.ViewModels
{
    public interface IItemAlbumCover : IItemThumbnail
    {
        bool IsTheSameAlbum { get; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "byte[] is more suitable here")]
        byte[] AlbumCover { get; set; }        
    }
}
