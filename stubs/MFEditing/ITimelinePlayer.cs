// Stand-in for MFEditing.ITimelinePlayer of the maker's editing engine (COM interop): plays a timeline into a window and runs the trackers.
using NEEPro;

namespace MFEditing
{
    public interface ITimelinePlayer
    {
        void Initialize(ITimeline timeline, TimelinePlayerType type, IPlayerEvent playerEvent);

        void BindWindow(long hwnd, IRenderEvent renderEvent);

        void Resize(int width, int height);

        void Play();

        void Pause();

        void Stop();

        void Flush();

        void Seek(long position);

        void Shutdown();

        void StartMotionTracking(long position, TrackerType trackerType);

        void StopMotionTracking();

        void SetVosTrackerEvent(IVosTrackerEvent vosTrackerEvent);

        void StartVosTracking(long position, VosTrackerType vosTrackerType, bool oneStep, bool gpuInput);

        void StopVosTracking();

        ImageData GetVosMask(MaskInfo maskInfo);

        void ChangeDecodingMode(bool enableHardware);

        void SetPlayerMode(PlayerMode playerMode);

        void SetVosPlayResolution(VosPlayResolution playResolution);

        void SetThumbnailTimeline(ITimeline timeline);

        byte[] GetVideoSample(long position, ref uint width, ref uint height);

        void SetAudioLevelEvent(IAudioLevelEvent audioLevelEvent);
    }
}
