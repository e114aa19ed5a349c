namespace Elnolin.Sdk.Helper
{
    using System;
    using Ellemex.MediaLibrary;

    /// <summary>
    /// Name of a contributed-artist group: one of the '/'-separated names of the item's artist, picked
    /// by index (-1: no contributed artist).
    /// </summary>
    public class ContributedArtistGroupName : BaseArtistGroupName
    {
        public ContributedArtistGroupName(IUIMediaItem mediaItem, int contributedArtistIndex)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }

            OriginalAlbum = mediaItem.Album;
            if (contributedArtistIndex >= 0 && !string.IsNullOrEmpty(mediaItem.Artist))
            {
                var names = mediaItem.Artist.Split(new[] { '/' });
                if (contributedArtistIndex < names.Length)
                {
                    ContributedArtist = names[contributedArtistIndex].Trim();
                }
            }

            IsUnknownArtist = string.IsNullOrEmpty(ContributedArtist);
        }

        protected override string Key
        {
            get { return ContributedArtist; }
        }
    }
}
