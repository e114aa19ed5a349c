using Elnolin.DataModel;
using System;

namespace Elnolin.Helper
{
    /// <summary>
    /// Describes a slideshow item
    /// </summary>
    public class SlideshowItem : IDisposable
    {
        /// <summary>
        /// Gets or sets the media element wrapper
        /// </summary>
        public FileMediaItem FileMediaItem { get; set; }

        /// <summary>
        /// Gets or sets the slideshow
        /// </summary>
        public Sdk.ViewModels.ISlideshow Slideshow { get; set; }

        /// <summary>
        /// Gets or sets the transcoded property
        /// </summary>
        public bool IsTranscoded { get; set; }

        /// <summary>
        /// Gets or sets the deleted property
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Built fresh from FileMediaItem.FileName on each read, so it throws once Dispose has
        /// cleared FileMediaItem or if the name is not a valid URI.
        /// </summary>
        public Uri Target
        {
            get
            {
                return new Uri(FileMediaItem.FileName);
            }
        }

        /// <summary>
        /// disposes the item
        /// </summary>
        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared here, but suppressing keeps derived types that add one from
            // cleaning up twice.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The null check and the reset below make a second Dispose call a no-op instead of
            // disposing the wrapped item again.
            if (disposing && FileMediaItem != null)
            {
                FileMediaItem.Dispose();
                FileMediaItem = null;
            }
        }

        #endregion IDisposable members

    }
}
