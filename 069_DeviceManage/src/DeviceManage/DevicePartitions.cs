/*
 * Holds one volume's drive letter, label, volume number, file system, byte sizes and write flags,
 * and derives display strings and a status from them. Size strings come from
 * Utility.CoverterCapacityToString and fall back to an empty string when it returns null. Status,
 * IsVolumeFull and IsVolumeLowSpace are recomputed on every read from FreeSpace, TotalSpace and
 * IsReadOnlySet, unless a status has been stored explicitly. IsSame compares property by property
 * against another IDevicePartitions, and ToString gives a one-line summary.
 */
using BackItUp.NLogger;
using System.Management;

namespace DeviceManage
{
    using BackItUp.NLogger;
    using DeviceManage.Helper;
    using Microsoft.Win32;
    using System.Management;
    using System.Windows;

    public class DevicePartitions : IDevicePartitions
    {
        private string _driveLetter = null;
        public string DriveLetter
        {
            get
            {
                return _driveLetter;
            }
            set
            {
                // Each setter in this class checks for inequality before assigning; since no
                // change notification is raised, the check only skips a redundant write.
                if (_driveLetter != value)
                {
                    _driveLetter = value;
                }
            }
        }

        public string VolumeName { get; set; }

        private long _volumeNumber;
        public long VolumeNumber
        {
            get
            {
                return _volumeNumber;
            }
            set
            {
                if (_volumeNumber != value)
                {
                    _volumeNumber = value;
                }
            }
        }

        private string _fileSystem = null;
        public string FileSystem
        {
            get
            {
                return _fileSystem;
            }
            set
            {
                if (_fileSystem != value)
                {
                    _fileSystem = value;
                }
            }
        }

        private ulong _totalSpace;
        public ulong TotalSpace
        {
            get
            {
                return _totalSpace;
            }
            set
            {
                if (_totalSpace != value)
                {
                    _totalSpace = value;
                }
            }
        }

        private ulong _usedSpace;
        public ulong UsedSpace
        {
            get
            {
                return _usedSpace;
            }
            set
            {
                if (_usedSpace != value)
                {
                    _usedSpace = value;
                }
            }
        }

        private ulong _freeSpace;
        public ulong FreeSpace
        {
            get
            {
                return _freeSpace;
            }
            set
            {
                if (_freeSpace != value)
                {
                    _freeSpace = value;
                }
            }
        }

        public string TotalSpaceString
        {
            get
            {
                var sizeString = Utility.CoverterCapacityToString(this.TotalSpace, false);
                return sizeString ?? string.Empty;
            }
            // Assigned values are discarded; every read recomputes the string from TotalSpace, and
            // the same holds for the free and used space strings.
            set
            {
            }
        }
        public string FreeSpaceString
        {
            get
            {
                var sizeString = Utility.CoverterCapacityToString(this.FreeSpace, false);
                return sizeString ?? string.Empty;
            }
            set
            {
            }
        }
        public string UsedSpaceString
        {
            get
            {
                var sizeString = Utility.CoverterCapacityToString(this.UsedSpace, false);
                return sizeString ?? string.Empty;
            }
            set
            {
            }
        }
        public bool IsWritable { get; set; }
        public bool IsReadOnlySet { get; set; }

        /// <summary>
        /// A stored value other than VolumeStatus.Invalid overrides the computed status that Status
        /// would otherwise return.
        /// </summary>
        public VolumeStatus _status;
        public VolumeStatus Status
        {
            get
            {
                var status = this._status;
                // Status is derived in a fixed order: the stored status, then the read-only flag,
                // then free space. Example: with _status Invalid, IsReadOnlySet false and
                // FreeSpace 52,428,800 bytes (50 MiB), the free space is at most 104,857,600, so
                // Full is returned.
                if (status != VolumeStatus.Invalid)
                {
                    return status;
                }

                if (this.IsReadOnlySet)
                {
                    return VolumeStatus.Readonly;
                }

                // 104857600 bytes is 100 MiB (100 × 1024 × 1024), the same threshold that
                // IsVolumeFull uses.
                if (this.FreeSpace <= 104857600UL) // Just 100MB Left
                {
                    return VolumeStatus.Full;
                }

                return VolumeStatus.Normal;
            }
            set
            {
                if (this._status != value)
                {
                    this._status = value;
                }
            }
        }
        public bool IsVolumeLowSpace
        {
            get
            {
                if (IsVolumeFull)
                {
                    return true;
                }
                // TotalSpace * 0.1 is a double, so FreeSpace is compared as a double against 10%
                // of the total. Example: a TotalSpace of 500 GB gives a 50 GB limit, so a
                // FreeSpace of 40 GB returns true even though it is well above the 100 MiB full
                // threshold.
                var per = this.TotalSpace * 0.1;
                if (this.FreeSpace <= per)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsVolumeFull
        {
            get
            {
                if (this.FreeSpace <= 104857600UL) // Just 100MB Left
                {
                    return true;
                }
                return false;
            }
        }

        public string LowSpaceLimitString
        {
            get
            {
                // Formats the same 10% limit that IsVolumeLowSpace compares against.
                var sizeString = Utility.CoverterCapacityToString(this.TotalSpace * 0.1, false);
                return sizeString ?? string.Empty;
            }
        }

        public bool IsValid
        {
            get
            {
                // Always true for this class, so the IsValid check in IsSame can only fail when
                // compareOne is another implementation.
                return true;
            }
        }


        public bool IsSame(IDevicePartitions compareOne)
        {
            // Returns false at the first property that differs; compareOne is read without a null
            // check, so it must not be null.
            if (this.IsWritable != compareOne.IsWritable)
                return false;
            if (this.IsReadOnlySet != compareOne.IsReadOnlySet)
                return false;
            if (this.DriveLetter != compareOne.DriveLetter)
                return false;
            // The label is compared not with compareOne.VolumeName but with a fresh
            // Utility.GetVolumeName lookup for compareOne's drive letter, so it reflects the label
            // at the time of the call.
            if (this.VolumeName != Utility.GetVolumeName(compareOne.DriveLetter))
                return false;
            if (this.VolumeNumber != compareOne.VolumeNumber)
                return false;
            if (this.FileSystem != compareOne.FileSystem)
                return false;
            if (this.TotalSpace != compareOne.TotalSpace)
                return false;
            if (this.UsedSpace != compareOne.UsedSpace)
                return false;
            if (this.FreeSpace != compareOne.FreeSpace)
                return false;
            // Status, IsVolumeLowSpace, IsVolumeFull and LowSpaceLimitString are derived values,
            // so both sides are compared as they compute now.
            if (this.Status != compareOne.Status)
                return false;
            if (this.IsVolumeLowSpace != compareOne.IsVolumeLowSpace)
                return false;
            if (this.IsVolumeFull != compareOne.IsVolumeFull)
                return false;
            if (this.LowSpaceLimitString != compareOne.LowSpaceLimitString)
                return false;
            if (this.IsValid != compareOne.IsValid)
                return false;

            return true;
        }

        public override string ToString()
        {
            // VolumeNumber is shown in hex through Utility.Int64ToHexString, while FreeSpace and
            // TotalSpace are printed as raw byte counts.
            return string.Format("Drive: {0}, Volume name: {1}, Volume number: {2}, FreeSpace: {3}, TotalSpace: {4}, VolumeStatus: {5}", DriveLetter, VolumeName, Utility.Int64ToHexString(VolumeNumber), FreeSpace, TotalSpace, Status);
        }
    }
}
