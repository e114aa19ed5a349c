using System.ComponentModel;
using Ellemex.MediaLibrary;
using System;
using System.Globalization;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Base for list-view grouping that checks each item is an IUIMediaItem before subclasses pick
    /// the group name.
    /// </summary>
    public abstract class UIMediaItemGroupDescription : GroupDescription
    {
        #region Overrides
        /// <exception cref="ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <exception cref="ArgumentException">Thrown when one or more arguments have unsupported or illegal values.</exception>
        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            // A null or foreign item throws rather than falling into an unnamed group, so bound
            // collections must hold only IUIMediaItem.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            var mediaItem = item as IUIMediaItem;
            if (mediaItem == null)
            {
                throw new ArgumentException("Not an IUIMediaItem", "item");
            }
            return GetGroupName(mediaItem, level, culture);
        }
        #endregion //Overrides

        #region Methods
        protected abstract object GetGroupName(IUIMediaItem item, int level, CultureInfo cultureInfo);
        #endregion //Methods
    }
}
