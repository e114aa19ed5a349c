/*
 * Persists a folder on a drive together with the media kinds to scan there, stored in
 * MediaKindString as a comma-separated list. ScannedMediaKinds and ScannedMediaKindsStrings parse
 * that string lazily into two separate cached lists. The SetMediaKindScanned overloads edit those
 * caches, and assigning MediaKindString clears them. Save joins the string cache back into
 * MediaKindString, but only if both caches have been built. Defining CODE_ANALYSIS keeps the
 * SuppressMessage attribute further down in the build.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
  /// <summary>
  /// <para>Entity type FolderConfiguration</para> <para>Namespace:
  /// Model</para>Warning: It is highly recommended that any custom constructor defined
  /// in this partial class calls the parameterless constructor defined in the generated code.
  /// </summary>
  [EdmEntityTypeAttribute(NamespaceName="Model", Name="FolderConfiguration")]
  [Serializable]
  [DataContractAttribute(IsReference=true)]
  internal class FolderConfiguration : EntityBase
  {
    public static QueryAdapter1<Entities, long, IQueryable<FolderConfiguration>> CompiledFolderConfigurationByDriveKeyQuery;
    /// <summary>
    /// Used by the drive-based factory and the one-argument dummy factory, where ToDatabaseString
    /// turns them into "music,movies,pictures,photos,tvseries,bonusview".
    /// </summary>
    public static readonly MediaKind[] DefaultMediaKinds = new[] { MediaKind.Music, MediaKind.Movies, MediaKind.Pictures, MediaKind.Photos, MediaKind.Tvseries, MediaKind.Bonusview};
    /// <summary>
    /// These keep the enum's own casing, unlike the lowercased form that is written to the
    /// database.
    /// </summary>
    public static readonly string[] DefaultMediaKindsStrings = DefaultMediaKinds.Select(mk => mk.ToString()).ToArray();
    
    /// <summary>
    /// The same single character is used to split the string when reading and to join it when
    /// writing.
    /// </summary>
    const string mediaKindStringSplitter = ",";

    #region Factory Method

    /// <summary>Create a new FolderConfiguration object.</summary>
    /// <param name="pKFolderConfiguration">Initial value of the PKFolderConfiguration property.</param>
    /// <param name="folderName">Initial value of the FolderName property.</param>
    /// <param name="fKDrive">Initial value of the FKDrive property.</param>
    /// <param name="mediaKindString">Initial value of the MediaKindString property.</param>
    public static FolderConfiguration CreateFolderConfiguration(long pKFolderConfiguration, string folderName, long fKDrive, string mediaKindString)
    {
      // The parameterless constructor runs first, as the class warning asks, so field initializers
      // such as IsHidden = false apply.
      FolderConfiguration folderConfiguration = new FolderConfiguration();
      folderConfiguration.PKFolderConfiguration = pKFolderConfiguration;
      folderConfiguration.FolderName = folderName;
      folderConfiguration.FKDrive = fKDrive;
      folderConfiguration.MediaKindString = mediaKindString;
      return folderConfiguration;
    }

    #endregion
    #region Primitive Properties
    
    [ EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
    [ DataMemberAttribute()]
    public long PKFolderConfiguration
    {
      get
      {
        return _PKFolderConfiguration;
      }
      set
      {
        // Only the key setter skips notification when the value is unchanged; the other setters
        // report a change even when the same value is assigned.
        if (_PKFolderConfiguration != value)
        {
          ReportPropertyChanging("PKFolderConfiguration");
          _PKFolderConfiguration = StructuralObject.SetValidValue(value, "PKFolderConfiguration");
          ReportPropertyChanged("PKFolderConfiguration");
        }
      }
    }
    private long _PKFolderConfiguration;
    
    [ EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [ DataMemberAttribute()]
    public string FolderName
    {
      get
      {
        return _FolderName;
      }
      set
      {
        ReportPropertyChanging("FolderName");
        // The false argument marks the column as non-nullable, so SetValidValue rejects null here.
        _FolderName = StructuralObject.SetValidValue(value, false, "FolderName");
        ReportPropertyChanged("FolderName");
      }
    }
    private string _FolderName;
    
    [ EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [ DataMemberAttribute()]
    public long FKDrive
    {
      get
      {
        return _FKDrive;
      }
      set
      {
        ReportPropertyChanging("FKDrive");
        _FKDrive = StructuralObject.SetValidValue(value, "FKDrive");
        ReportPropertyChanged("FKDrive");
      }
    }
    private long _FKDrive;
    
    [ EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
    [ DataMemberAttribute()]
    public bool? IsHidden
    {
      get
      {
        return _IsHidden;
      }
      set
      {
        ReportPropertyChanging("IsHidden");
        _IsHidden = StructuralObject.SetValidValue(value, "IsHidden");
        ReportPropertyChanged("IsHidden");
      }
    }
    /// <summary>
    /// A new object starts with false rather than null, although the column allows null.
    /// </summary>
    private bool? _IsHidden = false;
    
    [ EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [ DataMemberAttribute()]
    public string MediaKindString
    {
      get
      {
        return _MediaKindString;
      }
      set
      {
        ReportPropertyChanging("MediaKindString");
        _MediaKindString = StructuralObject.SetValidValue(value, false, "MediaKindString");
        ReportPropertyChanged("MediaKindString");
        // This runs after every assignment, Save included, so the next read of either list parses
        // the new string again.
        OnMediaKindStringChanged();
      }
    }

    void OnMediaKindStringChanged()
    {
      scannedMediaKinds = null;
      scannedMediaKindsStrings = null;
    }

    private string _MediaKindString;
    
    [ EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
    [ DataMemberAttribute()]
    public string LocalPath
    {
      get
      {
        return _LocalPath;
      }
      set
      {
        ReportPropertyChanging("LocalPath");
        // The true argument allows null, unlike FolderName and MediaKindString.
        _LocalPath = StructuralObject.SetValidValue(value, true, "LocalPath");
        ReportPropertyChanged("LocalPath");
      }
    }
    private string _LocalPath;

    /// <summary>
    /// Null means the list has not been parsed yet, or was invalidated by a MediaKindString change
    /// or Initialize.
    /// </summary>
    List<MediaKind> scannedMediaKinds = null;

    /// <summary>Liste der zu scannenden Medientypen für diesen Ordnerpfad.</summary>
    public IEnumerable<MediaKind> ScannedMediaKinds
    {
      get
      {
        if (scannedMediaKinds == null)
        {
          // MediaKindString must not be null here. An empty string splits into one empty entry,
          // which neither test matches, so the result is an empty list.
          var mediaKindStrings = MediaKindString.Split(mediaKindStringSplitter.ToCharArray());
          var mediaKinds = new List<MediaKind>();
          foreach (var mediaKindString in mediaKindStrings)
          {
            MediaKind mediaKind;
            // This is a case-insensitive prefix test, so "photos" or "PhotosAlbum" both become
            // Photos; it runs before TryParse so such entries are never dropped.
            if (mediaKindString.StartsWith(MediaKind.Photos.ToString(), System.StringComparison.OrdinalIgnoreCase))
            {
              mediaKind = MediaKind.Photos;
              mediaKinds.Add(mediaKind);
            }
            else if (Enum.TryParse(mediaKindString, true, out mediaKind))
            {
              mediaKinds.Add(mediaKind);
            }
          }

          scannedMediaKinds = mediaKinds;
        }

        return scannedMediaKinds;
      }
      set
      {
        // The setter copies the sequence into a new list and leaves MediaKindString unchanged. It
        // is applied to the database only through the string list in Save.
        scannedMediaKinds = value.ToList();
      }
    }

    List<string> scannedMediaKindsStrings = null;

    /// <summary>Liste der zu scannenden Medientypen für diesen Ordnerpfad.</summary>
    public IEnumerable<string> ScannedMediaKindsStrings
    {
      get
      {
        if (scannedMediaKindsStrings == null)
        {
          // Without this branch, Split on "" would yield [""], and Save would write back a single
          // empty entry.
          if (MediaKindString != null && MediaKindString.Length == 0)
          {
            scannedMediaKindsStrings = new List<string>();
            return scannedMediaKindsStrings;
          }

          // Entries stay exactly as stored: lowercase if written by ToDatabaseString, untrimmed,
          // duplicates kept.
          var mediaKindStrings = MediaKindString.Split(mediaKindStringSplitter.ToCharArray());
          scannedMediaKindsStrings = mediaKindStrings.ToList();
        }

        return scannedMediaKindsStrings;
      }
      set
      {
        scannedMediaKindsStrings = value.ToList();
      }
    }

    #endregion

    #region Navigation Properties
    
    Drive drive;

    public Drive Drive
    {
      get
      {
        // The drive is loaded on first access and cached; loading throws if no context is
        // attached.
        if (drive == null)
        {
          drive = LoadDrive();
        }
        return drive;
      }
      set
      {
        if (value == null)
        {
          throw new System.ArgumentNullException("value", "Drive entity required.");
        }
        // A PKDrive of 0 is treated as not yet stored, the same key the factories give to unsaved
        // objects.
        if (value.PKDrive == 0)
        {
          throw new System.ArgumentNullException("value", "Drive entity must be stored to database first.");
        }
        if (!ReferenceEquals(drive, value))
        {
          // This keeps the foreign key in step with the navigation reference, raising FKDrive's
          // change events only when the key actually differs.
          if (FKDrive != value.PKDrive)
          {
            FKDrive = value.PKDrive;
          }
          drive = value;
          // Drive is not a scalar column, so the plain property-changed notification is raised
          // instead of ReportPropertyChanged.
          OnPropertyChanged("Drive");
        }
      }
    }

    private Drive LoadDrive()
    {
      if (Context == null)
      {
        throw new System.InvalidOperationException("Context not set.");
      }
      // The drive is looked up through Drive.GetDrive by the stored foreign key.
      return Drive.GetDrive(Context, this.FKDrive);
    }
    #endregion

    #region Additional Functionality

    public string Path
    {
      get
      {
        // The two parts are concatenated with nothing between them, so any separator must already
        // end DriveName or begin FolderName.
        return Drive.DriveName + FolderName;
      }
    }

    #endregion

    public bool Save()
        {
            bool dbMediaKindStringChanged = false;

            // Both caches must exist, yet only scannedMediaKindsStrings is written. Edits made
            // only through the MediaKind overload are therefore not saved.
            if (scannedMediaKinds != null && scannedMediaKindsStrings != null) //only update if it was accessed
            {
                // Entries are lowercased and joined, for example ["Music","photos"] becomes
                // "music,photos".
                var mediaKindString = ToDatabaseString(scannedMediaKindsStrings);
                // The comparison ignores case, so a case-only difference counts as no change and
                // is not written.
                if (!mediaKindString.Equals(MediaKindString, System.StringComparison.OrdinalIgnoreCase))
                {
                    if (mediaKindString == null) mediaKindString = string.Empty;
                    MediaKindString = mediaKindString;
                    dbMediaKindStringChanged = true;
                }

            }
            // Returns true only when MediaKindString was rewritten; that assignment also clears
            // both caches.
            return dbMediaKindStringChanged;
        }

    public void Initialize()
    {
      // Discards unsaved list edits, so later reads parse MediaKindString again.
      scannedMediaKinds = null;
      scannedMediaKindsStrings = null;
    }

    public void SetMediaKindScanned(MediaKind mediaKind, bool isScanned)
    {
      // Reading through the property forces parsing before the backing list is mutated. Adding is
      // skipped when the kind is already present, and Remove drops only its first occurrence.
      if (isScanned && !ScannedMediaKinds.Contains(mediaKind))
        scannedMediaKinds.Add(mediaKind);
      else if (!isScanned && ScannedMediaKinds.Contains(mediaKind))
        scannedMediaKinds.Remove(mediaKind);
    }

    public void SetMediaKindScanned(string mediaKind, bool isScanned)
    {
      // List.Contains compares exactly, so "Music" and the stored "music" count as different
      // entries.
      if (isScanned && !ScannedMediaKindsStrings.Contains(mediaKind))
        scannedMediaKindsStrings.Add(mediaKind);
      else if (!isScanned && ScannedMediaKindsStrings.Contains(mediaKind))
        scannedMediaKindsStrings.Remove(mediaKind);
    }

    public static FolderConfiguration CreateFolderConfiguration(Drive drive, string folderName)
    {
      if (drive != null)
      {
        // A null drive yields null rather than an object. The key 0 marks the object as not yet
        // stored, and the defaults are used as its media kinds.
        return CreateFolderConfiguration(0, folderName, drive.PKDrive, ToDatabaseString(DefaultMediaKinds));
      }

      return null;
    }

    /// <summary>Create a dummy folder configuration. This is just a container for mediaMapping information that is used in the ScanRun. It can't be saved due to referential integrity.</summary>
    /// <param name="folderName">For constructing the path of the folder we need a folder name.</param>
    public static FolderConfiguration CreateDummyFolderConfiguration(string folderName)
    {
      // FKDrive is 0, so no drive can be loaded for this object through the Drive property.
      return CreateFolderConfiguration(0, folderName, 0, ToDatabaseString(DefaultMediaKinds));
    }
    
    /// <summary>Create a dummy folder configuration for special folders defined by SpecialFolder.xml.
    /// This is just a container for mediaMapping information that is used in the ScanRun. It can't be saved due to referential integrity.</summary>
    /// <param name="folderName">For constructing the path of the folder we need a folder name.</param>
    public static FolderConfiguration CreateDummyFolderConfiguration(string folderName, string mediaTypeString)
    {
      // The given string is stored as passed, without the lowercasing applied to the defaults.
      return CreateFolderConfiguration(0, folderName, 0, mediaTypeString);
    }

    /// <summary>Return the mediatype string of a folder. If the folder is not part of the media library an empty string is returned.</summary>
    /// <param name="context">Database context to request database.</param>
    /// <param name="drive">Parent drive the folder will be assigned to.</param>
    /// <param name="folderName">Name of the folder.</param>
    public static string GetFolderMediaKinds(Entities context, Drive drive, string folderName)
    {
      if (drive != null)
      {
        // When no row matches, FirstOrDefault yields null, whereas a null drive yields an empty
        // string.
        return context.FolderConfiguration.Where(config => config.FKDrive == drive.PKDrive && config.FolderName == folderName).Select(config => config.MediaKindString).FirstOrDefault();
      }
      return string.Empty;
    }

    private static string ToDatabaseString(IEnumerable<MediaKind> mediaKinds)
    {
      // Enum names are lowercased, so Tvseries is written as "tvseries".
      var mediaKindStrings = mediaKinds.Select(k => k.ToString().ToLowerInvariant());
      return string.Join(mediaKindStringSplitter, mediaKindStrings);
    }

    /// <summary>
    /// The suppression is kept in the build because CODE_ANALYSIS is defined at the top of the
    /// file.
    /// </summary>
    [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Keep compatibility to older Elnolin code")]
    private static string ToDatabaseString(IEnumerable<string> mediaKinds)
    {
      // ToString on a string returns the string itself, so this only lowercases the entries before
      // joining them.
      var mediaKindStrings = mediaKinds.Select(k => k.ToString().ToLowerInvariant());
      return string.Join(mediaKindStringSplitter, mediaKindStrings);
    }
  }
}
