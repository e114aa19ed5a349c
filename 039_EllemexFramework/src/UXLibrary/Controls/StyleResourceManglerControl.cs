/*
 * Wraps Content in an inner ContentControl and places the merged style in that control's
 * resources, so that only the wrapped content sees it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ellemex.Framework.UXLibrary.Controls
{
  [ContentProperty("Content")]
  internal class StyleResourceManglerControl : StyleResourceManglerBase
  {
    public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content",
      typeof(FrameworkElement), typeof(StyleResourceManglerControl));

    private readonly ContentControl cc;

    public StyleResourceManglerControl()
    {
      cc = new ContentControl {Focusable = false};
      // The binding takes Content from this element, which keeps the inner control in step with
      // the property.
      cc.SetBinding(ContentControl.ContentProperty, new Binding("Content") {Source = this});
    }

    public FrameworkElement Content
    {
      get { return (FrameworkElement) GetValue(ContentProperty); }
      set { SetValue(ContentProperty, value); }
    }

    protected override void OnInitialized(EventArgs e)
    {
      // The inner control becomes the decorator's single child at this point.
      Child = cc;
      base.OnInitialized(e);
    }

    protected override ResourceDictionary PreparedDictionary
    {
      get
      {
        var dic = cc.Resources;
        // The dictionary is cleared on each read, so after a key change only the latest merged
        // style remains.
        dic.Clear();
        return dic;
      }
    }
  }
}
