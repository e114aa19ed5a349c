// Stand-in for MFEditing.InterlaceMode of the maker's editing engine (COM interop): the scan mode of the encoded
// video. The programs name progressive scan under two names of two engine versions.
namespace MFEditing
{
    public enum InterlaceMode
    {
        TL_INTERLACE_MODE_Progressive = 0,
        eInterlaceMode_None = TL_INTERLACE_MODE_Progressive,
    }
}
