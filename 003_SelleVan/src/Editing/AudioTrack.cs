using SelleVan.Assets.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// A sound track: the audio of a video track, or a music or narration track of its own.
    /// </summary>
    public class AudioTrack : Track
    {
        public AudioTrack(string name)
            : base(name)
        {
        }

        public override TrackType Type
        {
            get { return TrackType.Audio; }
        }

        public override AssetType SupportedItemAssetTypes
        {
            get { return AssetType.Audio | AssetType.Music; }
        }
    }
}
