/*
 * Event data naming a scanned root folder, with a settable processed-file count, carried by the
 * scanner task's events and AirBurnDevice.FileScannerFinished.
 */
using System;

namespace Elnolin.Sdk.Helper
{
    public class WifiDeviceFileScannerEventArgs : EventArgs
    {
        public WifiDeviceFileScannerEventArgs(Uri rootFolder)
        {
            this.RootFolder = rootFolder;
        }

        public Uri RootFolder
        {
            get;
            set;
        }

        public int ProcessedFileCount
        {
            get;
            set;
        }
    }
}
