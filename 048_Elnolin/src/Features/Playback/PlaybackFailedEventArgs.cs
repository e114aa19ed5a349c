using System;

namespace Elnolin.Features.Playback
{
	/// <summary>
	/// reports the sender of a PlaybackEngine.PlaybackFailed event all required information on what
	/// went wrong.
	/// </summary>
	public class PlaybackFailedEventArgs : EventArgs
	{
		/// <summary>
		/// indicates what kind of error occurred.
		/// </summary>
		public PlaybackError PlaybackError { get; private set; }

		/// <summary>
		/// indicates which item is responsible for the error. please be aware that this, depends on the
		/// PlaybackError. can be empty.
		/// </summary>
		public string FileName { get; private set; }

		/// <summary>
		/// Guid.Empty means no specific content item is named.
		/// </summary>
		public Guid ContentGuid { get; private set; }

		/// <summary>
		/// ReferesToSpecificFile is a convenient property helping to determine whether FileName is
		/// valid.
		/// </summary>
		public bool RefersToSpecificFile
		{
			get { return !string.IsNullOrEmpty(FileName); }
		}

		public bool RefersToCurrentItem
		{
			// True only when neither a file name nor a content id was given, as when built from
			// the error-only constructor.
			get { return string.IsNullOrEmpty(FileName) ? ContentGuid.Equals(Guid.Empty) : false; }
		}

		/// <summary>
		/// Only these five error kinds count as start errors; a new start error kind must be added
		/// here too.
		/// </summary>
		public bool IsPlaybackStartError =>
			  PlaybackError == PlaybackError.PlaybackStartAccessDenied ||
			  PlaybackError == PlaybackError.PlaybackStartFileLocked ||
			  PlaybackError == PlaybackError.PlaybackStartFileCorrupt ||
			  PlaybackError == PlaybackError.PlaybackStartUnknown ||
			  PlaybackError == PlaybackError.PlaybackStartNoAudioDevice;

		/// <summary>
		/// Empty string and Guid.Empty mark "no file" and "no content", which RefersToSpecificFile
		/// and RefersToCurrentItem test for.
		/// </summary>
		public PlaybackFailedEventArgs(PlaybackError playbackError) : this(playbackError, string.Empty, Guid.Empty)
		{
		}

		public PlaybackFailedEventArgs(PlaybackError playbackError, string fileName) : this(playbackError, fileName, Guid.Empty)
		{
		}

		public PlaybackFailedEventArgs(PlaybackError playbackError, Guid contentId) : this(playbackError, string.Empty, contentId)
		{
		}

		/// <summary>
		/// Private so callers give either a file name or a content id, never both.
		/// </summary>
		private PlaybackFailedEventArgs(PlaybackError playbackError, string fileName, Guid contentId)
		{
			FileName = fileName;
			ContentGuid = contentId;
			PlaybackError = playbackError;
		}

	}
}
