/*
 * Caches cloud folder listings in memory through one shared instance, keyed by folder metadata and
 * looked up by name and id. StoreCurrentFolderItems adds a new listing or merges into an existing
 * one, and keeps a running item total. Once that total passes the limit, CleanUp drops the deepest
 * folders. RetrieveFolderItems returns a cached listing at once, then queries the local media
 * library in the background and sets each file's downloaded flag on the dispatcher.
 * RemoveFolderByNameId and ResetStoredItems keep the total in step with what they remove.
 */
using System.Collections.Generic;
using System.Linq;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    public class BackItUpStoreHelper
    {
        /// <summary>
        /// Limit on the summed item count of all cached folders; CleanUp trims only when the total
        /// is above it.
        /// </summary>
        private int maxCachedItemCount = 6000;
        /// <summary>
        /// Running total that every add and remove updates; it counts list entries, not distinct
        /// items.
        /// </summary>
        private int cachedItemCount = 0;
        
        private IDictionary<BIUFolderMetadata, IList<CloudItemViewModel>> foldersBIU =
            new Dictionary<BIUFolderMetadata, IList<CloudItemViewModel>>();

        /// <summary>
        /// Created on the first read of Instance and then shared by all callers.
        /// </summary>
        private static BackItUpStoreHelper instance;

        public static BackItUpStoreHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BackItUpStoreHelper();
                }

                return instance;
            }
        }

        /// <summary>
        /// Store data.
        /// </summary>
        /// <param name="name">Folder name.</param>
        /// <param name="id">Folder Id.</param>
        /// <param name="level"> Folder Level.</param>
        /// <param name="items">Folder Items.</param>
        public void StoreCurrentFolderItems(string name, string id, int level, IList<CloudItemViewModel> items)
        {
            if (items == null)
            {
                return;
            }

            // Keys are found by a linear search on name and id, so this method never adds a second
            // entry with the same name and id.
            BIUFolderMetadata data = foldersBIU.Keys.FirstOrDefault(k => k.Name == name && k.Id == id);
            if (data != null)
            {
                // Copies the cached list so the merge builds a fresh list that replaces the cached
                // one; the stored Level keeps its first value.
                var oldItems = foldersBIU[data].ToList();
                // This query is lazy and is counted before AddRange runs, so the total grows by
                // the number of items not yet cached. Example: with {a, b} cached, an incoming {b,
                // c} adds only c and raises the total by 1.
                var newItems = items.Where(it => !oldItems.Contains(it));
                if (newItems.Any())
                {
                    this.cachedItemCount = this.cachedItemCount + newItems.Count();
                    oldItems.AddRange(newItems);
                    foldersBIU[data] = oldItems;
                }
            }
            else
            {
                BIUFolderMetadata meta = new BIUFolderMetadata(name, id);
                meta.Level = level;
                this.cachedItemCount = this.cachedItemCount + items.Count;
                // The caller's list itself becomes the cached value.
                foldersBIU.Add(meta, items);
            }

            // Example: a total of 5900 plus a new folder of 200 items gives 6100, which is above
            // 6000, so CleanUp trims.
            CleanUp();
        }

        /// <summary>
        /// Retrieve folder items.
        /// </summary>
        /// <param name="data">Folder.</param>
        /// <returns>Folder items.</returns>
        public IList<CloudItemViewModel> RetrieveFolderItems(BIUFolderMetadata data)
        {
            IList<CloudItemViewModel> items;
            // The key must be the stored instance, such as one returned by GetFolderByNameId;
            // BIUFolderMetadata defines no equality of its own.
            if (data != null && foldersBIU.TryGetValue(data, out items))
            {
                var files = items.OfType<CloudFileViewModel>();
                if (files.Any())
                {
                    // Runs asynchronously on the media library, so this method returns before any
                    // flag changes.
                    MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                    {
                        var fileIds = files.Select(f => f.Id).ToList();

                        // A file counts as downloaded when its Id equals the HashValueAtImport of
                        // a library file. Example: files a and b with only a in the library set a
                        // to true and b to false.
                        var downloadedFileIds = mediaLibrary.Entities.File.Where(f => fileIds.Contains(f.HashValueAtImport))
                            .Select(f => f.HashValueAtImport).ToList();

                        // When no id matches and no file is flagged as downloaded, no flags are changed.
                        if (downloadedFileIds.Any() || files.Any(it => it.IsFileDownloaded))
                        {
                            // The flag changes are posted to the application's dispatcher rather
                            // than made on the media library callback.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action) (() =>
                            {
                                files.Where(it => !it.IsDirectory && downloadedFileIds.Contains(it.Id)).ToList()
                                    .ForEach(it => { it.IsFileDownloaded = true; });
                                files.Where(it => !it.IsDirectory && !downloadedFileIds.Contains(it.Id)).ToList()
                                    .ForEach(it => { it.IsFileDownloaded = false; });
                            }));
                        }
                    });
                }

                var directories = items.OfType<CloudDirectoryViewModel>();
                if (directories.Any())
                {
                    MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                    {
                        // Checks only the files directly inside each directory's item view, not
                        // files in deeper subfolders.
                        var folderItems = directories.SelectMany(d => d.Items.SourceCollection.OfType<CloudFileViewModel>());
                        var itemIds = folderItems.Select(f => f.Id).ToList();

                        var downloadedFileIds = mediaLibrary.Entities.File.Where(f => itemIds.Contains(f.HashValueAtImport))
                            .Select(f => f.HashValueAtImport).ToList();

                        if (downloadedFileIds.Any() || folderItems.Any(it => it.IsFileDownloaded))
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                            {
                                folderItems.Where(it => !it.IsDirectory && downloadedFileIds.Contains(it.Id)).ToList().ForEach(it =>
                                {
                                    it.IsFileDownloaded = true;
                                });

                                folderItems.Where(it => !it.IsDirectory && !downloadedFileIds.Contains(it.Id)).ToList()
                                .ForEach(it =>
                                {
                                    it.IsFileDownloaded = false;
                                });
                            }));
                        }
                    });
                }

                return items;
            }

            // Returns a new empty list for a null or unknown folder, so callers never get null.
            return new List<CloudItemViewModel>();
        }

        /// <summary>
        /// Retrieve a folder.
        /// </summary>
        /// <param name="name">Folder name.</param>
        /// <param name="id">Folder Id.</param>
        /// <returns>Folder.</returns>
        public BIUFolderMetadata GetFolderByNameId(string name, string id)
        {
            // Returns null when the cache is empty or no key matches.
            if (foldersBIU.Count > 0)
            {
                return foldersBIU.Keys.FirstOrDefault(k => k.Name == name && k.Id == id);
            }

            return null;
        }

        /// <summary>
        /// Remove folder from cache.
        /// </summary>
        /// <param name="name">Folder name.</param>
        /// <param name="id">Folder Id.</param>
        public void RemoveFolderByNameId(string name, string id)
        {
            var folder = GetFolderByNameId(name, id);
            if (folder != null)
            {
                // Subtracts the folder's item count before removing it, so the running total stays
                // accurate.
                this.cachedItemCount = cachedItemCount - foldersBIU[folder].Count;
                foldersBIU.Remove(folder);
            }
        }

        /// <summary>
        /// Reset store.
        /// </summary>
        public void ResetStoredItems()
        {
            foldersBIU.Clear();
            this.cachedItemCount = 0;
        }

        /// <summary>
        /// Clean up unused folders by level.
        /// </summary>
        private void CleanUp()
        {
            // Trims once per call; the total may still exceed the limit afterward.
            if (cachedItemCount > maxCachedItemCount)
            {
                // Removes a third of the folders, rounded down. Example: 7 folders removes 2. With
                // fewer than three folders nothing is removed and the total stays over the limit.
                var countToRemove = foldersBIU.Count / 3;
                var foldersToClean =
                    foldersBIU.Keys
                        .OrderByDescending(item => item.Level)
                        .Take(countToRemove)
                        .ToList();

                foreach (var item in foldersToClean)
                {
                    this.cachedItemCount = cachedItemCount - foldersBIU[item].Count;
                    foldersBIU.Remove(item);
                }
            }
        }
    }
}
