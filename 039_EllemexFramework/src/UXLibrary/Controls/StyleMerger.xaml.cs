/*
 * XAML-facing element that publishes the merge of Base and MergedWith in Value, recalculating
 * through StyleMergeBackend whenever either input changes.
 */
using System.ComponentModel;
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
  [DefaultProperty(nameof(Value))]
  internal class StyleMerger : InvisibleHelperElement
  {
    public static readonly DependencyProperty BaseProperty =
      DependencyProperty.Register(
        "Base",
        typeof(Style),
        typeof(StyleMerger),
        new PropertyMetadata(UpdateValue));

    public static readonly DependencyProperty MergedWithProperty =
      DependencyProperty.Register(
        "MergedWith",
        typeof(Style),
        typeof(StyleMerger),
        new PropertyMetadata(UpdateValue));

    /// <summary>
    /// Value has no callback; anything written to it directly is replaced at the next input change.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register(
        "Value",
        typeof(Style),
        typeof(StyleMerger));

    public Style Base
    {
      get => (Style)GetValue(BaseProperty);
      set => SetValue(BaseProperty, value);
    }

    public Style MergedWith
    {
      get => (Style)GetValue(MergedWithProperty);
      set => SetValue(MergedWithProperty, value);
    }

    public Style Value
    {
      get => (Style)GetValue(ValueProperty);
      set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// When one input is null the other is returned as the same instance; when both are set a new
    /// Style is created on every change. Value stays null until Base or MergedWith is first set.
    /// </summary>
    private static void UpdateValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      StyleMerger merger = (StyleMerger)d;
      merger.Value = StyleMergeBackend.MergeStyles(merger.Base, merger.MergedWith);
    }
  }
}
