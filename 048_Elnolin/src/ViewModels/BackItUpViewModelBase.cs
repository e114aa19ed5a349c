using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the cloud (BackItUp) tabs: the cloud files of the tab (through its files manager),
    /// the user's selection among them, and downloading or playing them through the BackItUp
    /// browsing screen that holds the tabs.
    /// </summary>
    public abstract class BackItUpViewModelBase : MainViewModelBase, IBrowsingViewModel
    {
        private IList<IUIMediaItem> selectedItems = new List<IUIMediaItem>();

        /// <summary>
        /// The cloud files of the tab's media types; set by the tab on its first activation.
        /// </summary>
        protected BackItUpFilesManager FilesManager { get; set; }

        /// <summary>
        /// The selected cloud items; never null.
        /// </summary>
        public IList<IUIMediaItem> SelectedItems
        {
            get { return selectedItems; }
            protected set { selectedItems = value ?? new List<IUIMediaItem>(); }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsSingleSelection
        {
            get { return SelectedItems.Count == 1; }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsEmptySelection
        {
            get { return SelectedItems.Count == 0; }
        }

        public SelectionSource SelectionSource
        {
            get { return SelectionSource.DataView; }
        }

        public GroupDescription Description
        {
            get { return null; }
        }

        public SortDescription? SortDescription
        {
            get { return null; }
        }

        public event EventHandler SelectionChanged = delegate { };

        [PropertyDependency("SelectedItems")]
        System.Collections.IEnumerable ISelectionProvider.SelectedItems
        {
            get { return SelectedItems; }
        }

        /// <summary>
        /// The cloud items of the tab (none before its first activation).
        /// </summary>
        System.Collections.IEnumerable ISelectionProvider.Items
        {
            get { return FilesManager != null ? FilesManager.Items : Enumerable.Empty<CloudItemViewModel>(); }
        }

        public virtual void SetSelectedItems(IList<IUIMediaItem> value)
        {
            SelectedItems = value;
            ReportPropertyChanged("SelectedItems");
            SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Marks the tab's cloud files of the given ids as downloaded (only those the library
        /// holds, matched by the cloud id kept at import) or as not downloaded.
        /// </summary>
        protected void SetItemsState(IEnumerable<string> itemIds, bool state)
        {
            var ids = itemIds.ToList();
            if (!ids.Any() || FilesManager == null)
            {
                return;
            }

            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var matchedIds = state
                    ? mediaLibrary.Entities.File.Where(f => ids.Contains(f.HashValueAtImport)).Select(f => f.HashValueAtImport).ToList()
                    : ids;

                if (matchedIds.Any())
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var item in FilesManager.Items.Where(it => !it.IsDirectory && matchedIds.Contains(it.Id)).ToList())
                        {
                            item.IsFileDownloaded = state;
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// Downloads the cloud files and folders into the download folders; category -1 lets the
        /// download settings choose the album or playlist they join.
        /// </summary>
        protected void DownloadFiles(IEnumerable<IUIMediaItem> items, int category = -1)
        {
            BrowsingViewModel.DownloadItems(items.Cast<object>().ToList(), category);
        }

        /// <summary>
        /// Plays the cloud files: one file is opened at once when it is on this computer, else
        /// downloaded and opened when it arrives; several (already downloaded) files are opened
        /// together.
        /// </summary>
        protected void DownloadFileToPlay(IEnumerable<CloudFileViewModel> files)
        {
            var list = files.ToList();
            if (list.Count == 1)
            {
                BrowsingViewModel.HandleDoubleClickFile(list[0]);
            }
            else if (list.Count > 1)
            {
                BrowsingViewModel.SetSelectedItems(list.Cast<IUIMediaItem>().ToList());
                BrowsingViewModel.HandleSelectedFiles();
            }
        }

        private BackItUpBrowsingViewModel BrowsingViewModel
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<BackItUpBrowsingViewModel>(); }
        }
    }
}
