using System.Collections.Generic;

namespace SelleVan.AssetsManager.Serialization
{
    /// <summary>
    /// A library group (by media type) and its files, as the project file stores them.
    /// </summary>
    public class Group
    {
        public MediaTypes Type;

        public List<MediaFile> Assets;
    }
}
