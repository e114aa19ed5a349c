// Stand-in for NEEPro.IEditingEngine of the maker's editing engine (COM interop): the engine that creates timelines, streams, tracks, objects and effects.
namespace NEEPro
{
    public interface IEditingEngine
    {
        ITimeline CreateTimeline(TLFormat format);

        ITimeline CreateExportTimeline(ITimeline timeline, TLFormat format, TLTimeSpan span);

        ITimeline LoadTimeline(string url);

        byte[] SaveTimelineToSerializedStream(ITimeline timeline);

        ITimeline LoadTimelineSerializedStream(byte[] data);

        ProjectInfo LoadTimeline2(string url);

        void SaveTimeline2(TLAppType appType, string url, string version, ITimeline timeline);

        IEffectManager GetEffectManager();

        INEImageMetaData CreateImageMetaData();

        void CreateVosEngine(IVosLoadEvent loadEvent);

        IVosEngine GetVosEngine();
    }
}
