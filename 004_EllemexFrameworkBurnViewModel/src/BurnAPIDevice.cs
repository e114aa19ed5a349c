using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows;

namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// Capability flags have internal setters and are fixed by the provider. The disc and drive
    /// status are dependency properties so that bindings and BurnContext can observe them.
    /// </summary>
    public class OpticalDevice : DependencyObject
    {
        /// <summary>
        /// Media change modes during testLoading a disc.
        /// </summary>
        public enum MediaChangeMode
        {
            Inserted,
            Ejected
        };

        #region public properties
        /// <summary>
        /// Gets or sets if this device is read-only.
        /// </summary>
        /// <value>True if this device is read-only.</value>
        public Boolean IsReadOnly { get; internal set; }

        /// <summary>
        /// Gets or sets if this device is a recorder.
        /// </summary>
        /// <value>True if this device is a recorder.</value>
        public Boolean IsRecorder { get; internal set; }

        /// <summary>
        /// Gets or sets if this device is a DVD recorder.
        /// </summary>
        /// <value>True if this device is a DVD recorder.</value>
        public Boolean IsDVDRecorder { get; internal set; }

        /// <summary>
        /// Gets or sets if this device is a BD recorder.
        /// </summary>
        /// <value>True if this device is a BD recorder.</value>
        public Boolean IsBDRecorder { get; internal set; }

        public bool IsImageRecorder{ get; internal set; }

        /// <summary>
        /// Sets the recorder types.
        /// </summary>
        /// <param name="ReadOnly">The value for "read only".</param>
        /// <param name="Recorder">The value for "CD recorder".</param>
        /// <param name="DVDRecorder">The value for "DVD recorder".</param>
        /// <param name="BDRecorder">The value for "BD recorder".</param>
        public void SetRecorderType(System.Nullable<Boolean> ReadOnly, System.Nullable<Boolean> Recorder, 
            System.Nullable<Boolean> DVDRecorder, System.Nullable<Boolean> BDRecorder)
        {
            // A null argument leaves that flag unchanged, so callers can update a single
            // capability.
            if (ReadOnly.HasValue)  IsReadOnly = ReadOnly.Value;
            if (Recorder.HasValue)  IsRecorder = Recorder.Value;
            if (DVDRecorder.HasValue) IsDVDRecorder = DVDRecorder.Value;
            if (BDRecorder.HasValue) IsBDRecorder = BDRecorder.Value;
        }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public String ProductName { get; set; }

        /// <summary>
        /// Gets or sets the name of the vendor.
        /// </summary>
        /// <value>The name of the vendor.</value>
        public String VendorName { get; set; }

        /// <summary>
        /// Gets or sets the name of the bus driver.
        /// </summary>
        /// <value>The name of the bus driver</value>
        public String BusName { get; set; }

        /// <summary>
        /// Gets or sets the unique device ID.
        /// </summary>
        /// <value>The unique device ID.</value>
        public String DeviceID { get; set; }

        /// <summary>
        /// Gets or sets the drive letter.
        /// </summary>
        /// <value>The drive letter.</value>
        public char DriveLetter { get; set; }

        /// <summary>
        /// Gets or sets the mount point for the device.
        /// </summary>
        /// <remarks>The mount point is only used when no drive letter has been assigned.</remarks>
        public String MountPoint { get; set; }

        /// <summary>
        /// Preference order: a mount point longer than one character, then the drive letter, then
        /// the sort index. For example, DriveLetter 'E' with an empty MountPoint gives "E:\\".
        /// MountPoint must not be null, otherwise this throws.
        /// </summary>
        public String UniqueMountID
        {
            get
            {
                string umID = string.Empty;

                // ensuring unambiguous mounting ID (by replacing with sort index)
                if (0 == DriveLetter && MountPoint.Length < 1)
                {
                    // until the cause for ambiguous state is removed, use sort index as unique identifier
                    Trace.TraceWarning("[BurnAPIDevice.UniqueMountPoint] The newly arrived drive is neither mounted to a drive letter, nor to a volume mount point!");
                    // Falls back to the sort index for uniqueness. For example, SortIndex 3 gives
                    // "3:\\".
                    umID = SortIndex + ":\\";
                }
                else if (MountPoint.Length > 1)
                {
                    umID = MountPoint;
                }
                else
                {
                    umID = DriveLetter + ":\\";
                }
 
                return umID;
            }
        }

        /// <summary>
        /// Gets or sets the firmware revision.
        /// </summary>
        /// <value>The firmware revision.</value>
        public String FirmwareRevision { get; set; }

        /// <summary>
        /// Gets or sets the firmware revision date.
        /// </summary>
        /// <value>The firmware revision date.</value>
        public String FirmwareRevisionDate { get; set; }

        public HashSet<MediaType> MediaWriteSupport { get; set; }

        public HashSet<MediaType> MediaReadSupport { get; set; }

        /// <summary>
        /// Gets or sets the sort index.
        /// </summary>
        /// <value>The sort index.</value>
        public float SortIndex { get; set; }
        #endregion

        #region dependency properties
        public static readonly DependencyProperty DiscRecognitionStatusProperty =
            DependencyProperty.Register("DiscRecognitionStatus", typeof(DiscRecognitionStatus), typeof(OpticalDevice),
                                    new UIPropertyMetadata(DiscRecognitionStatus.Analyzing));
        public static readonly DependencyProperty CurrentDiscInDriveProperty =
            DependencyProperty.Register("CurrentDiscInDrive", typeof(OpticalMedia), typeof(OpticalDevice),
                                    new UIPropertyMetadata(null));
        public static readonly DependencyProperty CurrentDriveStatusProperty =
            DependencyProperty.Register("CurrentDriveStatus", typeof(DriveStatus), typeof(OpticalDevice),
                                    new UIPropertyMetadata(DriveStatus.Drive_NoStateInfos));

        public DiscRecognitionStatus DiscRecognitionStatus
        {
            get
            {
                return (DiscRecognitionStatus)GetValue(DiscRecognitionStatusProperty);
            }
            set
            {
                SetValue(DiscRecognitionStatusProperty, value);
            }
        }

        /// <summary>
        /// Gets the current disc inside the drive.
        /// </summary>
        /// <value>The current disc.</value>
        public OpticalMedia CurrentDiscInDrive
        {
            get
            {
                return (OpticalMedia)GetValue(CurrentDiscInDriveProperty);
            }
            set
            {
                SetValue(CurrentDiscInDriveProperty, value);
            }
        }

        /// <summary>
        /// Gets the current drive status.
        /// </summary>
        /// <value>The current drive status.</value>
        public DriveStatus CurrentDriveStatus
        {
            get
            {
                return (DriveStatus)GetValue(CurrentDriveStatusProperty);
            }
            set
            {
                SetValue(CurrentDriveStatusProperty, value);
            }
        }
        #endregion

        public OpticalDevice()
        {
            IsImageRecorder = false;
        }

        public virtual bool LockTray(bool _lock) {
            // The base device cannot lock its tray and reports failure; subclasses override this.
            return false;
        }


    }

    /// <summary>
    /// A virtual recorder that writes to an image file. It claims every capability and every media
    /// type.
    /// </summary>
    public abstract class ImageRecorder : OpticalDevice, IDisposable
    {
        public ImageRecorder() : base()
        {
            IsImageRecorder = true;
            IsBDRecorder = true;
            IsDVDRecorder = true;
            IsRecorder = true;
            IsReadOnly = false;
            ProductName = "Image Recorder";
            VendorName = "Ellemex";
            BusName = "Virtual Device";
            DeviceID = "virtual";
            // '?' is not a real drive letter, so UniqueMountID yields "?:\\" for image recorders.
            DriveLetter = '?';
            MountPoint = "";
            // 27 sorts after the 26 possible drive letters, assuming physical drives are indexed
            // by letter.
            SortIndex = 27f;
            FirmwareRevision = null;

            HashSet<MediaType> supportedMedia = new HashSet<MediaType>();
            foreach (MediaType mediaType in Enum.GetValues(typeof(MediaType)))
            {
                supportedMedia.Add(mediaType);
            }
            this.MediaWriteSupport = supportedMedia;
            // Read and write support share one set instance, so changing one changes the other.
            this.MediaReadSupport = supportedMedia;

            // Always accessible, so BurnEngine reports Success even when only an image recorder
            // exists.
            CurrentDriveStatus = DriveStatus.Drive_Accessible;
        }

        /// <summary>
        /// Destination file name/path where the image should be stored - if temporary recorder is desired, set it to null or string.Empty
        /// </summary>
        public string DestinationImageFileName { get; set; }

        public abstract void MountImage(ICompilation imageCompilation);

        public abstract void Dispose();


    }
}
