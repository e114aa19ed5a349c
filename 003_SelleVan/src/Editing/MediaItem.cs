using SelleVan.Assets.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// A source item backed by a file in the media library: it keeps the file's path so a project
    /// can find the asset again when it is loaded.
    /// </summary>
    public abstract class MediaItem : SourceItem
    {
        private string _fullName;

        protected MediaItem()
        {
        }

        protected MediaItem(AssetId assetID, long startTime, long duration, double frameRate)
            : base(assetID, startTime, duration, frameRate)
        {
            if (assetID != null && assetID.MediaAsset != null)
            {
                _fullName = assetID.MediaAsset.FullName;
            }
        }

        protected MediaItem(MediaItem item)
            : base(item)
        {
            _fullName = item._fullName;
        }

        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (_fullName != value)
                {
                    ObjectUndoUnit.SetProperty(this, "FullName", _fullName, value);
                    _fullName = value;
                    NotifyPropertyChanged("FullName");
                }
            }
        }
    }
}
