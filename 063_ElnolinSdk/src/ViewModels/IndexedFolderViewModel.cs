/*
 * Wraps an IndexedFolder for binding. It derives a display name, an icon resource path and a
 * display path from the folder path and its connection state. It also exposes per-media-kind scan
 * flags that write through to the folder and toggle local change markers. The constructor
 * subscribes to the folder's PropertyChanged and re-raises selected changes as this object's own
 * notifications, some posted through the dispatcher. Dispose unsubscribes and clears the folder,
 * after which members that dereference IndexedFolder directly throw. Ordering, equality, hashing
 * and ToString all delegate to the wrapped folder.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.ViewModels
{
    public class IndexedFolderViewModel : NotifyPropertyChangedImplementation, IComparable, IComparable<IndexedFolderViewModel>, IEquatable<IndexedFolderViewModel>, IDisposable
    {
        /// <summary>
        /// Each of these five markers is flipped, not set, on every write of its kind, so a second
        /// write of the same kind undoes the first. IsKindChanged ORs all five, and its setter
        /// overwrites all five.
        /// </summary>
        private bool isVideoChanged;
        private bool isPictureChanged;
        private bool isMusicChanged;
        private bool isTVShowChanged;
        private bool isMovieChanged;

        /// <summary>
        /// indexedFolder may be null. In that case nothing is subscribed, IsConnected reports true,
        /// and IsHidden and the scan getters report false.
        /// </summary>
        public IndexedFolderViewModel(IndexedFolder indexedFolder)
        {
            IndexedFolder = indexedFolder;
            if (IndexedFolder != null)
                IndexedFolder.PropertyChanged += indexedFolder_PropertyChanged;
        }

        public IndexedFolder IndexedFolder { get; private set; }

        public string DisplayName
        {
            get
            {
                string folderPath = IndexedFolder.FolderPath;
                string drive = Path.GetPathRoot(folderPath);
                // A path equal to its own root (case-insensitive, current culture) is treated as a
                // whole drive, for example "D:\". A UNC root starting with "\\" is excluded.
                // "D:\Music" has the root "D:\", so it takes the folder branches below.
                if (string.Compare(folderPath, drive, StringComparison.CurrentCultureIgnoreCase) == 0 && !(drive.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase)))
                {
                    if (IsConnected)
                    {
                        // The DriveInfo is built from the first character of the root, the drive
                        // letter.
                        var driveInfo = new DriveInfo(drive.Substring(0, 1));
                        // A connected drive with no label shows a localized drive-type name;
                        // otherwise it shows its label.
                        if (string.IsNullOrEmpty(driveInfo.VolumeLabel))
                        {
                            switch (driveInfo.DriveType)
                            {
                                case System.IO.DriveType.CDRom:
                                    return Strings.IDS_OPTIONDLG_DRIVETYPE_CDROM;
                                case System.IO.DriveType.Fixed:
                                    return Strings.IDS_OPTIONDLG_DRIVETYPE_FIXED;
                                case System.IO.DriveType.Network:
                                    return Strings.IDS_OPTIONDLG_DRIVETYPE_NETWORK;
                                case System.IO.DriveType.Ram:
                                    return Strings.IDS_OPTIONDLG_DRIVETYPE_RAM;
                                case System.IO.DriveType.Removable:
                                    return Strings.IDS_OPTIONDLG_DRIVETYPE_REMOVABLE;
                                default:
                                    return Strings.IDS_OPTIONDLG_DRIVETYPE_UNKNOWN;
                            }
                        }
                        else
                            return driveInfo.VolumeLabel;
                    }
                    else
                    {
                        // For a disconnected drive, the stored volume label is used, falling back
                        // to the raw path when it is empty.
                        var volumeLabel = IndexedFolder.VolumeLabel;
                        if (string.IsNullOrEmpty(volumeLabel))
                            return folderPath;
                        else
                            return volumeLabel;
                    }

                }
                else if (string.IsNullOrEmpty(folderPath))
                {
                    return string.Empty;
                }
                else if (IsConnected)
                {
                    // A connected folder gets its name from the shell's localized folder name.
                    return ShellHelper.GetLocalizedFolderName(folderPath);
                }
                else
                {
                    // For "D:\Music\Rock\", GetDirectoryName gives "D:\Music\Rock", so the result
                    // is "Rock". Without the trailing separator the same steps yield "Music".
                    return Path.GetFileName(Path.GetDirectoryName(folderPath));
                }
            }
        }

        public string DisplayIcon
        {
            get
            {
                string folderPath = IndexedFolder.FolderPath;
                string drive = Path.GetPathRoot(folderPath);
                // This is the same whole-drive test as in DisplayName.
                if (string.Compare(folderPath, drive, StringComparison.CurrentCultureIgnoreCase) == 0 && !(drive.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase)))
                {
                    if (IsConnected)
                    {
                        // A connected removable drive gets the USB icon; every other drive type
                        // gets the plain drive icon.
                        var driveInfo = new DriveInfo(drive.Substring(0, 1));
                        switch (driveInfo.DriveType)
                        {
                            case System.IO.DriveType.Removable:
                                return @"/MediaHub.Core;Component/Resources/Icons/drive_usb_normal_16.png";
                            default:
                                return @"/MediaHub.Core;Component/Resources/Icons/drive_normal_16.png";
                        }
                    }
                    else
                    {
                        // For a disconnected drive, the stored volume is read through the local
                        // library. Its "NMDS.Vid.DriveType" property picks the disabled icon: only
                        // "drv_removable" gets the USB variant. Any other value, and a null
                        // volume, use the plain disabled drive icon.
                        var result = MediaLibraries.LocalLibrary.Invoke(mediaLibrary => IndexedFolder.Drive.Volume);
                        if (result != null)
                        {
                            switch (result.GetPropertyValue("NMDS.Vid.DriveType"))
                            {
                                case "drv_removable":
                                    return @"/MediaHub.Core;Component/Resources/Icons/drive_usb_disabled_16.png";
                                case "drv_fixed":
                                    return @"/MediaHub.Core;Component/Resources/Icons/drive_disabled_16.png";
                                default:
                                    return @"/MediaHub.Core;Component/Resources/Icons/drive_disabled_16.png";
                            }
                        }
                        else
                        {
                            return @"/MediaHub.Core;Component/Resources/Icons/drive_disabled_16.png";
                        }
                    }
                }
                else
                {
                    // Folders only switch between the enabled and disabled icon according to
                    // IsConnected.
                    if (!IsConnected)
                    {
                        return @"/MediaHub.Core;Component/Resources/Icons/folder_disable_16.png";
                    }
                    else
                    {
                        return @"/MediaHub.Core;Component/Resources/Icons/folder_normal_16.png";
                    }
                }
            }
        }

        public string DisplayPath
        {
            get
            {
                // The result leaves the lambda through this captured local, which starts empty.
                string folderPath = string.Empty;
                MediaLibraries.LocalLibrary.Invoke(mediaLibary =>
                {
                    // A non-empty LocalPath is preferred over FolderPath. Connected paths are
                    // passed through the shell for localization; disconnected ones are returned
                    // unchanged.
                    if (IndexedFolder.IsConnected)
                    {
                        if (IndexedFolder.LocalPath.IsNullOrEmpty())
                        {
                            folderPath = ShellHelper.GetLocalizedFolderPath(IndexedFolder.FolderPath);
                            return;
                        }
                        else
                        {
                            folderPath = ShellHelper.GetLocalizedFolderPath(IndexedFolder.LocalPath);
                            return;
                        }
                    }
                    else if (IndexedFolder.LocalPath.IsNullOrEmpty())
                    {
                        folderPath = IndexedFolder.FolderPath;
                        return;
                    }
                    else
                    {
                        folderPath = IndexedFolder.LocalPath;
                        return;
                    }
                });
                return folderPath;
            }
        }

        public bool IsConnected
        {
            // A null folder counts as connected. Otherwise the folder's flag is read through the
            // local library.
            get { return IndexedFolder == null || MediaLibraries.LocalLibrary.Invoke(mediaLibrary => IndexedFolder.IsConnected); }
        }

        public bool IsHidden
        {
            get
            {
                return IndexedFolder != null && IndexedFolder.IsHidden;
            }
        }

        public bool IsMusicScanned
        {
            get
            {
                return IsMediaKindScanned(MediaKind.Music);
            }
            set
            {
                // The setter writes both the string and the enum form, but the getter reads only
                // the enum form. Only the enum call flips isMusicChanged, because the string
                // overload tracks video kinds only.
                SetMediaKindScanned("music", value);
                SetMediaKindScanned(MediaKind.Music, value);
                ReportPropertyChanged("IsMusicScanned");
            }
        }

        public bool IsVideoScanned
        {
            get
            {
                // The video kinds are read and written only through their string forms.
                return IsMediaKindScanned("video");
            }
            set
            {
                SetMediaKindScanned("video", value);
                ReportPropertyChanged("IsVideoScanned");
            }
        }

        public bool IsPictureScanned
        {
            get
            {
                return IsMediaKindScanned(MediaKind.Picture);
            }
            set
            {
                SetMediaKindScanned("picture", value);
                SetMediaKindScanned(MediaKind.Picture, value);
                ReportPropertyChanged("IsPictureScanned");
            }
        }

        public bool IsVideoTVShowScanned
        {
            get
            {
                return IsMediaKindScanned("video/tvshow");
            }
            set
            {
                SetMediaKindScanned("video/tvshow", value);
                ReportPropertyChanged("IsVideoTVShowScanned");
            }
        }

        public bool IsVideoMovieScanned
        {
            get
            {
                return IsMediaKindScanned("video/movie");
            }
            set
            {
                SetMediaKindScanned("video/movie", value);
                ReportPropertyChanged("IsVideoMovieScanned");
            }
        }

        public bool IsVideoTypeScanned
        {
            get
            {
                // This is true when any of the three video string kinds is scanned.
                return IsVideoTVShowScanned || IsVideoScanned || IsVideoMovieScanned;
            }
            set
            {
                // Writes the enum Video kind, then sets the sub-kinds so that a true value leaves
                // only plain "video" on and a false value turns all three off. Each nested setter
                // raises its own notification. isVideoChanged flips once here and once through the
                // "video" write, so one assignment leaves it as it was.
                SetMediaKindScanned(MediaKind.Video, value);
                if (value == true)
                {
                    IsVideoTVShowScanned = false;
                    IsVideoScanned = true;
                    IsVideoMovieScanned = false;
                }
                else
                {
                    IsVideoTVShowScanned = false;
                    IsVideoScanned = false;
                    IsVideoMovieScanned = false;
                }
                ReportPropertyChanged("IsVideoTypeScanned");
            }
        }

        private bool IsMediaKindScanned(MediaKind mediaKind)
        {
            // With a null folder this returns false instead of throwing.
            return IndexedFolder != null && IndexedFolder.ScannedMediaKinds.Contains(mediaKind);
        }

        private bool IsMediaKindScanned(string mediaKind)
        {
            return IndexedFolder != null && IndexedFolder.ScannedMediaKindsStrings.Contains(mediaKind);
        }

        private void SetMediaKindScanned(MediaKind mediaKind, bool isScanned)
        {
            if (IndexedFolder != null)
            {
                // The value is forwarded first. Then only Video, Picture and Music flip a marker;
                // other kinds just write through.
                IndexedFolder.SetMediaKindScanned(mediaKind, isScanned);
                if (mediaKind == MediaKind.Video)
                    isVideoChanged = !isVideoChanged;
                if (mediaKind == MediaKind.Picture)
                    isPictureChanged = !isPictureChanged;
                if (mediaKind == MediaKind.Music)
                    isMusicChanged = !isMusicChanged;
            }
        }

        private void SetMediaKindScanned(string mediaKind, bool isScanned)
        {
            if (IndexedFolder != null)
            {
                // Only "video", "video/tvshow" and "video/movie" flip markers, so "music" and
                // "picture" write through without touching any flag.
                IndexedFolder.SetMediaKindScannedStrings(mediaKind, isScanned);
                if (mediaKind == "video")
                    isVideoChanged = !isVideoChanged;
                if (mediaKind == "video/tvshow")
                    isTVShowChanged = !isTVShowChanged;
                if (mediaKind == "video/movie")
                    isMovieChanged = !isMovieChanged;
            }
        }

        public bool IsKindChanged
        {
            get { return (isPictureChanged || isVideoChanged || isMusicChanged || isMovieChanged || isTVShowChanged); }
            // Assigning false clears every marker and assigning true sets every one, whatever
            // their toggle history.
            set { isPictureChanged = isVideoChanged = isMusicChanged = isTVShowChanged = isMovieChanged = value; }
        }

        private void ReportPropertyChangedOnUiThread(string propertyName)
        {
            // BeginInvoke queues the notification on the dispatcher's thread and returns without
            // waiting for it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ReportPropertyChanged(propertyName);
            }));
        }

        /// <summary>
        /// Attached to IndexedFolder.PropertyChanged in the constructor and removed in Dispose.
        /// </summary>
        private void indexedFolder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Drive, FolderName and Path changes raise a batch of names synchronously on the
            // calling thread. IsHidden and State are posted through the dispatcher. All other
            // names are ignored.
            switch (e.PropertyName)
            {
                case "Drive":
                case "FolderName":
                case "Path":
                    this.ReportPropertyChanged("DisplayName", "DrivePart", "FolderPart", "IsConnected", "Path", "VolumeId");
                    break;
                case "IsHidden":
                    this.ReportPropertyChangedOnUiThread("IsHidden");
                    break;
                case "State":
                    this.ReportPropertyChangedOnUiThread("State");
                    break;
            }
        }

        public int CompareTo(object obj)
        {
            // A null or non-view-model argument becomes null here, so the result is 1.
            return CompareTo(obj as IndexedFolderViewModel);
        }

        public int CompareTo(IndexedFolderViewModel other)
        {
            // A null argument sorts before any instance. Otherwise the wrapped folders decide the
            // order.
            if (other == null) return 1;
            return IndexedFolder.CompareTo(other.IndexedFolder);
        }

        public bool Equals(IndexedFolderViewModel other)
        {
            // Equality is a zero comparison, so two wrappers around folders that compare equal are
            // equal.
            return CompareTo(other) == 0;
        }

        private void Dispose(bool disposing)
        {
            // Nulling IndexedFolder makes a second Dispose call do nothing.
            if (disposing && IndexedFolder != null)
            {
                IndexedFolder.PropertyChanged -= indexedFolder_PropertyChanged;
                IndexedFolder = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override bool Equals(object obj)
        {
            // An argument that is not a view model compares as 1, so this returns false.
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            // The hash comes from the folder, so it throws once the object has been disposed.
            return IndexedFolder.GetHashCode();
        }

        public override string ToString()
        {
            return IndexedFolder.ToString();
        }

        #region Operators

        public static bool operator ==(IndexedFolderViewModel left, IndexedFolderViewModel right)
        {
            // Casting to object avoids recursing into this operator.
            bool isLeftNull = (object)left == null, isRightNull = (object)right == null;
            if (isLeftNull && isRightNull)
            {
                return true;
            }
            else if (isLeftNull && !isRightNull || !isLeftNull && isRightNull)
            {
                return false;
            }
            else
            {
                // Both sides are non-null here, so the instance comparison decides.
                return left.CompareTo(right) == 0;
            }
        }

        public static bool operator !=(IndexedFolderViewModel left, IndexedFolderViewModel right)
        {
            return !(left == right);
        }

        public static bool operator <(IndexedFolderViewModel left, IndexedFolderViewModel right)
        {
            // A null left operand throws. A null right operand is accepted and compares as 1, so
            // any instance is greater than null.
            if (left == null) throw new ArgumentNullException("left");
            return left.CompareTo(right) < 0;
        }

        public static bool operator >(IndexedFolderViewModel left, IndexedFolderViewModel right)
        {
            if (left == null) throw new ArgumentNullException("left");
            return left.CompareTo(right) > 0;
        }

        #endregion
    }
}
