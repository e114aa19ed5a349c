/*
 * Wraps a LibraryItemViewModel as an item for publishing and exposes its metadata through
 * read-only properties that read the wrapped item on every access, so nothing is cached here. The
 * constructor subscribes to the wrapped item's PropertyChanged through
 * PropertyChangedWeakEventManager, and ReceiveWeakEvent routes each notification to
 * WrappedItemPropertyChanged, which subclasses override to refresh their own publish fields.
 * PreemptiveCheck decides whether the item may be published from a list of broken file paths and
 * the wrapped item's own validity check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Ellemex;
using Ellemex.DataModel;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.DataModel;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Resources;

namespace Elnolin.ViewModels
{
    public abstract class PublishItemLibraryViewModel : PublishItem, IWeakEventListener
    {
        /// <summary>
        /// Unwraps to the underlying library item; a null argument throws ArgumentNullException
        /// instead of converting to null.
        /// </summary>
        public static explicit operator LibraryItemViewModel(PublishItemLibraryViewModel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return item.ItemContext;
        }

        public string Title
        {
            get { return ItemContext.Title; }
        }

        public string DisplayName
        {
            get { return ItemContext.DisplayName; }
        }

        public string Artist
        {
            get { return ItemContext.Artist; }
        }

        public string Album
        {
            get { return ItemContext.Album; }
        }

        public string Genre
        {
            get { return ItemContext.Genre; }
        }

        public TimeSpan Duration
        {
            get { return ItemContext.Duration; }
        }

        public int TrackNumber
        {
            get { return ItemContext.TrackNumber; }
        }

        public int ProductionYear
        {
            get { return ItemContext.ProductionYear; }
        }

        public int Width
        {
            get { return ItemContext.Width; }
        }

        public int Height
        {
            get { return ItemContext.Height; }
        }

        public DateTime FileCreationTime
        {
            get { return ItemContext.FileCreationTime; }
        }

        public DateTime FileModificationTime
        {
            get { return ItemContext.FileModificationTime; }
        }

        public DateTime ItemCreationTime
        {
            get { return ItemContext.ItemCreationTime; }
        }

        public DateTime ItemImportTime
        {
            get { return ItemContext.ItemImportTime; }
        }

        public ImageSource Thumbnail
        {
            get { return ItemContext.Thumbnail; }
        }

        public ImageSource DefaultThumbnail
        {
            get { return ItemContext.DefaultThumbnail; }
        }

        public long FileSize
        {
            get { return ItemContext.FileSize; }
        }

        public string MimeType
        {
            get { return ItemContext.MimeType; }
        }

        /// <summary>
        /// Overrides the base member so the media kind and Uri seen through PublishItem come from
        /// the wrapped library item.
        /// </summary>
        public override MediaKind MediaKind
        {
            get { return ItemContext.MediaKind; }
        }

        public string EventName
        {
            get { return ItemContext.EventName; }
        }

        public bool IsMarked
        {
            get { return ItemContext.IsMarked; }
        }

        public bool IsDeleted
        {
            get { return ItemContext.IsDeleted; }
        }

        public override Uri Uri
        {
            get { return ItemContext.Uri; }
        }

        public string MediaKindString
        {
            get { return ItemContext.MediaKindString; }
        }

        public ImageSource AutoSizeThumbnail
        {
            get { return ItemContext.AutoSizeThumbnail; }
        }

        public ImageSource SmallThumbnail
        {
            get { return ItemContext.SmallThumbnail; }
        }

        public bool IsFileOffline
        {
            get { return ItemContext.IsFileOffline; }
        }

        /// <summary>
        /// The wrapped item must be assigned before AddListener, which is given ItemContext; the
        /// weak subscription lets the library item notify this view model without its handler list
        /// keeping this view model alive.
        /// </summary>
        protected PublishItemLibraryViewModel(int newPosition, LibraryItemViewModel itemContext) : base(newPosition)
        {
            ItemContext = itemContext;

            PropertyChangedWeakEventManager<LibraryItemViewModel>.AddListener(ItemContext, this);
        }

        /// <summary>
        /// The setter is private and is used only in the constructor, so the wrapped item stays the
        /// same for the lifetime of this object.
        /// </summary>
        public LibraryItemViewModel ItemContext { get; private set; }

        internal override bool PreemptiveCheck(IEnumerable<string> brokenFiles, out bool dialogShown, bool needShowDialog)
        {
            // No dialog is shown by this check, so the out flag is always false.
            dialogShown = false;

            // True only when the item's local path is absent from brokenFiles, compared
            // case-insensitively under the current culture, and the item passes
            // IsValidForPublishing; because of &&, a broken path skips the validity check.
            // Example: a list holding "C:\Music\a.mp3" matches a path of "c:\music\A.MP3" and
            // yields false.
            return !brokenFiles.Contains(ItemContext.Uri.LocalPath, StringComparer.CurrentCultureIgnoreCase) && ItemContext.IsValidForPublishing();
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only property-change notifications from the manager registered in the constructor
            // are handled; returning false reports to the weak event system that the event was not
            // processed.
            if (managerType == typeof(PropertyChangedWeakEventManager<LibraryItemViewModel>))
            {
                WrappedItemPropertyChanged(sender, (PropertyChangedEventArgs)e);

                return true;
            }

            return false;
        }
    }
}
