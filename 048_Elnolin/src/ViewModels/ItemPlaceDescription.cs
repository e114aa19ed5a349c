/*
 * Groups collection-view items by place. A PlaceGroupItemViewModel goes to a group named after its
 * Name, any other non-null item to the empty-string group, and null throws.
 */
using System;

using System.ComponentModel;
using System.Globalization;
using Ellemex.Library.Extensions;

namespace Elnolin.ViewModels
{
  public class ItemPlaceDescription : GroupDescription
  {
    public override object GroupNameFromItem(object item, int level, CultureInfo culture)
    {
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }

      PlaceGroupItemViewModel PlaceGroupItem = item as PlaceGroupItemViewModel;
      if (PlaceGroupItem == null) 
      {
        return string.Empty;
      }

      return PlaceGroupItem.Name;
    }
  }
}
