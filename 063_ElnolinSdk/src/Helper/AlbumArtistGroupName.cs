namespace Elnolin.Sdk.Helper
{
    using System;
    using Ellemex.MediaLibrary;

    /// <summary>
    /// Name of an album group: matched by the album, with the album artist and artist of the item
    /// that created it.
    /// </summary>
    public class AlbumArtistGroupName : BaseArtistGroupName
    {
        public AlbumArtistGroupName(IUIMediaItem mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }

            OriginalAlbum = mediaItem.Album;
            AlbumArtist = mediaItem.AlbumArtist;
            ContributedArtist = mediaItem.Artist;
            IsUnknownArtist = string.IsNullOrEmpty(AlbumArtist) && string.IsNullOrEmpty(ContributedArtist);
        }

        protected override string Key
        {
            get { return OriginalAlbum; }
        }
    }
}
