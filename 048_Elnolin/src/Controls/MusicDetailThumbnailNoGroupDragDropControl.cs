/*
 * Returns the thumbnail of the dragged item at index, or null when MediaItems is empty.
 */
using Elnolin.Sdk.Controls;
using Elnolin.ViewModels;
using System.Linq;
using System.Windows.Media;

namespace Elnolin.Controls
{
    public class MusicDetailThumbnailNoGroupDragDropControl : DragDropControl
    {
        protected override ImageSource GetItemThumbnail(int index)
        {
            if (this.MediaItems.Any())
            {
                // When the list is not empty, index must still fall inside it.
                return this.MediaItems[index].Thumbnail;
            }
            else
            {
                return null;
            }
        }
    }
}
