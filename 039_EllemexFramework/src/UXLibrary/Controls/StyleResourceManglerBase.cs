/*
 * Publishes a style under a resource key, in a dictionary that each subclass chooses, so that
 * descendants looking up that key get a merged style. A change to any of the three registered
 * properties reruns UpdateValue. UpdateValue picks the key, finds the style currently in scope for
 * it, combines a base style with MergedStyle through StyleMergeBackend and writes the result. The
 * styles last written and last found are kept between runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Framework.UXLibrary.Controls
{
  internal abstract class StyleResourceManglerBase : Decorator
  {
    public static readonly DependencyProperty OverrideResourceKeyProperty =
      DependencyProperty.Register("OverrideResourceKey", typeof(object), typeof(StyleResourceManglerBase),
        new PropertyMetadata(OnParametersChanged));

    public static readonly DependencyProperty BaseStyleProperty = DependencyProperty.Register("BaseStyle",
      typeof(Style), typeof(StyleResourceManglerBase), new PropertyMetadata(OnParametersChanged));

    public static readonly DependencyProperty MergedStyleProperty = DependencyProperty.Register("MergedStyle",
      typeof(Style), typeof(StyleResourceManglerBase), new PropertyMetadata(OnParametersChanged));

    protected abstract ResourceDictionary PreparedDictionary { get; }

    private Style _lastMerged;
    private Style _lastScopeStyle;

    public object OverrideResourceKey
    {
      get { return GetValue(OverrideResourceKeyProperty); }
      set { SetValue(OverrideResourceKeyProperty, value); }
    }

    public Style BaseStyle
    {
      get { return (Style) GetValue(BaseStyleProperty); }
      set { SetValue(BaseStyleProperty, value); }
    }

    public Style MergedStyle
    {
      get { return (Style) GetValue(MergedStyleProperty); }
      set { SetValue(MergedStyleProperty, value); }
    }

    private static void OnParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var q = (StyleResourceManglerBase) d;
      q.UpdateValue();
    }

    protected void UpdateValue()
    {
      var dic = PreparedDictionary;
      if (dic == null)
        return;
      // For example, with no override and a MergedStyle that targets Button, the key is
      // typeof(Button).
      var key = OverrideResourceKey ?? MergedStyle?.TargetType ?? BaseStyle?.TargetType;
      if (key == null)
        return;
      var scopeStyle = TryFindResource(key) as Style;
      // If the lookup returns the style written last time, the earlier scope style is reused, so
      // that merges are not stacked on top of their own output.
      if (scopeStyle != null && ReferenceEquals(scopeStyle, _lastMerged))
        scopeStyle = _lastScopeStyle;
      _lastScopeStyle = scopeStyle;
      var baseStyle = BaseStyle ?? scopeStyle;
      _lastMerged = StyleMergeBackend.MergeStyles(baseStyle, MergedStyle);
      dic[key] = _lastMerged;
    }
  }
}
