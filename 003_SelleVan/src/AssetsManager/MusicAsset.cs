namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A music file shipped as background music, with the tags of its content entry.
    /// </summary>
    public class MusicAsset : AudioFile
    {
        public MusicAsset(string fileName)
            : base(fileName)
        {
            MediaType = MediaTypes.Music;
        }

        public MusicAsset(MusicAsset musicAsset)
            : base(musicAsset)
        {
            Year = musicAsset.Year;
        }

        public string Year { get; set; }

        public override object Clone()
        {
            return new MusicAsset(this);
        }
    }
}
