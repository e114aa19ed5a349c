/*
 * Declares the abstract player for one disc that PlaybackBuilder creates, calls and listens to.
 * Subclasses supply transport, position, region, menu, title, chapter, angle, input and bookmark
 * operations, plus the Can and Is queries the builder checks before acting. Events flow back
 * through EventOccurred, which subclasses fire with RaiseEvent. The builder unsubscribes from that
 * event and stops using the player before calling Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Input;

namespace PlaybackLibrary
{
    /// <summary>
    /// A player of one disc as the builder drives it: transport, navigation, menus, angles,
    /// regions and bookmarks. Events go to the builder through <see cref="EventOccurred"/>.
    /// </summary>
    public abstract class InternalPlaybackBase : IDisposable
    {
        /// <summary>
        /// The event is internal, so only code in this assembly can subscribe, as PlaybackBuilder
        /// does in DoStart. The raising player is passed along so a handler can tell an event from
        /// a replaced player apart from one raised by the current player.
        /// </summary>
        internal event Action<InternalPlaybackBase, PlaybackEventCode> EventOccurred;

        protected void RaiseEvent(PlaybackEventCode code)
        {
            // Copying the delegate to a local means that a handler removed on another thread
            // between the null check and the call can't turn the call into a null invocation.
            // Handlers run synchronously on whichever thread the subclass raises from.
            Action<InternalPlaybackBase, PlaybackEventCode> handler = this.EventOccurred;
            if (handler != null)
            {
                handler(this, code);
            }
        }

        public abstract void Open(string path);

        public abstract void Play();

        public abstract void Pause();

        public abstract void Stop();

        public abstract void Eject();

        /// <summary>
        /// The builder reads this after every player event and after a seek, and it writes it only
        /// when CanSeek() returned true.
        /// </summary>
        public abstract TimeSpan Position { get; set; }

        public abstract TimeSpan Duration { get; }

        public abstract int CurrentTitleNumber { get; }

        public abstract int CurrentChapterNumber { get; }

        public abstract bool CanResume { get; }

        public abstract bool CanSelectRootMenu { get; }

        public abstract bool CanSelectTitleMenu { get; }

        public abstract int ContentProtectSystemType { get; }

        public abstract IList<int> DriveRegionCodes { get; }

        public abstract IList<int> DiscRegionCodes { get; }

        public abstract int DriveRegionCounter { get; }

        public abstract bool CanPause();

        public abstract bool CanStop();

        public abstract bool CanSeek();

        public abstract bool CanNext();

        public abstract bool CanPrevious();

        public abstract bool CanForward();

        public abstract bool CanBackward();

        public abstract bool IsMenuActive();

        public abstract bool IsRootMenuExisting();

        public abstract bool IsTitleMenuExisting();

        public abstract void GoToRootMenu();

        public abstract void GoToTitleMenu();

        public abstract void Resume();

        public abstract void StillOff();

        public abstract void Next();

        public abstract void Previous();

        public abstract ICollectionView GetTitles();

        public abstract ICollectionView GetAngles();

        public abstract bool CanSelectTitle(int index);

        public abstract bool CanSelectChapter(int titleNumber, int chapterNumber);

        public abstract bool CanSelectAngle(int number);

        public abstract bool SelectAngle(int number);

        /// <summary>
        /// Plays the title from the chapter, or from the position (100 ns units) when the chapter
        /// is -1; -1 for both starts the title.
        /// </summary>
        public abstract void ImplementSelectionChange(int titleNumber, int chapterNumber, long position);

        public abstract bool ValidateRegionCode();

        public abstract void ChangeRegionCode(int oldRegionCode, int newRegionCode);

        public abstract void SendMouseEvent(MouseEventParameter args);

        public abstract void SendKeyboardEvent(bool isPressed, Key key);

        public abstract string BookmarkGetMediaID();

        public abstract void BookmarkSerializeToStream(IStream stream);

        public abstract void BookmarkUnserializeFromStream(IStream stream);

        /// <summary>
        /// The public Dispose runs the virtual overload with true and then suppresses finalization.
        /// The base overload does nothing, so a subclass that holds resources releases them by
        /// overriding Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
