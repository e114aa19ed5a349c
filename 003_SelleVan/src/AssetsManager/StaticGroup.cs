/*
 * Provides a DataModel that owns an observable list of assets under a name and media type, and
 * raises change notices for Name and HasSubGroup only when the value actually changes. Callers
 * edit the list through Assets or watch it through ReadOnlyAssets, which wraps the same
 * collection. OnFileChanged takes out the file assets whose path was deleted on disk, and derived
 * groups may override it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A named group of assets of some media types, as a category lists it.
    /// </summary>
    public class StaticGroup : DataModel
    {
        private readonly ObservableCollection<Asset> _assets = new ObservableCollection<Asset>();
        /// <summary>
        /// Created on the first read of ReadOnlyAssets and reused afterwards. It views _assets
        /// live, so edits made through Assets show up in it.
        /// </summary>
        private ReadOnlyObservableCollection<Asset> _readOnlyAssets;
        private string _name;
        private bool _hasSubGroup;

        public StaticGroup(string name, MediaTypes type)
        {
            _name = name;
            Type = type;
        }

        public string Name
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

        public MediaTypes Type { get; private set; }

        /// <summary>
        /// True when the group's assets are shown by their sub-group names.
        /// </summary>
        public bool HasSubGroup
        {
            get { return _hasSubGroup; }
            set
            {
                if (_hasSubGroup != value)
                {
                    _hasSubGroup = value;
                    NotifyPropertyChanged("HasSubGroup");
                }
            }
        }

        public ObservableCollection<Asset> Assets
        {
            get { return _assets; }
        }

        /// <summary>
        /// The group's assets, read only.
        /// </summary>
        public ReadOnlyObservableCollection<Asset> ReadOnlyAssets
        {
            get { return _readOnlyAssets ?? (_readOnlyAssets = new ReadOnlyObservableCollection<Asset>(_assets)); }
        }

        public int Count
        {
            get { return _assets.Count; }
        }

        /// <summary>
        /// A file that was deleted on disk leaves the group.
        /// </summary>
        internal virtual void OnFileChanged(FileChangedEventArgs e)
        {
            if (e == null || e.ChangeType != WatcherChangeTypes.Deleted)
            {
                return;
            }
            // Matches are gathered first and removed after the loop, because changing an
            // ObservableCollection while a foreach enumerates it throws.
            List<Asset> removed = new List<Asset>();
            foreach (Asset asset in _assets)
            {
                FileAsset fileAsset = asset as FileAsset;
                // Paths compare ignoring case, so C:\Clips\a.jpg matches c:\clips\A.JPG. Assets
                // that are not FileAssets are never removed, and every matching entry goes,
                // duplicates included.
                if (fileAsset != null && string.Equals(fileAsset.FullName, e.OldFilePath, System.StringComparison.OrdinalIgnoreCase))
                {
                    removed.Add(asset);
                }
            }
            foreach (Asset asset in removed)
            {
                _assets.Remove(asset);
            }
        }
    }
}
