using System;
using System.Globalization;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Groups by place name only, so two place groups sharing a Name fall into one group even when
    /// their PlaceKey differs.
    /// </summary>
    public class ItemPlaceDescription : System.ComponentModel.GroupDescription
    {
        #region Public methods
        /// <summary>
        /// Returns the name of the group for an item.
        /// </summary>
        /// <param name="item">The data item that belongs to a group.</param>        
        /// <param name="level">The level in which the item participate in the current hierarchy. </param>
        /// <param name="culture">The <see cref="CultureInfo"/> object to use when converting the value to a string.</param>
        /// <returns>
        /// The name of the group
        /// </returns>
        /// <exception cref="System.ArgumentNullException">item</exception>
        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            // A null item throws, while any non-place item goes into one shared group with an
            // empty name.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            var group = item as PlaceGroupItemViewModel;
            if (group == null)
            {
                return string.Empty;
            }

            return group.Name;
        }
        #endregion
    }
}
