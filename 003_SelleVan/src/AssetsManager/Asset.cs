using System;
using System.ComponentModel;
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// An item of the library: a media file, an effect, a graphic, a theme. Each asset makes its
    /// own AssetId once, so the timeline keeps a handle that leads back to it.
    /// </summary>
    public abstract class Asset : INotifyPropertyChanged
    {
        private AssetId _assetID;
        private string _name;
        protected bool _isFavorite;
        protected FrameSource _thumbnailSource;

        protected Asset(string name, MediaTypes mediaType)
        {
            _name = name;
            MediaType = mediaType;
        }

        protected Asset(Asset asset)
        {
            if (asset == null)
            {
                throw new ArgumentNullException("asset");
            }
            _name = asset._name;
            MediaType = asset.MediaType;
            _isFavorite = asset._isFavorite;
            _thumbnailSource = asset._thumbnailSource;
        }

        public AssetId AssetID
        {
            get
            {
                if (_assetID == null)
                {
                    _assetID = new AssetId(this);
                }
                return _assetID;
            }
        }

        /// <summary>
        /// The undo history the asset's changes go to (set by the library that holds it).
        /// </summary>
        public SelleVan.Utilities.UndoRedo.History UndoHistory { get; set; }

        public virtual string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public MediaTypes MediaType { get; protected set; }

        /// <summary>
        /// What the content of the asset's file sums to; null for assets without a file.
        /// </summary>
        public virtual string CheckSum { get; internal set; }

        public virtual bool IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                if (_isFavorite != value)
                {
                    _isFavorite = value;
                    NotifyPropertyChanged("IsFavorite");
                }
            }
        }

        public virtual FrameSource ThumbnailSource
        {
            get { return _thumbnailSource; }
            internal set
            {
                if (_thumbnailSource != value)
                {
                    _thumbnailSource = value;
                    NotifyPropertyChanged("ThumbnailSource");
                }
            }
        }

        public abstract object Clone();

        /// <summary>
        /// The record kept for a favorite; null for assets that can't be favorites.
        /// </summary>
        public virtual FavoriteData GetDataForSave()
        {
            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
