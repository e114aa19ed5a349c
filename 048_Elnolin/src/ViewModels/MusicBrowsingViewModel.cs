using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The library's music browsing screen ("MainViewMode.MusicBrowsing"); the drag-and-drop thumbnail of its
    /// album groups takes it from the container. A content view mode (the shared music, which the share dialog
    /// chooses) is kept until the next visit.
    /// </summary>
    [Export]
    [ExportViewModel(MainViewMode.MusicBrowsing)]
    public class MusicBrowsingViewModel : MusicBrowsingViewModelBase, IViewModeSelectorExtension
    {
        public event EventHandler<EventArgs> ExtensionSelectorChanged;

        public IEnumerable<IViewModeSelector> ExtensionSelector
        {
            get { return Enumerable.Empty<IViewModeSelector>(); }
        }

        public void Refresh()
        {
            ExtensionSelectorChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            ContentViewMode = null;
        }
    }
}
