using System;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Base of the entries of a duplicate group (files and folders): path, dates, size and the
    /// keep/remove marks that the result views bind to.
    /// </summary>
    public abstract class ItemBase : ModelBase
    {
        private string path;
        private bool isDelete;
        private bool isDeleted;
        private bool isInDuplicateFolder;
        private DupItem superGroup;
        private DupItem dupFolderItem;
        private string createTime;
        private string modificationDate;
        private DateTime modificationDateObject;
        private FolderItem duplicateFolder;
        private bool isOffline;
        private bool isVisible = true;
        private bool isItemSelected;
        private bool isRecommendedDelete;
        private FileType type;
        private DateTime createTimeObject;

        public static string ByteToString(long bytes)
        {
            return Ellemex.Duplicate.Helper.BytesConvertHelper.ByteToString(bytes);
        }

        public FileType Type
        {
            get { return type; }
            set { type = value; NotifyPropertyChanged("Type"); }
        }

        public bool IsItemSelected
        {
            get { return isItemSelected; }
            set { isItemSelected = value; NotifyPropertyChanged("IsItemSelected"); }
        }

        public bool IsRecommendedDelete
        {
            get { return isRecommendedDelete; }
            set { isRecommendedDelete = value; NotifyPropertyChanged("IsRecommendedDelete"); }
        }

        public DateTime CreateTimeObject
        {
            get { return createTimeObject; }
            set { createTimeObject = value; NotifyPropertyChanged("CreateTimeObject"); }
        }

        /// <summary>The folder that holds the item.</summary>
        public string FolderPath
        {
            get { return Path == null ? null : System.IO.Path.GetDirectoryName(Path); }
        }

        /// <summary>True for an item listed as part of a duplicate folder rather than on its own.</summary>
        public bool IsInDuplicateFolderMode
        {
            get { return DuplicateFolder != null; }
        }

        public virtual string Path
        {
            get { return path; }
            set { path = value; NotifyPropertyChanged("Path"); }
        }

        public virtual string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public virtual long Size
        {
            get { return 0; }
            set { }
        }

        public virtual bool IsDelete
        {
            get { return isDelete; }
            set { isDelete = value; NotifyPropertyChanged("IsDelete"); }
        }

        public virtual bool IsDeleted
        {
            get { return isDeleted; }
            set { isDeleted = value; NotifyPropertyChanged("IsDeleted"); }
        }

        public virtual bool IsInDuplicateFolder
        {
            get { return isInDuplicateFolder; }
            set { isInDuplicateFolder = value; NotifyPropertyChanged("IsInDuplicateFolder"); }
        }

        public virtual bool IsRawFile
        {
            get { return false; }
        }

        public virtual bool IsUnSupportedFile
        {
            get { return false; }
        }

        public virtual DupItem SuperGroup
        {
            get { return superGroup; }
            set { superGroup = value; NotifyPropertyChanged("SuperGroup"); }
        }

        public virtual DupItem DupFolderItem
        {
            get { return dupFolderItem; }
            set { dupFolderItem = value; NotifyPropertyChanged("DupFolderItem"); }
        }

        public virtual FolderItem DuplicateFolder
        {
            get { return duplicateFolder; }
            set { duplicateFolder = value; NotifyPropertyChanged("DuplicateFolder"); }
        }

        public virtual string ToolTip
        {
            get { return Path; }
        }

        public virtual string DetailViewToolTip
        {
            get { return Path; }
        }

        public virtual string CreateTime
        {
            get { return createTime; }
            set { createTime = value; NotifyPropertyChanged("CreateTime"); }
        }

        public virtual string ModificationDate
        {
            get { return modificationDate; }
            set { modificationDate = value; NotifyPropertyChanged("ModificationDate"); }
        }

        public virtual DateTime ModificationDateObject
        {
            get { return modificationDateObject; }
            set { modificationDateObject = value; NotifyPropertyChanged("ModificationDateObject"); }
        }

        public virtual string FileSizeInfo
        {
            get { return Ellemex.Duplicate.Helper.BytesConvertHelper.ByteToString(Size); }
        }

        public virtual bool IsOffline
        {
            get { return isOffline; }
            set { isOffline = value; NotifyPropertyChanged("IsOffline"); }
        }

        public virtual bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; NotifyPropertyChanged("IsVisible"); }
        }
    }
}
