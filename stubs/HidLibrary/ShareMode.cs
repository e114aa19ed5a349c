// Stand-in for HidLibrary's ShareMode: what other openers of the device may do.
namespace HidLibrary
{
    public enum ShareMode
    {
        Exclusive = 0,
        ShareRead = 1,
        ShareWrite = 2
    }
}
