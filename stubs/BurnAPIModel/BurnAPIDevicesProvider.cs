// Stand-in for the native burn engine's device list: the optical drives this machine reports,
// plus recorders added by AddRecorder (a folder standing for the drive).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class BurnAPIDevicesProvider : OpticalDevicesProvider
    {
        private static readonly MediaType[] AllMedia = (MediaType[])System.Enum.GetValues(typeof(MediaType));

        public BurnAPIDevicesProvider()
        {
            ForceUpdateDeviceInfos();
        }

        public BurnAPIDevice AddRecorder(string folder, IEnumerable<MediaType> writeSupport)
        {
            var device = new BurnAPIDevice(folder, (char)0, writeSupport);
            Add(device);
            return device;
        }

        public override OpticalDevice CreateImageRecorder(ICompilation imageComp)
        {
            var recorder = new BurnAPIImageRecorder();
            recorder.MountImage(imageComp);
            return recorder;
        }

        public override void ForceUpdateDeviceInfos()
        {
            foreach (var drive in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.CDRom))
            {
                if (this.OfType<BurnAPIDevice>().Any(d => d.Folder == drive.RootDirectory.FullName))
                {
                    continue;
                }
                char letter = drive.Name.Length > 1 && drive.Name[1] == ':' ? drive.Name[0] : (char)0;
                var device = new BurnAPIDevice(drive.RootDirectory.FullName, letter, AllMedia);
                if (drive.IsReady)
                {
                    device.InsertDisc(MediaType.DVD_R, drive.TotalSize);
                }
                Add(device);
            }
            foreach (var device in this.OfType<BurnAPIDevice>())
            {
                device.CurrentDriveStatus = Directory.Exists(device.Folder) ? DriveStatus.Drive_Accessible : DriveStatus.DriveNotConnected;
            }
        }

        public override void Dispose()
        {
            foreach (var recorder in this.OfType<ImageRecorder>().ToList())
            {
                recorder.Dispose();
            }
            Clear();
        }
    }
}
