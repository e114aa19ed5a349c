using System;

namespace Ellemex.DeviceMonitorLib
{
    /// <summary>Provides data for the <see cref="DeviceWatcher.FileChanged"/> event.</summary>
    public class FileChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the file state.
        /// </summary>
        public DeviceConnectorLib.NMDevS_EVENT_TYPE FileState { get; set; }

        /// <summary>
        /// Gets the path to the file.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets the new path to the file.
        /// </summary>
        public string NewFilePath { get; set; }

        /// <summary>
        /// Gets the name of the device/drive the file resides on.
        /// </summary>
        public string DriveName { get; set; }
    }
}
