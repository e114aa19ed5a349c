/*
 * Turns a dragged selection into media items for the base drag-drop control. Anything that is not
 * a PlaceGroupItemViewModel is skipped, and each group contributes its Items, flattened in order;
 * a selection without groups yields nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Controls
{
    /// <summary>
    /// Only allows PlaceGroup (== PlaceGroupItemViewModel) for Drag&amp;Drop
    /// </summary>
    public class PlacesDragDropControl : Elnolin.Sdk.Controls.DragDropControl
    {
        protected override IEnumerable<IUIMediaItem> GetItems(IEnumerable<object> items)
        {
            return items
                .OfType<PlaceGroupItemViewModel>()
                .SelectMany<Elnolin.ViewModels.PlaceGroupItemViewModel, Elnolin.Sdk.ViewModels.LibraryItemViewModel>((item) => item.Items);
        }
    }
}
