// Stand-in for MFEditing.TranscodeContainerType of the maker's editing engine (COM interop): the file type an audio-only export is written in.
namespace MFEditing
{
    public enum TranscodeContainerType
    {
        TS_CONTAINER_MP4,
        TS_CONTAINER_MP3,
    }
}
