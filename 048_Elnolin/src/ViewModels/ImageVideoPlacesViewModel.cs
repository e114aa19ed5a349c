/*
 * Keeps a places tab of photos or videos in step with the local media library. It subscribes to
 * device, place and place-file change events, adds face-group sidebars, and on activation loads
 * place groups, sends an analytics event and opens the Place tab the first time. Place-file events
 * update the detail collection of the open place and the main items collection, and place events
 * create, delete or rename groups. Group bookkeeping runs on the event's thread, while collection
 * and selection changes are queued on the UI dispatcher.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Message;
using Elnolin.Sdk.ViewModels;
using Elnolin.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Elnolin.ViewModels
{
	public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, IDropTargetExtension, IDropTarget, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension, IDragSource
    {
        #region Load
        /// <summary>
        /// Calls the base load step first, then subscribes to the adapter events, so later library
        /// changes reach the handlers below.
        /// </summary>
        private void Load()
        {
            base.OnLoaded();

            this.LibraryAdapter.DeviceChanged += this.LibraryAdapter_DeviceChanged;
            this.LibraryAdapter.PlaceChanged += LibraryAdapter_PlaceChanged;
            this.LibraryAdapter.PlaceFileChanged += this.LibraryAdapter_PlaceFileChanged;

            // Any ContentType other than "ContentType.Image", video included, gives GroupType 1.
            var GroupType = this.ContentType == "ContentType.Image" ? 0L : 1L;
            var modes = new int[] { 3, 2 };

            // The face-group query runs through the library's own BeginInvoke and is materialized
            // with ToList there. Only the finished list is handed to the UI dispatcher, so the
            // entity query is never enumerated on the UI thread.
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                // A face group is kept only when its SortingMode is 3 or 2 and its GroupType
                // matches the one chosen above.
                var faceGroups = mediaLibrary.Entities.FaceGroup.Where(faceGroup => modes.Contains(faceGroup.SortingMode) && faceGroup.GroupType == GroupType).ToList();
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var faceGroup in faceGroups)
                    {
                        this.AddSidebar(faceGroup, false);
                    }
                }));
            });
        }
        #endregion

        protected override void OnActivated()
        {
            base.OnActivated();
            // On the first activation, groups are loaded unless a load is already running. On
            // later activations they are reloaded only when the external library flag is set, and
            // the flag is cleared before reloading.
            if (!this.IsInitialized && !this.IsLoading)
            {
                this.LoadPlaceGroups(false);
            }
            else if (this.IsExternalMediaLibraryChanged)
            {
                this.IsExternalMediaLibraryChanged = false;
                this.LoadPlaceGroups(false);
            }

            // These defaults are what gets tracked when ContentType matches neither case below.
            String strFolderorLibraryView = "Manage Photo";            
            String strPlaceView = "Browsing photos in Place";

            switch (this.ContentType)
            {
                case "ContentType.Image":
                    if(IsFolderBrowsingMode ==true)
                    { strFolderorLibraryView = "Manage Photo_Folders";}
                    else
                    {
                        strFolderorLibraryView = "Manage Photo_Library";
                    }
                    strPlaceView = "Browsing photos in Place";
                    break;
                case "ContentType.Video":
                    if (IsFolderBrowsingMode == false)
                    { strFolderorLibraryView = "Manage Video_Library"; }
                    else
                    {
                        strFolderorLibraryView = "Manage Video_Folders";
                    }
                    strPlaceView = "Browse videos in Place";
                    break;
            }
            // The event category depends only on the browsing mode. The action and label were
            // chosen above from the content type.
            if(IsFolderBrowsingMode ==true)
            {
                GAnalyticsHelper.TrackEvent("Place View", "General_Folders", strFolderorLibraryView, strPlaceView);
            }
            else
            {
                GAnalyticsHelper.TrackEvent("Place View", "General_Library", strFolderorLibraryView, strPlaceView);
            }
            // Queued on the dispatcher so activation returns first. The flag is saved after the
            // tab opens, so the Place tab is forced open only once for each settings store.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var setting = Settings.Default;
                if (!setting.IsPlaceViewEverOpened)
                {
                    var _rightViewModel = CompositionHelper.Default.Container.GetExport<IRightSidebarViewModel>().Value;
                    _rightViewModel.OpenSelectedTab(TabType.Place);
                    setting.IsPlaceViewEverOpened = true;
                    setting.Save();
                }
            }));
        }        

        #region LibraryAdapter_PlaceFileChanged
        private void LibraryAdapter_PlaceFileChanged(object sender, PlaceFileChangedEventArgs e)
        {
            // Only while a single place is shown does the detail collection get updated. The group
            // and main-collection updates further down run in every case.
            if (this.IsPlaceDetailView)
            {
                IList<long> currentGroupAddedFileKeys = null;
                IList<long> currentGroupDeletedFileKeys = null;

                if (e.Added.Any())
                {
                    // Added links count only when they point at the place now shown.
                    currentGroupAddedFileKeys = e.Added.Where(pf => pf.FKPlace == this.CurrentGroup.PlaceKey).Select(pf => pf.FKFile).ToList();
                }
                
                if (e.Deleted.Any())
                {
                    // Deleted links are matched by file key against what the detail view holds,
                    // not by place key.
                    currentGroupDeletedFileKeys = e.Deleted.Where(pf => this.detailCollection.Any(item => item.FileKey == pf.FKFile)).Select(pf => pf.FKFile).ToList();
                }

                if (e.Modified.Any())
                {
                    // Modified entries are appended to the lists built from Added and Deleted, so
                    // when one event carries both, all of them are applied to the detail view.
                    currentGroupAddedFileKeys = (currentGroupAddedFileKeys ?? new List<long>()).Concat(e.Modified.Where(pf => pf.Entity.FKPlace == this.CurrentGroup.PlaceKey && !this.detailCollection.Any(item => item.FileKey == pf.Entity.FKFile)).Select(pf => pf.Entity.FKFile)).ToList();
                    // A modified link whose file is shown but now points elsewhere is removed. For
                    // example, file 7 is shown in place 5 and moves to place 9, so 7 joins the
                    // deleted list.
                    currentGroupDeletedFileKeys = (currentGroupDeletedFileKeys ?? new List<long>()).Concat(e.Modified.Where(pf => pf.Entity.FKPlace != this.CurrentGroup.PlaceKey && this.detailCollection.Any(item => item.FileKey == pf.Entity.FKFile)).Select(pf => pf.Entity.FKFile)).ToList();
                }

                // The lists stay null when the event had no such entries, and IsNullOrEmpty covers
                // that case.
                if (!currentGroupAddedFileKeys.IsNullOrEmpty())
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.AddItemsToDetailCollection(currentGroupAddedFileKeys);
                    }));
                }

                if (!currentGroupDeletedFileKeys.IsNullOrEmpty())
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.RemoveItemsFromDetailCollection(currentGroupDeletedFileKeys);
                    }));
                }
            }

            // The main items collection moves the opposite way to places: files that gain a place
            // link are removed from it, and files that lose one are added back.
            var addedFileKeys = e.Added.Select(pf => pf.FKFile).ToList();
            if (addedFileKeys.Any())
            {
                this.AddPlaceFilesToGroup(e.Added);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // If the files about to be removed include every selected item, the selection
                    // moves to the nearest unselected item. This only happens when no group is
                    // selected.
                    if (!this.selectedItems.IsNullOrEmpty() && !this.itemsCollection.IsNullOrEmpty())
                    {
                        var allSelected = true;
                        // Shortcut: when there are fewer added keys than selected items, not all
                        // of them can be covered. Selected items that are not LibraryItemViewModel
                        // are skipped in the check below.
                        if (!this.SelectedGroups.IsNullOrEmpty() || addedFileKeys.Count < this.selectedItems.Count)
                        {
                            allSelected = false;
                        }
                        else
                        {
                            foreach (var item in this.selectedItems)
                            {
                                var vm = item as LibraryItemViewModel;
                                if (vm != null && !addedFileKeys.Contains(vm.FileKey))
                                {
                                    allSelected = false;
                                    break;
                                }
                            }
                        }

                        if (allSelected)
                        {
                            IUIMediaItem nextItem = null;
                            var firstSelected = this.selectedItems.FirstOrDefault();
                            var idx = this.itemsCollection.IndexOf(firstSelected);
                            if (idx >= 0)
                            {
                                // The search goes forward from the first selected item, then
                                // backward. With items A,B,C,D and C,D selected, the forward
                                // search finds nothing and the backward one picks B.
                                for (var i = idx + 1; i < this.itemsCollection.Count; i++)
                                {
                                    if (!this.selectedItems.Contains(this.itemsCollection[i]))
                                    {
                                        nextItem = this.itemsCollection[i];
                                        break;
                                    }
                                    
                                }

                                if (nextItem == null && idx > 0)
                                {
                                    for (var i = idx - 1; i >= 0; i--)
                                    {
                                        if (!this.selectedItems.Contains(this.itemsCollection[i]))
                                        {
                                            nextItem = this.itemsCollection[i];
                                            break;
                                        }

                                    }
                                }
                            }

                            if (nextItem != null)
                            {
                                this.SetSelectedItems(new List<IUIMediaItem> { nextItem });
                            }
                        }
                    }

                    // Removal comes after the new selection is set, so the search above still sees
                    // the items that are about to go.
                    this.RemoveItemsFromCollection(addedFileKeys);
                }));
            }

            var deletedFileKeys = e.Deleted.Select(item => item.FKFile).ToList();
            if (deletedFileKeys.Any())
            {
                this.DeletePlaceFilesFromGroup(e.Deleted);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // False is passed through unchanged. The restored files are re-added on the
                    // dispatcher, like the removals above.
                    this.AddItemsToCollection(deletedFileKeys, false);
                }));
            }

            if (e.Modified.Any())
            {
                // Modified links also update the group bookkeeping, besides the detail view
                // handled above.
                this.ModifyPlaceFilesFromGroup(e.Modified);
            }
        }
        #endregion

        #region LibraryAdapter_PlaceChanged
        /// <summary>
        /// Place events only change groups. New places get groups and deleted places lose theirs.
        /// </summary>
        private void LibraryAdapter_PlaceChanged(object sender, PlaceChangedEventArgs e)
        {
            #region Add
            if (e.Added.Any())
            {
                this.CreatePlaceGroups(e.Added);
            }
            #endregion
            #region Delete
            if (e.Deleted.Any())
            {
                this.DeletePlaceGroups(e.Deleted);
            }
            #endregion

            if (e.Modified.Any())
            {
                // Only changes that include DisplayName rename a group. Distinct renames each
                // place once even when several entries carry it, and a place with no group is
                // skipped by the null check.
                foreach (var place in e.Modified.Where(item => item.Modifications.ContainsKey("DisplayName"))
                    .Select(item => item.Entity).Distinct())
                {
                    var groupVm = this.groupCollection.FirstOrDefault(group => group.PlaceKey == place.PKPlace);
                    groupVm?.ChangeName(place.DisplayName);
                }
            }

        }
            #endregion
        }
}
