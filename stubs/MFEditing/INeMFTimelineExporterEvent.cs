// Stand-in for MFEditing.INeMFTimelineExporterEvent of the maker's editing engine (COM interop): the callback
// through which the exporter reports the end of Create, preview frames while it encodes, save points and the
// end of the transcode (hr 0 on success).
namespace MFEditing
{
    public interface INeMFTimelineExporterEvent
    {
        void OnCreateFinished(int hr, string msg);

        void OnTranscodeFinished(int hr, string msg);

        void OnTranscodePreview(int hr, uint width, uint height, ref object pThumb);

        void OnSavePointFinished(int hr, string msg);
    }
}
