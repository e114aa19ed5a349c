using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Data;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The music of the online storage ("MainViewMode.BackItUpMusicBrowsing"): the cloud's audio files grouped
    /// by album. The overview selects album groups (their songs become the selection); the detail view lists
    /// the songs of the selected albums; the default action opens the selected albums, then plays.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.BackItUpMusicBrowsing")]
    public class BackItUpMusicBrowsingViewModel : BackItUpBrowsingViewModelBase, IMusicViewModel
    {
        private readonly ObservableCollection<IUIMediaItem> items = new ObservableCollection<IUIMediaItem>();

        private ICollectionView currentCollectionView;

        private ICollectionView detailCollectionView;

        private IList<CollectionViewGroup> selectedGroups = new List<CollectionViewGroup>();

        private bool isDetailView;

        protected override IEnumerable<string> MediaTypes
        {
            get
            {
                yield return "audio";
            }
        }

        public override int CollectionViewItemCount
        {
            get { return this.items.Count; }
        }

        /// <summary>
        /// The cloud's music grouped by album.
        /// </summary>
        public ICollectionView CurrentCollectionView
        {
            get
            {
                if (this.currentCollectionView == null)
                {
                    this.currentCollectionView = new ListCollectionView(this.items);
                    this.currentCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(IUIMediaItem.Album)));
                }

                return this.currentCollectionView;
            }
        }

        /// <summary>
        /// The songs of the albums opened by GoToDetailView.
        /// </summary>
        public ICollectionView DetailCollectionView
        {
            get { return this.detailCollectionView; }
        }

        public bool IsDetailView
        {
            get { return this.isDetailView; }
        }

        /// <summary>
        /// The album groups selected in the overview; setting them selects their songs.
        /// </summary>
        public IEnumerable<CollectionViewGroup> SelectedGroups
        {
            get { return this.selectedGroups; }
            set
            {
                this.selectedGroups = (value ?? Enumerable.Empty<CollectionViewGroup>()).ToList();
                this.ReportPropertyChanged(nameof(this.SelectedGroups));
                this.SetSelectedItems(this.selectedGroups.SelectMany(group => group.Items.OfType<IUIMediaItem>()).ToList());
            }
        }

        /// <summary>
        /// Lists the songs of the selected albums (nothing happens without a selected album).
        /// </summary>
        public void GoToDetailView()
        {
            var songs = this.selectedGroups.SelectMany(group => group.Items.OfType<IUIMediaItem>()).ToList();
            if (songs.Count == 0)
            {
                return;
            }

            this.detailCollectionView = new ListCollectionView(songs);
            this.isDetailView = true;
            this.ReportPropertyChanged(nameof(this.DetailCollectionView));
            this.ReportPropertyChanged(nameof(this.IsDetailView));
        }

        /// <summary>
        /// Back from the songs to the albums.
        /// </summary>
        public void GoToOverview()
        {
            this.isDetailView = false;
            this.detailCollectionView = null;
            this.ReportPropertyChanged(nameof(this.DetailCollectionView));
            this.ReportPropertyChanged(nameof(this.IsDetailView));
        }

        /// <summary>
        /// In the overview opens the selected albums; in the detail view plays the selected songs.
        /// </summary>
        public void DefaultAction()
        {
            if (!this.isDetailView)
            {
                this.GoToDetailView();
                return;
            }

            var command = this.PlayFilesCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        public void SetAlbumCoverSelected(bool isSelected, CollectionViewGroup group)
        {
            var groups = this.selectedGroups.Where(selected => selected != group).ToList();
            if (isSelected && group != null)
            {
                groups.Add(group);
            }

            this.SelectedGroups = groups;
        }

        protected override void OnCollectionChanged(bool isReset, IEnumerable<IUIMediaItem> addedItems, IEnumerable<IUIMediaItem> removedItems)
        {
            if (isReset)
            {
                this.items.Clear();
                addedItems = this.CloudItems;
                removedItems = null;
            }

            foreach (var item in removedItems ?? Enumerable.Empty<IUIMediaItem>())
            {
                this.items.Remove(item);
            }

            foreach (var item in addedItems ?? Enumerable.Empty<IUIMediaItem>())
            {
                if (!this.items.Contains(item))
                {
                    this.items.Add(item);
                }
            }
        }
    }
}
