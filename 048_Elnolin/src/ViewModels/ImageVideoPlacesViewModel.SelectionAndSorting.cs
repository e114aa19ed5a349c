/*
 * Handles dropping onto place groups, answers selection queries and sorts the items of the image
 * and video places tab. A move drop regroups whole place groups through SetGPSToNewItems. A copy
 * drop applies quick tags, moves library items into a group, or passes device media to
 * DeviceToPCHelper for import. SetGPSToNewItems removes the old groups or the loose items, adds
 * the items to the target place group and starts BeginSetGroup. The sort modes are a collection
 * view built on first use. Choosing a mode there saves it through ItemSortMode and re-sorts
 * itemsCollection and each place group.
 */
namespace Elnolin.ViewModels
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Data;
  using System.Windows.Input;

  using Ellemex.Library.DialogService;
  using Ellemex.Framework.SmmContracts.MediaLibrary;
  using Ellemex.Library;
  using Ellemex.Library.Extensions;
  using Ellemex.MediaLibrary;

  using Elnolin.DeviceOperations;
  using Elnolin.Helper;
  using Elnolin.Properties;
  using Elnolin.Sdk.Composition;
  using Elnolin.Sdk.Helper;
  using Elnolin.Sdk.Interfaces;
  using Elnolin.Sdk.ViewModels;

  public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, IDropTargetExtension, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension
  {
    private bool isItemInfoVisible;

    /// <summary>the collection view of item sorting modes used in context menu</summary>
    private ICollectionView itemsSortingModes;

    /// <summary>
    /// Flat item list that ReSortItems reorders in place and RemoveItemsFromCollection shrinks;
    /// both do nothing while it is null (ReSortItems also skips it when it is empty).
    /// </summary>
    private CustomObservableCollection<LibraryItemViewModel> itemsCollection;
    /// <summary>
    /// Place groups shown in the tab; on a group move SetGPSToNewItems removes the dragged groups
    /// from it before the items are added to the target group.
    /// </summary>
    private CustomObservableCollection<PlaceGroupItemViewModel> groupCollection;

    private IEnumerable<PlaceGroupItemViewModel> selectedGroups;
    /// <summary>
    /// Backing list for SelectedItems; Drop compares dragged library items against it to tell
    /// whether the selected groups are being moved.
    /// </summary>
    IList<IUIMediaItem> selectedItems;
    /// <summary>
    /// Backing delegate that the SelectionChanged add and remove accessors forward to.
    /// </summary>
    private event EventHandler selectionChanged;
    /// <summary>
    /// Last applied sort mode. It starts as None and takes the saved mode when ItemsSortingModes is
    /// first built. The change handler uses it to ignore repeats, and SortingMediaItems uses it to
    /// choose the ordering.
    /// </summary>
    private ItemSortMode currentSortMode = ItemSortMode.None;
    /// <summary>
    /// True only while the main view is an image or video detail view; Items and the sort handler
    /// then use DetailCollectionView instead of the main collection.
    /// </summary>
    public bool IsPlaceDetailView
    {
      get
      {
        //ImageDetailView or VideoDetailView
        return CurrentMainView != null && (CurrentMainView is ImageDetailView || CurrentMainView is VideoDetailView);
      }
    }
    #region IPlacesTabViewModel members
    #endregion
    /// <summary>
    /// drop item to place(s)
    /// </summary>
    public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
    {
      // A missing event or payload gives nothing to drop.
      if (e == null || e.Data == null)
      {
        return;
      }
      // Only data stored under the DragDropHelper type is handled here; any other payload goes to
      // the main view below.
      IList dragDropHelperList = e.Data.GetData(typeof(DragDropHelper)) as IList;
      if (dragDropHelperList != null)
      {
        if (e.Effects == DragDropEffects.Move)
        {
          IEnumerable<PlaceGroupItemViewModel> dropGroups = dragDropHelperList.OfType<PlaceGroupItemViewModel>();
          // When no group objects were dragged but EqualAll reports the dragged library items
          // equal to the current selection, the drag is treated as a move of the selected groups.
          if (!dropGroups.Any() && dragDropHelperList.OfType<LibraryItemViewModel>().EqualAll(selectedItems))
          {
            dropGroups = SelectedGroups;
          }
          if (dropGroups.Any())
          {
            PlaceGroupItemViewModel targetGroup = targetItem as PlaceGroupItemViewModel;
            // Dropping onto a dragged group itself, or onto a target that is not a group, changes
            // nothing.
            if (targetGroup != null && !dropGroups.Contains(targetGroup))
            {
              // Only file-based images and videos are regrouped; if none qualify, SetGPSToNewItems
              // does nothing and the old groups stay.
              var dropItems = dropGroups.SelectMany(g => g.Items).Where(it => (it.MediaKind == MediaKind.Image || it.MediaKind == MediaKind.Video) && it.Uri.IsFile).ToList();
              SetGPSToNewItems(dropItems, targetGroup.PlaceKey, dropGroups.ToArray());

              // Analytics action and label; the switch refines them by content type and browsing
              // mode, e.g. image content in folder mode gives "Manage Photo_Folders", and any
              // other ContentType keeps "Manage Photo".
              string Action = "Manage Photo";
              string Label = "Update Place stack for photos";
              switch (ContentType)
              {
                case "ContentType.Image":
                  if (IsFolderBrowsingMode)
                  {
                    Action = "Manage Photo_Folders";
                  }
                  else
                  {
                    Action = "Manage Photo_Library";
                  }
                  Label = "Update Place stack for photos";
                  break;
                case "ContentType.Video":
                  if (IsFolderBrowsingMode)
                  {
                    Action = "Manage Video_Folders";
                  }
                  else
                  {
                    Action = "Manage Video_Library";
                  }
                  Label = "Update Place stack for photos";
                  break;
              }
              GAnalyticsHelper.TrackLevelThreeEvent("Place View", Action, Label);
            }
          }
        }
        // Quick Tag Applied with Drag Drop between Controls in Photo/Video Places Tab
        else if (e.Effects == DragDropEffects.Copy)
        {
          // Dragged quick tags take priority: they go to every item of a target group, or to a
          // single target library item, and the method returns whatever the target was.
          IEnumerable<IDragSourceTag> dragTags = dragDropHelperList.OfType<IDragSourceTag>();
          if (!dragTags.IsNullOrEmpty() && e.Effects == DragDropEffects.Copy)
          {
            PlaceGroupItemViewModel targetGroup = targetItem as PlaceGroupItemViewModel;
            if (targetGroup != null)
            {
              CommonQuickTags.ApplyQuickTagToTargetItem(dragTags, targetGroup.Items);
            }
            else
            {
              var targetItems = targetItem as LibraryItemViewModel;
              if (targetItems != null)
              {
                CommonQuickTags.ApplyQuickTagToTargetItem(dragTags, new List<IMediaItem> { targetItems });
              }
            }
            return;
          }
          IEnumerable<LibraryItemViewModel> dropLibraryItems = dragDropHelperList.OfType<LibraryItemViewModel>();
          // Library items are moved only when every one is a file-based image or video; otherwise
          // the drop falls through to device import.
          if (dropLibraryItems.Any() && dropLibraryItems.All(item => (item.MediaKind == MediaKind.Image || item.MediaKind == MediaKind.Video) && item.Uri.IsFile))
          {
            PlaceGroupItemViewModel targetGroup = targetItem as PlaceGroupItemViewModel;
            if (targetGroup != null)
            {
              // A null old-group array tells SetGPSToNewItems to remove these items from
              // itemsCollection by file key instead of removing groups.
              SetGPSToNewItems(dropLibraryItems.ToList(), targetGroup.PlaceKey, null);

              String Action = "Manage Photo";
              String Label = "Update Place info for photos";
              switch (ContentType)
              {
                case "ContentType.Image":
                  if (IsFolderBrowsingMode)
                  {
                    Action = "Manage Photo_Folders";
                  }
                  else
                  {
                    Action = "Manage Photo_Library";
                  }
                  Label = "Update Place info for photos";
                  break;
                case "ContentType.Video":
                  if (IsFolderBrowsingMode)
                  {
                    Action = "Manage Video_Folders";
                  }
                  else
                  {
                    Action = "Manage Video_Library";
                  }
                  Label = "Update Place info for Videos";
                  break;
              }
              GAnalyticsHelper.TrackLevelThreeEvent("Place View", Action, Label);
              return;
            }
            return;
          }
          // Removing before adding keeps a single subscription across repeated drops; the handler
          // detaches itself once the import task finishes.
          DeviceTaskManager.Instance.ImportCompleted -= DeviceTaskManager_ImportCompleted;
          DeviceTaskManager.Instance.ImportCompleted += DeviceTaskManager_ImportCompleted;
          // isConfirmDrop ends up as the negation of ConfirmDrop's result, and the import below
          // runs only when it is false.
          bool isConfirmDrop = true;
          if (e != null && e.Data != null)
          {
            IList list = e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (list != null)
            {
              isConfirmDrop = !DeviceToPCHelper.ConfirmDrop(list.OfType<IMediaItem>());
            }
          }
          if (!isConfirmDrop)
          {
            // Images and videos are imported separately, each only when CanDrop reports a positive
            // count.
            if (DeviceToPCHelper.CanDrop(e, MediaKind.Image) > 0)
            {
              DeviceToPCHelper.Drop(e, MediaKind.Image, "picture");
            }
            if (DeviceToPCHelper.CanDrop(e, MediaKind.Video) > 0)
            {
              DeviceToPCHelper.Drop(e, MediaKind.Video, "video");
            }
          }
        }
      }
      else
      {
        // Payloads without DragDropHelper data go to the main view with insertion index -1.
        base.MainView.Drop(e, -1, targetItem);
      }
    }

    private void DeviceTaskManager_ImportCompleted(object sender, ImportTaskEventArgs e)
    {
      if (e.IsTaskFinished)
      {
        DeviceTaskManager.Instance.ImportCompleted -= DeviceTaskManager_ImportCompleted;
      }
    }

    #region IDropTargetExtension members
    /// <summary>
    /// Does nothing for an empty item list. Passing null as the params argument gives a null array,
    /// so items are removed individually; otherwise the old groups are removed and a Delete change
    /// is reported. The items are then added to the target group, and BeginSetGroup gets the
    /// distinct file keys. For example, items with keys 5, 5 and 7 give keys 5 and 7.
    /// </summary>
    public void SetGPSToNewItems(IList<LibraryItemViewModel> items, long placeKey, params PlaceGroupItemViewModel[] oldGroups)
    {
      if (items.Any())
      {
        IEnumerable<long> keys;
        if (oldGroups == null)
        {
          // this handles the situation that an item can be dragged from a different source (e.g., the search result)
          RemoveItemsFromCollection(items.Select(item => item.FileKey).ToList());
        }
        else
        {
          foreach (PlaceGroupItemViewModel oldGroup in oldGroups)
          {
            groupCollection.Remove(oldGroup);
          }

          ReportItemsChanged(TagItemsChangedType.Delete, oldGroups);
        }
        AddItemsToGroup(items, placeKey);

        keys = items.Select(item => item.FileKey).Distinct().ToList();
        BeginSetGroup(keys, placeKey, oldGroups);
      }
    }
    #endregion
    public IList<IUIMediaItem> SelectedItems
    {
      get
      {
        return selectedItems;
      }
    }
    #region IItemInfoSupportingViewModels members
    public bool IsItemInfoEnabled
    {
      get
      {
        return true;	//Item info pane is always enabled for PlaceView
      }
    }
    public bool IsItemInfoVisible
    {
      get
      {
        return isItemInfoVisible;
      }
      set
      {
        // The property change is raised only when the value actually changes.
        if (this.isItemInfoVisible != value)
        {
          this.isItemInfoVisible = value;
          this.ReportPropertyChanged("IsItemInfoVisible");
        }
      }
    }
    #endregion
    #region ISelectionProvider Membres

    /// <summary>
    /// Only items valid for playing count; the result is true when they span more than one
    /// MediaKind, e.g. two images and a video give true, and no valid items give false.
    /// </summary>
    [PropertyDependency("SelectedItems")]
    public bool IsMixedSelection
    {
      get
      {
        var validItems = SelectedItems.Where(
                item => item.IsValidForPlaying(false)).ToList();

        if (validItems.Any())
        {
          MediaKind mediaKind = validItems.First().MediaKind;

          return validItems.Any(item => item.MediaKind != mediaKind);
        }
        return false;
      }
    }

    /// <summary>
    /// True only when there is at least one valid item and every valid item is an image; a null
    /// selection gives false.
    /// </summary>
    [PropertyDependency("SelectedItems")]
    public bool IsOnlyImageSelected
    {
      get
      {
        if (this.SelectedItems != null)
        {
          var validItems = SelectedItems.Where(
            item => item.IsValidForPlaying(false)).ToList();

          if (validItems.Any())
          {
            return !validItems.Any(item => item.MediaKind != MediaKind.Image);
          }
        }
        return false;
      }
    }

    [PropertyDependency("SelectedItems")]
    IEnumerable ISelectionProvider.SelectedItems
    {
      get
      {
        return this.SelectedItems;
      }
    }

    /// <summary>
    /// Hides the base member so the selection count comes from this view model's list.
    /// </summary>
    [PropertyDependency("SelectedItems")]
    public new bool IsSingleSelection
    {
      get
      {
        return this.SelectedItems.Count == 1;
      }
    }

    [PropertyDependency("SelectedItems")]
    public new bool IsEmptySelection
    {
      get
      {
        return this.SelectedItems.Count == 0;
      }
    }

    public SelectionSource SelectionSource
    {
      get
      {
        return SelectionSource.MainView;
      }
    }

    /// <summary>
    /// In a detail view it returns a copy of the detail collection view. With selected groups it
    /// returns the selected items. Otherwise it copies the current view's source collection,
    /// falling back to EmptyItemsList. The copies made by ToList do not follow later changes to the
    /// collections.
    /// </summary>
    public IEnumerable Items
    {
      get
      {
        if (IsPlaceDetailView)
        {
          if (DetailCollectionView != null)
          {
            return DetailCollectionView.Cast<LibraryItemViewModel>().ToList();
          }
          return EmptyItemsList;
        }

        if (SelectedGroups != null)
        {
          return SelectedItems;
        }

        if (CurrentCollectionView != null)
        {
          return CurrentCollectionView.SourceCollection.Cast<LibraryItemViewModel>().ToList();
        }
        return EmptyItemsList;
      }
    }

    /// <summary>
    /// The places tab reports no grouping and no sort description to selection consumers.
    /// </summary>
    public GroupDescription Description
    {
      get
      {
        return null;
      }
    }

    SortDescription? ISelectionProvider.SortDescription
    {
      get
      {
        return null;
      }
    }

    public event EventHandler SelectionChanged
    {
      add
      {
        this.selectionChanged += value;
      }
      remove
      {
        this.selectionChanged -= value;
      }
    }

    #endregion

    public virtual bool CanZoom
    {
      get { return true; }
    }
    public virtual bool IsZoomVisible
    {
      get { return true; }
    }
    public virtual bool CanChangeMediaItemDisplayMode
    {
      get { return true; }
    }
    public virtual bool IsMediaItemDisplayModesSelectorVisible
    {
      get { return false; }
    }
    /// <summary>
    /// The display mode is fixed to Fit, and assignments are ignored.
    /// </summary>
    public virtual MediaItemDisplayMode MediaItemDisplayMode
    {
      get
      {
        return MediaItemDisplayMode.Fit;
      }
      set
      {
      }
    }

    public static Boolean IsItemsSortingVisible
    {
      get { return true; }
    }
    /// <summary>
    /// The order here is the order of the sort menu; None is not among the modes.
    /// </summary>
    private static IEnumerable<ItemSortMode> RawItemSortingModes
    {
      get
      {
        yield return ItemSortMode.Date;
        yield return ItemSortMode.Size;
        yield return ItemSortMode.Format;
        yield return ItemSortMode.File;
      }
    }

    /// <summary>
    /// Built on first read: it seeds currentSortMode from the saved mode and positions the current
    /// item on it. It subscribes only afterwards, so this initial positioning neither re-sorts nor
    /// saves.
    /// </summary>
    public ICollectionView ItemsSortingModes
    {
      get
      {
        if (itemsSortingModes == null)
        {
          this.currentSortMode = this.ItemSortMode;

          this.itemsSortingModes = CollectionViewSource.GetDefaultView(RawItemSortingModes);
          this.itemsSortingModes.MoveCurrentTo(this.currentSortMode);

          this.itemsSortingModes.CurrentChanged += ItemSortingModes_CurrentChanged;
        }

        return itemsSortingModes;
      }
    }
    void ItemSortingModes_CurrentChanged(object sender, EventArgs e)
    {
      // A null current item maps to None; choosing the mode already applied returns early.
      ItemSortMode currentSortMode = (ItemSortMode)(this.ItemsSortingModes.CurrentItem ?? ItemSortMode.None);
      if (currentSortMode == this.currentSortMode)
        return;

      this.currentSortMode = currentSortMode;
      // The setter saves the chosen mode so it becomes the default next time.
      this.ItemSortMode = this.currentSortMode;

      //ReSortDetailCollectionItems if current view is detail collection view
      if (IsPlaceDetailView)
      {
        ReSortDetailCollectionItems();
      }
      //always ReSortItems as CurrentCollectionView might be changed if the main view is SearchView
      ReSortItems();
    }

    /// <summary>
    /// Date order follows the IsTimelineSortAscending setting; the other modes sort ascending. Ties
    /// always break on FileKey, e.g. two files named "a.jpg" with keys 9 and 4 come out 4 then 9.
    /// Null, empty, None or any other mode returns the input unchanged.
    /// </summary>
    private IEnumerable<LibraryItemViewModel> SortingMediaItems(IEnumerable<LibraryItemViewModel> mediaItems)
    {
      if (mediaItems.IsNullOrEmpty())
      {
        return mediaItems;
      }

      if (currentSortMode == ItemSortMode.Date)
      {
        return (Properties.Settings.Default.IsTimelineSortAscending ?
          mediaItems.OrderBy(item => item.ItemCreationTime).ThenBy(item => item.FileKey) :
          mediaItems.OrderByDescending(item => item.ItemCreationTime).ThenByDescending(item => item.FileKey));
      }
      if (currentSortMode == ItemSortMode.File)
      {
        return mediaItems.OrderBy(item => item.FileName).ThenBy(item => item.FileKey);
      }
      if (currentSortMode == ItemSortMode.Format)
      {
        return mediaItems.OrderBy(item => item.MimeType).ThenBy(item => item.FileKey);
      }
      if (currentSortMode == ItemSortMode.Size)
      {
        return mediaItems.OrderBy(item => item.FileSize).ThenBy(item => item.FileKey);
      }

      return mediaItems;
    }

    /// <summary>
    /// The items are copied with ToList before ClearInternalItems, because the LINQ ordering is
    /// deferred and reads the copy only when AddInternalRange enumerates it. ReportReset then sends
    /// one reset notification, and each place group re-sorts its own items.
    /// </summary>
    private void ReSortItems()
    {
      CustomObservableCollection<LibraryItemViewModel> mediaItems = itemsCollection;
      if (mediaItems.IsNullOrEmpty())
      {
        return;
      }

      IEnumerable<LibraryItemViewModel> needSortingMediaItems = SortingMediaItems(mediaItems.ToList());
      mediaItems.ClearInternalItems();
      mediaItems.AddInternalRange(needSortingMediaItems);

      mediaItems.ReportReset();

      if (PlaceGroups != null)
      {
        foreach (var group in PlaceGroups)
        {
          group.UpdateItemsSorting();
        }
      }
    }

    /// <summary>
    /// Reads and writes the saved sort mode under the "Main.ImageVideoPlacesView" key with
    /// KwikViewHelper.Value, defaulting to Date.
    /// </summary>
    protected virtual ItemSortMode ItemSortMode
    {
      get
      {
        return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.ImageVideoPlacesView", ItemSortMode.Date);
      }
      set
      {
        SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.ImageVideoPlacesView");
      }
    }

    public override ICommand DefaultActionCommand
    {
      get
      {
        return base.DefaultActionCommand;
      }
    }

    public override ICommand ViewImageCommand
    {
      get
      {
        return base.ViewImageCommand;
      }
    }

    /// <summary>
    /// With exactly one item selected, an image places view runs ViewImageCommand; otherwise a
    /// single offline OneDrive item is downloaded and the method returns. Every other path ends by
    /// executing DefaultActionCommand with ImageEditMode.Normal.
    /// </summary>
    public void DefaultAction()
    {
      if (SelectedItems.Count == 1)
      {
        if (this is ImagePlacesViewModel)
        {
          ViewImageCommand.Execute(null);
        }
        else
        {
          LibraryItemViewModel item = this.SelectedItems.FirstOrDefault() as LibraryItemViewModel;
          if (item != null && item.IsOneDriveFileOffline)
          {
            OneDriveDownloadProgressViewModel.Download(item, true);
            return;
          }
        }
      }
      this.DefaultActionCommand.Execute(ImageEditMode.Normal);
    }

    private void RemoveItemsFromCollection(IList<long> keys)
    {
      if (itemsCollection != null)
      {
        // Matches are collected first and removed afterwards, so itemsCollection is not modified
        // while it is being enumerated; HasUnassignedItems is raised only when something was
        // removed.
        List<LibraryItemViewModel> sameItems = itemsCollection.Where(it => keys.Contains(it.FileKey)).ToList();
        if (sameItems.Any())
        {
          foreach (LibraryItemViewModel it in sameItems)
          {
            itemsCollection.Remove(it);
          }
          ReportPropertyChanged("HasUnassignedItems");
        }
      }
    }
  }
}
