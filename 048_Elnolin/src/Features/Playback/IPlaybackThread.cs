using System;
using System.Threading;
using System.Windows;

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// The thread a local player plays on (HDRPlaybackThread): it is set up with a source and then
    /// runs its dispatcher; Begin* requests are queued to it. The player (owner) gets its state back
    /// from it.
    /// </summary>
    internal interface IPlaybackThread : IDisposable
    {
        bool IsRepeatActive { get; set; }

        /// <summary>
        /// Makes the player the owner; call it on the playback thread, before Setup and Run.
        /// </summary>
        void SetOwner(Player playOwner);

        void Setup(MediaPlayerSetupEventArgs e);

        /// <summary>
        /// Runs the thread's dispatcher; returns when the thread is shut down (Reset, BeginDispose).
        /// </summary>
        void Run();

        /// <summary>
        /// Stops playback and shuts the thread's dispatcher down; the handle is set when done.
        /// </summary>
        EventWaitHandle Reset();

        void BeginPlay();

        void BeginPause();

        void BeginSeek(TimeSpan position);

        void BeginSetSpeed(double speed);

        void SelectVideoLanguage(int index);

        void OffsetSubtitle(int delayTime);

        void SetDisplayArea(Size size);

        void SetVolume(double volume);

        void SetMute(bool mute);

        void SetAudioOutputMode(AudioOutputMode mode);

    }
}
