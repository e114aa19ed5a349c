// Stand-in for MFEditing.NeMFTimelineExporterEvent of the maker's editing engine (COM interop): the coclass
// interface of the exporter's callback, which the program implements.
namespace MFEditing
{
    public interface NeMFTimelineExporterEvent : INeMFTimelineExporterEvent
    {
    }
}
