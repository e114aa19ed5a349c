/*
 * Groups media items by a date that each subclass extracts in GetDateTime; GetGroupName wraps that
 * date in a DateTimeGroupName whose Format picks grouping by day, month or year.
 */
namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using Ellemex.MediaLibrary;

    public abstract class DateTimeGroupDescription : UIMediaItemGroupDescription
    {
        public DateTimeGroupNameFormat Format { get; set; }

        protected override object GetGroupName(IUIMediaItem item, int level, CultureInfo cultureInfo)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // cultureInfo only feeds the date conversion; the group name text is printed with the
            // current culture.
            return new DateTimeGroupName(GetDateTime(item), cultureInfo)
            {
                Format = this.Format,
            };
        }

        protected abstract DateTime GetDateTime(IUIMediaItem item);
    }
}
