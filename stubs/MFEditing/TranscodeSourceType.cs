// Stand-in for MFEditing.TranscodeSourceType of the maker's editing engine (COM interop): what an exporter reads from.
namespace MFEditing
{
    public enum TranscodeSourceType
    {
        TS_TYPE_TIMELINE,
    }
}
