/*
 * Data model for one file or folder in the picker. It wraps an IFile and exposes its name, key,
 * location and icons through read-only pass-through properties. Its Create factory picks the
 * folder subclass when the data is a folder.
 */
using System;

namespace Ellemex.Framework.Picker.DataModel
{
    internal class FileItemDataModel : DataModelBase
    {
        private readonly IFile fileData;

        protected FileItemDataModel(IFile fileData)
        {
            if (fileData == null)
                throw new ArgumentNullException("fileData");

            this.fileData = fileData;
        }

        protected static FileItemDataModel Create(IFile fileData)
        {
            if (fileData == null)
                throw new ArgumentNullException("fileData");

            // Folders get FolderItemDataModel so they can hold and populate children. That
            // constructor rejects non-folder data, and this check keeps it from ever receiving
            // any.
            return fileData.IsFolder
                       ? new FolderItemDataModel(fileData)
                       : new FileItemDataModel(fileData);
        }

        public override string ToString()
        {
            // Example: a folder named Docs prints as "Docs <FolderItemDataModel>".
            return DisplayName + " <" + GetType().Name + ">";
        }

        public string Key
        {
            get { return fileData.Key; }
        }

        public string DisplayName
        {
            get { return fileData.DisplayName; }
        }

        public Uri Uri
        {
            get { return fileData.Uri; }
        }

        public string NetWorkPath
        {
            get { return fileData.NetWorkPath; }
        }

        public bool IsFolder
        {
            get { return fileData.IsFolder; }
        }

        public System.Windows.Media.ImageSource SmallIcon
        {
            get { return fileData.SmallIcon; }
        }

        public System.Windows.Media.ImageSource SmallIconOpen
        {
            get { return fileData.SmallIconOpen; }
        }

        public IFile Data
        {
            get { return fileData; }
        }
    }
}
