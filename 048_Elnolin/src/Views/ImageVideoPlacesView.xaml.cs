/*
 * Places browsing view, exported under a generic key and under image and video keys. Only the
 * image and video subclasses set a DataContext in their constructors, taking it from the Locator.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
  /// <summary>
  /// Interaction logic for ImageVideoPlacesView.xaml
  /// </summary>
  [ExportView("MainViewMode.PlacesBrowsing")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public partial class ImageVideoPlacesView : UserControl
  {
    /// <summary>
    /// The generic export sets no DataContext here; its bindings depend on what the host assigns.
    /// </summary>
    public ImageVideoPlacesView()
    {
      InitializeComponent();
    }
  }

  [ExportView("MainViewMode.ImagePlacesBrowsing")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class ImagePlacesView : ImageVideoPlacesView
  {
    public ImagePlacesView()
    {
      // The key matches the export attribute, so this view and the image taskbar bind to the same
      // view model.
      this.DataContext = Locator.Instance.ViewModels["MainViewMode.ImagePlacesBrowsing"];
    }
  }

  [ExportView("MainViewMode.VideoPlacesBrowsing")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class VideoPlacesView : ImageVideoPlacesView
  {
    public VideoPlacesView()
    {
      this.DataContext = Locator.Instance.ViewModels["MainViewMode.VideoPlacesBrowsing"];
    }
  }
}
