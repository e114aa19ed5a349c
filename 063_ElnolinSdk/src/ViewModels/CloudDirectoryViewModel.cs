/*
 * Presents one cloud folder as a list item that also holds a short preview of its children.
 * ListSubentries starts an EnumEntries run that fills the private items collection through the
 * calling thread's dispatcher. When that run reports back, the reported child total goes into
 * Count, and listed files already present in the local media library are marked as downloaded.
 * IsDesireMediaKind installs a filter on the default view of that collection so only file items of
 * the chosen kinds are shown. StopListSubentries cancels the run and empties the collection.
 */
using Elnolin.Sdk.Helper.BackItUp;
using Ellemex.Framework;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    public class CloudDirectoryViewModel : CloudItemViewModel
    {
        /// <summary>
        /// Filled and cleared only by the EnumEntries instance created in ListSubentries. Items
        /// exposes it through the default collection view, which is shared, so the filter set in
        /// IsDesireMediaKind applies to every user of that view.
        /// </summary>
        private ObservableCollection<CloudItemViewModel> items = new ObservableCollection<CloudItemViewModel>();
        private Elnolin.Sdk.Helper.BackItUp.Directory directory;
        private EnumEntries entriesEnumerator;
        private MediaKind[] desiredMediaKinds;
        private ImageSource thumbnail;

        public CloudDirectoryViewModel(Elnolin.Sdk.Helper.BackItUp.Directory directory)
          : base(directory)
        {
            if (directory == null)
                throw new ArgumentNullException("directory");
            this.directory = directory;
        }

        public Elnolin.Sdk.Helper.BackItUp.Directory Directory
        {
            get
            {
                return this.directory;
            }
        }

        public override bool IsDirectory
        {
            get
            {
                return true;
            }
        }

        public override string MimeType
        {
            get
            {
                return Strings.IDS_MEDIAITEM_GROUPBY_FOLDER;
            }
        }

        public override MediaKind MediaKind
        {
            get
            {
                // The folder reports the first kind passed to the last media kind filter; before
                // any filter is set the array is null and the default kind is reported.
                return (this.desiredMediaKinds ?? new MediaKind[0]).FirstOrDefault<MediaKind>();
            }
        }

        public override ImageSource Thumbnail
        {
            get
            {
                // Loaded on first read and cached, because the folder icon does not depend on what
                // the folder holds.
                if (this.thumbnail == null)
                    this.thumbnail = ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_folder_add_64.png"), true);
                return this.thumbnail;
            }
        }

        /// <summary>
        /// Set from the enumerator's report, so it is the folder's total child count on the server
        /// and can exceed the nine preview items actually held.
        /// </summary>
        public long Count { get; private set; }

        public ICollectionView Items
        {
            get
            {
                return CollectionViewSource.GetDefaultView(this.items);
            }
        }

        public void ListSubentries()
        {
            // The enumerator runs without level display, so it requests one page of nine entries
            // and reports the server's total rather than the number received. The dispatcher of
            // the calling thread is captured, and entries are added to the collection through it.
            this.entriesEnumerator = new EnumEntries((parentId, offset, count) => new ListEntriesCall(parentId, offset, count), this.Id, false, System.Windows.Threading.Dispatcher.CurrentDispatcher, this.items, count =>
            {
                this.Count = count;
                // Once the preview page is in, every listed id is checked against the local
                // library so already imported files show as downloaded.
                this.UpdateItemsState(this.items.Select<CloudItemViewModel, string>(it => it.Id).ToList<string>(), true);
            });
            this.entriesEnumerator.ListEntries();
        }

        public void StopListSubentries()
        {
            if (this.entriesEnumerator == null)
                return;
            // Cancelling also clears the items and resets paging inside the enumerator. Dropping
            // the reference makes further stop calls no-ops until ListSubentries runs again.
            this.entriesEnumerator.StopListEntries();
            this.entriesEnumerator = null;
        }

        public override bool IsDesireMediaKind(
          params MediaKind[] mediaKinds)
        {
            this.desiredMediaKinds = mediaKinds;
            // Reassigning the filter makes the view re-evaluate every item against the new kinds.
            // The result is true whatever kinds are passed.
            this.Items.Filter = new Predicate<object>(this.FilterItems);
            return true;
        }

        private bool FilterItems(object item)
        {
            // Directories are always rejected, so a filtered view shows only file items. A file
            // passes when its own IsDesireMediaKind accepts the stored kinds.
            return item is CloudFileViewModel cloudFileViewModel && cloudFileViewModel.IsDesireMediaKind(this.desiredMediaKinds);
        }

        public void UpdateItemsState(IEnumerable<string> itemIds, bool state)
        {
            // With no items there is nothing to mark, so the library is not queried at all.
            if (!this.items.Any<CloudItemViewModel>())
                return;
            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                // Clearing (state false) needs no library lookup: every item whose id is listed is
                // set false directly.
                if (state)
                {
                    // Item ids are compared with the hash each library file was imported with, so
                    // the matching hashes are the ids of files present locally. Only those items
                    // are set true; all others keep their current flag.
                    List<string> downloadedFileIds = Enumerable.ToList<string>(System.Linq.Queryable.Select<Ellemex.Framework.MediaLibrary.File, string>(System.Linq.Queryable.Where<Ellemex.Framework.MediaLibrary.File>(mediaLibrary.Entities.File, f => itemIds.Contains<string>(f.HashValueAtImport)), f => f.HashValueAtImport));
                    if (!Enumerable.Any<string>(downloadedFileIds))
                        return;
                    // The flags are changed on the application dispatcher rather than inside the
                    // library callback, so bound item properties change on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke((System.Action)(() => Enumerable.ToList<CloudItemViewModel>(Enumerable.Where<CloudItemViewModel>(this.items, it => !it.IsDirectory && downloadedFileIds.Contains(it.Id))).ForEach(it => it.IsFileDownloaded = state)));
                }
                else
                    Application.Current.Dispatcher.BeginInvoke((System.Action)(() => Enumerable.ToList<CloudItemViewModel>(Enumerable.Where<CloudItemViewModel>(this.items, it => itemIds.Contains<string>(it.Id))).ForEach(it => it.IsFileDownloaded = state)));
            });
        }
    }
}
