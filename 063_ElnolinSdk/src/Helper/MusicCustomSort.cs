/*
 * Music sort that treats the Artist, Album and Genre columns specially. Empty or missing values go
 * after all others in ascending order and before them in descending order, and two empty values
 * are equal. Other strings compare case-insensitively under the current culture, swapped for
 * descending. Other columns use CustomSort. The two subclasses pass only a prefix sort
 * description, newest date first, and no suffix descriptions.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Elnolin.Sdk.Helper
{
  public class MusicCustomSort : CustomSort
  {
    private static string[] SpecialColumnNames = new string[] { "Artist", "Album", "Genre" };
    public MusicCustomSort() : base(new SortDescriptionCollection())
    { }

    public MusicCustomSort(SortDescriptionCollection sortDescriptions, SortDescriptionCollection prefixSortDescriptions, SortDescriptionCollection suffixSortDescriptions) :
      base(sortDescriptions, prefixSortDescriptions, suffixSortDescriptions)
    { }

    protected override int SortColumn(string propertyName, bool ascending, object leftValue, object rightValue)
    {
      if (SpecialColumnNames.Contains(propertyName))
      {
        // Values that are not strings become null through the as casts and are handled as empty.
        var left = leftValue as string;
        var right = rightValue as string;
        var isNull = string.IsNullOrEmpty(left);
        var isRghtNull = string.IsNullOrEmpty(right);
        // Example: ascending with left "" and right "Abba" returns 1, so the empty album follows
        // "Abba"; descending returns -1, and it comes first.
        if (isNull && !isRghtNull)
        {
          if (!ascending)
          {
            return -1;
          }
          else
          {
            return 1;
          }
        }
        else if (!isNull && isRghtNull)
        {
          if (!ascending)
          {
            return 1;
          }
          else
          {
            return -1;
          }
        }
        else if (isNull && isRghtNull)
        {
          return 0;
        }
        else
        {
          if (!ascending)
          {
            // Swapping the arguments reverses the order for descending without negating the
            // result.
            return string.Compare(right, left, StringComparison.CurrentCultureIgnoreCase);
          }

          return string.Compare(left, right, StringComparison.CurrentCultureIgnoreCase);
        }
      }

      return base.SortColumn(propertyName, ascending, leftValue, rightValue);
    }
  }

  public class RecentlyAddedCustomSort : MusicCustomSort
  {
    /// <summary>
    /// Passes an empty main sort, a prefix on ItemImportTime.Date descending, and null for the
    /// suffix.
    /// </summary>
    public RecentlyAddedCustomSort() : base(new SortDescriptionCollection(),
      new SortDescriptionCollection() { new SortDescription("ItemImportTime.Date", ListSortDirection.Descending) }, null)
    { }
  }

  public class RecentlyPlayedCustomSort : MusicCustomSort
  {
    /// <summary>
    /// Same shape as RecentlyAddedCustomSort, keyed on LastPlayedTime.Date descending.
    /// </summary>
    public RecentlyPlayedCustomSort()
      : base(new SortDescriptionCollection(),
      new SortDescriptionCollection() { new SortDescription("LastPlayedTime.Date", ListSortDirection.Descending) }, null)
    { }
  }
}
