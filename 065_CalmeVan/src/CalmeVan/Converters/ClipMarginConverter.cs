/*
 * Picks a uniform Thickness margin for an element from two multi-binding values: an asset-type
 * string and an element name. The asset type selects one of three groups (frames or vignettes,
 * null, anything else), and the element name selects a value within that group. Names other than
 * ItemCropFrame and rotateGrid get the group's default. ConvertBack returns null, so nothing is
 * written back to the sources.
 */
using CalmeVan.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CalmeVan.Converters
{
    public class ClipMarginConverter
    : IMultiValueConverter
    {
#region Implement IMultiValueConverter
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Any other number of values falls through to the null return. A null array makes
                // Count() throw inside the try, so it also ends as null.
                if (values.Count() == 2)
                {
                    string assetType = values[0] as string;
                    string elementName = values[1] as string;

                    if (string.Compare(assetType, Strings.IDS_FRAMES, StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(assetType, Strings.IDS_VIGNETTES, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (elementName == "ItemCropFrame")
                        {
                            return new Thickness(-2);
                        }

                        if (elementName == "rotateGrid")
                        {
                            return new Thickness(4);
                        }

                        return new Thickness(2);
                    }
                    else if (null == assetType)
                    {
                        // The as-casts turn a non-string asset type into null, so it lands here
                        // too. ItemCropFrame then gets -10, rotateGrid -32 and any other name -8
                        // on all four sides.
                        if (elementName == "ItemCropFrame")
                        {
                            return new Thickness(-10);
                        }

                        if (elementName == "rotateGrid")
                        {
                            return new Thickness(-32);
                        }

                        return new Thickness(-8);
                    }
                    else
                    {
                        // Any other non-null asset type differs from the null case only for
                        // ItemCropFrame, which gets -6 instead of -10.
                        if (elementName == "ItemCropFrame")
                        {
                            return new Thickness(-6);
                        }

                        if (elementName == "rotateGrid")
                        {
                            return new Thickness(-32);
                        }

                        return new Thickness(-8);
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        // No need to support ConvertBack
        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
#endregion
    }
}
