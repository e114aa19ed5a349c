using System;
using System.Windows;
using Ellemex.Framework.GlobalThumbnailProvider;
using Ellemex.Framework.Wpf;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.AdvancedProperties;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.MediaPlayerComponent;
using CommonContracts = Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding.PTT.Helpers;
using MediaPlayerComponent = Ellemex.Recode.Encoding.MediaPlayerComponent;
#pragma warning disable 28

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The setters are internal, so only this assembly can change these flags.
    /// </summary>
    public sealed class CanNextPrevious
    {
        /// <summary>
        /// Gets a value indicating whether this instance can next.
        /// </summary>
        /// <value><c>true</c> if this instance can next; otherwise, <c>false</c>.</value>
        public bool CanNext { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this instance can previous.
        /// </summary>
        /// <value><c>true</c> if this instance can previous; otherwise, <c>false</c>.</value>
        public bool CanPrevious { get; internal set; }
    }

    public class StringValueEventArgs : System.EventArgs
    {
        public string Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The public constructors cover each way of identifying the item; the private one does all the
    /// assignment.
    /// </summary>
    public class PlaybackFailedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackFailedEventArgs"/> class.
        /// </summary>
        /// <param name="playbackError">The playback error.</param>
        public PlaybackFailedEventArgs(PlaybackError playbackError)
            : this(playbackError, string.Empty, Guid.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackFailedEventArgs"/> class.
        /// </summary>
        /// <param name="playbackError">The playback error.</param>
        /// <param name="fileName">Name of the file.</param>
        public PlaybackFailedEventArgs(PlaybackError playbackError, string fileName)
            : this(playbackError, fileName, Guid.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackFailedEventArgs"/> class.
        /// </summary>
        /// <param name="playbackError">The playback error.</param>
        /// <param name="contentId">The content ID.</param>
        public PlaybackFailedEventArgs(PlaybackError playbackError, Guid contentId)
            : this(playbackError, string.Empty, contentId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackFailedEventArgs"/> class.
        /// </summary>
        /// <param name="playbackError">The playback error.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="contentId">The content ID.</param>
        private PlaybackFailedEventArgs(PlaybackError playbackError, string fileName, Guid contentId)
        {
            this.FileName = fileName;
            this.ContentGuid = contentId;
            this.PlaybackError = playbackError;
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the content ID.
        /// </summary>
        /// <value>The content ID.</value>
        public Guid ContentGuid
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the playback error.
        /// </summary>
        /// <value>The playback error.</value>
        public PlaybackError PlaybackError
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether [refers to current item].
        /// </summary>
        /// <value><c>true</c> if [refers to current item]; otherwise, <c>false</c>.</value>
        public bool RefersToCurrentItem
        {
            get
            {
                // True only when neither a file name nor a content id was given, for example when
                // the single-argument constructor was used.
                return string.IsNullOrEmpty(this.FileName) && this.ContentGuid.Equals(Guid.Empty);
            }
        }
    }
}
