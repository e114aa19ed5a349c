/*
 * An Entity Framework entity for a read-only grouping row that pairs a drive and folder with a
 * connection flag, a media-kind string and an edited flag, and carries an item count plus optional
 * volume, drive and folder names. Five properties (PKDrive, PKFolder, IsConnected,
 * MediaKindString, IsEdited) together form the entity key. Every setter wraps its assignment in
 * ReportPropertyChanging and ReportPropertyChanged so change tracking sees each write. Key setters
 * skip all of this when the value is unchanged, while non-key setters report on every assignment.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary {
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="FileGroupedByMediaKindView")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    internal class FileGroupedByMediaKindView : EntityBase
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new FileGroupedByMediaKindView object.
        /// </summary>
        public static FileGroupedByMediaKindView CreateFileGroupedByMediaKindView(long pKDrive, long pKFolder, bool isConnected, string mediaKindString, long isEdited, int itemCount)
        {
            // Only the non-nullable properties are parameters, so VolumeId, DriveName and
            // FolderName stay null until set separately. For example, (1, 2, true, "x", 0, 5)
            // yields a row keyed by drive 1, folder 2, connected, kind "x", not edited, holding 5
            // items.
            FileGroupedByMediaKindView fileGroupedByMediaKindView = new FileGroupedByMediaKindView();
            fileGroupedByMediaKindView.PKDrive = pKDrive;
            fileGroupedByMediaKindView.PKFolder = pKFolder;
            fileGroupedByMediaKindView.IsConnected = isConnected;
            // A null argument here leaves the field null without error: the setter's equality
            // check matches the field's initial null and skips validation entirely.
            fileGroupedByMediaKindView.MediaKindString = mediaKindString;
            fileGroupedByMediaKindView.IsEdited = isEdited;
            fileGroupedByMediaKindView.ItemCount = itemCount;
            return fileGroupedByMediaKindView;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// PKDrive is only one part of the five-property composite key, so it cannot identify a row
        /// on its own.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKDrive
        {
            get
            {
                return _PKDrive;
            }
            set
            {
                // Assigning the current value returns early with no notification and no
                // validation. On a fresh object, setting 0, false or null therefore raises
                // nothing.
                if (_PKDrive != value)
                {
                    this.ReportPropertyChanging("PKDrive");
                    _PKDrive = StructuralObject.SetValidValue(value, "PKDrive");
                    this.ReportPropertyChanged("PKDrive");
                }
            }
        }
        private long _PKDrive;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKFolder
        {
            get
            {
                return _PKFolder;
            }
            set
            {
                if (_PKFolder != value)
                {
                    this.ReportPropertyChanging("PKFolder");
                    _PKFolder = StructuralObject.SetValidValue(value, "PKFolder");
                    this.ReportPropertyChanged("PKFolder");
                }
            }
        }
        private long _PKFolder;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsConnected
        {
            get
            {
                return _IsConnected;
            }
            set
            {
                if (_IsConnected != value)
                {
                    this.ReportPropertyChanging("IsConnected");
                    _IsConnected = StructuralObject.SetValidValue(value, "IsConnected");
                    this.ReportPropertyChanged("IsConnected");
                }
            }
        }
        private bool _IsConnected;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string MediaKindString
        {
            get
            {
                return _MediaKindString;
            }
            set
            {
                if (_MediaKindString != value)
                {
                    this.ReportPropertyChanging("MediaKindString");
                    // The false argument makes SetValidValue reject null, so a non-null value must
                    // always reach this line.
                    _MediaKindString = StructuralObject.SetValidValue(value, false, "MediaKindString");
                    this.ReportPropertyChanged("MediaKindString");
                }
            }
        }
        private string _MediaKindString;
        /// <summary>
        /// VolumeId, DriveName and FolderName are nullable and sit outside the key. They have no
        /// equality guard, so assigning the same value still reports a change.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string VolumeId
        {
            get
            {
                return _VolumeId;
            }
            set
            {
                this.ReportPropertyChanging("VolumeId");
                // The true argument lets SetValidValue accept null for this column.
                _VolumeId = StructuralObject.SetValidValue(value, true, "VolumeId");
                this.ReportPropertyChanged("VolumeId");
            }
        }
        private string _VolumeId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string DriveName
        {
            get
            {
                return _DriveName;
            }
            set
            {
                this.ReportPropertyChanging("DriveName");
                _DriveName = StructuralObject.SetValidValue(value, true, "DriveName");
                this.ReportPropertyChanged("DriveName");
            }
        }
        private string _DriveName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string FolderName
        {
            get
            {
                return _FolderName;
            }
            set
            {
                this.ReportPropertyChanging("FolderName");
                _FolderName = StructuralObject.SetValidValue(value, true, "FolderName");
                this.ReportPropertyChanged("FolderName");
            }
        }
        private string _FolderName;
        /// <summary>
        /// IsEdited is a long rather than a bool and belongs to the key, so rows that differ only
        /// in this value are separate entities.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long IsEdited
        {
            get
            {
                return _IsEdited;
            }
            set
            {
                if (_IsEdited != value)
                {
                    this.ReportPropertyChanging("IsEdited");
                    _IsEdited = StructuralObject.SetValidValue(value, "IsEdited");
                    this.ReportPropertyChanged("IsEdited");
                }
            }
        }
        private long _IsEdited;
        /// <summary>
        /// ItemCount is the only non-nullable property outside the key, and like the other non-key
        /// setters it reports a change on every assignment.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int ItemCount
        {
            get
            {
                return _ItemCount;
            }
            set
            {
                this.ReportPropertyChanging("ItemCount");
                _ItemCount = StructuralObject.SetValidValue(value, "ItemCount");
                this.ReportPropertyChanged("ItemCount");
            }
        }
        private int _ItemCount;

        #endregion
    }
}
