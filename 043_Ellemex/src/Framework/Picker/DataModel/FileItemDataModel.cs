/*
 * Wraps an IFile and exposes its key, name, URI, folder flag and icons as read-only model
 * properties. Create chooses between a folder model and a plain file model for an item.
 */
using System;
using System.Windows.Media;

namespace Ellemex.Framework.Picker.DataModel
{
	internal class FileItemDataModel : DataModelBase
	{
		#region IFileItemDataModel

		private readonly IFile fileData;

		protected FileItemDataModel(IFile fileData)
		{
			if (fileData == null)
			{
				throw new ArgumentNullException("fileData");
			}
			this.fileData = fileData;
		}

		protected static FileItemDataModel Create(IFile fileData)
		{
			if (fileData == null)
			{
				throw new ArgumentNullException("fileData");
			}
			// Folder items get the FolderItemDataModel subclass, which the view models cast to
			// when they need folder-only members such as Children and PIDL. All other items get
			// this base class.
			return fileData.IsFolder ? new FolderItemDataModel(fileData) : new FileItemDataModel(fileData);
		}

		public override string ToString()
		{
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

        public bool IsFolder
        {
            get { return fileData.IsFolder; }
        }

		public ImageSource SmallIcon
		{
			get { return fileData.SmallIcon; }
		}

		public ImageSource SmallIconOpen
		{
			get { return fileData.SmallIconOpen; }
		}

		public IFile Data
		{
			get { return fileData; }
		}

        #endregion
    }
}
