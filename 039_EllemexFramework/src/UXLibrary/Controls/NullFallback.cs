/*
 * Outputs Source in Value, or Fallback when Source is null, recalculated whenever either input
 * changes.
 */
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
  public class NullFallback : InvisibleHelperElement
  {
    public static readonly DependencyProperty SourceProperty =
        DependencyProperty.Register(
          "Source",
          typeof(string),
          typeof(NullFallback),
          new PropertyMetadata(UpdateValue));

    public static readonly DependencyProperty FallbackProperty =
       DependencyProperty.Register(
         "Fallback",
         typeof(string),
         typeof(NullFallback),
         new PropertyMetadata(UpdateValue));

    /// <summary>
    /// Value has no callback; anything written to it directly is replaced at the next Source or
    /// Fallback change.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(
          "Value",
          typeof(string),
          typeof(NullFallback));

    /// <summary>
    /// An empty string Source is not null and passes through unchanged. Until Source or Fallback
    /// changes no callback has run, so Value keeps its default of null.
    /// </summary>
    private static void UpdateValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      NullFallback fallback = (NullFallback)d;
      fallback.Value = fallback.Source ?? fallback.Fallback;
    }

    public string Source
    {
      get => (string)GetValue(SourceProperty);
      set => SetValue(SourceProperty, value);
    }

    public string Fallback
    {
      get => (string)GetValue(FallbackProperty);
      set => SetValue(FallbackProperty, value);
    }

    public string Value
    {
      get => (string)GetValue(ValueProperty);
      set => SetValue(ValueProperty, value);
    }
  }
}
