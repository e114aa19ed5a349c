/*
 * Plays a single URI as repeating video through the base controller's media player, which renders
 * into a playback control. The list-based Play overloads and ReadState do nothing, and SaveState
 * returns null. Callers must therefore use Play(Uri), and no state is carried across a save and
 * restore.
 */
using MediaController.PlayTo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;

namespace Elnolin.Helper
{
    class SlideshowThemePlaybackController : GenericPlaybackController
    {
        public SlideshowThemePlaybackController()
            : base(PlaybackLibrary.RenderingTargetType.PlaybackControl)
        {
        }

        public void Play(Uri uri)
        {
            MediaPlayer.Play(uri);

            // Set after playback starts so that the given URI loops.
            this.IsRepeatActive = true;
        }

        #region PlaybackController methods

        public override void Play()
        {
        }

        public override void Play(IEnumerable items)
        {
        }

        /// <summary>
        /// Returns a playback speed cycle that should be used when the user repeatedly invokes playback speed change.
        /// </summary>
        protected override IEnumerable<double> SpeedCycle
        {
            get
            {
                Trace.TraceWarning("SpeedCycle not implemented");
                // An empty cycle leaves no speeds to step through.
                return new double[0];
            }
        }

        protected override bool IsVideoController
        {
            get { return true; }
        }

        public override IPlaybackControllerState SaveState()
        {
            return null;
        }

        public override void ReadState(IPlaybackControllerState state)
        {
        }


        #endregion
    }
}
