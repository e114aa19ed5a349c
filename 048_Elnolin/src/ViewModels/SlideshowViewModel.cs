/*
 * Keeps a slideshow's settings and its ordered slides in memory, and mirrors each change into the
 * local media library's Slideshow and SlideshowFile rows. A loaded slideshow starts from
 * QueryItems and its stored entity. A new one built from library items lives only in memory, with
 * Slideshow null, until AddToLibrary creates the entity and writes the slides. Setting changes go
 * through UpdateEntity and slide list changes through SaveSlides; while Slideshow is null, both
 * leave the library alone and only raise notifications, except that the opening title is held in a
 * field. Every library write runs inside MediaLibraries.LocalLibrary.Invoke and ends with a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.DataModel;
using Elnolin.Sdk.ViewModels;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A slideshow of the library: its settings and its slides (the library's files in their positions). Changes of
    /// the settings and the slides are written to the library's Slideshow and SlideshowFile entities; a slideshow made
    /// from a selection (<see cref="SlideshowViewModel(string, IEnumerable{LibraryItemViewModel})"/>) is written when
    /// the slideshow browsing view adds it.
    /// </summary>
    public class SlideshowViewModel : SlideshowViewModelBase, ISlideshow
    {
        /// <summary>
        /// Applied to photos when no duration is stored and to any slideshow without an entity; in
        /// the library's tick form, five seconds is 50,000,000.
        /// </summary>
        internal static readonly TimeSpan DefaultSlideDuration = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The slides in display order, geo photos included; SaveSlides renumbers each Position
        /// from its index.
        /// </summary>
        private readonly ObservableCollection<ISlideshowItem> items = new ObservableCollection<ISlideshowItem>();
        /// <summary>
        /// Built on the first read of Items and reused afterwards, so every binding shares one
        /// filtered view.
        /// </summary>
        private ICollectionView itemsView;
        private string name;
        private SlideshowTheme theme;

        /// <summary>
        /// A slideshow of the library with the slides read by <see cref="QueryItems"/>.
        /// </summary>
        public SlideshowViewModel(IEnumerable<ISlideshowItem> slideshowItems, Slideshow slideshow)
        {
            if (slideshow == null)
            {
                throw new ArgumentNullException(nameof(slideshow));
            }

            // Slideshow is assigned before the slides are added, so AddToCollection gives photos
            // the stored slide duration rather than the default.
            Slideshow = slideshow;
            name = slideshow.Name;
            AddToCollection(slideshowItems);
        }

        /// <summary>
        /// A new slideshow of the given library items, in their order; not yet in the library.
        /// </summary>
        public SlideshowViewModel(string name, IEnumerable<LibraryItemViewModel> libraryItems)
        {
            this.name = name;
            // Slideshow is still null here, so the setter only stores the title in openingTitle;
            // AddToLibrary writes it later when it differs from the name.
            OpeningTitle = name;
            int position = 0;
            // The captured counter numbers the slides in input order, so three items get positions
            // 0, 1 and 2; a null sequence gives an empty slideshow.
            AddToCollection((libraryItems ?? Enumerable.Empty<LibraryItemViewModel>()).Select(item => (ISlideshowItem)new SlideshowItemViewModel(item, position++)).ToList());
        }

        /// <summary>
        /// The library's entity of the slideshow; null until the slideshow is added to the library.
        /// </summary>
        public Slideshow Slideshow { get; private set; }

        /// <summary>
        /// The slides of a slideshow of the library, in their positions.
        /// </summary>
        public static IEnumerable<ISlideshowItem> QueryItems(MediaLibrary mediaLibrary, Slideshow slideshow)
        {
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException(nameof(mediaLibrary));
            }

            if (slideshow == null)
            {
                throw new ArgumentNullException(nameof(slideshow));
            }

            var slideshowKey = slideshow.PKSlideshow;
            var entities = mediaLibrary.Entities;
            // Joins the slideshow's SlideshowFile rows to their File rows and orders by stored
            // position; a row with no matching File row drops out of the inner join. The first
            // ToList loads the rows before any view model is built, and the second returns a
            // finished list instead of a deferred query.
            return (from slideshowFile in entities.SlideshowFile
                    where slideshowFile.FKSlideshow == slideshowKey
                    join file in entities.File on slideshowFile.FKFile equals file.PKFile
                    orderby slideshowFile.Position
                    select new { file, slideshowFile.Position })
                .ToList()
                .Select(entry => (ISlideshowItem)new SlideshowItemViewModel(new LibraryItemViewModel(entry.file), entry.Position))
                .ToList();
        }

        #region ISlideshow

        public string Name
        {
            get { return name; }
            set
            {
                // An equal name causes no write and no notification; a new name is written to the
                // entity, if there is one, before listeners hear of it.
                if (name != value)
                {
                    name = value;
                    UpdateEntity(slideshow => slideshow.Name = value);
                    ReportPropertyChanged(nameof(Name));
                }
            }
        }

        public long PKSlideshow
        {
            // -1 stands for a slideshow not yet added to the library.
            get { return Slideshow == null ? -1 : Slideshow.PKSlideshow; }
        }

        public SlideshowTheme Theme
        {
            get { return theme; }
            set
            {
                if (theme != value)
                {
                    theme = value;
                    // ThemeName and ThemeThumbnailUri are both read from theme, so all three are
                    // announced together; a null theme makes both of them null.
                    ReportPropertyChanged(nameof(Theme), nameof(ThemeName), nameof(ThemeThumbnailUri));
                }
            }
        }

        public Uri ThemeThumbnailUri
        {
            get { return theme == null ? null : theme.ThumbnailUri; }
        }

        public string ThemeName
        {
            get { return theme == null ? null : theme.Name; }
        }

        /// <summary>
        /// The slides that are shown (geo photos are placed on the map only).
        /// </summary>
        public ICollectionView Items
        {
            get { return itemsView ?? (itemsView = CreateVisualView()); }
        }

        public ICollectionView VisualItems
        {
            get { return Items; }
        }

        public int ItemsCount
        {
            get { return items.Count; }
        }

        public int VisualItemsCount
        {
            // Counts geo photos out, like the filter of Items, while ItemsCount counts them in:
            // five slides with two geo photos give 5 and 3.
            get { return items.Count(item => item.MediaKind != MediaKind.GeoPhoto); }
        }

        public IEnumerable<ISlideshowItem> AllItems
        {
            get { return items; }
        }

        public IEnumerable<object> InternalItems
        {
            get { return items; }
        }

        public bool SkipIntro
        {
            // Without an entity the getter returns false and the setter's UpdateEntity does
            // nothing, so the value holds only once the slideshow is in the library; the settings
            // below behave the same way.
            get { return Slideshow != null && Slideshow.SkipIntroSlide; }
            set { UpdateEntity(slideshow => slideshow.SkipIntroSlide = value); ReportPropertyChanged(nameof(SkipIntro)); }
        }

        public bool SkipOutro
        {
            get { return Slideshow != null && Slideshow.SkipOutroSlide; }
            set { UpdateEntity(slideshow => slideshow.SkipOutroSlide = value); ReportPropertyChanged(nameof(SkipOutro)); }
        }

        public string OpeningTitle
        {
            // Before the entity exists the field holds the title; afterwards the entity's value is
            // read, and the field matters only to AddToLibrary.
            get { return Slideshow == null ? openingTitle : Slideshow.OpeningTitle; }
            set { openingTitle = value; UpdateEntity(slideshow => slideshow.OpeningTitle = value); ReportPropertyChanged(nameof(OpeningTitle)); }
        }

        private string openingTitle;

        public string ClosingTitle
        {
            get { return Slideshow == null ? null : Slideshow.ClosingTitle; }
            set { UpdateEntity(slideshow => slideshow.ClosingTitle = value); ReportPropertyChanged(nameof(ClosingTitle)); }
        }

        /// <summary>
        /// How long a photo is shown (the library keeps it in ticks; none kept means the default).
        /// </summary>
        public TimeSpan SlideDuration
        {
            // A stored 30,000,000 ticks reads as three seconds; having no entity or no stored
            // value gives DefaultSlideDuration.
            get { return Slideshow == null || !Slideshow.SlideDuration.HasValue ? DefaultSlideDuration : TimeSpan.FromTicks(Slideshow.SlideDuration.Value); }
            set { UpdateEntity(slideshow => slideshow.SlideDuration = value.Ticks); ReportPropertyChanged(nameof(SlideDuration)); }
        }

        public int VolumeMix
        {
            // Having no entity or no stored value reads as 0.
            get { return Slideshow == null || !Slideshow.VolumeMix.HasValue ? 0 : Slideshow.VolumeMix.Value; }
            set { UpdateEntity(slideshow => slideshow.VolumeMix = value); ReportPropertyChanged(nameof(VolumeMix)); }
        }

        public bool IsPanAndZoomEnabled
        {
            // The library stores the inverse flag, so null and false both read as enabled, and the
            // setter writes !value.
            get { return Slideshow == null || Slideshow.IsPanAndZoomDisabled != true; }
            set { UpdateEntity(slideshow => slideshow.IsPanAndZoomDisabled = !value); ReportPropertyChanged(nameof(IsPanAndZoomEnabled)); }
        }

        public bool IsOwnMusicEnabled
        {
            get { return Slideshow != null && Slideshow.IsOwnMusicEnabled; }
            set { UpdateEntity(slideshow => slideshow.IsOwnMusicEnabled = value); ReportPropertyChanged(nameof(IsOwnMusicEnabled)); }
        }

        public bool IsNoBackgroundMusic
        {
            get { return Slideshow != null && Slideshow.IsUseNoMusic; }
            set { UpdateEntity(slideshow => slideshow.IsUseNoMusic = value); ReportPropertyChanged(nameof(IsNoBackgroundMusic)); }
        }

        /// <summary>
        /// Removes the slideshow (and its slides) from the library.
        /// </summary>
        public void Delete()
        {
            // Copied to a local so the lambda still works on the entity after Slideshow is cleared
            // at the end.
            var slideshow = Slideshow;
            if (slideshow == null)
            {
                return;
            }

            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                var slideshowKey = slideshow.PKSlideshow;
                // ToList takes the rows before any is removed, so the query is not enumerated
                // while rows go away.
                foreach (var slideshowFile in mediaLibrary.Entities.SlideshowFile.Where(entry => entry.FKSlideshow == slideshowKey).ToList())
                {
                    Slideshow.RemoveFile(slideshowFile);
                }

                // The slideshow's file rows go first and the slideshow itself second; the single
                // save that follows commits both.
                Slideshow.Delete(slideshow);
                mediaLibrary.Save(true);
            });
            // Cleared so that later setters and SaveSlides no longer touch the library.
            Slideshow = null;
        }

        /// <summary>
        /// Moves (or, with isCopy, copies) the slides to the insertion index.
        /// </summary>
        public void RearrangeItems(IList movedItems, int insertionIndex, bool isCopy)
        {
            if (movedItems == null)
            {
                throw new ArgumentNullException(nameof(movedItems));
            }

            // OfType skips entries that are not ISlideshowItem.
            var moved = movedItems.OfType<ISlideshowItem>().ToList();
            // An index outside 0..Count appends at the end.
            if (insertionIndex < 0 || insertionIndex > items.Count)
            {
                insertionIndex = items.Count;
            }

            // Copies are new objects and the originals stay where they are; a move reinserts the
            // same objects after removing them.
            var toInsert = isCopy ? moved.Select(Copy).ToList() : moved;
            if (!isCopy)
            {
                foreach (var item in moved)
                {
                    int index = items.IndexOf(item);
                    if (index >= 0)
                    {
                        items.RemoveAt(index);
                        // Each removal before the insertion point shifts that point down. Moving A
                        // in [A,B,C,D] to 3 removes A at 0, the index becomes 2, and the result is
                        // [B,C,A,D]. Moved items not found in the list are still inserted.
                        if (index < insertionIndex)
                        {
                            insertionIndex--;
                        }
                    }
                }
            }

            foreach (var item in toInsert)
            {
                // The post-increment keeps the inserted items in their given order.
                items.Insert(insertionIndex++, item);
            }

            // Renumbers positions and rewrites the library rows for the new order.
            SaveSlides();
        }

        public void AppendItems(IEnumerable<ISlideshowItem> itemsToAppend)
        {
            if (itemsToAppend == null)
            {
                throw new ArgumentNullException(nameof(itemsToAppend));
            }

            // Appended items are copied, so the caller's objects never enter the list; photos pick
            // up the current slide duration as they are added.
            AddToCollection(itemsToAppend.Select(Copy).ToList());
            SaveSlides();
        }

        public void RemoveItems(IEnumerable<ISlideshowItem> itemsToRemove)
        {
            if (itemsToRemove == null)
            {
                throw new ArgumentNullException(nameof(itemsToRemove));
            }

            // ToList snapshots the input, so passing the slide list itself is not changed during
            // the loop; Remove ignores items that are not present.
            foreach (var item in itemsToRemove.ToList())
            {
                items.Remove(item);
            }

            SaveSlides();
        }

        /// <summary>
        /// Drops the slides whose files have left the library.
        /// </summary>
        public void OnFilesChanged(MediaLibraryFilesChangedEventArgs e)
        {
            // Only deletions matter here; an event without a Deleted list changes nothing.
            if (e == null || e.Deleted == null)
            {
                return;
            }

            var removedKeys = new HashSet<long>(e.Deleted.Select(file => file.PKFile));
            // Only slides backed by a library file carry a FileKey, so other slide kinds are never
            // dropped here.
            var removedItems = items.OfType<SlideshowItemViewModel>().Where(item => removedKeys.Contains(item.FileKey)).ToList();
            if (removedItems.Count > 0)
            {
                foreach (var item in removedItems)
                {
                    items.Remove(item);
                }

                // Only the in-memory list and the counts change; positions are not renumbered and
                // nothing is written to the library.
                ReportItemsChanged();
            }
        }

        public void RefreshLocalization()
        {
            ReportPropertyChanged(nameof(ThemeName), nameof(Name));
        }

        #endregion

        /// <summary>
        /// Writes the slideshow and its slides to the library (when it is not there yet) and returns its entity.
        /// </summary>
        public Slideshow AddToLibrary()
        {
            if (Slideshow == null)
            {
                // The entity is created with the name alone. An opening title that differs, such
                // as "Summer" for a slideshow named "Trip", is written by a second update, while a
                // title equal to the name needs none.
                var title = openingTitle;
                Slideshow = MediaLibraries.LocalLibrary.Invoke(mediaLibrary => Slideshow.CreateSlideshow(mediaLibrary.Entities, name));
                if (title != null && title != name)
                {
                    UpdateEntity(slideshow => slideshow.OpeningTitle = title);
                }

                // SaveSlides now finds the entity and writes one SlideshowFile row for each file
                // slide.
                SaveSlides();
            }

            // A second call returns the existing entity without writing anything.
            return Slideshow;
        }

        private static ISlideshowItem Copy(ISlideshowItem item)
        {
            // A slide of a library file stays one, so the library can keep it.
            var librarySlide = item as ISlideshowItemViewModel;
            // A plain LibraryItemViewModel passed in as a slide is wrapped too, so SaveSlides
            // writes it. Anything else becomes a GenericSlideshowItem, which SaveSlides never
            // writes. Either way the result is a new object.
            var libraryItem = librarySlide != null ? librarySlide.LibraryItemViewModel : item as LibraryItemViewModel;
            return libraryItem != null ? new SlideshowItemViewModel(libraryItem, item.Position) : new GenericSlideshowItem(item);
        }

        private ICollectionView CreateVisualView()
        {
            var view = new ListCollectionView(items);
            // The filter hides geo photos from the view only; they stay in items and in AllItems.
            view.Filter = item => ((ISlideshowItem)item).MediaKind != MediaKind.GeoPhoto;
            return view;
        }

        private void AddToCollection(IEnumerable<ISlideshowItem> slideshowItems)
        {
            if (slideshowItems != null)
            {
                foreach (var item in slideshowItems)
                {
                    // Photos take the slideshow's slide duration unless they are trimmed file
                    // slides, which keep their own; other media kinds keep theirs.
                    if (item.MediaKind == MediaKind.Photo && !(item is SlideshowItemViewModel && ((SlideshowItemViewModel)item).IsTrimmed))
                    {
                        item.SetDuration(SlideDuration);
                    }

                    items.Add(item);
                }
            }

            // Raised even when nothing was added.
            ReportItemsChanged();
        }

        private void ReportItemsChanged()
        {
            ReportPropertyChanged(nameof(ItemsCount), nameof(VisualItemsCount));
        }

        /// <summary>
        /// Runs the change on the slideshow's entity in the library and saves it (nothing while the slideshow is not in
        /// the library).
        /// </summary>
        private void UpdateEntity(Action<Slideshow> change)
        {
            var slideshow = Slideshow;
            if (slideshow == null)
            {
                return;
            }

            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                change(slideshow);
                // Every change also stamps the modification time with local time before the save.
                slideshow.ModificationTime = DateTime.Now;
                mediaLibrary.Save(true);
            });
        }

        /// <summary>
        /// Writes the slides' files and positions to the library: the slideshow's SlideshowFile rows are replaced by
        /// the current slides.
        /// </summary>
        private void SaveSlides()
        {
            // Positions are renumbered 0..Count-1 in list order before anything else, even for a
            // slideshow that is not in the library.
            for (int index = 0; index < items.Count; index++)
            {
                items[index].Position = index;
            }

            ReportItemsChanged();
            var slideshow = Slideshow;
            if (slideshow == null)
            {
                return;
            }

            // The keys are gathered before the library call, and only file slides count: [file A,
            // generic G, file B] keeps positions 0, 1 and 2 in memory but writes A at 0 and B at
            // 1.
            var fileKeys = items.OfType<SlideshowItemViewModel>().Select(item => item.FileKey).ToList();
            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                var slideshowKey = slideshow.PKSlideshow;
                // All existing rows are removed and recreated instead of updated, so the library
                // always mirrors the whole current order.
                foreach (var slideshowFile in mediaLibrary.Entities.SlideshowFile.Where(entry => entry.FKSlideshow == slideshowKey).ToList())
                {
                    Slideshow.RemoveFile(slideshowFile);
                }

                for (int position = 0; position < fileKeys.Count; position++)
                {
                    SlideshowFile.CreateNewSlideshowFile(mediaLibrary.Entities, slideshow, fileKeys[position], position);
                }

                slideshow.ModificationTime = DateTime.Now;
                mediaLibrary.Save(true);
            });
        }
    }
}
