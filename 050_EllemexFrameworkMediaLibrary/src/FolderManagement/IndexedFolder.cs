using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.MediaLibrary.FolderManagement.States;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.Repositories;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Ellemex.Framework.MediaLibrary.FolderManagement
{
    /// <summary>
    /// Stands for a whole drive rather than a folder: it carries only the Drive and always reports
    /// the default media kinds.
    /// </summary>
    internal class DeviceIndexedFolder : IIndexedFolder
    {
        internal DeviceIndexedFolder(Drive drive)
        {
            Drive = drive;
        }

        public Drive Drive { get; private set; }

        public IEnumerable<MediaKind> ScannedMediaKinds { get { return FolderConfiguration.DefaultMediaKinds; } }
    }

    public class IndexedFolder : IComparable, IIndexedFolder, IComparable<IndexedFolder>,
                                 IEquatable<IndexedFolder>, IStateSource, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsHidden; it is copied into FolderConfiguration.IsHidden on every
        /// save.
        /// </summary>
        private bool isHidden;
        private string folderPath = string.Empty;
        private string localPath = string.Empty;
        /// <summary>
        /// Volume descriptor of the folder's drive. When it is null, IsValid is false, MediaPath
        /// falls back to the full path, and the comparison and hashing members, which read it
        /// directly, cannot be used.
        /// </summary>
        private IVolumeDescriptor volumeDescriptor;
        /// <summary>
        /// Cache for MediaObjectId, filled on the first read.
        /// </summary>
        private MediaObjectId objectId;

        public const string MediaKindVideo = "video";
        public const string MediaKindMovie = "video/movie";
        public const string MediaKindTVShow = "video/tvshow";
        public const string MediaKindPicture = "picture";
        public const string MediaKindMusic = "music";

        /// <summary>
        /// Cache for MediaPath, built on the first read from volumeDescriptor and folderPath and
        /// kept from then on.
        /// </summary>
        private IMediaPath mediaPathOfFolder;
        /// <summary>
        /// Media type list handed to Init. CreateDummyFolderConfiguration uses it and then resets
        /// it to null, so it only affects the first configuration created.
        /// </summary>
        private string addFolderMediaTypeString = null;

        /// <summary>
        ///   Creates a new indexedFolder.
        /// </summary>
        /// <param name = "folderPath">The folder to atatch to. The folder must not be null, relative and must exist.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public IndexedFolder(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                throw new ArgumentException("Path is null or empty.", "folderPath");
            }

            if(!Path.IsPathRooted(folderPath))
            {
                throw new ArgumentException("Relative paths not allowed.", "folderPath");
            }
            //  Check to see if network path is mapped, if we try to add a network guest folder, then folderpath will be an already existing mapped folder and not the network path straight, so get the name with help from windows API,
            //  So it should identify it as new path and mediaLibrary.ForceDrive(info[1], volumeDescriptor) should also work smooth.
            string networkFolder = string.Empty;
            // DriveInfo throws for paths it cannot treat as a drive, such as UNC paths. The catch
            // leaves networkFolder empty, so the given path is used unchanged.
            try
            {
                DriveInfo driveInfo = new DriveInfo(folderPath);
                if (driveInfo.DriveType == DriveType.Network)
                {
                    networkFolder = GetNetworkPath(folderPath);
                }

            }
            catch (Exception)
            { }
            // Example: with Z: mapped to \\srv\media, Z:\Movies is stored with FolderPath
            // \\srv\media\Movies\ and keeps Z:\Movies as LocalPath. The three default kinds are
            // passed as one comma-separated string.
            if (!networkFolder.IsNullOrEmpty())
            {
                Init(networkFolder, "video,picture,music",folderPath);
            }
            else
            {
                Init(folderPath, "video,picture,music", string.Empty);
            }
            
        }

        /// <summary>
        /// Same validation and mapped-drive handling as the path-only constructor, but the caller's
        /// media type string decides which kinds the dummy configuration scans.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public IndexedFolder(string folderPath, string mediaTypeString)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                throw new ArgumentException("Path is null or empty.", "folderPath");
            }

            if (!Path.IsPathRooted(folderPath))
            {
                throw new ArgumentException("Relative paths not allowed.", "folderPath");
            }
            //  Check to see if network path is mapped, if we try to add a network guest folder, then folderpath will be an already existing mapped folder and not the network path straight, so get the name with help from windows API,
            //  So it should identify it as new path and mediaLibrary.ForceDrive(info[1], volumeDescriptor) should also work smooth.
            string networkFolder = string.Empty;
            try
            {
                DriveInfo driveInfo = new DriveInfo(folderPath);
                if (driveInfo.DriveType == DriveType.Network)
                {
                    networkFolder = GetNetworkPath(folderPath);
                }

            }
            catch (Exception)
            { }
            if (!networkFolder.IsNullOrEmpty())
            {
                Init(networkFolder, mediaTypeString,folderPath);
            }
            else
            {
                Init(folderPath, mediaTypeString,string.Empty);
            }
        }

        /// <summary>
        /// Builds a folder from the keys "path", "mediatypestring" and "localPath". Unlike the path
        /// constructors, it does no mapped-drive lookup.
        /// </summary>
        public IndexedFolder(Dictionary<string, string> initData)
        {
            string folderPath=string.Empty;
            // With null data the constructor returns before Init, so no path, state or
            // configuration is set.
            if (initData == null) 
            {
                return;
            }
            initData.TryGetValue("path", out folderPath);
            // A missing "path" key leaves folderPath null, which IsPathRooted reports as not
            // rooted, so that case throws here too.
            if (!Path.IsPathRooted(folderPath))
            {
                throw new ArgumentException("Relative paths not allowed.", "initData");
            }
            string mediaTypeString;
            // A missing key leaves the media type string null, and CreateDummyFolderConfiguration
            // then uses its default overload.
            initData.TryGetValue("mediatypestring", out mediaTypeString);
            string localFolderPath= string.Empty;
            initData.TryGetValue("localPath", out localFolderPath);
            Init(folderPath, mediaTypeString,localFolderPath);

        }

        /// <summary>
        /// Shared setup for the path-based constructors. FolderPath, LocalPath and
        /// addFolderMediaTypeString must all be set before CreateDummyFolderConfiguration runs,
        /// because it reads all three.
        /// </summary>
        private void Init(string path, string mediaTypeString, string localFolderPath)
        {
            addFolderMediaTypeString = mediaTypeString;
            // The volume comes from the path root, e.g. C:\ for C:\Videos; IsValid reports whether
            // a descriptor came back.
            volumeDescriptor = VolumeDescriptor.TryFromDriveName(Path.GetPathRoot(path));
            FolderPath = path;
            LocalPath = localFolderPath;
            // Folders built from a path are not yet in the database, so both the initial and the
            // current state are AddToDbState.
            InitialState = new AddToDbState(this);
            CurrentState = InitialState;
            //An actual folder configuration will be created later, for now we need to create a dummy one
            //to implement all the read methods, for insert/update this will be overwritten
            CreateDummyFolderConfiguration();
        }

        /// <summary>
        ///   Creates a indexed folder that is mapped to a new folder configuration. This CTor should be called from LoadedMediaObject, thus the object is created from media Path and volume descriptor.
        /// </summary>
        /// <param name = "mediaPath">The media path to the folder.</param>
        /// <param name="drive">Supply this parameter, if you have one and avoid a database lookup.</param>
        public IndexedFolder(IMediaPath mediaPath, Drive drive)
        {
            if (mediaPath == null)
            {
                throw new ArgumentNullException("mediaPath");
            }

            volumeDescriptor = mediaPath.Volume;
            InitialState = new AddToDbState(this);
            CurrentState = InitialState;
            string driveName = null;
            // The drive name is taken from the first source that gives one: the supplied drive,
            // then the media path's real file name, then the volume's NMDS.Vid.RootPath property.
            Uri realFileName = mediaPath.FindUriRealFileName();
            if (drive != null)
            {
                driveName = drive.DriveName;
            }
            else
            {
                if (realFileName != null)
                {
                    driveName = LibraryPathHelper.GetDriveNamePart(realFileName);
                }
            }

            if (string.IsNullOrEmpty(driveName))
            {
                // This might happen with non-scanned media sources, since there is no direct drive mapping created for those
                string rootPath = volumeDescriptor.GetPropertyValue("NMDS.Vid.RootPath");
                if (!string.IsNullOrEmpty(rootPath))
                {
                    driveName = LibraryPathHelper.GetLocalDriveNamePart(rootPath.ToUpper(CultureInfo.InvariantCulture));
                }
            }

            if (driveName == null)
            {
                throw new SmmException("Could not find drive name for volume descriptor");
            }

            // Without a real file name, the URI is rebuilt from the drive name plus the unescaped
            // path on the volume, so escapes such as %20 become plain spaces in FolderPath.
            if (realFileName == null)
                realFileName = new Uri(driveName + Uri.UnescapeDataString(mediaPath.PathOnVolume));

            FolderPath = realFileName.LocalPath;   // this is the point where the folder path on
            // the actual scan drive gets calculated
            CreateFolderConfiguration(drive);
        }

        /// <summary>
        /// Wraps a configuration already stored in the database. The path, local path and hidden
        /// flag come from the entity, and the folder starts in LoadedFromDbState.
        /// </summary>
        internal IndexedFolder(MediaLibrary mediaLibrary, FolderConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // The volume descriptor is rebuilt from the serialized value stored on the drive
            // record.
            volumeDescriptor = VolumeDescriptor.Deserialize(configuration.Drive.VolumeId);
            FolderConfiguration = configuration;

            FolderPath = configuration.Path;
            LocalPath = configuration.LocalPath;
            // A null IsHidden in the database counts as not hidden.
            IsHidden = configuration.IsHidden ?? false;
            InitialState = new LoadedFromDbState(this);
            CurrentState = InitialState;
            
            mediaLibrary.ForceFolder(configuration.Drive, configuration.FolderName); // to insert the drive associate to the folder
                                                                                      // Done in the library for better folder addition performance
            
        }

        public string VolumeLabel
        {
            get
            {
                if (volumeDescriptor != null)
                {
                    return volumeDescriptor.VolumeLabel;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A folder is valid only when a volume descriptor was resolved for it.
        /// </summary>
        public bool IsValid
        {
            get { return volumeDescriptor != null; }
        }

        public bool IsConnected
        {
            get
            {
                // Without a drive record, connection is judged by whether the directory exists on
                // disk; otherwise the drive's own flag decides.
                if (FolderConfiguration.Drive == null)
                {
                    return System.IO.Directory.Exists(FolderPath);
                }
                return FolderConfiguration.Drive.IsConnected;
            }
        }

        /// <summary>
        ///   Returns the path to the folder with a trailing folder separator. Does not return null.
        /// </summary>
        public string FolderPath
        {
            // The stored value is kept as given and the separator is added on each read, so
            // C:\Videos set here reads back as C:\Videos\.
            get { return folderPath.AddTrailingDirectorySeparator(); }
            private set
            {
                folderPath = value;
                RaisePropertyChanged(new PropertyChangedEventArgs("FolderPath"));
            }
        }

        public string LocalPath
        {
            get
            {
                // A null local path reads as an empty string, with no separator added.
                if (localPath == null)
                    return "";
                else
                    return localPath.AddTrailingDirectorySeparator();
            }
            private set
            {
                localPath = value;
            }
        }

        public MediaObjectId MediaObjectId
        {
            get
            {
                // Resolved once through the library's object id mapper from MediaPath and cached
                // in objectId.
                if(objectId == null)
                {
                    objectId = MediaLibrary.ObjectIdPathMapper.GetObjectId(MediaPath);
                }

                return objectId;
            }
        }

        private IMediaPath MediaPath
        {
            get
            {
                if (mediaPathOfFolder == null)
                {
                    var factory = new MediaPathFactory();
                    // With a volume, only the folder part below the drive is combined with the
                    // descriptor; without one, the whole path is used.
                    if (volumeDescriptor != null)
                    {
                        mediaPathOfFolder = factory.CreateFromWindowsPath(volumeDescriptor,
                            LibraryPathHelper.GetLocalFolderNamePart(folderPath), true);
                    }
                    else
                    {
                        mediaPathOfFolder = factory.CreateFromFullPath(folderPath, true);
                    }
                }
                return mediaPathOfFolder;
            }
        }

        public bool IsHidden
        {
            get
            { 
                return isHidden;
            }
            set
            {
                // PropertyChanged fires only when the value actually changes.
                if (value != isHidden)
                {
                    isHidden = value;
                    RaisePropertyChanged(new PropertyChangedEventArgs("IsHidden"));
                }
            }
        }

        public IEnumerable<MediaKind> ScannedMediaKinds
        {
            get
            {
                // When the property is null, FolderConfiguration here names the type, so the
                // static defaults are returned instead of an instance list.
                return FolderConfiguration == null ? FolderConfiguration.DefaultMediaKinds : FolderConfiguration.ScannedMediaKinds;
            }
        }

        public IEnumerable<string> ScannedMediaKindsStrings
        {
            get
            {
                return FolderConfiguration == null ? FolderConfiguration.DefaultMediaKindsStrings : FolderConfiguration.ScannedMediaKindsStrings;
            }
        }

        /// <summary>
        /// The database entity for this folder. Every constructor except the one given null init
        /// data leaves it set, at least to a dummy.
        /// </summary>
        internal FolderConfiguration FolderConfiguration { get; set; }

        /// <summary>
        /// A folder counts as new while its configuration has no Drive attached.
        /// </summary>
        internal bool IsNew
        {
            get { return Drive == null; }
        }

        public bool IsFromShardIndexedFolders
        {
            get;
            set;
        }

        /// <summary>
        /// State object that handles Remove, Supersede and the state part of SaveChanges; Reset
        /// sets it back to InitialState.
        /// </summary>
        private IState CurrentState { get; set; }
        private IState InitialState { get; set; }

        public Drive Drive
        {
            get { return FolderConfiguration != null ? FolderConfiguration.Drive : null; }
        }

        /// <summary>
        /// -1 means no configuration exists.
        /// </summary>
        public long PKFolderConfiguration
        {
            get { return FolderConfiguration != null ? FolderConfiguration.PKFolderConfiguration : -1; }
        }

        public string FolderName
        {
            get { return FolderConfiguration != null ? FolderConfiguration.FolderName : ""; }
        }

        public long FKDrive
        {
            get { return FolderConfiguration != null ? FolderConfiguration.FKDrive : -1; }
            set
            {
                // Without a configuration the setter does nothing and the getter returns -1.
                if (FolderConfiguration != null)
                {
                    FolderConfiguration.FKDrive = value;
                }
            }
        }
        
        //  Helper function to get the actual network path in case if the folderpath is local and mapped location
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string GetNetworkPath(string path)
        {
            // Turns a path on a mapped drive letter into its remote form using WNetGetConnection.
            // A path that is not a drive-letter path, an API error or any exception returns the
            // input unchanged, and null returns null.
            if (path == null) return path;

            // The buffer capacity is passed by reference as its size. A remote name longer than
            // 512 characters makes the call return an error, and the input path is returned.
            var sb = new StringBuilder(512);
            var size = sb.Capacity;
            try
            {
                if (path.Length >= 2 && path[1] == ':')
                {
                    var c = path[0];
                    if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                    {
                        // Only the two-character drive part, e.g. Z:, is passed to the API.
                        var error = NativeMethods.WNetGetConnection(path.Substring(0, 2), sb, ref size);
                        if (error == 0)
                        {
                            // A bare root such as Z:\ (length 3) returns just the remote name,
                            // with no trailing separator.
                            if (path.Length > 3)
                            {
                                return sb.ToString().TrimEnd() + path.Substring(2);
                            }
                            return sb.ToString().TrimEnd();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // suppress and fall back to the given path
            }
            return path;
        }

        /// <summary>
        /// Counts files by media kind for this folder and every folder below it on the same drive.
        /// Without a configuration, the statistics object is returned without being evaluated.
        /// </summary>
        public IReadOnlyFolderStatistics GetFolderStatistics(MediaLibrary mediaLibrary)
        {
            var statistics = new FolderStatistics(mediaLibrary);
            if (FolderConfiguration != null)
            {
                var configuration = FolderConfiguration;
                if (mediaLibrary == null)
                    throw new ArgumentNullException("mediaLibrary");

                // The StoreWins refresh makes the view show current database rows rather than
                // values already cached in the context.
                mediaLibrary.Entities.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, mediaLibrary.Entities.FileGroupedByMediaKindView);
                
                // FolderName is matched by prefix, so \Videos\ also picks up \Videos\Holiday\ on
                // the same drive key.
                var folderInfos =
                    mediaLibrary.Entities.FileGroupedByMediaKindView.Where(
                        folderInfo =>
                        folderInfo.PKDrive == configuration.FKDrive && folderInfo.FolderName.StartsWith(configuration.FolderName)).ToList();
                statistics.Evaluate(folderInfos);
            }
            return statistics;
        }

        /// <summary>
        /// The new name needs leading and trailing separators. FolderPath is recomputed from the
        /// configuration, and a collection reset tells listeners to reload; without a configuration
        /// nothing happens.
        /// </summary>
        public void Rename(IndexedFolderCollection indexedFolders, string newFolderNameWithLeadingAndTrailingSeparators)
        {
            if (FolderConfiguration == null)
            {
                return;
            }
            FolderConfiguration.FolderName = newFolderNameWithLeadingAndTrailingSeparators;
            FolderPath = FolderConfiguration.Path;
            if (indexedFolders != null)
            {
                indexedFolders.ReportCollectionReset();
            }
        }

        public void SetMediaKindScanned(MediaKind mediaKind, bool isScanned)
        {
            if (FolderConfiguration != null)
                FolderConfiguration.SetMediaKindScanned(mediaKind, isScanned);
        }

        /// <summary>
        /// Same as SetMediaKindScanned, but the kind is given as a string such as "video/movie".
        /// </summary>
        public void SetMediaKindScannedStrings(string mediaKind, bool isScanned)
        {
            if (FolderConfiguration != null)
                FolderConfiguration.SetMediaKindScanned(mediaKind, isScanned);
        }
 
        /// <summary>
        /// Reloads FolderPath from the configuration and raises PropertyChanged; does nothing
        /// without a configuration.
        /// </summary>
        public void UpdateFolderPathFromConfiguration()
        {
            if (FolderConfiguration == null)
            {
                return;
            }
            FolderPath = FolderConfiguration.Path;
        }

        /// <summary>
        /// True when the path is this folder or lies below it.
        /// </summary>
        internal bool HoldsPath(IMediaPath path)
        {
            // True when the volume comparison is positive and the paths on the volume match
            // ignoring case, or when this folder's media path is an ancestor of the given one.
            // IsSubfolderOf and CompareTo also require a positive volume comparison before they
            // look at paths.
            var folderPath = MediaPath;
            return folderPath != null && path != null &&
                ((folderPath.Volume.CompareTo(path.Volume) > 0 && folderPath.PathOnVolume.Equals(path.PathOnVolume, StringComparison.OrdinalIgnoreCase)) || folderPath.IsAncestorOf(path));
        }

        public bool IsSubfolderOf(IndexedFolder folder)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            // A result of zero or less ends the check before any path is examined.
            if(volumeDescriptor.CompareTo(folder.volumeDescriptor) <= 0)
            {
                return false;
            }

            var parentMediaPath = folder.MediaPath;
            // Unlike HoldsPath, the equality test here is case-sensitive. A folder with the same
            // path on the volume also counts as a subfolder.
            return parentMediaPath.PathOnVolume.Equals(MediaPath.PathOnVolume) || parentMediaPath.IsAncestorOf(MediaPath);
        }

        public bool Supersede(IndexedFolder subfolder)
        {
            if (subfolder == null)
            {
                throw new ArgumentNullException("subfolder");
            }

            // Precondition: the argument must lie in or below this folder. The work and the result
            // come from the subfolder's current state.
            if(!subfolder.IsSubfolderOf(this))
            {
                throw new ArgumentException("Given indexed folder is not a subfolder of this indexed folder.", "subfolder");
            }

            return subfolder.CurrentState.Supersede();
        }

        public bool EqualsDrive(Drive drive)
        {
            if (drive == null) throw new ArgumentNullException("drive");
            return FolderConfiguration != null &&
                FolderConfiguration.Drive != null &&
                   FolderConfiguration.Drive.PKDrive == drive.PKDrive;
        }

        /// <summary>
        /// Delegated to the current state, which decides the result.
        /// </summary>
        public bool Remove()
        {
            return CurrentState.Remove();
        }

        public void Reset()
        {
            CurrentState = InitialState;
        }

        /// <summary>
        /// Saves the configuration first and returns only that result. The state's Save runs either
        /// way.
        /// </summary>
        public bool SaveChanges(MediaLibrary mediaLibrary)
        {
            var result = false;
            if (FolderConfiguration != null) result = FolderConfiguration.Save();
            CurrentState.Save(mediaLibrary);
            return result;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            return CompareTo(obj as IndexedFolder);
        }

        #endregion

        /// <summary>
        /// Tests run in this order: null sorts below; equal media object ids are equal; a
        /// non-positive volume comparison orders by the serialized descriptors; otherwise the
        /// folder paths decide, ignoring case, so C:\Videos\ and c:\videos\ are equal. Reading
        /// MediaObjectId resolves and caches the ids of both folders.
        /// </summary>
        public int CompareTo(IndexedFolder other)
        {
            if (other == null)
            {
                return 1;//null is always smaller then any value
            }

            if (MediaObjectId.Equals(other.MediaObjectId))
                return 0;

            if(volumeDescriptor.CompareTo(other.volumeDescriptor) <= 0)
            {
                return string.CompareOrdinal(volumeDescriptor.Serialize(), other.volumeDescriptor.Serialize());
            }
            
            if (FolderPath == other.FolderPath)
            {
                return 0;
            }

            if (FolderPath == null)
            {
                return -1;
            }

            if (other.FolderPath == null)
            {
                return 1;
            }
            // is not case sensitive
            return string.Compare(FolderPath.AddTrailingDirectorySeparator(), other.FolderPath.AddTrailingDirectorySeparator(), StringComparison.OrdinalIgnoreCase);
        }

        #region IEquatable<IndexedFolder> Members

        /// <summary>
        /// Equality is defined through CompareTo, so it follows the same object id, volume and
        /// case-insensitive path rules.
        /// </summary>
        public bool Equals(IndexedFolder other)
        {
            return CompareTo(other) == 0;
        }

        #endregion

        public override bool Equals(object obj)
        {
            return CompareTo(obj) == 0;
        }

        /// <summary>
        /// Hashes the serialized volume plus the upper-cased path, so paths that differ only in
        /// case hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (volumeDescriptor.Serialize() + FolderPath.ToUpperInvariant()).GetHashCode();
        }

        public override string ToString()
        {
            return FolderPath;
        }

        /// <summary>
        /// The casts to object keep the null tests from calling this operator again.
        /// </summary>
        public static bool operator ==(IndexedFolder left, IndexedFolder right)
        {
            if (((object) left == null) && ((object) right == null))
            {
                return true;
            }
            else if (((object) left == null) || ((object) right == null))
            {
                return false;
            }
            return left.CompareTo(right) == 0;
        }

        public static bool operator !=(IndexedFolder left, IndexedFolder right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Only the left operand must be non-null; a null right operand sorts below it, so left
        /// &gt; null is true.
        /// </summary>
        public static bool operator <(IndexedFolder left, IndexedFolder right)
        {
            if (left == null) throw new ArgumentNullException("left");
            return left.CompareTo(right) < 0;
        }

        public static bool operator >(IndexedFolder left, IndexedFolder right)
        {
            if (left == null) throw new ArgumentNullException("left");
            return left.CompareTo(right) > 0;
        }

        #region IStateSource Members

        /// <summary>
        /// Gives state objects read and write access to the current state through IStateSource.
        /// </summary>
        IState IStateSource.CurrentState
        {
            get { return CurrentState; }
            set { CurrentState = value; }
        }

        /// <summary>
        /// Creates a configuration only if none exists yet, named from the folder part of
        /// FolderPath.
        /// </summary>
        private void CreateDummyFolderConfiguration()
        {
            if (FolderConfiguration == null)
            {
                var fullPath = new Uri(FolderPath);
                var folderName = LibraryPathHelper.GetFolderNamePart(fullPath);//do not use localvideourl, because for external drives this is wrong
                // A stored media type string selects the overload that sets the scanned kinds;
                // null takes the default.
                if (addFolderMediaTypeString == null)
                    FolderConfiguration = FolderConfiguration.CreateDummyFolderConfiguration(folderName);
                else
                    FolderConfiguration = FolderConfiguration.CreateDummyFolderConfiguration(folderName, addFolderMediaTypeString);
                FolderConfiguration.LocalPath = LocalPath;
                // Cleared so that a later call cannot reuse the same string.
                addFolderMediaTypeString = null;
            }
        }

        /// <summary>
        /// Attaches the given drive to the new configuration; with null the drive stays unset.
        /// </summary>
        private void CreateFolderConfiguration(Drive drive)
        {
            CreateDummyFolderConfiguration();

            if (drive != null)
            {
                FolderConfiguration.Drive = drive;
            }
        }

        /// <summary>
        /// Force adds the LibraryFolder to the database even if not connected
        /// </summary>
        /// <param name="mediaLibrary"></param>
        private void AddFolderConfiguration(MediaLibrary mediaLibrary)
        {
            // Must pass the library's VerifyAccess check. The configuration is added only if no
            // entity has the same primary key, so a repeated save does not add it again.
            mediaLibrary.VerifyAccess();
            if (!mediaLibrary.Entities.FolderConfiguration.Any(
                fc => fc.PKFolderConfiguration == FolderConfiguration.PKFolderConfiguration))
            {
                mediaLibrary.Entities.AddToFolderConfiguration(FolderConfiguration);
            }
        }

        /// <summary>
        /// An FKDrive of 0 means no drive record is linked. In that case the drive and folder are
        /// forced into the library before the configuration is added. If ForceDrive returns null,
        /// nothing is added, but the hidden flag is still copied.
        /// </summary>
        void IStateSource.Save(MediaLibrary mediaLibrary)
        {
            //If the folder is not connected we have to force add the drive
            if (FolderConfiguration.FKDrive == 0)
            {
                // The drive name for ForceDrive and the folder name for ForceFolder are both read
                // from FolderPath as a URI.
                var fullPath = new Uri(FolderPath);
                var driveName = LibraryPathHelper.GetDriveNamePart(fullPath);
                var folderName = LibraryPathHelper.GetFolderNamePart(fullPath);

                //Force add the drive into the database (do calculate an correct malconnectionstate etc.)
                var drive = mediaLibrary.ForceDrive(driveName, volumeDescriptor);
                if (drive != null)
                {
                    //Force add the folder, so correct drive relation can be set
                    //ForceFolder was not sufficient, since new drive will not be recognized
                    mediaLibrary.ForceFolder(drive, folderName);
                    FolderConfiguration.Drive = drive;

                    //Force add folderconfiguration
                    AddFolderConfiguration(mediaLibrary);
                }
            }
            else
            {
                // A drive is already linked, so only the configuration needs adding.
                AddFolderConfiguration(mediaLibrary);
            }
            
            // The hidden flag is copied on every save, whichever branch ran.
            FolderConfiguration.IsHidden = IsHidden;
        }

        /// <summary>
        /// Requires a configuration. Errors from DeleteObject are traced and swallowed, so the
        /// method returns true even when the delete threw.
        /// </summary>
        bool IStateSource.Remove(MediaLibrary mediaLibrary)
        {
            if (FolderConfiguration == null)
            {
                throw new InvalidOperationException("No folder configuration to remove.");
            }
            try
            {
                mediaLibrary.Entities.DeleteObject(FolderConfiguration);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
            return true;
        }

        #endregion IStateSource Members


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the handler to a local first means a subscriber removed on another thread
        /// between the check and the call cannot cause a null call.
        /// </summary>
        private void RaisePropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        #endregion
    }
}
