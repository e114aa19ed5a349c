/*
 * Movie sort built on CustomSort, with a per-column override that places empty string values apart
 * from the rest. SpecialColumnNames is empty, so no column matches and every comparison falls
 * through to the base SortColumn.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Elnolin.Sdk.Helper
{
  public class MovieCustomSort : CustomSort
  {
    private static string[] SpecialColumnNames = new string[0];

    public MovieCustomSort() : base(new SortDescriptionCollection())
    { }

    public MovieCustomSort(SortDescriptionCollection sortDescriptions, SortDescriptionCollection prefixSortDescriptions, SortDescriptionCollection suffixSortDescriptions) :
      base(sortDescriptions, prefixSortDescriptions, suffixSortDescriptions)
    { }

    protected override int SortColumn(string propertyName, bool ascending, object leftValue, object rightValue)
    {
      if (SpecialColumnNames.Contains(propertyName))
      {
        var left = leftValue as string;
        var right = rightValue as string;
        var isNull = string.IsNullOrEmpty(left);
        var isRghtNull = string.IsNullOrEmpty(right);
        // Null, empty and non-string values all count as empty because of the as casts. Ascending,
        // an empty left value against a non-empty right returns 1, so empty values sort last;
        // descending, they sort first.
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
            return string.Compare(right, left, StringComparison.CurrentCultureIgnoreCase);
          }

          return string.Compare(left, right, StringComparison.CurrentCultureIgnoreCase);
        }
      }

      return base.SortColumn(propertyName, ascending, leftValue, rightValue);
    }
  }
}
