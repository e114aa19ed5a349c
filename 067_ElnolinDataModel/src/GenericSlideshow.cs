/*
 * Holds a slideshow entirely in memory: its items live in an ObservableCollection, it has no
 * stored key, and deleting or rearranging it is unsupported. The copy constructor takes items and
 * settings from any ISlideshow, and AppendItems and RemoveItems edit the item list afterwards.
 * Items and VisualItems hand out one view over that collection, which is created lazily.
 * OnFilesChanged purges items once the media library reports deletions, hidden files or removed
 * files. Most setters raise PropertyChanged only when the value changes, but Theme always raises
 * it, and it also notifies the two properties derived from it.
 */
namespace Elnolin.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Ellemex.Library.Extensions;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Library.Diagnostics;
    using Elnolin.Sdk.Interfaces;
    using Elnolin.Sdk.ViewModels;

    public class GenericSlideshow : ISlideshow, INamedItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by Items and VisualItems, and null until either getter first runs.
        /// </summary>
        private ICollectionView items;
        /// <summary>
        /// The default of 3 seconds applies only to slideshows built with the parameterless
        /// constructor.
        /// </summary>
        private TimeSpan slideDuration = TimeSpan.FromSeconds(3);
        private SlideshowTheme theme;
        private bool isPanAndZoomEnabled;
        private bool isOwnMusicEnabled;
        private bool isNoBackgroundMusic;
        public GenericSlideshow()
        {
            
        }

        /// <summary>
        /// The items are added by reference, so this slideshow shares the same item objects with
        /// the source. The field initializer for itemsCollection has already run before this body
        /// executes. The source must also implement INamedItem, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public GenericSlideshow(ISlideshow slideshow)
        {
            if (slideshow == null)
            {
                throw new ArgumentNullException("slideshow");
            }

            foreach (var slideshowItem in slideshow.AllItems)
            {
                itemsCollection.Add(slideshowItem);
            }

            Theme = slideshow.Theme;
            Name = ((INamedItem)slideshow).Name;
            OpeningTitle = slideshow.OpeningTitle;
            ClosingTitle = slideshow.ClosingTitle;
            SkipIntro = slideshow.SkipIntro;
            SkipOutro = slideshow.SkipOutro;
            SlideDuration = slideshow.SlideDuration;
            IsPanAndZoomEnabled = slideshow.IsPanAndZoomEnabled;
            IsNoBackgroundMusic = slideshow.IsNoBackgroundMusic;
            IsOwnMusicEnabled = slideshow.IsOwnMusicEnabled;
            VolumeMix = slideshow.VolumeMix;
        }

        public SlideshowTheme Theme
        {
            get { return theme; }
            set
            {
                // The three notifications are raised even when the same theme is assigned again.
                theme = value;
                ReportPropertyChanged("Theme");
                ReportPropertyChanged("ThemeThumbnailUri");
                ReportPropertyChanged("ThemeName");
            }
        }

        public Uri ThemeThumbnailUri
        {
            get
            {
                // Requires Theme to be set, and the parameterless constructor leaves it null.
                return Theme.ThumbnailUri;
            }
        }

        public string ThemeName
        {
            get { return Theme.Name; }
        }

        public ICollectionView Items
        {
            get
            {
                // Both getters fill the same field, so whichever runs first creates the view and
                // the other returns that same object.
                return items ?? (items = itemsCollection.CreateView());
            }
        }

        public ICollectionView VisualItems
        {
            get
            {
                return items ?? (items = itemsCollection.CreateView());
            }
        }

        public bool SkipIntro { get; set; }

        public bool SkipOutro { get; set; }

        public Int64 PKSlideshow
        {
            get
            {
                // Every instance returns -1 because nothing here is persisted.
                return -1;
            }
        }

        public int ItemsCount
        {
            // Enumerates the whole view on every call and counts only the ISlideshowItem elements.
            get { return Items.OfType<ISlideshowItem>().Count(); }
        }

        public int VisualItemsCount
        {
            // Counts every element the view yields, with no type filter.
            get { return VisualItems.OfType<Object>().Count(); }
        }
        public IEnumerable<ISlideshowItem> AllItems
        {
            // Returns the live collection rather than a copy, so enumeration reflects later
            // appends and removals.
            get { return itemsCollection; }
        }

        public IEnumerable<Object> InternalItems
        {
            get { return itemsCollection; }
        }
        public string Name { get; set; }

        public string OpeningTitle { get; set; }

        public string ClosingTitle { get; set; }

        public TimeSpan SlideDuration
        {
            get { return slideDuration; }
            set
            {
                // Assigning the current value raises no notification.
                if (value != slideDuration)
                {
                    slideDuration = value;
                    ReportPropertyChanged("SlideDuration");
                }
            }
        }

        public int VolumeMix { get; set; }

        public bool IsPanAndZoomEnabled
        {
            get { return isPanAndZoomEnabled; }
            set
            {
                if (value != isPanAndZoomEnabled)
                {
                    isPanAndZoomEnabled = value;
                    ReportPropertyChanged("IsPanAndZoomEnabled");
                }
            }
        }

        public bool IsOwnMusicEnabled
        {
            get
            {
                return isOwnMusicEnabled;
            }
            set
            {
                if (isOwnMusicEnabled != value)
                {
                    isOwnMusicEnabled = value;
                    ReportPropertyChanged("IsOwnMusicEnabled");
                }
            }
        }

        public bool IsNoBackgroundMusic
        {
            get
            {
                return isNoBackgroundMusic;
            }
            set
            {
                if (isNoBackgroundMusic != value)
                {
                    isNoBackgroundMusic = value;
                    ReportPropertyChanged("IsNoBackgroundMusic");
                }
            }
        }

        public void Delete()
        {
            // Always throws.
            throw new NotImplementedException("Cannot delete transient slideshow");
        }        

        public void RearrangeItems(System.Collections.IList movedItems, int insertionIndex, bool isCopy)
        {
            // Always throws.
            throw new NotImplementedException("Rearrange not supported for transient slideshow");
        }

        public void RemoveItems(IEnumerable<ISlideshowItem> itemsToRemove)
        {
            if (itemsToRemove == null)
            {
                throw new ArgumentNullException("itemsToRemove");
            }

            foreach (var item in itemsToRemove)
            {
                // ObservableCollection.Remove removes only the first occurrence of an item and
                // ignores items that are not present.
                itemsCollection.Remove(item);
            }
        }        

        public void AppendItems(IEnumerable<ISlideshowItem> itemsToAppend)
        {
            if (itemsToAppend == null)
            {
                throw new ArgumentNullException("itemsToAppend");
            }

            foreach (var item in itemsToAppend)
            {
                // There is no duplicate check, so the same item can be appended more than once.
                itemsCollection.Add(item);
            }
        }

        public void OnFilesChanged(MediaLibraryFilesChangedEventArgs e)
        {
            // Reading Items here creates the view as a side effect on the first call.
            if (Items == null)
            {
                return;
            }

            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Any stops at the first match. IsHidden.Value needs a value on each modified entry it
            // examines. The purge then checks every item's own flags rather than matching entries
            // from the event.
            if (e.Deleted.Any() || e.Modified.Any(item => item.IsHidden.Value || item.IsRemoved))
            {
                // ToList takes a snapshot first, so removing items does not change the collection
                // while it is being enumerated.
                foreach (var item in itemsCollection.Where(item => item.IsDeleted || item.IsHidden || item.IsFileRemoved).ToList())
                {
                    itemsCollection.Remove(item);
                }
            }
        }

        public void RefreshLocalization()
        {
            // Requires Theme to be set.
            Theme.RefreshLocalization();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void ReportPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private readonly ObservableCollection<ISlideshowItem> itemsCollection = new ObservableCollection<ISlideshowItem>();
    }
}
