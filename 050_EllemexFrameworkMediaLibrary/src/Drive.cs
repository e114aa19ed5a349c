using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core.Mapping;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using Ellemex.Framework.Oops;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Class that represent a drive or a mounted volume.
    /// </summary>
    [DataContract(IsReference = true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName = "Model", Name = "Drive")]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public class Drive : EntityBase
    {
        private Ellemex.Framework.SmmBasics.VolumeDescriptor volume;

        internal string OldName { get; set; }

        public Drive() { }

        /// <summary>
        /// A value indicating whether the drive is a local hard disk.
        /// </summary>
        public bool IsLocalDrive
        {
            get
            {
                if (string.IsNullOrEmpty(DriveName) || DriveName.Length != 2)
                    return false;

                return char.IsLetter(DriveName[0]) && DriveName[1] == ':';
            }
        }

        /// <summary>
        /// Gets the current volume descriptor of the drive when available.
        /// </summary>
        public Ellemex.Framework.SmmBasics.VolumeDescriptor Volume
        {
            get { return volume ?? (volume = VolumeId != null ? Ellemex.Framework.SmmBasics.VolumeDescriptor.Deserialize(VolumeId) : null); }
        }

        protected override void OnRemoveDependentEntitiesFromContext(ObjectStateEntry stateEntry)
        {
            base.OnRemoveDependentEntitiesFromContext(stateEntry);
            RemoveFolders();
            RemoveFolderConfigurations();
        }

        //
        // Static queries
        //
        private static readonly QueryAdapter1<Entities, long, Drive> DriveByKeyQuery = new QueryAdapter1<Entities, long, Drive>(
            (entities, key) => entities.Drive
                .Where(item => item.PKDrive == key)
                .FirstOrDefault());

        public static Drive GetDrive(Entities entities, long primaryKey)
        {
            return DriveByKeyQuery.Invoke(entities, primaryKey);
        }

        private static readonly QueryAdapter1<Entities, long, IQueryable<Folder>> FoldersByDriveKeyQuery = new QueryAdapter1<Entities, long, IQueryable<Folder>>(
            (entities, key) => entities.Folder
                .Where(item => item.FKDrive == key));

        /// <summary>
        /// Represents the collection of folders contained in the drive.
        /// </summary>
        public IQueryable<Folder> Folders
        {
            get
            {           
                return FoldersByDriveKeyQuery.Invoke(Context, this.PKDrive);
            }
        }

        private static readonly QueryAdapter2<Entities, long, string, Folder> FolderByDriveKeyAndNameQuery = new QueryAdapter2<Entities, long, string, Folder>(
            (entities, driveKey, folderName) => entities.Folder
                .Where(item => item.FKDrive == driveKey)
                .Where(item => item.FolderName == folderName)
                .FirstOrDefault());

        /// <summary>
        /// Gets a Folder entity by its name.
        /// </summary>
        /// <param name="folderName">
        /// The name of the folder to find.
        /// </param>
        /// <returns>
        /// A Folder entity. Returns null when no matching entity is found.
        /// Never returns a detached entity.
        /// </returns>
        public Folder GetFolder(string folderName)
        {
            if (folderName == null)
                throw new ArgumentNullException("folderName");            

            Folder folder = FolderByDriveKeyAndNameQuery.Invoke(Context, this.PKDrive, folderName);
            if (folder != null)
            {
                folder.Drive = this;
            }

            return folder;
        }


        private static readonly QueryAdapter2<Entities, long, string, IQueryable<Folder>> FolderAndSubfoldersByDriveKeyAndNameQuery = new QueryAdapter2<Entities, long, string, IQueryable<Folder>>(
            (entities, driveKey, folderName) => entities.Folder
                .Where(item => item.FKDrive == driveKey)
                .Where(item => item.FolderName.StartsWith(folderName)));

        /// <summary>
        /// Gets the collection of folder to a Folder entity by its name, including subfolders.
        /// </summary>
        /// <param name="folderName">
        /// The name of the folder to find and of its subfolders.
        /// </param>
        /// <returns>
        /// A queryable of folders. Never returns a detached entity.
        /// </returns>
        public IQueryable<Folder> GetFoldersRecursive(string folderName)
        {
            if (folderName == null)
                throw new ArgumentNullException("folderName");
                        
            string separator = System.IO.Path.DirectorySeparatorChar.ToString();
            string prefix = folderName.EndsWith(separator) ? folderName : folderName + separator;
            return FolderAndSubfoldersByDriveKeyAndNameQuery.Invoke(Context, PKDrive, folderName)
                .Where(item => item.FolderName == folderName || item.FolderName.StartsWith(prefix));
        }

        private void RemoveFolderConfigurations()
        {
            var configurations = FolderConfiguration.CompiledFolderConfigurationByDriveKeyQuery.Invoke(this.Context, this.PKDrive);
            foreach (var configuration in configurations)
            {
                configuration.RemoveFromContext();
            }
        }

        private void RemoveFolders()
        {
            var folders = FoldersByDriveKeyQuery.Invoke(this.Context, this.PKDrive);
            foreach (var folder in folders)
            {
                folder.Drive = this;
                folder.RemoveFromContext();
            }
        }

        //
        // static
        //

        public static Drive BestMatch(IEnumerable<Drive> drives, IVolumeDescriptor volumeDescriptor)
        {
             var q = from item in drives
                     where item.VolumeId != null
                     let match = new
                               {
                                   drive = item,
                                   score = volumeDescriptor.CompareTo(VolumeDescriptor.Deserialize(item.VolumeId))
                               }
                     where match.score > MatchingScore.Zero
                     orderby match.score descending
                     select match.drive;

             return q.FirstOrDefault();
        }

        /// <summary>
        /// Gets a value containing all media kinds indexed for the given folder.
        /// If the folder is not configured for indexing empty string is returned.
        /// </summary>
        /// <param name="entities">
        /// The entities context to query.
        /// </param>
        /// <param name="drive">
        /// The drive which contains the folder.
        /// </param>
        /// <param name="folderName">
        /// The relative folder name.
        /// </param>
        /// <returns>
        /// Returns a space separated string containing all media-kinds found for this folder.
        /// </returns>
        public static string GetFolderMediaKinds(Entities entities, Drive drive, string folderName)
        {
            return FolderConfiguration.GetFolderMediaKinds(entities, drive, folderName);
        }

        #region DriveRenaming event

        public static event EventHandler<DriveRenameEventArgs> DriveRenaming;
        #endregion

        #region Factory Methods
    
        /// <summary>
        /// Create a new Drive object.
        /// </summary>
        /// <param name="pKDrive">Initial value of the PKDrive property.</param>
        /// <param name="driveName">Initial value of the DriveName property.</param>
        /// <param name="isConnected">Initial value of the IsConnected property.</param>
        /// <param name="isSlowDevice">Initial value of the IsSlowDevice property.</param>
        public static Drive CreateDrive(global::System.Int64 pKDrive, global::System.String driveName, global::System.Boolean isConnected, global::System.Boolean isSlowDevice)
        {
            Drive drive = new Drive();
            drive.PKDrive = pKDrive;
            drive.DriveName = driveName;
            drive.IsConnected = isConnected;
            drive.IsSlowDevice = isSlowDevice;
            return drive;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int64 PKDrive
        {
            get
            {
                return _PKDrive;
            }
            set
            {
                if (_PKDrive != value)
                {
                    this.ReportPropertyChanging("PKDrive");
                    _PKDrive = StructuralObject.SetValidValue(value, "PKDrive");
                    this.ReportPropertyChanged("PKDrive");
                }
            }
        }
        private global::System.Int64 _PKDrive;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String DriveName
        {
            get
            {
                return _DriveName;
            }
                set
                {
                    OnDriveNameChanging(value);
                    this.ReportPropertyChanging("DriveName");
                    _DriveName = StructuralObject.SetValidValue(value, false, "DriveName");
                    this.ReportPropertyChanged("DriveName");
                }
            }
        private global::System.String _DriveName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean IsConnected
        {
            get
            {
                return _IsConnected;
            }
            set
            {
                this.ReportPropertyChanging("IsConnected");
                _IsConnected = StructuralObject.SetValidValue(value, "IsConnected");
                this.ReportPropertyChanged("IsConnected");
            }
        }
        private global::System.Boolean _IsConnected;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String VolumeId
        {
            get
            {
                return _VolumeId;
            }
            set
            {
                this.ReportPropertyChanging("VolumeId");
                _VolumeId = StructuralObject.SetValidValue(value, true, "VolumeId");
                this.ReportPropertyChanged("VolumeId");
            }
        }
        private global::System.String _VolumeId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean IsSlowDevice
        {
            get
            {
                return _IsSlowDevice;
            }
            set
            {
                this.ReportPropertyChanging("IsSlowDevice");
                _IsSlowDevice = StructuralObject.SetValidValue(value, "IsSlowDevice");
                this.ReportPropertyChanged("IsSlowDevice");
            }
        }
        private global::System.Boolean _IsSlowDevice;

        private void OnDriveNameChanging(string value)
        {
            if (DriveName != null)
            {
                if (OldName == null)
                {
                    OldName = DriveName;
                }
                var handler = DriveRenaming;
                if (handler != null)
                    handler(this, new DriveRenameEventArgs(this, DriveName, value));
            }
        }
    
        #endregion

    }

    public class DriveRenameEventArgs : EventArgs
    {
        public DriveRenameEventArgs(Drive entity, string oldName, string newName)
        {
            Entity = entity;
            OldName = oldName;
            NewName = newName;
        }

        public Drive Entity { get; private set; }

        public string OldName { get; private set; }

        public string NewName { get; private set; }
    }
}
