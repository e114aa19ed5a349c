using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The library's music browsing screen ("MainViewMode.MusicBrowsing"); the drag-and-drop thumbnail of its
    /// album groups takes it from the container. A content view mode (the shared music, which the share dialog
    /// or the header's selector of it chooses) is shown, its view model active, until the next visit.
    /// </summary>
    [Export]
    [ExportViewModel(MainViewMode.MusicBrowsing)]
    [Export(MainViewMode.MusicBrowsing, typeof(IViewModeSelectorExtension))]
    public class MusicBrowsingViewModel : MusicBrowsingViewModelBase, IViewModeSelectorExtension
    {
        public event EventHandler<EventArgs> ExtensionSelectorChanged;

        /// <summary>
        /// The header's selector of the shared music while it is shown (the header otherwise chooses it first, as the
        /// only selector without a grouping mode).
        /// </summary>
        public IEnumerable<IViewModeSelector> ExtensionSelector
        {
            get
            {
                return ContentViewMode == "MainViewMode.BIUShareMusicBrowsing"
                    ? new IViewModeSelector[] { new BIUShareMusicBrowsingViewModeSelector() }
                    : new IViewModeSelector[0];
            }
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

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            ContentHostViewModel.HideContent(this);
        }

        protected override void OnContentViewModeChanged()
        {
            base.OnContentViewModeChanged();
            if (IsActive)
            {
                ContentHostViewModel.ShowContent(this);
            }
        }
    }
}
