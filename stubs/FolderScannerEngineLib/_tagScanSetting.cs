// Stand-in for the folder scanner engine's scan settings structure: 1 turns an option on, 0 off.
namespace FolderScannerEngineLib
{
    public struct _tagScanSetting
    {
        public int bScanRemovableHardDisc;
        public int bScanRemovable;
        public int bScanNetwork;
        public int bAddWindowsLibrary;
        public int bIgnoreSmallFiles;
        public int bNeedScanDocument;
        public int bNeedScanImage;
        public int bNeedScanMusic;
        public int bNeedScanVideo;
    }
}
