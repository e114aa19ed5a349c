/*
 * Carries a total file size and a position within it, both as longs.
 */
namespace BackItUp.Modules.Home.SmartPhone
{
    public class FileProcessArgs
    {
        public long TotalFileSize { get; set; }
        public long FilePosition { get; set; }
    }
}
