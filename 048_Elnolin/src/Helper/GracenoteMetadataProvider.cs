using System;
using GracenoteLib;

namespace Elnolin.Helper
{
    /// <summary>
    /// The hub's access to the Gracenote CD-information library: new disc and track records (filled
    /// from the user's input and handed to the metadata receivers), and the album art the records
    /// carry.
    /// </summary>
    public sealed class GracenoteMetadataProvider
    {
        private static readonly Lazy<GracenoteMetadataProvider> instance = new Lazy<GracenoteMetadataProvider>(() => new GracenoteMetadataProvider());

        private GracenoteMetadataProvider()
        {
        }

        public static GracenoteMetadataProvider Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// A disc record carries its cover (NDisc.Cover), so the matches show it.
        /// </summary>
        public bool IsAlbumArtSupported
        {
            get { return true; }
        }

        public NDisc NewDisc()
        {
            return new NDiscClass();
        }

        public NTrack NewTrack()
        {
            return new NTrackClass();
        }

        /// <summary>
        /// Would open the online music shop at the artist. The shop was an online service of the
        /// library and no address of it is known to the hub, so nothing opens.
        /// </summary>
        public static void GoToMusicShop(string artist)
        {
        }
    }
}
