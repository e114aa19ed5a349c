/*
 * Base for the image and video list views that shows either a slider or a scroll bar, both
 * supplied by subclasses, according to the application's ScrollBarMode setting. It listens to
 * setting changes only while loaded, subscribing on Loaded and unsubscribing on Unloaded. It also
 * reapplies the mode on every load, so a change made while the view was unloaded still takes
 * effect.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MiniHub.Properties;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Views
{
  public abstract class ImageVideoViewBase : UserControl
  {
    protected abstract FrameworkElement DynamicSlider { get; }
    protected abstract FrameworkElement DirectScrollBar { get; }

    protected ImageVideoViewBase()
    {
      // Subscribing to Settings.Default in Loaded rather than here limits how long the settings
      // object holds a reference to this view.
      this.Loaded += self_Loaded;
      this.Unloaded += self_Unloaded;
    }

    private void self_Unloaded(object sender, RoutedEventArgs e)
    {
      Settings.Default.PropertyChanged -= Settings_PropertyChanged;
    }

    private void self_Loaded(object sender, RoutedEventArgs e)
    {
      Settings.Default.PropertyChanged += Settings_PropertyChanged;
      UpdateScrollBarMode();
    }

    private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ScrollBarMode")
      {
        UpdateScrollBarMode();
      }
    }

    private void UpdateScrollBarMode()
    {

      // Any ScrollBarMode value other than these two leaves both visibilities as they are.
      switch (Settings.Default.ScrollBarMode)
      {
        case ScrollBarMode.ModernScroll:
          this.DynamicSlider.Visibility = Visibility.Collapsed;
          this.DirectScrollBar.Visibility = Visibility.Visible;
          break;

        case ScrollBarMode.StandardScroll:
          this.DynamicSlider.Visibility = Visibility.Visible;
          this.DirectScrollBar.Visibility = Visibility.Collapsed;
          break;
      }
    }
  }
}
