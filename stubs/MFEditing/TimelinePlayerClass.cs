// Stand-in for MFEditing.TimelinePlayerClass of the maker's editing engine (COM interop): the timeline player. It renders nothing (there is no
// renderer here) but keeps the player's state and reports each change to the program's IPlayerEvent as the engine would:
// ready after Initialize, started, paused, stopped, seeked to the asked position, closed on Shutdown.
using System;
using NEEPro;

namespace MFEditing
{
    public class TimelinePlayerClass : ITimelinePlayer
    {
        private IPlayerEvent playerEvent;
        private IVosTrackerEvent vosTrackerEvent;
        private ITimeline timeline;
        private long position;
        private bool motionTracking;
        private bool vosTracking;
        private PlayerMode playerMode;
        private VosPlayResolution playResolution;
        private bool hardwareDecoding;

        public void Initialize(ITimeline timeline, TimelinePlayerType type, IPlayerEvent playerEvent)
        {
            this.timeline = timeline;
            this.playerEvent = playerEvent;
            position = 0;
            if (playerEvent != null)
                playerEvent.OnReady();
        }

        public void BindWindow(long hwnd, IRenderEvent renderEvent)
        {
        }

        public void Resize(int width, int height)
        {
        }

        public void Play()
        {
            CheckInitialized();
            playerEvent.OnStarted();
        }

        public void Pause()
        {
            CheckInitialized();
            playerEvent.OnPaused();
        }

        public void Stop()
        {
            CheckInitialized();
            position = 0;
            playerEvent.OnStopped();
        }

        public void Flush()
        {
        }

        public void Seek(long position)
        {
            CheckInitialized();
            this.position = position;
            playerEvent.OnSeeked(position);
        }

        public void Shutdown()
        {
            IPlayerEvent closed = playerEvent;
            timeline = null;
            playerEvent = null;
            motionTracking = false;
            vosTracking = false;
            if (closed != null)
                closed.OnClosed();
        }

        public void StartMotionTracking(long position, TrackerType trackerType)
        {
            CheckInitialized();
            this.position = position;
            motionTracking = true;
        }

        public void StopMotionTracking()
        {
            motionTracking = false;
        }

        public void SetVosTrackerEvent(IVosTrackerEvent vosTrackerEvent)
        {
            this.vosTrackerEvent = vosTrackerEvent;
        }

        public void StartVosTracking(long position, VosTrackerType vosTrackerType, bool oneStep, bool gpuInput)
        {
            CheckInitialized();
            this.position = position;
            vosTracking = true;
        }

        public void StopVosTracking()
        {
            vosTracking = false;
        }

        // No frame is decoded here, so no object has a mask: the picture is empty.
        public ImageData GetVosMask(MaskInfo maskInfo)
        {
            CheckInitialized();
            return new ImageData();
        }

        public void ChangeDecodingMode(bool enableHardware)
        {
            hardwareDecoding = enableHardware;
        }

        public void SetPlayerMode(PlayerMode playerMode)
        {
            this.playerMode = playerMode;
        }

        public void SetVosPlayResolution(VosPlayResolution playResolution)
        {
            this.playResolution = playResolution;
        }

        private ITimeline thumbnailTimeline;
        private IAudioLevelEvent audioLevelEvent;

        public void SetThumbnailTimeline(ITimeline timeline)
        {
            thumbnailTimeline = timeline;
        }

        // No frame is decoded here: there is no sample to hand back.
        public byte[] GetVideoSample(long position, ref uint width, ref uint height)
        {
            CheckInitialized();
            width = 0;
            height = 0;
            return null;
        }

        // Nothing is played, so no audio level is ever reported.
        public void SetAudioLevelEvent(IAudioLevelEvent audioLevelEvent)
        {
            this.audioLevelEvent = audioLevelEvent;
        }

        private void CheckInitialized()
        {
            if (timeline == null || playerEvent == null)
                throw new InvalidOperationException("The player has no timeline.");
        }
    }
}
