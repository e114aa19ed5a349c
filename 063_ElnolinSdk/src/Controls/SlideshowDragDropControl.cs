/*
 * Supplies drag-and-drop items taken from dragged slideshows. GetItems flattens the media items of
 * every ISlideshow into a list held in a field. GetItemThumbnail reads thumbnails by index from
 * that same list, so its results follow the most recent GetItems call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Controls
{
    public class SlideshowDragDropControl : DragDropControl
    {
        private List<IUIMediaItem> musicItems = new List<IUIMediaItem>();

        protected override IEnumerable<IUIMediaItem> GetItems(IEnumerable<object> items)
        {
            // Objects that are not ISlideshow, and entries that are not IUIMediaItem, are dropped.
            // The list is replaced on each call, not appended to.
            musicItems = (from albumGroup in items.OfType<ISlideshow>()
                              from item in albumGroup.Items.OfType<IUIMediaItem>()
                              select item).ToList();
            return musicItems;
        }

        protected override ImageSource GetItemThumbnail(int index)
        {
            // Any index outside the list returns null.
            if (index >= 0 && index < musicItems.Count)
            {
                return musicItems[index].AutoSizeThumbnail;
            }

            return null;
        }
    }
}
