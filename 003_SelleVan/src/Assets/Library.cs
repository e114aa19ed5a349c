using System;
using System.Collections.Generic;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.AssetsManager.Serialization;

namespace SelleVan.Assets
{
    /// <summary>
    /// The media library of one movie (edit item): its files, by group, over a media category.
    /// Effects are shared by all libraries and come from the category manager.
    /// </summary>
    public class Library : ILibrary
    {
        private readonly int _editId;
        private readonly LibraryId _id = LibraryId.NewID();
        private MediaCategory _category;

        public Library(int editId)
        {
            _editId = editId;
        }

        /// <summary>
        /// The library's media category (made by Initialize).
        /// </summary>
        public MediaCategory MediaCategory
        {
            get { return _category; }
        }

        public LibraryId ID
        {
            get { return _id; }
        }

        public void Initialize()
        {
            if (_category == null)
            {
                _category = new MediaCategory(_id, _editId);
                _category.Initialize();
            }
        }

        public AssetId GetEffectAssetId(Guid neeGuid, int subId)
        {
            return LibraryHelper.GetEffectAssetId(neeGuid, subId);
        }

        /// <summary>
        /// The library's asset of the file; a file not in the library yet is added.
        /// </summary>
        public AssetId GetMediaAsset(string filePath)
        {
            FileAsset asset = _category.GetMediaFileAssetSearchVisible(filePath);
            if (asset == null)
            {
                asset = MediaAssetManager.Instant.TryGetMediaAsset(filePath);
                if (asset == null)
                {
                    return null;
                }
                _category.AddMediaAsset(asset);
            }
            return asset.AssetID;
        }

        /// <summary>
        /// The asset of a file the library does not show (it is not added).
        /// </summary>
        public AssetId GetHiddenAsset(string filePath)
        {
            return GetAssetWithoutAddCategory(filePath);
        }

        public AssetId GetAssetWithoutAddCategory(string filePath)
        {
            FileAsset asset = _category.GetMediaFileAssetSearchAll(filePath) ?? MediaAssetManager.Instant.TryGetMediaAsset(filePath);
            return asset == null ? null : asset.AssetID;
        }

        /// <summary>
        /// This library's asset of the same file as the given asset (of any library).
        /// </summary>
        public AssetId GetSameMediaAsset(AssetId id)
        {
            if (id == null || id.MediaAsset == null)
            {
                return null;
            }
            FileAsset asset = _category.GetMediaFileAssetSearchAll(id.MediaAsset.FullName);
            return asset == null ? null : asset.AssetID;
        }

        public Guid AddMediaAssetAsync(IList<string> filePaths, bool canUndo)
        {
            Guid id = Guid.NewGuid();
            _category.AddMediaFiles(id, filePaths, canUndo);
            return id;
        }

        public void AddFavoriteFiles()
        {
            _category.AddFavoriteFiles();
        }

        public List<Group> Serialize()
        {
            return _category.SerializeMediaFiles();
        }

        public Guid DeserializeAsync(IList<Group> mediaFileGroups)
        {
            Guid id = Guid.NewGuid();
            _category.DeserializeMediaFilesAsync(id, mediaFileGroups);
            return id;
        }

        public void CopyMediaAssets(ILibrary sourceLibrary)
        {
            Library source = sourceLibrary as Library;
            if (source != null)
            {
                _category.CopyAssets(source._category);
            }
        }

        public void SyncFavorites()
        {
            _category.SyncFavorites();
        }

        public void Dispose()
        {
            if (_category != null)
            {
                _category.Dispose();
                _category = null;
            }
        }
    }
}
