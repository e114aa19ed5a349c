using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.DataModel;
using Elnolin.Features.Playback;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using MediaController.PlayTo;
using PlaybackLibrary;

namespace Elnolin.Helper
{
    /// <summary>
    /// Plays a selection as a slideshow: each photo is shown for the slide time of the settings, a video plays to its
    /// end, then the next slide follows; after the last one the slideshow starts over when repeat is on, else it
    /// reports its last item finished.
    /// </summary>
    public class QuickSlideshowPlaybackController : GenericPlaybackController
    {
        private static QuickSlideshowSettings currentSettings;

        private readonly DispatcherTimer slideTimer;

        public QuickSlideshowPlaybackController(string name)
            : this(name, new PlayerFactory(), RenderingTargetType.PlaybackControl, PlayerRenderingMode.Undefined)
        {
        }

        public QuickSlideshowPlaybackController(string name, IPlayerFactory playerFactory, RenderingTargetType targetType,
            PlayerRenderingMode mode)
            : base(playerFactory, mode, targetType)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            this.Name = name;
            this.slideTimer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
            this.slideTimer.Tick += this.SlideTimer_Tick;
            this.MediaItems = new List<IUIMediaItem>();
        }

        /// <summary>
        /// The settings quick slideshows are shown and published with. No setting stores a slide time, so it starts
        /// at the default slide time of the library's slideshows.
        /// </summary>
        public static QuickSlideshowSettings CurrentSettings
        {
            get
            {
                return currentSettings ?? (currentSettings = new QuickSlideshowSettings { SlideCoreDuration = SlideshowViewModel.DefaultSlideDuration });
            }
        }

        internal IEnumerable<IUIMediaItem> MediaItems { get; private set; }

        internal int CurrentPlaybackIndex { get; private set; }

        /// <summary>
        /// How long a photo stays on screen.
        /// </summary>
        protected virtual TimeSpan SlideDuration
        {
            get { return CurrentSettings.SlideCoreDuration; }
        }

        protected override bool IsVideoController
        {
            get { return false; }
        }

        /// <summary>
        /// Plays the items from the current item of their view, else from the first.
        /// </summary>
        public override void Play(IEnumerable items)
        {
            this.SetSlides(items);
            var view = items as ICollectionView;
            var current = view != null ? view.CurrentItem as IUIMediaItem : null;
            int index = current != null ? this.MediaItems.ToList().IndexOf(current) : 0;
            this.PlayAt(index < 0 ? 0 : index);
        }

        /// <summary>
        /// Takes the items as the slides, from the first, without showing one. Offline files are left out, except
        /// OneDrive files that are held online only.
        /// </summary>
        protected void SetSlides(IEnumerable items)
        {
            this.slideTimer.Stop();
            this.MediaItems = (items ?? Enumerable.Empty<object>()).OfType<IUIMediaItem>()
                .Where(item => !item.IsFileOffline || ((item as LibraryItemViewModel)?.IsOneDriveFileOffline ?? false)).ToList();
            this.CurrentPlaybackIndex = 0;
        }

        public override void Play()
        {
            if (this.IsPaused)
            {
                base.Play();
                this.StartSlideTimer();
                return;
            }

            this.PlayAt(this.CurrentPlaybackIndex);
        }

        public override void Pause()
        {
            this.slideTimer.Stop();
            base.Pause();
        }

        public override EventWaitHandle Stop()
        {
            this.slideTimer.Stop();
            return base.Stop();
        }

        public override void Next()
        {
            this.PlayAt(this.CurrentPlaybackIndex + 1);
        }

        public override void Previous()
        {
            this.PlayAt(this.CurrentPlaybackIndex - 1);
        }

        protected override bool CanExecuteNext()
        {
            return this.IsValidIndex(this.CurrentPlaybackIndex + 1);
        }

        protected override bool CanExecutePrevious()
        {
            return this.IsValidIndex(this.CurrentPlaybackIndex - 1);
        }

        /// <summary>
        /// A video slide has ended: the next slide follows. (Photos move on by the slide timer.)
        /// </summary>
        protected override void OnItemFinished()
        {
            base.OnItemFinished();
            if (this.CurrentItem != null && this.CurrentItem.MediaKind != MediaKind.Image)
            {
                InvokeInUIThread(this.MoveToNextSlide);
            }
        }

        public override IPlaybackControllerState SaveState()
        {
            return new QuickSlideshowPlaybackState(this);
        }

        public override void ReadState(IPlaybackControllerState theState)
        {
            if (theState == null)
            {
                return;
            }

            var state = theState as QuickSlideshowPlaybackState;
            if (state == null)
            {
                throw new ArgumentException("theState is of wrong type", nameof(theState));
            }

            this.IsShuffleActive = state.IsShuffleActive;
            this.IsRepeatActive = state.IsRepeatActive;
            this.RepeatMode = state.RepeatMode;
            this.MediaItems = state.MediaItems;
            this.CurrentPlaybackIndex = state.CurrentPlaybackIndex;
            if (state.ShallPlay)
            {
                this.Play();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.slideTimer.Stop();
                this.slideTimer.Tick -= this.SlideTimer_Tick;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the slide at the index; an index outside the slides does nothing.
        /// </summary>
        protected void PlayAt(int index)
        {
            if (!this.IsValidIndex(index))
            {
                return;
            }

            this.slideTimer.Stop();
            this.CurrentPlaybackIndex = index;
            this.Play(this.MediaItems.ElementAt(index));
            this.StartSlideTimer();
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        private bool IsValidIndex(int index)
        {
            return this.MediaItems != null && 0 <= index && index < this.MediaItems.Count();
        }

        private void StartSlideTimer()
        {
            if (this.CurrentItem != null && this.CurrentItem.MediaKind == MediaKind.Image && this.SlideDuration > TimeSpan.Zero)
            {
                this.slideTimer.Interval = this.SlideDuration;
                this.slideTimer.Start();
            }
        }

        private void SlideTimer_Tick(object sender, EventArgs e)
        {
            this.slideTimer.Stop();
            this.MoveToNextSlide();
        }

        private void MoveToNextSlide()
        {
            if (this.IsValidIndex(this.CurrentPlaybackIndex + 1))
            {
                this.PlayAt(this.CurrentPlaybackIndex + 1);
            }
            else if (this.IsRepeatActive && this.IsValidIndex(0))
            {
                this.PlayAt(0);
            }
            else
            {
                this.ReportLastItemFinished();
            }
        }
    }
}
