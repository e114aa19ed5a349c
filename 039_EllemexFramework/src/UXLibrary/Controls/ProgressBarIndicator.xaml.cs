/*
 * Animates a border element between inflated and deflated states by starting a storyboard looked
 * up by resource key whenever IsInflated changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ellemex.Framework.UXLibrary.Controls
{
  public partial class ProgressBarIndicator
  {
    public static readonly DependencyProperty IsInflatedProperty;

    static ProgressBarIndicator()
    {
      // Defaults to false; because the callback only fires on an actual change, no deflate
      // animation runs at startup.
      IsInflatedProperty = DependencyProperty.Register("IsInflated", typeof(bool), typeof(ProgressBarIndicator), new UIPropertyMetadata(false, IsInflated_PropertyChanged));
    }

    public ProgressBarIndicator() => InitializeComponent();

    public bool IsInflated
    {
      get => (bool)GetValue(IsInflatedProperty);
      set => SetValue(IsInflatedProperty, value);
    }

    private static void IsInflated_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
    {
      var self = (ProgressBarIndicator)d;

      if((bool)args.NewValue)
        self.Inflate();
      else
        self.Deflate();
    }

    private void Inflate()
    {
      // FindResource throws if the key cannot be found through this element's resource lookup.
      var storyboard = (Storyboard)FindResource("UXProgressBarIndicatorStoryboard");
      this.border.BeginStoryboard(storyboard);
    }

    private void Deflate()
    {
      var storyboard = (Storyboard)FindResource("UXProgressBarReverseStoryboard");
      this.border.BeginStoryboard(storyboard);
    }
  }
}
