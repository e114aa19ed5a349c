/*
 * Groups library items by their last played time, without throwing on null or unsupported items.
 */
namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Collections.Generic;
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk.ViewModels;

    public class LastPlayedTimeGroupDescription : DateTimeGroupDescription
    {
        protected override DateTime GetDateTime(IUIMediaItem item)
        {
            var liItem = item as LibraryItemViewModel;
            // A null item, any item other than LibraryItemViewModel, or a never-played item all
            // map to DateTime.MinValue, grouping them together.
            return !(liItem is null) ? liItem.LastPlayedTime.GetValueOrDefault() : DateTime.MinValue;
        }
    }
}
