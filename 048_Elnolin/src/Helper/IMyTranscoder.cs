using Elnolin.DataModel;
using NMCoFoundationLib;
using NMTTranscoderLib;

namespace Elnolin.Helper
{
    /// <summary>
    /// A transcoding run over timelines: the jobs are collected with their profiles and file names, the run starts,
    /// and its subscribers get the engine's named events (started, completed) while progress and error code are read.
    /// </summary>
    public interface IMyTranscoder
    {
        INMCFEventSubscription SubscribeForEvents(INMCFEventQueue queue, INMCFEventContext context);

        void Unsubscribe(int index);

        void SetTargetFolder(string folder);

        void RemoveAllTimelines();

        int AddTimeline(NEE.INeTimeline timeline);

        void SetProfile(int index, TranscoderTargetFormat targetFormat, TimelineVideoFormat timelineVideoFormat, bool hardwareAcceleration);

        void SetOutputFileName(int index, string fileName);

        void StartTranscoder();

        void CancelTranscoder();

        double GetProgress();

        NMT_ErrorCode GetErrorCode();
    }
}
