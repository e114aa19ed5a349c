/*
 * Holds the description of one drive or partition for display and selection. Capacity figures, the
 * sector range, partition-style flags and image paths are plain settable values that callers fill
 * in. Only IsEnabled raises PropertyChanged, and only when its value actually changes, so a
 * binding to any other property keeps the value it first read. UsedRate and IsSystemPartition are
 * worked out again on each read, from the stored values and the running system's directory.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace BackItUp.Modules.Backup.Controls
{
    public class DeviceInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts enabled. The setter compares before assigning, so setting the same value again
        /// raises no event.
        /// </summary>
        private bool isEnabled = true;
        public bool IsEnabled
        {
            set
            {
                if (value != isEnabled)
                {
                    isEnabled = value;
                    if(PropertyChanged!=null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
                }                
            }

            get { return isEnabled; }
        }

        public string UsedSpaceString
        {
            set;
            get;
        }

        public string Text
        {
            set;
            get;
        }

        public string FreeSpace
        {
            set;
            get;
        }
        public string ImagePath
        {
            set;
            get;
        }

        public string HoverImagePath
        {
            set;
            get;
        }

        public string DriveFormat
        {
            set;
            get;
        }

        public string VolumeLabel
        {
            set;
            get;
        }

        public string RootDirectory
        {
            set;
            get;
        }

        public string DiskNumber
        {
            set;
            get;
        }

        public long TotalSize
        {
            set;
            get;
        }

        public long UsedSpace
        {
            set;
            get;
        }

        public long TotalFreeSpace
        {
            get;
            set;
        }

        public long StartSector
        {
            set;
            get;
        }

        public long EndSector
        {
            set;
            get;
        }

        public DriveType Type
        {
            set;
            get;
        }

        public string OSImage
        {
            set;
            get;
        }

        /// <summary>
        /// Defaults to 512 bytes when a caller never sets the sector size.
        /// </summary>
        private long _bytesPerSector = 512L;
        public long BytesPerSector
        {
            get { return _bytesPerSector; }
            set { _bytesPerSector = value; }
        }

        public bool IsSupportFitToTarget
        {
            set;
            get;
        }

        public bool IsStoragePool
        {
            set;
            get;
        }

        public bool IsDynamic
        {
            set;
            get;
        }

        public bool IsGPT
        {
            set;
            get;
        }

        public bool IsChecked
        {
            set;
            get;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fraction of TotalSize in use. Zero used space gives 0, and any nonzero ratio below 0.01
        /// is raised to 0.01, so a barely used drive still shows a visible amount; for example 5
        /// used of 1000 gives 0.005, which is returned as 0.01.
        /// </summary>
        public double UsedRate
        {
            get
            {
                if (UsedSpace == 0)
                    return 0;
                var rate = Convert.ToDouble(UsedSpace) / Convert.ToDouble(TotalSize);
                if (rate < 0.01)
                    return 0.01;
                return rate;
            }
        }

        public string DescriptionForRestore { get; set; }

        /// <summary>
        /// Makes Text the string shown wherever the object is formatted or listed without a
        /// template.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Compares only the first character of RootDirectory with the first character of the
        /// system directory, ignoring case, so a root of "c:\" matches a system directory that
        /// starts with "C:".
        /// </summary>
        public bool IsSystemPartition
        {
            get
            {
                string drive = this.RootDirectory.Substring(0, 1);
                string system = Environment.SystemDirectory.Substring(0, 1);
                return string.Equals(drive, system, StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }

    /// <summary>
    /// Adds a write flag to the drive description; everything else is inherited.
    /// </summary>
    public class SCSIDeviceInfo : DeviceInfo
    {
        public bool IsWriteable
        {
            set;
            get;
        }
    }
}
