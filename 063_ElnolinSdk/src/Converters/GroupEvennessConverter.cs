/*
 * Answers whether a group, named by values[0], sits at an even index among the groups of the
 * ICollectionView passed in values[1].
 */
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Resources;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class GroupEvennessConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Too few values, a null value, a non-view second value, or a name that matches no group
        /// all yield false. Indexes 0, 2 and 4 yield true; indexes 1 and 3 yield false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count() < 2)
                return false;

            if (values[0] == null || values[1] == null)
                return false;

            var collectionView = values[1] as ICollectionView;
            if (collectionView == null)
                return false;

            // Each group's Name is compared with Equals against the given value, and the first
            // equal group decides the index.
            var groupIndex = collectionView.Groups.Cast<CollectionViewGroup>()
                .FindIndex(g => g.Name.Equals(values[0]));
            if (groupIndex == -1)
                return false;

            return groupIndex % 2 == 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IMultiValueConverter Members
    }
}
