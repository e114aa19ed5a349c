/*
 * Taskbar control for place browsing, with one subclass for images and one for videos, each
 * exported under its view-mode key. Each subclass takes its DataContext from the Locator view
 * model registered under the same key.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
  /// <summary>
  /// Interaction logic for ImageVideoPlacesTaskbar.xaml
  /// </summary>
  public partial class ImageVideoPlacesTaskbar: UserControl
  {
    /// <summary>
    /// Runs once per type: it records a trace mark and initializes designer support before any
    /// instance is built.
    /// </summary>
    static ImageVideoPlacesTaskbar()
    {
      Trace.SetMark(typeof(ImageVideoPlacesTaskbar).FullName + " (.cctor)");
      DesignerSupport.Initialize();
    }

    public ImageVideoPlacesTaskbar()
    {
      // GetType() reports the runtime subclass, so image and video taskbars trace under their own
      // names.
      Trace.SetMark(this.GetType().FullName + " (.ctor)");

      InitializeComponent();
    }
  }

  /// <summary>
  /// NonShared gives each import a new taskbar instance, each bound to the shared registered view
  /// model.
  /// </summary>
  [ExportTaskbar("MainViewMode.ImagePlacesBrowsing")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class ImagePlacesTaskbar : ImageVideoPlacesTaskbar
  {
    public ImagePlacesTaskbar()
    {
      // Assigned after the base constructor has loaded the XAML.
      this.DataContext = Locator.Instance.ViewModels["MainViewMode.ImagePlacesBrowsing"];
    }
  }

  [ExportTaskbar("MainViewMode.VideoPlacesBrowsing")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class VideoPlacesTaskbar : ImageVideoPlacesTaskbar
  {
    public VideoPlacesTaskbar()
    {
      this.DataContext = Locator.Instance.ViewModels["MainViewMode.VideoPlacesBrowsing"];
    }
  }
}
