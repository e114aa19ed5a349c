/*
 * Keeps one cached list of cloud items per set of media types. GetInstance reuses or creates a
 * manager and starts its load. RefreshItems runs an EnumEntries listing into Items, and
 * OnLoadItemsFinished marks it done, with the IsItemsLoaded setter raising LoadingStarted or
 * LoadingFinished. Matching files that CallManager's upload and file managers report as uploaded
 * are appended, and Refresh restarts every cached manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.ViewModels;

using Dispatcher = System.Windows.Threading.Dispatcher;

namespace Elnolin.Helper
{
    public class BackItUpFilesManager
    {
        /// <summary>
        /// Holds every manager ever created; entries are matched by media-type sequence and never
        /// removed.
        /// </summary>
        private static IList<BackItUpFilesManager> instances = new List<BackItUpFilesManager>();

        public IEnumerable<string> MediaTypes { get; private set; }

        public object Owner { get; private set; }

        private EnumEntries entriesEnumerator;

        /// <summary>
        /// Three states: null means idle or stopped, false means a listing is running, and true
        /// means it has finished.
        /// </summary>
        private bool? isItemsLoaded;

        /// <summary>
        /// Reads null as false. Setting a new value raises LoadingFinished for true and
        /// LoadingStarted for false; assigning the current value raises nothing.
        /// </summary>
        public bool IsItemsLoaded
        {
            get
            {
                return isItemsLoaded != null && isItemsLoaded.Value;
            }
            set
            {
                if (isItemsLoaded != value)
                {
                    isItemsLoaded = value;
                    if (isItemsLoaded.Value)
                    {
                        var handler = LoadingFinished;
                        if (handler != null)
                            handler(this, new EventArgs());
                    }
                    else
                    {
                        var handler = LoadingStarted;
                        if (handler != null)
                            handler(this, new EventArgs());
                    }
                }
            }
        }

        public ObservableCollection<CloudItemViewModel> Items
        {
            get { return items; }
        }
        private ObservableCollection<CloudItemViewModel> items = new ObservableCollection<CloudItemViewModel>();

        public event EventHandler LoadingStarted;
        public event EventHandler LoadingFinished;

        /// <summary>
        /// Matching uses SequenceEqual, so order matters: ["image", "video"] and ["video", "image"]
        /// give two managers. The owner is stored only on a newly created manager, so a later
        /// caller with another owner gets the first one unchanged.
        /// </summary>
        public static BackItUpFilesManager GetInstance(IEnumerable<string> mediaTypes, object owner)
        {
            foreach (BackItUpFilesManager manager in instances)
            {
                if (manager.MediaTypes.SequenceEqual(mediaTypes))
                {
                    return manager;
                }
            }

            var filesManager = new BackItUpFilesManager(mediaTypes) { Owner = owner };
            filesManager.RefreshItems();
            instances.Add(filesManager);

            return filesManager;
        }

        public static void Refresh()
        {
            foreach (BackItUpFilesManager filesManager in instances)
            {
                // This writes the field, not the property, so no event fires here; RefreshItems
                // then moves the state to false and raises LoadingStarted.
                filesManager.isItemsLoaded = null;
                filesManager.Stop();
                filesManager.RefreshItems();
            }
        }

        private BackItUpFilesManager(IEnumerable<string> mediaTypes)
        {
            MediaTypes = mediaTypes;
            CallManager.Instance.UploadManager.FileUploaded += UploadManager_FileUploaded;
            CallManager.Instance.FileManager.FileUploaded += FileManager_FileUploaded;
        }

        public void RefreshItems()
        {
            // A listing is already in progress. An idle null state passes, because null == false
            // is false.
            if (isItemsLoaded == false)
                return;

            IsItemsLoaded = false;
            if (entriesEnumerator == null)
            {
                // Joins the types with '|', so ["image", "video"] becomes "image|video".
                string mediaTypes = string.Empty;
                foreach (string mediaType in MediaTypes)
                {
                    if (!string.IsNullOrEmpty(mediaTypes))
                        mediaTypes += "|";

                    mediaTypes += mediaType;
                }

                // The enumerator is given items as its target list, the dispatcher of the thread
                // making this first call, and OnLoadItemsFinished as its completion callback.
                entriesEnumerator = new EnumEntries((string type, long offset, long count) =>
                    { return new SearchEntriesCall(type, offset, count); },
                    mediaTypes,
                    true,
                    Dispatcher.CurrentDispatcher,
                    (IList<CloudItemViewModel>)items,
                    OnLoadItemsFinished
                );
            }
            else
                entriesEnumerator.StopListEntries();

            CallManager.Instance.IsConnectionBreak = false;
            items.Clear();
            entriesEnumerator.ListEntries();
        }

        /// <summary>
        /// Drops the enumerator so the next RefreshItems builds a new one, and resets the state to
        /// idle without raising any event.
        /// </summary>
        public void Stop()
        {
            if (entriesEnumerator != null)
            {
                entriesEnumerator.StopListEntries();
                entriesEnumerator = null;
            }
            items.Clear();
            isItemsLoaded = null;
        }

        /// <summary>
        /// The count passed in is ignored; finishing only sets the state to loaded.
        /// </summary>
        protected virtual void OnLoadItemsFinished(long count)
        {
            IsItemsLoaded = true;
        }

        private void UploadManager_FileUploaded(object sender, FileUploadedEventArgs e)
        {
            // Accepts only successful uploads whose MIME type starts with one of the media types,
            // ignoring case ("image" matches "image/jpeg"). It skips files whose Id is already in
            // Items.
            if (!e.Failed && e.File != null && MediaTypes.Any(type => e.File.MimeType.StartsWith(type, StringComparison.OrdinalIgnoreCase)) &&
                !items.Any((item) => item.Id == ((Entry)e.File).Id))
            {
                items.Add(new CloudFileViewModel(e.File));
            }
        }

        private void FileManager_FileUploaded(object sender, FileUploadedEventArgs e)
        {
            // Uses the same filter as the upload manager's handler, so a file reported by both
            // sources is added only once.
            if (!e.Failed && e.File != null && MediaTypes.Any(type => e.File.MimeType.StartsWith(type, StringComparison.OrdinalIgnoreCase)) &&
                !items.Any((item) => item.Id == ((Entry)e.File).Id))
            {
                items.Add(new CloudFileViewModel(e.File));
            }
        }
    }
}
