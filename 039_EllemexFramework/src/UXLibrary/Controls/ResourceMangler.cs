/*
 * Content control that places one resource, ResourceValue under ResourceKey, into its own
 * Resources so content inside it can look the resource up by that key. Changing either property
 * rebuilds the dictionary.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Framework.UXLibrary.Controls
{
  public class ResourceMangler : ContentControl
  {
    public static readonly DependencyProperty ResourceKeyProperty;
    public static readonly DependencyProperty ResourceValueProperty;

    static ResourceMangler()
    {
      ResourceKeyProperty =
        DependencyProperty.Register(
          "ResourceKey",
          typeof(object),
          typeof(ResourceMangler),
          new UIPropertyMetadata(ParametersChanged));

      ResourceValueProperty =
        DependencyProperty.Register(
          "ResourceValue",
          typeof(object),
          typeof(ResourceMangler),
          new UIPropertyMetadata(ParametersChanged));

      // Focusable is overridden to false so the wrapper itself does not take keyboard focus.
      FocusableProperty.OverrideMetadata(
        typeof(ResourceMangler),
        new FrameworkPropertyMetadata(false));
    }

    public object ResourceKey
    {
      get => GetValue(ResourceKeyProperty);
      set => SetValue(ResourceKeyProperty, value);
    }

    public object ResourceValue
    {
      get => GetValue(ResourceValueProperty);
      set => SetValue(ResourceValueProperty, value);
    }

    private static void ParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ResourceMangler self = (ResourceMangler)d;
      self.UpdateDictionary();
    }

    private void UpdateDictionary()
    {
      // Clearing removes every entry, including any added to Resources by other means, so the
      // dictionary holds at most this one pair and ends empty if either property is null.
      Resources.Clear();

      if(ResourceKey != null && ResourceValue != null)
        Resources[ResourceKey] = ResourceValue;
    }
  }
}
