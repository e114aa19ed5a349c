/*
 * Decides for a multi-binding whether a grouped list header shows as marked, using values[0] as
 * the overlay, values[1] as its own marked flag and values[2] as the CollectionViewGroup. The
 * first call for an overlay scans the group's items and sets the overlay's IsConstruct flag. Once
 * that flag is true, calls return values[1] instead of scanning. A null array, an array whose
 * length is not three, or a missing group yields false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

using Ellemex.Framework.MediaLibrary.Helper;

using Elnolin.Sdk.Controls;
using Elnolin.Sdk.ViewModels;
using System.Collections;

namespace Elnolin.Sdk.Converters
{
    public class MarkOverlayGroupMarkedConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if ( values == null )
            {
                return false;
            }

            if ( values.Length != 3 )
            {
                return false;
            }

            MarkOverlay target = (values[0] as MarkOverlay);
            if (target != null)
            {
                if ( target.IsConstruct )
                {
                    // Anything other than a boxed true, including null, counts as not marked.
                    bool? isMarked = (values[1] as bool?);
                    return isMarked != null && (bool) isMarked;
                }
                // The flag is set before the scan, so the group walk runs once per overlay; when
                // values[0] is null or not an overlay, every call scans the group.
                target.IsConstruct = true;
            }
            
            CollectionViewGroup group = values[2] as CollectionViewGroup;
            if (group == null)
            {
                return false;
            }

            return IsAnyMarked( group );
        }

        /// <summary>
        /// Direct LibraryItemViewModel children are checked first; only if there are none does it
        /// look one level down into the sub-groups' items, and deeper nesting is not visited.
        /// Example: a group holding two sub-groups, one of whose items is marked, gives true.
        /// </summary>
        private static bool IsAnyMarked( CollectionViewGroup group )
        {
            IEnumerable<LibraryItemViewModel> itemViewModels = group.Items.OfType<LibraryItemViewModel>();
            if ( itemViewModels.Count() > 0 )
            {
                return itemViewModels.Any( item => item.IsMarked );
            }

            IEnumerable<CollectionViewGroup> subGroups = group.Items.OfType<CollectionViewGroup>();
            if ( subGroups != null )
            {
                itemViewModels = subGroups.SelectMany( g => g.Items.OfType<LibraryItemViewModel>() );
            }

            if ( itemViewModels.Any() )
            {
                return itemViewModels.Any( item => item.IsMarked );
            }

            return false;
        }
        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
