using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Data;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Provides extension methods for ICollectionView.
    /// </summary>
    public static class CollectionViewExtensions
    {
        /// <summary>
        /// Create a collection view for any enumerable data structure.
        /// </summary>
        public static ICollectionView CreateView(this IEnumerable collectionSource)
        {
            return new CollectionViewSource { Source = collectionSource }.View;
        }

        /// <summary>
        /// Create a filled collection view of the given enum type.
        /// The view is positioned on the first item.
        /// </summary>
        public static ICollectionView CreateViewFromEnum(Type enumType)
        {
            // Non-enum types fail an assertion in debug builds and return an empty view instead of
            // throwing.
            if (enumType == null)
                throw new ArgumentNullException("enumType");

            if (enumType.IsEnum)
            {
                ICollectionView view = CreateView(Enum.GetValues(enumType));
                // Positions the view on the first enum value so a bound selector starts with a
                // selection.
                view.MoveCurrentToFirst();

                return view;
            }
            else
            {
                Trace.Fail("Invalid state.");
                return CreateView(new List<string>());
            }
        }
    }
}
