namespace Ellemex.DeviceManagerLibrary
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using DeviceConnectorLib;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmBasics;

    /// <summary>
    /// Describes one device volume: space, media counts and sizes, and identity by Uri. Only
    /// VolumeCapacityDescription raises PropertyChanged.
    /// </summary>
    public class VolumeInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Seriazlized volume capacity description.
        /// </summary>
        private string volumeCapacityDescription;

        /// <summary>
        /// Volume Info Type.
        /// </summary>
        private NMDevVolumeType volumeInfoType;

        /// <summary>
        /// Value indicating whether the volume is writable.
        /// </summary>
        private bool isWritable;

        /// <summary>
        /// Gets a value indicating whether the volume is an external hard disk
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool IsOnExternalHardDisk
        {
            get
            {
                try
                {
                    // Any failure, such as a null or unmappable Uri, is traced and reported as
                    // false. Only a Fixed drive type gives true.
                    Uri uri = VolumeIdPathMapper.TranslateToFileUri(this.Uri);
                    DriveInfo info = new DriveInfo(uri.LocalPath);
                    return info.DriveType == DriveType.Fixed;
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the total space.
        /// </summary>
        /// <value>The total space.</value>
        public long TotalSpace { get; set; }

        /// <summary>
        /// Gets or sets the free space.
        /// </summary>
        /// <value>The free space.</value>
        public long FreeSpace { get; set; }

        /// <summary>
        /// Gets or sets the volume description.
        /// </summary>
        public string VolumeDescription { get; set; }

        /// <summary>
        /// Gets or sets the volume capacity description.
        /// </summary>
        public string VolumeCapacityDescription
        {
            get { return this.volumeCapacityDescription; }
            set
            {
                this.volumeCapacityDescription = value;
                this.ReportPropertyChanged("VolumeCapacityDescription");
            }
        }

        /// <summary>
        /// Gets or sets the volume name.
        /// </summary>
        public string VolumeName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a device fixed memory.
        /// </summary>
        public bool IsDeviceFixedMemory { get; set; }

        /// <summary>
        /// Gets or sets the PK drive.
        /// </summary>
        /// <value>The PK drive.</value>
        public long PKDrive { get; set; }

        /// <summary>
        /// Gets or sets the count of image files.
        /// </summary>
        /// <value>The count of image files.</value>
        public long ImageFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the count of music files.
        /// </summary>
        /// <value>The count of music files.</value>
        public long MusicFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the count of video files.
        /// </summary>
        /// <value>The count of video files.</value>
        public long VideoFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the size of image files.
        /// </summary>
        /// <value>The size of image files.</value>
        public long ImageFilesSize { get; set; }

        /// <summary>
        /// Gets or sets the size of music files.
        /// </summary>
        /// <value>The size of music files.</value>
        public long MusicFilesSize { get; set; }

        /// <summary>
        /// Gets or sets the size of video files.
        /// </summary>
        /// <value>The size of video files.</value>
        public long VideoFilesSize { get; set; }

        /// <summary>
        /// Gets the size of other files.
        /// </summary>
        public long OtherFilesSize
        {
            // What is left after media files and free space. For example, total 100, images 20,
            // music 10, video 30 and free 25 give 15. The result is negative when the parts exceed
            // the total, and an OverflowException is thrown only if the arithmetic overflows.
            get { return checked(this.TotalSpace - this.ImageFilesSize - this.MusicFilesSize - this.VideoFilesSize - this.FreeSpace); }
        }

        /// <summary>
        /// Gets or sets the Uri.
        /// </summary>
        public Uri Uri { get; set; }

        /// <summary>
        /// Gets or sets Path to be used in shell operation
        /// </summary>
        public Uri FilePath { get; set; }

        /// <summary>
        /// Gets or sets the Volume Info Type.
        /// </summary>
        public NMDevVolumeType VolumeInfoType
        {
            get
            {
                return this.volumeInfoType;
            }

            internal set
            {
                this.volumeInfoType = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the volume is writable.
        /// </summary>
        public bool IsWritable
        {
            get
            {
                return this.isWritable;
            }

            internal set
            {
                this.isWritable = value;
            }
        }

        /// <summary>
        /// Gets or sets the volume display.
        /// </summary>
        /// <value>The volume display.</value>
        public string VolumeDisplayName { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void ReportPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Uri's == operator compares values, and two null Uris are equal.
        /// </summary>
        public bool Equals(Uri uri)
        {
            return this.Uri == uri;
        }

        public override bool Equals(object obj)
        {
            VolumeInfo other = obj as VolumeInfo;
            if (other == null)
            {
                return false;
            }

            // The other object is already typed VolumeInfo, so this calls the typed overload that
            // compares by Uri.
            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            return this.Uri == null ? 0 : this.Uri.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="VolumeInfo"/> is equal to the current <see cref="VolumeInfo"/>.
        /// </summary>
        /// <param name="volumeInfo">The <see cref="VolumeInfo"/> to compare with the current <see cref="VolumeInfo"/>.</param>
        /// <returns><c>True</c> if the specified <see cref="VolumeInfo"/> is equal to the current <see cref="VolumeInfo"/>; otherwise, <c>false</c>.</returns>
        public bool Equals(VolumeInfo volumeInfo)
        {
            if (volumeInfo == null)
            {
                // A null argument throws here, while Equals(object) returns false for null.
                throw new ArgumentNullException("volumeInfo");
            }

            return this.Uri == volumeInfo.Uri;
        }
    }
}
