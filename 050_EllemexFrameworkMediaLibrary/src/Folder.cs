using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Framework.MediaLibrary
{
    using System;
    
    using Ellemex.SmmBasics.Entity;
    
    /// <summary>
    ///  Database folder reference.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Folder")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class Folder : EntityBase
    {
        #region Factory Method
    	
        /// <summary>
    	/// Create a new Folder object.
        /// </summary>
        /// <param name="pKFolder">Initial value of PKFolder.</param>
        /// <param name="fKDrive">Initial value of FKDrive.</param>
        /// <param name="folderName">Initial value of FolderName.</param>
        /// <param name="mediaObjectFolderId">Initial value of MediaObjectFolderId.</param>
        public static Folder CreateFolder(long pKFolder, long fKDrive, string folderName, long mediaObjectFolderId)
        {
            Folder folder = new Folder();
            folder.PKFolder = pKFolder;
            folder.FKDrive = fKDrive;
            folder.FolderName = folderName;
            folder.MediaObjectFolderId = mediaObjectFolderId;
            return folder;
        }

        #endregion
        #region Primitive Properties
    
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
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKDrive
        {
            get
            {
                return _FKDrive;
            }
            set
            {
                this.ReportPropertyChanging("FKDrive");
                _FKDrive = StructuralObject.SetValidValue(value, "FKDrive");
                this.ReportPropertyChanged("FKDrive");
            }
        }
        private long _FKDrive;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string FolderName
        {
            get
            {
                return _FolderName;
            }
            set
            {
                OnFolderNameChanging(value);
                this.ReportPropertyChanging("FolderName");
                _FolderName = StructuralObject.SetValidValue(value, false, "FolderName");
                this.ReportPropertyChanged("FolderName");
            }
        }
        private string _FolderName;
        private void OnFolderNameChanging(string value)
        {
            if( FolderName != null)
            {
                if (OldName == null)
                {
                    OldName = FolderName;
                }
                var folderRenaming = FolderRenaming;
                if (folderRenaming != null)
                {
                    folderRenaming(this, new FolderRenameEventArgs(this, FolderName, value));
                }
            }
        }

        public static event EventHandler<FolderRenameEventArgs> FolderRenaming;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long MediaObjectFolderId
        {
            get
            {
                return _MediaObjectFolderId;
            }
            set
            {
                this.ReportPropertyChanging("MediaObjectFolderId");
                _MediaObjectFolderId = StructuralObject.SetValidValue(value, "MediaObjectFolderId");
                this.ReportPropertyChanged("MediaObjectFolderId");
            }
        }
        private long _MediaObjectFolderId;

        /// <summary>
        /// File system drive information.
        /// </summary>
        public Drive Drive
        {
            get
            {
                if (this.drive == null)
                {
                    this.drive = LoadDrive();
                }
                return this.drive;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Drive entity required.");
                }
                if (value.PKDrive == 0)
                {
                    throw new ArgumentNullException("value", "Drive entity must be stored to database first.");
                }
                if (ReferenceEquals(this.drive, value))
                {
                    return;
                }
                if (this.FKDrive != value.PKDrive)
                {
                    this.FKDrive = value.PKDrive;
                }
                this.drive = value;
                OnPropertyChanged("Drive");
            }
        }
        private Drive drive;

        /// <summary>
        /// Indentifier ObjectId.
        /// </summary>
        public MediaObjectId MediaObjectId
        {
            get
            {
                MediaObjectId moId = null;
                if (this.MediaObjectFolderId != 0)
                {
                    moId = MediaLibrary.ObjectIdPathMapper.GetObjectIdFromBaseName(this.MediaObjectFolderId, "", false);
                }
                return moId;
            }
        }

        /// <summary>
        /// Gets the old name during the folder is about to be renamed.
        /// </summary>
        internal String OldName { get; set; }
        #endregion
    
        #region Queries
    
        private static QueryAdapter1<Entities, long, Folder> FolderByKeyQuery = new
            QueryAdapter1<Entities, long, Folder>((entities, key) => entities.Folder.Where(item => item.PKFolder == key).FirstOrDefault());
        public static Folder GetFolder(Entities entities, long primaryKey)
        {
            if (entities == null) throw new ArgumentNullException("entities");
            return FolderByKeyQuery.Invoke(entities, primaryKey);
        }
    
        public File GetFile(Uri fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            return FileByFolderKeyQuery.Invoke(Context, PKFolder,
                LibraryPathHelper.GetFileNamePart(fileName), LibraryPathHelper.GetExtensionPart(fileName));
        }

        private static QueryAdapter3<Entities, long, string, string, File> FileByFolderKeyQuery = new
            QueryAdapter3<Entities, long, string, string, File>(
                (entities, key, name, extension) => entities.File.Where(item => item.FKFolder == key).
                    Where(item => item.FileName == name).Where(item => item.Extension == extension).FirstOrDefault());

        public IQueryable<File> Files
        {
            get
            {
                return FilesByFolderKeyQuery.Invoke(Context, PKFolder);
            }
        }

        private static QueryAdapter1<Entities, long, IQueryable<File>> FilesByFolderKeyQuery = new
            QueryAdapter1<Entities, long, IQueryable<File>>(
                (entities, key) => entities.File.Where(item => item.FKFolder == key));
    
        #endregion

        #region Delete Folder
        public static int DeleteFolder(MediaLibrary library, Folder folder)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }
            return library.FileEraser.DeleteFolder(folder, true);
        }
        #endregion

        #region Drive navigation

        /// <summary>
        /// Load the Drive entity from database.
        /// </summary>
        /// <returns>Requested Drive entity.</returns>
        private Drive LoadDrive()
        {
            if (Context == null)
            {
                throw new InvalidOperationException("Context not set.");
            }
            return Drive.GetDrive(Context, FKDrive);
        }

        #endregion

        #region Object overrides

        public override string ToString()
        {
            string s = string.Format(CultureInfo.InvariantCulture, "{0} MOFolID:{1} FKDrive:{2}",
                                     StringOrNull(FolderName), StringOrNull(MediaObjectFolderId), StringOrNull(FKDrive));
            return s;
        }

        #endregion
    }
}
