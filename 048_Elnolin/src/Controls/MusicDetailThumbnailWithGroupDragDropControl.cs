/*
 * Chooses a drag thumbnail from grouping. It finds the group in the music browsing view model's
 * active collection view that contains the first dragged item, then returns the AutoSizeThumbnail
 * of that group's first media item.
 */
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Controls;
using Elnolin.ViewModels;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Elnolin.Controls
{
    public class MusicDetailThumbnailWithGroupDragDropControl : DragDropControl
    {
        protected override ImageSource GetItemThumbnail(int index)
        {
            var musicBrowsingVM = CompositionHelper.Default.Container.GetExportedValue<MusicBrowsingViewModel>();
            if (musicBrowsingVM != null)
            {
                // Only MediaItems[0] is matched, so every index gives the same result. Null is
                // returned when no group holds that item.
                CollectionViewGroup listGroup= musicBrowsingVM.ActiveCollectionView.Groups.OfType<CollectionViewGroup>().Where(group => group.Items.Contains(this.MediaItems[0])).FirstOrDefault();
                if(listGroup!=null)
                {
                    return  listGroup.Items.OfType<IUIMediaItem>().First().AutoSizeThumbnail;
                }
            }
            return null;
        }
    }
}
