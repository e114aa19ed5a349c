using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Describes a volume by the properties that tell it apart from other volumes (serial number,
    /// label, file system, size) and by the root it was mounted at when described. Two descriptors
    /// of the same volume match even when its drive letter has changed.
    /// </summary>
    public class VolumeDescriptor : IVolumeDescriptor
    {
        public const string RootPathProperty = "NMDS.Vid.RootPath";
        public const string SerialNumberProperty = "NMDS.Vid.SerialNumber";
        public const string LabelProperty = "NMDS.Vid.Label";
        public const string FormatProperty = "NMDS.Vid.Format";
        public const string SizeProperty = "NMDS.Vid.Size";
        public const string PerfectIdentificatorProperty = "NMDS.Vid.PerfectIdentificator";

        private readonly SortedDictionary<string, string> properties = new SortedDictionary<string, string>(StringComparer.Ordinal);

        private VolumeDescriptor()
        {
        }

        /// <summary>
        /// Describes the volume that holds the drive name ("E:", "E:\", a path or a file or device URI;
        /// a device that is mounted nowhere is described by its root address).
        /// Throws ArgumentException when no root can be found in the name.
        /// </summary>
        public static VolumeDescriptor FromDriveName(string driveName)
        {
            string root = GetRoot(driveName);
            if (root == null)
            {
                throw new ArgumentException("No volume root in '" + driveName + "'", "driveName");
            }

            var descriptor = new VolumeDescriptor();
            descriptor.properties[RootPathProperty] = root;
            // What tells the volume from any other: its serial number, else its label, format and size;
            // a volume that is not mounted, its root.
            descriptor.properties[PerfectIdentificatorProperty] = root;
            try
            {
                var drive = new DriveInfo(root);
                if (drive.IsReady)
                {
                    descriptor.properties[LabelProperty] = drive.VolumeLabel ?? string.Empty;
                    descriptor.properties[FormatProperty] = drive.DriveFormat ?? string.Empty;
                    descriptor.properties[SizeProperty] = drive.TotalSize.ToString(CultureInfo.InvariantCulture);
                    string serial = TryGetSerialNumber(root);
                    if (serial != null)
                    {
                        descriptor.properties[SerialNumberProperty] = serial;
                    }

                    descriptor.properties[PerfectIdentificatorProperty] = serial ?? string.Join(";",
                        Uri.EscapeDataString(descriptor.properties[LabelProperty]),
                        Uri.EscapeDataString(descriptor.properties[FormatProperty]),
                        descriptor.properties[SizeProperty]);
                }
            }
            catch (Exception ex)
            {
                // A volume that is not mounted is described by its root alone.
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }

            return descriptor;
        }

        /// <summary>
        /// As FromDriveName, but null when no root can be found in the name.
        /// </summary>
        public static VolumeDescriptor TryFromDriveName(string driveName)
        {
            return GetRoot(driveName) == null ? null : FromDriveName(driveName);
        }

        public static VolumeDescriptor Deserialize(string serialized)
        {
            if (serialized == null)
            {
                throw new ArgumentNullException("serialized");
            }

            var descriptor = new VolumeDescriptor();
            foreach (var pair in serialized.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals <= 0)
                {
                    throw new FormatException("Not a serialized volume descriptor: " + serialized);
                }

                descriptor.properties[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
            }

            return descriptor;
        }

        public string VolumeLabel
        {
            get { return GetPropertyValue(LabelProperty); }
        }

        public string Serialize()
        {
            var text = new StringBuilder();
            foreach (var property in properties)
            {
                text.Append(Uri.EscapeDataString(property.Key)).Append('=').Append(Uri.EscapeDataString(property.Value)).Append(';');
            }

            return text.ToString();
        }

        public string GetPropertyValue(string propertyName)
        {
            string value;
            return propertyName != null && properties.TryGetValue(propertyName, out value) ? value : null;
        }

        /// <summary>
        /// 0 when the other descriptor is of another volume (an identifying property that both
        /// have differs); else the number of properties both have alike, the serial number counting most.
        /// </summary>
        public int CompareTo(IVolumeDescriptor other)
        {
            if (other == null)
            {
                return 0;
            }

            int score = 0;
            foreach (var name in new[] { SerialNumberProperty, SizeProperty, LabelProperty, FormatProperty })
            {
                string mine = GetPropertyValue(name);
                string theirs = other.GetPropertyValue(name);
                if (mine == null || theirs == null)
                {
                    continue;
                }

                if (!string.Equals(mine, theirs, StringComparison.OrdinalIgnoreCase))
                {
                    return 0;
                }

                score += name == SerialNumberProperty ? 8 : 2;
            }

            if (string.Equals(GetPropertyValue(RootPathProperty), other.GetPropertyValue(RootPathProperty), StringComparison.OrdinalIgnoreCase))
            {
                score += 1;
            }

            return score;
        }

        /// <summary>
        /// The root where the volume is mounted now: the best matching ready drive, or null.
        /// </summary>
        public static string FindRootPath(IVolumeDescriptor volume)
        {
            if (volume == null)
            {
                return null;
            }

            string best = null;
            int bestScore = 0;
            foreach (var drive in DriveInfo.GetDrives())
            {
                VolumeDescriptor candidate;
                try
                {
                    if (!drive.IsReady)
                    {
                        continue;
                    }

                    candidate = FromDriveName(drive.Name);
                }
                catch (Exception)
                {
                    continue;
                }

                // A descriptor that knows only its root matches nothing but that root.
                int score = volume.CompareTo(candidate);
                if (score > bestScore && (score > 1 || HasOnlyRoot(volume)))
                {
                    best = candidate.GetPropertyValue(RootPathProperty);
                    bestScore = score;
                }
            }

            return best;
        }

        public override string ToString()
        {
            return Serialize();
        }

        private static bool HasOnlyRoot(IVolumeDescriptor volume)
        {
            return volume.GetPropertyValue(SerialNumberProperty) == null && volume.GetPropertyValue(SizeProperty) == null;
        }

        private static string GetRoot(string driveName)
        {
            if (string.IsNullOrEmpty(driveName))
            {
                return null;
            }

            string path = driveName;
            Uri uri;
            if (driveName.Length > 3 && Uri.TryCreate(driveName, UriKind.Absolute, out uri))
            {
                Uri fileUri = VolumeIdPathMapper.TranslateToFileUri(uri);
                if (fileUri == null)
                {
                    return VolumeIdPathMapper.GetRootPath(uri);
                }

                path = fileUri.LocalPath;
            }
            else if (driveName.Length == 2 && driveName[1] == ':')
            {
                path = driveName + Path.DirectorySeparatorChar;
            }

            string root;
            try
            {
                root = Path.GetPathRoot(path);
            }
            catch (ArgumentException)
            {
                return null;
            }

            return string.IsNullOrEmpty(root) ? null : root.ToUpperInvariant();
        }

        private static string TryGetSerialNumber(string root)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return null;
            }

            uint serial, maxComponentLength, flags;
            if (!GetVolumeInformation(root, null, 0, out serial, out maxComponentLength, out flags, null, 0))
            {
                return null;
            }

            return serial.ToString("X8", CultureInfo.InvariantCulture);
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize,
            out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags,
            StringBuilder fileSystemNameBuffer, int fileSystemNameSize);
    }
}
