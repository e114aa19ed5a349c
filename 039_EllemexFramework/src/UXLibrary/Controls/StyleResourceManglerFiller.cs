/*
 * Writes the merged style into a dictionary supplied through TargetDictionary instead of one it
 * owns. Setting that dictionary also reruns the update.
 */
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
  internal class StyleResourceManglerFiller : StyleResourceManglerBase
  {
    public static readonly DependencyProperty TargetDictionaryProperty = DependencyProperty.Register(
      "TargetDictionary", typeof(ResourceDictionary), typeof(StyleResourceManglerFiller),
      new UIPropertyMetadata((d, e) =>
        {
          var x = (StyleResourceManglerFiller) d;
          x.UpdateValue();
        }));

    public StyleResourceManglerFiller()
    {
      // Sized to zero so the element takes no layout space.
      Width = 0;
      Height = 0;
    }

    public ResourceDictionary TargetDictionary
    {
      get { return (ResourceDictionary) GetValue(TargetDictionaryProperty); }
      set { SetValue(TargetDictionaryProperty, value); }
    }

    /// <summary>
    /// While TargetDictionary is unset this is null, and UpdateValue then returns early.
    /// </summary>
    protected override ResourceDictionary PreparedDictionary => TargetDictionary;
  }
}
