/*
 * Read-only data model around one IFile. Every property forwards to the wrapped object. The static
 * factory picks FolderItemDataModel for folder data, so folders get their own child collection and
 * loading logic, while other items stay simple wrappers.
 */
using System;

namespace Ellemex.Framework.Picker.DataModel
{
    internal class FileItemDataModel : DataModelBase
    {  
        /// <summary>
        /// Never null after construction. Properties read through it on each access, so they always
        /// reflect the current IFile values.
        /// </summary>
        private readonly IFile fileData;

        protected FileItemDataModel(IFile fileData)
        {
            if(fileData == null)
            {
                throw new ArgumentNullException("fileData");
            }

            this.fileData = fileData;
        }

        /// <summary>
        /// Builds child models. For example, an IFile with IsFolder true becomes a
        /// FolderItemDataModel, and anything else becomes a FileItemDataModel.
        /// </summary>
        protected static FileItemDataModel Create(IFile fileData)
        {
            if (fileData == null)
            {
                throw new ArgumentNullException("fileData");
            }
                  
            return !fileData.IsFolder ? new FileItemDataModel(fileData) : new FolderItemDataModel(fileData);
        }

        public override string ToString()
        {
            // For a folder named Docs this returns "Docs <FolderItemDataModel>".
            return DisplayName + " <" + GetType().Name + ">";
        }

        public string Key
        {
            get
            {
                return this.fileData.Key;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.fileData.DisplayName;
            }
        }

        public Uri Uri
        {
            get
            {
                return this.fileData.Uri;
            }
        }

        public String NetWorkPath
        {
            get
            {
                return this.fileData.NetWorkPath;
            }
        }

        public bool IsFolder
        {
            get
            {
                return this.fileData.IsFolder;
            }
        }

        public System.Windows.Media.ImageSource SmallIcon
        {
            get
            {
                return this.fileData.SmallIcon;
            }
        }
        

        public System.Windows.Media.ImageSource SmallIconOpen
        {
            get
            {
                return this.fileData.SmallIconOpen;
            }
        }

        public IFile Data
        {
            get
            {
                return this.fileData;
            }
        }
    }
}
