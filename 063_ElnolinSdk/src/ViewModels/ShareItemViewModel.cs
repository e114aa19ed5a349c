/*
 * View model for one entry in a share list. The entry stands for a library item, a slideshow
 * exported as MP4, or the add-button placeholder. Name, MIME type, file path and thumbnail switch
 * on IsSlideshow and read from Slideshow or LibraryItem, so the matching one must be set. Transfer
 * state is held in FileSize, DownloadedSize and State, each raising change notification only when
 * its value actually changes, and Progress is derived from the two sizes.
 */
using Elnolin.Sdk.Helper.BackItUp;
using System.Windows.Media;
using System;
using Ellemex.MediaLibrary;
using System.ComponentModel;
using System.Linq;
using System.IO;
using Ellemex.MediaLibrary.Slideshows;

namespace Elnolin.Sdk.ViewModels
{
    public class ShareItemViewModel : ViewModelBase
    {
        #region Properties
        private IUIMediaItem thumbnailItem;
        private long fileSize;
        private long downloadedSize;
        private ShareItemState state;

		/// <summary>
		/// Gets or sets the bool value that shows this item as the add button on Share nodes
		/// </summary>
		/// <value>
		/// <c>True</c> if this instance is add button; otherwise, <c>false</c>.
		/// </value>
		public bool IsAddButton { get; set; }

		public bool IsSlideshow { get; set; }

		/// <summary>
		/// Gets or sets the library item.
		/// </summary>
		/// <value>
		/// The library item.
		/// </value>
		public LibraryItemViewModel LibraryItem { get; set; }

		public ISlideshow Slideshow { get; set; }

		/// <summary>
		/// Gets or sets the apsolute name of the item including the file Extension
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; }

		public string DisplayName
		{
			get
			{
				// Slideshows show their own name; other items show Name.
				return IsSlideshow ? Slideshow.Name : Name;
			}
		}

        /// <summary>
        /// Gets the MIME type of the item
        /// </summary>
        /// <value>
        /// The MIME type.
        /// </value>
        public string MimeType
        {
            // A slideshow is exported as MP4, so its type is fixed rather than read from a library
            // item.
            get { return IsSlideshow ? "video/mp4" : LibraryItem.MimeType; }
        }
		     
        public string FilePath
		{
			get
			{
				if (IsSlideshow)
				{
					// The slideshow path is its name plus .mp4 under an ellemex.slideshowtmp
					// folder in the user's temp directory, so two slideshows with the same name
					// share a path.
					string fileName = Slideshow.Name + ".mp4";
					string destDir = Path.Combine(Path.Combine(Path.GetTempPath(), "ellemex.slideshowtmp"));
					return Path.Combine(destDir, fileName);
				}
				return LibraryItem.Uri.LocalPath;
			}
		}
		#endregion

		#region Public methods

		public ImageSource Thumbnail
        {
            get 
            {
                // The add-button placeholder has no picture.
                if (IsAddButton) return null;
                if (thumbnailItem == null)
                {
                    // The source is chosen once: the first slideshow item, which requires at least
                    // one, or the library item. The handler is attached only at that point, so
                    // later thumbnail changes on the source re-notify this model.
                    thumbnailItem = IsSlideshow ? (IUIMediaItem)Slideshow.Items.OfType<ISlideshowItem>().ElementAt(0) : (IUIMediaItem)LibraryItem;
                    (thumbnailItem as INotifyPropertyChanged).PropertyChanged += INotifyPropertyChanged_PropertyChanged;
                }
                return thumbnailItem.Thumbnail; 
            }
        }

        void INotifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards only Thumbnail changes from the source item, matching the name
            // case-insensitively.
            if (e.PropertyName.Equals("Thumbnail", StringComparison.OrdinalIgnoreCase))
            {
                ReportPropertyChanged("Thumbnail");
            }
        }

        #endregion

        public long FileSize
        {
            get
            {
                return this.fileSize;
            }
            set
            {
                if (value != this.fileSize)
                {
                    this.fileSize = value;
                    ReportPropertyChanged("FileSize");
                }
            }
        }

        public int Progress
        {
            get
            {
                // Percent done as a truncated whole number, so 512 of 2048 bytes gives 25. A zero
                // FileSize yields 0 instead of dividing by zero.
                if (FileSize != 0)
                {
                    return (int)((DownloadedSize * 100) / FileSize);
                }

                return 0;
            }
        }

        public long DownloadedSize
        {
            get
            {
                return this.downloadedSize;
            }
            set
            {
                if (this.downloadedSize != value)
                {
                    this.downloadedSize = value;
                    // Progress is derived from this value, so its change is announced as well.
                    ReportPropertyChanged("DownloadedSize", "Progress");
                }
            }
        }

        public ShareItemState State
        {
            get
            {
                return this.state;
            }
            set
            {
                if (this.state != value)
                {
                    this.state = value;
                    ReportPropertyChanged("State");
                }
            }
        }

        public Elnolin.Sdk.Helper.BackItUp.File File { get; set; }

        public bool IsRemoved { get; set; }
    }
}
