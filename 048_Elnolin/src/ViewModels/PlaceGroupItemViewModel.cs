/*
 * Represents one place as a group of library items in the places view. It keeps that list sorted
 * by the saved sort mode and raises change notifications for the count subtitle, offline state and
 * marked state. Renaming through EditingName updates Name at once. On the local library's
 * background queue it then either saves the new display name or, when another place of the same
 * type already has that name, passes the items to PlacesView on the UI dispatcher. Changes to the
 * items set a flag that the tag interface reads and resets, and the first four items are told when
 * the group's container starts or stops rendering.
 */
using Elnolin.Helper;
using Elnolin.Resources;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Windows;
using Elnolin.Services;
using Elnolin.Support.ExceptionHandling;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Elnolin.ViewModels
{
  public partial class PlaceGroupItemViewModel : INotifyPropertyChanged, ICanMarkViewModel, ITagItem, IVirtualizingAware
  {
    /// <summary>
    /// Container the group is rendered in; it is null while not rendered, and the private rendering
    /// helpers do nothing then.
    /// </summary>
    private FrameworkElement renderingContainer;
    private bool isEditingName;
    private bool isMarked;
    /// <summary>
    /// Set by SetItems, AddItems and RemoveItems, and cleared only when the tag interface calls
    /// RetrieveRelatedFiles.
    /// </summary>
    private bool isRelatedFilesChanged;
    /// <summary>
    /// Must be set before EditingName, IsEditingName or MarkCommand are used, because they call
    /// into it directly.
    /// </summary>
    public ImageVideoPlacesViewModel PlacesView { get; set; }
    public IEnumerable<MatchedItemMetadata> MatchedPlaces { get; set; }
    /// <summary>
    /// Items exposes this list itself, and every sort replaces it with a new list instance.
    /// </summary>
    private IList<LibraryItemViewModel> items = new List<LibraryItemViewModel>();

    public PlaceGroupItemViewModel()
      : base()
    {
      // Whether a device is attached can change whether files are offline, so IsFileOffline is
      // re-raised. The library event is joined only while PropertyChanged has subscribers.
    }

    private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
    {
      ReportPropertyChanged("IsFileOffline");
    }

    public long PlaceKey { get; set; }

    public long PlaceType { get; set; }

    public string OriginalName { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Edit binding for Name. Input is trimmed, and null input or an unchanged trimmed name does
    /// nothing. Example: with Name "Paris", input "  " trims to an empty string, which differs, so
    /// Name stays "Paris" but a Name change is still raised and the editor shows the old name
    /// again.
    /// </summary>
    public string EditingName
    {
      get
      {
        return Name;
      }
      set
      {
        if (value != null)
        {
          string newName = value.Trim();
          if (newName != Name)
          {
            if (!string.IsNullOrEmpty(newName))
            {
              // Name changes locally before the library is checked, so the shown name is the new
              // one even when the rename is handed to another place below.
              Name = newName;

              Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
              {
                // Looks for a different place of the same type that already carries the new name;
                // only when none exists is this place's display name saved.
                var sameNamePlace = mediaLibrary.Entities.Place.FirstOrDefault(item => item.DisplayName == newName && item.PlaceType == PlaceType && item.PKPlace != PlaceKey);
                if (sameNamePlace == null)
                {
                  var place = mediaLibrary.Entities.Place.FirstOrDefault(item => item.PKPlace == PlaceKey);
                  if (place != null)
                  {
                    place.DisplayName = newName;
                    mediaLibrary.Save(true);
                  }
                }
                else
                {
                  // Posted to the application dispatcher because this lambda runs through the
                  // library's BeginInvoke; it passes these items and the existing place's key to
                  // PlacesView.
                  App.Current.Dispatcher.BeginInvoke(new Action(() =>
                  {
                    PlacesView.SetGPSToNewItems(items, sameNamePlace.PKPlace, this);
                  }));
                }
              });
              // Analytics labels: PlaceType 0 selects photo labels and 1 selects video labels,
              // each split by folder or library browsing; any other type keeps these photo
              // defaults.
              var usageFeature = "Manage Photo";
              var usageComponent = "Update Place stack for photos";
              switch (PlaceType)
              {
                case 0:
                  if (PlacesView.IsFolderBrowsingMode)
                  {
                    usageFeature = "Manage Photo_Folders";
                  }
                  else
                  {
                    usageFeature = "Manage Photo_Library";
                  }
                  usageComponent = "Update Place stack for photos";
                  break;
                case 1:
                  if (PlacesView.IsFolderBrowsingMode)
                  {
                    usageFeature = "Manage Video_Folders";
                  }
                  else
                  {
                    usageFeature = "Manage Video_Library";
                  }
                  usageComponent = "Update Place stack for videos";
                  break;
              }
              GAnalyticsHelper.TrackLevelThreeEvent("Place View", usageFeature, usageComponent);
            }

            ReportPropertyChanged("Name");
          }
        }
      }
    }

    public bool IsEditingName
    {
      get
      {
        return isEditingName;
      }
      set
      {
        if (isEditingName != value)
        {
          isEditingName = value;
          ReportPropertyChanged("IsEditingName");
          // Entering edit mode refreshes the suggestions from PlacesView; leaving it keeps the
          // last list.
          if (isEditingName)
          {
            MatchedPlaces = PlacesView.GenerateMatchedPlaces();
            ReportPropertyChanged("MatchedPlaces");
          }
        }
      }
    }

    public string Country { get; set; }

    public string State { get; set; }

    public string City { get; set; }

    public string County { get; set; }

    public string Region { get; set; }

    public string CountryCode { get; set; }

    /// <summary>
    /// Sets and announces Name without trimming, checking or saving to the library, unlike
    /// EditingName.
    /// </summary>
    public void ChangeName(string name)
    {
      Name = name;
      ReportPropertyChanged("Name");
    }

    public IList<LibraryItemViewModel> Items
    {
      get
      {
        return items;
      }
    }

    public void SetItems(IList<LibraryItemViewModel> mediaItems)
    {
      // Stopping before the list is replaced and starting after it lets the old first four items
      // hear the stop and the new first four hear the start.
      RenderingStopped();
      var sortedItems = SortingMediaItems(mediaItems);
      items = sortedItems.ToList();
      RenderingStarted();
      // IsMarked follows the new items: it is true only if every item is marked, and also true for
      // an empty list, because All returns true when there are no elements.
      IsMarked = items.All(item => item.IsMarked);
      ReportPropertyChanged("Subtitle", "Items", "IsFileOffline", "IsMarked");
      isRelatedFilesChanged = true;
    }

    public void AddItems(IList<LibraryItemViewModel> mediaItems)
    {
      if (mediaItems == null)
      {
        return;
      }

      RenderingStopped();
      foreach (var item in mediaItems)
      {
        // Items already in the group are skipped, so repeated adds do not create duplicate
        // entries.
        if (!items.Contains(item))
        {
          items.Add(item);
        }
      }
      var sortedItems = SortingMediaItems(items.ToList());
      items = sortedItems.ToList();
      RenderingStarted();
      ReportPropertyChanged("Subtitle", "Items", "IsFileOffline");
      isRelatedFilesChanged = true;
    }

    public void RemoveItems(IList<LibraryItemViewModel> mediaItems)
    {
      if (mediaItems == null)
      {
        return;
      }

      // Removal keeps the existing order, so no re-sort follows; items not in the group are
      // ignored by Remove.
      RenderingStopped();
      foreach (var item in mediaItems)
      {
        items.Remove(item);
      }
      
      RenderingStarted();
      ReportPropertyChanged("Subtitle", "Items", "IsFileOffline");
      isRelatedFilesChanged = true;
    }

    /// <summary>
    /// Reapplies the current sort mode to the same items. Membership is unchanged, so the
    /// related-files flag is left alone.
    /// </summary>
    public void UpdateItemsSorting()
    {
      RenderingStopped();
      var itemsInList = items.ToList();
      var sortedItems = SortingMediaItems(itemsInList);
      items = sortedItems.ToList();
      RenderingStarted();
      ReportPropertyChanged("Subtitle", "Items", "IsFileOffline");
    }

    /// <summary>
    /// Sort mode comes from the saved default for the places view, falling back to Date. Date sorts
    /// by creation time, descending unless an ascending timeline is set, while Name and Type sort
    /// ascending. All three break ties by FileKey, FileName has no tie-break, and any other mode
    /// keeps the input order. Null or empty input is returned as is.
    /// </summary>
    private static IEnumerable<LibraryItemViewModel> SortingMediaItems(IEnumerable<LibraryItemViewModel> mediaItems)
    {
      if (mediaItems.IsNullOrEmpty())
      {
        return mediaItems;
      }

      var sortMode = SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.ImageVideoPlacesView", ItemSortMode.Date);
      if (sortMode == ItemSortMode.Date)
      {
        if (!Elnolin.Properties.Settings.Default.IsTimelineSortAscending)
        {
          return mediaItems.OrderByDescending(item => item.ItemCreationTime).ThenByDescending(item => item.FileKey);
        }
        return mediaItems.OrderBy(item => item.ItemCreationTime).ThenBy(item => item.FileKey);
      }
      if (sortMode == ItemSortMode.Name)
      {
        return mediaItems.OrderBy(item => item.DisplayName).ThenBy(item => item.FileKey);
      }
      if (sortMode == ItemSortMode.Type)
      {
        return mediaItems.OrderBy(item => item.MimeType).ThenBy(item => item.FileKey);
      }
      if (sortMode == ItemSortMode.FileName)
      {
        return mediaItems.OrderBy(item => item.FileName);
      }

      return mediaItems;
    }

    public string Subtitle
    {
      get
      {
        // Example: 3 items give the formatted count string, 1 item gives the single-element
        // string, and 0 items give the formatted string with 0.
        int count = items.Count();
        return count != 1 ? string.Format(CultureInfo.CurrentCulture, Strings.IDS_ELEMENTS_FORMAT_STRING, count) : Strings.IDS_ONE_ELEMENT;
      }
    }

    /// <summary>
    /// Each read builds a new command. The parameter must be a bool; it sets IsMarked here and is
    /// then passed with all items to PlacesView.BeginSetMarked.
    /// </summary>
    public ICommand MarkCommand
    {
        get
        {
          return new GenericCommand()
          {
            CanExecuteCallback = (a) => true,
            ExecuteCallback = (para) =>
            { 
              IsMarked = (bool)para;

              PlacesView.BeginSetMarked(items, IsMarked);
            }
          };
        }
    }

    public bool IsMarked
    {
      get
      {
        return isMarked;
      }
      set
      {
        if (isMarked != value)
        {
          isMarked = value;
          ReportPropertyChanged("IsMarked");
        }
      }
    }

    public bool IsFileOffline
    {
      get
      {
        // True as soon as one item is offline, and false for an empty group.
        return items.Any(item => item.IsFileOffline);
      }
    }

    private PropertyChangedEventHandler propertyChanged;

    /// <summary>
    /// Only the change from no subscribers to some, and back, touches the library's DeviceChanged
    /// event, so it is joined once however many handlers are added.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        var before = propertyChanged;
        propertyChanged += value;
        if (before == null && propertyChanged != null)
        {
          Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.DeviceChanged += LibraryAdapter_DeviceChanged;
        }
      }
      remove
      {
        var before = propertyChanged;
        propertyChanged -= value;
        if (before != null && propertyChanged == null)
        {
          Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.DeviceChanged -= LibraryAdapter_DeviceChanged;
        }
      }
    }
    /// <summary>
    /// Raises PropertyChanged and then the OnPropertyChanged hook for each name in order. With no
    /// subscribers it returns at once, so a null array throws only while someone listens.
    /// </summary>
    public void ReportPropertyChanged(params string[] propertyNames)
    {
      PropertyChangedEventHandler handler = propertyChanged;
      if (handler != null)
      {
        if (propertyNames == null)
        {
          throw new ArgumentNullException("propertyNames");
        }
        foreach (string propertyName in propertyNames)
        {
          handler(this, new PropertyChangedEventArgs(propertyName));
          OnPropertyChanged(propertyName);
        }
      }
    }

    /// <summary>
    /// Raises a change for every property that TypeDescriptor reports on this instance, and only
    /// when there are subscribers.
    /// </summary>
    protected void ReportAllPropertiesChanged()
    {
      PropertyChangedEventHandler handler = propertyChanged;
      if (handler != null)
      {
        foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
        {
          handler(this, new PropertyChangedEventArgs(property.Name));
          OnPropertyChanged(property.Name);
        }
      }
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
    }

    /// <summary>
    /// Two groups are equal when their PlaceKey values match, whatever their names or items;
    /// GetHashCode uses the same key so hashing agrees with this.
    /// </summary>
    public override bool Equals(object obj)
    {
      return Equals(obj as PlaceGroupItemViewModel);
    }

    public bool Equals(PlaceGroupItemViewModel other)
    {
      if (other == null)
      {
        return false;
      }
      return PlaceKey == other.PlaceKey;   
    }

    public override int GetHashCode()
    {
      return this.PlaceKey.GetHashCode();
    }

    public override string ToString()
    {
      return this.Name;
    }

    string ITagItem.Title
    {
      get { return this.Name; }
    }

    long ITagItem.EntityKey
    {
      get { return this.PlaceKey; }
    }

    TagKind ITagItem.Kind
    {
      get { return TagKind.Place; }
    }

    /// <summary>
    /// Depends only on the first item: 1 if it is not a video, and 0 if it is a video or the group
    /// is empty.
    /// </summary>
    int ITagItem.SubKind 
    {
      get
      {
        int returnValue = 0;
        if (!Items.IsNullOrEmpty())
        {
          if (Items.ElementAt(0).MediaKind != MediaKind.Video)
          {
            return 1;
          }
          else
          {
            return 0;
          }
        }
        return returnValue;
      }
    }

    int ITagItem.Occurrence
    {
      get { return items.Count; }
    }

    bool ITagItem.IsRelatedFilesChanged
    {
      get { return isRelatedFilesChanged; }
    }

    IEnumerable<long> ITagItem.RelatedFiles
    {
      get { return this.items.Select(item => item.FileKey).ToList(); }
    }

    /// <summary>
    /// Hands out the current file keys and clears the changed flag, so IsRelatedFilesChanged reads
    /// false until the items change again.
    /// </summary>
    IEnumerable<long> ITagItem.RetrieveRelatedFiles(bool isReset)
    {
      isRelatedFilesChanged = false;
      return this.items.Select(item => item.FileKey).ToList();
    }

    /// <summary>
    /// The container is stored before notifying, because the private helper needs it to reach the
    /// first four items.
    /// </summary>
    public void RenderingStarted(FrameworkElement itemContainer)
    {
      this.renderingContainer = itemContainer;
      RenderingStarted();
    }

    /// <summary>
    /// The items are notified before the container is cleared, because the private helper does
    /// nothing once it is null.
    /// </summary>
    public void RenderingStopped(FrameworkElement itemContainer)
    {
      RenderingStopped();
      this.renderingContainer = null;
    }

    private void RenderingStarted()
    {
      if (this.renderingContainer != null && !items.IsNullOrEmpty())
      {
        // Only the first four items in the current order are notified.
        foreach (var item in items.Take(4))
        {
          ((IVirtualizingAware)item).RenderingStarted(this.renderingContainer);
        }
      }
    }

    private void RenderingStopped()
    {
      if (this.renderingContainer != null && !items.IsNullOrEmpty())
      {
        foreach (var item in items.Take(4))
        {
          ((IVirtualizingAware)item).RenderingStopped(this.renderingContainer);
        }
      }
    }
  }
}
