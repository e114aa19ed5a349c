using System;
using System.Linq;
using System.ComponentModel;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// A helper class for SortDescriptions
    /// </summary>
    public static class SortDescriptionsHelper
    {
        /// <summary>
        ///  Gets the SortDescriptions for the collection view.
        /// </summary>
        /// <param name="collectionView">The collection view.</param>
        /// <returns>Sort discription.</returns>
        public static SortDescriptionCollection GetSortDescriptionsFromCollectionView(ICollectionView collectionView)
        {
            // A sort held by a CustomSort takes precedence over the view's own SortDescriptions,
            // first for CustomCollectionView, then for ListCollectionView.
            CustomCollectionView customView = collectionView as CustomCollectionView;
            if (customView != null)
            {
                CustomSort tsort = customView.CustomSort as CustomSort;
                if (tsort != null)
                    return tsort.SortDescriptions;
            }

            System.Windows.Data.ListCollectionView listView = collectionView as System.Windows.Data.ListCollectionView;
            if (listView != null)
            {
                CustomSort customSort = listView.CustomSort as CustomSort;
                if (customSort != null)
                    return customSort.SortDescriptions;
            }

            if (collectionView != null)
                return collectionView.SortDescriptions;

            // Null only when no view was passed.
            return null;
        }

        /// <summary>
        /// Creates the sort descriptions by view setting from them current thumbnail view setting
        /// </summary>
        /// <param name="viewSetting">The view setting.</param>
        /// <returns>Sort description.</returns>
        public static SortDescriptionCollection CreateSortDescriptionsByViewSetting(ViewSetting viewSetting)
        {
            SortDescriptionCollection sortDescriptions = new SortDescriptionCollection();
            InitializeSortDescriptionsBySetting(sortDescriptions, viewSetting);
            
            return sortDescriptions;
        }

        /// <summary>
        /// Initializes the sort descriptions by setting.
        /// </summary>
        /// <param name="sortDescriptions">The sort desciption.</param>
        /// <param name="viewSetting">The view setting.</param>
        /// <exception cref="System.ArgumentNullException">thrownif sort description is null</exception>
        public static void InitializeSortDescriptionsBySetting(SortDescriptionCollection sortDescriptions, ViewSetting viewSetting)
        {
            if (null == sortDescriptions)
            {
                throw new ArgumentNullException("sortDescriptions");
            }

            // SortingColumns is a comma-separated list of name,direction pairs, for example
            // "Date,False,Name,True" gives Date descending then Name ascending.
            if (viewSetting != null && !string.IsNullOrEmpty(viewSetting.SortingColumns))
            {
                string[] columns = viewSetting.SortingColumns.Split(',');
                int columnCount = columns.Count();
                // An odd count, such as a single-token value, adds nothing at all rather than a
                // partial list.
                if (null != columns && columnCount >= 2 && columnCount % 2 == 0)
                {
                    for (int i = 0; i < columnCount - 1; i += 2)
                    {
                        bool isAscend;
                        // A pair whose direction does not parse as a boolean is skipped and the
                        // remaining pairs are still added.
                        if (bool.TryParse(columns[i + 1], out isAscend))
                        {
                            ListSortDirection direction = (isAscend ? ListSortDirection.Ascending : ListSortDirection.Descending);
                            sortDescriptions.Add(new SortDescription(columns[i], direction));
                        }
                    }
                }
            }
        }
    }
}
