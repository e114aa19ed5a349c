// Stand-in for the folder scanner engine's IPathScanner interface: the calls the backup program makes.
using System.Runtime.InteropServices;

namespace FolderScannerEngineLib
{
    [ComVisible(true)]
    [Guid("1B9A3D52-63E4-4C55-9C2A-0F8E5D7A4B10")]
    public interface IPathScanner
    {
        void InitializeEX(ref _tagScanSetting setting);

        void SetNumMultimediaFileThreshold(int threshold);

        void StartScanning();

        void StopScanning();

        bool IsScanning();

        /// <summary>Progress of the running or last scan, 0 to 1000.</summary>
        int GetCurrentProgressValue();

        /// <summary>The folders the last scan found holding enough files of the chosen kinds.</summary>
        string[] GetFoundMultimediaPaths();
    }
}
