/*
 * Builds the item list for the group of library files without a place. When allNoPlaceCache is
 * empty it queries the library, orders the results and streams them into itemsCollection in
 * chunks. Later calls take items from that cache instead. In folder browsing mode those items are
 * narrowed to the current folder through a per-folder list of keys kept in _folderNoPlaceIndex. A
 * pending cancel is checked first and ends the build early.
 */
using GalaSoft.MvvmLight.Command;
using MediaHub.DataModel.IgoObject;
using MediaHub.Messenger;
using MediaHub.Messenger.Extension;
using MediaHub.Sdk;
using MediaHub.Sdk.Helper;
using Elnolin.Sdk.Helper;
using Ellemex.Entity;
using Ellemex.Framework.GisSettingManagement;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Message;
using Ellemex.Remote.Client;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Elnolin.ViewModels
{
    public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, IDropTargetExtension, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension
    {
        private void InitializeFileCollectionForNoPlaceGroup(MediaLibrary mediaLiabrary)
        {
            if (IsInitializeCanceled)
            {
                // The flags are reset through the dispatcher, so they clear asynchronously on its
                // thread and no items are loaded. CleanupOnCancel does the same reset
                // synchronously.
                base.Dispatcher.BeginInvoke(new Action(delegate
                {
                    base.IsLoading = false;
                    IsInitializeCanceled = false;
                }));
                return;
            }

            if (allNoPlaceCache.IsNullOrEmpty())
            {
                IQueryable<LibraryItemViewModel> baseCollection = BaseFilter(mediaLiabrary, BaseQuery(mediaLiabrary.Entities, false));
                IOrderedQueryable<LibraryItemViewModel> orderedFileCollection = OrderQuery(baseCollection);

                // Each build takes a fresh id from GenerateNextQueryId before its items are handed
                // to AddItemsInChunks.
                int queryId = GenerateNextQueryId();
                CustomObservableCollection<LibraryItemViewModel> collection = itemsCollection;
                // Distinct FKFile values of non-null PlaceFile rows, e.g. rows with FKFile 5, 5
                // and 9 give [5, 9]; the same list is built on the cached path.
                IList<long> fileKeyCollection = (from pf in mediaLiabrary.Entities.PlaceFile where pf != null select pf.FKFile).Distinct().ToList();

                // The no-place cache is filled only on this query path; the cached path below
                // passes false.
                AddItemsInChunks(queryId, collection, fileKeyCollection, orderedFileCollection.GetEnumerator(), isQueryAll: true);
            }
            else
            {
                List<LibraryItemViewModel> files = new List<LibraryItemViewModel>();

                if (IsFolderBrowsingMode == true)
                {
                    // Keys for a folder path are computed once and reused on later calls, so a
                    // folder's list reflects the cache as it was when first built.
                    if (_folderNoPlaceIndex.TryGetValue(CurrentFolderPath, out List<long> keys) == false)
                    {
                        keys = new List<long>();
                        _folderNoPlaceIndex[CurrentFolderPath] = keys;

                        foreach (var kvp in allNoPlaceCache)
                        {
                            // The path is drive plus folder joined as is; it lies in the current
                            // folder or under it, ignoring case, e.g. "C:\" + "Photos\Trip\" for
                            // the current folder "c:\photos", but not "C:\" + "Photos2\".
                            string fullPath = kvp.Value.RawDriveName + kvp.Value.RawFolderName;
                            if (fullPath.IsInsideFolder(CurrentFolderPath))
                            {
                                keys.Add(kvp.Key);
                            }
                        }
                    }

                    foreach (long key in keys)
                    {
                        // Keys whose items are no longer in the cache are skipped rather than
                        // failing.
                        if (allNoPlaceCache.TryGetValue(key, out LibraryItemViewModel item))
                        {
                            files.Add(item);
                        }
                    }
                }
                else
                {
                    // Outside folder browsing every cached item is shown.
                    files.AddRange(allNoPlaceCache.Select(item => item.Value));
                }

                int queryId = GenerateNextQueryId();
                CustomObservableCollection<LibraryItemViewModel> collection = itemsCollection;
                IList<long> fileKeyCollection = (from pf in mediaLiabrary.Entities.PlaceFile where pf != null select pf.FKFile).Distinct().ToList();

                AddItemsInChunks(queryId, collection, fileKeyCollection, files.GetEnumerator(), isQueryAll: false);
            }
        }

        private void CleanupOnCancel()
        {
            base.IsLoading = false;
            IsInitializeCanceled = false;
        }

        private string GetPlaceExportFolder(PlaceGroupItemViewModel item)
        {
            // No separator is inserted, so ExportFolder "D:\Out\" and name "Paris" give
            // "D:\Out\Paris"; ExportFolder must end with one to yield a subfolder.
            return ExportFolder + item.Name;
        }
    }
}
