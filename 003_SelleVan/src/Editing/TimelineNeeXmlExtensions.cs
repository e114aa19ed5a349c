using System.Text;

namespace SelleVan.Editing
{
    public static class TimelineNeeXmlExtensions
    {
        /// <summary>
        /// The timeline as the editing engine writes it (the XML of an engine project), from which
        /// the host reads the files the timeline uses. Empty when the engine timeline isn't built.
        /// </summary>
        public static string ToNeeXMLString(this Timeline timeline, SyncType syncType)
        {
            if (timeline == null || timeline.EngineTimeline == null || timeline.EngineTimeline.Timeline == null)
                return string.Empty;
            byte[] data = EditingSolution.EngineManager.EditingEngine.SaveTimelineToSerializedStream(timeline.EngineTimeline.Timeline);
            return Encoding.UTF8.GetString(data);
        }
    }
}
