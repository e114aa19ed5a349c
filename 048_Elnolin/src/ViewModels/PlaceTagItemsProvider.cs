/*
 * Exposes places from both the image and the video places view models as one tag item source. The
 * constructor takes both from the composition container and starts loading any that is neither
 * initialized nor loading. It marks the provider Initialized once both report IsInitialized,
 * either at once or later through their change notifications.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Linq;

namespace Elnolin.ViewModels
{
  [ExportTagItemsProvider]
  public class PlaceTagItemsProvider : ITagItemsProvider, IItemsProvider
  {
    private readonly ImagePlacesViewModel imagePlacesViewModel;
    private readonly VideoPlacesViewModel videoPlacesViewModel;

    public PlaceTagItemsProvider()
    {
      imagePlacesViewModel = CompositionHelper.Default.Container.GetExport<ImagePlacesViewModel>().Value;
      if (!imagePlacesViewModel.IsInitialized && !imagePlacesViewModel.IsLoading)
      {
        imagePlacesViewModel.LoadPlaceGroups(false);
      }

      videoPlacesViewModel = CompositionHelper.Default.Container.GetExport<VideoPlacesViewModel>().Value;
      if (!videoPlacesViewModel.IsInitialized && !videoPlacesViewModel.IsLoading)
      {
        videoPlacesViewModel.LoadPlaceGroups(false);
      }

      if (imagePlacesViewModel.IsInitialized && videoPlacesViewModel.IsInitialized)
      {
        this.Initialized = true;
      }
      else
      {
        // One handler serves both view models and checks both each time, so whichever finishes
        // last sets Initialized.
        imagePlacesViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ImagePlacesViewModel_PropertyChanged);
        videoPlacesViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ImagePlacesViewModel_PropertyChanged);
      }
    }

    private void ImagePlacesViewModel_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsInitialized")
      {
        if (imagePlacesViewModel.IsInitialized && videoPlacesViewModel.IsInitialized)
        {
          this.Initialized = true;
          // Removing with new delegates works because delegates for the same method and target
          // compare equal; after this the provider stops listening.
          imagePlacesViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ImagePlacesViewModel_PropertyChanged);
          videoPlacesViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ImagePlacesViewModel_PropertyChanged);
        }
      }
    }

    IList IItemsProvider.Items
    {
      get
      {
        // Builds a new list on each read; Union drops elements that compare equal under their own
        // Equals and keeps image groups first.
        return imagePlacesViewModel.GroupCollection.Union(videoPlacesViewModel.GroupCollection).ToList();
      }
    }

    public bool Initialized { get; set; }

    /// <summary>
    /// Each subscriber is added to both view models, so it hears changes from either; removal
    /// detaches it from both.
    /// </summary>
    event EventHandler<TagItemsChangedEventArgs> ITagItemsProvider.ItemsChanged
    {
      add
      {
        imagePlacesViewModel.ItemsChanged += value;
        videoPlacesViewModel.ItemsChanged += value;
      }
      remove
      {
        imagePlacesViewModel.ItemsChanged -= value;
        videoPlacesViewModel.ItemsChanged -= value;
      }
    }
  }
}
