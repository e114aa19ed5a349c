// Stand-in for MFEditing.ImageData of the maker's editing engine (COM interop): a picture handed back by the engine (pData holds height rows of stride bytes).
namespace MFEditing
{
    public struct ImageData
    {
        public int width;
        public int height;
        public int stride;
        public byte[] pData;
    }
}
