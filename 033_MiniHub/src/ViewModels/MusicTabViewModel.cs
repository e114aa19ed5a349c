using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Data;
using MiniHub.Resources;
using MiniHub.Views;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Music tab: its browsing modes. The browser holds one music view model (the marked music
    /// list), so that is the tab's one entry.
    /// </summary>
    [Export]
    public class MusicTabViewModel : TabViewModelBase, ITabViewModel
    {
        private ICollectionView tabEntries;

        public override ICollectionView TabEntries
        {
            get { return tabEntries; }
        }

        public void OnActivated()
        {
            if (tabEntries == null)
            {
                var list = new List<ViewModeInfo>
                {
                    new ViewModeInfo(Strings.IDS_MARKED, "MainViewMode.MusicMarked", null, "Marked")
                };
                tabEntries = new CollectionView(list);
                ReportPropertyChanged("TabEntries");
            }
        }

        public void OnDeactivated()
        {
        }

        protected override void ExternalMediaLibraryUpdateReceived(object sender, EventArgs e)
        {
            // The entries do not depend on the library's content.
        }
    }
}
