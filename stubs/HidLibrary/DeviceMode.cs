// Stand-in for HidLibrary's DeviceMode: how reads and writes are done.
namespace HidLibrary
{
    public enum DeviceMode
    {
        NonOverlapped = 0,
        Overlapped = 1
    }
}
