using System;
using System.Windows;


using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Sorting Helper
    /// </summary>
    public static class SortingHelper
    {
        /// <summary>
        /// Saves the default sort mode.
        /// </summary>
        /// <param name="sortMode">The sort mode.</param>
        /// <param name="viewSetting">The view setting format is Platform IDS_XXX, its resource key one of IDS_MANUALLY, IDS_NAME, IDS_TYPE, IDS_FILE_NAME, IDS_DATE, IDS_RATING.</param>
        /// <param name="view">The current view.</param>
        public static void SaveDefaultSortMode(ItemSortMode sortMode, ViewSettingCollection viewSetting, string view)
        {
            if (viewSetting == null)
            {
                return;
            }

            // A sort mode not listed below is saved as the date key, matching the date default
            // used when reading.
            string value = "IDS_DATE";
            switch (sortMode)
            {
                case Elnolin.Sdk.ViewModels.ItemSortMode.Date:
                    value = "IDS_DATE";
                    break;
                case Elnolin.Sdk.ViewModels.ItemSortMode.Name:
                    value = "IDS_NAME";
                    break;
                case Elnolin.Sdk.ViewModels.ItemSortMode.Type:
                    value = "IDS_TYPE";
                    break;
                case Elnolin.Sdk.ViewModels.ItemSortMode.FileName:
                    value = "IDS_FILE_NAME";
                    break;
                case Elnolin.Sdk.ViewModels.ItemSortMode.Manually:
                    value = "IDS_MANUALLY";
                    break;
                case ItemSortMode.Rating:
                    value = "IDS_RATING";
                    break;
            }
            // The stored value is a single resource key, not a name,direction pair list.
            viewSetting.SetSortingColumns(view, value);
        }

        /// <summary>
        /// Gets the default sort mode.
        /// </summary>
        /// <param name="viewSetting">The view setting format is Platform IDS_XXX, its resource key one of IDS_MANUALLY, IDS_NAME, IDS_TYPE, IDS_FILE_NAME, IDS_DATE, IDS_RATING.</param>
        /// <param name="view">The view.</param>
        /// <param name="defaultMode">The default item sort mode.</param>
        /// <returns>Sort item mode.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public static ItemSortMode GetDefaultSortMode(ViewSettingCollection viewSetting, string view, 
                                                      ItemSortMode defaultMode = ItemSortMode.Date)
        {
            if (viewSetting == null)
            {
                return defaultMode;
            }

            // Any stored value that is not one of the six keys, such as a pair list, yields
            // defaultMode.
            string sortingColumns = viewSetting.GetSortingColumns(view);

            if (!string.IsNullOrEmpty(sortingColumns))
            {
                switch (sortingColumns)
                {
                    case "IDS_DATE":
                        return ItemSortMode.Date;
                    case "IDS_NAME":
                        return ItemSortMode.Name;
                    case "IDS_TYPE":
                        return ItemSortMode.Type;
                    case "IDS_FILE_NAME":
                        return ItemSortMode.FileName;
                    case "IDS_RATING":
                        return ItemSortMode.Rating;
                    case "IDS_MANUALLY":
                        return ItemSortMode.Manually;
                }
            }

            return defaultMode;
        }
    }
}
