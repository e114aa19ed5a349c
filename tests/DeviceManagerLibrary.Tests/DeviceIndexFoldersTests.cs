using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Ellemex.DeviceManagerLibrary.Tests
{
    /// <summary>
    /// The index folders of a device as the hub's device settings (048's DeviceSettings) store them
    /// in DevicesSettings.xml in the library folder.
    /// </summary>
    public class DeviceIndexFoldersTests
    {
        [Fact]
        public void GetDeviceIndexFolders_ReadsTheDevicesVolumesFromTheDeviceSettings()
        {
            // Under Mono the local application data folder follows XDG_DATA_HOME.
            string dataHome = Path.Combine(Path.GetTempPath(), "dmdata-" + Guid.NewGuid().ToString("N"));
            string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            try
            {
                string libraryFolder = Ellemex.Framework.MediaLibrary.MediaLibrary.DefaultLibraryFolder;
                Assert.StartsWith(dataHome, libraryFolder);
                Directory.CreateDirectory(libraryFolder);
                File.WriteAllText(Path.Combine(libraryFolder, "DevicesSettings.xml"),
                    "<Settings><Id42><Name>Phone</Name><IndexFolders>" +
                    "<Volume VolumeDescription=\"vol-a\" Folders=\"DCIM:Music\" /><Volume VolumeDescription=\"vol-b\" Folders=\"\" />" +
                    "</IndexFolders></Id42><Id7><Name>Player</Name></Id7></Settings>");

                var folders = new Dictionary<string, string>();
                Assert.True(MoveitDeviceItem.GetDeviceIndexFolders("42", folders));
                Assert.Equal(new Dictionary<string, string> { { "vol-a", "DCIM:Music" }, { "vol-b", string.Empty } }, folders);

                // A device with settings but no index folders has an empty mapping; an unknown
                // device has none, so its scan falls back to the whitelist.
                var none = new Dictionary<string, string>();
                Assert.True(MoveitDeviceItem.GetDeviceIndexFolders("7", none));
                Assert.Empty(none);
                Assert.False(MoveitDeviceItem.GetDeviceIndexFolders("99", none));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
                if (Directory.Exists(dataHome))
                {
                    Directory.Delete(dataHome, true);
                }
            }
        }
    }
}
