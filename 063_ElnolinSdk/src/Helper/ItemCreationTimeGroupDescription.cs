/*
 * Groups media items by their item creation time, read from the underlying media item.
 */
namespace Elnolin.Sdk.Helper
{
    using System;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.MediaLibrary;

    public class ItemCreationTimeGroupDescription : DateTimeGroupDescription
    {
        protected override DateTime GetDateTime(IUIMediaItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The direct cast throws InvalidCastException when the item does not implement
            // IMediaItem.
            return ((IMediaItem)item).ItemCreationTime;
        }
    }
}
