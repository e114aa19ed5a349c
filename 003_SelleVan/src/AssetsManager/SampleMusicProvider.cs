using System.Collections.Generic;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The sample music shipped with the program; each media library gets copies of it.
    /// </summary>
    public class SampleMusicProvider
    {
        private readonly IList<Asset> _musicList = new List<Asset>();

        public IList<Asset> MusicList
        {
            get { return _musicList; }
        }
    }
}
