/*
 * Ignores the items it is given and returns the selected items of the main view model's current
 * view, if that view is a TV show browsing view model.
 */
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Elnolin.Controls
{
    public class TVShowStackDragDropControl : DragDropControl
    {
        List<IUIMediaItem> tvshowItems = new List<IUIMediaItem>();

        protected override IEnumerable<IUIMediaItem> GetItems(IEnumerable<object> items)
        {
            var mainVM = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            if (mainVM != null)
            {
                var tmpVM = mainVM.CurrentViewModel as TVShowBrowsingViewModelBase;
                if (tmpVM != null && tmpVM is TVShowBrowsingViewModelBase)
                {
                    return tmpVM.SelectedItems;
                }
            }

            // Null is returned when no main view model is exported or when the current view is of
            // another type.
            return null;
        }
    }
}
